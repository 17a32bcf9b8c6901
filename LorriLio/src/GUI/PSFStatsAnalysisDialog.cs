/*
 * Dialog that collects settings for a population-specific F-statistics run and turns the chosen
 * datasets into a job. The designer code adds an options group and a misc group to the base
 * dialog's first tab. The bootstrap check box decides whether the bootstrap count,
 * confidence-interval range and random seed boxes can be edited. GetJob reads the dataset
 * selection and wraps a new PSFStatsAnalysis and a project context in a Job.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using LorriLio.Analysis.Structure;

namespace LorriLio.GUI
{
    public class PSFStatsAnalysisDialog : PMAnalysisDialog
	{
		#region Standard dialog constructor/destructor

        /// <summary>
        /// Initializes the dialog with the default project manager.
        /// </summary>
        public PSFStatsAnalysisDialog() : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

		/// <summary>
        /// Initializes the dialog with a project manager and options.
		/// </summary>
        /// <param name="project">The external project manager object.</param>
        /// <param name="options">The external options object.</param>
		/// <seealso cref="Project"/>
        /// <seealso cref="Options"/>
		public PSFStatsAnalysisDialog(
			Project project, 
            Options options) : 
            base(project, options, "PSFStats", "Dataset")
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The destructor.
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

			// The base call runs whether or not disposing is true, so the base class can release
			// what it owns as well.
			base.Dispose( disposing );
		}

		#endregion

		#region Get started job

        /// <summary>
        /// Gets a job from the frame components.
        /// </summary>
        /// <returns>
        /// Returns a Job object containing the configurations from all the frame components.
        /// </returns>
        protected override Job GetJob()
        {
            // These are the dataset names selected in the base class's list box; they are handed
            // unchanged to the context.
            string[] selectedDatasets = SelectedStrings;

            IAnalysis analysis = new PSFStatsAnalysis();
            IAnalysisContext context = new DefaultProjectContext(project, options, this.analysis, selectedDatasets);

            return Job.New(analysis, context);

        }
		#endregion

		#region Controls
        private GroupBox GB_FStatistic;
        private CheckBox KB_HWE;
        private CheckBox KB_OpenInExcel;
		#endregion
        /// <summary>
        /// This box starts checked and disabled, so "Ignore group level" is always shown as on and
        /// the user cannot change it.
        /// </summary>
        private CheckBox checkBox1;
        private GroupBox GB_Misc;
        private Label label6;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private Label label4;
        private Label label3;
        private CheckBox KB_Bootstrap;
        /// <summary>
        /// All three boxes start disabled with Minimum, Maximum, Value and Precision set to 0; only
        /// KB_Bootstrap_CheckedChanged enables them.
        /// </summary>
        private JNumericBox NB_Range;
        private JNumericBox NB_BootstrapNo;
        private JNumericBox NB_RGSeed;

		#region Windows Form Designer generated code
        /// <summary>
        /// Initializes all the other components.  Always called from the constructor.
        /// </summary>
		private void InitializeComponent()
		{
            this.GB_FStatistic = new System.Windows.Forms.GroupBox();
            this.NB_Range = new ZALTERO.GUI.JNumericBox();
            this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.KB_Bootstrap = new System.Windows.Forms.CheckBox();
            this.KB_HWE = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.TP_First.SuspendLayout();
            this.GB_FStatistic.SuspendLayout();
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
            this.TP_First.Controls.Add(this.GB_FStatistic);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.GB_FStatistic, 0);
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
            // GB_FStatistic
            // 
            this.GB_FStatistic.Controls.Add(this.NB_Range);
            this.GB_FStatistic.Controls.Add(this.NB_BootstrapNo);
            this.GB_FStatistic.Controls.Add(this.label4);
            this.GB_FStatistic.Controls.Add(this.label3);
            this.GB_FStatistic.Controls.Add(this.KB_Bootstrap);
            this.GB_FStatistic.Controls.Add(this.KB_HWE);
            this.GB_FStatistic.Controls.Add(this.checkBox1);
            this.GB_FStatistic.Location = new System.Drawing.Point(232, 8);
            this.GB_FStatistic.Name = "GB_FStatistic";
            this.GB_FStatistic.Size = new System.Drawing.Size(224, 144);
            this.GB_FStatistic.TabIndex = 3;
            this.GB_FStatistic.TabStop = false;
            this.GB_FStatistic.Text = "Options";
            // 
            // NB_Range
            // 
            this.NB_Range.Enabled = false;
            this.NB_Range.Location = new System.Drawing.Point(152, 116);
            this.NB_Range.Maximum = 0;
            this.NB_Range.Minimum = 0;
            this.NB_Range.Name = "NB_Range";
            this.NB_Range.Precision = 0;
            this.NB_Range.Size = new System.Drawing.Size(64, 20);
            this.NB_Range.TabIndex = 16;
            this.NB_Range.Text = "0";
            this.NB_Range.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_Range.Value = 0;
            // 
            // NB_BootstrapNo
            // 
            this.NB_BootstrapNo.Enabled = false;
            this.NB_BootstrapNo.Location = new System.Drawing.Point(152, 92);
            this.NB_BootstrapNo.Maximum = 0;
            this.NB_BootstrapNo.Minimum = 0;
            this.NB_BootstrapNo.Name = "NB_BootstrapNo";
            this.NB_BootstrapNo.Precision = 0;
            this.NB_BootstrapNo.Size = new System.Drawing.Size(64, 20);
            this.NB_BootstrapNo.TabIndex = 15;
            this.NB_BootstrapNo.Text = "0";
            this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_BootstrapNo.Value = 0;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 119);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 15);
            this.label4.TabIndex = 13;
            this.label4.Text = "C.I. range(0-1)";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 17);
            this.label3.TabIndex = 14;
            this.label3.Text = "Bootstrap number";
            // 
            // KB_Bootstrap
            // 
            this.KB_Bootstrap.Location = new System.Drawing.Point(10, 64);
            this.KB_Bootstrap.Name = "KB_Bootstrap";
            this.KB_Bootstrap.Size = new System.Drawing.Size(184, 24);
            this.KB_Bootstrap.TabIndex = 12;
            this.KB_Bootstrap.Text = "checkBox1";
            this.KB_Bootstrap.CheckedChanged += new System.EventHandler(this.KB_Bootstrap_CheckedChanged);
            // 
            // KB_HWE
            // 
            this.KB_HWE.Location = new System.Drawing.Point(10, 16);
            this.KB_HWE.Name = "KB_HWE";
            this.KB_HWE.Size = new System.Drawing.Size(184, 24);
            this.KB_HWE.TabIndex = 7;
            this.KB_HWE.Text = "checkBox1";
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Enabled = false;
            this.checkBox1.Location = new System.Drawing.Point(10, 40);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(184, 24);
            this.checkBox1.TabIndex = 7;
            this.checkBox1.Text = "Ignore group level";
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(8, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(184, 24);
            this.KB_OpenInExcel.TabIndex = 5;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label6);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 152);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 136);
            this.GB_Misc.TabIndex = 13;
            this.GB_Misc.TabStop = false;
            this.GB_Misc.Text = "Misc";
            // 
            // NB_RGSeed
            // 
            this.NB_RGSeed.Enabled = false;
            this.NB_RGSeed.Location = new System.Drawing.Point(152, 16);
            this.NB_RGSeed.Maximum = 0;
            this.NB_RGSeed.Minimum = 0;
            this.NB_RGSeed.Name = "NB_RGSeed";
            this.NB_RGSeed.Precision = 0;
            this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
            this.NB_RGSeed.TabIndex = 11;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_RGSeed.Value = 0;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 19);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 14);
            this.label6.TabIndex = 9;
            this.label6.Text = "Random generator seed";
            // 
            // PSFStatsAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "PSFStatsAnalysisDialog";
            this.Text = "Population Specific F-Statistics";
            this.TP_First.ResumeLayout(false);
            this.GB_FStatistic.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// KB_Bootstrap starts unchecked, so the three boxes stay disabled until it is ticked. The
        /// seed box sits in GB_Misc but is still tied to this check box.
        /// </summary>
        private void KB_Bootstrap_CheckedChanged(object sender, EventArgs e)
        {
            NB_BootstrapNo.Enabled = KB_Bootstrap.Checked;
            NB_Range.Enabled = KB_Bootstrap.Checked;
            NB_RGSeed.Enabled = KB_Bootstrap.Checked;
        }
    }
}
