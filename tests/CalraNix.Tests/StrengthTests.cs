/*
 * Tests the order of values in each strength model's plastic-property array and how residual
 * values follow peak values until untied. It also checks which defaults depend on the unit system
 * and that an XML save and load gives back the same arrays. The MPa and KPa unit sets and the
 * RoundTrip helper kept here are shared with the stiffness tests.
 */
using System.Linq;
using CalraNix;
using LORRAVIA;
using Xunit;
using Units = DorraRa.Units;

namespace CalraNix.Tests
{
    public class StrengthTests
    {
        internal static Units U(Units.UnitSystem system) => new Units { Unit_System = system };
        internal static readonly Units MPa = U(Units.UnitSystem.RFC_METRIC_MPA);
        internal static readonly Units KPa = U(Units.UnitSystem.RFC_METRIC_KPA);

        /// <summary>
        /// Writes source under a new element named Model, turns it into text and parses that back,
        /// so loading goes through real XML text; the values land in the caller's fresh target,
        /// which is returned.
        /// </summary>
        internal static T RoundTrip<T>(T source, T target) where T : IXMLConvertible
        {
            var written = source.toXML(new XObjectElement("Model", typeof(T)), null);
            target.fromXML(new XObjectElement(System.Xml.Linq.XElement.Parse(written.ToString())), null);
            return target;
        }

        [Fact]
        public void MohrCoulombResidualFollowsPeakUntilUntied()
        {
            var mc = new MohrCoulombStrength(MPa) { Cohesion = 2, FrictionAngle = 30, TensileStrength = 0.5, DilationAngle = 5 };
            // Order: cohesion, friction angle, dilation angle, tensile strength, then three
            // residual values, which while tied repeat 2, 30 and 0.5.
            Assert.Equal(new[] { 2, 30, 5, 0.5, 2, 30, 0.5 }, mc.GetPlasticProperties());

            // Untied, the residuals start from the last peak values read and then keep their own.
            mc.SetResidualToPeak = false;
            mc.Cohesion = 3;
            mc.FrictionAngleResidual = 25;
            // Cohesion 3 reaches only slot 0; slot 4 keeps 2 from before untying and slot 5 takes
            // 25.
            Assert.Equal(new[] { 3, 30, 5, 0.5, 2, 25, 0.5 }, mc.GetPlasticProperties());
            Assert.Equal(mc.GetPlasticProperties(), RoundTrip(mc, new MohrCoulombStrength(MPa)).GetPlasticProperties());
        }

        [Fact]
        public void HoekBrownConvertsItsStrengthToTheUnitsWhileMohrCoulombDefaultsStayAsWritten()
        {
            Assert.Equal(100, new HoekBrownStrength(MPa).IntactCompressiveStrength);
            Assert.Equal(100000, new HoekBrownStrength(KPa).IntactCompressiveStrength);
            Assert.Equal(100000, new GeneralizedHoekBrownStrength(KPa, null).IntactCompressiveStrength);
            // Mohr–Coulomb arrays match in MPa and kPa, while the Hoek–Brown UCS of 100 MPa reads
            // 100000 in kPa.
            Assert.Equal(new MohrCoulombStrength(MPa).GetPlasticProperties(), new MohrCoulombStrength(KPa).GetPlasticProperties());

            var hb = new HoekBrownStrength(MPa) { MbParameter = 2, SParameter = 0.004, DilationParameter = 0.5 };
            Assert.Equal(new[] { 100, 2, 0.004, 0.5, 2, 0.004, 0.5, 0.5, 0, 0, 0 }, hb.GetPlasticProperties());
            hb.SetResidualToPeak = false;
            hb.MbParameter = 4;
            hb.SParameterResidual = 0.001;
            // Slots 1 and 2 are mb and s, slots 4 and 5 their residuals; untied, mb 4 reaches only
            // slot 1 and residual s 0.001 only slot 5.
            Assert.Equal(new[] { 100, 4, 0.004, 0.5, 2, 0.001, 0.5, 0.5, 0, 0, 0 }, hb.GetPlasticProperties());
        }

