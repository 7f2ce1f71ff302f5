using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using LORRAVIA;

namespace DorraRa
{

    /// <summary>
    /// Abstract class to handle all the implied Observable events and such
    /// </summary>
    public abstract class DataGridDisplayProperty : INotifyPropertyChanged, ILockableDisplay
    {
        /// <summary>
        /// The source LORRAVIA Property
        /// </summary>
        public IRFCProperty PropertyClass { get; }
        /// <summary>
        /// The display name of the property
        /// </summary>
        public string PropertyName { get; }
        /// <summary>
        /// Passed down to the View determine whether the widget is editable by the user. Should always be set in sub classes
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// A reference to the source property that provides access to the source settings class as well as LORRAVIA and other ILockableParameters
        /// </summary>
        protected PropertyInfo _property;

        /// <summary>
        /// A handle on the type produced by this method to regenerate any dependent targets if certain values are chagned (e.g. QHasse when changing the Qh calc option
        /// </summary>
        protected Action _regenerateAction;

        /// <summary>
        /// Should we skip the post processing actions assoc. with this property (e.g. Disk Roughness Graphs when setting the Disk Roughness property)
        /// </summary>
        protected bool _suppressPostProcessActions;

        //-----------------------------------------------------------------------
        protected DataGridDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction, bool isReadOnly = false)
        {
            PropertyClass = lorraviaProperty;
            PropertyName = name;
            _property = pi;
            _regenerateAction = regenerationAction;
            IsReadOnly = isReadOnly;

            // Provide handles on the necessities to lock or unlock a display control based on its LORRAVIA property's certain child conditions
            // Two checks - one to ensure the browser's displayparam represents an actual LORRAVIA Propertyinfo instance, and that that instance is a locking parameter
            if (lorraviaProperty is ILockableProperty && pi != null)
            {
                // Keyed by the reflected property name, so the locker's state is looked up per
                // setting rather than per object.
                DisplayLocker = new DisplayLock(pi.Name, (lorraviaProperty as ILockableProperty).Locker);
            }
            // Simple case dummy display - don't ever unlock
            else
            {
                // Headers pass a null PropertyInfo and land here with a lock that is never tied to
                // any source property.
                DisplayLocker = new DisplayLock("", new PropertyLocker());
            }
        }

        /// <summary>
        /// Whether the property or its dependents might need to regenerate themselves after a change has occurred
        /// </summary>
        protected void CommonPostProcessValueChanged()
        {
            // Check to see if this particular setting has the potential to perform a small regerneration of this section or achromat data object
            if (_property.GetCustomAttributes<ResettingPropertyAttribute>().Any())
            {
                // Pass along to the response action to regenerate the underlying data stores
                _regenerateAction();
            }
        }

        //-----------------------------------------------------------------------
        public event PropertyChangedEventHandler PropertyChanged;

        //-----------------------------------------------------------------------
        protected void OnPropertyChanged(string propertyName = null)
        {
            // A null name raises a change for all properties of this wrapper.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //-----------------------------------------------------------------------
        public abstract string GetString();

        //-----------------------------------------------------------------------
        public abstract void SetString(string newValue);

        /// <summary>
        /// Always assigned in the base constructor, so subclasses can read it without a null check.
        /// </summary>
        public DisplayLock DisplayLocker { get; set; }
    }

    /// <summary>
    /// Integer typed display widget based on a LORRAVIA property, applies range validation, too
    /// </summary>
    public class DataGridIntDisplayProperty : DataGridDisplayProperty
    {
        // Divert the calls out to the LORRAVIA Property set/get of the type provisioned to this class instance, encapsulate it in an int
        public int IntValue
        {
            // Unboxing throws if the source property is null or not an int.
            get => (int)_property.GetValue(base.PropertyClass);
            set
            {
                // The setter does no range check; only SetString validates against RangeString.
                _property.SetValue(base.PropertyClass, value);

                CommonPostProcessValueChanged();
            }
        }

        // Separate string connects the validation rule for the int value
        public string RangeString { get; }

        //-----------------------------------------------------------------------
        public DataGridIntDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction, string range) : base(lorraviaProperty, name, pi, regenerationAction)
        {
            RangeString = range;
        }

