/*
 * Lays out a docked group box for Mantel test options. It has a p-value type drop-down and three
 * numeric boxes for the permutation count, the exact cutoff and the asymptotic cutoff.
 * SetPValueType lets outside code fix the p-value type and lock it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VELMERIX;

namespace LorriLio.GUI
{
	/// <summary>
	/// Summary description for MantelTestOptionControl.
	/// </summary>
	public class MantelTestOptionControl : UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.GroupBox GB_MantelTest;
		private ZALTERO.GUI.JNumericBox NB_MantelTestPermutationNo;
		private ZALTERO.GUI.JNumericBox NB_MantelTestExactCutoff;
		private ZALTERO.GUI.JNumericBox NB_MantelTestAsymptoticCutoff;
		private System.Windows.Forms.ComboBox CB_MantelTestAlternativeType;
		/// <summary>
		/// Selects the given string in the drop-down and then disables it, so the user cannot
		/// change the choice; no code in this class turns it back on.
		/// </summary>
		public void SetPValueType( string str )
		{
			this.CB_MantelTestAlternativeType.SelectedItem = str;
			this.CB_MantelTestAlternativeType.Enabled = false;
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MantelTestOptionControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are released only on an explicit dispose, and only if the container
			// exists.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_MantelTest = new System.Windows.Forms.GroupBox();
			this.NB_MantelTestAsymptoticCutoff = new ZALTERO.GUI.JNumericBox();
			this.NB_MantelTestExactCutoff = new ZALTERO.GUI.JNumericBox();
			this.NB_MantelTestPermutationNo = new ZALTERO.GUI.JNumericBox();
			this.CB_MantelTestAlternativeType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.GB_MantelTest.SuspendLayout();
			this.SuspendLayout();
			// 
			// GB_MantelTest
			// 
			this.GB_MantelTest.Controls.Add(this.NB_MantelTestAsymptoticCutoff);
			this.GB_MantelTest.Controls.Add(this.NB_MantelTestExactCutoff);
			this.GB_MantelTest.Controls.Add(this.NB_MantelTestPermutationNo);
			this.GB_MantelTest.Controls.Add(this.CB_MantelTestAlternativeType);
			this.GB_MantelTest.Controls.Add(this.label1);
			this.GB_MantelTest.Controls.Add(this.label4);
			this.GB_MantelTest.Controls.Add(this.label6);
			this.GB_MantelTest.Controls.Add(this.label7);
			this.GB_MantelTest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GB_MantelTest.Location = new System.Drawing.Point(0, 0);
			this.GB_MantelTest.Name = "GB_MantelTest";
			this.GB_MantelTest.Size = new System.Drawing.Size(216, 120);
			this.GB_MantelTest.TabIndex = 0;
			this.GB_MantelTest.TabStop = false;
			this.GB_MantelTest.Text = "Mantel Test";
			// 
			// NB_MantelTestAsymptoticCutoff
			// 
			this.NB_MantelTestAsymptoticCutoff.Location = new System.Drawing.Point(144, 88);
			this.NB_MantelTestAsymptoticCutoff.Maximum = 0;
			this.NB_MantelTestAsymptoticCutoff.Minimum = 0;
			this.NB_MantelTestAsymptoticCutoff.Name = "NB_MantelTestAsymptoticCutoff";
			this.NB_MantelTestAsymptoticCutoff.Precision = 0;
			this.NB_MantelTestAsymptoticCutoff.Size = new System.Drawing.Size(64, 20);
			this.NB_MantelTestAsymptoticCutoff.TabIndex = 3;
			this.NB_MantelTestAsymptoticCutoff.Text = "0";
			this.NB_MantelTestAsymptoticCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_MantelTestAsymptoticCutoff.Value = 0;
			// 
			// NB_MantelTestExactCutoff
			// 
			this.NB_MantelTestExactCutoff.Location = new System.Drawing.Point(144, 64);
			this.NB_MantelTestExactCutoff.Maximum = 0;
			this.NB_MantelTestExactCutoff.Minimum = 0;
			this.NB_MantelTestExactCutoff.Name = "NB_MantelTestExactCutoff";
			this.NB_MantelTestExactCutoff.Precision = 0;
			this.NB_MantelTestExactCutoff.Size = new System.Drawing.Size(64, 20);
			this.NB_MantelTestExactCutoff.TabIndex = 3;
			this.NB_MantelTestExactCutoff.Text = "0";
			this.NB_MantelTestExactCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_MantelTestExactCutoff.Value = 0;
			// 
			// NB_MantelTestPermutationNo
			// 
			this.NB_MantelTestPermutationNo.Location = new System.Drawing.Point(144, 40);
			this.NB_MantelTestPermutationNo.Maximum = 0;
			this.NB_MantelTestPermutationNo.Minimum = 0;
			this.NB_MantelTestPermutationNo.Name = "NB_MantelTestPermutationNo";
			this.NB_MantelTestPermutationNo.Precision = 0;
			this.NB_MantelTestPermutationNo.Size = new System.Drawing.Size(64, 20);
			this.NB_MantelTestPermutationNo.TabIndex = 3;
			this.NB_MantelTestPermutationNo.Text = "0";
			this.NB_MantelTestPermutationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_MantelTestPermutationNo.Value = 0;
			// 
			// CB_MantelTestAlternativeType
			// 
			this.CB_MantelTestAlternativeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_MantelTestAlternativeType.Location = new System.Drawing.Point(144, 16);
			this.CB_MantelTestAlternativeType.Name = "CB_MantelTestAlternativeType";
			this.CB_MantelTestAlternativeType.Size = new System.Drawing.Size(64, 21);
			this.CB_MantelTestAlternativeType.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(135, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "P-Value type";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(9, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(127, 23);
			this.label4.TabIndex = 0;
			this.label4.Text = "Permutation No.";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(9, 66);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(135, 23);
			this.label6.TabIndex = 0;
			this.label6.Text = "Exact cutoff";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(9, 90);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(143, 23);
			this.label7.TabIndex = 0;
			this.label7.Text = "Asymptotic cutoff";
			// 
			// MantelTestOptionControl
			// 
			this.Controls.Add(this.GB_MantelTest);
			this.Name = "MantelTestOptionControl";
			this.Size = new System.Drawing.Size(216, 120);
			this.GB_MantelTest.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
