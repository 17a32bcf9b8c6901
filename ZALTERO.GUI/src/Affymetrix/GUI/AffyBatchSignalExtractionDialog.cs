/*
 * Collects Affymetrix CEL files and signal extraction settings in a tabbed dialog, then turns them
 * into a batch analysis job. GetJob takes the option dictionary that the shared Options object
 * holds for this analysis, adds the typed data name, and hands it with the chosen file paths to a
 * new AffyBatchSignalExtractionAnalysis wrapped by Job.New. The change handlers keep the controls
 * consistent with each other: Submit follows the file list, the method combo switches the detail
 * groups and presets their sub-methods, and the filter combo enables only the cutoffs that filter
 * uses.
 */
using System;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;

namespace ZALTERO.Affymetrix.GUI
{
	/// <summary>
	/// Dialog for batch signal extraction, built on AnalysisDialog, which supplies the tab control,
	/// first tab and Submit button used here.
	/// </summary>
	public class AffyBatchSignalExtractionDialog: AnalysisDialog 
	{
		/// <summary>
		/// Holds the chosen file paths; GetJob reads them and its ItemChanged event drives the
		/// Submit button.
		/// </summary>
		private ZALTERO.GUI.FileListControl fileListControl;
		private System.Windows.Forms.GroupBox GB_FileNames;

		private System.Windows.Forms.CheckBox KB_Prompt;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TB_DataName;
		private System.Windows.Forms.GroupBox GB_Options;
		private ZALTERO.GUI.JNumericBox NB_PresenceCutoff;
		private System.Windows.Forms.ComboBox CB_Method;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox CB_Filter;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private ZALTERO.GUI.JNumericBox NB_SignalCutoff;
		private System.Windows.Forms.Label label9;
		private ZALTERO.GUI.JNumericBox NB_PresenceAlpha;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.GroupBox GB_MethodDetails;
		private System.Windows.Forms.ComboBox CB_BackgroundMethod;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.ComboBox CB_ProbeNormalizationMethod;
		private System.Windows.Forms.ComboBox CB_SignalNormalizationMethod;
		private System.Windows.Forms.GroupBox GB_SignalExtraction;
		private System.Windows.Forms.Label label13;
		private ZALTERO.GUI.JNumericBox NB_RowCoverage;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label10;
		private ZALTERO.GUI.JNumericBox NB_ColumnCoverage;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.GroupBox GB_SignalNormalization;
		private ZALTERO.GUI.JNumericBox NB_NormRowCoverage;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private ZALTERO.GUI.JNumericBox NB_NormColumnCoverage;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.GroupBox GB_ProbeNormalization;
		private ZALTERO.GUI.JNumericBox NB_StepPercent;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label21;
		private ZALTERO.GUI.JNumericBox NB_TrimPercent;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.GroupBox GB_BackgroundSubtraction;
		private ZALTERO.GUI.JNumericBox NB_BackgroundProportion;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label25;
		private ZALTERO.GUI.JNumericBox NB_GridNo;
		private System.Windows.Forms.GroupBox GB_MAS5;
		private System.Windows.Forms.Label label27;
		private ZALTERO.GUI.JNumericBox NB_MAS5TargetIntensity;
		private System.Windows.Forms.ComboBox CB_BatchMode;
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Reports the checkbox state, which starts checked when the controls are built.
		/// </summary>
		public bool Prompt => KB_Prompt.Checked;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Only builds the controls; no project, options or analysis name reach the base dialog.
		/// </summary>
		public AffyBatchSignalExtractionDialog()
		{
			InitializeComponent();			
		}
		public AffyBatchSignalExtractionDialog(Project project, Options options)
			: base(project, options, "AffyBatchSignalExtraction", false) 
		{
			this.InitializeComponent();
			// Must run after InitializeComponent, which sets a text-file filter that would
			// otherwise replace this CEL filter.
			fileListControl.Filter = "Affymetrix cel files(*.cel)|*.cel";
		}

