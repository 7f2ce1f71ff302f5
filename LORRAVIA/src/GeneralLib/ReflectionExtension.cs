/*
 * Reflection helpers that find the types assignable to a given type across loaded assemblies and
 * resolve chains of property names against types and objects. Most path methods share one
 * breadth-first search, SearchThroughPropertyPath, whose states are a type plus a position in the
 * name list. At each step the search tries every loaded type assignable to the current type, so
 * properties declared only on subclasses or implementers are reached. Callers supply a seed and an
 * end-of-path callback to test whether a path exists, to collect end properties (rebuilt into
 * chains through a parent map) or to collect result types. Other methods walk a path along
 * declared types or runtime values, or list nested name paths that end in simple types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GeneralLib
{
    public static class ReflectionExtension
    {
        /// <summary>
        /// Primitive means the runtime's primitive set, so char, IntPtr and UIntPtr count as
        /// numeric, while decimal does not because it is not primitive.
        /// </summary>
        public static bool IsNumericType(this Type t)
        {
            return t.IsPrimitive && t != typeof(bool);
        }
        /// <summary>
        /// Accepts bool and char as well as the numeric primitives and string; decimal and enums
        /// are excluded because they are not primitive.
        /// </summary>
        public static bool IsStringEditableType(this Type t)
        {
            return t.IsPrimitive || t == typeof(string);
        }
        public static bool IsSimpleType<T>()
        {
            return IsSimpleType(typeof(T));
        }
        /// <summary>
        /// Any value type qualifies, so user structs, enums and Nullable&lt;T&gt; count as simple
        /// alongside string; the nested-path walk at the end of the class stops at these types.
        /// </summary>
        public static bool IsSimpleType(this Type t)
        {
            return t.IsValueType || t == typeof(string);
        }

        public static List<Type> FindAllDerivedTypes<T>(bool includeBaseType = false)
        {
            return FindAllDerivedTypes(typeof(T), includeBaseType);
        }
        /// <summary>
        /// Searches only the assemblies loaded in the current AppDomain at the moment of the call,
        /// so types from assemblies loaded later are not seen.
        /// </summary>
        public static List<Type> FindAllDerivedTypes(this Type baseType, bool includeBaseType = false)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                return FindAllDerivedTypes(baseType, a, includeBaseType);
            })
            .ToList();
        }
        public static List<Type> FindAllDerivedTypes<T>(Assembly assembly, bool includeBaseType = false)
        {
            return FindAllDerivedTypes(typeof(T), assembly, includeBaseType);
        }
        /// <summary>
        /// IsAssignableFrom makes "derived" include interface implementers, and every type when
        /// baseType is object; includeBaseType only decides whether baseType itself is kept.
        /// Example: for an abstract Shape with subclass Circle, false gives [Circle] and true also
        /// keeps Shape.
        /// </summary>
        public static List<Type> FindAllDerivedTypes(this Type baseType, Assembly assembly, bool includeBaseType = false)
        {
            return assembly
                .GetTypes()
                .Where(t =>
                {
                    return (includeBaseType || t != baseType) && baseType.IsAssignableFrom(t);
                })
                .ToList();
        }
        public static List<Type> FindAllDerivedTypes<T>(IEnumerable<Assembly> assemblies, bool includeBaseType = false)
        {
            return FindAllDerivedTypes(typeof(T), assemblies, includeBaseType);
        }
        /// <summary>
        /// Results are concatenated per assembly without removing duplicates, so an assembly listed
        /// twice contributes its types twice.
        /// </summary>
        public static List<Type> FindAllDerivedTypes(this Type baseType, IEnumerable<Assembly> assemblies, bool includeBaseType = false)
        {
            return assemblies.SelectMany(assembly =>
            {
                return FindAllDerivedTypes(baseType, assembly, includeBaseType);
            })
            .ToList();
        }

        /// <summary>
        /// Matches on the full display name, which includes the version, culture and public key
        /// token; a null name matches nothing and yields null, as does a name with no loaded
        /// assembly.
        /// </summary>
        public static Assembly GetLoadedAssembly(this AssemblyName name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly =>
            {
                return name != null && assembly.GetName().FullName == name.FullName;
            });
        }

        /// <summary>
        /// Extends a chain by one property. An empty or null chain starts from rootType's own
        /// properties. Otherwise it uses the properties of every type assignable to the chain's
        /// last property type, so subclass-only properties are included and duplicates can appear.
        /// The chain is copied into each result, so the input is never mutated. A null seq is
        /// treated as an empty chain.
        /// </summary>
        public static List<List<PropertyInfo>> GetAllSubpropertiesAsPropertyInfoSeqs(Type rootType, IEnumerable<PropertyInfo> seq)
        {
            List<PropertyInfo> propertyInfos;
            if (seq == null || !seq.Any())
            {
                propertyInfos = rootType.GetProperties().ToList();
            }
            else
            {
                // Example: if the chain ends in a property of type Animal and Dog derives from
                // Animal, Dog's own properties are offered next to Animal's.
                propertyInfos = FindAllDerivedTypes(seq.Last().PropertyType, true)
                    .SelectMany(t => t.GetProperties().ToList())
                    .ToList();
            }

            List<List<PropertyInfo>> output = new List<List<PropertyInfo>>();
            foreach (var p in propertyInfos)
            {
                List<PropertyInfo> s = new List<PropertyInfo>(seq ?? Enumerable.Empty<PropertyInfo>()) { p };
                output.Add(s);
            }
            return output;
        }

        /// <summary>
        /// Returns true as soon as any branch of the search consumes every name; if no branch gets
        /// that far, the seed value false is returned. A null list throws from Any.
        /// </summary>
        public static bool HasPropertyPath(Type rootType, List<string> propertyPath)
        {
            if (!propertyPath.Any())
            {
                return true; // an empty path is considered to exist for the root
            }

            return SearchThroughPropertyPath(
                rootType,
                propertyPath,
                () =>
                {
                    return false;
                },
                (lastProperty, accu) =>
                {
                    return Tuple.Create(true, true); // short circuit
                }
            );
        }

        /// <summary>
        /// Follows declared property types only, with no subclass search. It returns an empty list
        /// both for an empty path and when any name is missing, so the result alone cannot tell
        /// these cases apart.
        /// </summary>
        public static List<PropertyInfo> GetPropertyInfoSeq(Type rootType, IEnumerable<string> propertyPath)
        {
            List<PropertyInfo> propertyInfoSeq = new List<PropertyInfo>();
            Type currentType = rootType;
            foreach (string propertyName in propertyPath)
            {
                if (currentType == null)
                {
                    return new List<PropertyInfo>();
                }
                PropertyInfo currentProperty = currentType.GetProperty(propertyName);
                if (currentProperty == null)
                {
                    return new List<PropertyInfo>();
                }
                propertyInfoSeq.Add(currentProperty);
                currentType = currentProperty.PropertyType;
            }
            return propertyInfoSeq;
        }

        /// <summary>
        /// Collects the distinct end properties of every successful branch, then rebuilds one chain
        /// for each of them from parentOf. Example: root R has A of type X, and subclass Y of X has
        /// B of type int. For path [A, B], state (int, 2) is reached via B from (X, 1), so
        /// parentOf[B] = A. A's source (R, 0) has no entry, so the result is [[A, B]]. An empty
        /// path gives an empty result because its only end property is null.
        /// </summary>
        public static List<List<PropertyInfo>> FindAllPropertyInfoSeqs(Type rootType, IList<string> propertyPath)
            // IList<string> because we need Count, can't implement a linear search without Count
        {
            Dictionary<PropertyInfo, PropertyInfo> parentOf;
            return 
            (
                SearchThroughPropertyPath(
                    rootType,
                    propertyPath,
                    () =>
                    {
                        return new HashSet<PropertyInfo>();
                    },
                    (lastProperty, accu) =>
                    {
                        if (lastProperty != null)
                        {
                            accu.Add(lastProperty);
                        }
                        return Tuple.Create(accu, false); // don't short circuit
                    },
                    out parentOf
                )
                .Select(p => GetBacktrace(parentOf, p))
            )
            .ToList(); // unwrapping
        }

        /// <summary>
        /// Applies the properties in order to the current value; a null anywhere along the way
        /// returns null, and an empty path returns root itself. Each PropertyInfo must belong to
        /// the runtime type of the value it is applied to, or GetValue throws.
        /// </summary>
        public static object GetValueFromPropertyPath(object root, IEnumerable<PropertyInfo> propertyPath)
        {
            object currentValue = root;
            foreach (PropertyInfo p in propertyPath)
            {
                if (currentValue == null)
                {
                    return null;
                }
                currentValue = p.GetValue(currentValue);
            }
            return currentValue;
        }
        /// <summary>
        /// Resolves each name on the runtime type of the current value, so properties of a subclass
        /// instance are found. A missing name returns null, the same result as a null value along
        /// the path.
        /// </summary>
        public static object GetValueFromPropertyPath(object root, IEnumerable<string> propertyPath)
        {
            object currentValue = root;
            foreach (string p in propertyPath)
            {
                if (currentValue == null)
                {
                    return null;
                }
                PropertyInfo prop = currentValue.GetType().GetProperty(p);
                if (prop == null)
                {
                    return null;
                }
                currentValue = prop.GetValue(currentValue);
            }
            return currentValue;
        }

        /// <summary>
        /// After the first step currentType comes from a PropertyType, so the result is the last
        /// property's PropertyType, or rootType when the path is empty; a null rootType with a
        /// non-empty path gives null.
        /// </summary>
        public static Type GetTypeFromPropertyPath(Type rootType, IEnumerable<PropertyInfo> propertyPath)
        {
            Type currentType = rootType;
            foreach (PropertyInfo p in propertyPath)
            {
                if (currentType == null)
                {
                    return null;
                }
                currentType = p.PropertyType;
            }
            return currentType;
        }
        /// <summary>
        /// Uses declared types only, so a name defined only on a subclass of a property's type is
        /// not found and null is returned; FindAllTypesFromPropertyPath searches subclasses
        /// instead.
        /// </summary>
        public static Type GetTypeFromPropertyPath(Type rootType, IEnumerable<string> propertyPath)
        {
            Type currentType = rootType;
            foreach (string p in propertyPath)
            {
                if (currentType == null)
                {
                    return null;
                }
                PropertyInfo prop = currentType.GetProperty(p);
                if (prop == null)
                {
                    return null;
                }
                currentType = prop.PropertyType;
            }
            return currentType;
        }

        /// <summary>
        /// root is not read; the result is the last element of the path, or null for an empty path.
        /// </summary>
        public static PropertyInfo GetPropertyInfoFromPropertyPath(object root, IEnumerable<PropertyInfo> propertyPath)
        {
            return propertyPath.LastOrDefault();
        }
        /// <summary>
        /// Walks runtime values like GetValueFromPropertyPath but returns the last resolved
        /// PropertyInfo. An empty path, a missing name or a null value before the last name returns
        /// null.
        /// </summary>
        public static PropertyInfo GetPropertyInfoFromPropertyPath(object root, IEnumerable<string> propertyPath)
        {
            object currentValue = root;
            PropertyInfo propertyInfo = null;
            foreach (string p in propertyPath)
            {
                if (currentValue == null)
                {
                    return null;
                }
                propertyInfo = currentValue.GetType().GetProperty(p);
                if (propertyInfo == null)
                {
                    return null;
                }
                currentValue = propertyInfo.GetValue(currentValue);
            }
            return propertyInfo;
        }
        /// <summary>
        /// For every end state, gathers all loaded types assignable to the declared type of the
        /// property that reached it, including that type itself. An empty path ends at the root
        /// state, whose property is null, so it yields an empty list.
        /// </summary>
        public static List<Type> FindAllTypesFromPropertyPath(Type rootType, IList<string> propertyPath)
        {
            return SearchThroughPropertyPath(
                rootType,
                propertyPath,
                () =>
                {
                    return new HashSet<Type>();
                },
                (lastProperty, accu) =>
                {
                    if (lastProperty != null)
                    {
                        foreach (Type t in FindAllDerivedTypes(lastProperty.PropertyType, true))
                        {
                            accu.Add(t);
                        }
                    }
                    return Tuple.Create(accu, false); // don't short circuit
                }
            )
            .ToList(); // unwrapping
        }

        /// <summary>
        /// Overload for callers that do not need the parent map; the map is built and then
        /// discarded.
        /// </summary>
        public static T SearchThroughPropertyPath<T>(Type rootType, IList<string> propertyPath, Func<T> seed, Func<PropertyInfo, T, Tuple<T, bool>> onEndOfPath)
        {
            Dictionary<PropertyInfo, PropertyInfo> ignoreThis;
            return SearchThroughPropertyPath(rootType, propertyPath, seed, onEndOfPath, out ignoreThis);
        }

        /// <summary>
        /// Breadth-first search over states (type, index), where index counts the names consumed.
        /// seed is called once. onEndOfPath receives the property that produced each fully consumed
        /// state together with the accumulator, and returns the new accumulator and whether to
        /// stop. The search always ends, because every new state has a larger index and states past
        /// the end are not expanded.
        /// </summary>
        public static T SearchThroughPropertyPath<T>
        (
            Type rootType,
            IList<string> propertyPath,
            Func<T> seed,
            Func<PropertyInfo, T, Tuple<T, bool>> onEndOfPath,
            out Dictionary<PropertyInfo, PropertyInfo> parentOf 
        )
        {
            T accu = seed();

            // Maps each reached state to the property and source state that first reached it, and
            // also serves as the visited set. The root state (rootType, 0) is never a key, because
            // every added state has an index of at least 1.
            Dictionary<Tuple<Type, int>, Tuple<PropertyInfo, Tuple<Type, int>>> backtraceInfo = new Dictionary<Tuple<Type, int>, Tuple<PropertyInfo, Tuple<Type, int>>>();
            Queue<Tuple<Type, int>> queue = new Queue<Tuple<Type, int>>();
            queue.Enqueue(Tuple.Create(rootType, 0));
            while (queue.Any())
            {
                Tuple<Type, int> tuple = queue.Dequeue();
                Type currentType = tuple.Item1;
                int index = tuple.Item2;
                // Each state past the end is reported once. For an empty path this is the root
                // state, and lastProperty is null there.
                if (index >= propertyPath.Count)
                {
                    // we've reached the end of the input path
                    PropertyInfo lastProperty = backtraceInfo.ContainsKey(tuple) ? backtraceInfo[tuple].Item1 : null;
                    var endOfPathTuple = onEndOfPath(lastProperty, accu);
                    accu = endOfPathTuple.Item1;
                    if (endOfPathTuple.Item2)
                    {
                        // parentOf is an out parameter, so it must be assigned before this early
                        // return as well as before the final one.
                        parentOf = MakeParentOfData(backtraceInfo);
                        return accu;
                    }
                }
                else
                {
                    string propertyName = propertyPath[index];
                    // Every loaded type assignable to currentType is tried, so a property declared
                    // only on a subclass or implementer can continue the path.
                    foreach (Type derivedType in FindAllDerivedTypes(currentType, true))
                    {
                        PropertyInfo property = derivedType.GetProperty(propertyName);
                        if (property != null)
                        {
                            Tuple<Type, int> newTuple = Tuple.Create(property.PropertyType, index + 1);
                            // Keyed by (type, index): if two properties of the same type lead to
                            // the same index, only the first is recorded and queued. The later
                            // ones never reach onEndOfPath.
                            if (!backtraceInfo.ContainsKey(newTuple))
                            {
                                queue.Enqueue(newTuple);
                                backtraceInfo.Add(newTuple, Tuple.Create(property, tuple));
                            }
                        }
                    }
                }
            }

            // final postprocessing: create parentOf from backtraceInfo
            parentOf = MakeParentOfData(backtraceInfo);

            return accu;
        }

        /// <summary>
        /// Maps each recorded property to the property that led to its source state. States reached
        /// directly from the root have no entry in backtraceInfo, so they get no parent and end a
        /// backtrace. Only the first parent is kept if the same PropertyInfo arrives from two
        /// different source states, for example the same inherited property reached twice.
        /// </summary>
        private static Dictionary<PropertyInfo, PropertyInfo> MakeParentOfData(Dictionary<Tuple<Type, int>, Tuple<PropertyInfo, Tuple<Type, int>>> backtraceInfo)
        {
            Dictionary<PropertyInfo, PropertyInfo> parentOf = new Dictionary<PropertyInfo, PropertyInfo>();
            foreach (var key in backtraceInfo.Keys)
            {
                Tuple<PropertyInfo, Tuple<Type, int>> tuple = backtraceInfo[key];
                PropertyInfo thisProperty = tuple.Item1;
                Tuple<Type, int> thisTuple = tuple.Item2;
                if (backtraceInfo.ContainsKey(thisTuple) && !parentOf.ContainsKey(thisProperty))
                {
                    PropertyInfo parentProperty = backtraceInfo[thisTuple].Item1;
                    parentOf.Add(thisProperty, parentProperty);
                }
            }
            return parentOf;
        }

        /// <summary>
        /// Walks parentOf from the end property back to a root-level property, building the chain
        /// root first. With path [A, B] this yields [A, B]. The walk stops before revisiting a
        /// property, so a cycle in parentOf ends the chain.
        /// </summary>
        private static List<PropertyInfo> GetBacktrace(Dictionary<PropertyInfo, PropertyInfo> parentOf, PropertyInfo endOfPath)
        {
            LinkedList<PropertyInfo> output = new LinkedList<PropertyInfo>();
            output.AddFirst(endOfPath);
            PropertyInfo currentProperty = endOfPath;
            HashSet<PropertyInfo> visited = new HashSet<PropertyInfo> { endOfPath };
            while (parentOf.ContainsKey(currentProperty) && visited.Add(parentOf[currentProperty]))
            {
                currentProperty = parentOf[currentProperty];
                output.AddFirst(currentProperty);
            }
            return output.ToList(); // unwrapping
        }

        /// <summary>
        /// Same breadth-first walk as FindAllTypesFromPropertyPath but tracking only types; the two
        /// queues are dequeued in lockstep to form a (type, index) pair. At the end it adds every
        /// type assignable to the reached type, so an empty path yields rootType and the types
        /// assignable to it. Duplicates are filtered only within one expansion, so a type can be
        /// queued again from another state, and the output set absorbs the repeats.
        /// </summary>
        public static List<Type> FindAllTypesFromPropertyPath_(Type rootType, IList<string> propertyPath)
        {
            HashSet<Type> output = new HashSet<Type>();
            Queue<Type> typeQueue = new Queue<Type>();
            Queue<int> indexQueue = new Queue<int>();
            typeQueue.Enqueue(rootType);
            indexQueue.Enqueue(0);
            while (typeQueue.Any())
            {
                Type currentType = typeQueue.Dequeue();
                int index = indexQueue.Dequeue();
                if (index >= propertyPath.Count)
                {
                    foreach (Type t in FindAllDerivedTypes(currentType, true))
                    {
                        output.Add(t);
                    }
                }
                else
                {
                    string propertyName = propertyPath[index];
                    HashSet<Type> enqueuedTypes = new HashSet<Type>();
                    foreach (Type derivedType in FindAllDerivedTypes(currentType, true))
                    {
                        PropertyInfo property = derivedType.GetProperty(propertyName);
                        if (property != null && !enqueuedTypes.Contains(property.PropertyType))
                        {
                            typeQueue.Enqueue(property.PropertyType);
                            indexQueue.Enqueue(index + 1);
                            enqueuedTypes.Add(property.PropertyType);
                        }
                    }
                }
            }
            return output.ToList();
        }

        /// <summary>
        /// Equality by name alone, so same-named properties from unrelated types count as one;
        /// being private, it is used only by AggregateByUnionByName.
        /// </summary>
        private static readonly PropertyInfoEqualityComparerByName _propertyInfoComparer = new PropertyInfoEqualityComparerByName();
        private class PropertyInfoEqualityComparerByName : IEqualityComparer<PropertyInfo>
        {
            public bool Equals(PropertyInfo x, PropertyInfo y)
            {
                return x.Name == y.Name;
            }

            public int GetHashCode(PropertyInfo obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        /// <summary>
        /// Folds the lists left to right with Union, which keeps the first PropertyInfo seen for
        /// each name, at its first position. Example: [[X.Id, X.Name], [Y.Id, Y.Size]] gives [X.Id,
        /// X.Name, Y.Size]. An empty outer sequence gives an empty list.
        /// </summary>
        public static List<PropertyInfo> AggregateByUnionByName(this IEnumerable<IEnumerable<PropertyInfo>> propertyInfoLists)
        {
            return propertyInfoLists.Aggregate(new List<PropertyInfo>(), (ps1, ps2) =>
            {
                return ps1.Union(ps2, _propertyInfoComparer).ToList();
            })
            .ToList();
        }

        /// <summary>
        /// Each given property starts its own path with a depth budget of 4, so a produced path
        /// holds at most four names.
        /// </summary>
        public static List<LinkedList<string>> GetAllNestedPropertyPathsWithFilter(IEnumerable<PropertyInfo> properties, Predicate<List<PropertyInfo>> filter)
        {
            return properties.SelectMany(p => GetNestedPropertyPathsWithFilterImpl(new List<PropertyInfo> { p }, filter, 4)).ToList();
        }

        /// <summary>
        /// Same as GetAllNestedPropertyPathsWithFilter, starting from t's public properties.
        /// </summary>
        public static List<LinkedList<string>> GetNestedPropertyPathsWithFilter(Type t, Predicate<List<PropertyInfo>> filter)
        {
            return t.GetProperties().SelectMany(p => GetNestedPropertyPathsWithFilterImpl(new List<PropertyInfo> { p }, filter, 4)).ToList();
        }

        /// <summary>
        /// Depth-first. filter sees the whole PropertyInfo prefix and can prune a branch. A
        /// property of simple type ends a path; otherwise the properties of its declared type are
        /// expanded with one less depth, and names are prepended as the recursion unwinds. Example:
        /// Address (a class) followed by City (a string) gives ["Address", "City"]. A non-simple
        /// type with no properties, or a chain that is still not simple after four properties,
        /// produces no path.
        /// </summary>
        private static List<LinkedList<string>> GetNestedPropertyPathsWithFilterImpl(List<PropertyInfo> propertyPathAccum, Predicate<List<PropertyInfo>> filter, int maxDepth = 4)
        {
            // The depth check comes before filter, so filter is never called on a prefix longer
            // than the budget allows.
            if (maxDepth == 0)
            {
                return new List<LinkedList<string>>();
            }
            if (!filter(propertyPathAccum))
            {
                return new List<LinkedList<string>>();
            }

            PropertyInfo lastProperty = propertyPathAccum.Last();

            if (lastProperty.PropertyType.IsSimpleType())
            {
                LinkedList<string> list = new LinkedList<string>();
                list.AddFirst(lastProperty.Name);
                return new List<LinkedList<string>> { list };
            }

            List<LinkedList<string>> output
                = lastProperty.PropertyType.GetProperties()
                .SelectMany(p => GetNestedPropertyPathsWithFilterImpl(new List<PropertyInfo>(propertyPathAccum) { p }, filter, maxDepth - 1))
                .ToList();

            foreach (var p in output)
            {
                p.AddFirst(lastProperty.Name);
            }
            return output;
        }
    }
}
