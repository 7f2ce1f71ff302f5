/*
 * Compares objects by identity, hashing null to 0 and anything else with its own GetHashCode.
 */
using System.Collections.Generic;

namespace LORRAVIA
{
    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public override int GetHashCode(object obj)
        {
            if (obj == null)
                return 0;

            return obj.GetHashCode();
        }
    }
}
