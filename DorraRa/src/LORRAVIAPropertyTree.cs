using System;
using System.Collections.Generic;
using System.Linq;

namespace DorraRa
{
    /// <summary>
    /// RFCPropertyTree.
    /// A data structure for building hierarchies of nodes with string or IRFCProperty values, where each node can have one or more children.
    /// Nodes are distinguished by index (not value), so sibling nodes can have the same value.
    /// Used for building menu trees.
    /// Warning: It is massively thread-unsafe.
    /// </summary>
    public class RFCPropertyTree
    {
        /// <summary>
        /// IDs come from one counter shared by every node kind, so each ID is unique within this
        /// tree and never reused. The root takes 0, so the first added node gets 1.
        /// </summary>
        private int nextNodeID;
        private RFCTreeNode rootNode;
        private RFCTreeNode currentNode;

        /// <summary>
        /// Cache from nodeID to node. It is only valid while isTreeFinalized is true and is rebuilt
        /// in full on demand, so lookups after an edit cost one whole-tree walk.
        /// </summary>
        private Dictionary<int, RFCTreeNode> nodeFinder = new Dictionary<int, RFCTreeNode>();
        private bool isTreeFinalized;

        private byte treeFilter;
        public bool isReadOnly;

        #region Constructors
        public RFCPropertyTree(string rootNodeValue)
        {
            // Parent ID -1 marks the root. The traversal methods test for it to know when to stop
            // climbing.
            rootNode = new RFCIDNode(rootNodeValue, 0, nextNodeID++, -1, 0);
            currentNode = rootNode;
            treeFilter = 0;
        }

        public RFCPropertyTree(IRFCProperty rootNodeValue)
        {
            rootNode = new RFCPropertyNode(rootNodeValue, 0, nextNodeID++, -1, 0);
            currentNode = rootNode;
            treeFilter = 0;
        }

        /// <summary>
        /// Wraps an existing node without copying it, and nextNodeID starts at 0, so IDs added
        /// later can clash with IDs already under that node.
        /// </summary>
        private RFCPropertyTree(RFCTreeNode newRootNode)
        {
            rootNode = newRootNode;
            currentNode = rootNode;
            treeFilter = 0;
        }
        #endregion

        #region Node Addition Methods
        // Methods for adding children to the root node.
        
        // Private method that actually adds the node to the root's children.
        private int AddNodeToRoot(RFCTreeNode newNode)
        {
            isTreeFinalized = false;            // Invalidate the finder after every node update action. To keep the data structure in sync.

            // The new node's childID is the count taken before this Add, which keeps childID equal
            // to the node's index in its parent's list. The sibling steps depend on that.
            rootNode.children.Add(newNode);

            // The node was built with the current nextNodeID, so returning it and then
            // incrementing hands the caller the new node's own ID.
            return nextNodeID++;
        }
        
        protected int AddNodeToRoot(string newNodeValue, byte filter)
        {
            RFCIDNode newNode = new RFCIDNode(newNodeValue, rootNode.children.Count, nextNodeID, rootNode.nodeID, filter);
            return AddNodeToRoot(newNode);
        }

        protected int AddNodeToRoot(IRFCProperty newNodeValue, byte filter)
        {
            RFCPropertyNode newNode = new RFCPropertyNode(newNodeValue, rootNode.children.Count, nextNodeID, rootNode.nodeID, filter);
            return AddNodeToRoot(newNode);
        }

        // Interface methods, for binary compatibility. We need to convert the filter enums to byte for the tree filter's binary representation.
        public int AddNodeToRoot(string newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeToRoot(newNodeValue, (byte)filter);
        }

        public int AddNodeToRoot(IRFCProperty newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeToRoot(newNodeValue, (byte)filter);
        }

        public int AddNodeToRoot(string newNodeValue, RFCFilter filter)
        {
            return AddNodeToRoot(newNodeValue, filter.filter);
        }

        public int AddNodeToRoot(IRFCProperty newNodeValue, RFCFilter filter)
        {
            return AddNodeToRoot(newNodeValue, filter.filter);
        }

