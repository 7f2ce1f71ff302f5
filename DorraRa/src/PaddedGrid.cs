using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DorraRa
{
    /// <summary>
    /// This class was written specifically to allow us to edit our main XAML file much easier.
    /// Previously, we had to create three classes that are now all encapsulated in this class,
    /// however this reduced the amount of code added to our main XAML file. This class allows for
    /// the xaml file to edit the padding for all of the controls held within the grid. This was
    /// especially important because the right-hand side of our application window has grids nested
    /// within grids. Thus, if we wanted to move the entire side of the controls inward, we didn't
    /// have to edit the padding of each individual grid. Instead we can simply edit the padding of
    /// the grid that holds all the sub grids, and this grid will edit the padding of all the
    /// sub-grids.
    /// </summary>
    public class PaddedGrid : Grid
    {
        /// <summary>
        /// Binds every child's Margin to this grid's Padding, so one value spaces all children.
        /// </summary>
        public PaddedGrid()
        {
            this.Loaded += new RoutedEventHandler(PaddedGrid_Loaded);
        }

        /// <summary>
        /// Runs once on Loaded, so only children present then are bound. The binding replaces any
        /// Margin set on the child itself.
        /// </summary>
        private void PaddedGrid_Loaded(object sender, RoutedEventArgs e)
        {
            int count = VisualTreeHelper.GetChildrenCount(this);

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(this, i);

                // Looked up by name, so any child with a Margin dependency property qualifies;
                // children without one are skipped.
                DependencyProperty marginProperty = GetMarginProperty(child);

                if (marginProperty != null)
                {
                    Binding binding = new Binding();
                    binding.Source = this;
                    // E.g. Padding 10 gives each child a margin of 10 on every side.
                    binding.Path = new PropertyPath("Padding");

                    BindingOperations.SetBinding(child, marginProperty, binding);
                }
            }
        }

        /// <summary>
        /// Returns the first dependency property named Margin on the object, or null if there is
        /// none.
        /// </summary>
        protected static DependencyProperty GetMarginProperty(DependencyObject dependencyObject)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(dependencyObject))
            {
                DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(property);

                if (descriptor != null)
                {
                    if (descriptor.Name == "Margin")
                        return descriptor.DependencyProperty;
                }
            }
            return null;
        }

        [Description("The padding property."), Category("Common Properties")]
        public Thickness Padding
        {
            get
            {
                return (Thickness)GetValue(PaddingProperty);
            }

            set
            {
                SetValue(PaddingProperty, value);
            }
        }

        /// <summary>
        /// Defaults to zero thickness, so children get no margin until Padding is set.
        /// </summary>
        private static readonly DependencyProperty PaddingProperty = DependencyProperty.Register
            (
                    "Padding", typeof(Thickness), typeof(PaddedGrid), new UIPropertyMetadata(new Thickness(0))
            );
    }
}
