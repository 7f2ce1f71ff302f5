/*
 * Collects points in insertion order, giving each new point the list's current count as its Index,
 * so a point's Index equals its slot in _points when it is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clustering.Optics {
    public class PointsList {
        internal List<Point> _points;

        public PointsList() {
            _points = new List<Point>();
        }

        public void AddPoint(uint id, double[] vector) {
            Point p = new Point((uint)_points.Count, id, vector);
            _points.Add(p);
        }
    }
}
