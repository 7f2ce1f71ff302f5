/*
 * Holds an isotropic elastic stiffness as two parameter sets, one for loading and one for
 * unloading, and hands their packed arrays to callers through GetElasticProperties and
 * GetElasticUnloadingProperties. The constructor creates both IsotropicStiffnessData objects with
 * a back reference to this owner, registers them as children and only then applies fixed defaults.
 * Reading and writing XML both call the base first and then handle the UnloadingData and
 * LoadingData elements by name. buildTree builds the editor tree, adding the Hoek-Brown modulus
 * options and the Unloading branch only when the current settings call for them.
 */
using System;
using System.Collections.Generic;
using LORRAVIA;

using DorraRa;

namespace CalraNix
{
    public class IsotropicStiffness : MaterialStiffness
    {
        /// <summary>
        /// Stiffness for the loading portion
        /// </summary>
        public IsotropicStiffnessData LoadingData { get; set; }
        /// <summary>
        /// Stiffness for the unloading portion
        /// </summary>
        public IsotropicStiffnessData UnloadingData { get; set; }
        
        
        public IsotropicStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // The flag marks which set is the unloading one; each set keeps this owner so it can
            // answer PropertyUnits.
            LoadingData = new IsotropicStiffnessData(this, false);
            UnloadingData = new IsotropicStiffnessData(this, true);

            RegisterChild(LoadingData);
            RegisterChild(UnloadingData);

            // The units argument is not read by restoreDefaults, which assigns fixed numbers.
            restoreDefaults(units);
        }

        /// <summary>
        /// Returns the elastic properties for loading.
        /// </summary>
        public override double[] GetElasticProperties()
        {
            // Yields {ν, E} or, with the loading set's residual switch on, {ν, E, residual E}, so
            // the array length tells which form came back.
            return LoadingData.GetStiffnessData();
        }

        /// <summary>
        /// Returns the elastic properties for unloading.
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            // Returned whatever UseUnloading holds; in this class the switch is read only by
            // buildTree.
            return UnloadingData.GetStiffnessData();
        }

        /// <summary>
        /// Copies the property to an existing object
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(Object destination)
        {
            // destination must be an IsotropicStiffness; for any other type the cast gives null
            // and the child copies below fail.
            IsotropicStiffness newDestination = destination as IsotropicStiffness;
            base.PropertyCopyTo(newDestination);
            // Values go into the destination's existing data objects, which stay attached to the
            // destination rather than to this owner.
            UnloadingData.CopyTo(newDestination.UnloadingData);
            LoadingData.CopyTo(newDestination.LoadingData);
        }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        public override Object Clone()
        {
            // Construction already creates and registers the two children and applies defaults;
            // base.CopyTo then carries this object's values onto the new instance.
            IsotropicStiffness copiedObj = new IsotropicStiffness(PropertyUnits, ghbStrength);
            base.CopyTo(copiedObj);
            return copiedObj;
        }

        /// <summary>
        /// Deserializes all the information needed for a material.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);//base actually does work here.

            // These element names must match the ones toXML writes; each child reads its own
            // nested element.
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

            // Each nested element is tagged with the child's runtime type and filled by the
            // child's own toXML before being added.
            XObjectElement xUnloadingElement = new XObjectElement("UnloadingData", UnloadingData.GetType());
            xElement.Add(UnloadingData.toXML(xUnloadingElement, xDoc));

            XObjectElement xLoadingElement = new XObjectElement("LoadingData", LoadingData.GetType());
            xElement.Add(LoadingData.toXML(xLoadingElement, xDoc));

            return xElement;
        }

        public void restoreDefaults(Units units)
        {
            this.UseUnloading = false;

            this.LoadingData.PoissonsRatio = 0.3;
            this.UnloadingData.PoissonsRatio = 0.3;

            this.LoadingData.YoungsModulus = 20000;
            this.UnloadingData.YoungsModulus = 20000;

            this.LoadingData.UsesYoungsModulusResidual = false;
            this.UnloadingData.UsesYoungsModulusResidual = false;

            // Read after the assignment above, so the residual starts equal to the 20000 main
            // modulus in each set.
            this.LoadingData.YoungsModulusResidual = LoadingData.YoungsModulus;
            this.UnloadingData.YoungsModulusResidual = UnloadingData.YoungsModulus;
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

            // The null test sits before the UsingGSI_MI_D_Calc read, so a missing strength object
            // skips the block instead of failing.
            if (StrengthType == MaterialStrengthType.GeneralizedHoekBrown && ghbStrength != null && ghbStrength.UsingGSI_MI_D_Calc)
            {
                //compute modulus option
                ctree.AddNodeAsChild(loadingTrunk, "ComputeModulus");

                //if we are computing the modulus, we have a number of options
                if (ComputeModulus == true)
                {
                    ctree.AddNodeAsChild(loadingTrunk, "ElasticMethod");

                    // Only the Generalized Hoek-Diederichs method adds the UsingMR choice; other
                    // methods stop at ElasticMethod.
                    if (ElasticMethod == GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS)
                    {
                        ctree.AddNodeAsChild(loadingTrunk, "UsingMR");
                        if (UsingMR == true)
                        {
                            // With UsingMR on, the MRVAL field is shown paired with its picker
                            // command; otherwise the EIVAL field is shown instead.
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
            // The UseUnloading switch always sits under Loading, but the UnloadingStiffness node,
            // the Unloading trunk and its subtree are added only while it is on.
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
