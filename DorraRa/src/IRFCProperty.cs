/*
 * Declares a tree-building, unit-reporting property contract and bit-flag tree filters whose
 * values can be combined.
 */
namespace DorraRa
{
    public interface IRFCProperty
    {
        RFCPropertyTree buildTree();
        Units PropertyUnits { get; }
    }

    public enum eRFCPropertyTreeFilters
    {
        NONE = 0,
        DIALOG = 1,
        INFOVIEWER = 2,
        DATATIP = 4,
        eEditable = 8,
        ePropTreeSimple = 16
    }
}
