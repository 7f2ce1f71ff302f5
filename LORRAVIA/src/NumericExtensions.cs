/*
 * Static helpers for angle conversion, tolerant double comparison and bit scans over a 32-bit
 * uint. Others read and write 32- and 64-bit integers in a byte array in either byte order. The
 * bit scans all go through GetBit and PlatformWordSize.
 */
using System;

namespace LORRAVIA
{
    public static class NumericExtensions
    {
        /// <summary>
        /// sizeof(int) is always 4 in C#, so this is 32, the width of uint.
        /// </summary>
        const int PlatformWordSize = sizeof(int) * 8; // assuming 8 bits

        public static double ToRadians(this double angleInDegrees) { return Math.PI / 180.0 * angleInDegrees; }
        public static double ToDegrees(this double angleInRadians) { return 180.0 / Math.PI * angleInRadians; }
        public static bool IsNaN(this double value) { return double.IsNaN(value); }

        /// <summary>
        /// The test is strict less-than, so a difference equal to epsilon counts as unequal, and
        /// NaN on either side never compares equal.
        /// </summary>
        public static bool IsEqualTo(this double val1, double val2, double epsilon = 2.220446049250313e-16)
        {
            return Math.Abs(val1 - val2) < epsilon;
        }

        /// <summary>
        /// Gives the remainder as a share of d2: (7, 2) gives 1 / 2 = 0.5. The sign follows d1, so
        /// (-7, 2) gives -0.5. A zero d2 throws instead of returning NaN.
        /// </summary>
        public static double RemainderAsFraction(double d1, double d2)
        {
            if (d2 == 0)
            {
                throw new ArithmeticException();
            }
            return d1 % d2 / d2;
        }

        public static uint GetBit(uint buf, int bit)
        {
            // Shift binds tighter than &, so this is (buf >> bit) & 1, giving 0 or 1.
            return buf >> bit & 1U;
        }

        /// <summary>
        /// Clears the bits that are set in mask: 0b1111 with mask 0b0101 gives 0b1010.
        /// </summary>
        public static uint MaskBits(this uint buf, uint mask)
        {
            return buf & ~mask;
        }

        public static bool AnyCommonBit(uint buf1, uint buf2)
        {
            return (buf1 & buf2) != 0;
        }

        /// <summary>
        /// Scans from bit 31 down and stops at the first set bit, so 0x50 gives 6. For 0 the loop
        /// runs out and leaves -1.
        /// </summary>
        public static int HighestSetBit(uint buf)
        {
            int result;
            for (result = PlatformWordSize - 1; result > -1; result--)
            {
                if (GetBit(buf, result) == 1) { break; }
            }
            return result;
        }

        /// <summary>
        /// Scans upward from bit 0, so 0x50 gives 4; 0 gives -1.
        /// </summary>
        public static int LowestSetBit(uint buf)
        {
            int pos;
            for (pos = 0; pos < PlatformWordSize; pos++)
            {
              if (GetBit(buf, pos) == 1) { break; }
            }
            if (pos == PlatformWordSize) { return - 1; }
            return pos;
        }

        /// <summary>
        /// Only bits below maxBits are examined: 0x10 with maxBits 4 gives -1.
        /// </summary>
        public static int LowestSetBit(uint buf, int maxBits)
        {
            int pos;
            for (pos = 0; pos < maxBits; pos++)
            {
                if (GetBit(buf, pos) == 1) { break; }
            }
            if (pos == maxBits) { return -1; }
            return pos;
        }

        /// <summary>
        /// Counts set bits over all 32 positions: 0xF0 gives 4.
        /// </summary>
        public static int NumSetBits(uint buf)
        {
            int result = 0;
            for (int i = PlatformWordSize - 1; i > -1; i--)
            {
                result += (int)GetBit(buf,i);
            }
            return result;
        }

