/*
 * Shows the wizard's closing success notice on an exterior page with a sidebar image. When the
 * page becomes active it offers Finish and Cancel. When it loads, it replaces the sidebar image
 * that InitializeComponent read from the resource file with one built from an embedded bitmap
 * resource.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using Wizard.UI;

namespace UpdateWizard
{
	/// <summary>
	/// This class implements an end-of-wizard completion notice page
	/// </summary>
	public class CompletePage : ExternalWizardPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label label2;
        private System.ComponentModel.IContainer components = null;
		
		public CompletePage()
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CompletePage));
            this.label1 = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Sidebar
            // 
            this.Sidebar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Sidebar.BackgroundImage")));
            this.Sidebar.Name = "Sidebar";
            this.Sidebar.Size = new System.Drawing.Size(165, 320);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 64);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "CompletePage";
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(176, 8);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(288, 28);
            this.titleLabel.TabIndex = 2;
            this.titleLabel.Text = "Success!";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(192, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(264, 24);
            this.label2.TabIndex = 3;
            this.label2.Text = "Your CalriTra application is now up-to-date!";
            // 
            // CompletePage
            // 
            this.Controls.Add(this.label2);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.label1);
            this.Name = "CompletePage";
            this.Size = new System.Drawing.Size(465, 320);
            this.Load += new System.EventHandler(this.CompletePage_Load);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CompletePage_SetActive);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.Sidebar, 0);
            this.Controls.SetChildIndex(this.titleLabel, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.ResumeLayout(false);
        }
		#endregion

		private void CompletePage_SetActive(object sender, CancelEventArgs e)
		{
			SetWizardButtons( WizardButtons.Finish | WizardButtons.Cancel );
		}

		/// <summary>
		/// Load runs after the constructor's InitializeComponent, so this embedded bitmap is the
		/// sidebar image the user finally sees.
		/// </summary>
		private void CompletePage_Load(object sender, System.EventArgs e)
		{
			// Kluge to get around Designer's changing our path to the image
        	Sidebar.BackgroundImage = new Bitmap( GetType(), "Bitmaps.Sidebar.bmp" );
        }
	}
}
