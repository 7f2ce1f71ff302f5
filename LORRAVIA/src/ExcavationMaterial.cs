/*
 * A material named NO_MATERIAL_NAME, so isExcavated is true, coloured opaque white and placed at
 * Stage.AFTER_LAST. Its Equals counts any object of the same runtime type as equal, whatever its
 * name or colour, and its copyProperties copies nothing, so copyFrom takes only the base data.
 */
using System;
using System.Windows.Media;

namespace LORRAVIA
{
    public class ExcavationMaterial : MaterialProperty
    {
        public ExcavationMaterial(IStagedProject project = null) : 
            base(NO_MATERIAL_NAME, Color.FromArgb(255, 255, 255, 255), "ExcavationMaterial",project)
        {
            Stage = Stage.AFTER_LAST;
        }
        public bool Equals(MaterialProperty other)
        {
            if (null == other || !this.GetType().Equals(other.GetType()))
                return false;
            return true;
        }
        public override void copyProperties(PropertyData other)
        {
            return;
        }

    }
}