        // Method to add an entire subtree to the root node. Usually only called at the start when the tree is being built.
        public void AddSubTreeToRoot(RFCPropertyTree subTree)
        {
            AddSubTreeAsChild(rootNode.nodeID, subTree);
        }

        // Method to add a child to another node by ID.
        protected int AddNodeAsChild(int parentID, string newNodeValue, byte filter)
        {
            EnsureTreeFinalized();             // Update the finder as required after every node update action. To keep the data structure in sync.
            // An unknown parentID adds nothing, consumes no ID and returns -1.
            if (nodeFinder.ContainsKey(parentID))
            {
                RFCTreeNode parentNode = nodeFinder[parentID];
                isTreeFinalized = false;
                parentNode.children.Add(new RFCIDNode(newNodeValue, parentNode.children.Count, nextNodeID, parentNode.nodeID, filter));
                return nextNodeID++;
            }
            return -1;
        }

        public int AddNodePairAsChild(int parentID, string newNodeValue1, string newNodeValue2, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodePairAsChild(parentID, newNodeValue1, newNodeValue2, (byte)filter);
        }

        protected int AddNodePairAsChild(int parentID, string newNodeValue1, string newNodeValue2, byte filter)
        {
            EnsureTreeFinalized();             // Update the finder as required after every node update action. To keep the data structure in sync.
            if (nodeFinder.ContainsKey(parentID))
            {
                RFCTreeNode parentNode = nodeFinder[parentID];
                isTreeFinalized = false;
                // The second value becomes the pair's inner node, not a separate child of
                // parentNode. It takes one ID, and the pair takes the next one.
                RFCIDNode childNode = new RFCIDNode(newNodeValue2, parentNode.children.Count, nextNodeID, parentNode.nodeID, filter);
                nextNodeID++;
                // Both nodes read children.Count before the Add, so they share the same childID.
                // Only the pair is inserted.
                RFCIDNodePair newNodePair = new RFCIDNodePair(newNodeValue1, parentNode.children.Count, nextNodeID, parentNode.nodeID, filter, childNode);
                parentNode.children.Add(newNodePair);
                return nextNodeID++; // We only want to return the parent node ID to the user, so they can add children to it.
            }
            return -1;
        }

        // Overloaded method to add a child to another node by ID, with IRFCProperty instead of string.
        protected int AddNodeAsChild(int parentID, IRFCProperty newNodeValue, byte filter)
        {
            EnsureTreeFinalized();             // Update the finder as required after every node update action. To keep the data structure in sync.
            if (nodeFinder.ContainsKey(parentID))
            {
                RFCTreeNode parentNode = nodeFinder[parentID];
                isTreeFinalized = false;
                parentNode.children.Add(new RFCPropertyNode(newNodeValue, parentNode.children.Count, nextNodeID, parentNode.nodeID, filter));
                return nextNodeID++;
            }
            return -1;
        }

        // Interface methods, for binary compatibility.
        public int AddNodeAsChild(int parentID, string newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeAsChild(parentID, newNodeValue, (byte)filter);
        }

        public int AddNodeAsChild(int parentID, IRFCProperty newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeAsChild(parentID, newNodeValue, (byte)filter);
        }

        public int AddNodeAsChild(int parentID, string newNodeValue, RFCFilter filter)
        {
            return AddNodeAsChild(parentID, newNodeValue, filter.filter);
        }

        public int AddNodeAsChild(int parentID, IRFCProperty newNodeValue, RFCFilter filter)
        {
            return AddNodeAsChild(parentID, newNodeValue, filter.filter);
        }

        /// <summary>
        /// Method to add a subtree to a node by ID. A deep copy of the subtree, including its root node, is added as a child.
        /// If the parentID node doesn't exist the call will be ignored.
        /// </summary>
        public void AddSubTreeAsChild(int parentID, RFCPropertyTree subTree)
        {
            // Points the source tree's cursor at its root as a side effect. The returned root is
            // only read, and copies are added from it.
            RFCTreeNode copyTree = subTree.SetRootNodeAsCurrent();
            AddNodeAsChild(parentID, copyTree);
        }

