/*
 * Builds a one-byte filter mask from filter flags: LORRAVIAPropertyFilter ORs them in, and
 * LORRAVIAPropertyNotFilter clears them from 0xFF.
 */
namespace LORRAVIA
{
    public abstract class LORRAVIAFilter
    {
        public byte filter { get; set; }
    }

    public class LORRAVIAPropertyFilter : LORRAVIAFilter
    {
        public LORRAVIAPropertyFilter(params eRFCPropertyTreeFilters[] filters)
        {
            filter = 0;
            foreach (eRFCPropertyTreeFilters f in filters)
            {
                filter |= (byte)f;
            }
        }
    }

    public class LORRAVIAPropertyNotFilter : LORRAVIAFilter
    {
        public LORRAVIAPropertyNotFilter(params eRFCPropertyTreeFilters[] filters)
        {
            filter = 0xFF;
            foreach (eRFCPropertyTreeFilters f in filters)
            {
                // XOR toggles, so a flag listed twice is set again; flags 0x01 and 0x04 give 0xFA.
                filter ^= (byte)f;
            }
        }

    }

}
