/*
 * Models a named, coloured group with optional transparency, raising a property-change
 * notification when a public setter receives a different value. Both public constructors assign a
 * fresh GUID string, so a group copied through the copy constructor is a distinct group, while
 * Clone keeps the original GUID. Loading goes through the private constructor and then fromXML,
 * which reassigns the GUID and every field from the element; toXML writes the same five names
 * back. GroupSummaryObject carries a name, colour and GUID without change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace LORRAVIA
{
    public class GroupModel : PropertyChangedRaiser, ICloneable, IXMLConvertible
    {
        public const string UngroupedString = "Ungrouped";
        public const string MultipleSelectionString = "Multiple Assigned";

        public const string FileSectionLabel = "GroupDefinitions";
        /// <summary>
        /// Only the public constructor and fromXML assign this, and toXML writes it out, so a group
        /// keeps its identity through a save and load.
        /// </summary>
        public string GUID { get; private set; }

        string _groupName;
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                // Comparing first means that assigning the current name raises no notification;
                // the other three setters follow the same rule.
                if (_groupName != value)
                {
                    _groupName = value;
                    this.RaisePropertyChanged("GroupName");
                }
            }
        }

        Color _groupColour;
        public Color GroupColour
        {
            get { return _groupColour; }
            set
            {
                if (_groupColour != value)
                {
                    _groupColour = value;
                    this.RaisePropertyChanged("GroupColour");
                }
            }
        }

        bool _groupSetsTransparency;
        public bool GroupSetsTransparency
        {
            get { return _groupSetsTransparency; }
            set
            {
                if (_groupSetsTransparency != value)
                {
                    _groupSetsTransparency = value;
                    this.RaisePropertyChanged("GroupSetsTransparency");
                }
            }
        }

        double _groupTransparency = 0.15;
        public double GroupTransparency
        {
            get { return _groupTransparency; }
            set
            {
                if (_groupTransparency != value)
                {
                    _groupTransparency = value;
                    this.RaisePropertyChanged("GroupTransparency");
                }
            }
        }

        #region Color Constants
        public const double BlendMaxFactor = 0.7;
        public const double BlendStepSize = 0.2;
        /// <summary>
        /// Ten colours in a read-only wrapper, so callers cannot add, remove or replace entries
        /// through it.
        /// </summary>
        public static readonly ReadOnlyCollection<Color> DefaultColors = new ReadOnlyCollection<Color>(new List<Color>()
            {
                Colors.Red, Colors.Yellow, Colors.Orange, Colors.Brown, Colors.AliceBlue, Colors.Green, Colors.Chartreuse, Colors.Coral, Colors.DarkGoldenrod, Colors.DeepPink
            });
        #endregion 

        /// <summary>
        /// Memberwise copy, so the clone shares the GUID of the original, unlike a group built by
        /// the copy constructor.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Goes through the setters, so notifications fire only for the values that differ; the
        /// name and GUID stay unchanged.
        /// </summary>
        public void CopyPropertiesFrom(GroupModel other)
        {
            GroupColour = other.GroupColour;
            GroupSetsTransparency = other.GroupSetsTransparency;
            GroupTransparency = other.GroupTransparency;
        }

        /// <summary>
        /// Just to avoid the possibility of calling it without the required peramters, made it private
        /// </summary>
        private GroupModel() { }

        /// <summary>
        /// Sets backing fields directly, so construction raises no property-change notification.
        /// </summary>
        public GroupModel(string name, Color colour)
        {
            GUID = Guid.NewGuid().ToString();
            _groupName = name;
            _groupColour = colour;
        }

        /// <summary>
        /// Chains to the name-and-colour constructor, so the copy gets a new GUID, then copies both
        /// transparency fields.
        /// </summary>
        public GroupModel(GroupModel other) : this(other._groupName, other._groupColour)
        {
            _groupSetsTransparency = other._groupSetsTransparency;
            _groupTransparency = other._groupTransparency;
        }

        #region Convenience Methods for Reading from File
        /// <summary>
        /// The private constructor leaves GUID and name null until fromXML assigns them from the
        /// element.
        /// </summary>
        public static GroupModel GetGroupFromFile(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            GroupModel newGroup = new GroupModel();
            newGroup.fromXML(xElement, xDoc);
            return newGroup;
        }
        #endregion

        #region IXMLConvertible Implementation

        /// <summary>
        /// Assigns backing fields rather than properties, so loading raises no change
        /// notifications.
        /// </summary>
        public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc) 
        {
            GUID = xElement.Item(nameof(GUID), GUID);
            _groupName = xElement.Item(nameof(GroupName), _groupName);
            _groupColour = xElement.Item(nameof(GroupColour), _groupColour);
            _groupSetsTransparency = xElement.Item(nameof(GroupSetsTransparency), _groupSetsTransparency);
            _groupTransparency = xElement.Item(nameof(GroupTransparency), _groupTransparency);
        }

        /// <summary>
        /// The literal names equal the nameof values that fromXML reads. Returns the element that
        /// was passed in.
        /// </summary>
        public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            xElement.Item(nameof(GUID), GUID);
            xElement.Item("GroupName", _groupName);
            xElement.Item("GroupColour", _groupColour);
            xElement.Item("GroupSetsTransparency", _groupSetsTransparency);
            xElement.Item("GroupTransparency", _groupTransparency);

            return xElement;
        }
        #endregion
    }

    /// <summary>
    /// This class is instantiated when a new group is created, and is immediately sent on to all UserControls with Group context
    /// 
    /// So... this object informs the usercontrols what group to change the values for
    /// </summary>
    public class GroupSummaryObject
    {
        public string GroupName { get; private set; }
        public Color GroupColour { get; private set; }

        public string GUID { get; private set; }

        /// <summary>
        /// Without a uid, GUID is the empty string.
        /// </summary>
        public GroupSummaryObject(string name, Color colour, string uid = "")
        {
            GroupName = name;
            GroupColour = colour;
            GUID = uid;
        }
    }
}
