/*
 * Validates text box input by mode and wires that check into the box's Text binding. On its first
 * Loaded, ValidatedTextBox rebuilds an existing Text binding as a copy with g6 number formatting
 * and a DefaultRule for the current ValidationMode; CreateBindingForControl builds the same kind
 * of binding for code that sets one up itself and stops the Loaded rebuild. DefaultRule parses the
 * text according to its mode and returns the mode's Description as the error. Assigning
 * ValidationMode in code swaps the rule on the live binding, and gaining keyboard focus selects
 * all text.
 */
using DorraRa;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace DorraRa
{
    /// <summary>
    /// The mode is fixed when the rule is made, so a changed mode needs a new rule, as the
    /// ValidationMode setter does.
    /// </summary>
    public class DefaultRule : ValidationRule
    {
        private TextBoxValidationMode validation_mode;

        public DefaultRule(TextBoxValidationMode mode_)
        {
            this.validation_mode = mode_;
        }

        public String Name { get; set; }

        public override ValidationResult Validate(object value,
            System.Globalization.CultureInfo cultureInfo)
        {
            string error_string = LORRAVIA.EnumViewConverter.GetEnumDescription(this.validation_mode);
            bool valid_input = true;

            // Non-string values become null; TryParse fails on null, so numeric modes and
            // Non_Empty reject them while No_Validation accepts.
            string str_value = value as string;
            double double_value = 0;
            int int_value = 0;

            // Each TextBoxValidationMode member has a case; a value outside the enum matches none
            // and passes because valid_input starts true.
            switch (validation_mode)
            {
                case TextBoxValidationMode.Non_Empty:
                    valid_input = !string.IsNullOrWhiteSpace(str_value);
                    break;
                case TextBoxValidationMode.Numeric:
                    // This overload parses with the thread's current culture, not the cultureInfo
                    // argument, so the decimal separator follows the user's settings.
                    valid_input = double.TryParse(str_value, out double_value);

                    break;
                case TextBoxValidationMode.Positive:

                    valid_input = double.TryParse(str_value, out double_value);

                    if (valid_input)
                    {
                        // Zero fails, so "0" is rejected while "0.001" passes.
                        if (double_value <= 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.NonNegative:
                    valid_input = double.TryParse(str_value, out double_value);
                    if (valid_input)
                    {
                        if (double_value < 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.Negative:
                    valid_input = double.TryParse(str_value, out double_value);

                    if (valid_input)
                    {
                        // Zero fails here too: "-0.5" passes, "0" does not.
                        if (double_value >= 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.NonPositive:
                    valid_input = double.TryParse(str_value, out double_value);
                    if (valid_input)
                    {
                        if (double_value > 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.Integer:
                    // int.TryParse rejects a fraction and anything outside Int32, so "3.0" and
                    // "2147483648" both fail.
                    valid_input = int.TryParse(str_value, out int_value);

                    break;
                case TextBoxValidationMode.Positive_Integer:
                    valid_input = int.TryParse(str_value, out int_value);

                    if (valid_input)
                    {
                        if (int_value <= 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.NonNegative_Integer:
                    valid_input = int.TryParse(str_value, out int_value);
                    if (valid_input)
                    {
                        if (int_value < 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.Negative_Integer:
                    valid_input = int.TryParse(str_value, out int_value);

                    if (valid_input)
                    {
                        if (int_value >= 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.NonPositive_Integer:
                    valid_input = int.TryParse(str_value, out int_value);
                    if (valid_input)
                    {
                        if (int_value > 0)
                        {
                            valid_input = false;
                        }
                    }

                    break;
                case TextBoxValidationMode.AlphaNumeric:
                    // Empty text passes, as All is true for no characters; spaces, signs and
                    // decimal points fail.
                    valid_input = str_value.All(char.IsLetterOrDigit);
                    break;
                case TextBoxValidationMode.No_Validation:
                    valid_input = true;
                    break;
            }



            if (!valid_input)
            {
                error_string = LORRAVIA.EnumViewConverter.GetEnumDescription(this.validation_mode);
                // The message is the Description text as written, e.g. " Input must be an integer"
                // with its leading space.
                return new ValidationResult(false, error_string);
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}

namespace DorraRa
{
    public class ValidatedTextBox : TextBox, IBindingSettingControl
    {
        /// <summary>
        /// Defaults to Numeric, so a box with no mode set accepts only text that parses as a
        /// double.
        /// </summary>
        public static readonly DependencyProperty ValidationModeProperty =
          DependencyProperty.Register("ValidationMode", typeof(TextBoxValidationMode), typeof(ValidatedTextBox), new FrameworkPropertyMetadata(TextBoxValidationMode.Numeric));

        public TextBoxValidationMode ValidationMode
        {
            get
            {
                return ((TextBoxValidationMode)GetValue(ValidationModeProperty));
            }
            set
            {
                // XAML and bindings set the dependency property through SetValue without calling
                // this setter, so the rule swap below only happens for assignments made in code.
                SetValue(ValidationModeProperty, value);

                var _expr = BindingOperations.GetBinding(this, TextBox.TextProperty);

                if (_expr != null)
                {
                    // Clearing drops every rule on the binding, including the DefaultRule, and a
                    // rule for the new mode is added back.
                    _expr.ValidationRules.Clear();
                    _expr.ValidationRules.Insert(0, new DefaultRule(value));
                }

            }
        }

        private Style style_;
        /// <summary>
        /// Loads the dictionary from the relative component URI on first read and caches the
        /// RFCValidatedTextBox entry; if that lookup yields null, the next read loads the
        /// dictionary again. This is a separate property from FrameworkElement.Style.
        /// </summary>
        public Style Style_
        {
            get
            {

                if (this.style_ == null)
                {
                    this.rd_ = new ResourceDictionary();
                    Uri ui = new Uri("/RFCApplication;component/view/controlsstyling.xaml", UriKind.Relative);
                    this.rd_.Source = ui;

                    this.style_ = this.rd_["RFCValidatedTextBox"] as Style;

                }
                return this.style_;
            }
            set
            {
                this.style_ = value;
            }
        }

        /// <summary>
        /// Once true, Loaded returns at once; Loaded and CreateBindingForControl set it, so a Text
        /// binding is rebuilt at most once and one made by CreateBindingForControl is left as is.
        /// </summary>
        protected bool _bindingCreated = false;

        private ResourceDictionary rd_;
        private BindingExpression expression_;
        private BindingExpression expression
        {
            get { return expression_; }
            set
            {
                expression_ = value;
            }
        }

        public ValidatedTextBox()
        {
            this.expression = this.GetBindingExpression(TextBox.TextProperty);
            Loaded += new RoutedEventHandler(ValidatedTextBox_Loaded);
            GotKeyboardFocus += new KeyboardFocusChangedEventHandler(ValidatedTextBox_Focused);
        }

        private void ValidatedTextBox_Loaded(object sender, EventArgs args)
        {
            // Loaded can fire again when the box is reloaded into the tree; the flag keeps later
            // loads from wrapping the binding a second time.
            if (_bindingCreated)
            {
                return;
            }
            // Set before the null check, so a box that has no Text binding at its first load is
            // not looked at again later.
            _bindingCreated = true;
            var _expr = BindingOperations.GetBinding(this, TextBox.TextProperty);
            if (_expr == null)
            {
                return;
            }

            // Only the settings copied below carry over; the authored StringFormat is replaced and
            // other settings or rules on the original binding are dropped.
            var newExpr = new Binding(_expr.Path.Path);
            // g6 keeps six significant digits: 3.14159265 shows as 3.14159 and 1234567 as
            // 1.23457E+06.
            newExpr.StringFormat = "{0:g6}";
            // A binding may name only one source, so one is copied in the order RelativeSource,
            // Source, ElementName; with none, the new binding uses the DataContext.
            if (_expr.RelativeSource != null)
            {
                newExpr.RelativeSource = _expr.RelativeSource;
            }
            else if (_expr.Source != null)
            {
                newExpr.Source = _expr.Source;
            }
            else if (_expr.ElementName != null)
            {
                newExpr.ElementName = _expr.ElementName;
            }
            newExpr.ConverterCulture = _expr.ConverterCulture;
            newExpr.ConverterParameter = _expr.ConverterParameter;
            newExpr.Converter = _expr.Converter;
            newExpr.Mode = _expr.Mode;
            newExpr.IsAsync = _expr.IsAsync;
            newExpr.UpdateSourceTrigger = _expr.UpdateSourceTrigger;

            SetBinding(TextBox.TextProperty, newExpr);
            // The rule holds the mode current at this load; a later code assignment to
            // ValidationMode replaces it through the setter.
            newExpr.ValidationRules.Insert(0, new DefaultRule(this.ValidationMode));

        }

        private void ValidatedTextBox_Focused(object sender, EventArgs e)
        {
            // Selecting all text on focus lets typing replace the whole value.
            this.SelectAll();
        }

        /// <summary>
        /// Builds but does not apply the binding; the caller passes it to SetBinding. Path must not
        /// be null, as its Path string is read.
        /// </summary>
        public Binding CreateBindingForControl(PropertyPath Path, IValueConverter Converter,
            CultureInfo ConverterCulture, Object ConverterParameter, string ELementName, RelativeSource RelativeSource,
            Object Source, bool ValidatesOnDataErrors, bool ValidatesOnExceptions, String StringFormat,
            BindingMode Mode, UpdateSourceTrigger UpdateSourceTrigger, bool IsAsync)
        {
            // Set first so that, if the box has not loaded yet, its Loaded handler will not
            // rebuild the binding the caller applies.
            _bindingCreated = true;
            Binding binding_ = new Binding(Path.Path);
            binding_.StringFormat = "{0:g6}";
            if (RelativeSource != null)
            {
                binding_.RelativeSource = RelativeSource;
            }
            else if (Source != null)
            {
                binding_.Source = Source;
            }
            else if (ELementName != null)
            {
                binding_.ElementName = ELementName;
            }
            binding_.ConverterCulture = ConverterCulture;
            binding_.ConverterParameter = ConverterParameter;
            binding_.Converter = Converter;
            binding_.Mode = Mode;
            binding_.UpdateSourceTrigger = UpdateSourceTrigger;
            binding_.IsAsync = IsAsync;

            binding_.ValidationRules.Insert(0, new DefaultRule(this.ValidationMode));
            return binding_;
        }


    }
}
