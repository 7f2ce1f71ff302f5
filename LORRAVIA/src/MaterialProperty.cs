/*
 * Base for materials: it records whether a material is standard, derived or user defined, and both
 * constructors start it as standard. A material counts as excavated purely by having the name
 * NO_MATERIAL_NAME, whatever its type, colour or stage.
 */
using System;
using System.Windows.Media;

namespace LORRAVIA
{
    public abstract class MaterialProperty : PropertyData
    {
        #region Enum Declarations 

        protected enum MaterialType
        {
            [DescriptionWithFileLabel("Standard Material", "StandardMaterial")]
            STANDARD_MATERIAL = 0,

            [DescriptionWithFileLabel("Derived Material", "DerivedMaterial")]
            DERIVED_MATERIAL = 1,

            [DescriptionWithFileLabel("User Defined Material", "UserDefinedMaterial")]
            USER_DEFINED_MATERIAL = 2,
        };

        #endregion // Enum Declarations

        public const string NO_MATERIAL_NAME = "No Material";         // DEPENDENCY WARNING

        protected MaterialType material_type;

        /// <summary>
        /// Renaming a material to or from NO_MATERIAL_NAME flips this result.
        /// </summary>
        public bool isExcavated { get { return Name == NO_MATERIAL_NAME;} }

        /// <summary>
        /// Reads true only for DERIVED_MATERIAL, so a user-defined material reads false. Assigning
        /// false to a user-defined material leaves it user defined.
        /// </summary>
        public bool isDerivedMaterial
        {
            get { return material_type == MaterialType.DERIVED_MATERIAL; }
            // Assigning true marks the material as derived; assigning false returns a derived
            // material to a standard material.
            set { if (value) material_type = MaterialType.DERIVED_MATERIAL; else if (material_type == MaterialType.DERIVED_MATERIAL) material_type = MaterialType.STANDARD_MATERIAL; }
        }

        public MaterialProperty(string name, Color colour, string propertyType, IStagedProject project) : base(name, colour, propertyType, project)
        {
            material_type = MaterialType.STANDARD_MATERIAL;
        }
        public MaterialProperty(string propertyType, IStagedProject project) : base(propertyType, project)
        {
            material_type = MaterialType.STANDARD_MATERIAL;
        }
    }
}
