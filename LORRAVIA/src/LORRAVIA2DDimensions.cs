/*
 * Gives a size-like pair of doubles the +, -, scalar * and / operators and a Clone, with each
 * operator handing its operands and the result type to a generic math helper as type arguments.
 */
namespace LORRAVIA
{
    /// <summary>
    /// Size-like pair of doubles; arithmetic goes through LORRAVIA2DComparableMath, so every
    /// operator returns a new LORRAVIA2DDimensions and never changes its operands.
    /// </summary>
    public class LORRAVIA2DDimensions : LORRAVIA2DComparable
    {
        /// <summary>
        /// Chains to the two-double constructor, so a default instance is (0, 0).
        /// </summary>
        public LORRAVIA2DDimensions() : this(0, 0) { }

        public LORRAVIA2DDimensions(double x, double y) : base(x, y) { }

        /// <summary>
        /// Copies X and Y from other; a null argument throws when its X is read.
        /// </summary>
        public LORRAVIA2DDimensions(LORRAVIA2DDimensions other) : this(other.X, other.Y) { }

        public static LORRAVIA2DDimensions operator +(LORRAVIA2DDimensions left, LORRAVIA2DDimensions right)
        {
            return LORRAVIA2DComparableMath.Add<LORRAVIA2DDimensions, LORRAVIA2DDimensions, LORRAVIA2DDimensions>(left, right);
        }

        public static LORRAVIA2DDimensions operator -(LORRAVIA2DDimensions left, LORRAVIA2DDimensions right)
        {
            return LORRAVIA2DComparableMath.Subtract<LORRAVIA2DDimensions, LORRAVIA2DDimensions, LORRAVIA2DDimensions>(left, right);
        }

        public static LORRAVIA2DDimensions operator *(LORRAVIA2DDimensions left, double right)
        {
            return LORRAVIA2DComparableMath.Multiply<LORRAVIA2DDimensions, LORRAVIA2DDimensions>(left, right);
        }

        /// <summary>
        /// Swaps the operands so 2 * d and d * 2 reach the same Multiply call with the dimensions
        /// first, keeping scalar multiplication commutative.
        /// </summary>
        public static LORRAVIA2DDimensions operator *(double left, LORRAVIA2DDimensions right)
        {
            return LORRAVIA2DComparableMath.Multiply<LORRAVIA2DDimensions, LORRAVIA2DDimensions>(right, left);
        }

        public static LORRAVIA2DDimensions operator /(LORRAVIA2DDimensions left, double right)
        {
            return LORRAVIA2DComparableMath.Divide<LORRAVIA2DDimensions, LORRAVIA2DDimensions>(left, right);
        }

        public override object Clone()
        {
            // Returns a separate instance built by the copy constructor from this one's X and Y.
            return new LORRAVIA2DDimensions(this);
        }
    }
}