        /// <summary>
        /// Method to recursively add a node and all its children as a child to another node. Creates a deep copy of the node. 
        /// </summary>
        public void AddNodeAsChild(int parentID, RFCTreeNode node)
        {
            // If the parent is not found, newID stays -1. Each child call then looks up -1, finds
            // nothing and returns, so the whole subtree is skipped.
            int newID = -1;
            if (node is RFCIDNodePair)
            {
                RFCIDNodePair pairNode = (RFCIDNodePair)node;
                newID = AddNodePairAsChild(parentID, pairNode.nodeValue, pairNode.SecondaryNode.nodeValue, pairNode.filter);
            }
            else if (node is RFCIDNode)
            {
                RFCIDNode idNode = (RFCIDNode)node;
                newID = AddNodeAsChild(parentID, idNode.nodeValue, idNode.filter);
            }
            else if (node is RFCPropertyNode)
            {
                RFCPropertyNode propNode = (RFCPropertyNode)node;
                newID = AddNodeAsChild(parentID, propNode.nodeValue, propNode.filter);
            }
            else
            {
                return;         // Unsupported node type, do nothing.
            }

            // Parents go in before children, because each child needs the ID returned for its
            // freshly copied parent. Children are copied in their original order.
            foreach (RFCTreeNode childNode in node.children)
            {
                AddNodeAsChild(newID, childNode);
            }
        }
        #endregion

        #region Filter Methods
        public void SetFilter(eRFCPropertyTreeFilters newFilter)
        {
            treeFilter = (byte)newFilter;
        }

        // Method to check if a node's filter matches the tree's filter. Used to decide if a node should be displayed in the menu.
        // Returns true if the node shares a filter bit with the tree (i.e. the node should be excluded), false otherwise.
        protected bool CheckFilter(byte nodeFilter)
        {
            // This is a bitmask test. Tree filter 0 never hides anything. For example, a node with
            // filter 0b0110 and a tree filter of 0b0010 share bit 1, so the node is hidden.
            return ((nodeFilter & treeFilter) != (byte)0);
        }
        #endregion

        #region Node Finder Methods
        private void EnsureTreeFinalized()
        {
            if (!isTreeFinalized)
            {
                // Refresh the nodeFinder dictionary to reflect any changes to the tree structure.
                nodeFinder.Clear();

                // The walk starts at the root, so nodes unreachable from it are never mapped. A
                // repeated ID makes the later node visited overwrite the earlier one.
                AddNodeToMap(rootNode);
                isTreeFinalized = true;
            }
        }

        private void AddNodeToMap(RFCTreeNode node)
        {
            nodeFinder[node.nodeID] = node;

            foreach (RFCTreeNode childNode in node.children)
            {
                AddNodeToMap(childNode);
            }
        }

        #endregion

        #region Tree Traversal and Interfacing Methods
        public bool MoveCurrentToParent()
        {
            EnsureTreeFinalized();
            if (currentNode.parentID != -1)
            {
                currentNode = nodeFinder[currentNode.parentID];
                return true;
            }
            return false;
        }

        public bool IsCurrentNodeLeaf()
        {
            // The root never counts as a leaf or branch, even when it has no children.
            return (!IsCurrentNodeRoot()) && !currentNode.children.Any();
        }

        public bool IsCurrentNodeBranch()
        {
            return (!IsCurrentNodeRoot()) && currentNode.children.Any();
        }
        
        public bool IsCurrentNodeRoot()
        {
            EnsureTreeFinalized();
            return (currentNode.parentID == -1);
        }

        public bool IsParentNodeRoot()
        {
            EnsureTreeFinalized();
            // The parentID check comes first so the root, with parentID -1, never reaches the
            // dictionary lookup.
            return (currentNode.parentID >= 0 && nodeFinder[currentNode.parentID].parentID == -1);
        }
        #endregion


        #region Methods for Presenting Node (IRFCProperty) Values in a Consumer (i.e. Spreadsheet)
        // These methods should only be used to present node content. Root nodes - which represent the table themselves - are not presented and do not have IRFCProperty values.

