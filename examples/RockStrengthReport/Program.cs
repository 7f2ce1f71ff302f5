/*
 * Builds a Mohr-Coulomb and a Generalized Hoek-Brown strength in the RFC metric MPa unit system
 * and fills mb, s and a from GSI 60, mi 32 and D 0. The report is saved to a temp XML file and
 * read into a second, empty creator, so the final listing comes from the file, not from the
 * objects in memory. Main returns 1 when either the save or the load fails and 0 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using HoekBrownFromGsi = BelnoRel.GSI.GSIOperations;
using CalraNix;
using ReportFlowCreator;
using Units = DorraRa.Units;

namespace RockStrengthReport
{
    /// <summary>
    /// Defines a Mohr-Coulomb and a Generalized Hoek-Brown strength in one unit system, derives
    /// mb, s, a and the rock-mass modulus from GSI, mi and D, prints the plastic properties and
    /// writes them into a ReportFlowCreator report that is saved and loaded back.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Row labels for the Mohr-Coulomb plastic properties; Section pairs labels with values by
        /// position, so this order must follow the array GetPlasticProperties returns.
        /// </summary>
        static readonly string[] MohrCoulombNames =
            { "Cohesion", "Friction angle", "Dilation angle", "Tensile strength", "Residual cohesion", "Residual friction angle", "Residual tensile strength" };

        /// <summary>
        /// Same positional pairing for the Hoek-Brown plastic properties.
        /// </summary>
        static readonly string[] HoekBrownNames =
            { "UCS (intact)", "mb", "s", "a", "Residual mb", "Residual s", "Residual a", "Dilation", "Modulus flag", "Tension cutoff", "Tensile strength" };

        static int Main(string[] args)
        {
            var units = new Units { Unit_System = Units.UnitSystem.RFC_METRIC_MPA };
            double gsi = 60, mi = 32, d = 0, ucs = 100;

            var mohrCoulomb = new MohrCoulombStrength(units) { Cohesion = 1.5, FrictionAngle = 38, TensileStrength = 0.2, DilationAngle = 5 };

            var hoekBrown = new GeneralizedHoekBrownStrength(units, null) { IntactCompressiveStrength = ucs };
            var gsiParameters = hoekBrown.GsiParameters;
            gsiParameters.GSI = gsi;
            gsiParameters.IntactRockConstantMI = mi;
            gsiParameters.DisturbanceFactorD = d;
            // All three take mi, gsi and d in that order, the same values just stored in
            // gsiParameters.
            hoekBrown.MbParameter = HoekBrownFromGsi.computeMB(mi, gsi, d);
            hoekBrown.SParameter = HoekBrownFromGsi.computeS(mi, gsi, d);
            hoekBrown.AParameter = HoekBrownFromGsi.computeA(mi, gsi, d);
            hoekBrown.TensionCutoff = GeneralizedHoekBrownStrength.TensionCutoffOption.HOEK_MARTIN;
            hoekBrown.TensionCutoffMi = mi;
            // Runs after GSI, mi and D are stored in gsiParameters, with the same ucs and unit
            // system as the model.
            gsiParameters.updateERM(ucs, units);

            string pressure = units.pressure();
            Console.WriteLine($"Unit system: {units.Name}");
            Console.WriteLine($"GSI {gsi}, mi {mi}, D {d}, UCS {ucs} {pressure}");
            // G5 keeps five significant digits, so 0.0117436 prints as 0.011744.
            Console.WriteLine($"mb = {hoekBrown.MbParameter:G5}, s = {hoekBrown.SParameter:G5}, a = {hoekBrown.AParameter:G5}");
            Console.WriteLine($"Rock-mass modulus ({gsiParameters.ERMMethod}, Ei {gsiParameters.GHD_Ei} {pressure}) = {gsiParameters.ERM:G6} {pressure}");

            var report = new RFCReportCreator("", "Rock mass strength");
            report.SetProjectSummaryInfo("CalraNix example", DateTime.Today.ToString("yyyy-MM-dd"), "RockStrengthReport", "", new string[0]);
            report.AddSection(Section("Mohr-Coulomb", MohrCoulombNames, mohrCoulomb.GetPlasticProperties()));
            var hoekBrownSection = Section("Generalized Hoek-Brown", HoekBrownNames, hoekBrown.GetPlasticProperties());
            // Appended after the plastic-property rows, so it is the last row of its section.
            hoekBrownSection.addDataRow(RFCInfoTableRow.addDataRow("Rock-mass modulus", gsiParameters.ERM.ToString("G6")));
            report.AddSection(hoekBrownSection);

            // A fixed file name, so each run overwrites the previous report.
            string path = Path.Combine(Path.GetTempPath(), "rock-strength-report.xml");
            var loaded = new RFCReportCreator("", "");
            // report writes the file with false and loaded reads it with true; || stops at a
            // failed save, so no load is attempted then.
            if (!report.FileIO(false, path) || !loaded.FileIO(true, path))
            {
                Console.WriteLine($"Report could not be saved or loaded: {path}");
                return 1;
            }

            Console.WriteLine($"Report saved and loaded back from {path}: \"{loaded.CoverPageTitle}\", {loaded.ProjectTitle}");
            foreach (var section in loaded.GetSections())
            {
                Console.WriteLine($"{section.Title} plastic properties (stresses in {pressure}, angles in degrees):");
                foreach (var row in section.dataRows)
                {
                    // Labels are left-aligned in 26 characters, enough for the longest, "Residual
                    // tensile strength" (25).
                    Console.WriteLine($"  {row.data[0],-26} {row.data[1]}");
                }
            }
            return 0;
        }

        /// <summary>
        /// Makes a main section with all borders and one row per label-value pair, with values in
        /// G6: 38 stays "38" and 0.0117436 stays "0.0117436".
        /// </summary>
        static RFCReportSection Section(string title, string[] names, double[] values)
        {
            var section = new RFCReportSection(title, RFCReportSection.eSectionLevel.MAIN_SECTION, RFCReportSection.eBorderStyle.BORDER_STYLE_ALL);
            // Zip stops at the shorter array, so a surplus label or value gets no row.
            foreach (var pair in names.Zip(values, (name, value) => new { name, value }))
            {
                section.addDataRow(RFCInfoTableRow.addDataRow(pair.name, pair.value.ToString("G6")));
            }
            return section;
        }
    }
}
