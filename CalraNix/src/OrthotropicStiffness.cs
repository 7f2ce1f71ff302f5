/*
 * Holds an orthotropic elastic stiffness as two OrthotropicStiffnessData sets, one for loading and
 * one for unloading, each returned as a 21-value array by the two GetElastic methods. The
 * constructor builds and registers both sets with this object as owner, then restoreDefaults gives
 * both sets identical moduli, Poisson's ratios and directions. XML handling calls the base first
 * and then the nested UnloadingData and LoadingData elements. buildTree assembles the editor tree,
 * with Hoek-Brown modulus options and the Unloading branch appearing only under the matching
 * settings.
 */
using System;
using System.Collections.Generic;
using LORRAVIA;

using DorraRa;
using System.Windows.Media.Media3D;

namespace CalraNix
{
    public class OrthotropicStiffness : MaterialStiffness
    {
        /// <summary>
        /// Stiffness for the loading portion
        /// </summary>
        public OrthotropicStiffnessData LoadingData { get; set; }
        /// <summary>
        /// Stiffness for the unloading portion
        /// </summary>
        public OrthotropicStiffnessData UnloadingData { get; set; }
        

        public OrthotropicStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // false marks loading and true unloading; the owner is kept so each set can report
            // PropertyUnits.
            LoadingData = new OrthotropicStiffnessData(this, false);
            UnloadingData = new OrthotropicStiffnessData(this, true);

            RegisterChild(LoadingData);
            RegisterChild(UnloadingData);
            
            // Defaults are set after registration, so the assignments run on children that are
            // already attached.
            restoreDefaults(units);
        }
        
        /// <summary>
        /// Returns the elastic properties for loading.
        /// </summary>
        public override double[] GetElasticProperties()
        {
            // The array carries the moduli, the ratio pairs and the shear moduli, followed by
            // three unit direction vectors.
            return LoadingData.GetStiffnessData();
        }

