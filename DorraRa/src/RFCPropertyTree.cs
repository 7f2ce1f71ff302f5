using System;
using System.Collections.Generic;

namespace DorraRa
{

    /// <summary>
    /// filter is a bitmask of eRFCPropertyTreeFilters values cast to Byte, so each value is
    /// expected to be a single bit that fits in eight bits.
    /// </summary>
    public abstract class RFCFilter
    {
        public Byte filter;

        protected RFCFilter()
        {

        }

    }

    public class RFCPropertyFilter : RFCFilter
    {
        /// <summary>
        /// ORs the given flags together. Passing no flags gives 0.
        /// </summary>
        public RFCPropertyFilter(params eRFCPropertyTreeFilters[] filters)
        {
            filter = 0;
            foreach(eRFCPropertyTreeFilters filterOption in filters)
            {
                filter |= (Byte)filterOption;
            }
        }
    }
    public class RFCPropertyNotFilter : RFCFilter
    {
        public RFCPropertyNotFilter(params eRFCPropertyTreeFilters[] filters)
        {
            // Starts with all bits set and toggles each given flag off. The same flag passed twice
            // toggles it back on.
            filter = Byte.MaxValue;
            foreach (eRFCPropertyTreeFilters filterOption in filters)
            {
                filter ^= (Byte)filterOption;
            }
        }
    }

    /// <summary>
    /// Simple class which provides the base common data to all nodes in the property tree
    /// (such as node ID and children IDs)
    /// </summary>
    public abstract class RFCTreeNode
    {
        /// <summary>
        /// Nodes refer to each other by integer IDs, and each one also holds its children list
        /// directly.
        /// </summary>
        public Int32 nodeID;
        public Int32 childID;
        public Int32 parentID;
        public List<RFCTreeNode> children;
        public Byte filter;
        public RFCTreeNode(Int32 nodeChild, Int32 thisNodeID, Int32 parentNodeID, Byte nodeFilter)
        {
            childID = nodeChild;
            nodeID = thisNodeID;
            parentID = parentNodeID;
            children = new List<RFCTreeNode>();
            filter = nodeFilter;
        }
    }

    /// <summary>
    /// RFC Tree node which holds a simple string value
    /// </summary>
    public class RFCIDNode : RFCTreeNode
    {
        public String nodeValue;
        public RFCIDNode(String newNodeValue, Int32 nodeChild, Int32 thisNodeID, Int32 parentNodeID, Byte nodeFilter)
            : base(nodeChild, thisNodeID, parentNodeID, nodeFilter)
        {
            nodeValue = newNodeValue;
        }
    };

    /// <summary>
    /// RFC Tree node which holds a double node pair, denoting that for a given set of display properties, 
    /// two items should be displayed, corresponding to the node ids
    /// </summary>
    public class RFCIDNodePair : RFCIDNode
    {
        public RFCIDNode SecondaryNode;
        /// <summary>
        /// The pair keeps its primary ID in nodeValue and the second ID in SecondaryNode.
        /// </summary>
        public RFCIDNodePair(String newNodeValue, Int32 nodeChild, Int32 thisNodeID, Int32 parentNodeID, Byte nodeFilter, RFCIDNode secondNode)
            : base(newNodeValue, nodeChild, thisNodeID, parentNodeID, nodeFilter)
        {
            nodeValue = newNodeValue;
            SecondaryNode = secondNode;
        }
    };

    /// <summary>
    /// RFC Tree node which holds an actual IRFCProperty backing class
    /// </summary>
    public class RFCPropertyNode : RFCTreeNode
    {
        /// <summary>
        /// Holds the child backing object that the leaves under this node are read from.
        /// </summary>
        public IRFCProperty nodeValue;
        public RFCPropertyNode(IRFCProperty newNodeValue, Int32 nodeChild, Int32 thisNodeID, Int32 parentNodeID, Byte nodeFilter)
            : base(nodeChild, thisNodeID, parentNodeID, nodeFilter)
        {
            nodeValue = newNodeValue;
        }
    };
}
