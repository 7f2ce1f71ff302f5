/*
 * Tests how stiffness models build the property arrays they send and how a formula choice or
 * Poisson's-ratio type adds or hides values. It also checks that unit switches rescale only
 * pressures, that the rock-mass modulus methods give the expected results, and how project
 * settings clone, save and restore. The MPa and KPa unit sets and the XML RoundTrip helper come
 * from StrengthTests.
 */
using System.Linq;
using CalraNix;
using Xunit;
using static CalraNix.Tests.StrengthTests;
using ERM = CalraNix.GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod;
using Units = DorraRa.Units;

namespace CalraNix.Tests
{
    public class StiffnessTests
    {
        [Fact]
        public void IsotropicSendsTheResidualModulusOnlyWhenUsed()
        {
            var iso = new IsotropicStiffness(MPa, null);
            Assert.Equal(new double[] { 0.3, 20000 }, iso.GetElasticProperties());
            // The residual 5000 is appended as a third value only while the flag is set; the
            // unloading array keeps the two base values either way.
            iso.LoadingData.UsesYoungsModulusResidual = true;
            iso.LoadingData.YoungsModulusResidual = 5000;
            Assert.Equal(new double[] { 0.3, 20000, 5000 }, iso.GetElasticProperties());
            Assert.Equal(new double[] { 0.3, 20000 }, iso.GetElasticUnloadingProperties());
            Assert.Equal(iso.GetElasticProperties(), RoundTrip(iso, new IsotropicStiffness(MPa, null)).GetElasticProperties());
        }

        [Fact]
        public void NonlinearIsotropicSendsTheChosenFormulaInTheUnits()
        {
            var nl = new NonlinearIsotropicStiffness(KPa, null);
            // Defaults in kPa are 0.3, then 9000, 100 and 1.1, which the conversion at the end
            // shows to be InitialE, Pref and Alpha, then 0.
            Assert.Equal(new double[] { 0.3, 9000, 100, 1.1, 0 }, nl.GetElasticProperties());
            nl.FormulaSource = NonlinearIsotropicStiffness.FormulaType.FORMULA_3;
            var f3 = (StiffnessFormula3)nl.LoadingData.Formula;
            Assert.Equal(new double[] { 0.3, f3.A, 5000, 100, f3.R, 0, 0 }, nl.GetElasticProperties());
            nl.FormulaSource = NonlinearIsotropicStiffness.FormulaType.FORMULA_2;
            // The loaded copy sends seven values, not formula 1's five, so the chosen formula
            // source survives the XML.
            Assert.Equal(7, RoundTrip(nl, new NonlinearIsotropicStiffness(KPa, null)).GetElasticProperties().Length);

            // Switching the unit system rescales the pressures of a formula.
            var f1 = (StiffnessFormula1)nl.LoadingData.Formulas[0];
            // Formulas[0] still holds formula 1 after the switches; kPa to MPa divides its
            // pressures by 1000 (9000 → 9, 100 → 0.1) and leaves Alpha at 1.1.
            f1.ConvertToUnit(KPa, MPa);
            Assert.Equal(new[] { 9, 0.1, 1.1 }, new[] { f1.InitialE, f1.Pref, f1.Alpha });
        }

        [Fact]
        public void DuncanChangDataHidesTheValuesOfTheOtherPoissonsRatioType()
        {
            var dc = new DuncanChangHyperbolicStiffness(MPa, null).LoadingData;
            Assert.Equal(new double[] { 0.25, 0, 0 }, new[] { dc.PoissonsRatio, dc.BulkmodulusNumber, dc.BulkmodulusExp });
            // Stress-dependent, the constant ratio reads 0 and the bulk-modulus number and
            // exponent read 500 and 0.5, so each type shows only its own values.
            dc.PoissonsratioType = DuncanChangHyperbolicStiffnessData.PoissonsRatioType.Stressdependent;
            Assert.Equal(new double[] { 0, 500, 0.5 }, new[] { dc.PoissonsRatio, dc.BulkmodulusNumber, dc.BulkmodulusExp });

            var loaded = RoundTrip(dc, new DuncanChangHyperbolicStiffness(MPa, null).LoadingData);
            Assert.Equal(DuncanChangHyperbolicStiffnessData.PoissonsRatioType.Stressdependent, loaded.PoissonsratioType);
            // Switching back gives 0.25 again, so the hidden constant ratio is kept while the
            // other type is active.
            loaded.PoissonsratioType = DuncanChangHyperbolicStiffnessData.PoissonsRatioType.Constant;
            Assert.Equal(0.25, loaded.PoissonsRatio);
        }

        [Fact]
        public void SwellingRockAndSoftSoilDefaultsAreConvertedAndSaved()
        {
            var sr = new SwellingRockStiffness(KPa, null) { PoissonsRatioInBedding = 0.1 };
            Assert.Equal(new[] { 1.2e8, 1.2e8, 5e7 }, new[] { sr.ElasticModTangential, sr.ElasticModNormal, sr.ShearModulus });
            var loadedSr = RoundTrip(sr, new SwellingRockStiffness(KPa, null));
            Assert.Equal(0.1, loadedSr.PoissonsRatioInBedding);

            var ss = new SoftSoilStiffness(MPa, null) { UseUnloading = true };
            Assert.Equal(10, ss.PLimit);
            Assert.True(RoundTrip(ss, new SoftSoilStiffness(MPa, null)).UseUnloading);
        }

