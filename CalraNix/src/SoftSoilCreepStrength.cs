using System;
using System.Collections.Generic;
using System.Linq;
using DorraRa;
using LORRAVIA;
namespace CalraNix
{
    /// <summary>
    /// A data structure for the strength characteristics of a soft soil creep model. This class directly inherits the soft soil model 
    /// class. 
    /// The Soft soil creep model assumes that we have material failure if any stress point exceed the Failure function (which directly corresponds to Mohr-Coulomb). 
    /// </summary>
    public class SoftSoilCreepStrength : SoftSoilStrength
    {
        private double _mu;//The m_u parameter is used to control creep. This can be estimated from _cv_(secondary compression index C_\alpha) by dividing by 2.3.

        #region Constructors
        /// <summary>
        /// This constructor is inetended to create a third level character, which is for SoftSoil&amp;Creep model
        /// </summary>
        /// <param name="units"></param>
        public SoftSoilCreepStrength(Units units) : base(units)
        {
            // The base constructor has set the soft-soil defaults once already. This call repeats
            // them and adds Mu.
            restoreDefaults(units);

        }


        #endregion
        #region Public

        protected override void PropertyCopyTo(object destination)
        {
            SoftSoilCreepStrength dest = destination as SoftSoilCreepStrength;
            dest = plaxisBaseCloneHelper(dest) as SoftSoilCreepStrength;
            dest.Lambda = Lambda;
            dest.Kappa = Kappa;
            dest.K0NormalConsolidation = K0NormalConsolidation;
            dest.OcrStress = OcrStress;
            dest.InitialMeanStress = InitialMeanStress;
            dest.InitialConsolidationCondition = InitialConsolidationCondition;
            dest.Mu = Mu;
        }
        /// <summary>
        /// This function returns a Clone of the SoftSoilCreepStrength data object
        /// </summary>
        /// <returns> SoftSoilCreepStrength data object</returns>
        public override object Clone()
        {
            SoftSoilCreepStrength returnVal = new SoftSoilCreepStrength(this.PropertyUnits);

            base.CopyTo(returnVal);

            return returnVal;

        }

        /// <summary>
        /// This function returns the plastic stiffness properties for the Soft Soils
        /// The returned parameter is a double type array
        /// </summary>
        /// <returns></returns>
        public override double[] GetPlasticProperties()
        {
            // Returns a single zero entry.
            double[] returnVal = new double[1];

            return returnVal;
        }

        /// <summary>
        /// This function feeds the restoring parameters into a certain defaults values
        /// </summary>
        /// <param name="theUnits"></param>
        public void restoreDefaults(Units theUnits)
        {
            // The soft-soil defaults are restored first, then the creep parameter.
            base.restoreDefaults(theUnits);
            // Mu is dimensionless, so no unit conversion applies.
            Mu = 0.4;
        }


        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            
            // Soft-soil items are written first into the same element, and Mu is appended after
            // them.
            base.toXML(xElement, xDoc);

            xElement.Item("Mu", _mu);

            return xElement;
        }

        /// <summary>
        /// Remember to update this function when the member field is changed.
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        override public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            
            base.fromXML(xElement, xDoc);
            // The base reads its fields first. Mu is then assigned directly, raising no
            // notification.
            _mu = xElement.Item("Mu", _mu);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Mu is shown with the range 0 inclusive to infinity.
        /// </summary>
        [DisplayPropertyAttribute("Mu", "[0,inf)",0)]
        public double Mu
        {
            get
            {
                return _mu;
            }
            set
            {
                SetHelper(ref _mu, value, "Mu");
            }
        }
        #endregion

        #region Property Implementation
        /// <summary>
        /// The tree is rebuilt from scratch on each call. It must be rebuilt after
        /// InitialConsolidationCondition changes for the editor to swap fields.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);

            theTree.AddNodeToRoot("FrictionAngle", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("Cohesion", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("TensileStrength", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("DilationAngle", eRFCPropertyTreeFilters.eEditable);

            theTree.AddNodeToRoot("Lambda", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("Kappa", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("K0NormalConsolidation", eRFCPropertyTreeFilters.eEditable);

            theTree.AddNodeToRoot("InitialConsolidationCondition", eRFCPropertyTreeFilters.eEditable);
            // Only one of OcrStress or InitialMeanStress is editable, chosen by the consolidation
            // condition. Any value other than OCR shows InitialMeanStress.
            if (InitialConsolidationCondition == ePlaxisInitialConsolidationCondition.OVER_CONSOLIDATION_RATIO)
            {
                theTree.AddNodeToRoot("OcrStress", eRFCPropertyTreeFilters.eEditable);
            }
            else
            {
                theTree.AddNodeToRoot("InitialMeanStress", eRFCPropertyTreeFilters.eEditable);
            }
            // Mu is always listed last, after the consolidation-dependent field.
            theTree.AddNodeToRoot("Mu", eRFCPropertyTreeFilters.eEditable);

            return theTree;
        }

        #endregion
    }
}
