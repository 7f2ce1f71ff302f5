/*
 * Defines a description attribute that also carries a separate file label string, so an enum
 * member can have both a display name and a saved-file token.
 */
using System;
using System.Linq;

namespace ReportFlowCreator
{
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionWithFileLabelAttribute : System.ComponentModel.DescriptionAttribute
    {
        public DescriptionWithFileLabelAttribute(string description, string label)
            : base(description)
        {
            FileLabel = label;
        }

        public string FileLabel { get; private set; }
    }
}
