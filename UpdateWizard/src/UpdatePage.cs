using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Wizard.UI;

namespace UpdateWizard
{
	/// <summary>
	/// This class implements an interior wizard page to the PRL updater, and performs the updates
	/// </summary>
	public class UpdatePage : InternalWizardPage
	{
		private System.Windows.Forms.Label labelDone;
        private System.Windows.Forms.Label label1;
		private Thread thread = null;
        private System.ComponentModel.IContainer components = null;

		public UpdatePage()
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
            this.labelDone = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Name = "Banner";
            this.Banner.Subtitle = "Retrieve updates from CalriTra and install them.";
            this.Banner.Title = "Apply Updates";
            // 
            // labelStatus
            // 
            this.labelStatus.Name = "labelStatus";
            // 
            // progressBarStatus
            // 
            this.progressBarStatus.Name = "progressBarStatus";
            // 
            // labelDone
            // 
            this.labelDone.BackColor = System.Drawing.Color.White;
            this.labelDone.Location = new System.Drawing.Point(56, 120);
            this.labelDone.Name = "labelDone";
            this.labelDone.Size = new System.Drawing.Size(352, 120);
            this.labelDone.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(48, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 23);
            this.label1.TabIndex = 5;
            this.label1.Text = "Applying updates:";
            // 
            // UpdatePage
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelDone);
            this.Name = "UpdatePage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.UpdatePage_SetActive);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.labelStatus, 0);
            this.Controls.SetChildIndex(this.progressBarStatus, 0);
            this.Controls.SetChildIndex(this.labelDone, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Initializes the UI controls and starts a new background thread to update PRL files
        /// </summary>
        private void UpdatePage_SetActive(object sender, CancelEventArgs e)
		{
			SetWizardButtons( 0 );
			labelDone.Text = "";
			progressBarStatus.Visible = true;
			// Start a background thread to download the files
			thread = new Thread( new ThreadStart( ThreadProc ) );
			thread.Start();
		}

        /// <summary>
        /// This function is called when the Cancel button is pressed. It prompts the user to confirm the
        /// action by stating that the application may be rendered unusable. Implements the interface of the base
        /// class function to clean up and/or terminate any running operation in the page.
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryCancel( CancelEventArgs e )
		{
			if ( thread != null )
			{
				ThreadState ts = thread.ThreadState;
				if ( ts == ThreadState.Running || ts == ThreadState.WaitSleepJoin )
				{
					if ( MessageBox.Show( this,
						"Canceling the update may leave this application unusable,\nand require re-installation. Are you sure?",
						"Cancel Confirmation",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation,
						MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
					{
						thread.Abort();
						thread.Join( 1000 );
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
			base.OnQueryCancel( e );
		}

        /// <summary>
        /// This method is the core operation of the page. It runs on a background thread, and spawns
        /// an ApplyUpdate method for every update type defined in the FormUpdateWizard. Each ApplyUpdate
        /// method checks for a specific content type.
        /// </summary>

        private void ThreadProc()
		{
			try
			{
				bool success = true;
				Invoke( (MethodInvoker)delegate
				{
					labelStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular);
				} );
				FormUpdateWizard wiz = GetWizard() as FormUpdateWizard;
				if ( wiz != null )
				{
					UpdateBase[] updaters = wiz.Updaters;
                    int total = 0;
                    int prog = 0;
                    foreach (UpdateBase ub in updaters)
                    {
                        total += ub.UpdateWeight;
                    }

					// Check all updaters.
					// sleep does not reflect actual time spent, but if we have an update we'll take longer
					foreach (UpdateBase ub in updaters)
					{
						Invoke( (MethodInvoker)delegate
						{
							labelStatus.Text = "";
							progressBarStatus.Minimum = 1000000 - ( ( 1000 * prog ) / ub.UpdateWeight );
							progressBarStatus.Maximum = 1000000 + 1000 + ((1000 * (total - prog - ub.UpdateWeight)) / ub.UpdateWeight);
							progressBarStatus.Value = 1000000;
						} );
                        prog += ub.UpdateWeight;

                        string msg = null;
                        success &= ub.ApplyUpdate(labelStatus, progressBarStatus, ref msg);
                        if (msg != null)
                        {
                            Invoke((MethodInvoker)delegate
                            {
                                labelDone.Text += msg + "\n";
                            });
                        }
                        Thread.Sleep( 500 );
					}
				}
				Invoke( (MethodInvoker)delegate
				{
					SetWizardButtons( WizardButtons.Next | WizardButtons.Cancel );
					labelStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
					labelStatus.Text = "Update complete.";
				} );
			}
			catch ( ThreadAbortException )
			{
                UpdateBase.Log.Write("Applying updates aborted");
			}
			catch ( Exception ex )
			{
                UpdateBase.Log.Write("Applying updates failed: " + ex.Message);
				Invoke( (MethodInvoker)delegate
				{
					MessageBox.Show( this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					SetWizardButtons( WizardButtons.Cancel );
					labelStatus.Text = "Update failed, wizard cannot continue.";
				} );
			}
			Invoke( (MethodInvoker)delegate
			{
				progressBarStatus.Visible = false;
			} );
		}
	}
}
