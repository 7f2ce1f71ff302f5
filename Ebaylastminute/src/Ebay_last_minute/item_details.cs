using System;

namespace Ebay_last_minute
{
    /// <summary>
    /// What the main menu keeps of a watched item between runs: whether a last-minute bid was armed, with which maximum,
    /// and the item's parsed names.
    /// </summary>
    [Serializable]
    public class item_details
    {
        public bool blm;
        public string item_id;
        public string item_name;
        public string sellers_name;
        public double maxamount;
    }
}
