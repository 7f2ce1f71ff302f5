/*
 * Builds four shared serializer settings, each pairing a MemberResolver with a null-value rule;
 * JsonSerializer creates its Newtonsoft serializers from these. GetSerializableMembers chooses the
 * members of a type by walking its class chain. CreateProperty then marks each chosen member
 * readable, and writable when it has a setter or is a field. It also writes type names for
 * members, or collection items, whose declared type carries [RuntimeType].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LORRAVIAJson.Resolvers
{
    /// <summary>
    /// Default writes public fields and readable properties; AllowPrivate adds non-public fields and
    /// properties; ExcludeNull leaves out members whose value is null. Members marked
    /// [IgnoreDataMember] are never written, and classes with [LORRAVIAJson.Serializable] members
    /// write only those.
    /// </summary>
    public sealed class StandardResolver : IJsonFormatterResolver
    {
        public static readonly IJsonFormatterResolver Default = new StandardResolver(false, false);
        public static readonly IJsonFormatterResolver AllowPrivate = new StandardResolver(true, false);
        public static readonly IJsonFormatterResolver ExcludeNull = new StandardResolver(false, true);
        public static readonly IJsonFormatterResolver AllowPrivateExcludeNull = new StandardResolver(true, true);

        public JsonSerializerSettings Settings { get; }

        private StandardResolver(bool allowPrivate, bool excludeNull)
        {
            // Private parameterless constructors can be used when reading, and strings that look
            // like dates stay strings. Replace makes reading build new objects for members instead
            // of filling those the constructor created.
            Settings = new JsonSerializerSettings
            {
                ContractResolver = new MemberResolver(allowPrivate),
                NullValueHandling = excludeNull ? NullValueHandling.Ignore : NullValueHandling.Include,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                DateParseHandling = DateParseHandling.None,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
            };
        }
    }

    internal sealed class MemberResolver : DefaultContractResolver
    {
        /// <summary>
        /// DeclaredOnly, together with the base-type loop, collects each class's own members,
        /// including private members of base classes.
        /// </summary>
        private const BindingFlags _declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly bool _allowPrivate;

        public MemberResolver(bool allowPrivate)
        {
            _allowPrivate = allowPrivate;
        }

        /// <summary>
        /// The attribute is looked up with inheritance, so a class derived from a [RuntimeType]
        /// class counts too.
        /// </summary>
        internal static bool HasRuntimeType(Type type) =>
            type != null && type.GetCustomAttribute<RuntimeTypeAttribute>(true) != null;

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            // The walk runs from the most derived class to the top and stops before object. That
            // order is what lets the seen set keep the derived member.
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                members.AddRange(t.GetFields(_declared).Cast<MemberInfo>());
                // Indexers are skipped, and a property needs a getter of any visibility.
                members.AddRange(t.GetProperties(_declared).Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod(true) != null));
            }

            // Ignored members and delegate-typed members are removed before the opt-in check, so
            // an ignored member marked [Serializable] does not switch opt-in on.
            members = members.Where(m => m.GetCustomAttribute<IgnoreDataMemberAttribute>() == null && m.GetCustomAttribute<JsonIgnoreAttribute>() == null
                                         && !typeof(Delegate).IsAssignableFrom(_memberType(m))).ToList();

            // Opt-in is decided over the whole class chain: one marked member anywhere means only
            // marked members are written, private ones included.
            bool optIn = members.Any(m => m.GetCustomAttribute<SerializableAttribute>() != null);
            var seen = new HashSet<string>();
            var result = new List<MemberInfo>();
            foreach (MemberInfo m in members)
            {
                // Without opt-in, compiler-generated members are left out, such as the backing
                // fields of auto-properties, so with AllowPrivate a value is not written twice.
                bool include = optIn
                    ? m.GetCustomAttribute<SerializableAttribute>() != null
                    : (_isPublic(m) || _allowPrivate) && m.GetCustomAttribute<CompilerGeneratedAttribute>() == null;
                // The most derived member wins when a base class has one of the same name.
                if (include && seen.Add(m.Name))
                {
                    result.Add(m);
                }
            }
            return result;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // The base class may mark a member ignored or unreadable by its own rules. Selection
            // is already done in GetSerializableMembers, so those rules are overridden here.
            property.Ignored = false;
            property.Readable = true;
            // A property without any setter is still written but is not set when reading.
            property.Writable = member is FieldInfo || ((PropertyInfo)member).GetSetMethod(true) != null;

            Type type = _memberType(member);
            // The item type is an array's element type, or the T of an IEnumerable<T> that the
            // type is or implements. For example, List<Shape> gives Shape. A non-generic
            // collection gives null, which HasRuntimeType treats as false.
            Type item = type.IsArray ? type.GetElementType()
                : type.GetInterfaces().Concat(new[] { type }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                      .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            // With Auto, a $type entry is written only when the value's runtime type differs from
            // the declared one.
            if (HasRuntimeType(type))
            {
                property.TypeNameHandling = TypeNameHandling.Auto;
            }
            if (HasRuntimeType(item))
            {
                property.ItemTypeNameHandling = TypeNameHandling.Auto;
            }
            return property;
        }

        private static Type _memberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;

        /// <summary>
        /// A property counts as public only when its getter is public; GetGetMethod() without an
        /// argument returns only public getters.
        /// </summary>
        private static bool _isPublic(MemberInfo m) =>
            m is FieldInfo f ? f.IsPublic : ((PropertyInfo)m).GetGetMethod() != null;
    }
}
