/*
 * Adds a hatch line colour and a hatch style to a material, for subclasses to complete. Each hatch
 * setter stores the new value, then raises a change for its own name with the old and new value
 * and a second change for HatchProp, which returns the object itself, so a listener bound to
 * HatchProp hears of either change. copyPropertyDataFrom takes the base data first and the hatch
 * values only when the source is hatched too.
 */
using System;
using System.Windows.Media;

namespace LORRAVIA
{
    public abstract class HatchedProperty : MaterialProperty
    {
        #region Enum Declarations 

        public static readonly double DEFAULT_HATCH_SIZE = 0.5;

        /// <summary>
        /// Each member's attribute pairs a display description with a file label; the ComboProperty
        /// on HatchStyle offers the members of this enum as its choices.
        /// </summary>
        public enum HatchStyles
        {
            [DescriptionWithFileLabel("None", "None")]
            NONE = 0,

            [DescriptionWithFileLabel("Horizontal", "Horizontal")]
            HORIZONTAL = 1,

            [DescriptionWithFileLabel("Vertical", "Vertical")]
            VERTICAL = 2,

            [DescriptionWithFileLabel("Diagonal Up", "DiagonalDown")]
            DOWN_DIAGONAL = 3,

            [DescriptionWithFileLabel("Diagonal Down", "DiagonalUp")]
            UP_DIAGONAL = 4, //effect is diagonal down

            [DescriptionWithFileLabel("Diagonal Cross", "DiagonalCross")]
            DIAGONAL_CROSS = 5,

            [DescriptionWithFileLabel("Large Grid", "LargeGrid")]
            LARGE_GRID = 6,

            [DescriptionWithFileLabel("Small Grid", "SmallGrid")]
            SMALL_GRID = 7,

            [DescriptionWithFileLabel("Horizontal Brick", "HorizontalBrick")]
            HORIZONTAL_BRICK = 8,

            [DescriptionWithFileLabel("Vertical Brick", "VerticalBrick")]
            VERTICAL_BRICK = 9,

            [DescriptionWithFileLabel("Diagonal Up Brick", "DiagonalUpBrick")]
            DIAGONAL_UP_BRICK = 10,

            [DescriptionWithFileLabel("Diagonal Down Brick", "DiagonalDownBrick")]
            DIAGONAL_DOWN_BRICK = 11,

            [DescriptionWithFileLabel("Soil Texture", "SoilTexture")]
            SOIL_TEXTURE = 12,

            [DescriptionWithFileLabel("Sand Texture", "SandTexture")]
            SAND_TEXTURE = 13
        };

        #endregion // Enum Declarations


        private Color _hatchLineColour;
        private HatchStyles _hatchStyle;

        #region Constructors
        /// <summary>
        /// The fields are set directly, so no change is raised for the starting hatch colour and
        /// style.
        /// </summary>
        public HatchedProperty(string name, Color colour, Color hatchLineColor, HatchStyles hatchStyle, string propertyType, IStagedProject project) : base(name, colour, propertyType, project)
        {
            _hatchStyle = hatchStyle;
            _hatchLineColour = hatchLineColor;
        }
        #endregion //Constructors

        public HatchedProperty HatchProp { get { return this; } }
        [SearchableProperty(true, true)]
        [DisplayProperty("Hatch Colour", "HatchLineColour")]
        public virtual Color HatchLineColour
        {
            get { return _hatchLineColour; }
            set
            {
                // Assigning the colour already held raises nothing, and neither does the HatchProp
                // change below.
                if (_hatchLineColour != value)
                {
                    Color oldValue = _hatchLineColour;
                    _hatchLineColour = value;
                    RaisePropertyChanged("HatchLineColour", oldValue, value);
                    RaisePropertyChanged("HatchProp");
                }
            }

        }
        [DisplayProperty("Hatch Style", "HatchStyle")]
        [ComboProperty(typeof(HatchedProperty.HatchStyles))]
        public virtual HatchStyles HatchStyle
        {
            get { return _hatchStyle; }
            set
            {
                if (_hatchStyle != value)
                {
                    HatchStyles oldValue = _hatchStyle;
                    _hatchStyle = value;
                    RaisePropertyChanged("HatchStyle", oldValue, value);
                    RaisePropertyChanged("HatchProp");
                }
            }
        }

        /// <summary>
        /// A source that is not a HatchedProperty leaves the hatch colour and style as they were;
        /// the setters raise changes only for values that actually differ.
        /// </summary>
        public override void copyPropertyDataFrom(PropertyData other)
        {
            base.copyPropertyDataFrom(other);
            if (other is HatchedProperty otherMat)
            {
                HatchLineColour = otherMat.HatchLineColour;
                HatchStyle = otherMat.HatchStyle;
            }
        }
    }
}
