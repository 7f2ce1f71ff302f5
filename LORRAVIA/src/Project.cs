/*
 * Holds per-project state: location and title, dirty flag, description settings, units, undo/redo
 * manager, active operation, groups, dialog states and display format strings. Several properties
 * raise change notifications only when the value actually changes. Setting Location also derives
 * Title from the file name. Clearing the dirty flag raises ProjectSaved, and notifyAfterSave
 * records the top undo action's ID as CleanActionID. Many hooks are virtual and empty, so derived
 * project types can override them.
 */
using Alphaleonis.Win32.Filesystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Media3D;

namespace LORRAVIA
{
    public class Project : PropertyChangedRaiser, IUndoRedoContainer, IActiveOperationContainer
    {
        private string _location;
        private string _title;
        /// <summary>
        /// Starts true, the constructor replaces it with tempLoc, and it becomes false as soon as
        /// Location is assigned.
        /// </summary>
        private bool _isNewNoLocation = true;
        private bool _isDirty;

        private DescriptionSettings _descriptionSetting;

        public DateTime _lastFileSaveTime;

        // used for sifting. Can be disabled on a project by project basis.
        public bool DisableUndoRedoForTempGeomOperation;

        /// <summary>
        /// The setter never stores null or an empty string; both become IDLE_OPERATION.
        /// </summary>
        private string _activeOperation = Project.IDLE_OPERATION;
        /// <summary>
        /// Stays null until InitializeDefaultGroups runs or a collection is assigned.
        /// </summary>
        private ObservableCollection<GroupModel> _definedGroups = null;

        public const string IDLE_OPERATION = "Idle";
        protected InfoViewOptions _infoviewOptions;

        public double file_saved_version;

        /// <summary>
        /// Created on first read of DialogStates.
        /// </summary>
        private Dictionary<string, Hashtable> _dialogStates = null;

        public Project(string location, bool tempLoc, ILongActionHandler longActionHandler, string tempTitle)
        {
            _location = location;
            _isNewNoLocation = tempLoc;
            LongActionHandler = longActionHandler;

            // getDefaultUnitSystem is virtual and called here, so a derived override runs before
            // the derived constructor body.
            Units = new Units(getDefaultUnitSystem());

            file_saved_version = 0.0;
            CleanActionID = "";

            // The manager receives this project, which provides the pre- and post-action hooks
            // below.
            this.UndoRedoManager = new UndoRedoManager(this);

            // tempTitle only feeds the description settings. Title stays null until Location is
            // assigned, because the constructor writes the field directly.
            _descriptionSetting = new DescriptionSettings(tempTitle);
        }

