/*
 * Checks property trees and their pre-order walk. GetNextContentNode returns each node depth
 * first, then null, and leaves the root current, while a filter hides nodes from the count. Items
 * that share display properties are merged into one tree. Finalizing that tree copies the edited
 * shared values from one item onto every item.
 */
using System.Collections.Generic;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class PropertyTreeTests
    {
        [Fact]
        public void TreeIsWalkedInPreOrderSkippingFilteredNodes()
        {
            // The root carries "Rock" and is not returned by the walk.
            var tree = new LORRAVIAPropertyTree("Rock");
            tree.AddNodeToRoot("Density");
            int strength = tree.AddNodeToRoot("Strength");
            tree.AddNodeAsChild(strength, "UCS");
            tree.AddNodeAsChild(strength, "mi", eRFCPropertyTreeFilters.DIALOG);
            // A parent id that does not exist returns -1, and nothing is added, as the walk below
            // confirms.
            Assert.Equal(-1, tree.AddNodeAsChild(99, "lost"));
            tree.AddNodeToRoot("Colour");

            var seen = new List<string>();
            // Depth first: Strength's children UCS and mi come before Colour, and with no filter
            // set, mi is included.
            for (var node = tree.GetNextContentNode(); node != null; node = tree.GetNextContentNode())
                seen.Add(((RFCIDNode)node).nodeValue);
            Assert.Equal(new[] { "Density", "Strength", "UCS", "mi", "Colour" }, seen);
            Assert.True(tree.IsCurrentNodeRoot());

            // Under the DIALOG filter, mi is hidden, so five nodes are counted.
            tree.SetFilter(eRFCPropertyTreeFilters.DIALOG);
            Assert.Equal(5, tree.GetContentNodeCount()); // the root and four visible nodes
        }

        /// <summary>
        /// Rock and Soil share only Density among their display properties; Name exists on Rock
        /// alone.
        /// </summary>
        class Rock : IRFCProperty
        {
            [DisplayProperty("Density")] public double Density { get; set; }
            [DisplayProperty("Name")] public string Name { get; set; }
            public LORRAVIAPropertyTree buildTree(IStagedProject proj)
            {
                var tree = new LORRAVIAPropertyTree(GetType().Name);
                tree.AddNodeToRoot(nameof(Density));
                tree.AddNodeToRoot(nameof(Name));
                return tree;
            }
        }

        class Soil : IRFCProperty
        {
            [DisplayProperty("Density")] public double Density { get; set; }
            public LORRAVIAPropertyTree buildTree(IStagedProject proj)
            {
                var tree = new LORRAVIAPropertyTree("Soil");
                tree.AddNodeToRoot(nameof(Density));
                return tree;
            }
        }

        [Fact]
        public void MergedTreeEditsOnlySharedPropertiesOfAllItems()
        {
            var rock = new Rock { Density = 2.7, Name = "granite" };
            var soil = new Soil { Density = 1.8 };
            // Density is the only property on both items, and 2.7 against 1.8 differ, so the
            // shared entry is flagged null.
            var merged = (LORRAVIAMergedPropertyTree)LORRAVIAMergedPropertyTree.MergeProperties(new IRFCProperty[] { rock, soil }, null);
            var shared = Assert.Single(merged.propertyValuePairsAllItems);
            Assert.Equal("Density", shared.propertyID);
            Assert.True(shared.setNull); // the items disagree

            var nodes = new Dictionary<string, LORRAVIATreeNode>();
            // Starts the walk from the root before collecting nodes by name.
            merged.SetRootNodeAsCurrent();
            for (var node = merged.GetNextContentNode(); node != null; node = merged.GetNextContentNode())
                nodes[((RFCIDNode)node).nodeValue] = node;
            // Name, held by only one item, becomes display-only, while the shared Density stays
            // editable with filter 0.
            Assert.Equal((byte)eRFCPropertyTreeFilters.DISPLAY_ONLY, nodes["Name"].filter);
            Assert.Equal(0, nodes["Density"].filter);

            // Finalizing with rock as the source pushes its new density onto the other item, so
            // soil ends at 3.0.
            rock.Density = 3.0;
            merged.SetRootNodeAsCurrent();
            LORRAVIAMergedPropertyTree.FinalizeProperties(merged, merged.propertyValuePairsAllItems, rock);
            Assert.Equal(3.0, soil.Density);
        }
    }
}
