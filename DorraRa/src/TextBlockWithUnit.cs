/*
 * Displays a TextBlock's authored text with unit labels filled in from a Units object. On first
 * load the text is kept as a template, the block subscribes to the Units PropertyChanged event,
 * and ObtainUnit rewrites Text through Units.GetStringWithUnit with the %u token and long labels.
 * The text is rebuilt when Unit is replaced or when the Units object reports a Unit_System change,
 * and unloading drops the subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorraRa
{
    public class TextBlockWithUnit : TextBlock
    {
        public TextBlockWithUnit()
        {
            this.Loaded += new RoutedEventHandler(TextBlockWithUnit_Loaded);
            this.Unloaded += new RoutedEventHandler(TextBlockWithUnit_Unloaded);
        }

        /// <summary>
        /// Detaches from the Units object so an unloaded block is not kept alive or updated by it;
        /// Loaded attaches again.
        /// </summary>
        private void TextBlockWithUnit_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Unit != null)
            {
                Unit.PropertyChanged -= OnUnitsPropChanged;
            }
        }

        /// <summary>
        /// Template text, captured once while empty so later loads don't capture already
        /// substituted text; if the authored text is empty it is read again on each load.
        /// </summary>
        string original_text = "";
        void TextBlockWithUnit_Loaded(object sender, EventArgs args)
        {
            if (original_text == "")
            {
                original_text = this.Text;
            }
            if (Unit != null)
            {
                // Removing first keeps a single subscription when Loaded fires more than once.
                Unit.PropertyChanged -= OnUnitsPropChanged;
                Unit.PropertyChanged += OnUnitsPropChanged;
            }
            ObtainUnit();
        }


        public void ObtainUnit()
        {
            if (Unit != null)
            {
                Text = Units.GetStringWithUnit(original_text, TextUnitType, Unit, "%u", Units.LabelLength.LONG);
            }
        }

        /// <summary>
        /// Must be initialised before the UnitProperty metadata reads it. Static fields initialise
        /// in textual order, so it stands above the register call.
        /// </summary>
        private static Units placeholder = new Units();

        /// <summary>
        /// Blocks that never set Unit all share the placeholder; a default value raises no
        /// OnUnitChanged, so such a block first subscribes in Loaded.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(
            "Unit",
            typeof(Units), typeof(TextBlockWithUnit),
            new FrameworkPropertyMetadata(placeholder, OnUnitChanged));

        private static void OnUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlockWithUnit block = d as TextBlockWithUnit;


            Units old_ = e.OldValue as Units;
            if (old_ != null)
            {
                old_.PropertyChanged -= block.OnUnitsPropChanged;
            }

            Units new_ = e.NewValue as Units;
            if (new_ != null)
            {
                new_.PropertyChanged += block.OnUnitsPropChanged;
            }
            // Before Loaded captures the template, original_text is empty and substitution waits
            // for Loaded.
            if (block.original_text != string.Empty)
            {
                block.ObtainUnit();
            }
        }

        private void OnUnitsPropChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other Units property changes leave the text alone.
            if (e.PropertyName == "Unit_System")
                ObtainUnit();
        }

        /// <summary>
        /// When left unset, ERROR is what gets passed to GetStringWithUnit.
        /// </summary>
        public static readonly DependencyProperty TextUnitTypeProperty = DependencyProperty.Register(
            "TextUnitType",
            typeof(UnitType), typeof(TextBlockWithUnit),
            new FrameworkPropertyMetadata(UnitType.ERROR));

        public Units Unit
        {
            get { return GetValue(UnitProperty) as Units; }
            set { SetValue(UnitProperty, value); }
        }

        public UnitType TextUnitType
        {
            get { return (UnitType)GetValue(TextUnitTypeProperty); }
            set { SetValue(TextUnitTypeProperty, value); }
        }
    }
}
