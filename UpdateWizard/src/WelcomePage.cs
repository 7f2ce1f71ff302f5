using System.ComponentModel;
using Wizard.UI;

namespace UpdateWizard
{
	/// <summary>
	/// This class implements an exterior wizard page to the PRL updater, and describes the PRL update process
	/// </summary>
	public class WelcomePage : ExternalWizardPage
	{
		private System.ComponentModel.IContainer components = null;
		
		public WelcomePage()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
            // 
            // WelcomePage
            // 
            this.Name = "WelcomePage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.WelcomePage_SetActive);

        }
		#endregion

		/// <summary>
		/// This is the first page, so Back is left off and only Next and Cancel are enabled.
		/// </summary>
		private void WelcomePage_SetActive(object sender, CancelEventArgs e)
		{
			SetWizardButtons( WizardButtons.Next | WizardButtons.Cancel );
		}
	}
}