        [Fact]
        public void GeneralizedHoekBrownCarriesMbSAAndItsTensionCutoff()
        {
            var ghb = new GeneralizedHoekBrownStrength(MPa, null)
            {
                MbParameter = BelnoRel.GSI.GSIOperations.computeMB(32, 60, 0),
                SParameter = BelnoRel.GSI.GSIOperations.computeS(32, 60, 0),
                AParameter = BelnoRel.GSI.GSIOperations.computeA(32, 60, 0),
            };
            var p = ghb.GetPlasticProperties();
            // The s values in slots 2 and 5 are compared at six decimals, the rest at four.
            Assert.Equal(new[] { 100, 7.6688, 0.011744, 0.5028, 7.6688, 0.011744, 0.5028, 0, 0, 0, 0 }, p.Select(v => System.Math.Round(v, 6)).Select((v, i) => i == 2 || i == 5 ? v : System.Math.Round(v, 4)));

            ghb.TensionCutoff = GeneralizedHoekBrownStrength.TensionCutoffOption.HOEK_MARTIN;
            ghb.TensionCutoffMi = 10;
            // With the Hoek–Martin cutoff and mi 10, slot 10 is UCS 100 divided by 15.62.
            Assert.Equal(100 / 15.62, ghb.GetPlasticProperties()[10], 9);
            ghb.TensionCutoff = GeneralizedHoekBrownStrength.TensionCutoffOption.USER_DEFINED;
            ghb.TensionCutoffUD = 2;
            // User-defined, slot 9 reads 1 and slot 10 carries the value 2 itself.
            Assert.Equal(new double[] { 1, 2 }, ghb.GetPlasticProperties().Skip(9));

            // Untied, the stored residual mb, s, a (the defaults) come back.
            ghb.mbsaSetResidualToPeak = false;
            Assert.Equal(new[] { 1, 0.001, 0.5 }, ghb.GetPlasticProperties().Skip(4).Take(3));
            ghb.GsiParameters.GSI = 45;
            var loaded = RoundTrip(ghb, new GeneralizedHoekBrownStrength(MPa, null));
            Assert.Equal(ghb.GetPlasticProperties(), loaded.GetPlasticProperties());
            Assert.Equal(45, loaded.GsiParameters.GSI);
        }

        [Fact]
        public void ResidualGsiMiDFollowPeakUntilUntied()
        {
            var gsi = new GeneralizedHoekBrownStrength(MPa, null).GsiParameters;
            gsi.GSI = 60;
            gsi.DisturbanceFactorD = 0.3;
            Assert.Equal(60, gsi.GSIResidual);
            Assert.Equal(0.3, gsi.DisturbanceFactorDResidual);
            gsi.UsePeakForResidual = false;
            // Untied, peak GSI 70 no longer reaches the residual, which keeps its own 40.
            gsi.GSI = 70;
            gsi.GSIResidual = 40;
            Assert.Equal(40, gsi.GSIResidual);
            Assert.Equal(0.3, gsi.DisturbanceFactorDResidual);
        }

        [Fact]
        public void DruckerPragerBartonBandisAndPowerCurveArrays()
        {
            var dp = new DruckerPragerStrength(MPa) { KParamter = 2, QParameter = 0.4, TensileStrength = 1 };
            // Order: k, q, 0, tensile strength, then residual k, q and tensile strength.
            Assert.Equal(new[] { 2, 0.4, 0, 1, 2, 0.4, 1 }, dp.GetPlasticProperties());
            dp.SetResidualToPeak = false;
            dp.KParameterResidual = 1;
            Assert.Equal(new[] { 2, 0.4, 0, 1, 1, 0.4, 1 }, RoundTrip(dp, new DruckerPragerStrength(MPa)).GetPlasticProperties());

            // JCS defaults to 10000 kPa in the caller's units; slot 4 carries JRC only without residual strength.
            Assert.Equal(new double[] { 30, 10, 10, 0, 0 }, new BartonBandisStrength(MPa).GetPlasticProperties());
            // JCS reads 10000 in kPa against 10 in MPa above.
            var bb = new BartonBandisStrength(KPa) { ResidualStrength = false };
            Assert.Equal(new double[] { 30, 10, 10000, 0, 10 }, bb.GetPlasticProperties());

            var pc = new PowerCurveStrength(MPa) { AParameter = 0.6, DilationRatio = 0.2, WavinessResidual = 3 };
            // Twelve values: a 0.6 in slot 0, dilation ratio 0.2 in slot 5, residual waviness 3 in
            // slot 10, defaults elsewhere.
            Assert.Equal(new[] { 0.6, 1, 0, 0, 0, 0.2, 0.7, 1, 0, 0, 3, 0 }, pc.GetPlasticProperties());
        }

