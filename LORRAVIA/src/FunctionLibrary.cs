/*
 * Abstract base that raises property changes and leaves reading from and writing to XML elements
 * to each subclass.
 */
namespace LORRAVIA
{
    public abstract class FunctionLibrary : PropertyChangedRaiser, IXMLConvertible
    {
        #region XML Conversion Functions

        public abstract void fromXML(XObjectElement xFunctionLibrary, XDocumentWithMetadata xDoc);
        public abstract XObjectElement toXML(XObjectElement xFunctionLibrary, XDocumentWithMetadata xDoc);

        #endregion
    }
}
