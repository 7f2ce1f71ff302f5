/*
 * Checks serialization round trips. JSON keeps private fields and the runtime type behind an
 * abstract declaration, with null members optionally left out. JSON files and backups are also
 * checked, where a backup refuses overwrite when told to. MessagePack files written through
 * FileHandle must match Serializer's bytes, and truncated data must fail. Hierarchical documents
 * must carry version metadata.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LORRAVIA;
using LORRAVIA.AppActions;
using LORRAVIA.IO;
using LORRAVIA.Serialization;
using MessagePack;
using Xunit;

namespace LORRAVIA.Tests
{
    public class SerializationTests
    {
        static string TempFile() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// Note stays null unless set, and _hidden can only change through Hide, so reading back 42
        /// shows private state was written.
        /// </summary>
        public class Settings
        {
            public string Name = "pit";
            public string Note;
            private int _hidden = 7;
            public int Hidden => _hidden;
            public void Hide(int v) => _hidden = v;
        }

        [Fact]
        public void JsonKeepsPrivateMembersAndRuntimeTypes()
        {
            var stream = new MemoryStream();
            var settings = new Settings { Name = "bench" };
            settings.Hide(42);
            Serializer.SerializeJson(stream, settings);
            stream.Position = 0;
            var back = Serializer.DeserializeJson<Settings>(stream);
            Assert.Equal(("bench", 42), (back.Name, back.Hidden));

            stream = new MemoryStream();
            // With ExcludeNull, the null Note is left out. The private value survived the round
            // trip above, yet the text must not contain the name _hidden.
            Serializer.SerializeJson(stream, settings, new SerializerOptions.Json { ExcludeNull = true });
            var text = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            Assert.DoesNotContain("Note", text);
            Assert.DoesNotContain("_hidden", text);

            // A polyline declared as its abstract base reads back as itself, with its points.
            stream = new MemoryStream();
            // Declared as Polyline2D but built as a polygon. The expected X values 1, 3, 1 show it
            // read back with its first point repeated at the end.
            Polyline2D line = new LORRAVIA2DPolyline(new[] { new LORRAVIA2DPoint(1, 2), new LORRAVIA2DPoint(3, 4) }, true);
            Serializer.SerializeJson(stream, line);
            stream.Position = 0;
            var read = Assert.IsType<LORRAVIA2DPolyline>(Serializer.DeserializeJson<Polyline2D>(stream));
            Assert.True(read.IsPolygon);
            Assert.Equal(new[] { 1.0, 3, 1 }, read.Points.Select(p => p.X));
        }

        [Fact]
        public async Task JsonFilesAndBackupsRoundTrip()
        {
            var path = TempFile();
            await FileIO.WriteJsonFileAsync(path, new Settings { Name = "saved" });
            Assert.Equal("saved", (await FileIO.ReadJsonFileAsync<Settings>(path)).Name);

            var backup = new BackupFile<Settings>(path);
            await backup.BackupAsync(new Settings { Name = "backup" });
            Assert.Equal("backup", (await backup.RestoreAsync()).Name);
            // Without overwrite an existing backup is kept.
            await Assert.ThrowsAsync<FileHandle.FatalException>(() => backup.BackupAsync(new Settings(), allowOverwrite: false));
            Assert.Equal("backup", (await backup.RestoreAsync()).Name);
            File.Delete(path);
        }

        /// <summary>
        /// MessagePack writes the members in key order, Id at 0 and Values at 1.
        /// </summary>
        [MessagePackObject]
        public class Sample
        {
            [Key(0)] public string Id { get; set; }
            [Key(1)] public double[] Values { get; set; }
        }

        [Fact]
        public async Task BinaryFilesRoundTripAndTruncatedOnesFail()
        {
            var path = TempFile();
            using (var file = new FileHandle(path, IOType.OverwriteOrCreateNew))
            {
                await file.WriteBinaryAsync(new Sample { Id = "s1", Values = new[] { 1.5, 2.5 } });
                await file.FlushAsync();
            }
            var bytes = File.ReadAllBytes(path);
            var stream = new MemoryStream();
            Serializer.SerializeBinary(stream, new Sample { Id = "s1", Values = new[] { 1.5, 2.5 } });
            // The file must hold exactly Serializer.SerializeBinary's bytes for the same object,
            // with nothing added.
            Assert.Equal(stream.ToArray(), bytes);
            using (var file = new FileHandle(path, IOType.Read))
            {
                var back = await file.ReadBinaryAsync<Sample>();
                Assert.Equal("s1", back.Id);
                Assert.Equal(new[] { 1.5, 2.5 }, back.Values);
            }

            // Dropping the last three bytes cuts into the final double, so reading must throw
            // SerializationException.
            File.WriteAllBytes(path, bytes.Take(bytes.Length - 3).ToArray());
            using (var file = new FileHandle(path, IOType.Read))
                await Assert.ThrowsAsync<FileHandle.SerializationException>(async () => await file.ReadBinaryAsync<Sample>());
            // A handle opened for reading refuses to write.
            using (var file = new FileHandle(path, IOType.Read))
                await Assert.ThrowsAsync<System.InvalidOperationException>(() => file.WriteBinaryAsync(new Sample()));
            File.Delete(path);
        }
    
        [Fact]
        public void SerialDocumentsReadBackContentAndMetadata()
        {
            var path = TempFile();
            var doc = new SerialHierarchicalDocumentWithMetadata();
            // Stored under the default version label and read back below as 2.007.
            doc.addVersionMetadata(SerialHierarchicalDocumentWithMetadata.DEFAULT_FILE_VERSION_LABEL, 2.007);
            var content = doc.beginSave(path, "Model", out string log);
            content.Write(3);
            content.Write("pit");
            // Opens a nested "Layer" object holding a null string; endWriteNewObject closes it
            // before endSave.
            content.beginWriteNewObject("Layer").Write((string)null);
            content.endWriteNewObject();
            doc.endSave();

            var loaded = new SerialHierarchicalDocumentWithMetadata();
            var model = loaded.beginLoad(path, "Model", out log);
            // A null log means the load found nothing to report.
            Assert.Null(log);
            Assert.Equal(2.007, loaded.getVersionMetadata(SerialHierarchicalDocumentWithMetadata.DEFAULT_FILE_VERSION_LABEL));
            Assert.Equal(3, model.ReadInt32());
            Assert.Equal("pit", model.ReadString());
            Assert.Null(model.ReadObjectElement("Layer").ReadString());
            // Every element has been read, so one more read hits the end of the stream.
            Assert.Throws<EndOfStreamException>(() => model.ReadInt32());
            loaded.endLoad();

            // A truncated file loads as nothing, with the reason in the log.
            var bytes = File.ReadAllBytes(path);
            // Cutting four bytes off the end makes beginLoad return null and explain why in the
            // log.
            File.WriteAllBytes(path, bytes.Take(bytes.Length - 4).ToArray());
            Assert.Null(new SerialHierarchicalDocumentWithMetadata().beginLoad(path, "Model", out log));
            Assert.NotNull(log);
            File.Delete(path);
        }
    }
}
