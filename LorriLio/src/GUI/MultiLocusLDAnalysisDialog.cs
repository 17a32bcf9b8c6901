/*
 * Windows Forms options dialog that builds a multi-locus linkage disequilibrium job on top of
 * PMAnalysisDialog. The project-aware constructor hands the project, options and two fixed strings
 * to the base class. The designer code adds an Options group and a Misc group to the base's first
 * tab page. GetJob pairs a new MultiLocusLDAnalysis with a DefaultProjectContext built from the
 * project, the options and the selected strings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO.IO;
using ZALTERO.Projects;
using ZALTERO.GUI;
using LorriLio.Analysis.Summary;

namespace LorriLio.GUI
{
	/// <summary>
	/// Options dialog that submits a multi-locus linkage disequilibrium analysis.
	/// </summary>
	public class MultiLocusLDAnalysisDialog : PMAnalysisDialog
	{
        private GroupBox GB_Options;
        private JNumericBox NB_MaxSubsetSize;
        private CheckBox KB_PreserveGenotype;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private JNumericBox NB_WindowSize;
        private JNumericBox NB_PermutationNo;
        private JNumericBox NB_PValueCutoff;
        private GroupBox GB_Misc;
        private JNumericBox NB_RGSeed;
        private Label label11;
        private CheckBox KB_OpenInExcel;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the controls without the project-aware base constructor, so the base class's
		/// parameterless constructor runs instead.
		/// </summary>
		public MultiLocusLDAnalysisDialog()
		{
			InitializeComponent();
		}

        public MultiLocusLDAnalysisDialog(Project project, Options options) 
            : base(project, options, "MultiLocusLD", "Dataset")
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a job for the strings selected in the dialog, passing them to the analysis
        /// context as its arguments.
        /// </summary>
        protected override Job GetJob()
        {
            // SelectedStrings is read when the job is built, so the selection at submit time
            // decides the arguments.
            String[] arguments = SelectedStrings;
            IAnalysis analysis = new MultiLocusLDAnalysis();
            IAnalysisContext context = new DefaultProjectContext(project, options, this.analysis, arguments);
            return Job.New(analysis, context);
        }

		/// <summary>
		/// Designer components are released only on an explicit Dispose. The finalizer path must
		/// not touch other managed objects.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs on both paths so the base class can release its own resources.
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// SuspendLayout and ResumeLayout bracket the control changes so layout runs once at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            this.GB_Options = new System.Windows.Forms.GroupBox();
            this.NB_MaxSubsetSize = new ZALTERO.GUI.JNumericBox();
            this.KB_PreserveGenotype = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.NB_WindowSize = new ZALTERO.GUI.JNumericBox();
            this.NB_PermutationNo = new ZALTERO.GUI.JNumericBox();
            this.NB_PValueCutoff = new ZALTERO.GUI.JNumericBox();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label11 = new System.Windows.Forms.Label();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.TP_First.SuspendLayout();
            this.GB_Options.SuspendLayout();
            this.GB_Misc.SuspendLayout();
            // 
            // GB_General
            // 
            this.GB_General.Name = "GB_General";
            this.GB_General.Controls.SetChildIndex(this.label2, 0);
            this.GB_General.Controls.SetChildIndex(this.viewResultCheckBox, 0);
            this.GB_General.Controls.SetChildIndex(this.datasetListBox, 0);
            this.GB_General.Controls.SetChildIndex(this.CB_Folder, 0);
            // 
            // label2
            // 
            this.label2.Name = "label2";
            // 
            // datasetListBox
            // 
            this.datasetListBox.Name = "datasetListBox";
            // 
            // viewResultCheckBox
            // 
            this.viewResultCheckBox.Name = "viewResultCheckBox";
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
            this.TP_First.Controls.Add(this.GB_Options);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.GB_Options, 0);
            this.TP_First.Controls.SetChildIndex(this.GB_Misc, 0);
            this.TP_First.Controls.SetChildIndex(this.GB_General, 0);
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
            // GB_Options
            // 
            this.GB_Options.Controls.Add(this.NB_MaxSubsetSize);
            this.GB_Options.Controls.Add(this.KB_PreserveGenotype);
            this.GB_Options.Controls.Add(this.label3);
            this.GB_Options.Controls.Add(this.label4);
            this.GB_Options.Controls.Add(this.label5);
            this.GB_Options.Controls.Add(this.label6);
            this.GB_Options.Controls.Add(this.label7);
            this.GB_Options.Controls.Add(this.NB_WindowSize);
            this.GB_Options.Controls.Add(this.NB_PermutationNo);
            this.GB_Options.Controls.Add(this.NB_PValueCutoff);
            this.GB_Options.Location = new System.Drawing.Point(232, 8);
            this.GB_Options.Name = "GB_Options";
            this.GB_Options.Size = new System.Drawing.Size(224, 144);
            this.GB_Options.TabIndex = 3;
            this.GB_Options.TabStop = false;
            this.GB_Options.Text = "Options";
            // 
            // NB_MaxSubsetSize
            // 
            this.NB_MaxSubsetSize.Location = new System.Drawing.Point(128, 16);
            this.NB_MaxSubsetSize.Maximum = 0;
            this.NB_MaxSubsetSize.Minimum = 0;
            this.NB_MaxSubsetSize.Name = "NB_MaxSubsetSize";
            this.NB_MaxSubsetSize.Precision = 0;
            this.NB_MaxSubsetSize.Size = new System.Drawing.Size(56, 20);
            this.NB_MaxSubsetSize.TabIndex = 3;
            this.NB_MaxSubsetSize.Text = "0";
            this.NB_MaxSubsetSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_MaxSubsetSize.Value = 0;
            // 
            // KB_PreserveGenotype
            // 
            this.KB_PreserveGenotype.Location = new System.Drawing.Point(13, 112);
            this.KB_PreserveGenotype.Name = "KB_PreserveGenotype";
            this.KB_PreserveGenotype.Size = new System.Drawing.Size(187, 24);
            this.KB_PreserveGenotype.TabIndex = 2;
            this.KB_PreserveGenotype.Text = "checkBox1";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Analyze subset up to ";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(185, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(24, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "loci";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(10, 66);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(101, 16);
            this.label5.TabIndex = 0;
            this.label5.Text = "Permutation No.";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(11, 91);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(101, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "P-Value cutoff";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(10, 42);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(101, 16);
            this.label7.TabIndex = 0;
            this.label7.Text = "Window size";
            // 
            // NB_WindowSize
            // 
            this.NB_WindowSize.Location = new System.Drawing.Point(152, 40);
            this.NB_WindowSize.Maximum = 0;
            this.NB_WindowSize.Minimum = 0;
            this.NB_WindowSize.Name = "NB_WindowSize";
            this.NB_WindowSize.Precision = 0;
            this.NB_WindowSize.Size = new System.Drawing.Size(64, 20);
            this.NB_WindowSize.TabIndex = 3;
            this.NB_WindowSize.Text = "0";
            this.NB_WindowSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_WindowSize.Value = 0;
            // 
            // NB_PermutationNo
            // 
            this.NB_PermutationNo.Location = new System.Drawing.Point(152, 64);
            this.NB_PermutationNo.Maximum = 0;
            this.NB_PermutationNo.Minimum = 0;
            this.NB_PermutationNo.Name = "NB_PermutationNo";
            this.NB_PermutationNo.Precision = 0;
            this.NB_PermutationNo.Size = new System.Drawing.Size(64, 20);
            this.NB_PermutationNo.TabIndex = 3;
            this.NB_PermutationNo.Text = "0";
            this.NB_PermutationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_PermutationNo.Value = 0;
            // 
            // NB_PValueCutoff
            // 
            this.NB_PValueCutoff.Location = new System.Drawing.Point(152, 88);
            this.NB_PValueCutoff.Maximum = 0;
            this.NB_PValueCutoff.Minimum = 0;
            this.NB_PValueCutoff.Name = "NB_PValueCutoff";
            this.NB_PValueCutoff.Precision = 0;
            this.NB_PValueCutoff.Size = new System.Drawing.Size(64, 20);
            this.NB_PValueCutoff.TabIndex = 3;
            this.NB_PValueCutoff.Text = "0";
            this.NB_PValueCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_PValueCutoff.Value = 0;
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label11);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 152);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 136);
            this.GB_Misc.TabIndex = 16;
            this.GB_Misc.TabStop = false;
            this.GB_Misc.Text = "Misc";
            // 
            // NB_RGSeed
            // 
            this.NB_RGSeed.Location = new System.Drawing.Point(152, 16);
            this.NB_RGSeed.Maximum = 0;
            this.NB_RGSeed.Minimum = 0;
            this.NB_RGSeed.Name = "NB_RGSeed";
            this.NB_RGSeed.Precision = 0;
            this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
            this.NB_RGSeed.TabIndex = 3;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_RGSeed.Value = 0;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 19);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(127, 14);
            this.label11.TabIndex = 9;
            this.label11.Text = "Random generator seed";
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
            this.KB_OpenInExcel.TabIndex = 0;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // MultiLocusLDAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "MultiLocusLDAnalysisDialog";
            this.Text = "Multi-Locus Linkage Disequilibrium";
            this.TP_First.ResumeLayout(false);
            this.GB_Options.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Keeps the window size at least as large as the maximum subset size. It only ever raises
        /// the window, so a later smaller subset size leaves it unchanged.
        /// </summary>
        private void NUD_MaxSubsetSize_ValueChanged(object sender, EventArgs e)
        {
            // Example: with window 5 and subset 8 the window becomes 8; if the subset then drops
            // to 3, the window stays 8.
            NB_WindowSize.Value = Math.Max(NB_WindowSize.Value, NB_MaxSubsetSize.Value);
        }
    }
}
