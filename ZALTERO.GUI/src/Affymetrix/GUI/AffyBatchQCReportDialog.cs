/*
 * The dialog collects Affymetrix cel files and QC report options, and turns them into a job when
 * it is submitted. Each change to the file list fires fileListControl_ItemChanged. That handler
 * turns Submit on or off and rebuilds the control-gene choices from the first file's chip type.
 * GetJob then reads the option controls into the analysis dictionary and wraps an
 * AffyBatchQCReportAnalysis in a Job.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;

namespace ZALTERO.Affymetrix.GUI
{
	/// <summary>
	/// Dialog for setting up a batch QC report.
	/// </summary>
	public class AffyBatchQCReportDialog : ZALTERO.GUI.AnalysisDialog
	{
		private ZALTERO.GUI.FileListControl fileListControl;
		private System.Windows.Forms.GroupBox GB_FileNames;
		private System.Windows.Forms.CheckBox KB_Prompt;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TB_DataName;
		private System.Windows.Forms.GroupBox GB_Options;
        private System.Windows.Forms.Label label27;
        private ZALTERO.GUI.JNumericBox NB_MAS5TargetIntensity;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox KB_PresentPercentage;
        private System.Windows.Forms.CheckBox KB_Background;
        private System.Windows.Forms.CheckBox KB_ScalingFactor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckedListBox CLB_ControlGenes;

		/// <summary>
		/// Reads the checkbox at the moment it is called, so it reflects the user's last choice;
		/// the box starts checked.
		/// </summary>
		public bool Prompt{ get{ return KB_Prompt.Checked; }}

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// This constructor sets no project, options or cel filter.
		/// </summary>
		public AffyBatchQCReportDialog()
		{
			// The base constructor with arguments is not called here, and the text-file filter set
			// in InitializeComponent stays in place.
			InitializeComponent();      
		}// END sub AffyBatchQCReportDialog(0

		public AffyBatchQCReportDialog(Project project, ZALTERO.GUI.Options options)
            :base(project, options, "AffyBatchQCReport", false)
        {
			InitializeComponent();
			// This runs after InitializeComponent so the cel filter replaces the text-file filter
			// set there.
			fileListControl.Filter = "Affymetrix cel files(*.cel)|*.cel";
		}// END sub AffyBatchQCReportDialog(2


		protected override Job GetJob()
		{
			// Starts from the stored options for this analysis, then adds the dialog's values
			// under fixed keys that the analysis side must match.
			Collections.Dictionary dict = options.GetDictionary(analysis);
			string[] fileList = fileListControl.FileList;

            // Surrounding spaces are removed; an untouched box gives an empty string.
            dict.Add("DataName", TB_DataName.Text.Trim());
            // The box allows 100 to 1000 with no decimals and starts at 150.
            dict.Add("MAS5TargetIntensity", NB_MAS5TargetIntensity.Value);
            dict.Add("PresentPercentage", KB_PresentPercentage.Checked);
            dict.Add("Background", KB_Background.Checked);
            dict.Add("ScalingFactor", KB_ScalingFactor.Checked);

			IAnalysis affyBatchNormalBC = new AffyBatchQCReportAnalysis();
            // Only checked genes are sent; with none checked the array is empty.
            string[] controlGenes = Functions.ToStringArray(CLB_ControlGenes.CheckedItems);
            dict.Add("ControlGenes", controlGenes);
			// The file list and dictionary are handed over before Job.New wraps the analysis.
			affyBatchNormalBC.SetContext(fileList, dict);
			Job job = Job.New(affyBatchNormalBC);

			return job;
		}// END sub GetJob(0

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// The components container is freed only on an explicit dispose, but the base is
			// always told to clean up.
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		# region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.fileListControl = new ZALTERO.GUI.FileListControl();
            this.GB_FileNames = new System.Windows.Forms.GroupBox();
            this.KB_Prompt = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TB_DataName = new System.Windows.Forms.TextBox();
            this.GB_Options = new System.Windows.Forms.GroupBox();
            this.CLB_ControlGenes = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.KB_PresentPercentage = new System.Windows.Forms.CheckBox();
            this.label27 = new System.Windows.Forms.Label();
            this.NB_MAS5TargetIntensity = new ZALTERO.GUI.JNumericBox();
            this.KB_Background = new System.Windows.Forms.CheckBox();
            this.KB_ScalingFactor = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.TP_First.SuspendLayout();
            this.GB_FileNames.SuspendLayout();
            this.GB_Options.SuspendLayout();
            this.tabControl.Name = "tabControl";
            this.TP_First.Controls.Add(this.GB_Options);
            this.TP_First.Controls.Add(this.TB_DataName);
            this.TP_First.Controls.Add(this.KB_Prompt);
            this.TP_First.Controls.Add(this.GB_FileNames);
            this.TP_First.Controls.Add(this.label1);
            this.TP_First.Name = "TP_First";
            this.TP_First.Text = "General";
            this.loggerViewer.Name = "loggerViewer";
            this.B_Submit.Enabled = false;
            this.B_Submit.Name = "B_Submit";
            this.B_Pause.Name = "B_Pause";
            this.B_Log.Name = "B_Log";
            this.B_Log.Text = ">> Show log";
            this.LL_ToolTip.Name = "LL_ToolTip";
            this.LL_ToolTip.Visible = false;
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
            this.KB_Prompt.Text = "Prompt me for attaching design information";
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
            this.GB_Options.Controls.Add(this.CLB_ControlGenes);
            this.GB_Options.Controls.Add(this.label2);
            this.GB_Options.Controls.Add(this.KB_PresentPercentage);
            this.GB_Options.Controls.Add(this.label27);
            this.GB_Options.Controls.Add(this.NB_MAS5TargetIntensity);
            this.GB_Options.Controls.Add(this.KB_Background);
            this.GB_Options.Controls.Add(this.KB_ScalingFactor);
            this.GB_Options.Location = new System.Drawing.Point(238, 2);
            this.GB_Options.Name = "GB_Options";
            this.GB_Options.Size = new System.Drawing.Size(224, 230);
            this.GB_Options.TabIndex = 6;
            this.GB_Options.TabStop = false;
            this.GB_Options.Text = "Options";
            // 
            // CLB_ControlGenes
            // 
            this.CLB_ControlGenes.CheckOnClick = true;
            this.CLB_ControlGenes.Location = new System.Drawing.Point(11, 144);
            this.CLB_ControlGenes.Name = "CLB_ControlGenes";
            this.CLB_ControlGenes.Size = new System.Drawing.Size(205, 79);
            this.CLB_ControlGenes.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(190, 23);
            this.label2.TabIndex = 3;
            this.label2.Text = "Choose control genes to report";
            // 
            // KB_PresentPercentage
            // 
            this.KB_PresentPercentage.Location = new System.Drawing.Point(11, 48);
            this.KB_PresentPercentage.Name = "KB_PresentPercentage";
            this.KB_PresentPercentage.Size = new System.Drawing.Size(200, 24);
            this.KB_PresentPercentage.TabIndex = 2;
            this.KB_PresentPercentage.Text = "Report present percentage";
            // 
            // label27
            // 
            this.label27.Location = new System.Drawing.Point(8, 24);
            this.label27.Name = "label27";
            this.label27.TabIndex = 0;
            this.label27.Text = "Target intensity";
            // 
            // NB_MAS5TargetIntensity
            // 
            this.NB_MAS5TargetIntensity.Location = new System.Drawing.Point(128, 23);
            this.NB_MAS5TargetIntensity.Maximum = 1000;
            this.NB_MAS5TargetIntensity.Minimum = 100;
            this.NB_MAS5TargetIntensity.Name = "NB_MAS5TargetIntensity";
            this.NB_MAS5TargetIntensity.Precision = 0;
            this.NB_MAS5TargetIntensity.Size = new System.Drawing.Size(80, 20);
            this.NB_MAS5TargetIntensity.TabIndex = 1;
            this.NB_MAS5TargetIntensity.Text = "150";
            this.NB_MAS5TargetIntensity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_MAS5TargetIntensity.Value = 150;
            // 
            // KB_Background
            // 
            this.KB_Background.Location = new System.Drawing.Point(11, 72);
            this.KB_Background.Name = "KB_Background";
            this.KB_Background.Size = new System.Drawing.Size(192, 24);
            this.KB_Background.TabIndex = 2;
            this.KB_Background.Text = "Report background";
            // 
            // KB_ScalingFactor
            // 
            this.KB_ScalingFactor.Location = new System.Drawing.Point(11, 96);
            this.KB_ScalingFactor.Name = "KB_ScalingFactor";
            this.KB_ScalingFactor.Size = new System.Drawing.Size(200, 24);
            this.KB_ScalingFactor.TabIndex = 2;
            this.KB_ScalingFactor.Text = "Report scaling factor";
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(0, 0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.TabIndex = 0;
            // 
            // AffyBatchQCReportDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(488, 368);
            this.Name = "AffyBatchQCReportDialog";
            this.Text = "Affymetrix GeneChip QC Report";
            this.TP_First.ResumeLayout(false);
            this.GB_FileNames.ResumeLayout(false);
            this.GB_Options.ResumeLayout(false);

        }
		#endregion

        private void fileListControl_ItemChanged(object sender, EventArgs e)
        {
            // Submit stays disabled until at least one file is listed. The control-gene list is
            // built from the first file's chip type only, so files of other chip types are not
            // checked against it.
            bool fileIsSelected = fileListControl.FileList.Length > 0;
            B_Submit.Enabled = fileIsSelected;
            if (fileIsSelected)
            {
                // With three files listed, only the path at index 0 is opened to find the chip
                // type.
                string chipType = Cel.GetChipType(fileListControl.FileList[0]);
                string[] controlGenes= Cdf.GetControlGenes(chipType);
                UIFunctions.SetItems(CLB_ControlGenes, controlGenes);
                CLB_ControlGenes.Enabled = true;
            }
            else
            {
                // With no files, the list is emptied and disabled so no stale genes from an
                // earlier chip type can be checked.
                CLB_ControlGenes.Items.Clear();
                CLB_ControlGenes.Enabled = false;
            }
        }

	}// END class AffyBatchQCReportDialog
}// END namespace ZALTERO.Affymetrix.GUI
