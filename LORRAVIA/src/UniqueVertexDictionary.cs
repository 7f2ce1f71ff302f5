/*
 * Collects 2D points, skipping on Add any point within epsilon of one already stored. Add,
 * IndexOf, Contains and Remove each use a linear scan over the stored points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace LORRAVIA
{
    /// <summary>
    /// Compare points.
    /// If difference is less than epsilon (default 0.001), then points are same.
    /// </summary>
    public class UniqueVertexDictionary : IEnumerable<Point> 
    {
        private List<Point> _lstPoints;

        private double _epsilon = 0.001;

        public UniqueVertexDictionary()
        {
            _lstPoints = new List<Point>();
        }

        public UniqueVertexDictionary(double epsilon)
            : this()
        {
            _epsilon = epsilon;
        }     

        public int Count
        {
            get { return _lstPoints.Count; }
        }

        /// <summary>
        /// Euclidean distance with an inclusive bound: with epsilon 0.001, (0,0) and
        /// (0.0003,0.0004) are 0.0005 apart and match, while (0.003,0.004) does not.
        /// </summary>
        public static bool AreTwoPointsEqual(Point point1, Point point2, double epsilon = 0.00001)
        {
            if (Math.Sqrt(Math.Pow(point1.Y - point2.Y, 2) + Math.Pow(point1.X - point2.X, 2)) <= epsilon)
                return true;

            return false;
        }    

        /// <summary>
        /// Returns the position of the first stored point within epsilon, or -1 if none matches.
        /// </summary>
        public int IndexOf(Point item)
        {
            for (int counter = 0; counter < _lstPoints.Count; counter++)
                if (AreTwoPointsEqual(_lstPoints[counter], item, _epsilon))
                    return counter;
            return -1;
        }
    
        public bool Contains(Point item)
        {
            for (int counter = 0; counter < _lstPoints.Count; counter++)
                if (AreTwoPointsEqual(_lstPoints[counter], item, _epsilon))
                    return true;
            return false;
        }
  
        /// <summary>
        /// Matching is not transitive, so order matters: adding (0,0), (0.0008,0), then (0.0016,0)
        /// with epsilon 0.001 keeps the first and third and drops the middle one.
        /// </summary>
        public void Add(Point item)
        {
            for (int counter = 0; counter < _lstPoints.Count; counter++)
                if (AreTwoPointsEqual(_lstPoints[counter], item, _epsilon))
                    return;
            _lstPoints.Add(item);
        }

        public Point this[int index]
        {
            get
            {
                return _lstPoints[index];
            }

            set
            {
                _lstPoints[index] = value;
            }
        }

        /// <summary>
        /// Removes only the first stored point within epsilon of the item; nothing happens if none
        /// matches.
        /// </summary>
        public void Remove(Point item)
        {
            for (int counter = 0; counter < _lstPoints.Count; counter++)
                if (AreTwoPointsEqual(_lstPoints[counter], item, _epsilon))
                {
                    _lstPoints.RemoveAt(counter);
                    return;
                }
        }

        public IEnumerator<Point> GetEnumerator()
        {
            return _lstPoints.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
