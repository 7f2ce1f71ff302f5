/*
 * Round-trips a report through the creator's XML file IO. One test builds a main section with
 * column widths, a data row, a color row and a nested sub-section. It saves them with
 * FileIO(false, path) and reads them into a fresh creator with FileIO(true, path). The other
 * checks that bare XML holding only a project title still loads. Both write a random temp file and
 * delete it after loading.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace ReportFlowCreator.Tests
{
    public class ReportTests
    {
        [Fact]
        public void SavedReportLoadsBackIntoANewCreator()
        {
            var report = new RFCReportCreator("cover.png", "Slope report");
            report.SetProjectSummaryInfo("Pit wall", "2026-12-13", "Engineer", "Company", new[] { "note" });
            var main = new RFCReportSection("Materials", RFCReportSection.eSectionLevel.MAIN_SECTION, RFCReportSection.eBorderStyle.BORDER_STYLE_ALL);
            main.SetColumnPercentageWidths(new List<int> { 40, 60 });
            main.addDataRow(RFCInfoTableRow.addDataRow("Cohesion", "12.5"));
            main.addDataRow(RFCInfoTableRow.addColorRow(Color.FromArgb(200, 10, 20), "Warning", "FS < 1"));
            var sub = new RFCReportSection("Joints", RFCReportSection.eSectionLevel.SUB_SECTION);
            // An index row built from doubles; after loading, data_as_double must give back 1.5
            // and 2.0.
            sub.addDataRow(new RFCInfoTableRow(RFCInfoTableRow.eRowType.DATA_ROW_INDEX, 1.5, 2.0));
            main.addSection(sub);
            report.AddSection(main);
            // Checked after loading, so the saved file must carry this flag.
            report.UseHeaderSuffix = false;

            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            Assert.True(report.FileIO(false, path));

            // The creator is built with empty titles, so every value checked below has to come
            // from the file.
            var loaded = new RFCReportCreator("", "");
            Assert.True(loaded.FileIO(true, path));
            File.Delete(path);

            Assert.Equal("Pit wall", loaded.ProjectTitle);
            Assert.Equal("Slope report", loaded.CoverPageTitle);
            Assert.False(loaded.UseHeaderSuffix);
            // The sub-section is nested under Materials, so the loaded report has exactly one
            // top-level section.
            var section = Assert.Single(loaded.GetSections());
            Assert.Equal("Materials", section.Title);
            Assert.Equal(RFCReportSection.eBorderStyle.BORDER_STYLE_ALL, section.borderStyle);
            Assert.Equal(new List<int> { 40, 60 }, section.column_percent_widths);
            Assert.Equal(new[] { "Cohesion", "12.5" }, section.dataRows[0].data);
            Assert.Equal(RFCInfoTableRow.eRowType.COLOR_ROW, section.dataRows[1].rowType);
            // Compared as ARGB integers because Color equality also compares how the color was
            // created, not only its channels.
            Assert.Equal(Color.FromArgb(200, 10, 20).ToArgb(), section.dataRows[1].data_color.ToArgb());
            var child = Assert.Single(section.childSections);
            Assert.Equal(RFCReportSection.eSectionLevel.SUB_SECTION, child.sectionLevel);
            Assert.Equal(new[] { 1.5, 2.0 }, child.dataRows[0].data_as_double());
        }

        [Fact]
        public void PlainXmlWithoutMetadataStillLoads()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // No metadata and no sections, only a ProjectTitle element; loading must still succeed
            // and leave the section list empty.
            File.WriteAllText(path, "<ReportCreator><ProjectTitle>Old file</ProjectTitle></ReportCreator>");
            var loaded = new RFCReportCreator("", "");
            Assert.True(loaded.FileIO(true, path));
            File.Delete(path);
            Assert.Equal("Old file", loaded.ProjectTitle);
            Assert.Empty(loaded.GetSections());
        }
    }
}
