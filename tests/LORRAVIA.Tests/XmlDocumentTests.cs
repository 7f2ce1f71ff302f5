/*
 * Round-trips a model through XDocumentWithMetadata and XObjectElement: typed items (double, int,
 * string, enum, Point and bool), a nested element and version metadata are saved to a temp file,
 * read back, and requested with defaults. The other tests cover loads that return null, and
 * numbers that must parse the same whatever the current culture is.
 */
using System.IO;
using System.Windows;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class XmlDocumentTests
    {
        [Fact]
        public void ContentAndMetadataRoundTripThroughAFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            var doc = new XDocumentWithMetadata();
            Assert.True(doc.addVersionMetadata("version", 2.5));
            // A second add for an existing key is refused and the first value stays, which is why
            // 2.5 is read back later.
            Assert.False(doc.addVersionMetadata("version", 3));
            var content = new XObjectElement("Model", typeof(object));
            content.Item("depth", 12.5);
            content.Item("count", 3);
            content.Item("name", "pit A");
            content.Item("units", Units.UnitSystem.RFC_IMPERIAL_KSF);
            content.Item("origin", new Point(1, 2));
            var child = new XObjectElement("Layer", typeof(object));
            child.Item("wet", true);
            content.Add(child);
            // The save log is used as the assert message, so a failure shows its cause.
            Assert.True(doc.Save(path, content, out string log), log);

            var loaded = new XDocumentWithMetadata();
            Assert.NotNull(loaded.Load(path, out log));
            // Loading again into the same document reads the same metadata over the old.
            var model = loaded.Load(path, out log);
            // The file is deleted before the value asserts, so a failing assert still leaves no
            // temp file behind.
            File.Delete(path);
            Assert.Null(log);
            Assert.Equal(2.5, loaded.getVersionMetadata("version"));
            Assert.True(model.IsReading);
            Assert.Equal(12.5, model.Item("depth", 0.0));
            Assert.Equal(3, model.Item("count", 0));
            Assert.Equal("pit A", model.Item("name", ""));
            Assert.Equal(Units.UnitSystem.RFC_IMPERIAL_KSF, model.Item("units", Units.UnitSystem.RFC_METRIC_KPA));
            Assert.Equal(new Point(1, 2), model.Item("origin", new Point()));
            Assert.True(model.ObjectElement("Layer").Item("wet", false));
            // Missing or unreadable items give the default.
            Assert.Equal(-1, model.Item("missing", -1));
            // "name" holds "pit A", which does not parse as an int, so the default comes back
            // instead of an exception.
            Assert.Equal(-1, model.Item("name", -1));
        }

        [Fact]
        public void UnreadableFilesLoadAsNothing()
        {
            var doc = new XDocumentWithMetadata();
            // A random name with no file behind it: Load returns null and fills the log.
            Assert.Null(doc.Load(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), out string log));
            Assert.NotNull(log);
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Well-formed XML with an unexpected root is refused as well.
            File.WriteAllText(path, "<Other><Metadata/><Model/></Other>");
            Assert.Null(doc.Load(path, out log));
            File.Delete(path);
        }

        [Fact]
        public void NumbersWrittenWithAPointReadTheSameUnderACommaCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE uses a comma for decimals, so parsing "2.5" with the current culture would
            // read 25; the old culture is restored in finally.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(2.5, new XObjectElement(System.Xml.Linq.XElement.Parse("<r><v>2.5</v></r>")).Item("v", 0.0));
                var doc = new XDocumentWithMetadata();
                doc.Metadata["version"] = "2.007";
                Assert.Equal(2.007, doc.getVersionMetadata("version"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
