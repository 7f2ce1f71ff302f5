using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LORRAVIA
{
    // Attribute class to identify properties to be displayed in the property list
    // Attributes are of the form [DisplayProperty( displayString[, unitType])]
    // System.Attribute is an abstract class, so any attribute classes we
    // define need to derive from it

    ///
    /// <summary>
    /// defines a class attribute that converts the class variable in to a display property for the property list view.
    /// Additional attributes convert the property display into spinners (see LORRAVIAPropertySpinner), etc.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayPropertyAttribute : Attribute
    {
        public string displayString { get; }
        public int unitType { get; }
        public string rangeString { get; }
        public string propertyID { get; }

        /// <param name="propertyName">display name of the property</param>
        public DisplayPropertyAttribute(string propertyName = null, [CallerMemberName] string propertyID = null)
            : this(propertyName, "(-inf,inf)", 0, propertyID)
        {
        }

        /// <param name="propertyName">display name of the property</param>
        /// <param name="propertyUnit">unit type of the property</param>
        public DisplayPropertyAttribute(string propertyName, int propertyUnit, [CallerMemberName] string propertyID = null)
            : this(propertyName, null, propertyUnit, propertyID)
        {

        }

        public DisplayPropertyAttribute(string propertyName, string propertyRangeString, int propertyUnit, [CallerMemberName] string propertyID = null)
        {
            this.propertyID = propertyID;
            displayString = (propertyName != null ? propertyName : propertyID);
            unitType = propertyUnit;
            rangeString = propertyRangeString;
        }

        public eProperty_DisplayDigits displayDigits { get; }

        public DisplayPropertyAttribute(string propertyName, string propertyRangeString, eProperty_DisplayDigits digits, [CallerMemberName] string propertyID = null)
            : this(propertyName, propertyRangeString, 0, propertyID)
        {
            displayDigits = digits;
        }

    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ComboPropertyAttribute : Attribute
    {
        public Type comboEnum { get; }

        // Expects an enum to be passed in (use typeof(enum))
        public ComboPropertyAttribute(Type propertyComboEnum)
        {
            comboEnum = propertyComboEnum;
        }

    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListComboPropertyAttribute : Attribute
    {
        /// <summary>
        /// the combo property automatically stores the displayed value in this variable.
        /// This provides a way to manually assign the combo property with the displayed value in parenthesis
        /// </summary>
        public string propToAssignTo { get; }
        /// <summary>
        /// specifies a string containing a single character (single quote included) to indicate that we need to perform prop.ToString() to retrieve str
        /// that is turned into the combo items
        /// </summary>
        public string propToAssignFrom { get; }
        public string propToDisplay { get; }

        public Type listType { get; }

        public ListComboPropertyAttribute(Type listType, string propToDisplay, string propToAssignTo)
        {
            this.propToAssignTo = propToAssignTo;
            // This overload sets propToAssignFrom to empty.
            this.propToAssignFrom = String.Empty;
            this.propToDisplay = propToDisplay;
            this.listType = listType;
        }

        public ListComboPropertyAttribute(Type listType, string propToDisplay, string propToAssignTo, string propToAssignFrom)
        {
            this.propToAssignTo = propToAssignTo;
            this.propToAssignFrom = propToAssignFrom;
            this.propToDisplay = propToDisplay;
            this.listType = listType;
        }

    }

    // Attribute to designate a variable as being dependent upon another (such as a proper resolution when updating sample size)
    // All resetting properties must have [ResettingPropertyAttribute] to specify this
    // Resetting properties are reset to there defaults when the object they are dependendent upon changes
    [AttributeUsage(AttributeTargets.Property)]
    public class ResettingPropertyAttribute : Attribute
    {
        public ResettingPropertyAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SpinnerPropertyAttribute : Attribute
    {
        public SpinnerPropertyAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FontPropertyAttribute : Attribute
    {
        public FontPropertyAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SubDialogPropertyAttribute : Attribute
    {
        public SubDialogPropertyAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SubSectionPropertyAttribute : Attribute
    {
        public enum SectionType { OUTER, INNER }
        public string headerString { get; }
        public SectionType sectionType { get; }

        public SubSectionPropertyAttribute(string sectionHeaderString, SectionType sectionTypeEnum = SectionType.OUTER)
        {
            headerString = sectionHeaderString;
            sectionType = sectionTypeEnum;
        }
    }

}
