/*
 * Base for named, coloured properties: it holds a GUID-string ID, name, colour, view order, stage
 * and owning project, and raises a change with old and new value when the name or colour changes.
 * Subclasses copy their own fields in copyProperties, which copyFrom runs after
 * copyPropertyDataFrom has taken the shared fields, the ID included. fromXML and toXML move ID,
 * name, colour and view order through an element, and fromXML also registers the object by ID in
 * the document's ArbitraryData. getActualDisplayName turns colon-separated labels into display
 * names with units.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LORRAVIA
{
    public abstract class PropertyData : PropertyChangedRaiser, IXMLConvertible, IStageableValues, System.ICloneable, ICopyableSettings
    {
        private string _name;

        public const int Sig_Digits = 4;

        private Color _colour;
        private int _viewOrder;

        //constructor that is primarily adopted in the solution
        public PropertyData(string name, Color colour, string propertyType, IStagedProject project)
        {
            PropertyType = propertyType;

            // A fresh GUID gives each new instance its own ID until copyIDFrom,
            // copyPropertyDataFrom, fromXML or the cloneID constructor sets one.
            ID = Guid.NewGuid().ToString();
            Name = name;
            Colour = colour;
            ViewOrder = int.MaxValue;

            StagedProject = project;
        }
        //Constructor that leaves Name unset so that we can avoid live binding defaults.
        public PropertyData(string propertyType, IStagedProject project)
        {
            PropertyType = propertyType;

            ID = Guid.NewGuid().ToString();
            // Name stays null here, and the colour starts as opaque black.
            Colour = Color.FromArgb(255, 0, 0, 0);
            ViewOrder = int.MaxValue;

            StagedProject = project;
        }

        /// <summary>
        /// Copies type, name, colour and file label from p, but not ViewOrder or Stage, and the
        /// copy belongs to project rather than p's project. With cloneID the ID text matches p.ID,
        /// so IsPropertyEqual(p) is true; otherwise a new GUID is used.
        /// </summary>
        public PropertyData(PropertyData p, IStagedProject project, bool cloneID = false)
        {
            PropertyType = p.PropertyType;

            //Copy the ID or create a new one
            if (cloneID)
                ID = new string(p.ID.ToCharArray());
            else
                ID = Guid.NewGuid().ToString();

            Colour = Color.FromArgb(255, 0, 0, 0);
            Name = p.Name;
            Colour = p.Colour;
            FileLabel = p.FileLabel;
            ViewOrder = int.MaxValue;

            StagedProject = project;
        }

        //Assert that subclasses must contain these methods for deserialization
        public abstract void copyProperties(PropertyData other);

        public Stage Stage { get; set; }

        public IStagedProject StagedProject { get; private set; }

        /// <summary>
        /// MemberwiseClone is a shallow copy: the clone keeps the same ID and refers to the same
        /// StagedProject.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
        
        public bool IsNull { get; }

        // IXMLConvertible
        public virtual void fromXML(XObjectElement xPropertyData, XDocumentWithMetadata xDoc) 
        {
            // ID, Colour and ViewOrder fall back to their current values when the element lacks
            // them, but a missing Name becomes "noName" rather than staying as it was.
            ID = xPropertyData.Item("ID", ID);
            Name = xPropertyData.Item("Name", "noName");
            Colour = xPropertyData.Item("Colour", Colour);
            ViewOrder = xPropertyData.Item("ViewOrder", ViewOrder);

            object obj;
            // ArbitraryData serves as an ID registry during the load: the first object read with
            // an ID is stored, the same object again passes, and one that does not Equals the
            // stored entry throws NotImplementedException.
            bool success = xDoc.ArbitraryData.TryGetValue(ID, out obj);
            if (success && !obj.Equals(this))
            {
                throw new NotImplementedException("Same ID but different object?");
            }
            else if(!success)
            {
                xDoc.ArbitraryData.Add(ID, this);
            }
        }
        public virtual string GetContextIndependentIconPath()
        {
            return "/RFCCore;component/Icons/null.ico";
        }

        /// <summary>
        /// Writes the same four fields fromXML reads; subclass data is left to overrides.
        /// </summary>
        public virtual XObjectElement toXML(XObjectElement xPropertyData, XDocumentWithMetadata xDoc) 
        {
            xPropertyData.Item("ID", ID);
            xPropertyData.Item("Name", Name);
            xPropertyData.Item("Colour", Colour);
            xPropertyData.Item("ViewOrder", ViewOrder);

            return xPropertyData;
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to convert their own unit-dependent
        /// values.
        /// </summary>
        virtual public void ConvertToUnit(Units oldUnit, Units newUnit) { }

        //UIDs for each property type
        public string ID { get; protected set; }


        public void GenerateNewID()
        {
            ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// True only when this ID is non-empty and matches other.ID; other must not be null unless
        /// this ID is null or empty.
        /// </summary>
        public bool IsPropertyEqual(PropertyData other)
        {
            //it has an ID - check that the IDs are the same
            if (!String.IsNullOrEmpty(ID) && ID == other.ID)
            {
                return true;
            }
            return false;
        }

        [SearchableProperty(true, true)]
        [DisplayProperty("Name", "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Assigning the value already held raises nothing; the same holds for Colour.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    RaisePropertyChanged("Name", oldValue, value);
                }
            }
        }

        [SearchableProperty(true, true)]
        [DisplayProperty("Colour", "Colour")]
        public virtual Color Colour
        {
            get { return _colour; }
            set
            {
                if (_colour != value)
                {
                    Color oldValue = _colour;
                    _colour = value;
                    RaisePropertyChanged("Colour", oldValue, value);
                }
            }
        }
        
        /// <summary>
        /// No change is raised when ViewOrder is set.
        /// </summary>
        public int ViewOrder 
        {
            get
            {
                return _viewOrder;
            }
            set
            {
                _viewOrder = value;
            }
        }
        
        public virtual string getPackURIForTextureImage()
        {
            return null;
        }

        /// <summary>
        /// Returns opaque black whatever a is.
        /// </summary>
        public virtual Color DefaultColour(int a)
        {
            return Color.FromArgb(255, 0, 0, 0);
        }

        public string PropertyType { get; private set; }
        
        public string FileLabel { get; protected set; }
        public virtual void copyIDFrom(PropertyData other)
        {
            ID = other.ID;
        }


        /// <summary>
        /// Shared fields first, then subclass fields; a copyProperties that sets Name or Colour
        /// again raises nothing, because the values already match.
        /// </summary>
        public virtual void copyFrom(PropertyData other)
        {
            this.copyPropertyDataFrom(other);
            this.copyProperties(other);
        }

        /// <summary>
        /// Copies the ID too, so afterwards IsPropertyEqual holds between the two; Stage and
        /// StagedProject keep their own values.
        /// </summary>
        public virtual void copyPropertyDataFrom(PropertyData other)
        {
            ID = other.ID;
            Name = other.Name;
            Colour = other.Colour;
            PropertyType = other.PropertyType;
            FileLabel = other.FileLabel;
            ViewOrder = other.ViewOrder;

            //NOT COPYING STAGE
        }

        /// <summary>
        /// otherObj must be a PropertyData: anything else becomes null, and copyPropertyDataFrom
        /// then throws on other.ID.
        /// </summary>
        public void copy_settings(object otherObj)
        {
            var other = otherObj as PropertyData;
            this.copyFrom(other);

        }

        /// <summary>
        /// Splits original on ':' and uses the second part as the label. With three parts the third
        /// is a unit tag, e.g. "p:Cohesion:%pressure" gives "Cohesion" formatted with the pressure
        /// unit of unit, and an unrecognised tag gives an empty string. Two parts give the trimmed
        /// second part ("p: Angle" gives "Angle"), one part gives original trimmed, and four or
        /// more give an error text holding original.
        /// </summary>
        public static string getActualDisplayName(string original, Units unit)
        {
            String actual = "";

            string[] words = original.Trim().Split(':');

            if (words.Length == 3)
            {
                string noUnits = words[1].Trim();
                switch (words[2].Trim())
                {
                    case "%pressure":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.PRESSURE, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%unitweight":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.PRESSURE, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%length":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.LENGTH, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%force":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.FORCE, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%bondstrength":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.BOND_STRENGTH_FORCE_PER_LENGTH, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%jointstiffness":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.JOINT_STIFFNESS_PRESSURE_PER_LENGTH, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%inertia":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.MOMENT_OF_INERTIA, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%permeability":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.PERMEABILITY, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%stiffness":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.STIFFNESS, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%angle":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.ANGLE, unit, "%u", Units.LabelLength.LONG);
                        break;
                    case "%geosynthetictensilemodulus":
                        // Built by hand from the label and unit's long force and length labels,
                        // e.g. "Modulus (force/length)".
                        actual = noUnits + " (" + unit.force(Units.LabelLength.LONG) + "/" + unit.length(Units.LabelLength.LONG) + ")";
                        break;
                    case "%weight":
                        actual = Units.GetStringWithUnit(noUnits, UnitType.WEIGHT, unit, "%u", Units.LabelLength.LONG);
                        break;
                }
            }
            else if (words.Length == 2)
            {
                actual = words[1].Trim();
            }
            else if (words.Length == 1)
            {
                actual = original.Trim();
            }
            else
            {
                actual = "ERROR WITH NAME --- " + original + " ---";
            }

            return actual;
        }
        
        /// <summary>
        /// Afterwards StagedProject is null, as for a property built with a null project.
        /// </summary>
        public virtual void ClearStagedProject()
        {
            this.StagedProject = null;
        }
    }

}
