/*
 * Arranges closed point contours into a tree by containment and reads it back as polygons with
 * holes. AddContour sinks a new node into the first child that contains it, or else places it at
 * this level and moves under it any siblings it encloses. CollectOneLevelContourLoops alternates
 * depth: children are boundaries, their children are holes, and nodes inside holes start new
 * polygons.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Linq;


namespace LORRAVIA
{
    /// <summary>
    /// Describes exterior and interior contour lines.
    /// </summary>
    public class ContourTreeNode 
    {       
        public List<ContourTreeNode> InnerContourNodes = new List<ContourTreeNode>();

        public List<Point> Contour;

        public void AddContour(ContourTreeNode contourNode)
        {
            bool isAdded = false;

            foreach (ContourTreeNode cn in InnerContourNodes)
            {
                // Only the first child that contains the new node receives it, so the node
                // descends one level per call until no child encloses it.
                if (cn.Contains(contourNode))
                {
                    cn.AddContour(contourNode);
                    isAdded = true;
                    break;
                }
            }

            if (!isAdded)
            {                
                foreach (ContourTreeNode cn in InnerContourNodes)
                {
                    // Existing siblings enclosed by the new node become its children before it
                    // joins this list.
                    if (contourNode.Contains(cn)) 
                    {
                       contourNode.AddContour(cn);
                    }
                }

                // Drops from this list every node now held directly by the new node, so none sits
                // at two levels.
                foreach (ContourTreeNode cn in contourNode.InnerContourNodes)
                {
                    InnerContourNodes.Remove(cn);
                }

                InnerContourNodes.Add(contourNode);
            }
        }

        public List<PolygonWithHoles> CollectOneLevelContourLoops()
        {
            List<PolygonWithHoles> lstPolygonWithHoles = new List<PolygonWithHoles>();

            foreach (ContourTreeNode contourNode in InnerContourNodes)
            {
                var outerPolygon = contourNode.GetOneLevelContour();
                lstPolygonWithHoles.Add(outerPolygon);

                foreach (ContourTreeNode contourNodeTemp in contourNode.InnerContourNodes)
                {
                    var lstHoles = contourNodeTemp.CollectOneLevelContourLoops();
                    lstPolygonWithHoles.AddRange(lstHoles);
                }
            }
            return lstPolygonWithHoles;
        }

        private PolygonWithHoles GetOneLevelContour()
        {
            var lstHoles = InnerContourNodes.Select(cn => cn.Contour).ToList();

            return new PolygonWithHoles(this.Contour, lstHoles);
        }      

        /// <summary>
        /// Returns true if this contour contains the contour of the given node,
        /// judged by the first of its points that is clearly inside or outside.
        /// </summary>
        /// <param name="contourNode">The node whose contour is tested.</param>
        private bool Contains(ContourTreeNode contourNode)
        {
            if (contourNode == null || contourNode.Contour == null)
            {
                return false;
            }

            foreach (Point points in contourNode.Contour)
            {
                var region = BCGeometry.IsPointInRegion(points, Contour.ToArray());

                // A result of 1 counts as inside and -1 as outside; any other result moves to the
                // next point, and if no point decides, the answer is false.
                if (region == 1)
                {
                    return true;
                }
                else if (region == -1)
                {
                    return false;
                }
            }

            return false;
        }

    }
}