        public RFCTreeNode GetNextContentNode(bool fromChild = false)
        {
            EnsureTreeFinalized();
            // fromChild is true after climbing back out of a finished subtree. It stops the walk
            // from descending into the same children again.
            if (currentNode.children.Any() && !fromChild)
            {
                // This is a pre-order walk: a node is returned before its children, then the walk
                // moves to the next sibling, then climbs.
                currentNode = currentNode.children[0];                                      // Try branching down if possible.
            }
            else if (currentNode.parentID != -1)                                            // If we're at the end of a branch, go up...
            {
                if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
                {
                    currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];   // ...and onto the next node if there is one.
                }
                else
                {
                    currentNode = nodeFinder[currentNode.parentID];                             // Failing that, go up anyway and recursively enter this method again...
                    if (currentNode.parentID == -1)
                    {                                                                           // ...unless we're at the root node. Signal end of tree to caller.
                        // Once the walk reaches the root, the cursor stays there. The next call
                        // then restarts from the first child.
                        return null;
                    }
                    return GetNextContentNode(true);
                }
            }

            // Pre-filter the output to remove nodes that aren't relevant.
            if (CheckFilter(currentNode.filter))
            {
                // A hidden node is stepped past but its children are still walked. A hidden node's
                // descendants can still appear unless they carry the bit themselves.
                return GetNextContentNode(false);
            }

            return currentNode;
        }

        public int GetContentNodeCount()
        {
            int iter = 1;
            RFCTreeNode tempCurrent = currentNode;

            // SetRootNodeAsCurrent always returns rootNode, which is never null after
            // construction, so this branch only matters if rootNode was null.
            if (SetRootNodeAsCurrent() == null)
            {
                return 0;
            }

            // Counting starts at 1 and steps until the cursor is back on the root. That yields the
            // number of visible content nodes plus one, so an empty tree gives 2.
            GetNextContentNode();
            while (!IsCurrentNodeRoot())
            {
                iter++;
                GetNextContentNode();
            }

            // Restore state
            currentNode = tempCurrent;
            return iter;
        }
        #endregion

        #region Methods for Moving Through Tree While Keeping Track of Depth
        public RFCTreeNode SetRootNodeAsCurrent()
        {
            currentNode = rootNode;
            return rootNode;
        }

        public RFCTreeNode SetParentAsCurrent()
        {
            EnsureTreeFinalized();
            if (!IsCurrentNodeRoot())
            {
                currentNode = nodeFinder[currentNode.parentID];
            }
            return currentNode;
        }

        public RFCTreeNode GetNextNodeInSubTree()
        {
            EnsureTreeFinalized();
            // Unlike GetNextContentNode, this never climbs past the current node's parent. A walk
            // started deep in the tree ends as soon as one sibling list runs out.
            if (currentNode.children.Any())
            {
                currentNode = currentNode.children[0];                                      // First child, go down...
            }
            else
            {                                                                               // Next child in parent, or confirm the subtree is complete
                // At the root with no children there is nothing to walk.
                if (currentNode.parentID == -1)
                {
                    return null;
                }
                if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
                {
                    currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
                }
                else
                {
                    return null;
                }
            }

            if (CheckFilter(currentNode.filter))
            {
                return GetNextNodeInSubTree();
            }

            return currentNode;
        }

        public RFCTreeNode GetNextSiblingNode()
        {
            EnsureTreeFinalized();
            if (IsCurrentNodeRoot())
            {
                return null;
            }

            // Next child in parent, or confirm the subtree is complete
            if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
            {
                currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
            }
            else
            {
                // When the last sibling is reached, the cursor moves to the parent. If the parent
                // itself is filtered out, the search carries on among the parent's siblings, which
                // flattens hidden groups into their surroundings.
                if (CheckFilter(nodeFinder[currentNode.parentID].filter))
                {
                    currentNode = nodeFinder[currentNode.parentID];
                    return GetNextSiblingNode();
                }
                currentNode = nodeFinder[currentNode.parentID];
                return null;
            }

            // Filtered siblings are skipped by recursing, and their children are never visited.
            if (CheckFilter(currentNode.filter))
            {
                return GetNextSiblingNode();
            }

            return currentNode;
        }
        #endregion

    }
}