		/// <summary>
		/// Builds the job when the user submits: the list holds whatever files are listed, and the
		/// dictionary also carries the data name.
		/// </summary>
		protected override Job GetJob() 
		{
			Dictionary dict = options.GetDictionary(analysis);
			string[] fileNames = fileListControl.FileList;
			// Trimmed, so "  run1 " is stored as "run1", and a blank box gives an empty name.
			dict.Add("DataName", TB_DataName.Text.Trim());

			IAnalysis ONA = new AffyBatchSignalExtractionAnalysis();
			ONA.SetContext (fileNames, dict);
			Job job = Job.New (ONA);
			return job;
		}
				
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are released only on an explicit dispose, not when called from a
			// finalizer.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.fileListControl = new ZALTERO.GUI.FileListControl();
			this.GB_FileNames = new System.Windows.Forms.GroupBox();
			this.KB_Prompt = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.TB_DataName = new System.Windows.Forms.TextBox();
			this.GB_Options = new System.Windows.Forms.GroupBox();
			this.NB_PresenceCutoff = new ZALTERO.GUI.JNumericBox();
			this.CB_Method = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.CB_Filter = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.NB_SignalCutoff = new ZALTERO.GUI.JNumericBox();
			this.label9 = new System.Windows.Forms.Label();
			this.NB_PresenceAlpha = new ZALTERO.GUI.JNumericBox();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.GB_MAS5 = new System.Windows.Forms.GroupBox();
			this.label27 = new System.Windows.Forms.Label();
			this.NB_MAS5TargetIntensity = new ZALTERO.GUI.JNumericBox();
			this.GB_MethodDetails = new System.Windows.Forms.GroupBox();
			this.CB_BackgroundMethod = new System.Windows.Forms.ComboBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.CB_ProbeNormalizationMethod = new System.Windows.Forms.ComboBox();
			this.CB_SignalNormalizationMethod = new System.Windows.Forms.ComboBox();
			this.GB_SignalExtraction = new System.Windows.Forms.GroupBox();
			this.label13 = new System.Windows.Forms.Label();
			this.NB_RowCoverage = new ZALTERO.GUI.JNumericBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.NB_ColumnCoverage = new ZALTERO.GUI.JNumericBox();
			this.label14 = new System.Windows.Forms.Label();
			this.GB_SignalNormalization = new System.Windows.Forms.GroupBox();
			this.NB_NormRowCoverage = new ZALTERO.GUI.JNumericBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.NB_NormColumnCoverage = new ZALTERO.GUI.JNumericBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.GB_ProbeNormalization = new System.Windows.Forms.GroupBox();
			this.NB_StepPercent = new ZALTERO.GUI.JNumericBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.NB_TrimPercent = new ZALTERO.GUI.JNumericBox();
			this.label22 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.GB_BackgroundSubtraction = new System.Windows.Forms.GroupBox();
			this.NB_BackgroundProportion = new ZALTERO.GUI.JNumericBox();
			this.label24 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.NB_GridNo = new ZALTERO.GUI.JNumericBox();
			this.CB_BatchMode = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.GB_FileNames.SuspendLayout();
			this.GB_Options.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.GB_MAS5.SuspendLayout();
			this.GB_MethodDetails.SuspendLayout();
			this.GB_SignalExtraction.SuspendLayout();
			this.GB_SignalNormalization.SuspendLayout();
			this.GB_ProbeNormalization.SuspendLayout();
			this.GB_BackgroundSubtraction.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Name = "tabControl";
			this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
			this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_Options);
			this.TP_First.Controls.Add(this.TB_DataName);
			this.TP_First.Controls.Add(this.KB_Prompt);
			this.TP_First.Controls.Add(this.GB_FileNames);
			this.TP_First.Controls.Add(this.label1);
			this.TP_First.Controls.Add(this.CB_BatchMode);
			this.TP_First.Controls.Add(this.label2);
			this.TP_First.Name = "TP_First";
			this.TP_First.Text = "General";
			// 
			// loggerViewer
			// 
			this.loggerViewer.Name = "loggerViewer";
			// 
			// B_Submit
			// 
			this.B_Submit.Enabled = false;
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
			this.LL_ToolTip.Visible = false;
			// 
			// B_Close
			// 
			this.B_Close.Name = "B_Close";
			// 
			// fileListControl
			// 
			this.fileListControl.Filter = "Text files(*.txt)|*.txt|All files(*.*)|*.*";
			this.fileListControl.Location = new System.Drawing.Point(8, 16);
			this.fileListControl.Name = "fileListControl";
			this.fileListControl.Size = new System.Drawing.Size(216, 240);
			this.fileListControl.TabIndex = 0;
			this.fileListControl.ItemChanged += new System.EventHandler(this.fileListControl_ItemChanged);
			// 
			// GB_FileNames
			// 
			this.GB_FileNames.Controls.Add(this.fileListControl);
			this.GB_FileNames.Location = new System.Drawing.Point(0, 2);
			this.GB_FileNames.Name = "GB_FileNames";
			this.GB_FileNames.Size = new System.Drawing.Size(232, 264);
			this.GB_FileNames.TabIndex = 1;
			this.GB_FileNames.TabStop = false;
			this.GB_FileNames.Text = "Cel Files";
			// 
			// KB_Prompt
			// 
			this.KB_Prompt.Checked = true;
			this.KB_Prompt.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Prompt.Location = new System.Drawing.Point(12, 268);
			this.KB_Prompt.Name = "KB_Prompt";
			this.KB_Prompt.Size = new System.Drawing.Size(336, 24);
			this.KB_Prompt.TabIndex = 3;
			this.KB_Prompt.Text = "Prompt me for attaching design and annotation information";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(240, 243);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Preferred data name";
			// 
			// TB_DataName
			// 
			this.TB_DataName.Location = new System.Drawing.Point(359, 240);
			this.TB_DataName.Name = "TB_DataName";
			this.TB_DataName.Size = new System.Drawing.Size(96, 20);
			this.TB_DataName.TabIndex = 5;
			this.TB_DataName.Text = "";
			// 
			// GB_Options
			// 
			this.GB_Options.Controls.Add(this.NB_PresenceCutoff);
			this.GB_Options.Controls.Add(this.CB_Method);
			this.GB_Options.Controls.Add(this.label4);
			this.GB_Options.Controls.Add(this.label5);
			this.GB_Options.Controls.Add(this.CB_Filter);
			this.GB_Options.Controls.Add(this.label6);
			this.GB_Options.Controls.Add(this.label7);
			this.GB_Options.Controls.Add(this.NB_SignalCutoff);
			this.GB_Options.Controls.Add(this.label9);
			this.GB_Options.Controls.Add(this.NB_PresenceAlpha);
			this.GB_Options.Location = new System.Drawing.Point(238, 2);
			this.GB_Options.Name = "GB_Options";
			this.GB_Options.Size = new System.Drawing.Size(224, 174);
			this.GB_Options.TabIndex = 6;
			this.GB_Options.TabStop = false;
			this.GB_Options.Text = "Options";
			// 
			// NB_PresenceCutoff
			// 
			this.NB_PresenceCutoff.Enabled = false;
			this.NB_PresenceCutoff.Location = new System.Drawing.Point(104, 112);
			this.NB_PresenceCutoff.Maximum = 0;
			this.NB_PresenceCutoff.Minimum = 0;
			this.NB_PresenceCutoff.Name = "NB_PresenceCutoff";
			this.NB_PresenceCutoff.Precision = 0;
			this.NB_PresenceCutoff.Size = new System.Drawing.Size(112, 20);
			this.NB_PresenceCutoff.TabIndex = 2;
			this.NB_PresenceCutoff.Text = "0";
			this.NB_PresenceCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_PresenceCutoff.Value = 0;
			// 
			// CB_Method
			// 
			this.CB_Method.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Method.Location = new System.Drawing.Point(104, 16);
			this.CB_Method.Name = "CB_Method";
			this.CB_Method.Size = new System.Drawing.Size(112, 21);
			this.CB_Method.TabIndex = 1;
			this.CB_Method.SelectedIndexChanged += new System.EventHandler(this.CB_Method_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 21);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 23);
			this.label4.TabIndex = 0;
			this.label4.Text = "Method";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 51);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 23);
			this.label5.TabIndex = 0;
			this.label5.Text = "Probeset filter";
			// 
			// CB_Filter
			// 
			this.CB_Filter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Filter.Location = new System.Drawing.Point(104, 48);
			this.CB_Filter.Name = "CB_Filter";
			this.CB_Filter.Size = new System.Drawing.Size(112, 21);
			this.CB_Filter.TabIndex = 1;
			this.CB_Filter.SelectedIndexChanged += new System.EventHandler(this.CB_Filter_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 114);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 23);
			this.label6.TabIndex = 0;
			this.label6.Text = "Presence cutoff";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 83);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(88, 23);
			this.label7.TabIndex = 0;
			this.label7.Text = "Signal cutoff";
			// 
			// NB_SignalCutoff
			// 
			this.NB_SignalCutoff.Enabled = false;
			this.NB_SignalCutoff.Location = new System.Drawing.Point(104, 80);
			this.NB_SignalCutoff.Maximum = 0;
			this.NB_SignalCutoff.Minimum = 0;
			this.NB_SignalCutoff.Name = "NB_SignalCutoff";
			this.NB_SignalCutoff.Precision = 0;
			this.NB_SignalCutoff.Size = new System.Drawing.Size(112, 20);
			this.NB_SignalCutoff.TabIndex = 2;
			this.NB_SignalCutoff.Text = "0";
			this.NB_SignalCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_SignalCutoff.Value = 0;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 147);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(88, 23);
			this.label9.TabIndex = 0;
			this.label9.Text = "Presence alpha";
			// 
			// NB_PresenceAlpha
			// 
			this.NB_PresenceAlpha.Enabled = false;
			this.NB_PresenceAlpha.Location = new System.Drawing.Point(104, 144);
			this.NB_PresenceAlpha.Maximum = 0;
			this.NB_PresenceAlpha.Minimum = 0;
			this.NB_PresenceAlpha.Name = "NB_PresenceAlpha";
			this.NB_PresenceAlpha.Precision = 0;
			this.NB_PresenceAlpha.Size = new System.Drawing.Size(112, 20);
			this.NB_PresenceAlpha.TabIndex = 2;
			this.NB_PresenceAlpha.Text = "0";
			this.NB_PresenceAlpha.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_PresenceAlpha.Value = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.GB_MAS5);
			this.tabPage1.Controls.Add(this.GB_MethodDetails);
			this.tabPage1.Controls.Add(this.GB_SignalExtraction);
			this.tabPage1.Controls.Add(this.GB_SignalNormalization);
			this.tabPage1.Controls.Add(this.GB_ProbeNormalization);
			this.tabPage1.Controls.Add(this.GB_BackgroundSubtraction);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(464, 294);
			this.tabPage1.TabIndex = 1;
			this.tabPage1.Text = "More Options";
			// 
			// GB_MAS5
			// 
			this.GB_MAS5.Controls.Add(this.label27);
			this.GB_MAS5.Controls.Add(this.NB_MAS5TargetIntensity);
			this.GB_MAS5.Location = new System.Drawing.Point(237, 248);
			this.GB_MAS5.Name = "GB_MAS5";
			this.GB_MAS5.Size = new System.Drawing.Size(224, 40);
			this.GB_MAS5.TabIndex = 7;
			this.GB_MAS5.TabStop = false;
			this.GB_MAS5.Text = "MAS5";
			// 
			// label27
			// 
			this.label27.Location = new System.Drawing.Point(8, 15);
			this.label27.Name = "label27";
			this.label27.TabIndex = 0;
			this.label27.Text = "Target intensity";
			// 
			// NB_MAS5TargetIntensity
			// 
			this.NB_MAS5TargetIntensity.Location = new System.Drawing.Point(128, 13);
			this.NB_MAS5TargetIntensity.Maximum = 0;
			this.NB_MAS5TargetIntensity.Minimum = 0;
			this.NB_MAS5TargetIntensity.Name = "NB_MAS5TargetIntensity";
			this.NB_MAS5TargetIntensity.Precision = 0;
			this.NB_MAS5TargetIntensity.Size = new System.Drawing.Size(72, 20);
			this.NB_MAS5TargetIntensity.TabIndex = 1;
			this.NB_MAS5TargetIntensity.Text = "0";
			this.NB_MAS5TargetIntensity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_MAS5TargetIntensity.Value = 0;
			// 
			// GB_MethodDetails
			// 
			this.GB_MethodDetails.Controls.Add(this.CB_BackgroundMethod);
			this.GB_MethodDetails.Controls.Add(this.label17);
			this.GB_MethodDetails.Controls.Add(this.label18);
			this.GB_MethodDetails.Controls.Add(this.label20);
			this.GB_MethodDetails.Controls.Add(this.CB_ProbeNormalizationMethod);
			this.GB_MethodDetails.Controls.Add(this.CB_SignalNormalizationMethod);
			this.GB_MethodDetails.Location = new System.Drawing.Point(4, 7);
			this.GB_MethodDetails.Name = "GB_MethodDetails";
			this.GB_MethodDetails.Size = new System.Drawing.Size(224, 184);
			this.GB_MethodDetails.TabIndex = 6;
			this.GB_MethodDetails.TabStop = false;
			this.GB_MethodDetails.Text = "Method Details";
			// 
			// CB_BackgroundMethod
			// 
			this.CB_BackgroundMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_BackgroundMethod.Location = new System.Drawing.Point(8, 41);
			this.CB_BackgroundMethod.Name = "CB_BackgroundMethod";
			this.CB_BackgroundMethod.Size = new System.Drawing.Size(144, 21);
			this.CB_BackgroundMethod.TabIndex = 2;
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(8, 20);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(176, 23);
			this.label17.TabIndex = 1;
			this.label17.Text = "Background subtraction method";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(8, 74);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(176, 23);
			this.label18.TabIndex = 1;
			this.label18.Text = "Probe normalization method";
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(8, 128);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(176, 23);
			this.label20.TabIndex = 1;
			this.label20.Text = "Signal normalization method";
			// 
			// CB_ProbeNormalizationMethod
			// 
			this.CB_ProbeNormalizationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_ProbeNormalizationMethod.Location = new System.Drawing.Point(8, 97);
			this.CB_ProbeNormalizationMethod.Name = "CB_ProbeNormalizationMethod";
			this.CB_ProbeNormalizationMethod.Size = new System.Drawing.Size(144, 21);
			this.CB_ProbeNormalizationMethod.TabIndex = 2;
			// 
			// CB_SignalNormalizationMethod
			// 
			this.CB_SignalNormalizationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_SignalNormalizationMethod.Location = new System.Drawing.Point(8, 151);
			this.CB_SignalNormalizationMethod.Name = "CB_SignalNormalizationMethod";
			this.CB_SignalNormalizationMethod.Size = new System.Drawing.Size(144, 21);
			this.CB_SignalNormalizationMethod.TabIndex = 2;
			// 
			// GB_SignalExtraction
			// 
			this.GB_SignalExtraction.Controls.Add(this.label13);
			this.GB_SignalExtraction.Controls.Add(this.NB_RowCoverage);
			this.GB_SignalExtraction.Controls.Add(this.label8);
			this.GB_SignalExtraction.Controls.Add(this.label10);
			this.GB_SignalExtraction.Controls.Add(this.NB_ColumnCoverage);
			this.GB_SignalExtraction.Controls.Add(this.label14);
			this.GB_SignalExtraction.Location = new System.Drawing.Point(236, 87);
			this.GB_SignalExtraction.Name = "GB_SignalExtraction";
			this.GB_SignalExtraction.Size = new System.Drawing.Size(224, 72);
			this.GB_SignalExtraction.TabIndex = 5;
			this.GB_SignalExtraction.TabStop = false;
			this.GB_SignalExtraction.Text = "Signal Extraction";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(200, 19);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(16, 23);
			this.label13.TabIndex = 2;
			this.label13.Text = "%";
			// 
			// NB_RowCoverage
			// 
			this.NB_RowCoverage.Location = new System.Drawing.Point(128, 16);
			this.NB_RowCoverage.Maximum = 0;
			this.NB_RowCoverage.Minimum = 0;
			this.NB_RowCoverage.Name = "NB_RowCoverage";
			this.NB_RowCoverage.Precision = 0;
			this.NB_RowCoverage.Size = new System.Drawing.Size(72, 20);
			this.NB_RowCoverage.TabIndex = 1;
			this.NB_RowCoverage.Text = "0";
			this.NB_RowCoverage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_RowCoverage.Value = 0;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 20);
			this.label8.Name = "label8";
			this.label8.TabIndex = 0;
			this.label8.Text = "Row coverage";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 44);
			this.label10.Name = "label10";
			this.label10.TabIndex = 0;
			this.label10.Text = "Column coverage";
			// 
			// NB_ColumnCoverage
			// 
			this.NB_ColumnCoverage.Location = new System.Drawing.Point(128, 40);
			this.NB_ColumnCoverage.Maximum = 0;
			this.NB_ColumnCoverage.Minimum = 0;
			this.NB_ColumnCoverage.Name = "NB_ColumnCoverage";
			this.NB_ColumnCoverage.Precision = 0;
			this.NB_ColumnCoverage.Size = new System.Drawing.Size(72, 20);
			this.NB_ColumnCoverage.TabIndex = 1;
			this.NB_ColumnCoverage.Text = "0";
			this.NB_ColumnCoverage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_ColumnCoverage.Value = 0;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(200, 42);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(16, 23);
			this.label14.TabIndex = 2;
			this.label14.Text = "%";
			// 
			// GB_SignalNormalization
			// 
			this.GB_SignalNormalization.Controls.Add(this.NB_NormRowCoverage);
			this.GB_SignalNormalization.Controls.Add(this.label11);
			this.GB_SignalNormalization.Controls.Add(this.label12);
			this.GB_SignalNormalization.Controls.Add(this.NB_NormColumnCoverage);
			this.GB_SignalNormalization.Controls.Add(this.label15);
			this.GB_SignalNormalization.Controls.Add(this.label16);
			this.GB_SignalNormalization.Location = new System.Drawing.Point(236, 167);
			this.GB_SignalNormalization.Name = "GB_SignalNormalization";
			this.GB_SignalNormalization.Size = new System.Drawing.Size(224, 72);
			this.GB_SignalNormalization.TabIndex = 4;
			this.GB_SignalNormalization.TabStop = false;
			this.GB_SignalNormalization.Text = "Signal Normalization";
			// 
			// NB_NormRowCoverage
			// 
			this.NB_NormRowCoverage.Location = new System.Drawing.Point(128, 16);
			this.NB_NormRowCoverage.Maximum = 0;
			this.NB_NormRowCoverage.Minimum = 0;
			this.NB_NormRowCoverage.Name = "NB_NormRowCoverage";
			this.NB_NormRowCoverage.Precision = 0;
			this.NB_NormRowCoverage.Size = new System.Drawing.Size(72, 20);
			this.NB_NormRowCoverage.TabIndex = 1;
			this.NB_NormRowCoverage.Text = "0";
			this.NB_NormRowCoverage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_NormRowCoverage.Value = 0;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 20);
			this.label11.Name = "label11";
			this.label11.TabIndex = 0;
			this.label11.Text = "Row coverage";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(8, 44);
			this.label12.Name = "label12";
			this.label12.TabIndex = 0;
			this.label12.Text = "Column coverage";
			// 
			// NB_NormColumnCoverage
			// 
			this.NB_NormColumnCoverage.Location = new System.Drawing.Point(128, 40);
			this.NB_NormColumnCoverage.Maximum = 0;
			this.NB_NormColumnCoverage.Minimum = 0;
			this.NB_NormColumnCoverage.Name = "NB_NormColumnCoverage";
			this.NB_NormColumnCoverage.Precision = 0;
			this.NB_NormColumnCoverage.Size = new System.Drawing.Size(72, 20);
			this.NB_NormColumnCoverage.TabIndex = 1;
			this.NB_NormColumnCoverage.Text = "0";
			this.NB_NormColumnCoverage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_NormColumnCoverage.Value = 0;
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(200, 19);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(16, 23);
			this.label15.TabIndex = 2;
			this.label15.Text = "%";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(200, 43);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(16, 23);
			this.label16.TabIndex = 2;
			this.label16.Text = "%";
			// 
			// GB_ProbeNormalization
			// 
			this.GB_ProbeNormalization.Controls.Add(this.NB_StepPercent);
			this.GB_ProbeNormalization.Controls.Add(this.label19);
			this.GB_ProbeNormalization.Controls.Add(this.label21);
			this.GB_ProbeNormalization.Controls.Add(this.NB_TrimPercent);
			this.GB_ProbeNormalization.Controls.Add(this.label22);
			this.GB_ProbeNormalization.Controls.Add(this.label23);
			this.GB_ProbeNormalization.Location = new System.Drawing.Point(236, 7);
			this.GB_ProbeNormalization.Name = "GB_ProbeNormalization";
			this.GB_ProbeNormalization.Size = new System.Drawing.Size(224, 72);
			this.GB_ProbeNormalization.TabIndex = 2;
			this.GB_ProbeNormalization.TabStop = false;
			this.GB_ProbeNormalization.Text = "Probe Normalization";
			// 
			// NB_StepPercent
			// 
			this.NB_StepPercent.Location = new System.Drawing.Point(128, 16);
			this.NB_StepPercent.Maximum = 0;
			this.NB_StepPercent.Minimum = 0;
			this.NB_StepPercent.Name = "NB_StepPercent";
			this.NB_StepPercent.Precision = 0;
			this.NB_StepPercent.Size = new System.Drawing.Size(72, 20);
			this.NB_StepPercent.TabIndex = 1;
			this.NB_StepPercent.Text = "0";
			this.NB_StepPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_StepPercent.Value = 0;
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(8, 20);
			this.label19.Name = "label19";
			this.label19.TabIndex = 0;
			this.label19.Text = "Step percent";
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(8, 44);
			this.label21.Name = "label21";
			this.label21.TabIndex = 0;
			this.label21.Text = "Trim percent";
			// 
			// NB_TrimPercent
			// 
			this.NB_TrimPercent.Location = new System.Drawing.Point(128, 40);
			this.NB_TrimPercent.Maximum = 0;
			this.NB_TrimPercent.Minimum = 0;
			this.NB_TrimPercent.Name = "NB_TrimPercent";
			this.NB_TrimPercent.Precision = 0;
			this.NB_TrimPercent.Size = new System.Drawing.Size(72, 20);
			this.NB_TrimPercent.TabIndex = 1;
			this.NB_TrimPercent.Text = "0";
			this.NB_TrimPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_TrimPercent.Value = 0;
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point(200, 19);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(16, 23);
			this.label22.TabIndex = 2;
			this.label22.Text = "%";
			// 
			// label23
			// 
			this.label23.Location = new System.Drawing.Point(200, 43);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(16, 23);
			this.label23.TabIndex = 2;
			this.label23.Text = "%";
			// 
			// GB_BackgroundSubtraction
			// 
			this.GB_BackgroundSubtraction.Controls.Add(this.NB_BackgroundProportion);
			this.GB_BackgroundSubtraction.Controls.Add(this.label24);
			this.GB_BackgroundSubtraction.Controls.Add(this.label26);
			this.GB_BackgroundSubtraction.Controls.Add(this.label25);
			this.GB_BackgroundSubtraction.Controls.Add(this.NB_GridNo);
			this.GB_BackgroundSubtraction.Location = new System.Drawing.Point(4, 199);
			this.GB_BackgroundSubtraction.Name = "GB_BackgroundSubtraction";
			this.GB_BackgroundSubtraction.Size = new System.Drawing.Size(224, 88);
			this.GB_BackgroundSubtraction.TabIndex = 3;
			this.GB_BackgroundSubtraction.TabStop = false;
			this.GB_BackgroundSubtraction.Text = "Background Subtraction";
			// 
			// NB_BackgroundProportion
			// 
			this.NB_BackgroundProportion.Location = new System.Drawing.Point(136, 18);
			this.NB_BackgroundProportion.Maximum = 0;
			this.NB_BackgroundProportion.Minimum = 0;
			this.NB_BackgroundProportion.Name = "NB_BackgroundProportion";
			this.NB_BackgroundProportion.Precision = 0;
			this.NB_BackgroundProportion.Size = new System.Drawing.Size(64, 20);
			this.NB_BackgroundProportion.TabIndex = 1;
			this.NB_BackgroundProportion.Text = "0";
			this.NB_BackgroundProportion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_BackgroundProportion.Value = 0;
			// 
			// label24
			// 
			this.label24.Location = new System.Drawing.Point(8, 23);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(128, 23);
			this.label24.TabIndex = 0;
			this.label24.Text = "Background proportion";
			// 
			// label26
			// 
			this.label26.Location = new System.Drawing.Point(200, 21);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(16, 13);
			this.label26.TabIndex = 2;
			this.label26.Text = "%";
			// 
			// label25
			// 
			this.label25.Location = new System.Drawing.Point(8, 53);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(128, 23);
			this.label25.TabIndex = 0;
			this.label25.Text = "Grid number per row/col";
			// 
			// NB_GridNo
			// 
			this.NB_GridNo.Location = new System.Drawing.Point(136, 50);
			this.NB_GridNo.Maximum = 0;
			this.NB_GridNo.Minimum = 0;
			this.NB_GridNo.Name = "NB_GridNo";
			this.NB_GridNo.Precision = 0;
			this.NB_GridNo.Size = new System.Drawing.Size(64, 20);
			this.NB_GridNo.TabIndex = 1;
			this.NB_GridNo.Text = "0";
			this.NB_GridNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_GridNo.Value = 0;
			// 
			// CB_BatchMode
			// 
			this.CB_BatchMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_BatchMode.Location = new System.Drawing.Point(358, 208);
			this.CB_BatchMode.Name = "CB_BatchMode";
			this.CB_BatchMode.Size = new System.Drawing.Size(100, 21);
			this.CB_BatchMode.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(240, 212);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Batch mode";
			// 
			// AffyBatchSignalExtractionDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 368);
			this.Name = "AffyBatchSignalExtractionDialog";
			this.Text = "Affymetrix GeneChip Signal Extraction (Batch)";
			this.tabControl.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.GB_FileNames.ResumeLayout(false);
			this.GB_Options.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.GB_MAS5.ResumeLayout(false);
			this.GB_MethodDetails.ResumeLayout(false);
			this.GB_SignalExtraction.ResumeLayout(false);
			this.GB_SignalNormalization.ResumeLayout(false);
			this.GB_ProbeNormalization.ResumeLayout(false);
			this.GB_BackgroundSubtraction.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Submit starts disabled and becomes enabled once at least one file is listed, for example
		/// one CEL file gives length 1 and enables it.
		/// </summary>
		private void fileListControl_ItemChanged(object sender, System.EventArgs e) {
			B_Submit.Enabled = fileListControl.FileList.Length > 0;
		}

		private void CB_Method_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Only index 2 enables the background, extraction and signal normalization groups;
			// every other index, including -1, disables all three.
			GB_BackgroundSubtraction.Enabled = CB_Method.SelectedIndex == 2;
			GB_SignalExtraction.Enabled = CB_Method.SelectedIndex == 2;
			GB_SignalNormalization.Enabled = CB_Method.SelectedIndex == 2;
			switch (CB_Method.SelectedIndex) 
			{
				// Indexes 0 and 3 differ only in the probe normalization preset, and both lock the
				// method details.
				case 0:
					CB_BackgroundMethod.SelectedItem = "KNN";
					CB_ProbeNormalizationMethod.SelectedItem = "Robust.Quantile";
					CB_SignalNormalizationMethod.SelectedItem = "(none)";
					GB_MethodDetails.Enabled = false;
					CB_SignalNormalizationMethod.Enabled = false;
					GB_MAS5.Enabled = false;
					break;
				// Index 2 keeps the same presets as index 0 but lets the user change the method
				// details.
				case 2:
					CB_BackgroundMethod.SelectedItem = "KNN";
					CB_ProbeNormalizationMethod.SelectedItem = "Robust.Quantile";
					CB_SignalNormalizationMethod.SelectedItem = "(none)";
					GB_MethodDetails.Enabled = true;
					CB_SignalNormalizationMethod.Enabled = false;
					GB_MAS5.Enabled = false;
					break;
				case 3:
					CB_BackgroundMethod.SelectedItem = "KNN";
					CB_ProbeNormalizationMethod.SelectedItem = "Quantile";
					CB_SignalNormalizationMethod.SelectedItem = "(none)";
					GB_MethodDetails.Enabled = false;
					CB_SignalNormalizationMethod.Enabled = false;
					GB_MAS5.Enabled = false;
					break;
				// Selecting MAS5 sets the background method to MAS5 and enables only the MAS5
				// target intensity among the detail groups.
				case 1: // MAS5
					CB_BackgroundMethod.SelectedItem = "MAS5";
					CB_ProbeNormalizationMethod.SelectedItem = "(none)";
					CB_SignalNormalizationMethod.SelectedItem = "(none)";
					GB_MethodDetails.Enabled = false;
					GB_MAS5.Enabled = true;
					break;
			}
		}

		private void CB_Filter_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Index 1 enables only the signal cutoff, index 2 enables the presence cutoff and
			// alpha, and any other index disables all three boxes.
			NB_SignalCutoff.Enabled = CB_Filter.SelectedIndex == 1;
			NB_PresenceCutoff.Enabled = CB_Filter.SelectedIndex == 2;
			NB_PresenceAlpha.Enabled = CB_Filter.SelectedIndex == 2;
		}
	}
}