        protected virtual Units.UnitSystem getDefaultUnitSystem()
        {
            return Units.UnitSystem.RFC_METRIC_KPA;
        }

        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                if (_location != value)
                {
                    string oldVal = _location;
                    // The path is normalized before it is stored, and the notification carries the
                    // normalized path.
                    string newVal = LORRAVIAPersistence.getPathWithoutSpacesAtEnd(value, false);
                    _location = newVal;
                    _isNewNoLocation = false;
                    RaisePropertyChanged("Location", oldVal, newVal);
                    // Title is derived after the Location notification, so Location listeners
                    // still see the old title.
                    Title = getDefaultTitle();
                }
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    string oldVal = _title;
                    _title = value;
                    RaisePropertyChanged("Title", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Example: "C:\p\Bridge.rfc" gives "Bridge". If the call throws or returns null, the raw
        /// Location is used as the title.
        /// </summary>
        public string getDefaultTitle()
        {
            string fileName = null;
            try
            {
                fileName = Path.GetFileNameWithoutExtension(_location);
            }
            catch (Exception e)
            {
                fileName = null;
            }
            if (fileName == null)
            {
                fileName = this.Location;
            }
            return fileName;
        }


        public bool IsNewNoLocation
        {
            get
            {
                return _isNewNoLocation;
            }
            set
            {
                _isNewNoLocation = value;
            }
        }

        public bool IsModified
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    bool oldVal = _isDirty;
                    _isDirty = value;
                    RaisePropertyChanged("IsModified", oldVal, value);

                    // Only a change to false raises ProjectSaved; becoming dirty raises only the
                    // property change.
                    if (!_isDirty)
                    {
                        // changes have been committed to disk. By default, these parameters will be invariate from those of the last save. These may be changed elsewhere in the class hierarchy.
                        OnChangesSaved();
                    }
                }

            }
        }

        // event for when changes are saved. Can be listened to.
        public event EventHandler ProjectSaved;

        private void OnChangesSaved()
        {
            if (ProjectSaved != null)
            {
                ProjectSaved(this, EventArgs.Empty);
            }
        }

        public DescriptionSettings DescriptionSetting
        {
            get { return _descriptionSetting; }
        }

        public DateTime LastFileSaveTime
        {
            get
            {
                return _lastFileSaveTime;
            }
            set
            {
                _lastFileSaveTime = value;
            }
        }

        public UndoRedoManager UndoRedoManager { get; protected set; }
        /// <summary>
        /// Virtual, so a derived project can direct callers to another manager; this class returns
        /// UndoRedoManager.
        /// </summary>
        public virtual UndoRedoManager CurrentUndoRedoManager
        {
            get
            {
                return this.UndoRedoManager;
            }
        }

        /// <summary>
        /// Identifier for when the project is in the current modified status. used to cross reference with undo/redo actions and if the data is dirty. This is keyed to an action ID
        /// </summary>
        public string CleanActionID { get; set; }

        // for additional project settings / actions to do pre and post calculations within an undo redo manager to keep it updated / easier (don't have to do it individually)
        public virtual void AddPreActions(UndoableAction action)
        {
        }

        /// <summary>
        /// This and the neighbouring action hooks do nothing here. UndoRedoManager can call them
        /// around actions, and derived projects can override them.
        /// </summary>
        public virtual void DoPreActions(UndoableAction action)
        {
        }

        public virtual void AddPostActions(UndoableAction action)
        {
        }

        public virtual void DoPostActions(UndoableAction action)
        {
        }

        /// <summary>
        /// Returns null in this class. An override can supply the list; the next method works the
        /// same way.
        /// </summary>
        public virtual List<string> GetApplicableRoles()
        {
            return null;
        }

        public virtual List<string> GetApplicableCuttingPlaneSpecialLayers()
        {
            return null;
        }
        public ObservableCollection<GroupModel> DefinedGroups
        {
            get
            {
                return _definedGroups;
            }
            set
            {
                // Compares references, so only replacing the whole collection raises this. Adding
                // groups inside it does not.
                if (_definedGroups != value)
                {
                    _definedGroups = value;
                    RaisePropertyChanged("DefinedGroups");
                }
            }
        }

        // initializes the groups to default values
        protected void InitializeDefaultGroups()
        {
            // Replaces any existing collection with five groups, "Group 1" to "Group 5", coloured
            // from DefaultColors[0] to [4]. DefaultColors needs at least five entries.
            DefinedGroups = new ObservableCollection<GroupModel>();
            for (int i = 0; i < 5; i++)
            {
                DefinedGroups.Add(new GroupModel(string.Format("Group {0}", i + 1), GroupModel.DefaultColors[i]));
            }
        }

        public virtual void notifyAfterSave()
        {
            // Clearing the flag first means ProjectSaved handlers run before CleanActionID is
            // updated.
            this.IsModified = false;

            int numItems = UndoRedoManager.UndoStack.Count;
            if (numItems == 0)
            {
                // intialize to empty file
                CleanActionID = "";
            }
            else
            {
                // The last undo entry marks the saved state. With 3 entries, index 2's ID is
                // stored; an empty stack gives "", as at construction.
                CleanActionID = UndoRedoManager.UndoStack[numItems - 1].ID;
            }
        }

        public virtual void notifyAfterLoad(out string log)
        {
            log = "";
            // Also raises ProjectSaved if the project was dirty. The log is always empty in this
            // class.
            this.IsModified = false;
        }

        public string ActiveOperation
        {
            get
            {
                return _activeOperation;
            }
            set
            {
                string val = value;
                if (val == null || val == "")
                {
                    val = Project.IDLE_OPERATION;
                }
                if (_activeOperation != val)
                {
                    string oldVal = _activeOperation;
                    _activeOperation = val;
                    RaisePropertyChanged("ActiveOperation", oldVal, _activeOperation);
                }
            }
        }

        public bool IsIdleOperation
        {
            get
            {
                // Also treats "" as idle, although the setter never stores it.
                return _activeOperation == IDLE_OPERATION || _activeOperation == "";
            }
        }

        public Units Units { get; private set; }

        // hashing for selected group in multiple windows
        protected Dictionary<string, String> windowLastItemSelectedLookup = new Dictionary<string, string>();
        public void SetWindowLastItemSelected(string window_name, string item_group_name)
        {
            // Blank window or group names are ignored, and a later call for the same window
            // overwrites the earlier one.
            if (!string.IsNullOrWhiteSpace(window_name) && !string.IsNullOrWhiteSpace(item_group_name))
            {
                windowLastItemSelectedLookup[window_name] = item_group_name;
            }
        }
        public string GetWindowLastItemSelected(string window_name)
        {
            if (!string.IsNullOrWhiteSpace(window_name) && windowLastItemSelectedLookup.ContainsKey(window_name))
            {
                return windowLastItemSelectedLookup[window_name];
            }
            // An unknown or blank window name gives an empty string, not null.
            return string.Empty;
        }
        public InfoViewOptions infoviewOptions
        {
            get
            {
                return _infoviewOptions;
            }
        }

        public ILongActionHandler LongActionHandler { get; private set; }

        // since we have different formats for different units, we should have a project available string format so that we don't have to create extraneous strings during unit conversions, using the default one allows 
        // generators to still have defaults
        public void SetFormatString(string type, int num_decimal_places)
        {
            // Example: 3 places builds "{0:0.###}", which shows at most three decimals and drops
            // trailing zeros, so 2.34567 shows as "2.346" and 2.5 as "2.5".
            string format = "{0:0.";
            for (int i = 0; i < num_decimal_places; i++)
            {
                format += "#";
            }
            format += "}";

            SetFormatString(type, format);
        }

        public void SetFormatString(string type, string value)
        {
            // Adds a new type or overwrites an existing one.
            if (formatStringLookup.ContainsKey(type))
            {
                formatStringLookup[type] = value;
            }
            else
            {
                formatStringLookup.Add(type, value);
            }

        }

        // GUI data
        protected Dictionary<string, string> formatStringLookup = new Dictionary<string, string>();

        public string GetFormatString(string type)
        {
            if (formatStringLookup.ContainsKey(type))
            {
                return formatStringLookup[type];
            }
            else
            {
                // An unregistered type falls back to plain "{0}" formatting.
                return "{0}";
            }
        }

        public virtual void update_affects_flags_for_action(UndoableAction action)
        {
        }

        public Dictionary<string, Hashtable> DialogStates
        {
            get
            {
                // Never returns null; callers can add states straight away.
                if (_dialogStates == null)
                {
                    _dialogStates = new Dictionary<string, Hashtable>();
                }
                return _dialogStates;
            }
        }
    }
}
