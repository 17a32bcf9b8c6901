/*
 * Sets up and submits the UnrelatedHEAnalysis job through the base analysis dialog, adding an
 * Options and Misc area to the first tab and an Advanced tab of EM settings. GetJob wraps a new
 * analysis object, together with a context built from the project, options, the base dialog's
 * analysis value and the selected strings, into a Job. The event handlers keep the controls
 * consistent with each other: only initialization method index 3 frees the replicate count, index
 * 2 blocks bootstrap, bootstrap locks the replicate count at 1, and bootstrap or method 3 enables
 * the seed box. Because the handlers read one another's controls, one change can cascade through
 * several of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;

namespace LorriLio.GUI
{
	public class UnrelatedHEAnalysisDialog : PMAnalysisDialog
	{
		private CheckBox KB_AssignProbabilities;
		private TabPage TP_Second;
		private GroupBox GB_Options;
		private GroupBox GB_Misc;
		private Label label11;
		private CheckBox KB_OpenInExcel;
		private GroupBox GB_EM;
		private ComboBox CB_InitMethod;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label10;
		private CheckBox KB_Bootstrap;
		private Label label12;
		private GroupBox GB_BisectionEM;
		private Label label7;
		private Label label8;
		private Label label9;
		private JNumericBox NB_RGSeed;
		private JNumericBox NB_Range;
		private JNumericBox NB_BootstrapNo;
		private JNumericBox NB_BisectionLocusNo;
		private JNumericBox NB_BisectionTrim;
		private JNumericBox NB_MaxIterationNo;
		private JNumericBox NB_ReportCutoff;
		private JNumericBox NB_ConvergenceBound;
		private JNumericBox NB_ReplicateNo;
		private CheckBox KB_GenerateMarkerSelectionData;
		private CheckBox KB_AssignSinglePhase;
		private Label label13;
		private JNumericBox NB_MissingCutoff;
		private Label label14;
		private Label label15;
		private System.ComponentModel.IContainer components = null;

		public UnrelatedHEAnalysisDialog()
		{
			InitializeComponent();
		}

		public UnrelatedHEAnalysisDialog(Project project, Options options)
			:
			base(project, options, "UnrelatedHE", "Dataset")
		{
			InitializeComponent();
		}

		/// <summary>
		/// A fresh analysis object is built on each submit, with the currently selected strings
		/// passed through the context.
		/// </summary>
		protected override Job GetJob()
		{
			var strings = SelectedStrings;
			IAnalysis frequencyEstimationAnalysis = new Analysis.Summary.UnrelatedHEAnalysis();
			// The new analysis object gets the project, the options and the selection only through
			// this context, which travels inside the Job.
			var context = new DefaultProjectContext(project, options, analysis, strings);
			Job job = Job.New(frequencyEstimationAnalysis, context);
			return job;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides creating the new controls, this method adds TP_Second to the base tab control
		/// and reorders children of the base pages and groups; the base controls named here are
		/// created by the base class.
		/// </summary>
		private void InitializeComponent()
		{
			GB_Options = new GroupBox();
			label15 = new Label();
			label14 = new Label();
			NB_Range = new JNumericBox();
			NB_BootstrapNo = new JNumericBox();
			label10 = new Label();
			KB_Bootstrap = new CheckBox();
			label12 = new Label();
			KB_AssignProbabilities = new CheckBox();
			KB_AssignSinglePhase = new CheckBox();
			label13 = new Label();
			NB_MissingCutoff = new JNumericBox();
			TP_Second = new TabPage();
			KB_GenerateMarkerSelectionData = new CheckBox();
			GB_BisectionEM = new GroupBox();
			NB_BisectionLocusNo = new JNumericBox();
			label7 = new Label();
			label8 = new Label();
			NB_BisectionTrim = new JNumericBox();
			GB_EM = new GroupBox();
			NB_MaxIterationNo = new JNumericBox();
			label9 = new Label();
			CB_InitMethod = new ComboBox();
			label3 = new Label();
			label4 = new Label();
			label5 = new Label();
			label6 = new Label();
			NB_ReportCutoff = new JNumericBox();
			NB_ConvergenceBound = new JNumericBox();
			NB_ReplicateNo = new JNumericBox();
			GB_Misc = new GroupBox();
			NB_RGSeed = new JNumericBox();
			label11 = new Label();
			KB_OpenInExcel = new CheckBox();
			tabControl.SuspendLayout();
			TP_First.SuspendLayout();
			GB_Options.SuspendLayout();
			TP_Second.SuspendLayout();
			GB_BisectionEM.SuspendLayout();
			GB_EM.SuspendLayout();
			GB_Misc.SuspendLayout();
			// 
			// GB_General
			// 
			GB_General.Name = "GB_General";
			GB_General.Controls.SetChildIndex(label2, 0);
			GB_General.Controls.SetChildIndex(viewResultCheckBox, 0);
			GB_General.Controls.SetChildIndex(datasetListBox, 0);
			GB_General.Controls.SetChildIndex(CB_Folder, 0);
			label2.Name = "label2";
			datasetListBox.Name = "datasetListBox";
			viewResultCheckBox.Name = "viewResultCheckBox";
			CB_Folder.Name = "CB_Folder";
			CB_Folder.Size = new Size(128, 21);
			// 
			// tabControl
			// 
			tabControl.Controls.Add(TP_Second);
			tabControl.Name = "tabControl";
			tabControl.Controls.SetChildIndex(TP_Second, 0);
			tabControl.Controls.SetChildIndex(TP_First, 0);
			// 
			// TP_First
			// 
			TP_First.Controls.Add(GB_Misc);
			TP_First.Controls.Add(GB_Options);
			TP_First.Name = "TP_First";
			TP_First.Controls.SetChildIndex(GB_Options, 0);
			TP_First.Controls.SetChildIndex(GB_Misc, 0);
			TP_First.Controls.SetChildIndex(GB_General, 0);
			loggerViewer.Name = "loggerViewer";
			B_Submit.Name = "B_Submit";
			B_Pause.Name = "B_Pause";
			B_Log.Name = "B_Log";
			B_Log.Text = ">> Show log";
			LL_ToolTip.Name = "LL_ToolTip";
			B_Close.Name = "B_Close";
			// 
			// GB_Options
			// 
			GB_Options.Controls.Add(label15);
			GB_Options.Controls.Add(label14);
			GB_Options.Controls.Add(NB_Range);
			GB_Options.Controls.Add(NB_BootstrapNo);
			GB_Options.Controls.Add(label10);
			GB_Options.Controls.Add(KB_Bootstrap);
			GB_Options.Controls.Add(label12);
			GB_Options.Controls.Add(KB_AssignProbabilities);
			GB_Options.Controls.Add(KB_AssignSinglePhase);
			GB_Options.Controls.Add(label13);
			GB_Options.Controls.Add(NB_MissingCutoff);
			GB_Options.Location = new Point(232, 8);
			GB_Options.Name = "GB_Options";
			GB_Options.Size = new Size(224, 168);
			GB_Options.TabIndex = 3;
			GB_Options.TabStop = false;
			GB_Options.Text = "Options";
			// 
			// label15
			// 
			label15.Location = new Point(202, 142);
			label15.Name = "label15";
			label15.Size = new Size(14, 18);
			label15.TabIndex = 13;
			label15.Text = "%";
			// 
			// label14
			// 
			label14.Location = new Point(336, 272);
			label14.Name = "label14";
			label14.TabIndex = 12;
			label14.Text = "label14";
			// 
			// NB_Range
			// 
			NB_Range.Enabled = false;
			NB_Range.Location = new Point(152, 114);
			NB_Range.Maximum = 0d;
			NB_Range.Minimum = 0d;
			NB_Range.Name = "NB_Range";
			NB_Range.Precision = 0;
			NB_Range.Size = new Size(64, 20);
			NB_Range.TabIndex = 11;
			NB_Range.Text = "0";
			NB_Range.TextAlign = HorizontalAlignment.Right;
			NB_Range.Value = 0d;
			// 
			// NB_BootstrapNo
			// 
			NB_BootstrapNo.Enabled = false;
			NB_BootstrapNo.Location = new Point(152, 89);
			NB_BootstrapNo.Maximum = 0d;
			NB_BootstrapNo.Minimum = 0d;
			NB_BootstrapNo.Name = "NB_BootstrapNo";
			NB_BootstrapNo.Precision = 0;
			NB_BootstrapNo.Size = new Size(64, 20);
			NB_BootstrapNo.TabIndex = 10;
			NB_BootstrapNo.Text = "0";
			NB_BootstrapNo.TextAlign = HorizontalAlignment.Right;
			NB_BootstrapNo.Value = 0d;
			// 
			// label10
			// 
			label10.Location = new Point(27, 92);
			label10.Name = "label10";
			label10.Size = new Size(96, 16);
			label10.TabIndex = 4;
			label10.Text = "Bootstrap number";
			// 
			// KB_Bootstrap
			// 
			KB_Bootstrap.Location = new Point(12, 64);
			KB_Bootstrap.Name = "KB_Bootstrap";
			KB_Bootstrap.Size = new Size(192, 24);
			KB_Bootstrap.TabIndex = 6;
			KB_Bootstrap.Text = "checkBox1";
			KB_Bootstrap.CheckedChanged += new EventHandler(KB_Bootstrap_CheckedChanged);
			// 
			// label12
			// 
			label12.Location = new Point(27, 116);
			label12.Name = "label12";
			label12.Size = new Size(104, 16);
			label12.TabIndex = 5;
			label12.Text = "Confidence interval";
			// 
			// KB_AssignProbabilities
			// 
			KB_AssignProbabilities.Location = new Point(11, 16);
			KB_AssignProbabilities.Name = "KB_AssignProbabilities";
			KB_AssignProbabilities.Size = new Size(186, 24);
			KB_AssignProbabilities.TabIndex = 3;
			KB_AssignProbabilities.Text = "checkBox1";
			KB_AssignProbabilities.CheckedChanged += new EventHandler(KB_AssignProbabilities_CheckedChanged);
			// 
			// KB_AssignSinglePhase
			// 
			KB_AssignSinglePhase.Enabled = false;
			KB_AssignSinglePhase.Location = new Point(26, 40);
			KB_AssignSinglePhase.Name = "KB_AssignSinglePhase";
			KB_AssignSinglePhase.Size = new Size(184, 24);
			KB_AssignSinglePhase.TabIndex = 6;
			KB_AssignSinglePhase.Text = "checkBox1";
			// 
			// label13
			// 
			label13.Location = new Point(10, 140);
			label13.Name = "label13";
			label13.Size = new Size(134, 16);
			label13.TabIndex = 5;
			label13.Text = "Exclude if missing prop. >";
			// 
			// NB_MissingCutoff
			// 
			NB_MissingCutoff.Location = new Point(152, 137);
			NB_MissingCutoff.Maximum = 0d;
			NB_MissingCutoff.Minimum = 0d;
			NB_MissingCutoff.Name = "NB_MissingCutoff";
			NB_MissingCutoff.Precision = 0;
			NB_MissingCutoff.Size = new Size(48, 20);
			NB_MissingCutoff.TabIndex = 11;
			NB_MissingCutoff.Text = "0";
			NB_MissingCutoff.TextAlign = HorizontalAlignment.Right;
			NB_MissingCutoff.Value = 0d;
			// 
			// TP_Second
			// 
			TP_Second.Controls.Add(KB_GenerateMarkerSelectionData);
			TP_Second.Controls.Add(GB_BisectionEM);
			TP_Second.Controls.Add(GB_EM);
			TP_Second.Location = new Point(4, 22);
			TP_Second.Name = "TP_Second";
			TP_Second.Size = new Size(464, 294);
			TP_Second.TabIndex = 1;
			TP_Second.Text = "Advanced";
			// 
			// KB_GenerateMarkerSelectionData
			// 
			KB_GenerateMarkerSelectionData.Location = new Point(232, 8);
			KB_GenerateMarkerSelectionData.Name = "KB_GenerateMarkerSelectionData";
			KB_GenerateMarkerSelectionData.Size = new Size(224, 24);
			KB_GenerateMarkerSelectionData.TabIndex = 10;
			KB_GenerateMarkerSelectionData.Text = "checkBox1";
			// 
			// GB_BisectionEM
			// 
			GB_BisectionEM.Controls.Add(NB_BisectionLocusNo);
			GB_BisectionEM.Controls.Add(label7);
			GB_BisectionEM.Controls.Add(label8);
			GB_BisectionEM.Controls.Add(NB_BisectionTrim);
			GB_BisectionEM.Location = new Point(8, 152);
			GB_BisectionEM.Name = "GB_BisectionEM";
			GB_BisectionEM.Size = new Size(216, 136);
			GB_BisectionEM.TabIndex = 9;
			GB_BisectionEM.TabStop = false;
			GB_BisectionEM.Text = "Bisection EM";
			// 
			// NB_BisectionLocusNo
			// 
			NB_BisectionLocusNo.Location = new Point(144, 16);
			NB_BisectionLocusNo.Maximum = 0d;
			NB_BisectionLocusNo.Minimum = 0d;
			NB_BisectionLocusNo.Name = "NB_BisectionLocusNo";
			NB_BisectionLocusNo.Precision = 0;
			NB_BisectionLocusNo.Size = new Size(64, 20);
			NB_BisectionLocusNo.TabIndex = 3;
			NB_BisectionLocusNo.Text = "0";
			NB_BisectionLocusNo.TextAlign = HorizontalAlignment.Right;
			NB_BisectionLocusNo.Value = 0d;
			// 
			// label7
			// 
			label7.Location = new Point(8, 19);
			label7.Name = "label7";
			label7.Size = new Size(104, 23);
			label7.TabIndex = 0;
			label7.Text = "Bisect if locus No. >";
			// 
			// label8
			// 
			label8.Location = new Point(8, 43);
			label8.Name = "label8";
			label8.Size = new Size(104, 21);
			label8.TabIndex = 0;
			label8.Text = "Trim if frequency <";
			// 
			// NB_BisectionTrim
			// 
			NB_BisectionTrim.Location = new Point(144, 40);
			NB_BisectionTrim.Maximum = 0d;
			NB_BisectionTrim.Minimum = 0d;
			NB_BisectionTrim.Name = "NB_BisectionTrim";
			NB_BisectionTrim.Precision = 0;
			NB_BisectionTrim.Size = new Size(64, 20);
			NB_BisectionTrim.TabIndex = 3;
			NB_BisectionTrim.Text = "0";
			NB_BisectionTrim.TextAlign = HorizontalAlignment.Right;
			NB_BisectionTrim.Value = 0d;
			// 
			// GB_EM
			// 
			GB_EM.Controls.Add(NB_MaxIterationNo);
			GB_EM.Controls.Add(label9);
			GB_EM.Controls.Add(CB_InitMethod);
			GB_EM.Controls.Add(label3);
			GB_EM.Controls.Add(label4);
			GB_EM.Controls.Add(label5);
			GB_EM.Controls.Add(label6);
			GB_EM.Controls.Add(NB_ReportCutoff);
			GB_EM.Controls.Add(NB_ConvergenceBound);
			GB_EM.Controls.Add(NB_ReplicateNo);
			GB_EM.Location = new Point(8, 8);
			GB_EM.Name = "GB_EM";
			GB_EM.Size = new Size(216, 144);
			GB_EM.TabIndex = 8;
			GB_EM.TabStop = false;
			GB_EM.Text = "EM Options";
			// 
			// NB_MaxIterationNo
			// 
			NB_MaxIterationNo.Location = new Point(144, 112);
			NB_MaxIterationNo.Maximum = 0d;
			NB_MaxIterationNo.Minimum = 0d;
			NB_MaxIterationNo.Name = "NB_MaxIterationNo";
			NB_MaxIterationNo.Precision = 0;
			NB_MaxIterationNo.Size = new Size(64, 20);
			NB_MaxIterationNo.TabIndex = 15;
			NB_MaxIterationNo.Text = "0";
			NB_MaxIterationNo.TextAlign = HorizontalAlignment.Right;
			NB_MaxIterationNo.Value = 0d;
			// 
			// label9
			// 
			label9.Location = new Point(7, 43);
			label9.Name = "label9";
			label9.Size = new Size(104, 23);
			label9.TabIndex = 13;
			label9.Text = "Replicate Number";
			// 
			// CB_InitMethod
			// 
			CB_InitMethod.DropDownStyle = ComboBoxStyle.DropDownList;
			CB_InitMethod.Location = new Point(144, 16);
			CB_InitMethod.Name = "CB_InitMethod";
			CB_InitMethod.Size = new Size(64, 21);
			CB_InitMethod.TabIndex = 8;
			CB_InitMethod.SelectedIndexChanged += new EventHandler(CB_InitMethod_SelectedIndexChanged);
			// 
			// label3
			// 
			label3.Location = new Point(7, 20);
			label3.Name = "label3";
			label3.Size = new Size(104, 23);
			label3.TabIndex = 7;
			label3.Text = "Initialization method";
			// 
			// label4
			// 
			label4.Location = new Point(7, 67);
			label4.Name = "label4";
			label4.Size = new Size(104, 23);
			label4.TabIndex = 6;
			label4.Text = "Converge bound";
			// 
			// label5
			// 
			label5.Location = new Point(7, 91);
			label5.Name = "label5";
			label5.Size = new Size(104, 23);
			label5.TabIndex = 3;
			label5.Text = "Frequency cutoff";
			// 
			// label6
			// 
			label6.Location = new Point(7, 115);
			label6.Name = "label6";
			label6.Size = new Size(104, 23);
			label6.TabIndex = 4;
			label6.Text = "Maximal iterations";
			// 
			// NB_ReportCutoff
			// 
			NB_ReportCutoff.Location = new Point(144, 88);
			NB_ReportCutoff.Maximum = 0d;
			NB_ReportCutoff.Minimum = 0d;
			NB_ReportCutoff.Name = "NB_ReportCutoff";
			NB_ReportCutoff.Precision = 0;
			NB_ReportCutoff.Size = new Size(64, 20);
			NB_ReportCutoff.TabIndex = 15;
			NB_ReportCutoff.Text = "0";
			NB_ReportCutoff.TextAlign = HorizontalAlignment.Right;
			NB_ReportCutoff.Value = 0d;
			// 
			// NB_ConvergenceBound
			// 
			NB_ConvergenceBound.Location = new Point(144, 64);
			NB_ConvergenceBound.Maximum = 0d;
			NB_ConvergenceBound.Minimum = 0d;
			NB_ConvergenceBound.Name = "NB_ConvergenceBound";
			NB_ConvergenceBound.Precision = 0;
			NB_ConvergenceBound.Size = new Size(64, 20);
			NB_ConvergenceBound.TabIndex = 15;
			NB_ConvergenceBound.Text = "0";
			NB_ConvergenceBound.TextAlign = HorizontalAlignment.Right;
			NB_ConvergenceBound.Value = 0d;
			// 
			// NB_ReplicateNo
			// 
			NB_ReplicateNo.Location = new Point(144, 40);
			NB_ReplicateNo.Maximum = 0d;
			NB_ReplicateNo.Minimum = 0d;
			NB_ReplicateNo.Name = "NB_ReplicateNo";
			NB_ReplicateNo.Precision = 0;
			NB_ReplicateNo.Size = new Size(64, 20);
			NB_ReplicateNo.TabIndex = 15;
			NB_ReplicateNo.Text = "0";
			NB_ReplicateNo.TextAlign = HorizontalAlignment.Right;
			NB_ReplicateNo.Value = 0d;
			// 
			// GB_Misc
			// 
			GB_Misc.Controls.Add(NB_RGSeed);
			GB_Misc.Controls.Add(label11);
			GB_Misc.Controls.Add(KB_OpenInExcel);
			GB_Misc.Location = new Point(232, 176);
			GB_Misc.Name = "GB_Misc";
			GB_Misc.Size = new Size(224, 112);
			GB_Misc.TabIndex = 14;
			GB_Misc.TabStop = false;
			GB_Misc.Text = "Misc";
			// 
			// NB_RGSeed
			// 
			NB_RGSeed.Enabled = false;
			NB_RGSeed.Location = new Point(152, 16);
			NB_RGSeed.Maximum = 0d;
			NB_RGSeed.Minimum = 0d;
			NB_RGSeed.Name = "NB_RGSeed";
			NB_RGSeed.Precision = 0;
			NB_RGSeed.Size = new Size(64, 20);
			NB_RGSeed.TabIndex = 12;
			NB_RGSeed.Text = "0";
			NB_RGSeed.TextAlign = HorizontalAlignment.Right;
			NB_RGSeed.Value = 0d;
			// 
			// label11
			// 
			label11.Location = new Point(8, 19);
			label11.Name = "label11";
			label11.Size = new Size(127, 14);
			label11.TabIndex = 9;
			label11.Text = "Random generator seed";
			// 
			// KB_OpenInExcel
			// 
			KB_OpenInExcel.Location = new Point(10, 40);
			KB_OpenInExcel.Name = "KB_OpenInExcel";
			KB_OpenInExcel.Size = new Size(208, 24);
			KB_OpenInExcel.TabIndex = 0;
			KB_OpenInExcel.Text = "checkBox1";
			// 
			// UnrelatedHEAnalysisDialog
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(486, 366);
			this.Name = "UnrelatedHEAnalysisDialog";
			this.Text = "Haplotype Frequency Estimation";
			tabControl.ResumeLayout(false);
			TP_First.ResumeLayout(false);
			GB_Options.ResumeLayout(false);
			TP_Second.ResumeLayout(false);
			GB_BisectionEM.ResumeLayout(false);
			GB_EM.ResumeLayout(false);
			GB_Misc.ResumeLayout(false);
		}

		private void KB_InitMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (CB_InitMethod.SelectedIndex <= 1)
			{
				NB_ReplicateNo.Value = 1;
				NB_ReplicateNo.Enabled = false;
			}
			else
				NB_ReplicateNo.Enabled = true;
			NB_RGSeed.Enabled = KB_Bootstrap.Checked || CB_InitMethod.SelectedIndex == 2;
		}

		/// <summary>
		/// The seed box stays enabled while either bootstrap or method index 3 is in use. Turning
		/// one off must not disable it while the other still needs it.
		/// </summary>
		private void KB_Bootstrap_CheckedChanged(object sender, EventArgs e)
		{
			NB_BootstrapNo.Enabled = KB_Bootstrap.Checked;
			NB_RGSeed.Enabled = KB_Bootstrap.Checked || CB_InitMethod.SelectedIndex == 3;
			// The confidence range box is enabled and disabled together with the bootstrap count.
			NB_Range.Enabled = KB_Bootstrap.Checked;

			// Bootstrap runs with a single EM replicate, so the count is fixed at 1 and locked.
			if (KB_Bootstrap.Checked)
			{
				NB_ReplicateNo.Value = 1;
				NB_ReplicateNo.Enabled = false;
			}
			else
				NB_ReplicateNo.Enabled = CB_InitMethod.SelectedIndex == 3;
		}

		private void NB_ReplicateNo_ValueChanged(object sender, EventArgs e)
		{
			KB_Bootstrap.Checked = false;
			KB_Bootstrap.Enabled = false;
			NB_BootstrapNo.Enabled = false;
			NB_Range.Enabled = false;
		}

		/// <summary>
		/// Only initialization method index 3 allows more than one replicate; every other method
		/// pins the count to 1. Index 2 cannot be combined with bootstrap.
		/// </summary>
		private void CB_InitMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			NB_ReplicateNo.Enabled = CB_InitMethod.SelectedIndex == 3;
			// Clearing the checkbox first raises KB_Bootstrap_CheckedChanged, so the bootstrap
			// fields are disabled before the box itself is.
			KB_Bootstrap.Checked = KB_Bootstrap.Checked && CB_InitMethod.SelectedIndex != 2;
			KB_Bootstrap.Enabled = CB_InitMethod.SelectedIndex != 2;
			// This line reads the checkbox after the line above may have cleared it, so switching
			// to method 2 while bootstrap is on leaves the seed box disabled: false, then index 2
			// is not 3.
			NB_RGSeed.Enabled = KB_Bootstrap.Checked || CB_InitMethod.SelectedIndex == 3;

			// Runs last so it overrides any replicate value left over from method 3.
			if (CB_InitMethod.SelectedIndex != 3)
				NB_ReplicateNo.Value = 1;
		}

		/// <summary>
		/// Single-phase assignment only applies when probabilities are assigned, so its box follows
		/// this one.
		/// </summary>
		private void KB_AssignProbabilities_CheckedChanged(object sender, EventArgs e)
		{
			// Turning probabilities off only disables the single-phase box and leaves its checked
			// state as it was.
			KB_AssignSinglePhase.Enabled = KB_AssignProbabilities.Checked;
		}
	}
}
