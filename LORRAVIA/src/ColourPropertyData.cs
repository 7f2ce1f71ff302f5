/*
 * A named colour property built without a project; its copyProperties takes the other property's
 * colour and name, which copyFrom's base step has already copied.
 */
using System.Windows.Media;
using System.Windows;

namespace LORRAVIA
{
    public class ColourPropertyData : PropertyData
    {
        public ColourPropertyData(string colorName, Color colour) : base(colorName, colour, "Colour Property" ,null)
        {

        }
        public override void copyProperties(PropertyData other)
        {
            Colour = other.Colour;
            Name = other.Name;
        }
    }
}
