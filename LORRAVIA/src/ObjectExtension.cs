/*
 * Deep-copies an object graph through reflection. Copy starts a walk with a map from each original
 * object to its clone. _copy clones each object shallowly with MemberwiseClone and records it in
 * the map before going deeper. It then replaces the clone's reference fields, or array elements,
 * with recursive copies. Because of the map, an object reached twice, or through a cycle, is
 * copied once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LORRAVIA
{
    public static class ObjectExtension
    {
        /// <summary>
        /// MemberwiseClone is protected, so it is reached through reflection to call it on any
        /// object.
        /// </summary>
        private static readonly MethodInfo _memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Deep copy through reflection: every object reachable through fields is copied once
        /// (shared and circular references stay shared in the copy). Strings, primitives, enums and
        /// Type objects are kept as they are; delegates (event handlers) are not carried over.
        /// </summary>
        public static object Copy(this object originalObject)
        {
            return _copy(originalObject, new Dictionary<object, object>(new ReferenceEqualityComparer()));
        }

        private static bool _isImmutable(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || typeof(Type).IsAssignableFrom(type);

        private static object _copy(object original, Dictionary<object, object> visited)
        {
            if (original == null) return null;
            Type type = original.GetType();
            if (_isImmutable(type)) return original;
            // Delegates become null in the copy, so event handlers are not carried over.
            if (typeof(Delegate).IsAssignableFrom(type)) return null;
            if (visited.TryGetValue(original, out object done)) return done;

            object clone = _memberwiseClone.Invoke(original, null);
            // The clone is registered before its fields are copied. A reference that leads back to
            // this object then finds the clone in the map, which ends the recursion on cycles.
            visited.Add(original, clone);

            if (type.IsArray)
            {
                if (!_isImmutable(type.GetElementType()))
                {
                    Array array = (Array)clone;
                    // The flat counter i is turned into one index per dimension, with the last
                    // dimension varying fastest and each index shifted by its lower bound. For a
                    // 2×3 array with zero bounds, i=4 gives index[1]=4%3=1 and rest=1, then
                    // index[0]=1%2=1, so the element is [1,1].
                    int[] index = new int[array.Rank];
                    for (long i = 0; i < array.LongLength; i++)
                    {
                        long rest = i;
                        for (int d = array.Rank - 1; d >= 0; d--)
                        {
                            int len = array.GetLength(d);
                            index[d] = array.GetLowerBound(d) + (int)(rest % len);
                            rest /= len;
                        }
                        // The clone is read here: after MemberwiseClone it holds the same
                        // references as the original.
                        array.SetValue(_copy(array.GetValue(index), visited), index);
                    }
                }
                return clone;
            }

            // Base types are walked because private fields of base classes are not returned for
            // the derived type.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Pointer fields and immutable fields already hold the right value after the
                    // shallow clone.
                    if (field.FieldType.IsPointer || _isImmutable(field.FieldType)) continue;
                    field.SetValue(clone, _copy(field.GetValue(original), visited));
                }
            }
            return clone;
        }
    }
}
