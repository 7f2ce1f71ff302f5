/*
 * Reads an object from, and writes it to, an XML element together with its document.
 */
namespace LORRAVIA {
    public interface IXMLConvertible {
        void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc);
        XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc);
    }
}
