/*
 * Provides the shared base for the strength classes: it stores the units, a PropertyLocker and a
 * material type, copies the type and a cloned locker, and handles the IsPlastic XML item that
 * derived toXML and fromXML call first. Each derived class supplies buildTree and
 * GetPlasticProperties.
 */
using System;

using LORRAVIA;
using DorraRa;

namespace CalraNix
{
    public abstract class MaterialStrength : PropertyBase, IXMLConvertible, IRFCProperty, ILockableProperty
    {
        public abstract double[] GetPlasticProperties();
        public abstract RFCPropertyTree buildTree();

        /// <summary>
        /// Runs before any derived constructor body, so derived restoreDefaults can already use
        /// PropertyUnits.
        /// </summary>
        protected MaterialStrength(Units units)
        {
            PropertyUnits = units;
            Locker = new PropertyLocker();

            // Every new strength object starts as Plastic; restoreDefaults in derived classes does
            // not change it.
            _isPlastic = MaterialTypes.Plastic;
        }

        public Units PropertyUnits { get; set; }

        protected MaterialTypes _isPlastic;
        [DisplayPropertyAttribute("Material Type", "IsPlastic")]
        [ComboPropertyAttribute(typeof(MaterialTypes))]
        [ResettingPropertyAttribute]
        virtual public MaterialTypes IsPlastic
        {
            get => _isPlastic;
            set => SetHelper(ref _isPlastic, value, nameof(IsPlastic));
        }

        /// <summary>
        /// Gives the destination the result of Locker.Clone rather than the same reference; the as
        /// cast yields null if that result is not a PropertyLocker.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            ((MaterialStrength)destination).IsPlastic = _isPlastic;
            ((MaterialStrength)destination).Locker = Locker.Clone() as PropertyLocker;
        }

        /// <summary>
        /// Derived overrides call this before reading their own keys, so IsPlastic is taken from
        /// the element first.
        /// </summary>
        virtual public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            CovertToFromXML(xElement, xDoc);
        }

        virtual public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            CovertToFromXML(xElement, xDoc);
            return xElement;
        }

        private XObjectElement CovertToFromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            _isPlastic = xElement.Item("IsPlastic", _isPlastic);
            return xElement;
        }

        public PropertyLocker Locker { get; set; }
    }
}
