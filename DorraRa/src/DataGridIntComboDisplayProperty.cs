/*
 * Shows an int-backed LORRAVIA property as a combo of enum choices: reading maps the stored int to
 * its enum member's description, and writing parses a chosen description back into the enum and
 * stores its integer value. GetString and SetString both go through StringValue, and each accepted
 * write runs the shared regeneration check.
 */
using System.Windows.Controls;
using LORRAVIA;
using System;

namespace DorraRa
{
    //---------------------------------------------------------------------------------------
    public class DataGridIntComboDisplayProperty : DataGridDisplayProperty
    {
        public string StringValue
        {
            get
            {
                
                // Anything but a boxed int, null included, is shown as an empty string.
                if (_property.GetValue(base.PropertyClass) is int)
                {
                    return EnumViewConverter.GetEnumDescription((Enum)Enum.ToObject(ComboEnumType, (int)_property.GetValue(base.PropertyClass)));
                }
                else
                {
                    return "";
                }
                
            }
            set
            {
                Enum parsedValue = EnumViewConverter.GetEnumValue(ComboEnumType, value);
                // A text that parses to no member leaves the property unchanged and skips
                // regeneration.
                if (parsedValue != null)
                {
                    // The property holds an int, so a member with value 2 is written as 2.
                    int enumInt = Convert.ToInt32(parsedValue);
                    _property.SetValue(base.PropertyClass, enumInt);
                    CommonPostProcessValueChanged();
                }
            }
        }

        private Type ComboEnumType { get; }
        public Array ItemProvider { get; }

        //-----------------------------------------------------------------------
        public DataGridIntComboDisplayProperty(IRFCProperty lorraviaProperty, string name, System.Reflection.PropertyInfo pi, Action regenerationAction, Type comboEnum) : base(lorraviaProperty, name, pi, regenerationAction)
        {
            ComboEnumType = comboEnum;
            ItemProvider = EnumViewConverter.GetDisplayValues(comboEnum);
        }

        //-----------------------------------------------------------------------
        public override string GetString()
        {
            return StringValue;
        }

        //-----------------------------------------------------------------------
        public override void SetString(string newValue)
        {
            StringValue = newValue;
        }
    }
}
