using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// This class represents a 2D rectangle in cartesian space with a concept of handling y
    /// upside down relative to the scene (like the windows rectangle concepts,
    /// and opengl potentially)
    /// </summary>
    public class LORRAVIA2DRect
    {
        /// <summary>
        /// Y grows upward here: Top is normally the larger y and Bottom the smaller, so height is
        /// Top minus Bottom.
        /// </summary>
        public double Left;
        public double Top;
        public double Right;
        public double Bottom;

        /// <summary>
        /// Gets a value indicating whether this LORRAVIA2DRect is the empty rectangle.
        /// True if all the LORRAVIA2DRect's properties are 0; otherwise false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Only exact zeros count; a degenerate rect such as (3, 3, 3, 3) has no area but
                // is not empty.
                return (Left == 0 && Top == 0 && Right == 0 && Bottom == 0);
            }
        }

        /// <summary>
        /// Gets an empty LORRAVIA2DRect
        /// </summary>
        static public LORRAVIA2DRect Empty
        {
            get
            {
                // A new instance every time, so callers may change the result without touching
                // other users.
                return new LORRAVIA2DRect();
            }
        }

        /// <summary>
        /// Initializes a new instance of the LORRAVIA2DRect class with left, top, right
        /// and bottom having zero values.
        /// </summary>
        public LORRAVIA2DRect() : this(0, 0, 0, 0)
        {}

        /// <summary>
        ///  Initializes a new instance of the LORRAVIA2DRect class with
        ///  parameter init_for_expansion.
        ///  When set to true, this calls an intializer to create a rect
        ///  capable of expansion to contain points in the provided positive
        ///  x and negative y space
        /// </summary>
        /// <param name="init_for_expansion">if set to <c>true</c> [initialize for expansion].</param>
        public LORRAVIA2DRect(Boolean init_for_expansion)
        {
            // With false, all sides stay 0 and the rect is empty rather than ready for expansion.
            if (init_for_expansion) { IntializeForExpansion(); }
        }

        /// <summary>
        /// Initializes a new instance of the LORRAVIA2DRect class with x, y, width
        /// and height, in the upside down coordinate system (ie bottom = y -
        /// height)
        /// </summary>
        /// <param name="initialLeft">The x.</param>
        /// <param name="initialTop">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public LORRAVIA2DRect(double initialLeft, double initialTop, double width, double height)
        {
            set(initialLeft, initialTop, initialLeft + width, initialTop - height);
        }

        /// <summary>
        /// Initializes a new instance of the LORRAVIA2DRect class as the smallest rect
        /// containing both pt1 and pt2, regardless of their ordering
        /// </summary>
        /// <param name="pt1">pt1</param>
        /// <param name="pt2">pt2</param>
        public LORRAVIA2DRect(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2)
        {
            // Starts from inverted infinite bounds so the first ExpandToContain takes that point's
            // coordinates exactly.
            IntializeForExpansion();
            ExpandToContain(pt1);
            ExpandToContain(pt2);
        }

        /// <summary>
        /// sets the left, right, top, and bottom of the current bounding box given
        /// a top left corner and a bottom right corner
        /// </summary>
        /// <param name="topLeftCorner">initial top left corner of rectangle</param>
        /// <param name="bottomRightCorner">initial bottom right corner of rectangle</param>
        public void set(LORRAVIA2DPoint topLeftCorner, LORRAVIA2DPoint bottomRightCorner)
        {
            set(topLeftCorner.X, topLeftCorner.Y, bottomRightCorner.X, bottomRightCorner.Y);
        }

        /// <summary>
        /// sets the left, right, top, and bottom given the leftmost, topmost,
        /// rightmost, and bottommost coordinates respectively. Note the lack of input checking.
        /// </summary>
        /// <param name="left">the leftmost coordinate</param>
        /// <param name="top">the topmost coordinate</param>
        /// <param name="right">the rightmost coordinate</param>
        /// <param name="bottom">the bottommost coordinate</param>
        public void set(double left, double top, double right, double bottom)
        {
            // No ordering check; Width, Height and the containment tests call NormalizeRect to fix
            // swapped sides.
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Grabs the corners by value as a convenience
        /// </summary>
        /// <returns>the left, top corner point of the bounding box"</returns>
        public LORRAVIA2DPoint TopLeft()
        {
            return new LORRAVIA2DPoint(Left, Top);
        }
        
        /// <summary>
        /// Gets the top right.
        /// </summary>
        /// <returns>the right, top corner point of the bounding box"</returns>
        public LORRAVIA2DPoint TopRight()
        {
            return new LORRAVIA2DPoint(Right, Top);
        }

        /// <summary>
        /// Gets the bottom right.
        /// </summary>
        /// <returns>the right, bottom corner point of the bounding box"</returns>
        public LORRAVIA2DPoint BottomRight()
        {
            return new LORRAVIA2DPoint(Right, Bottom);
        }

        /// <summary>
        /// Gets the bottom left.
        /// </summary>
        /// <returns>the left, bottom corner point of the bounding box"</returns>
        public LORRAVIA2DPoint BottomLeft()
        {
            return new LORRAVIA2DPoint(Left, Bottom);
        }

        /// <summary>
        /// Centers this instance.
        /// </summary>
        /// <returns>the center point in the 2d plane as an LORRAVIA2DPoint</returns>
        public LORRAVIA2DPoint Center()
        {
            // Center does not normalize, but the midpoint is the same whatever the side order.
            return new LORRAVIA2DPoint(.5 * (Left + Right), .5 * (Top + Bottom));
        }

        /// <summary>
        /// Widths this instance.  This normalizes the rect
        /// </summary>
        /// <returns>the width of the bounding box</returns>
        public double Width()
        {
            // Normalizing changes this instance, so reading the width can swap Left/Right or
            // Top/Bottom on the stored rect.
            NormalizeRect();
            return Right - Left;
        }

        /// <summary>
        /// Heights this instance.  This normalizes the rect
        /// </summary>
        /// <returns>the height of the bounding box</returns>
        public double Height()
        {
            NormalizeRect();
            return Top - Bottom;
        }

        /// <summary>
        /// Inflates the rect.
        /// </summary>
        /// <param name="inflateX">The amount to inflate by to inflate in the x direction.</param>
        /// <param name="inflateY">The amount to inflate by in the y direction.</param>
        public void InflateRect(double inflateX, double inflateY)
        {
            // Negative amounts shrink the rect and can leave Left past Right; nothing normalizes
            // here.
            Left -= inflateX;
            Right += inflateX;
            Top += inflateY;
            Bottom -= inflateY;
        }

        /// <summary>
        /// Moves the rect offsetX in +x and offsetY in +y
        /// </summary>
        /// <param name="offsetX">The x.</param>
        /// <param name="offsetY">The y.</param>
        public void OffsetRect(double offsetX, double offsetY)
        {
            Left += offsetX;
            Right += offsetX;
            Top += offsetY;
            Bottom += offsetY;
        }

        /// <summary>
        /// Moves the rect the offset vector x in x, y in y
        /// </summary>
        /// <param name="offsetVector">the x and y offset parameters combined into an LORRAVIA2DVector</param>
        public void OffsetRect(LORRAVIA2DVector offsetVector)
        {
            OffsetRect(offsetVector.X, offsetVector.Y);
        }

        /// <summary>
        /// checks the rect and makes sure y is upsidedown i.e
        /// Top = greater (more positive) y than bottom
        /// and x is positive with left = more negative x, right = more positive x
        /// </summary>
        public void NormalizeRect()
        {
            //normalize y
            double tempSwapValue;
            // Each axis is swapped on its own, e.g. Left 5, Right 1 becomes Left 1, Right 5
            // without touching y.
            if (Bottom > Top)
            {
                tempSwapValue = Top;
                Top = Bottom;
                Bottom = tempSwapValue;
            }
            if (Left > Right)
            {
                tempSwapValue = Left;
                Left = Right;
                Right = tempSwapValue;
            }
        }
        /// <summary>
        /// initializes the LORRAVIA2DRect for expansion by clearing out the top left coordinate and bottom right coordinates
        /// </summary>
        public void IntializeForExpansion()
        {
            // if there is ever a requirement beyond y being upside down, inspect these initial values
            // and make sure y is the component that needs to be upsidedowned
            // this is the lone remaining spot in the entire class where y is treated differently than x
            LORRAVIA2DPoint minPoint = LORRAVIA2DPoint.MinValue;
            // Left gets +infinity and Right -infinity (Top -infinity, Bottom +infinity), so any
            // finite point will be both min and max the first time.
            LORRAVIA2DPoint maxPoint = LORRAVIA2DPoint.MaxValue;
            set(new LORRAVIA2DPoint(maxPoint.X, minPoint.Y), new LORRAVIA2DPoint(minPoint.X, maxPoint.Y));
        }

        /// <summary>
        /// Expands to contain.
        /// </summary>
        /// <param name="pointToAdd">The point to add.</param>
        public void ExpandToContain(LORRAVIA2DPoint pointToAdd)
        {
            // Early exit
            if (pointToAdd == null) { return; }

            // A null point leaves the rect unchanged.
            ExpandToContain(pointToAdd.X, pointToAdd.Y);
        }

        /// <summary>
        /// Expands to contain.
        /// </summary>
        /// <param name="pointsToAdd">The points to add.</param>
        public void ExpandToContain(IEnumerable<LORRAVIA2DPoint> pointsToAdd)
        {
            // Early exit
            if (pointsToAdd == null) { return; }

            foreach (var p in pointsToAdd)
            {
                ExpandToContain(p);
            }
        }

        /// <summary>
        /// Expands to contain an LORRAVIA2DRect.
        /// </summary>
        /// <param name="rectToAdd">The LORRAVIA2DRect to add.</param>
        public void ExpandToContain(LORRAVIA2DRect rectToAdd)
        {
            // Early Exit
            if (rectToAdd == null || rectToAdd.AnyNaN()) { return; }

            // Recall that bottom is smaller than top!
            ExpandToContain(rectToAdd.TopLeft().X, rectToAdd.TopLeft().Y);
            // Two opposite corners are enough because ExpandToContain takes min/max per axis; a
            // rect with any NaN side is ignored.
            ExpandToContain(rectToAdd.BottomRight().X, rectToAdd.BottomRight().Y);
        }

        /// <summary>
        /// Expands to contain x and y
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        public void ExpandToContain(double x, double y)
        {
            // Math.Min/Max with NaN return NaN, so one NaN coordinate makes that side NaN from
            // then on.
            Left = Math.Min(Left, x);
            Top = Math.Max(Top, y);
            Right = Math.Max(Right, x);
            Bottom = Math.Min(Bottom, y);
        }

        /// <summary>
        /// Points the inside rectangle.
        /// </summary>
        /// <param name="point">The point</param>
        /// <returns>true if in the rect, false otherwise</returns>
        public bool PointInside(LORRAVIA2DPoint point)
        {
            // Edges count as inside; a point exactly on Left or Top returns true.
            NormalizeRect();
            return point.X >= Left && point.X <= Right && point.Y <= Top && point.Y >= Bottom;
        }

        /// <summary>
        /// Closest point inside a rectangle in 2d space
        /// </summary>
        /// <param name="pointToCheck">The point to check.</param>
        /// <returns>the point closest in the rectangle in 2D space</returns>
        public LORRAVIA2DPoint ClosestPointInside(LORRAVIA2DPoint pointToCheck)
        {
            NormalizeRect();
            // Clamps each axis on its own, e.g. (10, -3) against Left 0, Right 4, Top 2, Bottom 0
            // gives (4, 0).
            double closestX = Math.Max(Math.Min(pointToCheck.X,  Right), Left);
            double closestY = Math.Min(pointToCheck.Y, Top);
            closestY = Math.Max(closestY, Bottom);
            return new LORRAVIA2DPoint(closestX, closestY);
        }

        /// <summary>
        /// Determines whether this rectangle overlaps with the provided rectangle.
        /// </summary>
        /// <param name="otherRect">The other LORRAVIA2DRect.</param>
        /// <returns>true if this rect overlaps with the otherRect, false otherwise</returns>
        public bool DoesRectOverlap(LORRAVIA2DRect otherRect)
        {
            // Both rects are normalized in place, so the argument's fields may change too.
            NormalizeRect();
            otherRect.NormalizeRect();
            
            // Touching edges count as overlapping because only strict gaps return false.
            if (Bottom > otherRect.Top ||
                Top < otherRect.Bottom ||
                Left > otherRect.Right ||
                Right < otherRect.Left) { return false; }
            return true;
        }

        /// <summary>
        /// Determines it this rectangle contains all the points in the otherRect.
        /// </summary>
        /// <param name="otherRect">The other rectangle</param>
        /// <returns>true if this contains the otherRect, false otherwise</returns>
        public bool DoesRectCompletelyContain(LORRAVIA2DRect otherRect)
        {
            NormalizeRect();
            otherRect.NormalizeRect();

            // Equal rects contain each other; shared edges are allowed.
            if (Bottom <= otherRect.Bottom &&
                Top >= otherRect.Top &&
                Left <= otherRect.Left &&
                Right >= otherRect.Right) { return true; }
            return false;
        }

        /// <summary>
        /// Sets the rectangle coordinates to all Not-a-Number values.
        /// </summary>
        public void SetNaN()
        {
            set(double.NaN, double.NaN, double.NaN, double.NaN);
        }

        /// <summary>
        /// Checks if Rect is NaN
        /// </summary>
        /// <returns>returns true if any of the rect coordinates are Not-a-Number, false otherwise</returns>
        public bool AnyNaN()
        {
            return Left.IsNaN() || Top.IsNaN() || Right.IsNaN() || Bottom.IsNaN();
        }

        /// <summary>
        /// Determines if any side still holds the infinite start value set by IntializeForExpansion.
        /// </summary>
        /// <returns>true if there is any such infinity value, false otherwise</returns>
        public bool AnyInfinity()
        {
            // Compares against the infinite start values only, so a rect expanded on just one axis
            // still reports true.
            return Right == LORRAVIA2DPoint.MinValue.X ||
                   Left == LORRAVIA2DPoint.MaxValue.X ||
                   Top == LORRAVIA2DPoint.MinValue.Y ||
                   Bottom == LORRAVIA2DPoint.MaxValue.Y;
        }

        /// <summary>
        /// Test if this rectangle does not have NaN or Infinity values.
        /// </summary>
        /// <returns>True if the rect does not have NaN or Infinity values, false otherwise</returns>
        public bool IsValidRect()
        {
            // A rect that never took a point after IntializeForExpansion fails here, as do
            // NaN-filled rects from SetNaN.
            return !AnyNaN() && !AnyInfinity();
        }
    }
}