        /// <summary>
        /// Writes four bytes from offset. Little-endian puts the least significant byte first, so
        /// 0x12345678 becomes 78 56 34 12; big-endian reverses that order.
        /// </summary>
        public static void WriteUint(uint num, byte[] buf, int offset, bool littleEndian = true)
        {
            if (littleEndian)
            {
                buf[offset] = (byte)num;
                buf[offset + 1] = (byte)((num >> 8));
                buf[offset + 2] = (byte)((num >> 16));
                buf[offset + 3] = (byte)((num >> 24));
            }
            else
            {
                buf[offset + 3] = (byte)num;
                buf[offset + 2] = (byte)((num >> 8));
                buf[offset + 1] = (byte)((num >> 16));
                buf[offset] = (byte)((num >> 24));
            }
        }

        /// <summary>
        /// Inverse of WriteUint. The bytes are promoted to int, so the top byte shifted by 24 can
        /// make the int negative; the uint cast keeps the same bit pattern.
        /// </summary>
        public static uint ReadUint(byte[] buf, int offset, bool littleEndian = true)
        {
            if (!littleEndian)
            {
                return (uint)(buf[offset + 3] | (buf[offset + 2] << 8) | (buf[offset + 1] << 16) | (buf[offset] << 24));
            }
            return (uint)(buf[offset] | (buf[offset + 1] << 8) | (buf[offset + 2] << 16) | (buf[offset + 3] << 24));
        }

        public static void WriteUlong(ulong num, byte[] buf, int offset, bool littleEndian = true)
        {
            if (littleEndian)
            {
                buf[offset] = (byte)num;
                buf[offset + 1] = (byte)(num >> 8);
                buf[offset + 2] = (byte)(num >> 16);
                buf[offset + 3] = (byte)(num >> 24);
                buf[offset + 4] = (byte)(num >> 32);
                buf[offset + 5] = (byte)(num >> 40);
                buf[offset + 6] = (byte)(num >> 48);
                buf[offset + 7] = (byte)(num >> 56);
            }
            else
            {
                buf[offset + 7] = (byte)num;
                buf[offset + 6] = (byte)(num >> 8);
                buf[offset + 5] = (byte)(num >> 16);
                buf[offset + 4] = (byte)(num >> 24);
                buf[offset + 3] = (byte)(num >> 32);
                buf[offset + 2] = (byte)(num >> 40);
                buf[offset + 1] = (byte)(num >> 48);
                buf[offset] = (byte)(num >> 56);
            }
        }

        /// <summary>
        /// Each byte is widened to ulong before shifting, because an int shift count is taken
        /// modulo 32 and shifts of 32 or more would wrap.
        /// </summary>
        public static ulong ReadUlong(byte[] buf, int offset, bool littleEndian = true)
        {
            if (!littleEndian)
            {
                return (ulong)buf[offset + 7] | (ulong)buf[offset + 6] << 8 | (ulong)buf[offset + 5] << 16 | (ulong)buf[offset + 4] << 24 |
                    (ulong)buf[offset + 3] << 32 | (ulong)buf[offset + 2] << 40 | (ulong)buf[offset + 1] << 48 | (ulong)buf[offset] << 56;
            }
            return (ulong)buf[offset] | (ulong)buf[offset + 1] << 8 | (ulong)buf[offset + 2] << 16 | (ulong)buf[offset + 3] << 24 |
                (ulong)buf[offset + 4] << 32 | (ulong)buf[offset + 5] << 40 | (ulong)buf[offset + 6] << 48 | (ulong)buf[offset + 7] << 56;
        }

        /// <summary>
        /// Smaller value first; equal values come back as given.
        /// </summary>
        public static Tuple<int,int> GetOrderedTupleForPair(int n1,int n2)
        {
            if (n1 > n2)
            {
                return new Tuple<int, int>(n2, n1);
            }
            return new Tuple<int, int>(n1, n2);
        }

        public static int Clip(this int num, int lower, int upper)
        {
            // Bounds given in reverse are swapped by one recursive call: Clip(15, 10, 0) becomes
            // Clip(15, 0, 10) and gives 10.
            if (lower > upper) { return Clip(num, upper, lower); }
            return Math.Max(Math.Min(num, upper), lower);
        }
    }
}
