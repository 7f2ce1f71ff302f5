/*
 * Keeps user-defined equations as UserDataEntry objects, each with an ID, name, equation text,
 * origin and MathExpression parser, and stores them in one XML file. UserDataDetails owns a
 * UserDataSet keyed by entry name, plus a map from ID to name. LoadUserData fills both from a
 * DataEntries list under a header element, and SaveUserData writes the header and list back. Entry
 * setters raise an old/new-value change event only when the value differs.
 */
using Alphaleonis.Win32.Filesystem;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    public class UserDataEntry : PropertyChangedRaiser
    {
        public enum Origin
        {  
            LOCAL,
            REGISTRY
        }

        /// <summary>
        /// Origin is neither read nor written by fromXML/toXML, so loaded entries keep the origin
        /// they were constructed with.
        /// </summary>
        Origin _equation_origin;
        ulong _id;
        string _name;
        string _equation;
        public MathExpression parser;

        public UserDataEntry(Origin equation_origin, ulong id, string name, string equation, MathExpression parser)
        {
            _equation_origin = equation_origin;
            _id = id;
            _name = name;
            _equation = equation;
            this.parser = parser;
        }

        /// <summary>
        /// Copies the fields directly, without raising notifications, and attaches the given parser
        /// instead of the other entry's.
        /// </summary>
        public UserDataEntry(UserDataEntry other, MathExpression parser)
        {
            _equation_origin = other._equation_origin;
            _id = other._id;
            _name = other._name;
            _equation = other._equation;
            this.parser = parser;
        }

        public Origin EquationOrigin
        {
            get { return _equation_origin; }
            set
            {
                // Equal values return early, so reassigning the same value raises nothing. The
                // field is written before the event, so handlers reading the property see the new
                // value.
                if (value != _equation_origin)
                {
                    var oldValue = _equation_origin;
                    _equation_origin = value;
                    RaisePropertyChanged(nameof(EquationOrigin), oldValue, value);
                }
            }
        }

        public ulong ID
        {
            get { return _id; }
            set
            {
                if (value != _id)
                {
                    var oldValue = _id;
                    _id = value;
                    RaisePropertyChanged(nameof(ID), oldValue, value);
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    var oldValue = _name;
                    _name = value;
                    RaisePropertyChanged(nameof(Name), oldValue, value);
                }
            }
        }

        public string Equation
        {
            get { return _equation; }
            set
            {
                if (value != _equation)
                {
                    var oldValue = _equation;
                    _equation = value;
                    RaisePropertyChanged(nameof(Equation), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Each Item call uses the current value as its default, so a missing element leaves that
        /// property unchanged. A fresh parser is then built from the loaded equation, and its
        /// result string is discarded.
        /// </summary>
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            this.ID = xParent.Item(nameof(ID), ID);
            this.Name = xParent.Item(nameof(Name), Name);
            this.Equation = xParent.Item(nameof(Equation), Equation);
            parser = new MathExpression();
            parser.setExpression(this.Equation, out string resultString);
        }

        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item(nameof(ID), ID);
            xParent.Item(nameof(Name), Name);
            xParent.Item(nameof(Equation), Equation);
            return xParent;
        }

        /// <summary>
        /// Unlike the two-argument copy constructor, this one assigns through the setters and
        /// shares the original's parser instance.
        /// </summary>
        public UserDataEntry(UserDataEntry original)
        {
            this.ID = original.ID;
            this.Name = original.Name;
            this.Equation = original.Equation;
            this.EquationOrigin = original.EquationOrigin;
            this.parser = original.parser;
        }
    }

    /// <summary>
    /// UserDataSet represents the set equations the user can use to simplify their modeling, keyed by name.
    /// </summary>
    public class UserDataSet : LORRAVIAKeyedCollection<string, UserDataEntry>
    {
        protected override string GetKeyForItem(UserDataEntry item) { return item.Name; }
    }

    public class UserDataEqualityComparer : IEqualityComparer<UserDataEntry>
    {
        public bool Equals(UserDataEntry x, UserDataEntry y)
        {
            // Origin and parser are ignored; two entries are equal when ID, Name and Equation all
            // match.
            return (x.ID == y.ID && x.Name == y.Name && x.Equation == y.Equation) ;
        }

        public int GetHashCode(UserDataEntry ude)
        {
            return 1;
        }
    }

    public class UserDataDetails
    {
        private const UInt64 userDataStartID = 2000;

        /// <summary>
        /// Returns the smallest ID at or above 2000 that no entry uses, rescanning after each hit.
        /// For example, with IDs 2000, 2001 and 2005 it tries 2000 and 2001, then returns 2002. An
        /// empty sequence gives 2000.
        /// </summary>
        public UInt64 getNewUserID(IEnumerable<UserDataEntry> UserDataEntries)
        {
            UInt64 currentUserID = userDataStartID;
            
            bool inCollection = false;
            do
            {
                inCollection = false;
                foreach (var ude in UserDataEntries)
                {
                    if (currentUserID == ude.ID)
                    {
                        inCollection = true;
                        break;
                    }
                }
                if (inCollection)
                    currentUserID++;
            }
            while (inCollection);

            return currentUserID;
        }

        public UserDataSet UserData { get; } = new UserDataSet();
        public Dictionary<UInt64, String> UserDataIDToName { get; } = new Dictionary<UInt64, String>();
   
        public void SaveUserData(string path)
        {
            // File.Create empties an existing file or creates a new one, so earlier content is
            // gone before anything is written.
            using (var fs = File.Create(path)) // Clear File so it can be written over
                fs.Close();

            if ((System.IO.File.GetAttributes(path) & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly)
            {
                var xDoc = new XDocumentWithMetadata();

                var xUserDataDetails = new XObjectElement("UserDataHeader", typeof(UserDataDetails));
                // Entries are written in the collection's enumeration order, each tagged with its
                // runtime type.
                xUserDataDetails.Add(new XObjectElement("DataPointsCount", typeof(int), this.UserData.Count));

                string dummyOut;
                XObjectElement xUserDataListElement = new XObjectElement("DataEntries", typeof(LORRAVIAKeyedCollection<string, UserDataEntry>));
                foreach (var entry in this.UserData)
                {
                    xUserDataListElement.Add(entry.toXML(new XObjectElement("UserDataEntry", entry.GetType()), xDoc));
                }
                xUserDataDetails.Add(xUserDataListElement);
                xDoc.Save(path, xUserDataDetails, out dummyOut);
            }
        }

        public void LoadUserData(string path)
        {
            if (System.IO.File.Exists(path))
            {
                var xDoc = new XDocumentWithMetadata();

                XObjectElement xUserDataDetails = null;
                string xdocLoadLog;
                xUserDataDetails = xDoc.Load(path, out xdocLoadLog);

                if (xUserDataDetails != null)
                {
                    int dataPointsCount = xUserDataDetails.Item("DataPointsCount", 0);

                    XObjectElement xUserDataListElement = xUserDataDetails.ObjectElement("DataEntries");
                    // Only proceeds when the lookup returned a distinct child element rather than
                    // the header itself.
                    if (xUserDataListElement != null && !xUserDataListElement.Equals(xUserDataDetails))
                    {
                        foreach (XObjectElement xUserData in xUserDataListElement.ObjectElements())
                        {
                            // ID 0, empty strings and LOCAL origin remain wherever the XML element
                            // lacks a value.
                            var ude = new UserDataEntry(UserDataEntry.Origin.LOCAL, 0, string.Empty, string.Empty, null);
                            ude.fromXML(xUserData, xDoc);
                            UserData.Add(ude);

                            // Dictionary.Add throws if two loaded entries share an ID. Loading
                            // appends to whatever UserData and UserDataIDToName already hold.
                            UserDataIDToName.Add(ude.ID, ude.Name);
                        }
                    }
                }
                else
                {
                    // A null result from Load is only logged, and both collections are left as
                    // they were.
                    Log.Error("unable to load userdata due to: {xdocLoadLog}", xdocLoadLog);
                }
               
            }
        }
    }
}
