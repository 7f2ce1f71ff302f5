using MessagePack;
using System;

namespace LORRAVIA
{
    /// <summary>
    /// A struct similar to the Windows Point class, but using doubles instead
    /// of floats and allowing default POD semantics
    /// </summary>
    [Serializable, MessagePackObject]
    public struct LORRAVIA2DValuePoint : IRFC2DComparable
    {
        /// <summary>
        /// Keys 0 and 1 fix the MessagePack field order; renumbering them breaks reading of
        /// previously serialized points.
        /// </summary>
        [Key(0)]
        public double X { get; set; }
        [Key(1)]
        public double Y { get; set; }

        /// <summary>
        /// Copies the components, so later changes to the reference point do not reach this value.
        /// </summary>
        public LORRAVIA2DValuePoint(LORRAVIA2DPoint point) : this(point.X, point.Y) { }

        public LORRAVIA2DValuePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The zero, zero point
        /// </summary>
        public static LORRAVIA2DValuePoint Origin = new LORRAVIA2DValuePoint(0, 0);

        /// <summary>
        /// A point useful to act as a 'safe' invalid starting position for 2DPoint max calculations.
        /// Always less than or equal to any other valid point
        /// </summary>
        public static LORRAVIA2DValuePoint MinValue = new LORRAVIA2DValuePoint(double.NegativeInfinity, double.NegativeInfinity);

        /// <summary>
        /// A point useful to act as a 'safe' invalid starting position for 2DPoint min calculations.
        /// Always greater than or equal to any other valid point
        /// </summary>
        public static LORRAVIA2DValuePoint MaxValue = new LORRAVIA2DValuePoint(double.PositiveInfinity, double.PositiveInfinity);

        /// <summary>
        /// Container for an invalid point
        /// </summary>
        public static LORRAVIA2DValuePoint NaNPoint = new LORRAVIA2DValuePoint(double.NaN, double.NaN);
    }
}
