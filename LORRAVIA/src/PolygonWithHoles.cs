/*
 * Holds one outer point ring and a list of hole rings; the parameterless constructor starts both
 * empty, while the other keeps the given list references.
 */
using System.Collections.Generic;
using System.Windows;

namespace LORRAVIA
{
    /// <summary>
    /// Polygon with Holes
    /// </summary>
    public class PolygonWithHoles 
    {
        public List<Point> Boundary { get; set; }

        public List<List<Point>> Holes { get; set; }

        public PolygonWithHoles()
        {
            Boundary = new List<Point>();
            Holes = new List<List<Point>>();
        }

        public PolygonWithHoles(List<Point> boundary, List<List<Point>> holes)
        {
            Boundary = boundary;
            Holes = holes;
        }          
    }
}
