using System;

namespace LORRAVIA
{
    /// <summary>
    /// An attribute for GUI properties so that they can specify which section they belong to
    /// </summary>
    public class GroupedComboSectionAttribute : Attribute
    {
        /// <summary>
        /// The section heading that the decorated GUI property is placed under.
        /// </summary>
        public string header { get; private set; }
        public GroupedComboSectionAttribute(string header)
        {
            this.header = header;
        }
    }
}
