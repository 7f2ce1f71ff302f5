/*
 * Remembers which options tab and which settings tab open first. Both start as "General" until
 * they are set.
 */
namespace LORRAVIA
{
    public class PersistentProjectData
    {
        private string _displayOptionsTabOnOpen = "General";
        public string displayOptionsTabOnOpen { get { return _displayOptionsTabOnOpen;  } set { _displayOptionsTabOnOpen = value; } }
        private string _projectSettingsTabOnOpen = "General";
        public string projectSettingsTabOnOpen { get { return _projectSettingsTabOnOpen;  } set { _projectSettingsTabOnOpen = value; } }
    }
}
