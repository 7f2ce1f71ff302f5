using System;

namespace LORRAVIA
{
    /// <summary>
    /// This class include a set of convience methods for comparing types that 
    /// are helpful and builds a vocabulary for understanding type system behavior.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Type equality or strict inheritance only. Interfaces are not considered.
        /// </summary>
        public static bool IsOrIsSubclassOf(this Type thisType, Type comparisonType)
        {
            return thisType == comparisonType || thisType.IsSubclassOf(comparisonType);
        }

        /// <summary>
        /// Check if the comparison type is an interface (other than this type) that this type can be assigned to.
        /// </summary>
        /// <param name="thisType"></param>
        /// <param name="comparisonType"></param>
        /// <returns></returns>
        public static bool ImplementsInterface(this Type thisType, Type comparisonType)
        {
            // Excluding thisType itself means an interface type is never reported as implementing
            // itself.
            return comparisonType.IsInterface && comparisonType != thisType && comparisonType.IsAssignableFrom(thisType);
        }

        public static bool IsSubclassOfOrImplementsInterface(this Type thisType, Type comparisonType)
        {
            return thisType.IsSubclassOf(comparisonType) || thisType.ImplementsInterface(comparisonType);
        }

        public static bool IsOrIsSubclassOfOrImplementsInterface(this Type thisType, Type comparisonType)
        {
            return thisType == comparisonType || thisType.IsSubclassOfOrImplementsInterface(comparisonType);
        }

        /// <summary>
        /// Item1 is the type to compare with, and Item2 says whether derived types and implementers
        /// also pass.
        /// </summary>
        public static bool PassesFilter(this Type thisType, Tuple<Type, bool> typeFilter)
        {
            return thisType.PassesFilter(typeFilter.Item1, typeFilter.Item2);
        }

        public static bool PassesFilter(this Type thisType, Type comparisonType, bool includeSubTypes)
        {
            // Without subtypes the match is by exact type equality only.
            if (!includeSubTypes)
                return thisType == comparisonType;
            else
                return thisType.IsOrIsSubclassOfOrImplementsInterface(comparisonType);
        }
    }
}
