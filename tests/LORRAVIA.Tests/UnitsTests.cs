/*
 * Exercises Units: switching unit systems, the labels and rounded conversions that follow, the
 * static GeneralConvert and TimeConversion helpers, and saved defaults that a later Units starts
 * from. Each test calls TempAppData.Use before building any Units, so defaults are read from and
 * written to the temp folder rather than the user's real profile.
 */
using System.IO;
using LORRAVIA;
using Xunit;
using static LORRAVIA.Units;

namespace LORRAVIA.Tests
{
    /// <summary>Points the application's data folder (where Units keeps its defaults) at a temp folder.</summary>
    public class TempAppData : IGenerateAppStrings
    {
        /// <summary>
        /// Created once, when the type is first used, so every test in the run shares this folder
        /// and the defaults file inside it.
        /// </summary>
        public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        /// <summary>
        /// Every other requested string gets null.
        /// </summary>
        public string GetAppString(eRFCIOStrings s) => s == eRFCIOStrings.RFC_STR_LOCAL_APPDATA_PATH ? Folder : null;
        public static void Use() => AppStringGeneratorContainer.Instance.SetupGenerator(new TempAppData());
    }

    // Units and Project read and write the one defaults file: these tests don't run side by side.
    [Collection("AppData")]
    public class UnitsTests
    {
        [Fact]
        public void UnitSystemsConvertFromMetricAndLabelValues()
        {
            TempAppData.Use();
            var units = new Units { Unit_System = UnitSystem.RFC_METRIC_MPA };
            Assert.True(units.IsMetric);
            Assert.Equal("MPa", units.pressure());
            // The same input 2 reads as 2 in MPa and 2000 in kPa, so inputs are taken as MPa; in
            // ksf, 2000 kPa / 47.88 gives 41.771, and 10 m gives 32.808 ft.
            Assert.Equal(2.0, units.convert_pressure(2, 3));
            units.Unit_System = UnitSystem.RFC_METRIC_KPA;
            Assert.Equal(2000.0, units.convert_pressure(2, 3));
            units.Unit_System = UnitSystem.RFC_IMPERIAL_KSF;
            Assert.False(units.IsMetric);
            Assert.Equal("ksf", units.pressure());
            Assert.Equal(41.771, units.convert_pressure(2, 3));
            Assert.Equal(32.808, units.convert_length(10, 3));
            var none = System.Tuple.Create(1.0, 1.0, 1.0);
            // With exponents (1, 0, 0), a length to the first power, 5 mm becomes 5 × 0.001 =
            // 0.005 m, checked to 12 decimals.
            Assert.Equal(0.005, GeneralConvert(5, System.Tuple.Create(LengthUnit.MM, MassUnit.KG, TimeUnits.SECONDS), none,
                System.Tuple.Create(LengthUnit.M, MassUnit.KG, TimeUnits.SECONDS), none, System.Tuple.Create(1, 0, 0)), 12);
            // Months are 30 days and years 365 both ways, whatever the calendar.
            var months = new Units { TimeUnit = TimeUnits.MONTHS };
            var years = new Units { TimeUnit = TimeUnits.YEARS };
            // 1.5 months at 30 days each is 45 days.
            Assert.Equal(45, TimeConversion(1.5, months, new Units { TimeUnit = TimeUnits.DAYS }), 9);
            Assert.Equal(3, TimeConversion(3, years, years), 9);
        }

        [Fact]
        public void SavedDefaultsAreWhatTheNextUnitsStartWith()
        {
            TempAppData.Use();
            var units = new Units { Unit_System = UnitSystem.RFC_METRIC_KPA, TimeUnit = TimeUnits.HOURS };
            Assert.True(units.SaveCurrentAsDefaults());
            // The saved KPA default wins over the PSF argument, and the saved time unit comes back
            // as well.
            var next = new Units(UnitSystem.RFC_IMPERIAL_PSF);
            Assert.Equal(UnitSystem.RFC_METRIC_KPA, next.Unit_System);
            Assert.Equal(TimeUnits.HOURS, next.TimeUnit);
        }
    }
}
