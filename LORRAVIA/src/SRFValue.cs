using System;

namespace LORRAVIA
{
    /// <summary>
    /// Two values are equal by SRF alone. Displacement and convergence are ignored by both Equals
    /// and GetHashCode, so they stay consistent with each other in hashed collections.
    /// </summary>
    public class SRFValue: IEquatable<SRFValue>
    { 
        public SRFValue(double srf, double maxTotalDisplacement, bool converged)
        {
            this.SRF = srf;
            this.MaxTotalDisplacement = maxTotalDisplacement;
            this.Converged = converged;
        }

        //done so the hash function can be overridden
        //SRF ranges from 0-> possitive infinty
        //0 is a downward trending model that will always converge
        //the greater the positive value the closer to a vertical line the limit state is
        //convergance on this line can still be acheived in some instances
        //this is typically from trivial materials other than the layer we are analyzing
        //and therefore is not a critical convergance.
        //endpoints: the value 0 and a value extremely large as close as to infinity as numerically possible.
        //need to override hash function to insure uniqueness in the tree
        //without this only position on the tree (edge, node) defines the SRF value as unique

        //HOWEVER !!!! THIS MEANS IN YOUR ANALYSIS YOU WONT SEE ANY HIGHER SRF VALUE PAST A CONVERGED SOLUTION

        public static SRFValue SRFNONE = new SRFValue(0d, -1d, true);
        /// <summary>
        /// The two ends of the SRF range: 0 and Double.MaxValue. Both use a displacement of -1.
        /// </summary>
        public static SRFValue SRFALL = new SRFValue(Double.MaxValue, -1d, true);

        public double SRF { get; set; }

        public double MaxTotalDisplacement { get; set; } //m

        public bool Converged { get; set; }

        public bool Equals(SRFValue other)
        {
            bool equals = false;
            if (other != null)
            {
                equals = (this.SRF == other.SRF);
            }
            return equals;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                SRFValue p = (SRFValue)obj;
                return (Equals(p));
            }
        }
        public static bool operator ==(SRFValue v1, SRFValue v2)
        {
            // Casting to object avoids calling this operator again. Two nulls are equal; one null
            // is not equal.
            if ((object)v1 == null || (object)v2 == null)
            {
                return Object.Equals(v1, v2);
            }

            return v1.Equals(v2);
        }

        public static bool operator !=(SRFValue v1, SRFValue v2)
        {
            // The null comparisons here go through operator ==. That operator checks for null by
            // reference, so there is no recursion.
            if (v1 == null || v2 == null)
            {
                return !Object.Equals(v1, v2);
            }

            return !v1.Equals(v2);
        }

        public override int GetHashCode()
        {
            return SRF.GetHashCode();
        }
    }
}
