// Stand-in for the wizard dialog of the third-party tab/wizard/menu control library (VELMERIX.Forms.WizardDialog),
// which no registry serves. It is a Windows Forms Form filled by a WizardControl: Finish closes it with OK,
// Cancel with Cancel.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VELMERIX.Controls;

namespace VELMERIX.Forms
{
	/// <summary>
	/// Base form of a wizard. Subclasses add pages to wizardControl and check each step in OnNextClick.
	/// </summary>
	public class WizardDialog : Form
	{
		protected WizardControl wizardControl;

		public WizardDialog()
		{
			this.wizardControl = new WizardControl();
			this.SuspendLayout();
			// 
			// wizardControl
			// 
			this.wizardControl.Dock = DockStyle.Fill;
			this.wizardControl.Name = "wizardControl";
			this.wizardControl.NextClick += new CancelEventHandler(this.OnNextClick);
			this.wizardControl.FinishClick += new EventHandler(this.wizardControl_FinishClick);
			this.wizardControl.CancelClick += new EventHandler(this.wizardControl_CancelClick);
			// 
			// WizardDialog
			// 
			this.Controls.Add(this.wizardControl);
			this.Name = "WizardDialog";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Called when Next is pressed, before the wizard moves on; setting e.Cancel keeps the current page.
		/// </summary>
		protected virtual void OnNextClick(object sender, CancelEventArgs e)
		{
		}

		private void wizardControl_FinishClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void wizardControl_CancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
