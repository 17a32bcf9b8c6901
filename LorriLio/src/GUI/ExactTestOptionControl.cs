/*
 * Builds a docked group box of options for the exact test. It holds a method drop-down and six
 * numeric boxes, each with a label beside it. The only runtime logic is the selection handler on
 * the drop-down. Each time the method index changes, the handler switches the numeric boxes on or
 * off to match that method. Values are only set up here at design time, so the handler alone
 * decides which fields the user can edit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VELMERIX;

namespace LorriLio.GUI
{
	/// <summary>
	/// Summary description for ExactTestOptionControl.
	/// </summary>
	public class ExactTestOptionControl : UserControl
	{
		private System.Windows.Forms.GroupBox GB_ExactTest;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox CB_ExactTestMethod;
		private System.Windows.Forms.Label label2;
		private ZALTERO.GUI.JNumericBox NB_ExactTestMaxIterationNo;
		private System.Windows.Forms.Label label3;
		private ZALTERO.GUI.JNumericBox NB_ExactTestDememorizationNo;
		private System.Windows.Forms.Label label4;
		private ZALTERO.GUI.JNumericBox NB_ExactTestConvergenceBound;
		private System.Windows.Forms.Label label5;
		private ZALTERO.GUI.JNumericBox NB_ExactTestBatchNo;
		private System.Windows.Forms.Label label6;
		private ZALTERO.GUI.JNumericBox NB_ExactTestPermutationNo;
		private System.Windows.Forms.Label label7;
		private ZALTERO.GUI.JNumericBox NB_ExactTestPermutationCutoff;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExactTestOptionControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true when the control is disposed explicitly, so only then are the
			// child components released; the null check covers a container that was never created.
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
			this.GB_ExactTest = new System.Windows.Forms.GroupBox();
			this.NB_ExactTestMaxIterationNo = new ZALTERO.GUI.JNumericBox();
			this.CB_ExactTestMethod = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.NB_ExactTestDememorizationNo = new ZALTERO.GUI.JNumericBox();
			this.NB_ExactTestConvergenceBound = new ZALTERO.GUI.JNumericBox();
			this.NB_ExactTestBatchNo = new ZALTERO.GUI.JNumericBox();
			this.NB_ExactTestPermutationNo = new ZALTERO.GUI.JNumericBox();
			this.NB_ExactTestPermutationCutoff = new ZALTERO.GUI.JNumericBox();
			this.GB_ExactTest.SuspendLayout();
			this.SuspendLayout();
			// 
			// GB_ExactTest
			// 
			this.GB_ExactTest.Controls.Add(this.NB_ExactTestMaxIterationNo);
			this.GB_ExactTest.Controls.Add(this.CB_ExactTestMethod);
			this.GB_ExactTest.Controls.Add(this.label1);
			this.GB_ExactTest.Controls.Add(this.label2);
			this.GB_ExactTest.Controls.Add(this.label3);
			this.GB_ExactTest.Controls.Add(this.label4);
			this.GB_ExactTest.Controls.Add(this.label5);
			this.GB_ExactTest.Controls.Add(this.label6);
			this.GB_ExactTest.Controls.Add(this.label7);
			this.GB_ExactTest.Controls.Add(this.NB_ExactTestDememorizationNo);
			this.GB_ExactTest.Controls.Add(this.NB_ExactTestConvergenceBound);
			this.GB_ExactTest.Controls.Add(this.NB_ExactTestBatchNo);
			this.GB_ExactTest.Controls.Add(this.NB_ExactTestPermutationNo);
			this.GB_ExactTest.Controls.Add(this.NB_ExactTestPermutationCutoff);
			this.GB_ExactTest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GB_ExactTest.Location = new System.Drawing.Point(0, 0);
			this.GB_ExactTest.Name = "GB_ExactTest";
			this.GB_ExactTest.Size = new System.Drawing.Size(224, 192);
			this.GB_ExactTest.TabIndex = 0;
			this.GB_ExactTest.TabStop = false;
			this.GB_ExactTest.Text = "Exact Test";
			// 
			// NB_ExactTestMaxIterationNo
			// 
			this.NB_ExactTestMaxIterationNo.Location = new System.Drawing.Point(152, 40);
			this.NB_ExactTestMaxIterationNo.Maximum = 0;
			this.NB_ExactTestMaxIterationNo.Minimum = 0;
			this.NB_ExactTestMaxIterationNo.Name = "NB_ExactTestMaxIterationNo";
			this.NB_ExactTestMaxIterationNo.Precision = 0;
			this.NB_ExactTestMaxIterationNo.Size = new System.Drawing.Size(64, 20);
			this.NB_ExactTestMaxIterationNo.TabIndex = 3;
			this.NB_ExactTestMaxIterationNo.Text = "0";
			this.NB_ExactTestMaxIterationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ExactTestMaxIterationNo.Value = 0;
			// 
			// CB_ExactTestMethod
			// 
			this.CB_ExactTestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_ExactTestMethod.Location = new System.Drawing.Point(152, 16);
			this.CB_ExactTestMethod.Name = "CB_ExactTestMethod";
			this.CB_ExactTestMethod.Size = new System.Drawing.Size(64, 21);
			this.CB_ExactTestMethod.TabIndex = 1;
			this.CB_ExactTestMethod.SelectedIndexChanged += new System.EventHandler(this.CB_ExactTestMethod_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 19);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "Method";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(144, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Maximal iteration No.";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 66);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(136, 23);
			this.label3.TabIndex = 0;
			this.label3.Text = "Dememorization No.";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 90);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 23);
			this.label4.TabIndex = 0;
			this.label4.Text = "Convergence bound";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 114);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 23);
			this.label5.TabIndex = 0;
			this.label5.Text = "Batch No.";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 139);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(128, 23);
			this.label6.TabIndex = 0;
			this.label6.Text = "Permutation No.";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 162);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(136, 23);
			this.label7.TabIndex = 0;
			this.label7.Text = "Method switch cutoff";
			// 
			// NB_ExactTestDememorizationNo
			// 
			this.NB_ExactTestDememorizationNo.Location = new System.Drawing.Point(152, 64);
			this.NB_ExactTestDememorizationNo.Maximum = 0;
			this.NB_ExactTestDememorizationNo.Minimum = 0;
			this.NB_ExactTestDememorizationNo.Name = "NB_ExactTestDememorizationNo";
			this.NB_ExactTestDememorizationNo.Precision = 0;
			this.NB_ExactTestDememorizationNo.Size = new System.Drawing.Size(64, 20);
			this.NB_ExactTestDememorizationNo.TabIndex = 3;
			this.NB_ExactTestDememorizationNo.Text = "0";
			this.NB_ExactTestDememorizationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ExactTestDememorizationNo.Value = 0;
			// 
			// NB_ExactTestConvergenceBound
			// 
			this.NB_ExactTestConvergenceBound.Location = new System.Drawing.Point(152, 88);
			this.NB_ExactTestConvergenceBound.Maximum = 0;
			this.NB_ExactTestConvergenceBound.Minimum = 0;
			this.NB_ExactTestConvergenceBound.Name = "NB_ExactTestConvergenceBound";
			this.NB_ExactTestConvergenceBound.Precision = 0;
			this.NB_ExactTestConvergenceBound.Size = new System.Drawing.Size(64, 20);
			this.NB_ExactTestConvergenceBound.TabIndex = 3;
			this.NB_ExactTestConvergenceBound.Text = "0";
			this.NB_ExactTestConvergenceBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ExactTestConvergenceBound.Value = 0;
			// 
			// NB_ExactTestBatchNo
			// 
			this.NB_ExactTestBatchNo.Location = new System.Drawing.Point(152, 112);
			this.NB_ExactTestBatchNo.Maximum = 0;
			this.NB_ExactTestBatchNo.Minimum = 0;
			this.NB_ExactTestBatchNo.Name = "NB_ExactTestBatchNo";
			this.NB_ExactTestBatchNo.Precision = 0;
			this.NB_ExactTestBatchNo.Size = new System.Drawing.Size(64, 20);
			this.NB_ExactTestBatchNo.TabIndex = 3;
			this.NB_ExactTestBatchNo.Text = "0";
			this.NB_ExactTestBatchNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ExactTestBatchNo.Value = 0;
			// 
			// NB_ExactTestPermutationNo
			// 
			this.NB_ExactTestPermutationNo.Location = new System.Drawing.Point(152, 136);
			this.NB_ExactTestPermutationNo.Maximum = 0;
			this.NB_ExactTestPermutationNo.Minimum = 0;
			this.NB_ExactTestPermutationNo.Name = "NB_ExactTestPermutationNo";
			this.NB_ExactTestPermutationNo.Precision = 0;
			this.NB_ExactTestPermutationNo.Size = new System.Drawing.Size(64, 20);
			this.NB_ExactTestPermutationNo.TabIndex = 3;
			this.NB_ExactTestPermutationNo.Text = "0";
			this.NB_ExactTestPermutationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ExactTestPermutationNo.Value = 0;
			// 
			// NB_ExactTestPermutationCutoff
			// 
			this.NB_ExactTestPermutationCutoff.Location = new System.Drawing.Point(152, 160);
			this.NB_ExactTestPermutationCutoff.Maximum = 0;
			this.NB_ExactTestPermutationCutoff.Minimum = 0;
			this.NB_ExactTestPermutationCutoff.Name = "NB_ExactTestPermutationCutoff";
			this.NB_ExactTestPermutationCutoff.Precision = 0;
			this.NB_ExactTestPermutationCutoff.Size = new System.Drawing.Size(64, 20);
			this.NB_ExactTestPermutationCutoff.TabIndex = 3;
			this.NB_ExactTestPermutationCutoff.Text = "0";
			this.NB_ExactTestPermutationCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ExactTestPermutationCutoff.Value = 0;
			// 
			// ExactTestOptionControl
			// 
			this.Controls.Add(this.GB_ExactTest);
			this.Name = "ExactTestOptionControl";
			this.Size = new System.Drawing.Size(224, 192);
			this.GB_ExactTest.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Maps each method index to a fixed enable pattern for the six numeric boxes, so only the
		/// inputs that apply to the chosen method stay editable.
		/// </summary>
		private void CB_ExactTestMethod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// An index of -1 or above 3 matches no case, so the boxes keep their current enabled
			// state.
			switch(this.CB_ExactTestMethod.SelectedIndex)
			{
				// Index 0 leaves all six boxes editable.
				case 0:
					this.NB_ExactTestMaxIterationNo.Enabled = true;
					this.NB_ExactTestDememorizationNo.Enabled = true;
					this.NB_ExactTestConvergenceBound.Enabled = true;
					this.NB_ExactTestBatchNo.Enabled = true;
					this.NB_ExactTestPermutationNo.Enabled = true;
					this.NB_ExactTestPermutationCutoff.Enabled = true;
					break;
				// Index 1 keeps the four iteration-related boxes and disables both permutation
				// boxes.
				case 1:
					this.NB_ExactTestMaxIterationNo.Enabled = true;
					this.NB_ExactTestDememorizationNo.Enabled = true;
					this.NB_ExactTestConvergenceBound.Enabled = true;
					this.NB_ExactTestBatchNo.Enabled = true;
					this.NB_ExactTestPermutationNo.Enabled = false;
					this.NB_ExactTestPermutationCutoff.Enabled = false;
					break;
				// Index 2 leaves only the permutation count editable.
				case 2:
					this.NB_ExactTestMaxIterationNo.Enabled = false;
					this.NB_ExactTestDememorizationNo.Enabled = false;
					this.NB_ExactTestConvergenceBound.Enabled = false;
					this.NB_ExactTestBatchNo.Enabled = false;
					this.NB_ExactTestPermutationNo.Enabled = true;
					this.NB_ExactTestPermutationCutoff.Enabled = false;
					break;
				// Index 3 disables every numeric box.
				case 3:
					this.NB_ExactTestMaxIterationNo.Enabled = false;
					this.NB_ExactTestDememorizationNo.Enabled = false;
					this.NB_ExactTestConvergenceBound.Enabled = false;
					this.NB_ExactTestBatchNo.Enabled = false;
					this.NB_ExactTestPermutationNo.Enabled = false;
					this.NB_ExactTestPermutationCutoff.Enabled = false;
					break;
			}
		}
	}
}
