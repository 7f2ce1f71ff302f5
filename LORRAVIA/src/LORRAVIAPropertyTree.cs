/*
 * Holds a tree of text nodes (RFCIDNode) and property nodes (LORRAVIAPropertyNode) under one root,
 * with a single movable cursor (currentNode) that the traversal methods advance and callers read.
 * Each add creates the node with an ID taken from a counter. Lookups by ID go through a map that
 * is rebuilt from the root whenever an add has marked it stale. The traversal steps move the
 * cursor in depth-first order and pass over nodes whose filter byte shares a bit with the tree
 * filter, so a walk starts by putting the cursor back on the root with SetRootNodeAsCurrent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    public class LORRAVIAPropertyTree
    {
        //tree version of GetPropertyList
        //nodes of the tree will either represent data or properties stored as a delegate
        //this delegate should return all the necessary veriables that constitute data.
        //data can consist of 0 or more variables:
        //no variables (data that consists only of text)
        //one variable (single valued property)
        //several variables (a datastructure, list, array, etc)

        //adding a variable to a node
        //many overloads. currently more overloads for adding to the root than as a child
        //to add to the root:
        //only need to supply the things we want to add,
        //the locations is implicit
        //to add as a child we need to supply an id first

        int nextNodeID;
        /// <summary>
        /// The first three constructors give the root parentID -1, and every method here treats a
        /// parentID of -1 as the mark of the root.
        /// </summary>
        LORRAVIATreeNode rootNode;
        /// <summary>
        /// Shared cursor: every Get/Move/Set traversal method reads and replaces it, so two walks
        /// interleaved on one tree disturb each other.
        /// </summary>
        LORRAVIATreeNode currentNode;
        /// <summary>
        /// Maps nodeID to node for parent lookups; it is valid only while isTreeFinalized is true,
        /// otherwise EnsureTreeFinalized rebuilds it from the root.
        /// </summary>
        Dictionary<int, LORRAVIATreeNode> nodeFinder = new Dictionary<int, LORRAVIATreeNode>();
        /// <summary>
        /// False initially and after every add, which forces the next lookup to rebuild nodeFinder.
        /// </summary>
        bool isTreeFinalized;
        /// <summary>
        /// Bit mask compared against each node's filter byte in CheckFilter; a node sharing any bit
        /// with it is stepped past by the traversal methods.
        /// </summary>
        byte treeFilter;

        public LORRAVIAPropertyTree(string rootNodeValue)
        {
            // The root takes ID 0 from the counter with parent -1, so the first node added
            // afterwards gets ID 1.
            rootNode = new RFCIDNode(rootNodeValue, 0, nextNodeID++, -1, 0);
            currentNode = rootNode;
            treeFilter = (byte)eRFCPropertyTreeFilters.NONE;
        }

        public LORRAVIAPropertyTree(IRFCProperty rootNodeValue)
        {
            rootNode = new LORRAVIAPropertyNode(rootNodeValue, 0, nextNodeID++, -1, (byte)0);
            currentNode = rootNode;
            treeFilter = (byte)eRFCPropertyTreeFilters.NONE;
        }

        public LORRAVIAPropertyTree(IRFCProperty rootNodeValue, String variableName)
        {
            rootNode = new LORRAVIAPropertyNode(rootNodeValue, variableName, 0, nextNodeID++, -1, (byte)0);
            currentNode = rootNode;
            treeFilter = (byte)eRFCPropertyTreeFilters.NONE;
        }

        public LORRAVIAPropertyTree(LORRAVIATreeNode newRootNode)
        {
            // The given node's existing children and IDs are used as they are; nodeFinder is built
            // from them on the first lookup.
            rootNode = newRootNode;
            currentNode = rootNode;
            treeFilter = (byte)eRFCPropertyTreeFilters.NONE;
        }



        int AddNodeToRoot(LORRAVIATreeNode newNode)
        {
            // Appends without consulting nodeFinder and returns the ID the caller already put into
            // newNode, then advances the counter; the map is only marked stale.
            isTreeFinalized = false;
            rootNode.children.Add(newNode);
            return nextNodeID++;
        }

        protected int AddNodeToRoot(String newNodeValue, byte filter)
        {
            // The current child count becomes the new node's index among its siblings, which the
            // traversal methods use to find the next sibling; with two children present the new
            // node sits at index 2.
            RFCIDNode newNode = new RFCIDNode(newNodeValue, rootNode.children.Count, nextNodeID, rootNode.nodeID, filter);
            return AddNodeToRoot(newNode);
        }

        protected int AddNodeToRoot(IRFCProperty newNodeValue, byte filter)
        {
            LORRAVIAPropertyNode newNode = new LORRAVIAPropertyNode(newNodeValue, rootNode.children.Count, nextNodeID, rootNode.nodeID, filter);
            return AddNodeToRoot(newNode);
        }

        /// <summary>
        /// The enum and LORRAVIAFilter overloads all reduce to the byte form.
        /// </summary>
        public int AddNodeToRoot(String newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeToRoot(newNodeValue, (byte)filter);
        }

        public int AddNodeToRoot(IRFCProperty newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeToRoot(newNodeValue, (byte)filter);
        }

        public int AddNodeToRoot(String newNodeValue, LORRAVIAFilter filter)
        {
            return AddNodeToRoot(newNodeValue, filter.filter);
        }

        public int AddNodeToRoot(IRFCProperty newNodeValue, LORRAVIAFilter filter)
        {
            return AddNodeToRoot(newNodeValue, filter.filter);
        }

        public void AddSubTreeToRoot(LORRAVIAPropertyTree subTree)
        {
            // Goes through the ID-based copy path, so the subtree's nodes are recreated here
            // rather than attached directly.
            AddSubTreeAsChild(rootNode.nodeID, subTree);
        }

        protected int AddNodeAsChild(int parentID, string newNodeValue, byte filter)
        {
            // Rebuild the map first, since a preceding add may have left it stale and the parent
            // would otherwise not be found.
            EnsureTreeFinalized();
            if (nodeFinder.ContainsKey(parentID))
            {
                LORRAVIATreeNode parent = nodeFinder[parentID];
                isTreeFinalized = false;
                parent.children.Add(new RFCIDNode(newNodeValue, parent.children.Count, nextNodeID, parent.nodeID, filter));
                return nextNodeID++;
            }
            // -1 signals an unknown parent; nothing is added.
            return -1;
        }

        protected int AddNodeAsChild(int parentID, IRFCProperty newNodeValue, String variableName, byte filter)
        {
            EnsureTreeFinalized();
            if (nodeFinder.ContainsKey(parentID))
            {
                LORRAVIATreeNode parent = nodeFinder[parentID];
                isTreeFinalized = false;
                parent.children.Add(new LORRAVIAPropertyNode(newNodeValue, variableName, parent.children.Count, nextNodeID, parent.nodeID, filter));
                return nextNodeID++;
            }
            return -1;
        }

        public int AddNodeAsChild(int parentID, String newNodeValue, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeAsChild(parentID, newNodeValue, (byte)filter);
        }

        public int AddNodeAsChild(int parentID, IRFCProperty newNodeValue, String variableName, eRFCPropertyTreeFilters filter = eRFCPropertyTreeFilters.NONE)
        {
            return AddNodeAsChild(parentID, newNodeValue, variableName, (byte)filter);
        }

        public int AddNodeAsChild(int parentID, String newNodeValue, LORRAVIAFilter filter)
        {
            return AddNodeAsChild(parentID, newNodeValue, filter.filter);
        }

        public int AddNodeAsChild(int parentID, IRFCProperty newNodeValue, String variableName, LORRAVIAFilter filter)
        {
            return AddNodeAsChild(parentID, newNodeValue, variableName, filter.filter);
        }

        public void AddSubTreeAsChild(int parentID, LORRAVIAPropertyTree subTree)
        {
            // Side effect: the subtree's own cursor is reset to its root.
            var newRoot = subTree.SetRootNodeAsCurrent();
            // Each node is recreated here with an ID from this tree's counter, so the subtree's
            // node objects are not shared.
            AddNodeAsChild(parentID, newRoot);
        }

        /// <summary>
        /// This recurses depth-first. Nodes that are neither RFCIDNode nor LORRAVIAPropertyNode are
        /// skipped together with their whole subtree.
        /// </summary>
        public void AddNodeAsChild(int parentID, LORRAVIATreeNode node)
        {
            int newNodeID = -1;

            //is this node data or a properyt node?
            if (node is RFCIDNode)
            {
                var id_node = node as RFCIDNode;
                newNodeID = AddNodeAsChild(parentID, id_node.nodeValue, id_node.filter);
            }
            else if (node is LORRAVIAPropertyNode)
            {
                var prop_node = node as LORRAVIAPropertyNode;
                newNodeID = AddNodeAsChild(parentID, prop_node.nodeValue, prop_node.thisVariableName, prop_node.filter);
            }
            else
            {
                return;
            }
            
            //add children of the newly added node to the newly added node
            foreach (var child in node.children)
            {
                // Children are attached under the copy's new ID, which reproduces the original
                // shape beneath the new parent.
                AddNodeAsChild(newNodeID, child);
            }
        }

        public void SetFilter(eRFCPropertyTreeFilters newFilter)
        {
            treeFilter = (byte)newFilter;
        }

        /// <summary>
        /// True means the node is to be stepped past. Example: tree filter 0b0110 and node filter
        /// 0b0010 give 0b0010, which is nonzero, so the node is skipped; a tree filter of 0 skips
        /// nothing.
        /// </summary>
        protected bool CheckFilter(byte nodeFilter)
        {
            return (nodeFilter & treeFilter) != 0;
        }

        void EnsureTreeFinalized()
        {
            if (!isTreeFinalized)
            {
                nodeFinder.Clear();
                AddNodeToMap(rootNode);
                isTreeFinalized = true;
            }
        }

        void AddNodeToMap(LORRAVIATreeNode node)
        {
            // Indexer assignment, so a repeated ID overwrites the earlier entry rather than
            // throwing.
            nodeFinder[node.nodeID] = node;
            foreach(LORRAVIATreeNode child in node.children)
            {
                AddNodeToMap(child);
            }
        }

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
            // The root counts as neither leaf nor branch, even when it has no children.
            return !IsCurrentNodeRoot() && currentNode.children.Any() == false;
        }

        public bool IsCurrentNodeBranch()
        {
            return !IsCurrentNodeRoot() && currentNode.children.Any() == true;
        }

        public bool IsCurrentNodeRoot()
        {
            EnsureTreeFinalized();
            return currentNode.parentID == -1;
        }

        public bool IsParentNodeRoot()
        {
            EnsureTreeFinalized();
            // The >= 0 test keeps the root's -1 from being looked up in the map.
            return (currentNode.parentID >= 0) && (nodeFinder[currentNode.parentID].parentID == -1);
        }

        /// <summary>
        /// Advances the cursor one pre-order step across the whole tree. fromChild is true when the
        /// cursor has just climbed to a parent whose children are done, so that parent is not
        /// descended into again.
        /// </summary>
        public LORRAVIATreeNode GetNextContentNode(bool fromChild = false)
        {
            EnsureTreeFinalized();

            // Example: root R with children A (child A1) and B yields A, A1, B, and then null.
            if (currentNode.children.Any() && !fromChild)
            {
                currentNode = currentNode.children[0];
            }
            else
            {
                if (currentNode.parentID != -1)
                {
                    // childID is this node's index in its parent's children, so childID + 1 is the
                    // next sibling.
                    if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
                    {
                        currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
                    }
                    else
                    {
                        // No sibling is left, so climb to the parent; reaching the root ends the
                        // walk with null returned and the cursor left on the root.
                        currentNode = nodeFinder[currentNode.parentID];
                        if (currentNode.parentID == -1)
                            return null;

                        return GetNextContentNode(true);
                    }
                }
            }

            //check filter
            if(CheckFilter(currentNode.filter))
            {
                // Only the node itself is skipped: the recursion passes fromChild false, so its
                // children are still visited.
                return GetNextContentNode();
            }

            return currentNode;
        }

        public LORRAVIATreeNode GetCurrentNode()
        {
            return currentNode;
        }

        public LORRAVIATreeNode GetRootNode()
        {
            return rootNode;
        }

        public int GetContentNodeCount()
        {
            // Starts at 1 to count the root. With the R, A, A1, B tree the loop adds A, A1 and B,
            // giving 4; a root with no children gives 1. Nodes passed over by the filter are never
            // current at the check and are not counted.
            int count = 1;
            LORRAVIATreeNode old_current = currentNode;
            if(SetRootNodeAsCurrent() == null)
            {
                return 0;
            }
            GetNextContentNode();
            // After its last step GetNextContentNode leaves the cursor on the root, which ends the
            // loop.
            while (!IsCurrentNodeRoot())
            {
                count++;
                GetNextContentNode();
            }
            // Put the caller's cursor back.
            currentNode = old_current;

            return count;
        }

        public LORRAVIATreeNode SetRootNodeAsCurrent()
        {
            currentNode = rootNode;
            return rootNode;
        }

        public LORRAVIATreeNode SetParentAsCurrent()
        {
            EnsureTreeFinalized();
            if (!IsCurrentNodeRoot())
            {
                currentNode = nodeFinder[currentNode.parentID];
            }
            return currentNode;
        }

        /// <summary>
        /// Like GetNextContentNode but never climbs: it descends to the first child or moves to the
        /// next sibling, and returns null at the root or after the last sibling without moving the
        /// cursor further. Filtered nodes are skipped but their children are still visited.
        /// </summary>
        public LORRAVIATreeNode GetNextNodeInSubTree()
        {
            EnsureTreeFinalized();

            if (currentNode.children.Any())
            {
                currentNode = currentNode.children[0];
            }
            else // move to sibling
            {
                if (currentNode.parentID == -1)
                    return null;

                if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
                {
                    currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
                }
                else //no more siblings
                    return null;
            }

            //check filter
            if (CheckFilter(currentNode.filter))
            {
                return GetNextNodeInSubTree();
            }

            return currentNode;
        }

        /// <summary>
        /// Moves to the next node on the same level. When the siblings run out the cursor climbs to
        /// the parent; if that parent is filtered, the parent's own next sibling is tried, so
        /// children of a skipped node act as if they sat on the parent's level. Otherwise null is
        /// returned with the cursor on the parent.
        /// </summary>
        public LORRAVIATreeNode GetNextSiblingNode()
        {
            EnsureTreeFinalized();

            if (IsCurrentNodeRoot()) //currently at the root node (no siblings)
                return null;
            //if the current node has a sibling
            if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
            {
                currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
            }
            else //current node does not have a sibling
            {
                //check filter
                if (CheckFilter(nodeFinder[currentNode.parentID].filter)) //one sibling: the parent of the current node
                {
                    currentNode = nodeFinder[currentNode.parentID];
                    return GetNextSiblingNode();
                }
                else //no siblings
                {
                    currentNode = nodeFinder[currentNode.parentID];
                    return null;
                }
            }
            //check filter
            if (CheckFilter(currentNode.filter))
            {
                // A filtered sibling is skipped together with its children, unlike in the two
                // descending walks.
                return GetNextSiblingNode();
            }

            return currentNode;
        }
    }
}
