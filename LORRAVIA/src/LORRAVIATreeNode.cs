/*
 * Tree nodes for the property tree: the base keeps node, child and parent IDs, a filter byte and a
 * child list, and two subclasses add a value, either a string or an IRFCProperty.
 */
using System.Collections.Generic;

namespace LORRAVIA
{
    public abstract class LORRAVIATreeNode
    {
        public int nodeID { get; set; }
        public int childID { get; set; }
        public int parentID { get; set; }

        /// <summary>
        /// Always starts as an empty list, so children can be added without a null check; a node
        /// refers to its parent only through parentID.
        /// </summary>
        public List<LORRAVIATreeNode> children { get; set; }
        public byte filter { get; set; }
        /// <summary>
        /// Not set by the constructor, so it starts false.
        /// </summary>
        public bool forceNull { get; set; }

        public LORRAVIATreeNode(int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter)
        {
            childID = nodeChild;
            nodeID = thisNodeID;
            parentID = parentNodeID;
            children = new List<LORRAVIATreeNode>();
            filter = nodeFilter;
        }

    }

    public class RFCIDNode : LORRAVIATreeNode
    {
        public string nodeValue { get; set; }

        public RFCIDNode(string newNodeValue, int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter)
            :base (nodeChild, thisNodeID, parentNodeID, nodeFilter)
        {
            nodeValue = newNodeValue;

        }
    }

    public class LORRAVIAPropertyNode : LORRAVIATreeNode
    {
        public IRFCProperty nodeValue { get; set; }
        /// <summary>
        /// Only the six-argument constructor sets this; nodes built with the other one leave it
        /// null.
        /// </summary>
        public string thisVariableName { get; set; }

        public LORRAVIAPropertyNode(IRFCProperty newNodeValue, int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter)
            : base(nodeChild, thisNodeID, parentNodeID, nodeFilter)
        {
            nodeValue = newNodeValue;
        }

        public LORRAVIAPropertyNode(IRFCProperty newNodeValue, string variableName, int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter)
            : base(nodeChild, thisNodeID, parentNodeID, nodeFilter)
        {
            nodeValue = newNodeValue;
            thisVariableName = variableName;
        }

    }

}
