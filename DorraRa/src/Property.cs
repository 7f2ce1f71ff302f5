using System.Windows.Media;
using LORRAVIA;

namespace DorraRa
{
    /// <summary>
    /// A named property definition that is saved to XML; derived classes add their data
    /// (CopyDataTo) and their display name.
    /// </summary>
    public abstract class Property : PropertyBase
    {
        private string _name;

        /// <summary>
        /// Nothing reads the colour, so it is not kept (a Color field would also make every class
        /// that merely refers to a Property need PresentationCore when it is loaded).
        /// </summary>
        public Property(string name, Color color)
        {
            _name = name;
        }

        public string Name { get => _name; set => SetHelper(ref _name, value); }

        public abstract string HumanFriendlyPropertyName { get; }

        /// <summary>
        /// Copies the derived class's data; PropertyCopyTo copies the name.
        /// </summary>
        public abstract void CopyDataTo(object destination);

        protected override void PropertyCopyTo(object destination)
        {
            ((Property)destination).Name = Name;
        }

        public virtual XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            xElement.Item("Name", Name);
            return xElement;
        }

        public virtual void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            Name = xElement.Item("Name", Name);
        }
    }
}
