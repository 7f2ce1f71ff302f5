using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace DorraRa
{
    /// <summary>
    /// Interaction logic for CoordinateEditor.xaml
    /// </summary>
    /// <remarks>
    /// This class was written in order to handle the 'large' amount of numbers actually needed
    /// for an edge in my FEA code. The purpose of creating a class here, was so we could have
    /// been able to shorten on the amount of coding we needed to add in our main xaml file.
    /// <remarks/>
    public partial class CoordinateEditor : UserControl, INotifyPropertyChanged
    {
        public CoordinateEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a change callback, so PropertyChanged is raised for the components
        /// however the value arrives: through the CLR setter below, SetValue or a binding.
        /// </summary>
        public static readonly DependencyProperty CoordinateProperty = DependencyProperty.Register
            (
                "Coordinate", typeof(Vector3D), typeof(CoordinateEditor),
                new PropertyMetadata(default(Vector3D), (d, e) =>
                {
                    var editor = (CoordinateEditor)d;
                    editor.NotifyPropertyChanged("CoordinateX");
                    editor.NotifyPropertyChanged("CoordinateY");
                    editor.NotifyPropertyChanged("CoordinateZ");
                })
            );

        public static readonly DependencyProperty IsVectorProperty = DependencyProperty.Register
            (
                "IsVector", typeof(bool), typeof(CoordinateEditor), new PropertyMetadata(default(bool))
            );

        /// <summary>
        /// Angle brackets for a vector, round brackets for a point.
        /// </summary>
        public string LeftBracket { get { return IsVector ? "<" : "("; } }
        public string RightBracket { get { return IsVector ? ">" : ")"; } }

        public bool IsVector { get  { return (bool)GetValue(IsVectorProperty); } set  {  SetValue(IsVectorProperty, value); }  }
        public Vector3D Coordinate
        {
            get { return (Vector3D)GetValue(CoordinateProperty); }
            set
            {
                SetValue(CoordinateProperty, value);
                // Each text box binds to a component property, so those are notified as well as
                // Coordinate.
                NotifyPropertyChanged();
                NotifyPropertyChanged("CoordinateX");
                NotifyPropertyChanged("CoordinateY");
                NotifyPropertyChanged("CoordinateZ");
            }
        }

        protected void SetCoordinateValue(double X, double Y, double Z)
        {
            if (IsVector)
                SetValue(CoordinateProperty, new Vector3D(X, Y, Z));
            else
                SetValue(CoordinateProperty, new Vector3D(X, Y, Z));
        }

        /// <summary>
        /// Vector3D is a struct returned by copy, so each component setter builds a whole new
        /// vector; setting Coordinate.X directly would change only a copy.
        /// </summary>
        public double CoordinateX
        {
            get { return Coordinate.X; }
            set
            {
                // Skips the write when a text box pushes back the value it already shows.
                if (value != CoordinateX) SetCoordinateValue(value, CoordinateY, CoordinateZ);
            }
        }
        public double CoordinateY
        {
            get { return Coordinate.Y; }
            set
            {
                if (value != CoordinateY) SetCoordinateValue(CoordinateX, value, CoordinateZ);
            }
        }
        public double CoordinateZ
        {
            get { return Coordinate.Z; }
            set
            {
                if (value != CoordinateZ) SetCoordinateValue(CoordinateX, CoordinateY, value);
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called without an argument from the Coordinate setter, CallerMemberName fills in
        /// "Coordinate".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
