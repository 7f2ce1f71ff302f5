using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LORRAVIA
{
    /// <summary>
    /// Holds several objects' property trees under a placeholder root so only settings shared by
    /// all of them are editable.
    /// </summary>
    public class LORRAVIAMergedPropertyTree : LORRAVIAPropertyTree
    {
        /// <summary>
        /// One entry per property ID: propertyList and propertyInfoList run in parallel, one item
        /// for each object that shows that property.
        /// </summary>
        public class MergeTreeHelper
        {
            public List<IRFCProperty> propertyList { get; private set; } = new List<IRFCProperty>();
            public List<PropertyInfo> propertyInfoList { get; private set; } = new List<PropertyInfo>();
            public MergeTreeHelper(IRFCProperty _property, PropertyInfo _propertyInfo, string _propertyID, Object _value)
            {
                propertyID = _propertyID;
                value = _value;
                propertyInfoList.Add(_propertyInfo);
                propertyList.Add(_property);
                // count counts occurrences, so a property seen twice in one object's tree counts
                // twice.
                count = 1;
                setNull = false;
            }
            #region properties
            public string propertyID { get; set; }
            public Object value { get; set; }
            /// <summary>
            /// setNull marks that objects disagree on the value; FilterMergedTree itself only reads
            /// value.
            /// </summary>
            public bool setNull { get; set; }
            
            public int count { get; set; }
            #endregion
        }

        #region properties
        public List<IRFCProperty> backingClasses { get; set; } = new List<IRFCProperty>();

        public List<MergeTreeHelper> propertyValuePairsAllItems { get; set; }
        #endregion
        /// <summary>
        /// Filters the first object's tree against the shared list, hiding or nulling entries in
        /// place.
        /// </summary>
        public LORRAVIAMergedPropertyTree(LORRAVIAPropertyTree existingTree, IRFCProperty property, IList<MergeTreeHelper> properties) : base("DummyRootNode")
        {
            SetFilter(eRFCPropertyTreeFilters.DIALOG);
            AddSubTreeToRoot(existingTree);
            FilterMergedTree(this, property, properties);
        }

        public LORRAVIAMergedPropertyTree(IList<LORRAVIAPropertyTree> trees, IList<IRFCProperty> properties) : base("DummyRootNode")
        {
            // Add all the trees as children to the root, which is just
            // a place holder root node
            foreach (LORRAVIAPropertyTree propTree in trees)
            {
                AddSubTreeToRoot(propTree);
            }
            backingClasses.Clear();
            backingClasses.AddRange(properties);
        }

        public static LORRAVIAPropertyTree MergeProperties(IEnumerable<IRFCProperty> items, IStagedProject proj)
        {
            // Get the trees first
            List<LORRAVIAPropertyTree> propertyTrees = new List<LORRAVIAPropertyTree>();
            foreach (var item in items)
            {
                propertyTrees.Add(item.buildTree(proj));
            }
            return MergeProperties(items, propertyTrees, proj);
        }

        public static LORRAVIAPropertyTree MergeProperties(IEnumerable<IRFCProperty> items, IEnumerable<LORRAVIAPropertyTree> trees, IStagedProject proj)
        {
            // A single tree is returned as is, not wrapped, so callers may get either tree type.
            if (trees.Count() == 1)
            {
                return trees.ElementAt(0);
            }
            List<MergeTreeHelper> uniqueParams = new List<MergeTreeHelper>();
            Dictionary<string, MergeTreeHelper> namePresent = new Dictionary<string, MergeTreeHelper>();
            
            // PropertyTrees to be used to traverse the common properties and to constuct a return mergedTree
            LORRAVIAPropertyTree propertyTreeToTraverse = null;
            IRFCProperty firstProperty = null;

            // Gather all of the unique property names
            for (int i = 0; i < items.Count(); ++i)
            {
                var propTree = trees.ElementAt(i);
                var prop = items.ElementAt(i);
                // Not a selected item
                if (propTree == null) continue;

                // The first propertyTree is going to be used as the base of the new mergedPropertyTree
                if (propertyTreeToTraverse == null)
                {
                    propertyTreeToTraverse = propTree;
                    firstProperty = prop;
                }

                DetermineSharedProps(propTree, prop, proj, namePresent);
            }


            // A property is shared only when its count equals the number of items with a tree, e.g. 3
            // objects need count 3.
            int totalProperties = trees.Count(t => t != null);

            // Keep only the params shared by all items
            foreach (var value in namePresent)
            {
                if (value.Value.count == totalProperties)
                {
                    uniqueParams.Add(value.Value);
                }
            }
            // Something went Wrong
            if (totalProperties == 0)
            {
                return null;
            }

            // The merged tree is built from the first non-null tree.
            LORRAVIAMergedPropertyTree mergedTree = new LORRAVIAMergedPropertyTree(propertyTreeToTraverse, firstProperty, uniqueParams);
            mergedTree.backingClasses.AddRange(items);
            mergedTree.propertyValuePairsAllItems = uniqueParams;

            return mergedTree;
        }

        public static LORRAVIAMergedPropertyTree AppendTrees(IList<LORRAVIAPropertyTree> trees, IList<IRFCProperty> items)
        {
            return new LORRAVIAMergedPropertyTree(trees, items);
        }

        public static void FinalizeProperties(LORRAVIAPropertyTree propertyTree, IList<MergeTreeHelper> items, IRFCProperty new_property)
        {
            // The first new_property is the starting object whose properties are read; the last is
            // passed along for nested calls.
            FinalizeProperties(propertyTree, new_property, items, new_property);
        }

        #region protected methods
        private static void FinalizeProperties(LORRAVIAPropertyTree propertyTree, IRFCProperty property, IList<MergeTreeHelper> items, IRFCProperty new_property)
        {
            // Cache off these values
            Type concreteType = property.GetType();

            //and traverse it
            for (LORRAVIATreeNode currentNode = propertyTree.GetNextNodeInSubTree(); currentNode != null; currentNode = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    //node is a propertyNode or menuNode, so we need to go into it
                    if (currentNode as LORRAVIAPropertyNode != null)
                    {
                        FinalizeProperties(propertyTree, (currentNode as LORRAVIAPropertyNode).nodeValue, items, new_property);
                    } //end if DynamicProperty
                    else if (currentNode as RFCIDNode != null)
                    {
                        FinalizeProperties(propertyTree, property, items, new_property);
                    } else
                    {
                        continue;
                    }
                } //end if currentNode is branch
                else
                {
                    //need to get the values from the property CurrentNodes and pushing it into the actual property

                    //make sure it's an IDNode (i.e. it has a value field to get)
                    if (currentNode as RFCIDNode != null)
                    {
                        RFCIDNode idNode = currentNode as RFCIDNode;

                        //set value only if it's not DISPLAY_ONLY and not forced to null in our MergedPropertyTree.
                        if (idNode.filter != (int)eRFCPropertyTreeFilters.DISPLAY_ONLY && idNode.forceNull == false)
                        {
                            PropertyInfo info = concreteType.GetProperty(idNode.nodeValue); //dont worry about multiple entries
                            if (info != null)
                            {
                                DisplayPropertyAttribute dAttribute = info.GetCustomAttribute<DisplayPropertyAttribute>();
                                if (dAttribute != null)
                                {
                                    // Copies this value to every object holding the same property
                                    // ID.
                                    FindAndSetPropertyValue(items, dAttribute.propertyID, info.GetValue(property));//_propertyName, _value
                                }

                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        private static void FindAndSetPropertyValue(IList<MergeTreeHelper> items, string parameterName, object value)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].propertyID == parameterName)
                {
                    for (int j =0; j < items[i].propertyList.Count; ++j)
                    {
                        // The parallel lists share indexes, so entry j of each refers to the same
                        // object.
                        items[i].propertyInfoList[j].SetValue(items[i].propertyList[j],value);
                    }
                }
            }
        }

        //in this function we will walk through the tree created by calling lorraviaProperty's buildTree function
        //we'll start it off at the top of the tree, and traverse every property node until we wind up with just ID nodes
        //as we go, we'll hide nodes accordingly
        protected static bool FilterMergedTree(LORRAVIAPropertyTree propertyTree, IRFCProperty property, IList<MergeTreeHelper> properties)
        {
            // Starts true; a branch reports true only when nothing inside stayed editable, so
            // empty groups become read-only too.
            bool parentGroup = true;

            //cache off these values
            Type concreteType = property.GetType();

            //and traverse it
            for (LORRAVIATreeNode currentNode = propertyTree.GetNextNodeInSubTree(); currentNode != null; currentNode = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    //node is a propertyNode, so we need to go into it
                    bool setGroupFilter = false;
                    if (currentNode as LORRAVIAPropertyNode != null)
                    {
                        setGroupFilter = FilterMergedTree(propertyTree, (currentNode as LORRAVIAPropertyNode).nodeValue, properties);
                    } //end if DynamicProperty
                    else if (currentNode as RFCIDNode != null)
                    {
                        setGroupFilter = FilterMergedTree(propertyTree, property, properties);
                    }
                    if (setGroupFilter)
                    {
                        currentNode.filter = (int)eRFCPropertyTreeFilters.DISPLAY_ONLY;
                    }
                    parentGroup &= setGroupFilter;
                } //end if currentNode is branch
                else
                {
                    //make sure it's an IDNode (i.e. it has a value field to get)
                    if (currentNode as RFCIDNode != null)
                    {
                        RFCIDNode idNode = currentNode as RFCIDNode;

                        //get the actual member info
                        PropertyInfo info = concreteType.GetProperty(idNode.nodeValue); //dont worry about multiple entries
                        if (info != null)
                        {
                            DisplayPropertyAttribute dAttribute = info.GetCustomAttribute<DisplayPropertyAttribute>();
                            if (dAttribute != null)
                            {
                                // Properties not shared by all objects are shown read-only.
                                if (!properties.Any(x => x.propertyID == dAttribute.propertyID))
                                {
                                    currentNode.filter = (int)eRFCPropertyTreeFilters.DISPLAY_ONLY;
                                }
                                else  // Clear the values that are null in the merged set
                                {
                                    // A shared property whose first-seen value is null is cleared
                                    // on the first object and marked forceNull so
                                    // FinalizeProperties skips it.
                                    if (properties.First(x => x.propertyID == dAttribute.propertyID).value == null)
                                    {
                                        info.SetValue(property, null);
                                        idNode.forceNull = true;
                                    }
                                    // One editable child keeps the whole group editable.
                                    parentGroup = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            return parentGroup;
        }



        #endregion
        private static void DetermineSharedProps(LORRAVIAPropertyTree propertyTree, IRFCProperty property, IStagedProject proj,Dictionary<string, MergeTreeHelper> namePresent)
        {
            //cache off these values
            Type concreteType = property.GetType();

            //and traverse it
            for (LORRAVIATreeNode currentNode = propertyTree.GetNextNodeInSubTree(); currentNode != null; currentNode = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    //node is a propertyNode or menuNode, so we need to go into it
                    if (currentNode as LORRAVIAPropertyNode != null)
                    {
                        DetermineSharedProps(propertyTree, (currentNode as LORRAVIAPropertyNode).nodeValue, proj, namePresent);
                    } //end if DynamicProperty
                    else if (currentNode as RFCIDNode != null)
                    {
                        DetermineSharedProps(propertyTree, property, proj, namePresent);
                    } else
                    {
                        continue;
                    }
                } //end if currentNode is branch
                else
                {
                    //make sure it's an IDNode (i.e. it has a value field to get)
                    if (currentNode as RFCIDNode != null)
                    {
                        RFCIDNode idNode = currentNode as RFCIDNode;

                        //get the actual member info
                        PropertyInfo info = concreteType.GetProperty(idNode.nodeValue); //dont worry about multiple entries
                        if (info != null)
                        {
                            DisplayPropertyAttribute dAttribute = info.GetCustomAttribute<DisplayPropertyAttribute>();
                            if(dAttribute != null)
                            {
                                object value = info.GetValue(property);

                                //add the value to the list
                                if (namePresent.ContainsKey(dAttribute.propertyID))
                                {
                                    namePresent[dAttribute.propertyID].propertyList.Add(property);
                                    namePresent[dAttribute.propertyID].propertyInfoList.Add(info);
                                    namePresent[dAttribute.propertyID].count++;
                                    // Only a non-null first value is compared; once the first
                                    // object gives null, later differing values are not flagged.
                                    if (!(namePresent[dAttribute.propertyID].value == null) &&
                                        !Equals(value, namePresent[dAttribute.propertyID].value))
                                    {
                                        namePresent[dAttribute.propertyID].setNull = true;

                                    }
                                }
                                else
                                {
                                    // First sighting stores this object's value as the reference
                                    // for the comparisons above.
                                    namePresent.Add(dAttribute.propertyID, new MergeTreeHelper(property, info, dAttribute.propertyID, value));
                                }
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }
}
