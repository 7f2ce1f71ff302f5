/*
 * Puts static stream methods in front of the LORRAVIAJson and MessagePack serializers. JSON calls
 * without options use a default resolver that the static constructor installs once. JSON calls
 * with options turn the AllowPrivate and ExcludeNull flags into one of four standard resolvers on
 * each call. Binary calls hand their MessagePack options straight to the library, null included.
 */
using System.Threading.Tasks;
using System.IO;
using MessagePack;
using LORRAVIAJson;
using LORRAVIAJson.Resolvers;
using System.Runtime.CompilerServices;

namespace LORRAVIA.Serialization
{
    public static class Serializer
    {
        /// <summary>
        /// Both flags set gives AllowPrivateExcludeNull. Only AllowPrivate gives AllowPrivate, only
        /// ExcludeNull gives ExcludeNull, and neither gives Default.
        /// </summary>
        static IJsonFormatterResolver GetJsonResolver(SerializerOptions.Json opts)
        {
            if (opts.AllowPrivate)
            {
                if (opts.ExcludeNull)
                {
                    return StandardResolver.AllowPrivateExcludeNull;
                }
                else if (!opts.ExcludeNull)
                {
                    return StandardResolver.AllowPrivate;
                }
            }
            else
            {
                if (opts.ExcludeNull)
                {
                    return StandardResolver.ExcludeNull;
                }
                else if (!opts.ExcludeNull)
                {
                    return StandardResolver.Default;
                }
            }
            return null;
        }

        static Serializer()
        {
            // This runs before the first use of any member. The parameterless JSON overloads below
            // therefore get the resolver chosen here from SerializerOptions.Json.Default.
            JsonSerializer.SetDefaultResolver(GetJsonResolver(SerializerOptions.Json.Default));
        }

        #region JSON

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T DeserializeJson<T>(Stream stream)
            => JsonSerializer.Deserialize<T>(stream);

        /// <summary>
        /// The resolver is looked up from opts on each call and passed only to that call. The
        /// default installed by the static constructor stays as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T DeserializeJson<T>(Stream stream, SerializerOptions.Json opts)
            => JsonSerializer.Deserialize<T>(stream, GetJsonResolver(opts));

        /// <summary>
        /// Wraps the JSON library's result in a ValueTask&lt;T&gt;, so the return type matches
        /// DeserializeBinaryAsync.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ValueTask<T> DeserializeJsonAsync<T>(Stream stream)
            => new ValueTask<T>(JsonSerializer.DeserializeAsync<T>(stream));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ValueTask<T> DeserializeJsonAsync<T>(Stream stream, SerializerOptions.Json opts)
            => new ValueTask<T>(JsonSerializer.DeserializeAsync<T>(stream, GetJsonResolver(opts)));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SerializeJson<T>(Stream stream, T value)
            => JsonSerializer.Serialize(stream, value);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SerializeJson<T>(Stream stream, T value, SerializerOptions.Json opts)
            => JsonSerializer.Serialize(stream, value, GetJsonResolver(opts));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task SerializeJsonAsync<T>(Stream stream, T value)
            => JsonSerializer.SerializeAsync<T>(stream, value);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task SerializeJsonAsync<T>(Stream stream, T value, SerializerOptions.Json opts)
            => JsonSerializer.SerializeAsync(stream, value, GetJsonResolver(opts));

        #endregion

        #region Binary

        /// <summary>
        /// A null opts goes to MessagePack unchanged here and in the other binary methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T DeserializeBinary<T>(Stream stream, MessagePackSerializerOptions opts = null)
            => MessagePackSerializer.Deserialize<T>(stream, opts);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ValueTask<T> DeserializeBinaryAsync<T>(Stream stream, MessagePackSerializerOptions opts = null)
            => MessagePackSerializer.DeserializeAsync<T>(stream, opts);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void SerializeBinary<T>(Stream stream, T value, MessagePackSerializerOptions opts = null)
            => MessagePackSerializer.Serialize(stream, value, opts);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Task SerializeBinaryAsync<T>(Stream stream, T value, MessagePackSerializerOptions opts = null)
            => MessagePackSerializer.SerializeAsync<T>(stream, value, opts);

        #endregion
    }
}
