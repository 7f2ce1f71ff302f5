/*
 * Holds one unit system and a list of material models, and converts both to and from XML elements.
 * fromXML reads the "Units" child first and then builds one MaterialModel from each "PropertyData"
 * child, handing it the units just read; toXML writes the units and then one "PropertyData"
 * element per material, in list order.
 */
using LORRAVIA;
using System.Collections.Generic;

namespace CalraNix
{
    public class CalraNixPropFile : IXMLConvertible
    {
        public DorraRa.Units Units { get; set; }
        public List<MaterialModel> Materials { get; set; }

        public void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            LORRAVIA.XObjectElement xUnits = xElement.ObjectElement("Units");
            Units = new DorraRa.Units();
            Units.fromXML(xUnits, xDoc);
            Materials = new List<MaterialModel>();
            foreach (LORRAVIA.XObjectElement x in xElement.ObjectElements())
            {
                // Children with any other name, including "Units" itself, are skipped here.
                if (x.Name == "PropertyData")
                {
                    MaterialModel mat = new MaterialModel(Units, null);
                    mat.fromXML(x, xDoc);
                    Materials.Add(mat);
                }

            }
        }


        public LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            LORRAVIA.XObjectElement xUnits = new LORRAVIA.XObjectElement("Units", Units.GetType());
            xElement.Add(Units.toXML(xUnits, xDoc));
            foreach (MaterialModel material in Materials)
            {
                LORRAVIA.XObjectElement xElement1 = new LORRAVIA.XObjectElement("PropertyData", material.GetType());
                // ValueType records the material's runtime type name on its element.
                xElement1.ValueType = material.GetType().ToString();
                xElement.Add(material.toXML(xElement1, xDoc));

            }
            return xElement;
        }
    }
}