        [Fact]
        public void SofteningHardeningAppendsItsTablesAfterTheHeader()
        {
            var sh = new SofteningHardeningStrength(KPa, null) { Cap = SofteningHardeningStrength.CapType.ELLIPTICAL, ConeIsHardening = false };
            sh.CohesionPoints.Add(new SofteningHardeningStrength.CohesionPoint { PlasticStrain = 0.01, Cohesion = 5 });
            var p = sh.GetPlasticProperties();
            // The 23-value header ends with the counts 2, 3 and 2 in slots 20 to 22, followed by
            // three two-value-per-row tables of 2·(2+3+2) = 14 values. The added point is the last
            // row of the second table, so it starts at 23 + 4 + 4 = 31.
            Assert.Equal(23 + 2 * (2 + 3 + 2), p.Length);
            Assert.Equal(new double[] { 2, 3, 2 }, p.Skip(20).Take(3));
            Assert.Equal(new double[] { 1, 1 }, new[] { p[6], p[8] });
            Assert.Equal(new double[] { 0.01, 5 }, p.Skip(23 + 4 + 4).Take(2));
            // Peak cohesion 0.0105 MPa in kPa; the tables survive a save and load.
            Assert.Equal(10.5, p[0], 9);
            Assert.Equal(p, RoundTrip(sh, new SofteningHardeningStrength(KPa, null)).GetPlasticProperties());
        }

        /// <summary>
        /// Walks every content node from the root and collects ID-node values; other nodes add
        /// null, which never matches the name.
        /// </summary>
        static bool ListsConstantVolumeAngle(DorraRa.RFCPropertyTree tree)
        {
            var names = new System.Collections.Generic.List<string>();
            tree.SetRootNodeAsCurrent();
            for (var n = tree.GetNextContentNode(); n != null; n = tree.GetNextContentNode())
                names.Add((n as DorraRa.RFCIDNode)?.nodeValue);
            return names.Contains("ConstantVolumeFrictionAngle");
        }

        [Fact]
        public void RowesDilationListsTheConstantVolumeFrictionAngle()
        {
            var ch = new ChSoilStrength(KPa);
            var cy = new CySoilStrength(KPa);
            var dy = new DoubleYieldStrength(KPa);
            Assert.False(ListsConstantVolumeAngle(ch.buildTree()) || ListsConstantVolumeAngle(cy.buildTree()) || ListsConstantVolumeAngle(dy.buildTree()));
            // Rowe's dilation must add the constant-volume friction angle, so each tree is built
            // again after the change.
            ch.DilationOption = ChSoilStrength.eDilationOption.ROWES;
            cy.DilationOption = CySoilStrength.eDilationOption.ROWES;
            dy.DilationOption = DoubleYieldStrength.eDilationOption.ROWES;
            Assert.True(ListsConstantVolumeAngle(ch.buildTree()) && ListsConstantVolumeAngle(cy.buildTree()) && ListsConstantVolumeAngle(dy.buildTree()));
        }

        [Fact]
        public void SoftSoilCreepCloneKeepsItsCreepValues()
        {
            var creep = new SoftSoilCreepStrength(KPa) { Mu = 0.004, Lambda = 0.2 };
            // Clone must return the creep type itself and carry Mu and Lambda.
            var clone = Assert.IsType<SoftSoilCreepStrength>(creep.Clone());
            Assert.Equal(new[] { 0.004, 0.2 }, new[] { clone.Mu, clone.Lambda });
        }
    }
}
