/*
 * Configures orthotropic material stiffness as two OrthotropicStiffnessData objects, one for
 * loading and one for unloading. It connects them to cloning, XML and the property editor tree.
 * The constructor registers both as children and fills them with identical defaults.
 * GetElasticProperties and GetElasticUnloadingProperties each return the matching object's
 * GetStiffnessData array. The unloading parameters appear in the editor tree only while
 * UseUnloading is set, which the defaults turn off.
 */
using LORRAVIA;
using RFCCore;
using DorraRa;
using System;
using System.Windows.Media.Media3D;

namespace CalraNix
{
    public class OrthotropicStiffness : MaterialStiffness
    {
        // OrthotropicStiffness Fields
        public OrthotropicStiffnessData LoadingData { get; set; }
        public OrthotropicStiffnessData UnloadingData { get; set; }

        // OrthotropicStiffness Constructor/Clone

        public OrthotropicStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            LoadingData = new OrthotropicStiffnessData(this,false);
            // The unloading set is built exactly like the loading set, except that it is flagged
            // as unloading.
            UnloadingData = new OrthotropicStiffnessData(this,true);

            RegisterChild(LoadingData);
            RegisterChild(UnloadingData);

            restoreDefaults(units);
        }
        public override double[] GetElasticProperties()
        {
            return LoadingData.GetStiffnessData();

        }
        public override double[] GetElasticUnloadingProperties()
        {
            return UnloadingData.GetStiffnessData();

        }
        protected override void PropertyCopyTo(object destination)
        {
            OrthotropicStiffness osDest = destination as OrthotropicStiffness;
            // Base properties are copied first, then each data object is copied into the
            // destination's own instance.
            base.PropertyCopyTo(osDest);

            UnloadingData.CopyTo(osDest.UnloadingData);
            LoadingData.CopyTo(osDest.LoadingData);
        }

        public override object Clone()
        {
            // Builds a fresh stiffness with the same units and strength object; its constructor
            // applies defaults before this instance's state is copied over.
            OrthotropicStiffness osDest = new OrthotropicStiffness(PropertyUnits, ghbStrength);
            base.CopyTo(osDest);
            return osDest;
        }

        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Each data object is looked up by its child element name, which must match the names
            // created in toXML.
            base.fromXML(xElement, xDoc);
            XObjectElement xUnloadingData = xElement.ObjectElement("UnloadingData");
            UnloadingData.fromXML(xUnloadingData,xDoc);
            XObjectElement xLoadingData = xElement.ObjectElement("LoadingData");
            LoadingData.fromXML(xLoadingData, xDoc);
        }

        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            XObjectElement xUnloadingData = new XObjectElement("UnloadingData", UnloadingData.GetType());
            xElement.Add(UnloadingData.toXML(xUnloadingData, xDoc));
            XObjectElement xLoadingData = new XObjectElement("LoadingData", LoadingData.GetType());
            xElement.Add(LoadingData.toXML(xLoadingData, xDoc));
            return xElement;
        }
        public void restoreDefaults(Units units)
        {
                // Unloading is switched off, yet the unloading set still receives the same values
                // as loading, so enabling it starts from identical parameters.
                UseUnloading = false;
                // 8333.33 is 20000 / (2 × (1 + 0.2)), the shear modulus that the default E = 20000
                // and ν = 0.2 give for an isotropic material.
                LoadingData.ShearModulusG12 = 8333.33;
                LoadingData.ShearModulusG13 = 8333.33;
                LoadingData.ShearModulusG23 = 8333.33;
                UnloadingData.ShearModulusG12 = 8333.33;
                UnloadingData.ShearModulusG13 = 8333.33;
                UnloadingData.ShearModulusG23 = 8333.33;
                // Direction 1 defaults to the x-axis and direction 2 to the y-axis, an orthogonal
                // pair.
                LoadingData.Direction1 = new Vector3D(1, 0, 0);
                UnloadingData.Direction1 = new Vector3D(1, 0, 0);
                LoadingData.Direction2 = new Vector3D(0, 1, 0);
                UnloadingData.Direction2 = new Vector3D(0, 1, 0);
                LoadingData.E1 = 20000;
                UnloadingData.E1 = 20000;
                LoadingData.E2 = 20000;
                UnloadingData.E2 = 20000;
                LoadingData.E3 = 20000;
                UnloadingData.E3 = 20000;
                LoadingData.V12 = 0.2;
                UnloadingData.V12 = 0.2;
                LoadingData.V13 = 0.2;
                UnloadingData.V13 = 0.2;
                LoadingData.V23 = 0.2;
                UnloadingData.V23 = 0.2;
        }
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);

            var loadNode = tree.AddNodeToRoot("Loading");
            tree.AddSubTreeAsChild(loadNode, LoadingData.buildTree());
            // Hoek–Brown modulus options appear only when the strength type is
            // GeneralizedHoekBrown, a strength object exists, and it uses the GSI/mi/D
            // calculation. Here the MR/EI inputs hang on
            // ElasticModuliMethod.HoekBrownDeformationModulus.
            if (StrengthType == MaterialStrengthType.GeneralizedHoekBrown &&
                ghbStrength != null && ghbStrength.UsingGSI_MI_D_Calc)
            {
                tree.AddNodeAsChild(loadNode, "ComputeModulus");
                if (ComputeModulus)
                {
                    tree.AddNodeAsChild(loadNode, "ElasticMethod"); // define the method
                    if (ElasticMethod == ElasticModuliMethod.HoekBrownDeformationModulus)
                    {
                        tree.AddNodeAsChild(loadNode, "UsingMR");
                        if (UsingMR)
                        {
                            tree.AddNodePairAsChild(loadNode, "MRVAL", "MRPickerCommand");
                        }
                        else
                        {
                            tree.AddNodeAsChild(loadNode, "EIVAL"); // enter E if not using rocklab
                        }
                    }
                }
            }

            tree.AddNodeAsChild(loadNode, "UseUnloading");
            // With unloading on, an UnloadingStiffness entry is added under the loading node, and
            // the unloading parameters get their own root node.
            if (UseUnloading)
            {
                tree.AddNodeAsChild(loadNode, "UnloadingStiffness");

                var unloadNode = tree.AddNodeToRoot("Unloading");
                tree.AddSubTreeAsChild(unloadNode, UnloadingData.buildTree());
            }

            return tree;
        }
    }
}
