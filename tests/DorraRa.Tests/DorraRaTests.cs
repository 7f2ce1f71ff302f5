/*
 * xUnit tests that pin down the observable behaviour of several DorraRa and LORRAVIA types:
 * walking and filtering a property tree, range-string validation, property locks, undoable
 * actions, suppressed collection notifications, unit labels and conversions with an XML round
 * trip, and enum descriptions. Layer is the shared fixture. It builds the tree that the first test
 * walks and supplies the Count property that a named validation bound reads. Each test builds its
 * own objects, so no state carries over from one test to another.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DorraRa;
using LORRAVIA;
using Xunit;
using static DorraRa.PropertyLocker;

namespace DorraRa.Tests
{
    public class Layer : IRFCProperty
    {
        /// <summary>
        /// This display name is the text that validation messages use when Count serves as a bound,
        /// as in "Layer count (5)".
        /// </summary>
        [DisplayProperty("Layer count")]
        public int Count { get; set; } = 5;
        public Units PropertyUnits { get; } = new Units();

        public RFCPropertyTree buildTree()
        {
            var tree = new RFCPropertyTree(this);
            // The returned index is passed as the parent in later calls, so Count, TipOnly and the
            // Top/Bottom pair sit under Geometry.
            int geometry = tree.AddNodeToRoot("Geometry");
            tree.AddNodeAsChild(geometry, "Count");
            tree.AddNodeAsChild(geometry, "TipOnly", eRFCPropertyTreeFilters.DIALOG);
            tree.AddNodePairAsChild(geometry, "Top", "Bottom");
            tree.AddNodeToRoot("Units", new RFCPropertyFilter(eRFCPropertyTreeFilters.DIALOG, eRFCPropertyTreeFilters.INFOVIEWER));

            // A separately built tree is grafted under the root. The walk lists its name, Extra,
            // after Units and before the subtree's own nodes.
            var sub = new RFCPropertyTree("Extra");
            int pair = sub.AddNodePairAsChild(0, "Min", "Max");
            sub.AddNodeAsChild(pair, "Step");
            tree.AddSubTreeToRoot(sub);
            return tree;
        }
    }

    public class DorraRaTests
    {
        /// <summary>
        /// Pair nodes are labelled "first|second" so that one string checks both halves. Any other
        /// node gives its nodeValue, or null if it is not an RFCIDNode.
        /// </summary>
        static string Label(RFCTreeNode n) =>
            n is RFCIDNodePair p ? p.nodeValue + "|" + p.SecondaryNode.nodeValue : (n as RFCIDNode)?.nodeValue;

        static List<string> Walk(RFCPropertyTree tree)
        {
            var seen = new List<string>();
            tree.SetRootNodeAsCurrent();
            for (var n = tree.GetNextContentNode(); n != null; n = tree.GetNextContentNode())
                seen.Add(Label(n));
            return seen;
        }

        [Fact]
        public void PropertyTreeIsWalkedInOrderWithFiltersAndCopiedPairs()
        {
            var tree = new Layer().buildTree();
            // Each parent comes before its children in this order, and a pair counts as a single
            // entry.
            Assert.Equal(new[] { "Geometry", "Count", "TipOnly", "Top|Bottom", "Units", "Extra", "Min|Max", "Step" }, Walk(tree));

            // With the DIALOG filter set, TipOnly and Units, both added with DIALOG, drop out of
            // the walk. The other nodes and the whole Extra subtree remain.
            tree.SetFilter(eRFCPropertyTreeFilters.DIALOG);
            Assert.Equal(new[] { "Geometry", "Count", "Top|Bottom", "Extra", "Min|Max", "Step" }, Walk(tree));

            // The way the property grid walks it: into the subtree, then across siblings.
            tree.SetRootNodeAsCurrent();
            Assert.Equal("Geometry", Label(tree.GetNextNodeInSubTree()));
            Assert.True(tree.IsCurrentNodeBranch() && tree.IsParentNodeRoot());
            Assert.Equal("Count", Label(tree.GetNextNodeInSubTree()));
            Assert.Equal("Top|Bottom", Label(tree.GetNextSiblingNode()));
            // Null marks the end of Geometry's children. The next call moves on to Geometry's next
            // visible sibling, which is Extra because Units is still filtered out.
            Assert.Null(tree.GetNextSiblingNode());
            Assert.Equal("Extra", Label(tree.GetNextSiblingNode()));
        }

        [Fact]
        public void RangeValidationChecksBoundsTextAndNamedProperties()
        {
            // Square brackets make a bound inclusive, so both 0 and 90 pass while 90.5 fails.
            var closed = new LORRAVIADoubleValidation("[0, 90]", null);
            Assert.True(closed.ParseInput("0", out _) && closed.ParseInput("90", out _));
            Assert.False(closed.ParseInput("90.5", out string err));
            Assert.Equal("Input must be less than or equal to 90", err);
            Assert.False(closed.ParseInput("ten", out err));
            Assert.Equal("Input must be a valid number", err);

            // A round bracket excludes its bound and "inf" leaves the upper side unbounded, so 0
            // fails but ".5" and "1e300" pass.
            var open = new LORRAVIADoubleValidation("(0, inf)", null);
            Assert.False(open.ParseInput("0", out err));
            Assert.Equal("Input must be greater than 0", err);
            Assert.True(open.ParseInput(".5", out _) && open.ParseInput("1e300", out _));
            // An empty bound leaves that side open.
            Assert.True(new LORRAVIADoubleValidation("[0,]", null).ParseInput("1e300", out _));

            var layer = new Layer();
            // The upper bound names a property of layer instead of a number. It is read from the
            // object at each parse, which is why raising Count from 5 to 6 lets 5 through.
            var named = new LORRAVIAIntValidation("[1, Count)", layer);
            Assert.True(named.ParseInput("4", out _));
            Assert.False(named.ParseInput("5", out err));
            Assert.Equal("Input must be less than Layer count (5)", err);
            layer.Count = 6;
            Assert.True(named.ParseInput("5", out _));
            // The integer validation rejects 2.5 with its own message even though the value lies
            // inside the range.
            Assert.False(named.ParseInput("2.5", out err));
            Assert.Equal("Input must be a valid integer", err);
        }

        [Fact]
        public void PropertyLocksAreAddedReplacedAndRemovedWithReasons()
        {
            var locker = new PropertyLocker();
            object holder = new object();
            Assert.True(locker.AddLock("Cohesion", eLockReason.GHBCalibration, holder));
            locker.AddLock("Friction");
            // DisplayLock follows the locker's current state, so it becomes enabled again once the
            // Cohesion lock is removed further down.
            var display = new DisplayLock("Cohesion", locker);
            Assert.False(display.IsEnabled);
            Assert.Equal("GHB Strength Calibration", display.ToolTipText);
            Assert.True(locker.LockHolderInfo("Cohesion", out object h, out _) && h == holder);
            Assert.False(locker.LockHolderInfo("Friction", out _, out _));

            // The clone is independent: replacing the Cohesion reason on the original afterwards
            // leaves the copy at GHBCalibration.
            var copy = (PropertyLocker)locker.Clone();
            locker.AddLock("Cohesion", eLockReason.MCCalibration);
            Assert.Equal(eLockReason.MCCalibration, locker.LockReason("Cohesion"));
            Assert.Equal(eLockReason.GHBCalibration, copy.LockReason("Cohesion"));

            locker.RemoveAllWithLockReason(eLockReason.MCCalibration);
            Assert.False(locker.HasLock("Cohesion"));
            Assert.True(display.IsEnabled);
            Assert.True(locker.RemoveLock("Friction"));
            Assert.False(locker.RemoveLock("Friction"));
            Assert.Equal(eLockReason.Unknown, locker.LockReason("Friction"));
        }

        [Fact]
        public void UndoableActionsDoAndUndoInOrder()
        {
            var target = new Units();
            var toMpa = new UndoableGenericAction<Units>("MPa", new Units { Unit_System = Units.UnitSystem.RFC_METRIC_MPA }, target);
            var toPsf = new UndoableGenericAction<Units>("psf", new Units { Unit_System = Units.UnitSystem.RFC_IMPERIAL_PSF }, target);
            // The compound action runs its parts in list order, so psf is the final unit system
            // after Do. Undo then returns to KPA, the default of a new Units.
            var both = new CompoundUndoableAction("both", new List<UndoableAction> { toMpa, toPsf });

            Assert.True(both.Do());
            Assert.Equal(Units.UnitSystem.RFC_IMPERIAL_PSF, target.Unit_System);
            Assert.True(both.Undo());
            Assert.Equal(Units.UnitSystem.RFC_METRIC_KPA, target.Unit_System);

            var before = (Units)target.Clone();
            target.TimeUnit = Units.TimeUnits.HOURS;
            // This action is built after target was already changed by hand. The first Do
            // therefore leaves HOURS in place, Undo restores the DAYS held in before, and a second
            // Do puts HOURS back.
            var done = new UndoableGenericAlreadyDoneAction<Units>("hours", before, target);
            done.Do();
            Assert.Equal(Units.TimeUnits.HOURS, target.TimeUnit);
            done.Undo();
            Assert.Equal(Units.TimeUnits.DAYS, target.TimeUnit);
            done.Do();
            Assert.Equal(Units.TimeUnits.HOURS, target.TimeUnit);
        }

        [Fact]
        public void SuppressedChangesAreRaisedOnceAtTheEnd()
        {
            var list = new SuppressablePreviewableObservableCollection<int> { 1 };
            var previews = new List<NotifyCollectionChangedAction>();
            var changes = new List<NotifyCollectionChangedAction>();
            list.PreviewCollectionChanged += (o, e) => previews.Add(e.Action);
            list.CollectionChanged += (o, e) => changes.Add(e.Action);

            // Nested helpers hold back notifications until the outer one is disposed. Meanwhile
            // PreSuppressedCollection keeps the contents from when suppression began, {1}, while
            // the list itself changes.
            using (new SuppressionHelper(list))
            using (new SuppressionHelper(list))
            {
                list.Add(2);
                list.RemoveAt(0);
                Assert.Equal(new[] { 1 }, list.PreSuppressedCollection);
                Assert.Empty(changes);
            }
            // The Add and RemoveAt made under suppression come out as one Reset on each event,
            // rather than one event per change.
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(previews));
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(changes));
            list.Add(3);
            Assert.Equal(NotifyCollectionChangedAction.Add, changes.Last());

            var units = new Units();
            var names = new List<string>();
            int entire = 0;
            units.PropertyChanged += (o, e) => names.Add(e.PropertyName);
            units.EntirePropertyChanged += (o, e) => entire++;
            // CopyTo raises PropertyChanged for Unit_System and then TimeUnit, and raises
            // EntirePropertyChanged a single time.
            new Units { Unit_System = Units.UnitSystem.RFC_IMPERIAL_KSF, TimeUnit = Units.TimeUnits.YEARS }.CopyTo(units);
            Assert.Equal(new[] { "Unit_System", "TimeUnit" }, names);
            Assert.Equal(1, entire);
        }

        [Fact]
        public void UnitsGiveLabelsConversionsAndRoundTripThroughXml()
        {
            var kpa = new Units();
            var psf = new Units { Unit_System = Units.UnitSystem.RFC_IMPERIAL_PSF, TimeUnit = Units.TimeUnits.HOURS };
            Assert.Equal("kPa", kpa.pressure());
            Assert.Equal("ft", psf.length());
            Assert.Equal("Cohesion (psf)", Units.GetStringWithUnit("Cohesion (%u)", UnitType.PRESSURE, psf));
            Assert.Equal(1000, kpa.convert_pressure(1, 3));
            Assert.Equal(20885, psf.convert_pressure(1, 0));
            // 1000 kPa is 1 MPa, and 1 MPa is 20885.434 psf, which is the value expected here.
            Assert.Equal(20885.434, Units.SpecialConversions(1000, kpa, psf, UnitType.PRESSURE));
            Assert.Equal(0.25, kpa.convert_to_MPA(Units.UnitSystem.RFC_METRIC_KPA, 250));
            var none = System.Tuple.Create(1.0, 1.0, 1.0);
            // The last tuple holds the powers of length, mass and time, here (1, 0, -1) for a
            // speed. 1 m/s is 1000 mm/s, and multiplying by 60 seconds per minute gives 60000
            // mm/min.
            Assert.Equal(60000, Units.GeneralConvert(1, System.Tuple.Create(DorraRa.LengthUnit.M, DorraRa.MassUnit.KG, Units.TimeUnits.SECONDS), none,
                System.Tuple.Create(DorraRa.LengthUnit.MM, DorraRa.MassUnit.KG, Units.TimeUnits.MINUTES), none, System.Tuple.Create(1, 0, -1)), 6);
            Assert.Equal(1e-9, Units.PermeabilitySpecialConversions(1e-9, kpa, kpa), 15);
            // 1.5 years comes out as 547.5 days, so a year counts as 365 days here.
            Assert.Equal(547.5, Units.TimeConversion(1.5, new Units { TimeUnit = Units.TimeUnits.YEARS }, new Units { TimeUnit = Units.TimeUnits.DAYS }), 6);
            Assert.Equal(1, Units.TimeConversion(1, new Units { TimeUnit = Units.TimeUnits.MONTHS }, new Units { TimeUnit = Units.TimeUnits.MONTHS }), 9);

            // toXML writes the unit system as text such as "ImperialPSF". fromXML restores the
            // system and the time unit, and Name reads back as "Imperial psf".
            var written = psf.toXML(new XObjectElement("Units", typeof(Units)), new XDocumentWithMetadata());
            Assert.Contains("ImperialPSF", written.ToString());
            var read = new Units();
            read.fromXML(new XObjectElement(written), null);
            Assert.Equal(Units.UnitSystem.RFC_IMPERIAL_PSF, read.Unit_System);
            Assert.Equal(Units.TimeUnits.HOURS, read.TimeUnit);
            Assert.Equal("Imperial psf", read.Name);
        }

        [Fact]
        public void EnumHelperGivesDescriptionsOrTitleCaseNames()
        {
            // Calibration returns text that differs from its name, while VERY_SMALL_LENGTH comes
            // back as title-case words split at the underscores.
            Assert.Equal("Completed Calibration", eLockReason.Calibration.Description());
            Assert.Equal("Very Small Length", UnitType.VERY_SMALL_LENGTH.Description());
            var described = EnumHelper.GetAllValuesAndDescriptions(typeof(eLockReason));
            Assert.Equal(7, described.Count());
            // UnitType gives 22 entries when true is passed and none without it, while eLockReason
            // gives seven with the default call.
            Assert.Equal(22, EnumHelper.GetAllValuesAndDescriptions(typeof(UnitType), true).Count());
            Assert.Empty(EnumHelper.GetAllValuesAndDescriptions(typeof(UnitType)));
        }
    }
}
