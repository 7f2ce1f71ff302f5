using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Wizard.UI;

namespace UpdateWizard
{
	/// <summary>
	/// This class implements an interior wizard page to the PRL updater, and initiates the update checks
	/// </summary>
	public class CheckPage : InternalWizardPage
	{
		private System.Windows.Forms.Label labelToDo;
        private System.Windows.Forms.Label label1;
		private Thread thread = null;
        private System.ComponentModel.IContainer components = null;

		public CheckPage()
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
            this.labelToDo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Name = "Banner";
            this.Banner.Subtitle = "Determine which files need to be updated.";
            this.Banner.Title = "Check for Updates";
            // 
            // labelStatus
            // 
            this.labelStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelStatus.Name = "labelStatus";
            // 
            // progressBarStatus
            // 
            this.progressBarStatus.Name = "progressBarStatus";
            // 
            // labelToDo
            // 
            this.labelToDo.BackColor = System.Drawing.Color.White;
            this.labelToDo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelToDo.Location = new System.Drawing.Point(56, 120);
            this.labelToDo.Name = "labelToDo";
            this.labelToDo.Size = new System.Drawing.Size(352, 120);
            this.labelToDo.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(56, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 23);
            this.label1.TabIndex = 4;
            this.label1.Text = "Checking for updates:";
            // 
            // CheckPage
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelToDo);
            this.Name = "CheckPage";
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.CheckPage_SetActive);
            this.Controls.SetChildIndex(this.labelToDo, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.Controls.SetChildIndex(this.labelStatus, 0);
            this.Controls.SetChildIndex(this.progressBarStatus, 0);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Initializes the UI controls and starts a new background thread to check for updated files
        /// </summary>
        private void CheckPage_SetActive(object sender, CancelEventArgs e)
		{
			SetWizardButtons( 0 );
			labelToDo.Text = "";
			progressBarStatus.Visible = true;
			// Start a background thread to do the update check
			thread = new Thread( new ThreadStart( ThreadProc ) );
			thread.Start();
		}

        /// <summary>
        /// This function is called when the Cancel button is pressed. Implement this interface to
        /// clean up and/or terminate any running operation in the page.
        /// </summary>
        /// <param name="e"></param>
		public override void OnQueryCancel( CancelEventArgs e )
		{
			if ( thread != null )
			{
				ThreadState ts = thread.ThreadState;
				if ( ts == ThreadState.Running || ts == ThreadState.WaitSleepJoin )
				{
					thread.Abort();
					thread.Join( 1000 );
				}
			}
			base.OnQueryCancel( e );
		}

        /// <summary>
        /// This method is the core operation of the page. It runs on a background thread, and spawns
        /// a CheckUpdate method for every update type defined in the FormUpdateWizard. Each CheckUpdate
        /// method checks for a specific content type.
        /// </summary>
        private void ThreadProc()
		{
			try
			{
                bool updates = false;
				Invoke( (MethodInvoker)delegate
				{
					labelStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular);
				} );
				FormUpdateWizard wiz = GetWizard() as FormUpdateWizard;
				if ( wiz != null )
				{
					UpdateBase[] updaters = wiz.Updaters;
					// Check all updaters.
					// sleep does not reflect actual time spent, but if we have an update we'll take longer
					for ( int i = 0; i < updaters.Length; ++i )
					{
						Invoke( (MethodInvoker)delegate
						{
							labelStatus.Text = "";
							progressBarStatus.Minimum = ( 1000 - i ) * 1000;
							progressBarStatus.Maximum = ( 1000 + updaters.Length - i ) * 1000;
							progressBarStatus.Value = 1000000;
						} );
                        string msg = null;
						updates |= updaters[i].CheckUpdate( labelStatus, progressBarStatus, ref msg );
                        if (msg != null)
                        {
                            Invoke((MethodInvoker)delegate
                            {
                                labelToDo.Text += msg + "\n";
                            });
                        }
                        Thread.Sleep(500);
					}
				}
				Invoke( (MethodInvoker)delegate
				{
				labelStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
                if (updates)
                {
                    SetWizardButtons(WizardButtons.Next | WizardButtons.Cancel);
                    labelStatus.Text = "Ready to apply updates, press Next to proceed...";
                }
                else
                {
                    SetWizardButtons(WizardButtons.Finish | WizardButtons.Cancel);
                    labelStatus.Text = "No updates available for this application.";
                }
				} );
			}
			catch ( ThreadAbortException )
			{
                UpdateBase.Log.Write("Checking for updates aborted");
			}
			catch ( Exception ex )
			{
                UpdateBase.Log.Write("Checking for updates failed: " + ex.Message);
				Invoke( (MethodInvoker)delegate
				{
					MessageBox.Show( this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					SetWizardButtons( WizardButtons.Cancel );
					labelStatus.Text = "Failed while checking for updates, wizard cannot continue.";
				} );
			}
			Invoke( (MethodInvoker)delegate
			{
				progressBarStatus.Visible = false;
			} );
		}
	}
}