        /// <summary>
        /// Returns the elastic properties for unloading.
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            // Unloading values come back even while UseUnloading is off.
            return UnloadingData.GetStiffnessData();
        }

        /// <summary>
        /// Copies the property to an existing object
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(Object destination)
        {
            // The cast yields null for any other type, so destination must be an
            // OrthotropicStiffness.
            OrthotropicStiffness newDestination = destination as OrthotropicStiffness;
            base.PropertyCopyTo(newDestination);
            // Values land in the destination's own data objects, which keep the destination as
            // their owner.
            UnloadingData.CopyTo(newDestination.UnloadingData);
            LoadingData.CopyTo(newDestination.LoadingData);
        }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        public override Object Clone()
        {
            // The new instance starts registered and with defaults; base.CopyTo then overwrites
            // them with this object's values.
            OrthotropicStiffness copiedObj = new OrthotropicStiffness(PropertyUnits, ghbStrength);
            base.CopyTo(copiedObj);
            return copiedObj;
        }

        /// <summary>
        /// Deserializes all the information needed for a material.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);//base actually does work here.

            // Child elements are looked up by the same names toXML gives them.
            XObjectElement xUnloadingData = xElement.ObjectElement("UnloadingData");
            UnloadingData.fromXML(xUnloadingData, xDoc);

            XObjectElement xLoadingData = xElement.ObjectElement("LoadingData");
            LoadingData.fromXML(xLoadingData, xDoc);
        }

        /// <summary>
        /// Serializes all the information needed for a material. 
        /// Including it's type.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);//gets the stiffness type stored.

            // Each child gets its own element, tagged with its runtime type and filled by the
            // child's toXML.
            XObjectElement xUnloadingElement = new XObjectElement("UnloadingData", UnloadingData.GetType());
            xElement.Add(UnloadingData.toXML(xUnloadingElement, xDoc));

            XObjectElement xLoadingElement = new XObjectElement("LoadingData", LoadingData.GetType());
            xElement.Add(LoadingData.toXML(xLoadingElement, xDoc));

            return xElement;
        }


        public void restoreDefaults(Units units)
        {
            // Both sets get the same defaults, with UseUnloading off so the Unloading branch stays
            // hidden.
            this.UseUnloading = false;

            //shear modulus G
            this.LoadingData.ShearModulusG12 = 10000;
            this.UnloadingData.ShearModulusG12 = 10000;
            this.LoadingData.ShearModulusG13 = 5000;
            this.UnloadingData.ShearModulusG13 = 5000;
            this.LoadingData.ShearModulusG23 = 10000;
            this.UnloadingData.ShearModulusG23 = 10000;

            //youngs modulus E
            this.LoadingData.E1 = 20000;
            this.UnloadingData.E1 = 20000;
            this.LoadingData.E2 = 25000;
            this.UnloadingData.E2 = 25000;
            this.LoadingData.E3 = 18000;
            this.UnloadingData.E3 = 18000;

            //poissons ratio v
            this.LoadingData.V12 = 0.2;
            this.UnloadingData.V12 = 0.2;
            this.LoadingData.V13 = 0.1;
            this.UnloadingData.V13 = 0.1;
            this.LoadingData.V23 = 0.3;
            this.UnloadingData.V23 = 0.3;

            //  E1dir, E2dir
            this.LoadingData.Direction1 = new Vector3D(1, 0, 0);
            // Direction 1 along x and direction 2 along y make the third direction computed by
            // GetStiffnessData (0, 0, 1).
            this.UnloadingData.Direction1 = new Vector3D(1, 0, 0);

            this.LoadingData.Direction2 = new Vector3D(0, 1, 0);
            this.UnloadingData.Direction2 = new Vector3D(0, 1, 0);
        }


        /// <summary>
        /// Builds the gui tree for this class.
        /// </summary>
        public override DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree ctree = new DorraRa.RFCPropertyTree(this as DorraRa.IRFCProperty);
           
            //loading structure
            int loadingTrunk = ctree.AddNodeToRoot("Loading");
            ctree.AddSubTreeAsChild(loadingTrunk, LoadingData.buildTree());

            // All three must hold: Generalized Hoek-Brown strength, a non-null strength object and
            // the GSI/mi/D calculation; the null test guards the property read after it.
            if (StrengthType == MaterialStrengthType.GeneralizedHoekBrown && ghbStrength != null && ghbStrength.UsingGSI_MI_D_Calc)
            {
                //compute modulus option
                ctree.AddNodeAsChild(loadingTrunk, "ComputeModulus");

                //if we are computing the modulus, we have a number of options
                if (ComputeModulus == true)
                {
                    ctree.AddNodeAsChild(loadingTrunk, "ElasticMethod");

                    // The MR or EI choice is offered only for the Generalized Hoek-Diederichs
                    // method.
                    if (ElasticMethod == GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS)
                    {
                        ctree.AddNodeAsChild(loadingTrunk, "UsingMR");
                        if (UsingMR == true)
                        {
                            // MRVAL comes with a picker command node; without MR the EIVAL field
                            // is shown.
                            ctree.AddNodePairAsChild(loadingTrunk, "MRVAL", "MRPickerCommand");
                        }
                        else
                        {
                            ctree.AddNodeAsChild(loadingTrunk, "EIVAL");
                        }
                    }
                }
            }
            
            //unloading structure
            ctree.AddNodeAsChild(loadingTrunk, "UseUnloading");
            // Only while UseUnloading is on do the UnloadingStiffness node and the separate
            // Unloading trunk appear.
            if (UseUnloading == true)
            {
                ctree.AddNodeAsChild(loadingTrunk, "UnloadingStiffness");
                int unloadingTrunk = ctree.AddNodeToRoot("Unloading");
                ctree.AddSubTreeAsChild(unloadingTrunk, UnloadingData.buildTree());
            }

            return ctree;
        }

    }

}
