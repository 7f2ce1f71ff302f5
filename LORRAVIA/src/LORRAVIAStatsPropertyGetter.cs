/*
 * Collects StatsDistribution entries for the double-typed properties marked StatisticalProperty on
 * an object and on objects reached through its property tree. It builds the tree from the property
 * and project, clears the filter and walks the tree through the tree's shared cursor, recursing at
 * each branch. Property-node branches switch the object read by reflection to the node's value,
 * while text-node branches keep the current one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LORRAVIA
{
    public static class LORRAVIAStatsPropertyGetter
    {
        //get's the lorravia property ID's and corresponding display values from the backing class
        public static List<StatsDistribution> GetAllStatsProperties(IRFCProperty Property, IStagedProject project)
        {
            // A null property gives null, not an empty list.
            if (Property != null)
            {
                var tree = Property.buildTree(project);
                tree.SetFilter(eRFCPropertyTreeFilters.NONE);
                tree.SetRootNodeAsCurrent();
                return GetAllStatsFromSubTree(Property, tree, project);
            }
            return null;
        }

        static List<StatsDistribution> GetAllStatsFromSubTree(IRFCProperty backingClass, LORRAVIAPropertyTree propertyTree, IStagedProject project)
        {
            List<StatsDistribution> stats_vals = new List<StatsDistribution>();
            // The first step enters the current node's first child; each later step moves to a
            // sibling. When a level runs out, GetNextSiblingNode leaves the cursor on that level's
            // parent, which is the branch the outer loop stood on, so the outer loop resumes at
            // that branch's sibling.
            for (LORRAVIATreeNode currentNode = propertyTree.GetNextNodeInSubTree(); currentNode != null; currentNode = propertyTree.GetNextSiblingNode())
            {
                // Branches recurse with the same propertyTree, so the recursive call uses up the
                // branch's children before control returns here.
                if (propertyTree.IsCurrentNodeBranch())
                {
                    if (currentNode is LORRAVIAPropertyNode)
                    {
                        LORRAVIAPropertyNode node = (LORRAVIAPropertyNode)currentNode;
                        stats_vals.AddRange(GetAllStatsFromSubTree(node.nodeValue, propertyTree, project));
                    }
                    else if (currentNode is RFCIDNode)
                    {
                        //add all sub attributes of this class (the data under the node) to the current attribute list
                        stats_vals.AddRange(GetAllStatsFromSubTree(backingClass, propertyTree, project));
                    }
                }
                else //not a branch, leaf?
                {
                    if (currentNode is RFCIDNode)
                    {
                        RFCIDNode id_node = currentNode as RFCIDNode;
                        // The text node's value is taken as a property name on the runtime type of
                        // the current backing object; a name with no matching public property
                        // gives null and is ignored.
                        var property = backingClass.GetType().GetProperty(id_node.nodeValue);
                        if (property != null && (property.GetCustomAttribute<StatisticalProperty>() != null))
                        {
                            DisplayPropertyAttribute attr = property.GetCustomAttribute<DisplayPropertyAttribute>();
                            // Only double properties are collected; others carrying the attribute
                            // are passed over.
                            if (property.PropertyType == typeof(double))
                            {
                                StatsDistribution new_stats_distrib = new StatsDistribution();

                                new_stats_distrib.mean = (double)property.GetValue(backingClass);
                                new_stats_distrib.prop_name = property.Name;
                                new_stats_distrib.unitType = (UnitType)property.GetCustomAttribute<DisplayPropertyAttribute>().unitType;
                                // The display attribute's range string supplies rangeMin and
                                // rangeMax.
                                LORRAVIADoubleValidation validation = new LORRAVIADoubleValidation(attr.rangeString, property);
                                new_stats_distrib.rangeMin = validation.getMinValue();
                                new_stats_distrib.rangeMax = validation.getMaxValue();

                                // Distribution type, stdv, relative bounds and the in-use flag
                                // come from the backing object's stats map entry with the same
                                // property name; without such an entry only the mean, name, unit
                                // and range are set.
                                if(backingClass is IRFCStatsProperty)
                                {
                                    var backingClassStats = backingClass as IRFCStatsProperty;
                                    new_stats_distrib.backing_class = backingClassStats;
                                    if(backingClassStats.GetStatsMap() != null)
                                    {
                                        if(backingClassStats.GetStatsMap().ContainsKey(property.Name))
                                        {
                                            StatsDistribution distrib = backingClassStats.GetStatsMap()[property.Name];
                                            new_stats_distrib.dist = distrib.dist;
                                            new_stats_distrib.set_relative_max(distrib.get_relative_max());
                                            new_stats_distrib.set_relative_min(distrib.get_relative_min());
                                            new_stats_distrib.stdv = distrib.stdv;
                                            new_stats_distrib.isInUse = distrib.isInUse;
                                        }
                                    }
                                }

                                stats_vals.Add(new_stats_distrib);
                            }
                        }
                    }
                }
            }

            return stats_vals;
        }
    }
}
