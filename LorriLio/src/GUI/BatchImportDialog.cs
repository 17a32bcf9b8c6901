/*
 * Builds a batch import job from a list of input files, an import type and per-type options chosen
 * in a Windows Forms dialog. The import type radio buttons switch the Dataset and Table option
 * groups on or off through SetGroupBox. The dataset format radio buttons prefill and lock dataset
 * fields through SetFields. GetJob writes the chosen format into the options, fits each
 * control-string text box to one line per file, and passes both arrays to BatchImportContext,
 * which serves each file and its control strings by index.
 */
#region Using directives

using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;

using LorriLio.Util.Data;

#endregion

namespace LorriLio.GUI
{
	public class BatchImportDialog : AnalysisDialog
	{
		#region Fields

		private FileListControl fileListControl;
		private RadioButton RB_Dataset;
		private RadioButton RB_Frequency;
		private RadioButton RB_Distance;
		private RadioButton RB_Tree;
		private RadioButton RB_Table;
		private RadioButton RB_Text;
		private CheckBox KB_PhaseKnown;
		private Label label1;
		private TextBox TB_AlleleDelim;
		private GroupBox GB_Dataset;
		private GroupBox GB_Import;
		private TabPage TP_Option;
		private CheckBox KB_HaplotypeData;
		private Label label2;
		private TextBox TB_MissingAllele;
		private Label label3;
		private Label label4;
		private TextBox TB_MissingNumeric;
		private TextBox TB_ColumnDelim;
		private Label label5;
		private TextBox TB_MissingCategorical;
		private CheckBox KB_TwoColumnsPerLocus;
		private GroupBox GB_FileList;
		private Label label6;
		private GroupBox groupBox1;
		private ComboBox CB_LinkageColumnNo;
		private RadioButton RB_LinkageFormat;
		private RadioButton RB_CustomizedFormat;
		private RadioButton RB_SimpleCCFormat;
		private GroupBox GB_DatasetControlStrings;
		private LinkLabel LL_DatasetClear;
		private TextBox TB_DatasetControlString;
		private LinkLabel LL_DatasetLoad;
		private LinkLabel LL_DatasetSave;
		private TabPage TP_Table;
		private GroupBox GB_Table;
		private CheckBox KB_GenerateHeader;
		private CheckBox KB_GenerateKey;
		private GroupBox GB_TableControlString;
		private LinkLabel LL_TableClear;
		private LinkLabel LL_TableLoad;
		private LinkLabel LL_TableSave;
		private TextBox TB_TableControlString;
		#endregion

		#region Properties

		/// <summary>
		/// Checks the radio buttons in a fixed order and returns the label of the first checked
		/// one, or null if none is checked; the designer starts with RB_Dataset checked.
		/// </summary>
		public string ImportType
		{
			get
			{
				if (RB_Dataset.Checked)
					return "Dataset";
				else if (RB_Frequency.Checked)
					return "Frequency";
				else if (RB_Distance.Checked)
					return "Distance";
				else if (RB_Tree.Checked)
					return "Tree";
				else if (RB_Table.Checked)
					return "Table";
				else if (RB_Text.Checked)
					return "Text";
				else
					return null;
			}
		}

		#endregion

		#region Construct

		private System.ComponentModel.Container components = null;

		public BatchImportDialog()
		{
			InitializeComponent();
		}

		public BatchImportDialog(Project project, Options options)
			: base(project, options, "BatchImport", false)
		{
			InitializeComponent();
		}

		#endregion

		#region Private

		/// <summary>
		/// Fits the text box lines to exactly one control string per input file. With exactly
		/// inputNo lines they are returned as is, untrimmed. Extra lines are dropped. Missing
		/// entries repeat the last line, e.g. lines {"A","B"} with inputNo 4 give
		/// {"A","B","B","B"}. With no lines at all, nothing is copied into the new array.
		/// </summary>
		private string[] GetControlStrings(string[] lines, int inputNo)
		{
			if (lines.Length == inputNo)
				return lines;

			string[] controlStrings = ZALTERO.Functions.New(inputNo, string.Empty);
			if (lines.Length > inputNo)
			{
				for (int i = 0; i < inputNo; i++)
					controlStrings[i] = lines[i].Trim();

				return controlStrings;
			}

			for (int i = 0; i < lines.Length; i++)
				controlStrings[i] = lines[i].Trim();

			if (lines.Length > 0)
			{
				for (int i = 0; i < (inputNo - lines.Length); i++)
					controlStrings[i + lines.Length] = lines[lines.Length - 1].Trim();
			}

			return controlStrings;
		}

