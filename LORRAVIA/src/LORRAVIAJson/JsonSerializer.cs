using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LORRAVIAJson.Resolvers;
using NewtonsoftSerializer = Newtonsoft.Json.JsonSerializer;

namespace LORRAVIAJson
{
    /// <summary>
    /// A set of rules for which members are written and how; see <see cref="StandardResolver"/>.
    /// </summary>
    public interface IJsonFormatterResolver
    {
        JsonSerializerSettings Settings { get; }
    }

    /// <summary>
    /// UTF-8 JSON (de)serialization to and from streams; the work is handed to Newtonsoft.Json.
    /// The stream is left open and, on reading, only one JSON value is read from its position.
    /// </summary>
    public static class JsonSerializer
    {
        private static readonly UTF8Encoding _utf8 = new UTF8Encoding(false);
        private static IJsonFormatterResolver _defaultResolver = StandardResolver.Default;

        public static void SetDefaultResolver(IJsonFormatterResolver resolver)
        {
            _defaultResolver = resolver ?? StandardResolver.Default;
        }

        public static void Serialize<T>(Stream stream, T value) => Serialize(stream, value, _defaultResolver);

        public static void Serialize<T>(Stream stream, T value, IJsonFormatterResolver resolver)
        {
            using (var writer = new StreamWriter(stream, _utf8, 4096, true))
            {
                _createSerializer<T>(resolver).Serialize(writer, value, typeof(T));
            }
        }

        public static Task SerializeAsync<T>(Stream stream, T value) => SerializeAsync(stream, value, _defaultResolver);

        public static async Task SerializeAsync<T>(Stream stream, T value, IJsonFormatterResolver resolver)
        {
            var buffer = new MemoryStream();
            Serialize(buffer, value, resolver);
            await stream.WriteAsync(buffer.GetBuffer(), 0, (int)buffer.Length).ConfigureAwait(false);
        }

        public static T Deserialize<T>(Stream stream) => Deserialize<T>(stream, _defaultResolver);

        public static T Deserialize<T>(Stream stream, IJsonFormatterResolver resolver)
        {
            using (var reader = new JsonTextReader(new StreamReader(stream, _utf8, false, 4096, true)))
            {
                return _createSerializer<T>(resolver).Deserialize<T>(reader);
            }
        }

        public static Task<T> DeserializeAsync<T>(Stream stream) => DeserializeAsync<T>(stream, _defaultResolver);

        public static async Task<T> DeserializeAsync<T>(Stream stream, IJsonFormatterResolver resolver)
        {
            var buffer = new MemoryStream();
            await stream.CopyToAsync(buffer).ConfigureAwait(false);
            buffer.Position = 0;
            return Deserialize<T>(buffer, resolver);
        }

        /// <summary>
        /// Reads the JSON value that starts at <paramref name="offset"/> (bytes after it are ignored)
        /// and returns it indented, as UTF-8 of exactly the formatted length.
        /// </summary>
        public static void PrettyPrint(byte[] src, int offset, out byte[] result)
        {
            var output = new MemoryStream();
            using (var reader = new JsonTextReader(new StreamReader(new MemoryStream(src, offset, src.Length - offset), _utf8)) { DateParseHandling = DateParseHandling.None })
            using (var writer = new JsonTextWriter(new StreamWriter(output, _utf8)) { Formatting = Formatting.Indented })
            {
                if (reader.Read())
                {
                    writer.WriteToken(reader, true);
                }
            }
            result = output.ToArray();
        }

        private static NewtonsoftSerializer _createSerializer<T>(IJsonFormatterResolver resolver)
        {
            var serializer = NewtonsoftSerializer.Create((resolver ?? _defaultResolver).Settings);
            // A value declared as a [RuntimeType] class keeps its concrete type in the file.
            if (MemberResolver.HasRuntimeType(typeof(T)))
            {
                serializer.TypeNameHandling = TypeNameHandling.Auto;
            }
            return serializer;
        }
    }
}