        //-----------------------------------------------------------------------
        public override string GetString()
        {
            return String.Format("{0:d}", IntValue);
        }

        //-----------------------------------------------------------------------
        public override void SetString(string newValue)
        {
            // Setting from string to the typed property for easier back-end conversion
            if (Int32.TryParse(newValue, out int newIntValue))
            {
                // Confirm the validity of the value through the LORRAVIA validation rule
                var intRangedValidationRule = new IntRangedValidationRule(RangeString, PropertyClass);
                // Validates the raw text rather than the parsed int, so the rule sees exactly what
                // the user typed.
                var validationResult = intRangedValidationRule.Validate(newValue, null);
                // Compared by reference against the shared ValidResult instance; any other result,
                // even a valid one built anew, is rejected silently.
                if (validationResult == System.Windows.Controls.ValidationResult.ValidResult)
                {
                    IntValue = newIntValue;
                }
            }
        }
    }

    /// <summary>
    /// Providing function to set integer data as Y/N
    /// </summary>
    public class DataGridBoolDisplayProperty : DataGridDisplayProperty
    {
        //-----------------------------------------------------------------------
        public bool BoolValue
        {
            get
            {
                // A null or non-bool source reads as false.
                if (_property.GetValue(base.PropertyClass) is bool)
                    return (bool)_property.GetValue(base.PropertyClass);

                return false;
            }
            set
            {
                _property.SetValue(base.PropertyClass, value);

                CommonPostProcessValueChanged();
            }
        }

        //-----------------------------------------------------------------------
        public DataGridBoolDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction)
            : base(lorraviaProperty, name, pi, regenerationAction)
        {
        }

        //-----------------------------------------------------------------------
        public override string GetString()
        {
            // Lower-case text, which SetString accepts back since it ignores case.
            return BoolValue ? "true" : "false";
        }

        //-----------------------------------------------------------------------
        public override void SetString(string newValue)
        {
            // Setting from string to the typed property for easier back-end conversion
            // Allow for text or boolean input at the user interface level
            if (newValue.Equals("true", StringComparison.CurrentCultureIgnoreCase) ||
                newValue.Equals("1"))
                BoolValue = true;
            else if (newValue.Equals("false", StringComparison.CurrentCultureIgnoreCase) ||
                     newValue.Equals("0"))
                BoolValue = false;
        }
    }

    /// <summary>
    /// String-typed display widget based on a LORRAVIA property
    /// </summary>
    public class DataGridStringDisplayProperty : DataGridDisplayProperty
    {
        // Divert the calls out to the LORRAVIA Property set/get
        public string StringValue
        {
            // A null source string stays null here.
            get => (string)_property.GetValue(base.PropertyClass);
            set
            {
                _property.SetValue(base.PropertyClass, value);

                CommonPostProcessValueChanged();
            }
        }

        //-----------------------------------------------------------------------
        public DataGridStringDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction)
            : base(lorraviaProperty, name, pi, regenerationAction)
        {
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

    /// <summary>
    /// Double-typed display widget based on a LORRAVIA property, applies range validation, too
    /// </summary>
    public class DataGridDoubleDisplayProperty : DataGridDisplayProperty
    {
        // Divert the calls out to the LORRAVIA Property set/get
        public double DoubleValue
        {
            get
            {
                // Default value situation
                // Note: this needs to be reconsidered architecturally
                // It's valid for a property to be null but we require this class to supply a double in some cases
                // and to remain NaN in other cases
                var val = _property.GetValue(base.PropertyClass);

                // A null or non-double source reads as NaN, and GetString then shows NaN.
                if (val is double)
                    return (double)val;
                else
                    return double.NaN;
            }
            set
            {
                _property.SetValue(base.PropertyClass, value);

                // Check to see if this particular setting has the potential to perform a small regerneration of this section or achromat data object
                CommonPostProcessValueChanged();
            }
        }

        // Separate string connects the validation rule for the double value
        public string RangeString { get; }

        //-----------------------------------------------------------------------
        public DataGridDoubleDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction, string propertyRangeString, bool _isReadOnly = false) : base(lorraviaProperty, name, pi, regenerationAction, _isReadOnly)
        {
            // The subscription below is never removed, so the source keeps this wrapper alive for
            // as long as the source lives.
            RangeString = propertyRangeString;

            // Force the event to pop correctly for any underlying property setter change (e.g. (inner diameter > outer diameter) limit check for Blade diameters)
            if (lorraviaProperty is INotifyPropertyChanged)
            {
                (lorraviaProperty as INotifyPropertyChanged).PropertyChanged += (o, e) =>
                {
                    // Relays only changes to this wrapper's own property, e.g. when the source
                    // setter clamps a value to fit a limit check.
                    if (e.PropertyName == pi.Name)
                        OnPropertyChanged("DoubleValue");
                };
            }
        }

        //-----------------------------------------------------------------------
        public override string GetString()
        {
            // g6 keeps six significant digits, e.g. 3.14159265 shows as 3.14159 and 1234567 as
            // 1.23457E+06.
            return String.Format("{0:g6}", DoubleValue);
        }

        //-----------------------------------------------------------------------
        public override void SetString(string newValue)
        {
            // Setting from string to the typed property for easier back-end conversion
            if (Double.TryParse(newValue, out double newDoubleValue))
            {
                // Confirm the validity of the value through the LORRAVIA validation rule
                var doubleRangedValidationRule = new DoubleRangedValidationRule(RangeString, PropertyClass);
                // The same text that parsed must also pass the range rule, otherwise the input is
                // dropped without feedback.
                var validationResult = doubleRangedValidationRule.Validate(newValue, null);
                if (validationResult == System.Windows.Controls.ValidationResult.ValidResult)
                {
                    DoubleValue = newDoubleValue;
                }
            }
        }
    }

    /// <summary>
    /// A Double display with Textbox control and an open-dialog command button
    /// Special use for Material Selection launching
    /// </summary>
    public class DataGridDoubleWithCommandDisplayProperty : DataGridDoubleDisplayProperty
    {
        /// <summary>
        /// Text written on the button
        /// </summary>
        public string TestText { get; set; }

        /// <summary>
        /// Command context behind the button launched
        /// </summary>
        public ICommand ButtonCommand { get; set; }

        /// <summary>
        /// Never assigned by this class.
        /// </summary>
        public PropertyInfo PropertyInfo { get; set; }

        //-----------------------------------------------------------------------
        public DataGridDoubleWithCommandDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, PropertyInfo pi2, Action regenerationAction, string propertyRangeString, bool _isReadOnly = false)
            : base(lorraviaProperty, name, pi, regenerationAction, propertyRangeString, _isReadOnly)
        {
            // Since this object does not have "set" functionality, we use the get value of the second info
            // Will refactor if this assumption changes
            var obj = pi2.GetValue(base.PropertyClass);
            // The second property gives either button text or a command, never both; any other
            // type leaves both unset.
            if (obj is string)
            {
                TestText = (string)obj;
            }
            else if (obj is ICommand)
            {
                ButtonCommand = (ICommand)obj;
            }
        }
    }

    /// <summary>
    /// Provides an Enumeration list of the subtypes with it's associated command context
    /// </summary>
    public class DataGridEnumComboDisplayProperty : DataGridDisplayProperty
    {
        public string StringValue
        {
            get
            {
                // A null or non-enum source shows as an empty string.
                if (_property.GetValue(base.PropertyClass) is Enum)
                {
                    return EnumViewConverter.GetEnumDescription((Enum)_property.GetValue(base.PropertyClass));
                }

                return "";
            }
            set
            {
                Enum parsedValue = EnumViewConverter.GetEnumValue(ComboEnumType, value);
                if (parsedValue != null)
                {
                    // Stores the enum object itself, so the source property must be of
                    // ComboEnumType.
                    _property.SetValue(base.PropertyClass, parsedValue);
                    CommonPostProcessValueChanged();
                }
            }
        }

        private Type ComboEnumType { get; }
        public Array ItemProvider { get; }

        //-----------------------------------------------------------------------
        public DataGridEnumComboDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum) : base(lorraviaProperty, name, pi, regenerationAction)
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

    //---------------------------------------------------------------------------------------
    public class DataGridBoolComboDisplayProperty : DataGridDisplayProperty
    {
        //-----------------------------------------------------------------------
        public string StringValue
        {
            get
            {
                if (_property.GetValue(base.PropertyClass) is bool)
                {
                    // The converter maps the bool through Enum.ToObject to enumType, so false is
                    // the member with value 0 and true the one with value 1.
                    return (string)BoolComboEnumStringConverter.Convert(_property.GetValue(base.PropertyClass), enumType);
                }
                else
                {
                    // A null or non-bool source shows as an empty string.
                    return "";
                }
            }
            set
            {
                // Could go directly to BoolValue here but this seems a bit more resistant to future changes in builds of option sets
                object boolean = BoolComboEnumStringConverter.ConvertBack(value, enumType);
                // Null means the text matched no field, and the source is then left unchanged.
                if (boolean != null)
                {
                    _property.SetValue(base.PropertyClass, (bool)boolean);
                    CommonPostProcessValueChanged();
                }
            }
        }

        /// <summary>
        /// The enum type for which to apply the generic BoolComboEnumStringConverter as a combobox to present to the user. 
        /// Due to this generic assigner we can only have two options per type
        /// </summary>
        private Type enumType;
        /// <summary>
        /// Display texts of enumType offered by the combo box.
        /// </summary>
        public Array ItemProvider { get; }

        //-----------------------------------------------------------------------
        public DataGridBoolComboDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum) : base(lorraviaProperty, name, pi, regenerationAction, false)
        {
            //Set the enum type
            enumType = comboEnum;

            //Provide the enum strings back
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

    //---------------------------------------------------------------------------------------
    public class DataGridListComboDisplayProperty : DataGridDisplayProperty
    {
        public object SelectedValue
        {
            // If the assignment property name was not found, reads give null and writes are
            // ignored.
            get => propToAssignTo?.GetValue(base.PropertyClass);
            set
            {
                propToAssignTo?.SetValue(base.PropertyClass, value);
                // Regeneration runs even when the assignment property was not found and nothing
                // was set.
                CommonPostProcessValueChanged();
            }
        }

        // The internal value of the property - readonly, ever
        private PropertyInfo propToAssignTo { get; }

        // The property from the list type selected to display the item, if any
        public string PropToDisplayString { get; set; }
        private PropertyInfo propToDisplay { get; }

        // The property from the list type to select the internal value of this property, if any
        public string PropToAssignFromString { get; set; }
        private PropertyInfo propToAssignFrom { get; }

        /// <summary>
        /// Built from the list value as read at construction; later changes to that property are
        /// not picked up.
        /// </summary>
        public CollectionView ItemProvider { get; }
        public bool IsComboEnabled
        {
            // Disables the combo box when the list is empty.
            get => ItemProvider?.Count > 0;
        }

        /// <summary>
        /// List Display Property widget object
        /// </summary>
        /// <param name="lorraviaProperty">The containing property from which to pull</param>
        /// <param name="pi">The property value of the containing list to be displayed in the combobox</param>
        /// <param name="propertyToDisplay">The property name to be displayed in the combobox</param>
        /// <param name="listObjectType">The underlying Item type of the combobox</param>
        /// <param name="propertyToAssignFrom">If not empty, will set the bound value to the property in the item that the user selects from</param>
        public DataGridListComboDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction,
            string propToAssignTo, string propertyToDisplay, Type listObjectType, string propertyToAssignFrom) : base(lorraviaProperty, name, pi, regenerationAction)
        {
            // The display property
            PropToDisplayString = propertyToDisplay;
            // GetProperty returns null for an unknown name, and GetString and SetString then throw
            // on use.
            propToDisplay = listObjectType.GetProperty(propertyToDisplay);

            // The assignment property
            this.propToAssignTo = lorraviaProperty.GetType().GetProperty(propToAssignTo);

            // The alternative assignment property, if any
            PropToAssignFromString = propertyToAssignFrom;
            // An empty name matches no property and gives null; the string checks in GetString and
            // SetString rely on this.
            propToAssignFrom = listObjectType.GetProperty(propertyToAssignFrom);

            // Pull the list and if it's non-empty then use it
            foreach (var item in (System.Collections.IEnumerable)pi.GetValue(lorraviaProperty))
            {
                // Ensure we're not mis-setting the list type
                if (!item.GetType().IsSubclassOf(listObjectType) && item.GetType() != listObjectType)
                {
                    // Stopping at the first item of another type only ends the loop; the list is
                    // still used below.
                    break;
                }
            }

            // Reads the list property a second time; a null list makes this and the loop above
            // throw.
            ItemProvider = new CollectionView(((System.Collections.IEnumerable)pi.GetValue(lorraviaProperty)));
        }

        public override string GetString()
        {
            // Empty means the selected value is the item itself; otherwise it is a key read from
            // the item.
            if (PropToAssignFromString == String.Empty)
            {
                return propToDisplay.GetValue(SelectedValue)?.ToString();
            }
            else
            {
                // Keys are compared as text, the form SetString stores, so a boxed or separately
                // built key still matches.
                var foundObject = ItemProvider.SourceCollection.OfType<object>().FirstOrDefault(x => propToAssignFrom.GetValue(x)?.ToString() == SelectedValue?.ToString());
                return propToDisplay.GetValue(foundObject)?.ToString();
            }
        }

        /// <summary>
        /// Matches items by display text, so with duplicate texts the first item wins.
        /// </summary>
        public override void SetString(string newValue)
        {
            // An item whose display property is null throws on ToString.
            var foundObject = ItemProvider.SourceCollection.OfType<object>().FirstOrDefault(x => (propToDisplay.GetValue(x).ToString() == newValue));
            if (foundObject != null)
            {
                // Without an assign-from property the whole item is stored; otherwise its key is
                // stored as a string.
                if (PropToAssignFromString == String.Empty)
                {
                    SelectedValue = foundObject;
                }
                else
                {
                    SelectedValue = propToAssignFrom.GetValue(foundObject).ToString();
                }
            }
        }
    }

    //---------------------------------------------------------------------------------------
    /// <summary>
    /// Displays a header object from which to break up sub-sections inside stacks of this property type
    /// </summary>
    public class DataGridHeaderDisplayProperty : DataGridDisplayProperty
    {
        //-----------------------------------------------------------------------
        public DataGridHeaderDisplayProperty(IRFCProperty lorraviaProperty, string name)
            : base(lorraviaProperty, name, null, null)
        {
        }

        //-----------------------------------------------------------------------
        public override string GetString()
        {
            // Dummy value. 
            return "";
        }

        //-----------------------------------------------------------------------
        public override void SetString(string newValue)
        {
            // Dummy value
        }
    }


    /// <summary>
    /// Displays a simple text header as a launch button (equal in width to other textboxes and comboboxes per style conventions)
    /// </summary>
    public class DataGridLinkDisplayProperty : DataGridDisplayProperty
    {
        /// <summary>
        /// Never read; the getter and setter go straight through to the source property.
        /// </summary>
        private ICommand _launchDialog;

        public ICommand LaunchDialog
        {
            get
            {
                // A null or non-command value gives null, which leaves the link button without a
                // command.
                var obj = _property.GetValue(base.PropertyClass);
                if (obj is ICommand)
                {
                    return (ICommand)obj;
                }
                return null;
            }
            set
            {
                _property.SetValue(base.PropertyClass, value);
                CommonPostProcessValueChanged();
            }
        }

        //-----------------------------------------------------------------------
        public DataGridLinkDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction) : base(lorraviaProperty, name, pi, regenerationAction)
        {
        }

        //-----------------------------------------------------------------------
        public override string GetString()
        {
            return "";
        }

        //-----------------------------------------------------------------------
        public override void SetString(string newValue)
        {
        }
    }

    /// <summary>
    /// Provides a coordinate value property based on the System Windows point3d (which obfuscates and takes the place of LORRAVIAPoint3d)
    /// </summary>
    public class DataGridCoordinateDisplayProperty : DataGridDisplayProperty
    {
        public Point3D CoordinateValue
        {
            // Unboxing throws if the source property is not a Point3D.
            get => (Point3D)_property.GetValue(base.PropertyClass);
            set
            {
                _property.SetValue(base.PropertyClass, value);

                CommonPostProcessValueChanged();
            }
        }

        /// <summary>
        /// Always false while CoordinateValue casts to Point3D, since a Vector3D source would
        /// already fail there.
        /// </summary>
        public bool IsCoordinateVector
        {
            get { return _property.PropertyType == typeof(Vector3D); }
        }

        public DataGridCoordinateDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction)
            : base(lorraviaProperty, name, pi, regenerationAction)
        {
        }

        public override string GetString()
        {
            var val = CoordinateValue;
            // Writes the (x,y,z) layout SetString expects, e.g. (1,2.5,-3).
            return String.Format("({0:g6},{1:g6},{2:g6})", val.X, val.Y, val.Z);
        }

        public override void SetString(string newValue)
        {
            // Commas come from the first and last positions, so text with more than two commas
            // puts the extra comma inside y and fails to parse.
            int iOpenParm = newValue.IndexOf('(');
            int iFirstComma = newValue.IndexOf(',');
            int iSecondComma = newValue.LastIndexOf(',');
            int iCloseParm = newValue.LastIndexOf(')');

            // Ignore text that does not have the (x,y,z) layout
            if (iOpenParm >= iFirstComma || iSecondComma <= iFirstComma || iCloseParm <= iSecondComma)
                return;
            
            // Setting from string to the typed property for easier back-end conversion
            if ((Double.TryParse(newValue.Substring(iOpenParm + 1, iFirstComma - iOpenParm - 1), out double newDoubleValueX)) && 
                (Double.TryParse(newValue.Substring(iFirstComma + 1, iSecondComma - iFirstComma - 1), out double newDoubleValueY)) &&
                (Double.TryParse(newValue.Substring(iSecondComma + 1, iCloseParm - iSecondComma - 1), out double newDoubleValueZ)))
            {
                // All three parts must parse, or nothing is written.
                CoordinateValue = new Point3D(newDoubleValueX, newDoubleValueY, newDoubleValueZ);
            }
        }
    }

    /// <summary>
    /// Vector coordinate data entry based on the System.Windows.Media Vector3D structure
    /// </summary>
    public class DataGridVectorDisplayProperty : DataGridDisplayProperty
    {
        public Vector3D CoordinateValue
        {
            get => (Vector3D)_property.GetValue(base.PropertyClass);
            set
            {
                _property.SetValue(base.PropertyClass, value);

                CommonPostProcessValueChanged();
            }
        }

        public bool IsCoordinateVector
        {
            // Always true when CoordinateValue can be read, because the getter casts to Vector3D.
            get { return _property.PropertyType == typeof(Vector3D); }
        }

        public DataGridVectorDisplayProperty(IRFCProperty lorraviaProperty, string name, PropertyInfo pi, Action regenerationAction)
            : base(lorraviaProperty, name, pi, regenerationAction)
        {
        }

        public override string GetString()
        {
            var val = CoordinateValue;
            return String.Format("({0:g6},{1:g6},{2:g6})", val.X, val.Y, val.Z);
        }

        public override void SetString(string newValue)
        {
            // Same (x,y,z) parsing as the point form; text without that layout is ignored.
            var iOpenParm = newValue.IndexOf('(');
            var iFirstComma = newValue.IndexOf(',');
            var iSecondComma = newValue.LastIndexOf(',');
            var iCloseParm = newValue.LastIndexOf(')');

            // Ignore text that does not have the (x,y,z) layout
            if (iOpenParm >= iFirstComma || iSecondComma <= iFirstComma || iCloseParm <= iSecondComma)
                return;

            // Setting from string to the typed property for easier back-end conversion
            if ((Double.TryParse(newValue.Substring(iOpenParm + 1, iFirstComma - iOpenParm - 1), out double newDoubleValueX)) &&
                (Double.TryParse(newValue.Substring(iFirstComma + 1, iSecondComma - iFirstComma - 1), out double newDoubleValueY)) &&
                (Double.TryParse(newValue.Substring(iSecondComma + 1, iCloseParm - iSecondComma - 1), out double newDoubleValueZ)))
            {
                // Written only after all three components parse.
                CoordinateValue = new Vector3D(newDoubleValueX, newDoubleValueY, newDoubleValueZ);
            }
        }
    }
}