		/// <summary>
		/// Builds the format name from the Dataset tab, e.g. "Linkage7" when Linkage is checked
		/// with 7 in the combo box; anything other than Linkage or simple case-control counts as
		/// "Customized".
		/// </summary>
		private string GetFormat()
		{
			if (RB_LinkageFormat.Checked == true)
				return "Linkage" + CB_LinkageColumnNo.SelectedItem;
			else if (RB_SimpleCCFormat.Checked == true)
				return "SimpleCC";
			else
				return "Customized";
		}

		#endregion

		#region Protected

		/// <summary>
		/// The format is written to the options before the context is built from those same
		/// options, so the per-file parameters see the current choice; both control-string arrays
		/// are sized to the file count here.
		/// </summary>
		protected override Job GetJob()
		{
			string[] inputList = fileListControl.FileList;
			this.options["BatchImport.Format"].Value = GetFormat();

			ZALTERO.Projects.IAnalysis analysis = new BatchImport(ImportType);
			IAnalysisContext analysisContext = new BatchImportContext(project, options, inputList, GetControlStrings(TB_DatasetControlString.Lines, inputList.Length),
				GetControlStrings(TB_TableControlString.Lines, inputList.Length));

			return Job.New(analysis, analysisContext);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Initialization
		private void InitializeComponent()
		{
			this.fileListControl = new ZALTERO.GUI.FileListControl();
			this.GB_FileList = new System.Windows.Forms.GroupBox();
			this.GB_Import = new System.Windows.Forms.GroupBox();
			this.RB_Dataset = new System.Windows.Forms.RadioButton();
			this.RB_Frequency = new System.Windows.Forms.RadioButton();
			this.RB_Distance = new System.Windows.Forms.RadioButton();
			this.RB_Tree = new System.Windows.Forms.RadioButton();
			this.RB_Table = new System.Windows.Forms.RadioButton();
			this.RB_Text = new System.Windows.Forms.RadioButton();
			this.TP_Option = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.TB_MissingAllele = new System.Windows.Forms.TextBox();
			this.TB_AlleleDelim = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.TB_MissingNumeric = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.TB_MissingCategorical = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.GB_DatasetControlStrings = new System.Windows.Forms.GroupBox();
			this.LL_DatasetClear = new System.Windows.Forms.LinkLabel();
			this.TB_DatasetControlString = new System.Windows.Forms.TextBox();
			this.LL_DatasetLoad = new System.Windows.Forms.LinkLabel();
			this.LL_DatasetSave = new System.Windows.Forms.LinkLabel();
			this.GB_Dataset = new System.Windows.Forms.GroupBox();
			this.CB_LinkageColumnNo = new System.Windows.Forms.ComboBox();
			this.RB_LinkageFormat = new System.Windows.Forms.RadioButton();
			this.KB_HaplotypeData = new System.Windows.Forms.CheckBox();
			this.KB_PhaseKnown = new System.Windows.Forms.CheckBox();
			this.KB_TwoColumnsPerLocus = new System.Windows.Forms.CheckBox();
			this.TB_ColumnDelim = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.RB_CustomizedFormat = new System.Windows.Forms.RadioButton();
			this.RB_SimpleCCFormat = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.TP_Table = new System.Windows.Forms.TabPage();
			this.GB_TableControlString = new System.Windows.Forms.GroupBox();
			this.LL_TableClear = new System.Windows.Forms.LinkLabel();
			this.TB_TableControlString = new System.Windows.Forms.TextBox();
			this.LL_TableLoad = new System.Windows.Forms.LinkLabel();
			this.LL_TableSave = new System.Windows.Forms.LinkLabel();
			this.GB_Table = new System.Windows.Forms.GroupBox();
			this.KB_GenerateHeader = new System.Windows.Forms.CheckBox();
			this.KB_GenerateKey = new System.Windows.Forms.CheckBox();
			this.tabControl.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.GB_FileList.SuspendLayout();
			this.GB_Import.SuspendLayout();
			this.TP_Option.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.GB_DatasetControlStrings.SuspendLayout();
			this.GB_Dataset.SuspendLayout();
			this.TP_Table.SuspendLayout();
			this.GB_TableControlString.SuspendLayout();
			this.GB_Table.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.TP_Option);
			this.tabControl.Controls.Add(this.TP_Table);
			this.tabControl.ItemSize = new System.Drawing.Size(49, 18);
			this.tabControl.Name = "tabControl";
			this.tabControl.Controls.SetChildIndex(this.TP_Table, 0);
			this.tabControl.Controls.SetChildIndex(this.TP_Option, 0);
			this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_FileList);
			this.TP_First.Controls.Add(this.GB_Import);
			this.TP_First.Name = "TP_First";
			this.TP_First.Text = "General";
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
			// fileListControl
			// 
			this.fileListControl.Filter = "Text files(*.txt)|*.txt|All files(*.*)|*.*";
			this.fileListControl.Location = new System.Drawing.Point(8, 16);
			this.fileListControl.Name = "fileListControl";
			this.fileListControl.Size = new System.Drawing.Size(208, 260);
			this.fileListControl.TabIndex = 2;
			this.fileListControl.ItemChanged += new System.EventHandler(this.fileListControl_SelectionChanged);
			// 
			// GB_FileList
			// 
			this.GB_FileList.Controls.Add(this.fileListControl);
			this.GB_FileList.Location = new System.Drawing.Point(8, 8);
			this.GB_FileList.Name = "GB_FileList";
			this.GB_FileList.Size = new System.Drawing.Size(224, 280);
			this.GB_FileList.TabIndex = 3;
			this.GB_FileList.TabStop = false;
			this.GB_FileList.Text = "File List";
			// 
			// GB_Import
			// 
			this.GB_Import.Controls.Add(this.RB_Dataset);
			this.GB_Import.Controls.Add(this.RB_Frequency);
			this.GB_Import.Controls.Add(this.RB_Distance);
			this.GB_Import.Controls.Add(this.RB_Tree);
			this.GB_Import.Controls.Add(this.RB_Table);
			this.GB_Import.Controls.Add(this.RB_Text);
			this.GB_Import.Location = new System.Drawing.Point(240, 8);
			this.GB_Import.Name = "GB_Import";
			this.GB_Import.Size = new System.Drawing.Size(216, 280);
			this.GB_Import.TabIndex = 4;
			this.GB_Import.TabStop = false;
			this.GB_Import.Text = "Import Type";
			// 
			// RB_Dataset
			// 
			this.RB_Dataset.Checked = true;
			this.RB_Dataset.Location = new System.Drawing.Point(11, 16);
			this.RB_Dataset.Name = "RB_Dataset";
			this.RB_Dataset.TabIndex = 0;
			this.RB_Dataset.TabStop = true;
			this.RB_Dataset.Text = "Dataset";
			this.RB_Dataset.CheckedChanged += new System.EventHandler(this.RB_Dataset_CheckedChanged);
			// 
			// RB_Frequency
			// 
			this.RB_Frequency.Location = new System.Drawing.Point(11, 40);
			this.RB_Frequency.Name = "RB_Frequency";
			this.RB_Frequency.TabIndex = 0;
			this.RB_Frequency.Text = "Frequency";
			this.RB_Frequency.CheckedChanged += new System.EventHandler(this.RB_Frequency_CheckedChanged);
			// 
			// RB_Distance
			// 
			this.RB_Distance.Location = new System.Drawing.Point(11, 64);
			this.RB_Distance.Name = "RB_Distance";
			this.RB_Distance.TabIndex = 0;
			this.RB_Distance.Text = "Distance";
			this.RB_Distance.CheckedChanged += new System.EventHandler(this.RB_Distance_CheckedChanged);
			// 
			// RB_Tree
			// 
			this.RB_Tree.Location = new System.Drawing.Point(11, 88);
			this.RB_Tree.Name = "RB_Tree";
			this.RB_Tree.TabIndex = 0;
			this.RB_Tree.Text = "Tree";
			this.RB_Tree.CheckedChanged += new System.EventHandler(this.RB_Tree_CheckedChanged);
			// 
			// RB_Table
			// 
			this.RB_Table.Location = new System.Drawing.Point(11, 112);
			this.RB_Table.Name = "RB_Table";
			this.RB_Table.TabIndex = 0;
			this.RB_Table.Text = "Table";
			this.RB_Table.CheckedChanged += new System.EventHandler(this.RB_Table_CheckedChanged);
			// 
			// RB_Text
			// 
			this.RB_Text.Location = new System.Drawing.Point(11, 136);
			this.RB_Text.Name = "RB_Text";
			this.RB_Text.TabIndex = 0;
			this.RB_Text.Text = "Text";
			this.RB_Text.CheckedChanged += new System.EventHandler(this.RB_Text_CheckedChanged);
			// 
			// TP_Option
			// 
			this.TP_Option.Controls.Add(this.groupBox1);
			this.TP_Option.Controls.Add(this.GB_DatasetControlStrings);
			this.TP_Option.Controls.Add(this.GB_Dataset);
			this.TP_Option.Location = new System.Drawing.Point(4, 22);
			this.TP_Option.Name = "TP_Option";
			this.TP_Option.Size = new System.Drawing.Size(464, 294);
			this.TP_Option.TabIndex = 1;
			this.TP_Option.Text = "Dataset";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.TB_MissingAllele);
			this.groupBox1.Controls.Add(this.TB_AlleleDelim);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.TB_MissingNumeric);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.TB_MissingCategorical);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Location = new System.Drawing.Point(8, 216);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(448, 72);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Misc";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 15);
			this.label1.TabIndex = 1;
			this.label1.Text = "Allele delimiter";
			// 
			// TB_MissingAllele
			// 
			this.TB_MissingAllele.Location = new System.Drawing.Point(128, 40);
			this.TB_MissingAllele.Name = "TB_MissingAllele";
			this.TB_MissingAllele.Size = new System.Drawing.Size(73, 20);
			this.TB_MissingAllele.TabIndex = 2;
			this.TB_MissingAllele.Text = "";
			// 
			// TB_AlleleDelim
			// 
			this.TB_AlleleDelim.Location = new System.Drawing.Point(128, 16);
			this.TB_AlleleDelim.Name = "TB_AlleleDelim";
			this.TB_AlleleDelim.Size = new System.Drawing.Size(73, 20);
			this.TB_AlleleDelim.TabIndex = 2;
			this.TB_AlleleDelim.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Missing allele";
			// 
			// TB_MissingNumeric
			// 
			this.TB_MissingNumeric.Location = new System.Drawing.Point(360, 41);
			this.TB_MissingNumeric.Name = "TB_MissingNumeric";
			this.TB_MissingNumeric.Size = new System.Drawing.Size(73, 20);
			this.TB_MissingNumeric.TabIndex = 2;
			this.TB_MissingNumeric.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(232, 19);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 14);
			this.label3.TabIndex = 1;
			this.label3.Text = "Missing categorical trait";
			// 
			// TB_MissingCategorical
			// 
			this.TB_MissingCategorical.Location = new System.Drawing.Point(360, 17);
			this.TB_MissingCategorical.Name = "TB_MissingCategorical";
			this.TB_MissingCategorical.Size = new System.Drawing.Size(73, 20);
			this.TB_MissingCategorical.TabIndex = 2;
			this.TB_MissingCategorical.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(232, 43);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 14);
			this.label4.TabIndex = 1;
			this.label4.Text = "Missing numeric trait";
			// 
			// GB_DatasetControlStrings
			// 
			this.GB_DatasetControlStrings.Controls.Add(this.LL_DatasetClear);
			this.GB_DatasetControlStrings.Controls.Add(this.TB_DatasetControlString);
			this.GB_DatasetControlStrings.Controls.Add(this.LL_DatasetLoad);
			this.GB_DatasetControlStrings.Controls.Add(this.LL_DatasetSave);
			this.GB_DatasetControlStrings.Location = new System.Drawing.Point(232, 8);
			this.GB_DatasetControlStrings.Name = "GB_DatasetControlStrings";
			this.GB_DatasetControlStrings.Size = new System.Drawing.Size(224, 208);
			this.GB_DatasetControlStrings.TabIndex = 1;
			this.GB_DatasetControlStrings.TabStop = false;
			this.GB_DatasetControlStrings.Text = "Dataset Column Control Rope";
			// 
			// LL_DatasetClear
			// 
			this.LL_DatasetClear.Location = new System.Drawing.Point(16, 184);
			this.LL_DatasetClear.Name = "LL_DatasetClear";
			this.LL_DatasetClear.Size = new System.Drawing.Size(48, 16);
			this.LL_DatasetClear.TabIndex = 1;
			this.LL_DatasetClear.TabStop = true;
			this.LL_DatasetClear.Text = "Clear";
			this.LL_DatasetClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_DatasetClear_LinkClicked);
			// 
			// TB_DatasetControlString
			// 
			this.TB_DatasetControlString.AcceptsReturn = true;
			this.TB_DatasetControlString.AcceptsTab = true;
			this.TB_DatasetControlString.Dock = System.Windows.Forms.DockStyle.Top;
			this.TB_DatasetControlString.Location = new System.Drawing.Point(3, 16);
			this.TB_DatasetControlString.Multiline = true;
			this.TB_DatasetControlString.Name = "TB_DatasetControlString";
			this.TB_DatasetControlString.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.TB_DatasetControlString.Size = new System.Drawing.Size(218, 160);
			this.TB_DatasetControlString.TabIndex = 0;
			this.TB_DatasetControlString.Text = "";
			this.TB_DatasetControlString.WordWrap = false;
			// 
			// LL_DatasetLoad
			// 
			this.LL_DatasetLoad.Location = new System.Drawing.Point(96, 184);
			this.LL_DatasetLoad.Name = "LL_DatasetLoad";
			this.LL_DatasetLoad.Size = new System.Drawing.Size(56, 16);
			this.LL_DatasetLoad.TabIndex = 1;
			this.LL_DatasetLoad.TabStop = true;
			this.LL_DatasetLoad.Text = "Load";
			this.LL_DatasetLoad.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_DatasetLoad_LinkClicked);
			// 
			// LL_DatasetSave
			// 
			this.LL_DatasetSave.Location = new System.Drawing.Point(168, 184);
			this.LL_DatasetSave.Name = "LL_DatasetSave";
			this.LL_DatasetSave.Size = new System.Drawing.Size(40, 18);
			this.LL_DatasetSave.TabIndex = 1;
			this.LL_DatasetSave.TabStop = true;
			this.LL_DatasetSave.Text = "Save";
			this.LL_DatasetSave.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Save_LinkClicked);
			// 
			// GB_Dataset
			// 
			this.GB_Dataset.Controls.Add(this.CB_LinkageColumnNo);
			this.GB_Dataset.Controls.Add(this.RB_LinkageFormat);
			this.GB_Dataset.Controls.Add(this.KB_HaplotypeData);
			this.GB_Dataset.Controls.Add(this.KB_PhaseKnown);
			this.GB_Dataset.Controls.Add(this.KB_TwoColumnsPerLocus);
			this.GB_Dataset.Controls.Add(this.TB_ColumnDelim);
			this.GB_Dataset.Controls.Add(this.label5);
			this.GB_Dataset.Controls.Add(this.RB_CustomizedFormat);
			this.GB_Dataset.Controls.Add(this.RB_SimpleCCFormat);
			this.GB_Dataset.Controls.Add(this.label6);
			this.GB_Dataset.Location = new System.Drawing.Point(8, 8);
			this.GB_Dataset.Name = "GB_Dataset";
			this.GB_Dataset.Size = new System.Drawing.Size(216, 208);
			this.GB_Dataset.TabIndex = 0;
			this.GB_Dataset.TabStop = false;
			this.GB_Dataset.Text = "Dataset Options";
			// 
			// CB_LinkageColumnNo
			// 
			this.CB_LinkageColumnNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_LinkageColumnNo.Enabled = false;
			this.CB_LinkageColumnNo.Items.AddRange(new object[] {
			"7",
			"6",
			"5",
			"4"});
			this.CB_LinkageColumnNo.Location = new System.Drawing.Point(28, 40);
			this.CB_LinkageColumnNo.Name = "CB_LinkageColumnNo";
			this.CB_LinkageColumnNo.Size = new System.Drawing.Size(44, 21);
			this.CB_LinkageColumnNo.TabIndex = 4;
			this.CB_LinkageColumnNo.SelectedIndexChanged += new System.EventHandler(this.CB_LinkageColumnNo_SelectedIndexChanged);
			// 
			// RB_LinkageFormat
			// 
			this.RB_LinkageFormat.Location = new System.Drawing.Point(10, 16);
			this.RB_LinkageFormat.Name = "RB_LinkageFormat";
			this.RB_LinkageFormat.Size = new System.Drawing.Size(126, 24);
			this.RB_LinkageFormat.TabIndex = 3;
			this.RB_LinkageFormat.Text = "Linkage format with";
			this.RB_LinkageFormat.CheckedChanged += new System.EventHandler(this.RB_LinkageFormat_CheckedChanged);
			// 
			// KB_HaplotypeData
			// 
			this.KB_HaplotypeData.Location = new System.Drawing.Point(11, 110);
			this.KB_HaplotypeData.Name = "KB_HaplotypeData";
			this.KB_HaplotypeData.Size = new System.Drawing.Size(176, 16);
			this.KB_HaplotypeData.TabIndex = 0;
			this.KB_HaplotypeData.Text = "checkBox1";
			// 
			// KB_PhaseKnown
			// 
			this.KB_PhaseKnown.Location = new System.Drawing.Point(11, 135);
			this.KB_PhaseKnown.Name = "KB_PhaseKnown";
			this.KB_PhaseKnown.Size = new System.Drawing.Size(190, 16);
			this.KB_PhaseKnown.TabIndex = 0;
			this.KB_PhaseKnown.Text = "checkBox1";
			// 
			// KB_TwoColumnsPerLocus
			// 
			this.KB_TwoColumnsPerLocus.Location = new System.Drawing.Point(11, 159);
			this.KB_TwoColumnsPerLocus.Name = "KB_TwoColumnsPerLocus";
			this.KB_TwoColumnsPerLocus.Size = new System.Drawing.Size(192, 16);
			this.KB_TwoColumnsPerLocus.TabIndex = 0;
			this.KB_TwoColumnsPerLocus.Text = "checkBox1";
			// 
			// TB_ColumnDelim
			// 
			this.TB_ColumnDelim.Location = new System.Drawing.Point(128, 181);
			this.TB_ColumnDelim.Name = "TB_ColumnDelim";
			this.TB_ColumnDelim.Size = new System.Drawing.Size(73, 20);
			this.TB_ColumnDelim.TabIndex = 2;
			this.TB_ColumnDelim.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(9, 182);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(112, 15);
			this.label5.TabIndex = 1;
			this.label5.Text = "Column delimiter";
			// 
			// RB_CustomizedFormat
			// 
			this.RB_CustomizedFormat.Checked = true;
			this.RB_CustomizedFormat.Location = new System.Drawing.Point(10, 82);
			this.RB_CustomizedFormat.Name = "RB_CustomizedFormat";
			this.RB_CustomizedFormat.Size = new System.Drawing.Size(134, 24);
			this.RB_CustomizedFormat.TabIndex = 3;
			this.RB_CustomizedFormat.TabStop = true;
			this.RB_CustomizedFormat.Text = "Customized format";
			this.RB_CustomizedFormat.CheckedChanged += new System.EventHandler(this.RB_CustomizedFormat_CheckedChanged);
			// 
			// RB_SimpleCCFormat
			// 
			this.RB_SimpleCCFormat.Location = new System.Drawing.Point(10, 60);
			this.RB_SimpleCCFormat.Name = "RB_SimpleCCFormat";
			this.RB_SimpleCCFormat.Size = new System.Drawing.Size(174, 24);
			this.RB_SimpleCCFormat.TabIndex = 3;
			this.RB_SimpleCCFormat.Text = "Simple case control format";
			this.RB_SimpleCCFormat.CheckedChanged += new System.EventHandler(this.RB_SimpleCCFormat_CheckedChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(76, 42);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(124, 16);
			this.label6.TabIndex = 1;
			this.label6.Text = "categorical columns";
			// 
			// TP_Table
			// 
			this.TP_Table.Controls.Add(this.GB_TableControlString);
			this.TP_Table.Controls.Add(this.GB_Table);
			this.TP_Table.Location = new System.Drawing.Point(4, 22);
			this.TP_Table.Name = "TP_Table";
			this.TP_Table.Size = new System.Drawing.Size(464, 294);
			this.TP_Table.TabIndex = 2;
			this.TP_Table.Text = "Table";
			// 
			// GB_TableControlString
			// 
			this.GB_TableControlString.Controls.Add(this.LL_TableClear);
			this.GB_TableControlString.Controls.Add(this.TB_TableControlString);
			this.GB_TableControlString.Controls.Add(this.LL_TableLoad);
			this.GB_TableControlString.Controls.Add(this.LL_TableSave);
			this.GB_TableControlString.Enabled = false;
			this.GB_TableControlString.Location = new System.Drawing.Point(8, 88);
			this.GB_TableControlString.Name = "GB_TableControlString";
			this.GB_TableControlString.Size = new System.Drawing.Size(224, 192);
			this.GB_TableControlString.TabIndex = 7;
			this.GB_TableControlString.TabStop = false;
			this.GB_TableControlString.Text = "Table Column Control Rope";
			// 
			// LL_TableClear
			// 
			this.LL_TableClear.Location = new System.Drawing.Point(16, 168);
			this.LL_TableClear.Name = "LL_TableClear";
			this.LL_TableClear.Size = new System.Drawing.Size(48, 16);
			this.LL_TableClear.TabIndex = 1;
			this.LL_TableClear.TabStop = true;
			this.LL_TableClear.Text = "Clear";
			this.LL_TableClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_TableClear_LinkClicked);
			// 
			// TB_TableControlString
			// 
			this.TB_TableControlString.AcceptsReturn = true;
			this.TB_TableControlString.AcceptsTab = true;
			this.TB_TableControlString.Dock = System.Windows.Forms.DockStyle.Top;
			this.TB_TableControlString.Location = new System.Drawing.Point(3, 16);
			this.TB_TableControlString.Multiline = true;
			this.TB_TableControlString.Name = "TB_TableControlString";
			this.TB_TableControlString.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.TB_TableControlString.Size = new System.Drawing.Size(218, 144);
			this.TB_TableControlString.TabIndex = 0;
			this.TB_TableControlString.Text = "";
			this.TB_TableControlString.WordWrap = false;
			// 
			// LL_TableLoad
			// 
			this.LL_TableLoad.Location = new System.Drawing.Point(96, 168);
			this.LL_TableLoad.Name = "LL_TableLoad";
			this.LL_TableLoad.Size = new System.Drawing.Size(56, 16);
			this.LL_TableLoad.TabIndex = 1;
			this.LL_TableLoad.TabStop = true;
			this.LL_TableLoad.Text = "Load";
			this.LL_TableLoad.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_TableLoad_LinkClicked);
			// 
			// LL_TableSave
			// 
			this.LL_TableSave.Location = new System.Drawing.Point(168, 168);
			this.LL_TableSave.Name = "LL_TableSave";
			this.LL_TableSave.Size = new System.Drawing.Size(40, 18);
			this.LL_TableSave.TabIndex = 1;
			this.LL_TableSave.TabStop = true;
			this.LL_TableSave.Text = "Save";
			this.LL_TableSave.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_TableSave_LinkClicked);
			// 
			// GB_Table
			// 
			this.GB_Table.Controls.Add(this.KB_GenerateHeader);
			this.GB_Table.Controls.Add(this.KB_GenerateKey);
			this.GB_Table.Enabled = false;
			this.GB_Table.Location = new System.Drawing.Point(8, 8);
			this.GB_Table.Name = "GB_Table";
			this.GB_Table.Size = new System.Drawing.Size(224, 72);
			this.GB_Table.TabIndex = 6;
			this.GB_Table.TabStop = false;
			this.GB_Table.Text = "Table Options";
			// 
			// KB_GenerateHeader
			// 
			this.KB_GenerateHeader.Location = new System.Drawing.Point(11, 16);
			this.KB_GenerateHeader.Name = "KB_GenerateHeader";
			this.KB_GenerateHeader.Size = new System.Drawing.Size(176, 24);
			this.KB_GenerateHeader.TabIndex = 0;
			this.KB_GenerateHeader.Text = "checkBox1";
			// 
			// KB_GenerateKey
			// 
			this.KB_GenerateKey.Location = new System.Drawing.Point(11, 40);
			this.KB_GenerateKey.Name = "KB_GenerateKey";
			this.KB_GenerateKey.Size = new System.Drawing.Size(176, 24);
			this.KB_GenerateKey.TabIndex = 0;
			this.KB_GenerateKey.Text = "checkBox1";
			// 
			// BatchImportDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(490, 366);
			this.Name = "BatchImportDialog";
			this.Text = "Batch Import";
			this.Load += new System.EventHandler(this.BatchImportDialog_Load);
			this.tabControl.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.GB_FileList.ResumeLayout(false);
			this.GB_Import.ResumeLayout(false);
			this.TP_Option.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.GB_DatasetControlStrings.ResumeLayout(false);
			this.GB_Dataset.ResumeLayout(false);
			this.TP_Table.ResumeLayout(false);
			this.GB_TableControlString.ResumeLayout(false);
			this.GB_Table.ResumeLayout(false);
		}
		#endregion

		#region Event handler

		/// <summary>
		/// Submit is enabled whenever the list changes to hold at least one file, and disabled when
		/// it becomes empty.
		/// </summary>
		private void fileListControl_SelectionChanged(object sender, EventArgs e)
		{
			if (fileListControl.FileCount > 0)
				B_Submit.Enabled = true;
			else
				B_Submit.Enabled = false;
		}

		/// <summary>
		/// Setting index 0 selects "7" and raises SelectedIndexChanged, which overwrites the
		/// dataset control string with "21CCCCC" whatever format is checked.
		/// </summary>
		private void BatchImportDialog_Load(object sender, EventArgs e)
		{
			fileListControl.Clear();
			CB_LinkageColumnNo.SelectedIndex = 0;
		}

		/// <summary>
		/// Recomputes all four groups from the current checks, so running it again gives the same
		/// result; groups for other import types stay disabled.
		/// </summary>
		private void SetGroupBox()
		{
			GB_Dataset.Enabled = RB_Dataset.Checked;
			GB_DatasetControlStrings.Enabled = RB_Dataset.Checked;
			
			GB_Table.Enabled = RB_Table.Checked;
			GB_TableControlString.Enabled = RB_Table.Checked;
		}

		/// <summary>
		/// CheckedChanged fires on both the button being unchecked and the one being checked; each
		/// call just recomputes the groups.
		/// </summary>
		private void RB_Dataset_CheckedChanged(object sender, EventArgs e)
		{
			SetGroupBox();
		}

		private void RB_Frequency_CheckedChanged(object sender, EventArgs e)
		{
			SetGroupBox();
		}

		private void RB_Distance_CheckedChanged(object sender, EventArgs e)
		{
			SetGroupBox();
		}

		private void RB_Tree_CheckedChanged(object sender, EventArgs e)
		{
			SetGroupBox();
		}

		private void RB_Table_CheckedChanged(object sender, EventArgs e)
		{
			SetGroupBox();
		}

		private void RB_Text_CheckedChanged(object sender, EventArgs e)
		{
			SetGroupBox();
		}

		private void LL_DatasetClear_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			TB_DatasetControlString.Clear();
		}

		/// <summary>
		/// A cancelled dialog leaves the text box unchanged; otherwise the file's lines replace its
		/// contents.
		/// </summary>
		private void LL_DatasetLoad_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = ZALTERO.Constants.TextFilter;
			if (dialog.ShowDialog() == DialogResult.OK)
				TB_DatasetControlString.Lines = ZALTERO.Functions.LoadText(dialog.FileName);
			dialog.Dispose();
		}

		/// <summary>
		/// Saves the dataset control strings, one per line, to the chosen file.
		/// </summary>
		private void LL_Save_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = ZALTERO.Constants.TextFilter;
			if (dialog.ShowDialog() == DialogResult.OK)
				ZALTERO.Functions.SaveText(ZALTERO.Logger.Empty, dialog.FileName, TB_DatasetControlString.Lines);
			dialog.Dispose();
		}
		
		/// <summary>
		/// Linkage and simple case-control are both treated as linkage-style: they force fixed
		/// values and lock the related inputs. Switching back to Customized re-enables the inputs
		/// but keeps the forced values. With Linkage and 5 columns the control string becomes "21"
		/// plus 3 'C's, i.e. "21CCC"; simple case-control gives "2".
		/// </summary>
		private void SetFields()
		{
			bool isLinkage = RB_LinkageFormat.Checked || RB_SimpleCCFormat.Checked;

			if (isLinkage == true)
			{
				KB_HaplotypeData.Checked = false;
				KB_TwoColumnsPerLocus.Checked = true;
				TB_MissingAllele.Text = "0";
				TB_MissingCategorical.Text = "0";
			}

			if (RB_LinkageFormat.Checked == true)
				TB_DatasetControlString.Text = "21" + new string('C', System.Convert.ToInt32(CB_LinkageColumnNo.SelectedItem) - 2);
			else if (RB_SimpleCCFormat.Checked == true)
				TB_DatasetControlString.Text = "2";

			KB_HaplotypeData.Enabled = !isLinkage;
			KB_TwoColumnsPerLocus.Enabled = !isLinkage;
			TB_MissingAllele.Enabled = !isLinkage;
			TB_MissingCategorical.Enabled = !isLinkage;
			TB_MissingNumeric.Enabled = !isLinkage;
			TB_DatasetControlString.Enabled = !isLinkage;
			TB_AlleleDelim.Enabled = !isLinkage;
		}
		private void RB_CustomizedFormat_CheckedChanged(object sender, EventArgs e)
		{
			SetFields();
		}

		private void RB_SimpleCCFormat_CheckedChanged(object sender, EventArgs e)
		{
			SetFields();
		}

		/// <summary>
		/// The column-count combo box can be used only while Linkage format is checked.
		/// </summary>
		private void RB_LinkageFormat_CheckedChanged(object sender, EventArgs e)
		{
			CB_LinkageColumnNo.Enabled = RB_LinkageFormat.Checked;
			SetFields();
		}

		/// <summary>
		/// Uses the same formula as SetFields: two fixed characters plus one 'C' for each column
		/// beyond two, so 4 columns give "21CC".
		/// </summary>
		private void CB_LinkageColumnNo_SelectedIndexChanged(object sender, EventArgs e)
		{
			TB_DatasetControlString.Text = "21" + new string('C', System.Convert.ToInt32(CB_LinkageColumnNo.SelectedItem) - 2);
		}

		private void LL_TableClear_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			TB_TableControlString.Clear();
		}

		/// <summary>
		/// Same load behaviour as the dataset control strings, applied to the table text box.
		/// </summary>
		private void LL_TableLoad_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = ZALTERO.Constants.TextFilter;
			if (dialog.ShowDialog() == DialogResult.OK)
				TB_TableControlString.Lines = ZALTERO.Functions.LoadText(dialog.FileName);
			dialog.Dispose();
		}

		private void LL_TableSave_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = ZALTERO.Constants.TextFilter;
			if (dialog.ShowDialog() == DialogResult.OK)
				ZALTERO.Functions.SaveText(ZALTERO.Logger.Empty, dialog.FileName, TB_TableControlString.Lines);
			dialog.Dispose();
		}

		#endregion

		#region Internal

		#region BatchImportContext

		/// <summary>
		/// Carries the per-file dataset and table control strings alongside the input list
		/// inherited from the base context; index i in each array belongs to input file i.
		/// </summary>
		private class BatchImportContext : DefaultProjectContext
		{
			#region Fields

			private string[] datasetControlStrings;
			private string[] tableControlStrings;
			
			#endregion

			#region Get

			/// <summary>
			/// Returns the file path at the index.
			/// </summary>
			public override object GetInput(int index)
			{
				return this.inputList[index];
			}

			#endregion

			#region Construct

			public BatchImportContext(Project project, Options options, string[] inputList, string[] datasetControlList, string[] tableControlList)
				: base(project, options, "BatchImport", inputList)
			{
				this.datasetControlStrings = datasetControlList;
				this.tableControlStrings = tableControlList;
			}

			#endregion

			#region Public

			/// <summary>
			/// Starts from the option dictionary for the analysis and adds the two control strings
			/// for this file. Each array has one entry per input file, so any valid input index is
			/// in range.
			/// </summary>
			public override Dictionary GetParameters(int index)
			{
				Dictionary parameters = this.options.GetDictionary(analysis);

				parameters.Add("DatasetControlString", datasetControlStrings[index]);
				parameters.Add("TableControlString", tableControlStrings[index]);

				return parameters;
			}

			#endregion
		}

		#endregion

		#endregion
	}
}
