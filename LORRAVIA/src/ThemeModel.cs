/*
 * Holds a theme's name, editable flag and identifier, raising a change notification only when Name
 * is set through its setter. It reads and writes those three values to an XML element under the
 * keys name, is_editable and guid.
 */
using System;

namespace LORRAVIA
{
    public class ThemeModel : PropertyChangedRaiser
    {
        public ThemeModel() : base()
        {
            _name = "";
            _guid = Guid.NewGuid();
            this.IsEditable = true;
        }

        public virtual void CopySettings(ThemeModel other)
        {
            // GUID is not copied, so the target keeps its own identifier.
            Name = other.Name.Clone() as string;
            IsEditable = other.IsEditable;
        }

        private string _name;
        public string Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                this.RaisePropertyChanged(nameof(this.Name));
            }
        }

        public bool IsEditable { get; set; }

        private Guid _guid;
        public Guid GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public virtual void fromXML(XObjectElement xml_element)
        {
            _name = xml_element.Item("name", _name);
            IsEditable = xml_element.Item("is_editable", IsEditable);

            string guid_str = ""; // For totally backwards compability :/ 
            guid_str = xml_element.Item("guid", guid_str);
            // If the guid is missing or can't be parsed, TryParse writes Guid.Empty into _guid,
            // replacing the constructor's value. Name is loaded through the field, so loading
            // raises no notification.
            Guid.TryParse(guid_str, out this._guid);
        }

        public virtual void toXML(XObjectElement xml_element, XDocumentWithMetadata xDoc)
        {
            xml_element.Item("name", Name);
            xml_element.Item("is_editable", IsEditable);
            xml_element.Item("guid", GUID.ToString());
        }
    }
}