        /// <summary>
        /// Rows give method, GSI, D, use of Ei, Ei, UCS and the expected MPa result, with modulus
        /// ratio 400 fixed. Simplified Hoek–Diederichs at GSI 75: 100000/(1+e^0) = 50000.
        /// Hoek–Carranza-Torres–Corkum at GSI 50: 10^((50−10)/40) GPa × √(UCS/100), so 10000 at UCS
        /// 100 and 5000 at UCS 25. Generalized Hoek–Diederichs at GSI 60: Ei·(0.02 + 0.5), so Ei
        /// 20000 gives 10400, and without Ei the ratio gives 400 × 50 = 20000.
        /// </summary>
        [Theory]
        [InlineData(ERM.SIMPLIFIED_HOEK_DIEDERICHS, 75, 0, true, 0, 100, 50000)]
        [InlineData(ERM.HOEK_CARRANZA_TORRES_CORKUM, 50, 0, true, 0, 100, 10000)]
        [InlineData(ERM.HOEK_CARRANZA_TORRES_CORKUM, 50, 0, true, 0, 25, 5000)]
        [InlineData(ERM.GENERALIZED_HOEK_DIEDERICHS, 60, 0, true, 20000, 100, 10400)]
        [InlineData(ERM.GENERALIZED_HOEK_DIEDERICHS, 60, 0, false, 0, 50, 10400)]
        public void RockMassModulusFollowsTheChosenMethodInAnyUnits(ERM method, double gsi, double d, bool useEi, double ei, double ucs, double expected)
        {
            var gsiParameters = new GeneralizedHoekBrownStrength(MPa, null).GsiParameters;
            Assert.Equal(expected, gsiParameters.computeERM(method, gsi, d, useEi, ei, 400, ucs, MPa), 6);
            // In kPa, Ei and UCS scaled by 1000 must scale the result by 1000.
            Assert.Equal(expected * 1000, gsiParameters.computeERM(method, gsi, d, useEi, ei * 1000, 400, ucs * 1000, KPa), 3);
        }

        [Fact]
        public void ProjectSettingsRestoreCloneAndSave()
        {
            var settings = new ProjectSettingsModel { MaxIterations = 50, StressTolerance = 0.01, UseStressIncrementRatio = true, SolutionType = eSolutionType.TangentialType };
            settings.Units.Unit_System = Units.UnitSystem.RFC_IMPERIAL_KSF;

            var clone = (ProjectSettingsModel)settings.Clone();
            Assert.NotSame(settings.Units, clone.Units);
            Assert.Equal(Units.UnitSystem.RFC_IMPERIAL_KSF, clone.Units.Unit_System);

            var loaded = RoundTrip(settings, new ProjectSettingsModel());
            Assert.Equal(new object[] { 50, 0.01, true, eSolutionType.TangentialType, Units.UnitSystem.RFC_IMPERIAL_KSF },
                new object[] { loaded.MaxIterations, loaded.StressTolerance, loaded.UseStressIncrementRatio, loaded.SolutionType, loaded.Units.Unit_System });

            settings.InitialStiffness = 2;
            // RestoreDefaults also puts InitialStiffness, set to 2 above, back to 0 and the units
            // back to metric kPa.
            settings.RestoreDefaults();
            Assert.Equal(new object[] { 500, 0.001, false, eSolutionType.AcceleratedInitialStiffnessType, Units.UnitSystem.RFC_METRIC_KPA, 0.0 },
                new object[] { settings.MaxIterations, settings.StressTolerance, settings.UseStressIncrementRatio, settings.SolutionType, settings.Units.Unit_System, settings.InitialStiffness });
            // The units restored are still the child whose changes reach the settings.
            bool told = false;
            settings.EntirePropertyChanged += (o, e) => told = true;
            settings.Units.Unit_System = Units.UnitSystem.RFC_METRIC_MPA;
            Assert.True(told);
        }

        [Fact]
        public void UnitSwitchRescalesThePressuresOnly()
        {
            var gsi = new GeneralizedHoekBrownStrength(MPa, null).GsiParameters;
            Assert.Equal(20000, gsi.GHD_Ei);
            // MPa to kPa multiplies the Ei pressure by 1000 (20000 → 2e7) but leaves the unitless
            // ratio MR at 400.
            gsi.ConvertToUnit(MPa, KPa);
            Assert.Equal(2e7, gsi.GHD_Ei);
            Assert.Equal(400, gsi.GHD_MR);
            // 1 MPa ≈ 20885 psf, that is about 20.885 ksf.
            Assert.Equal(20.885, Units.SpecialConversions(1, MPa, U(Units.UnitSystem.RFC_IMPERIAL_KSF), DorraRa.UnitType.PRESSURE), 3);
        }
    }
}
