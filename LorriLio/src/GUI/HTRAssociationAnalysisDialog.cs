/*
 * Extends a shared analysis dialog with a "Traits" group, which chooses between testing all
 * applicable traits or named ones, and a "Misc" group of numeric settings and checkboxes. The load
 * handler restores the trait choice from the "HTRAssociation.ByName" option. GetJob writes that
 * choice back before wrapping the selected inputs and options into a submitted job. The
 * CheckedChanged handlers keep the dependent inputs enabled only when their controlling option is
 * on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.GUI;
using VELMERIX;
using LorriLio.GUI;
using LorriLio.Analysis;
using LorriLio.Analysis.Association;
namespace LorriLio.GUI
{
	public class HTRAssociationAnalysisDialog : PMAnalysisDialog
	{
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton RB_ByStates;
		private System.Windows.Forms.RadioButton RB_ByName;
		private System.Windows.Forms.TextBox TB_TraitNames;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox KB_UsePermutation;
		private ZALTERO.GUI.JNumericBox NB_PermutationNo;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private ZALTERO.GUI.JNumericBox NB_RGSeed;
		private ZALTERO.GUI.JNumericBox NB_ConvergenceBound;
		private ZALTERO.GUI.JNumericBox NB_WindowSize;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private ZALTERO.GUI.JNumericBox NB_Cutoff;
		private System.ComponentModel.IContainer components = null;
		
		public HTRAssociationAnalysisDialog( )
		{
			InitializeComponent();
		}
		
		public HTRAssociationAnalysisDialog(Project project, Options options) : base( project, options, "HTRAssociation", "Dataset")
		{ 
			InitializeComponent();
		}
		
		/// <summary>
		/// Stores the radio choice in options before the context is built, so the job and the next
		/// dialog load both see the same ByName value.
		/// </summary>
		protected override Job GetJob()
		{
			string[] inputs = SelectedStrings;
			IAnalysis analysis = new HTRAssociationAnalysis();
			options["HTRAssociation.ByName"].Value = RB_ByName.Checked;
			DefaultProjectContext context = new DefaultProjectContext(project, options, this.analysis, inputs);
			return Job.New( analysis, context );
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.GB_Misc = new System.Windows.Forms.GroupBox();
			this.NB_Cutoff = new ZALTERO.GUI.JNumericBox();
			this.NB_ConvergenceBound = new ZALTERO.GUI.JNumericBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.NB_PermutationNo = new ZALTERO.GUI.JNumericBox();
			this.label6 = new System.Windows.Forms.Label();
			this.KB_UsePermutation = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.NB_WindowSize = new ZALTERO.GUI.JNumericBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.RB_ByStates = new System.Windows.Forms.RadioButton();
			this.RB_ByName = new System.Windows.Forms.RadioButton();
			this.TB_TraitNames = new System.Windows.Forms.TextBox();
			this.TP_First.SuspendLayout();
			this.GB_Misc.SuspendLayout();
			this.groupBox1.SuspendLayout();
			// 
			// viewResultCheckBox
			// 
			this.viewResultCheckBox.Name = "viewResultCheckBox";
			// 
			// GB_General
			// 
			this.GB_General.Name = "GB_General";
			// 
			// label2
			// 
			this.label2.Name = "label2";
			// 
			// datasetListBox
			// 
			this.datasetListBox.Name = "datasetListBox";
			// 
			// CB_Folder
			// 
			this.CB_Folder.Name = "CB_Folder";
			this.CB_Folder.Size = new System.Drawing.Size(128, 21);
			// 
			// tabControl
			// 
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_Misc);
			this.TP_First.Controls.Add(this.groupBox1);
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.GB_General, 0);
			this.TP_First.Controls.SetChildIndex(this.groupBox1, 0);
			this.TP_First.Controls.SetChildIndex(this.GB_Misc, 0);
			// 
			// loggerViewer
			// 
			this.loggerViewer.Name = "loggerViewer";
			// 
			// B_Submit
			// 
			this.B_Submit.Name = "B_Submit";
			// 
			// B_Pause
			// 
			this.B_Pause.Name = "B_Pause";
			// 
			// B_Log
			// 
			this.B_Log.Name = "B_Log";
			this.B_Log.Text = ">> Show log";
			// 
			// LL_ToolTip
			// 
			this.LL_ToolTip.Name = "LL_ToolTip";
			// 
			// B_Close
			// 
			this.B_Close.Name = "B_Close";
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.Add(this.NB_Cutoff);
			this.GB_Misc.Controls.Add(this.NB_ConvergenceBound);
			this.GB_Misc.Controls.Add(this.NB_RGSeed);
			this.GB_Misc.Controls.Add(this.NB_PermutationNo);
			this.GB_Misc.Controls.Add(this.label6);
			this.GB_Misc.Controls.Add(this.KB_UsePermutation);
			this.GB_Misc.Controls.Add(this.label4);
			this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
			this.GB_Misc.Controls.Add(this.label5);
			this.GB_Misc.Controls.Add(this.NB_WindowSize);
			this.GB_Misc.Controls.Add(this.label7);
			this.GB_Misc.Controls.Add(this.label8);
			this.GB_Misc.Location = new System.Drawing.Point(232, 96);
			this.GB_Misc.Name = "GB_Misc";
			this.GB_Misc.Size = new System.Drawing.Size(224, 192);
			this.GB_Misc.TabIndex = 14;
			this.GB_Misc.TabStop = false;
			this.GB_Misc.Text = "Misc";
			// 
			// NB_Cutoff
			// 
			this.NB_Cutoff.Location = new System.Drawing.Point(152, 64);
			this.NB_Cutoff.Maximum = 0;
			this.NB_Cutoff.Minimum = 0;
			this.NB_Cutoff.Name = "NB_Cutoff";
			this.NB_Cutoff.Precision = 0;
			this.NB_Cutoff.Size = new System.Drawing.Size(64, 20);
			this.NB_Cutoff.TabIndex = 15;
			this.NB_Cutoff.Text = "0";
			this.NB_Cutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_Cutoff.Value = 0;
			// 
			// NB_ConvergenceBound
			// 
			this.NB_ConvergenceBound.Location = new System.Drawing.Point(152, 17);
			this.NB_ConvergenceBound.Maximum = 0;
			this.NB_ConvergenceBound.Minimum = 0;
			this.NB_ConvergenceBound.Name = "NB_ConvergenceBound";
			this.NB_ConvergenceBound.Precision = 0;
			this.NB_ConvergenceBound.Size = new System.Drawing.Size(64, 20);
			this.NB_ConvergenceBound.TabIndex = 15;
			this.NB_ConvergenceBound.Text = "0";
			this.NB_ConvergenceBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ConvergenceBound.Value = 0;
			// 
			// NB_RGSeed
			// 
			this.NB_RGSeed.Enabled = false;
			this.NB_RGSeed.Location = new System.Drawing.Point(152, 136);
			this.NB_RGSeed.Maximum = 0;
			this.NB_RGSeed.Minimum = 0;
			this.NB_RGSeed.Name = "NB_RGSeed";
			this.NB_RGSeed.Precision = 0;
			this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
			this.NB_RGSeed.TabIndex = 15;
			this.NB_RGSeed.Text = "0";
			this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_RGSeed.Value = 0;
			// 
			// NB_PermutationNo
			// 
			this.NB_PermutationNo.Enabled = false;
			this.NB_PermutationNo.Location = new System.Drawing.Point(152, 112);
			this.NB_PermutationNo.Maximum = 0;
			this.NB_PermutationNo.Minimum = 0;
			this.NB_PermutationNo.Name = "NB_PermutationNo";
			this.NB_PermutationNo.Precision = 0;
			this.NB_PermutationNo.Size = new System.Drawing.Size(64, 20);
			this.NB_PermutationNo.TabIndex = 15;
			this.NB_PermutationNo.Text = "0";
			this.NB_PermutationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_PermutationNo.Value = 0;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 114);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(127, 14);
			this.label6.TabIndex = 14;
			this.label6.Text = "Permutation No.";
			// 
			// KB_UsePermutation
			// 
			this.KB_UsePermutation.Location = new System.Drawing.Point(11, 88);
			this.KB_UsePermutation.Name = "KB_UsePermutation";
			this.KB_UsePermutation.Size = new System.Drawing.Size(198, 24);
			this.KB_UsePermutation.TabIndex = 2;
			this.KB_UsePermutation.Text = "checkBox1";
			this.KB_UsePermutation.CheckedChanged += new System.EventHandler(this.KB_UsePermutation_CheckedChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 19);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 14);
			this.label4.TabIndex = 1;
			this.label4.Text = "EM convergence bound";
			// 
			// KB_OpenInExcel
			// 
			this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 160);
			this.KB_OpenInExcel.Name = "KB_OpenInExcel";
			this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
			this.KB_OpenInExcel.TabIndex = 0;
			this.KB_OpenInExcel.Text = "checkBox1";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 137);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(127, 14);
			this.label5.TabIndex = 14;
			this.label5.Text = "Random generator seed";
			// 
			// NB_WindowSize
			// 
			this.NB_WindowSize.Location = new System.Drawing.Point(152, 40);
			this.NB_WindowSize.Maximum = 0;
			this.NB_WindowSize.Minimum = 0;
			this.NB_WindowSize.Name = "NB_WindowSize";
			this.NB_WindowSize.Precision = 0;
			this.NB_WindowSize.Size = new System.Drawing.Size(64, 20);
			this.NB_WindowSize.TabIndex = 15;
			this.NB_WindowSize.Text = "0";
			this.NB_WindowSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_WindowSize.Value = 0;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 42);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(128, 14);
			this.label7.TabIndex = 1;
			this.label7.Text = "Window size";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 66);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(136, 14);
			this.label8.TabIndex = 1;
			this.label8.Text = "Frequency cutoff";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.RB_ByStates);
			this.groupBox1.Controls.Add(this.RB_ByName);
			this.groupBox1.Controls.Add(this.TB_TraitNames);
			this.groupBox1.Location = new System.Drawing.Point(232, 7);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(224, 89);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Traits";
			// 
			// RB_ByStates
			// 
			this.RB_ByStates.Checked = true;
			this.RB_ByStates.Location = new System.Drawing.Point(10, 16);
			this.RB_ByStates.Name = "RB_ByStates";
			this.RB_ByStates.Size = new System.Drawing.Size(184, 24);
			this.RB_ByStates.TabIndex = 3;
			this.RB_ByStates.TabStop = true;
			this.RB_ByStates.Text = "Test all applicable traits";
			// 
			// RB_ByName
			// 
			this.RB_ByName.Location = new System.Drawing.Point(10, 40);
			this.RB_ByName.Name = "RB_ByName";
			this.RB_ByName.Size = new System.Drawing.Size(184, 24);
			this.RB_ByName.TabIndex = 2;
			this.RB_ByName.Text = "Test traits with following names:";
			this.RB_ByName.CheckedChanged += new System.EventHandler(this.RB_ByName_CheckedChanged);
			// 
			// TB_TraitNames
			// 
			this.TB_TraitNames.Enabled = false;
			this.TB_TraitNames.Location = new System.Drawing.Point(27, 64);
			this.TB_TraitNames.Name = "TB_TraitNames";
			this.TB_TraitNames.Size = new System.Drawing.Size(176, 20);
			this.TB_TraitNames.TabIndex = 4;
			this.TB_TraitNames.Text = "";
			// 
			// HTRAssociationAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "HTRAssociationAnalysisDialog";
			this.Text = "Haplotype Trend Regression";
			this.Load += new System.EventHandler(this.HTRAssociationAnalyaisDialog_Load);
			this.TP_First.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
		}

		private void HTRAssociationAnalyaisDialog_Load(object sender, System.EventArgs e)
		{
			// Runs after InitializeComponent. Setting RB_ByName fires its CheckedChanged handler,
			// which enables the trait-name box, and RB_ByStates unchecks because both buttons
			// share groupBox1.
			RB_ByName.Checked = options.GetBool( "HTRAssociation.ByName" );
		}

		private void RB_ByName_CheckedChanged(object sender, System.EventArgs e)
		{
			// The trait-name box starts disabled to match the default RB_ByStates selection.
			TB_TraitNames.Enabled = RB_ByName.Checked;
		}

		private void KB_UsePermutation_CheckedChanged(object sender, System.EventArgs e)
		{
			// The seed and permutation count start disabled and follow the permutation checkbox.
			NB_RGSeed.Enabled = KB_UsePermutation.Checked;
			NB_PermutationNo.Enabled = KB_UsePermutation.Checked;
		}
	}
}
