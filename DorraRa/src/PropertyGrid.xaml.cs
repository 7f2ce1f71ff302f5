using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace DorraRa
{
    /// <summary>
    /// Interaction logic for PropertyGrid.xaml
    /// </summary>
    /// <remarks>
    /// This class is meant to take in an IRFCProperty object, and display it in a datagrid that allows us to change the properties of the class. This is patterned off of the VS properties window.
    /// <remarks/>
    public partial class PropertyGrid : UserControl, INotifyPropertyChanged
    {
        public PropertyGrid()
        {
            InitializeComponent();
        }

        #region UserProperties

        /// <summary>
        /// Registered as "PropertyList" to match the CLR wrapper; XAML and bindings use that name.
        /// </summary>
        public static readonly DependencyProperty RowListProperty = DependencyProperty.Register
            (
                "PropertyList", typeof(IRFCProperty), typeof(PropertyGrid), new FrameworkPropertyMetadata(null, OnPropsListChanged)
            );

        private RFCPropertyGenerator generator;

        /// <summary>
        /// Each non-null value builds a new generator and rows; null clears them. The generator
        /// gets RegenerateGrid so it can rebuild the rows itself.
        /// </summary>
        private static void OnPropsListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyGrid _this = d as PropertyGrid;
            IRFCProperty irfcProp = e.NewValue as IRFCProperty;
            if (irfcProp == null)
            {
                _this.generator = null;
                _this.dataGridDisplayProperties = null;
                return;
            }
            _this.generator = new RFCPropertyGenerator(irfcProp, irfcProp.PropertyUnits, _this.RegenerateGrid);
            _this.dataGridDisplayProperties = _this.generator.GenerateDataGrid(_this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing until PropertyList has been set once.
        /// </summary>
        private void RegenerateGrid()
        {
            if(generator != null)
            {
                dataGridDisplayProperties = generator.GenerateDataGrid(this);
            }
        }

        public IRFCProperty PropertyList
        {
            get
            {
                return GetValue(RowListProperty) as IRFCProperty;
            }
            set
            {
                SetValue(RowListProperty, value);
            }
        }

        private ObservableCollection<DataGridDisplayProperty> _dataGridDisplayProperties;
        public ObservableCollection<DataGridDisplayProperty> dataGridDisplayProperties
        {
            get { return this._dataGridDisplayProperties; }
            // The collection is replaced as a whole, and the notice makes the DataGrid rebind its
            // ItemsSource.
            set { this._dataGridDisplayProperties = value; this.OnPropertyChanged("dataGridDisplayProperties"); }
        }

        /// Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // User Properties

        /// <summary>
        /// Width is in device-independent pixels. The grid needs at least one column.
        /// </summary>
        public void SetTypeColumnSize(int _width)
        {
            PropertyDataGrid.Columns[0].Width = (DataGridLength)_width;
        }
    }
}
