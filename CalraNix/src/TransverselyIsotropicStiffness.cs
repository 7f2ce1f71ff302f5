using System;
using System.Collections.Generic;
using LORRAVIA;

using DorraRa;
using System.Windows.Media.Media3D;

namespace CalraNix
{
    /// <summary>
    /// Transversely isotropic stiffness holding separate loading and unloading data of the same
    /// shape.
    /// </summary>
    public class TransverselyIsotropicStiffness : MaterialStiffness
    {
        
        /// <summary>
        /// Stiffness for the loading portion
        /// </summary>
        public TransverselyIsotropicStiffnessData LoadingData { get; set; }
        /// <summary>
        /// Stiffness for the unloading portion
        /// </summary>
        public TransverselyIsotropicStiffnessData UnloadingData { get; set; }
        
       
        public TransverselyIsotropicStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // Data objects are created and registered before restoreDefaults writes into them.
            LoadingData = new TransverselyIsotropicStiffnessData(this, false);
            UnloadingData = new TransverselyIsotropicStiffnessData(this, true);

            RegisterChild(LoadingData);
            RegisterChild(UnloadingData);
            
            restoreDefaults(units);
        }
        
        /// <summary>
        /// Returns the elastic properties for loading.
        /// </summary>
        public override double[] GetElasticProperties()
        {
            return LoadingData.GetStiffnessData();
        }

        /// <summary>
        /// Returns the elastic properties for unloading.
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            return UnloadingData.GetStiffnessData();
        }

        /// <summary>
        /// Copies the property to an existing object
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(Object destination)
        {
            TransverselyIsotropicStiffness newDestination = destination as TransverselyIsotropicStiffness;
            // The base copy runs first, then each branch copies into the destination's existing
            // data objects.
            base.PropertyCopyTo(newDestination);
            UnloadingData.CopyTo(newDestination.UnloadingData);
            LoadingData.CopyTo(newDestination.LoadingData);
        }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        public override Object Clone()
        {
            // The constructor applies defaults, which CopyTo then overwrites with this object's
            // values.
            TransverselyIsotropicStiffness copiedObj = new TransverselyIsotropicStiffness(PropertyUnits, ghbStrength);
            base.CopyTo(copiedObj);
            return copiedObj;
        }

        /// <summary>
        /// Deserializes all the information needed for a material.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // The base reads its settings first; the branches are found by element name.
            base.fromXML(xElement, xDoc);//base actually does work here.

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
            // Element names must match those fromXML looks up.
            base.toXML(xElement, xDoc);//gets the stiffness base class type stored.

            XObjectElement xUnloadingElement = new XObjectElement("UnloadingData", UnloadingData.GetType());
            xElement.Add(UnloadingData.toXML(xUnloadingElement, xDoc));

            XObjectElement xLoadingElement = new XObjectElement("LoadingData", LoadingData.GetType());
            xElement.Add(LoadingData.toXML(xLoadingElement, xDoc));

            return xElement;
        }


        /// <summary>
        /// Unloading starts off and both branches get identical values, so enabling unloading
        /// starts from the loading stiffness.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            this.UseUnloading = false;

            //shear modulus G
            LoadingData.ShearModulus = 8333.33;
            // 8333.33 matches E / (2(1 + v)) for E = 20000 and v = 0.2: 20000 / 2.4 = 8333.33.
            UnloadingData.ShearModulus = 8333.33;

            // The default normal is the Y axis, so the plane of isotropy is the XZ plane.
            LoadingData.NormalToIsotropy = new Vector3D(0, 1, 0);
            UnloadingData.NormalToIsotropy = new Vector3D(0, 1, 0);

            //young's Modulus E1 and Ez
            LoadingData.YoungsModulusE1 = 20000;
            UnloadingData.YoungsModulusE1 = 20000;
            //young's modulus E2
            LoadingData.YoungsModulusE2 = 20000;
            UnloadingData.YoungsModulusE2 = 20000;

            //poisson's ratio v12
            LoadingData.PoissonsRatioV12 = 0.2;
            UnloadingData.PoissonsRatioV12 = 0.2;
            //poisson's ratio v13
            LoadingData.PoissonsRatioV13 = 0.2;
            UnloadingData.PoissonsRatioV13 = 0.2;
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

            // Modulus computation options only apply with Generalized Hoek-Brown strength using
            // the GSI/mi/D calculation; the null check guards a missing strength object.
            if (StrengthType == MaterialStrengthType.GeneralizedHoekBrown && ghbStrength != null && ghbStrength.UsingGSI_MI_D_Calc)
            {
                //compute modulus option
                ctree.AddNodeAsChild(loadingTrunk, "ComputeModulus");

                //if we are computing the modulus, we have a number of options
                if (ComputeModulus == true)
                {
                    ctree.AddNodeAsChild(loadingTrunk, "ElasticMethod");

                    if (ElasticMethod == GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS)
                    {
                        ctree.AddNodeAsChild(loadingTrunk, "UsingMR");
                        if (UsingMR == true)
                        {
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
            // The Unloading trunk and its fields exist only while unloading is on.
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
