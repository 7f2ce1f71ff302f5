namespace LORRAVIA
{
    /// <summary>
    /// Bit flags that can be combined with | and tested with &amp;; every new member needs its own
    /// unused power of two.
    /// </summary>
    public enum eRFCPropertyTreeFilters
    {
        /// <summary>
        /// No flag is set, so no view is selected.
        /// </summary>
        NONE = 0x0,

        DIALOG = 0x1,                   // used for showing properties in the dialog
        INFOVIEWER = 0x2,               // used for showing properties in the info viewer
        DATATIP = 0x4,                  // used for showing properties in the 3D view data tip when selecting objects in the 3D view
        DEFAULTS = 0x8,                 // used to filter out "defaults"
        MERGED = 0x10,                  // used tp filter out un merged properties
        PROPERTY_TABLE = 0x20,          // used for showing properties in the RFProperty Table
        DISPLAY_ONLY = 0x40             // set by LORRAVIAMergedPropertyTree on nodes that are shown but not merged back
    }
}
