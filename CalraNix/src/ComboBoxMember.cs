/*
 * Holds one combo box entry: a display text, a value of any type and a category. Each set raises
 * PropertyChanged with the property's name, so bound views refresh even when the same value is
 * assigned again.
 */
namespace CalraNix
{
	public class ComboBoxMember : System.ComponentModel.INotifyPropertyChanged
	{
		private string _description;
		private object _value;
		private string _category;


		public string Description
		{
			get { return _description; }
			set { _description = value; OnPropertyChanged("Description"); }
		}

		public object Value
		{
			get { return _value; }
			set { _value = value; OnPropertyChanged("Value"); }
		}

		public string Category
		{
			get { return _category; }
			set { _category = value; OnPropertyChanged("Category"); }
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
