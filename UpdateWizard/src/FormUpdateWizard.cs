using System.ComponentModel;
using System.Collections;
using Wizard.UI;

namespace UpdateWizard
{
	/// <summary>
	/// This class implements a wizard sheet used to advertise and apply PRL updates to the host application
	/// </summary>
	public class FormUpdateWizard : WizardSheet
	{
        /// <summary>
        /// Updaters are kept in the order the application registered them. Duplicates are not
        /// checked, so calling a setup method twice queues two updaters.
        /// </summary>
        private ArrayList updaters = new ArrayList();
		private IContainer components = null;

		public FormUpdateWizard()
		{
			InitializeComponent();
            Pages.Add(new WelcomePage());
            Pages.Add(new CheckPage());
            Pages.Add(new UpdatePage());
            Pages.Add(new CompletePage());
		}
		protected override void Dispose( bool disposing )
		{
			if ( disposing
                && ( components != null ) )
                    components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(384, 141);
			this.Name = "FormUpdateWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Check for Updates";
		}
		#endregion

        /// <summary>
        /// Called by application to set up Firmware update
        /// </summary>
        /// <param name="path">such as "./firmware"</param>
        public void UpdateFirmware( string path )
        {
            updaters.Add(new UpdateFirmware(path));
        }

        /// <summary>
		/// Called by application to set up PRL update
		/// </summary>
		/// <param name="pathXML">such as "./firmware/manifest.xml"</param>
		/// <param name="pathPRL">such as "./ace/sys/db/prl"</param>
        public void UpdatePRL( string pathXML, string pathPRL )
		{
			updaters.Add(new UpdatePRL(pathXML, pathPRL));
		}

        /// <summary>
        /// Called by application to set up XML config update
        /// </summary>
        /// <param name="path">such as "./ace/config/config_tags.xml"</param>
        /// <param name="ns">namespace that applies to the file, must match exactly</param>
        /// <param name="description">Name of update type, like "App Configuration"</param>
        public void UpdateXML( string path, string ns, string description )
        {
            updaters.Add(new UpdateXML(path, ns, description));
        }

        /// <summary>
        /// Gets the current list of updaters
        /// </summary>
        public UpdateBase[] Updaters
		{
            get
            {
                // Builds a new array on every call, so changing it leaves the internal list
                // untouched. Every stored item must cast to UpdateBase or the copy throws.
                return (UpdateBase[]) updaters.ToArray(typeof(UpdateBase));
            }
		}
	}
}
