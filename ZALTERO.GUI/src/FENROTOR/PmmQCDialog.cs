/*
 * Builds the PMM QC job from a CVF file, a design table and the user's column choices. Choosing a
 * design file loads it into designTable and fills both column lists with its column names.
 * Changing the CVF file or either column choice reruns SetStatus, which gates the Submit button.
 * GetJob then merges the saved options with the current input values and hands them, with
 * designTable, to a new PmmQCAnalysis.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.GUI;
using ZALTERO.Collections;
using ZALTERO.Math;
using ZALTERO.Math.Statistics;
using ZALTERO.IO;
using ZALTERO.EXT;
using ZALTERO.Projects;

namespace ZALTERO.FENROTOR
{
	public class PmmQCDialog : AnalysisDialog
	{
		private System.Windows.Forms.GroupBox GB_Input;
		private FileNameControl fileNameControl;
		private System.Windows.Forms.Label label2;
		private FileNameControl designFileNameControl;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox GB_Options;
		private JNumericBox NB_MassCutoff;
		private JNumericBox NB_RtCutoff;
		private System.Windows.Forms.CheckBox KB_OpenQCTableInExcel;
		private System.Windows.Forms.CheckBox KB_SaveFilteredData;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox TB_DataName;
		private System.Windows.Forms.ComboBox CB_SampleColumn;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox KB_NewFormat;
		private System.Windows.Forms.ComboBox CB_TreatmentColumn;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private JNumericBox NB_MissingCutoff;
		private JNumericBox NB_DiscordanceCutoff;
		private System.Windows.Forms.CheckBox KB_RemoveBadInjections;
		private System.Windows.Forms.ComboBox CB_Discordance;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Null until a design file loads; GetJob passes it on to the analysis as is.
		/// </summary>
		private TableData designTable								= null;

		/// <summary>
		/// Only builds the controls, so no file filters or default discordance choice are set.
		/// </summary>
		public PmmQCDialog()
		{
			InitializeComponent();
		}
		public PmmQCDialog(Project project, Options options)
			: base(project, options, "PmmQC", false)
		{
			InitializeComponent();

			// Picks "any treatment group has", which GetJob reads as index 0.
			CB_Discordance.SelectedIndex				= 0;
			fileNameControl.Filter						= @"CVF file(*.cvf)|*.cvf";
			designFileNameControl.Filter				= Constants.TableFileFilter;
		}

		protected override Job GetJob()
		{
			Dictionary dictionary						= options.GetDictionary(analysis);
			dictionary.Add("InputFileName",				fileNameControl.FileName);
			dictionary.Add("DataName",					TB_DataName.Text.Trim());
			// Both column lists are filled from the design table's column names in order, so an
			// index is a column position in designTable.
			dictionary.Add("TreatmentColumnIndex",		CB_TreatmentColumn.SelectedIndex);
			dictionary.Add("SampleColumnIndex",			CB_SampleColumn.SelectedIndex);
			// Index 0 ("any treatment group has") gives true and index 1 ("all treatment groups
			// have") gives false.
			dictionary.Add("DiscordanceBasedOnAny",		CB_Discordance.SelectedIndex == 0 ? true : false);
            
			PmmQCAnalysis qcAnalysis					= new PmmQCAnalysis();
			qcAnalysis.SetContext(designTable, dictionary);

			return Job.New(qcAnalysis);
		}

		private void InitializeComponent()
		{
			this.GB_Input				= new System.Windows.Forms.GroupBox();
			this.KB_NewFormat			= new System.Windows.Forms.CheckBox();
			this.TB_DataName			= new System.Windows.Forms.TextBox();
			this.CB_SampleColumn		= new System.Windows.Forms.ComboBox();
			this.label1					= new System.Windows.Forms.Label();
			this.fileNameControl		= new FileNameControl();
			this.label2					= new System.Windows.Forms.Label();
			this.designFileNameControl	= new FileNameControl();
			this.label3					= new System.Windows.Forms.Label();
			this.label10				= new System.Windows.Forms.Label();
			this.label11				= new System.Windows.Forms.Label();
			this.CB_TreatmentColumn		= new System.Windows.Forms.ComboBox();
			this.GB_Options				= new System.Windows.Forms.GroupBox();
			this.NB_DiscordanceCutoff	= new ZALTERO.GUI.JNumericBox();
			this.label4					= new System.Windows.Forms.Label();
			this.CB_Discordance			= new System.Windows.Forms.ComboBox();
			this.KB_OpenQCTableInExcel	= new System.Windows.Forms.CheckBox();
			this.label6					= new System.Windows.Forms.Label();
			this.label7					= new System.Windows.Forms.Label();
			this.label8					= new System.Windows.Forms.Label();
			this.NB_MassCutoff			= new ZALTERO.GUI.JNumericBox();
			this.NB_RtCutoff			= new ZALTERO.GUI.JNumericBox();
			this.NB_MissingCutoff		= new ZALTERO.GUI.JNumericBox();
			this.KB_SaveFilteredData	= new System.Windows.Forms.CheckBox();
			this.label5					= new System.Windows.Forms.Label();
			this.label12				= new System.Windows.Forms.Label();
			this.label13				= new System.Windows.Forms.Label();
			this.KB_RemoveBadInjections	= new System.Windows.Forms.CheckBox();
			this.TP_First.SuspendLayout();
			this.GB_Input.SuspendLayout();
			this.GB_Options.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Name					= "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_Options);
			this.TP_First.Controls.Add(this.GB_Input);
			this.TP_First.Name						= "TP_First";
			this.TP_First.Text						= "General";
			// 
			// loggerViewer
			// 
			this.loggerViewer.Name					= "loggerViewer";
			// 
			// B_Submit
			// 
			this.B_Submit.Name						= "B_Submit";
			// 
			// B_Pause
			// 
			this.B_Pause.Name						= "B_Pause";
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
			// GB_Input
			// 
			this.GB_Input.Controls.Add(this.KB_NewFormat);
			this.GB_Input.Controls.Add(this.TB_DataName);
			this.GB_Input.Controls.Add(this.CB_SampleColumn);
			this.GB_Input.Controls.Add(this.label1);
			this.GB_Input.Controls.Add(this.fileNameControl);
			this.GB_Input.Controls.Add(this.label2);
			this.GB_Input.Controls.Add(this.designFileNameControl);
			this.GB_Input.Controls.Add(this.label3);
			this.GB_Input.Controls.Add(this.label10);
			this.GB_Input.Controls.Add(this.label11);
			this.GB_Input.Controls.Add(this.CB_TreatmentColumn);
			this.GB_Input.Location			= new System.Drawing.Point(5, 2);
			this.GB_Input.Name				= "GB_Input";
			this.GB_Input.Size				= new System.Drawing.Size(456, 142);
			this.GB_Input.TabIndex			= 0;
			this.GB_Input.TabStop			= false;
			this.GB_Input.Text				= "Input";
			// 
			// KB_NewFormat
			// 
			this.KB_NewFormat.Location		= new System.Drawing.Point(8, 110);
			this.KB_NewFormat.Name			= "KB_NewFormat";
			this.KB_NewFormat.Size			= new System.Drawing.Size(208, 24);
			this.KB_NewFormat.TabIndex		= 5;
			this.KB_NewFormat.Text			= "New CVF format";
			// 
			// TB_DataName
			// 
			this.TB_DataName.Location		= new System.Drawing.Point(344, 113);
			this.TB_DataName.Name			= "TB_DataName";
			this.TB_DataName.TabIndex		= 4;
			this.TB_DataName.Text			= "";
			// 
			// CB_SampleColumn
			// 
			this.CB_SampleColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_SampleColumn.DropDownWidth = 150;
			this.CB_SampleColumn.Location	= new System.Drawing.Point(113, 85);
			this.CB_SampleColumn.Name		= "CB_SampleColumn";
			this.CB_SampleColumn.Size		= new System.Drawing.Size(104, 21);
			this.CB_SampleColumn.TabIndex	= 2;
			this.CB_SampleColumn.SelectedIndexChanged += new System.EventHandler(this.CB_Grouping_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location			= new System.Drawing.Point(8, 24);
			this.label1.Name				= "label1";
			this.label1.Size				= new System.Drawing.Size(96, 23);
			this.label1.TabIndex			= 1;
			this.label1.Text				= "CVF file";
			// 
			// fileNameControl
			// 
			this.fileNameControl.FileName	= "";
			this.fileNameControl.Filter		= "";
			this.fileNameControl.Location	= new System.Drawing.Point(104, 16);
			this.fileNameControl.Name		= "fileNameControl";
			this.fileNameControl.Size		= new System.Drawing.Size(344, 32);
			this.fileNameControl.TabIndex	= 0;
			this.fileNameControl.FileSelected += new ZALTERO.GUI.FileSelectedEventHandler(this.fileNameControl_FileSelected);
			// 
			// label2
			// 
			this.label2.Location			= new System.Drawing.Point(8, 56);
			this.label2.Name				= "label2";
			this.label2.Size				= new System.Drawing.Size(96, 23);
			this.label2.TabIndex			= 1;
			this.label2.Text				= "Design file";
			// 
			// designFileNameControl
			// 
			this.designFileNameControl.FileName = "";
			this.designFileNameControl.Filter	= "";
			this.designFileNameControl.Location	= new System.Drawing.Point(104, 48);
			this.designFileNameControl.Name		= "designFileNameControl";
			this.designFileNameControl.Size		= new System.Drawing.Size(344, 32);
			this.designFileNameControl.TabIndex = 0;
			this.designFileNameControl.FileSelected += new ZALTERO.GUI.FileSelectedEventHandler(this.designFileNameControl_FileSelected);
			// 
			// label3
			// 
			this.label3.Location			= new System.Drawing.Point(8, 87);
			this.label3.Name				= "label3";
			this.label3.Size				= new System.Drawing.Size(96, 23);
			this.label3.TabIndex			= 1;
			this.label3.Text				= "Sample column";
			// 
			// label10
			// 
			this.label10.Location			= new System.Drawing.Point(233, 115);
			this.label10.Name				= "label10";
			this.label10.Size				= new System.Drawing.Size(112, 23);
			this.label10.TabIndex			= 3;
			this.label10.Text				= "Preferred data name";
			// 
			// label11
			// 
			this.label11.Location			= new System.Drawing.Point(232, 87);
			this.label11.Name				= "label11";
			this.label11.Size				= new System.Drawing.Size(96, 23);
			this.label11.TabIndex			= 1;
			this.label11.Text				= "Treatment column";
			// 
			// CB_TreatmentColumn
			// 
			this.CB_TreatmentColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_TreatmentColumn.DropDownWidth = 150;
			this.CB_TreatmentColumn.Location= new System.Drawing.Point(344, 85);
			this.CB_TreatmentColumn.Name	= "CB_TreatmentColumn";
			this.CB_TreatmentColumn.Size	= new System.Drawing.Size(104, 21);
			this.CB_TreatmentColumn.TabIndex = 2;
			this.CB_TreatmentColumn.SelectedIndexChanged += new System.EventHandler(this.CB_Grouping_SelectedIndexChanged);
			// 
			// GB_Options
			// 
			this.GB_Options.Controls.Add(this.NB_DiscordanceCutoff);
			this.GB_Options.Controls.Add(this.label4);
			this.GB_Options.Controls.Add(this.CB_Discordance);
			this.GB_Options.Controls.Add(this.KB_OpenQCTableInExcel);
			this.GB_Options.Controls.Add(this.label6);
			this.GB_Options.Controls.Add(this.label7);
			this.GB_Options.Controls.Add(this.label8);
			this.GB_Options.Controls.Add(this.NB_MassCutoff);
			this.GB_Options.Controls.Add(this.NB_RtCutoff);
			this.GB_Options.Controls.Add(this.NB_MissingCutoff);
			this.GB_Options.Controls.Add(this.KB_SaveFilteredData);
			this.GB_Options.Controls.Add(this.label5);
			this.GB_Options.Controls.Add(this.label12);
			this.GB_Options.Controls.Add(this.label13);
			this.GB_Options.Controls.Add(this.KB_RemoveBadInjections);
			this.GB_Options.Location		= new System.Drawing.Point(5, 144);
			this.GB_Options.Name			= "GB_Options";
			this.GB_Options.Size			= new System.Drawing.Size(456, 144);
			this.GB_Options.TabIndex		= 1;
			this.GB_Options.TabStop			= false;
			this.GB_Options.Text				= "Options";
			// 
			// NB_DiscordanceCutoff
			// 
			this.NB_DiscordanceCutoff.Location = new System.Drawing.Point(360, 69);
			this.NB_DiscordanceCutoff.Maximum = 0;
			this.NB_DiscordanceCutoff.Minimum = 0;
			this.NB_DiscordanceCutoff.Name = "NB_DiscordanceCutoff";
			this.NB_DiscordanceCutoff.Precision = 0;
			this.NB_DiscordanceCutoff.Size = new System.Drawing.Size(48, 20);
			this.NB_DiscordanceCutoff.TabIndex = 1;
			this.NB_DiscordanceCutoff.Text	= "0";
			this.NB_DiscordanceCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_DiscordanceCutoff.Value = 0;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(276, 72);
			this.label4.Name				= "label4";
			this.label4.Size				= new System.Drawing.Size(88, 23);
			this.label4.TabIndex			= 4;
			this.label4.Text				= "discordance% >";
			// 
			// CB_Discordance
			// 
			this.CB_Discordance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Discordance.Items.AddRange(new object[] {
															"any treatment group has",
															"all treatment groups have"});
			this.CB_Discordance.Location	= new System.Drawing.Point(120, 69);
			this.CB_Discordance.Name		= "CB_Discordance";
			this.CB_Discordance.Size		= new System.Drawing.Size(152, 21);
			this.CB_Discordance.TabIndex	= 3;
			// 
			// KB_OpenQCTableInExcel
			// 
			this.KB_OpenQCTableInExcel.Location		= new System.Drawing.Point(11, 116);
			this.KB_OpenQCTableInExcel.Name			= "KB_OpenQCTableInExcel";
			this.KB_OpenQCTableInExcel.Size			= new System.Drawing.Size(200, 24);
			this.KB_OpenQCTableInExcel.TabIndex		= 2;
			this.KB_OpenQCTableInExcel.Text			= "Open QC table in Excel";
			// 
			// label6
			// 
			this.label6.Location					= new System.Drawing.Point(8, 46);
			this.label6.Name						= "label6";
			this.label6.TabIndex					= 0;
			this.label6.Text						= "Mass cutoff";
			// 
			// label7
			// 
			this.label7.Location					= new System.Drawing.Point(232, 45);
			this.label7.Name						= "label7";
			this.label7.Size						= new System.Drawing.Size(120, 23);
			this.label7.TabIndex					= 0;
			this.label7.Text						= "Rentention time cutoff";
			// 
			// label8
			// 
			this.label8.Location					= new System.Drawing.Point(8, 71);
			this.label8.Name						= "label8";
			this.label8.Size						= new System.Drawing.Size(112, 24);
			this.label8.TabIndex					= 0;
			this.label8.Text						= "Remove the cluster if ";
			// 
			// NB_MassCutoff
			// 
			this.NB_MassCutoff.Location = new System.Drawing.Point(120, 43);
			this.NB_MassCutoff.Maximum = 0;
			this.NB_MassCutoff.Minimum = 0;
			this.NB_MassCutoff.Name = "NB_MassCutoff";
			this.NB_MassCutoff.Precision = 0;
			this.NB_MassCutoff.Size = new System.Drawing.Size(48, 20);
			this.NB_MassCutoff.TabIndex = 1;
			this.NB_MassCutoff.Text			= "0";
			this.NB_MassCutoff.TextAlign	= System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_MassCutoff.Value		= 0;
			// 
			// NB_RtCutoff
			// 
			this.NB_RtCutoff.Location = new System.Drawing.Point(360, 41);
			this.NB_RtCutoff.Maximum = 0;
			this.NB_RtCutoff.Minimum = 0;
			this.NB_RtCutoff.Name = "NB_RtCutoff";
			this.NB_RtCutoff.Precision = 0;
			this.NB_RtCutoff.Size = new System.Drawing.Size(48, 20);
			this.NB_RtCutoff.TabIndex = 1;
			this.NB_RtCutoff.Text			= "0";
			this.NB_RtCutoff.TextAlign		= System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_RtCutoff.Value			= 0;
			// 
			// NB_MissingCutoff
			// 
			this.NB_MissingCutoff.Location = new System.Drawing.Point(360, 95);
			this.NB_MissingCutoff.Maximum = 0;
			this.NB_MissingCutoff.Minimum = 0;
			this.NB_MissingCutoff.Name = "NB_MissingCutoff";
			this.NB_MissingCutoff.Precision = 0;
			this.NB_MissingCutoff.Size = new System.Drawing.Size(48, 20);
			this.NB_MissingCutoff.TabIndex = 1;
			this.NB_MissingCutoff.Text		= "0";
			this.NB_MissingCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_MissingCutoff.Value		= 0;
			// 
			// KB_SaveFilteredData
			// 
			this.KB_SaveFilteredData.Location	= new System.Drawing.Point(234, 117);
			this.KB_SaveFilteredData.Name		= "KB_SaveFilteredData";
			this.KB_SaveFilteredData.Size		= new System.Drawing.Size(200, 24);
			this.KB_SaveFilteredData.TabIndex	= 2;
			this.KB_SaveFilteredData.Text		= "Save filtered data in PowerArray";
			// 
			// label5
			// 
			this.label5.Location				= new System.Drawing.Point(175, 46);
			this.label5.Name					= "label5";
			this.label5.Size					= new System.Drawing.Size(32, 23);
			this.label5.TabIndex				= 0;
			this.label5.Text						= "ppm";
			// 
			// label12
			// 
			this.label12.Location				= new System.Drawing.Point(408, 43);
			this.label12.Name					= "label12";
			this.label12.Size					= new System.Drawing.Size(32, 23);
			this.label12.TabIndex				= 0;
			this.label12.Text						= "mins";
			// 
			// label13
			// 
			this.label13.Location				= new System.Drawing.Point(8, 96);
			this.label13.Name					= "label13";
			this.label13.Size					= new System.Drawing.Size(328, 24);
			this.label13.TabIndex				= 0;
			this.label13.Text					= "Remove the cluster if all treatment groups have missing% >";
			// 
			// KB_RemoveBadInjections
			// 
			this.KB_RemoveBadInjections.Location = new System.Drawing.Point(10, 16);
			this.KB_RemoveBadInjections.Name	= "KB_RemoveBadInjections";
			this.KB_RemoveBadInjections.Size	= new System.Drawing.Size(310, 24);
			this.KB_RemoveBadInjections.TabIndex = 2;
			this.KB_RemoveBadInjections.Text	= "Remove bad injections based on cluster number";
			// 
			// PmmQCDialog
			// 
			this.AutoScaleBaseSize			= new System.Drawing.Size(5, 13);
			this.ClientSize					= new System.Drawing.Size(488, 368);
			this.Name						= "PmmQCDialog";
			this.Text						= "PMM QC Wizard";
			this.TP_First.ResumeLayout(false);
			this.GB_Input.ResumeLayout(false);
			this.GB_Options.ResumeLayout(false);

		}

		private void designFileNameControl_FileSelected(object sender, FileSelectedEventArgs e)
		{
			string fileName							= designFileNameControl.FileName;

			// A cleared design file empties both column lists, so Submit stays off until new
			// columns are picked.
			if (fileName == null || fileName == "")
			{
				CB_SampleColumn.Items.Clear();
				CB_TreatmentColumn.Items.Clear();
				B_Submit.Enabled					= false;
			}
			else
			{
				try
				{
					string errorString;

					Table dataTable					= (Table)UIFunctions.LoadTable(fileName, true, "\t,", out errorString);
                    
					designTable							= new TableData(dataTable, true, true, false);

					// Each row's key becomes its row name as a string.
					for (int i = 0; i < designTable.Rows; i++)
						designTable.SetRowKey(i, designTable.GetRowName(i).ToString());

					if (designTable != null)
					{
						UIFunctions.SetItems(CB_SampleColumn,		(object[])designTable.GetColumnNames());
						UIFunctions.SetItems(CB_TreatmentColumn,	(object[])designTable.GetColumnNames());
					}
				}
				catch(System.Exception ex)
				{
					// On a load error the column lists keep their earlier items.
					UIFunctions.ShowErrorMessage("PowerArray", ex.Message);
				}
			}
		}	

		private void SetStatus()
		{
			// For example, a chosen CVF file with a treatment column but no sample column (-1)
			// leaves Submit disabled.
			B_Submit.Enabled = fileNameControl.FileName != "" && CB_TreatmentColumn.SelectedIndex >= 0
				&& CB_SampleColumn.SelectedIndex >= 0;
		}

		private void CB_Grouping_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetStatus();
		}

		private void fileNameControl_FileSelected(object sender, FileSelectedEventArgs e)
		{
			SetStatus();

			// Overwrites any typed data name with the CVF file name minus its extension.
			TB_DataName.Text						= new FilePath(fileNameControl.FileName).FileNameNoExt;
		}
	}
}
