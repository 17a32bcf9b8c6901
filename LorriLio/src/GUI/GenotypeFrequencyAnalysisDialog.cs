/*
 * Builds the dialog for genotype frequency estimation on the datasets chosen in the base dialog.
 * The parameterless constructor serves the form designer, and the other passes the project and
 * options to the base. InitializeComponent adds a bootstrap option group and a misc group to the
 * base's first tab. All three numeric boxes start disabled, and checking KB_Bootstrap turns them
 * on. GetJob wraps the selected names into a job.
 */
namespace LorriLio.GUI
{
	public class GenotypeFrequencyAnalysisDialog : PMAnalysisDialog
	{
        #region Components

        private System.Windows.Forms.GroupBox GB_Bootstrap;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox KB_Bootstrap;
        private System.Windows.Forms.Label label3;
        
		private System.Windows.Forms.GroupBox GB_Misc;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox KB_OpenInExcel;
        /// <summary>
        /// These numeric boxes are created disabled, with minimum, maximum and value all 0, and
        /// only KB_Bootstrap_CheckedChanged enables them.
        /// </summary>
        private ZALTERO.GUI.JNumericBox NB_BootstrapNo;
        private ZALTERO.GUI.JNumericBox NB_Range;
        private ZALTERO.GUI.JNumericBox NB_RGSeed;

        #endregion

		#region Components

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		#endregion

		/// <summary>
		/// Needed by the Windows Form Designer
		/// </summary>
		public GenotypeFrequencyAnalysisDialog()
		{
           InitializeComponent();
		}

		public GenotypeFrequencyAnalysisDialog(
            ZALTERO.Projects.Project project,
            ZALTERO.GUI.Options options)
            : base(project, options, "GenotypeFrequency", "Dataset")
		{
            InitializeComponent();
		}

        /// <summary>
        /// Puts the selected names, the project, the options and the base's analysis field into a
        /// context, then pairs that context with a new genotype frequency analysis in a job.
        /// </summary>
        protected override ZALTERO.Projects.Job GetJob()
        {
            string[] dataNames = this.SelectedStrings;

            ZALTERO.Projects.IAnalysis analysis = new LorriLio.Analysis.Summary.GenotypeFrequencyAnalysis();
            ZALTERO.GUI.DefaultProjectContext context = new ZALTERO.GUI.DefaultProjectContext(this.project, this.options, this.analysis, dataNames);

            return ZALTERO.Projects.Job.New(analysis, context);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is released only on an explicit dispose, and base.Dispose
			// runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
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
		private void InitializeComponent()
		{
            this.GB_Bootstrap = new System.Windows.Forms.GroupBox();
            this.NB_Range = new ZALTERO.GUI.JNumericBox();
            this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.KB_Bootstrap = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label4 = new System.Windows.Forms.Label();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.TP_First.SuspendLayout();
            this.GB_Bootstrap.SuspendLayout();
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
            this.TP_First.Controls.Add(this.GB_Bootstrap);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.GB_Bootstrap, 0);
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
            // GB_Bootstrap
            // 
            this.GB_Bootstrap.Controls.Add(this.NB_Range);
            this.GB_Bootstrap.Controls.Add(this.NB_BootstrapNo);
            this.GB_Bootstrap.Controls.Add(this.label6);
            this.GB_Bootstrap.Controls.Add(this.KB_Bootstrap);
            this.GB_Bootstrap.Controls.Add(this.label3);
            this.GB_Bootstrap.Location = new System.Drawing.Point(232, 8);
            this.GB_Bootstrap.Name = "GB_Bootstrap";
            this.GB_Bootstrap.Size = new System.Drawing.Size(224, 104);
            this.GB_Bootstrap.TabIndex = 3;
            this.GB_Bootstrap.TabStop = false;
            this.GB_Bootstrap.Text = "Options";
            // 
            // NB_Range
            // 
            this.NB_Range.Enabled = false;
            this.NB_Range.Location = new System.Drawing.Point(152, 72);
            this.NB_Range.Maximum = 0;
            this.NB_Range.Minimum = 0;
            this.NB_Range.Name = "NB_Range";
            this.NB_Range.Precision = 0;
            this.NB_Range.Size = new System.Drawing.Size(64, 20);
            this.NB_Range.TabIndex = 6;
            this.NB_Range.Text = "0";
            this.NB_Range.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_Range.Value = 0;
            // 
            // NB_BootstrapNo
            // 
            this.NB_BootstrapNo.Enabled = false;
            this.NB_BootstrapNo.Location = new System.Drawing.Point(152, 46);
            this.NB_BootstrapNo.Maximum = 0;
            this.NB_BootstrapNo.Minimum = 0;
            this.NB_BootstrapNo.Name = "NB_BootstrapNo";
            this.NB_BootstrapNo.Precision = 0;
            this.NB_BootstrapNo.Size = new System.Drawing.Size(64, 20);
            this.NB_BootstrapNo.TabIndex = 5;
            this.NB_BootstrapNo.Text = "0";
            this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_BootstrapNo.Value = 0;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 48);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "Bootstrap number";
            // 
            // KB_Bootstrap
            // 
            this.KB_Bootstrap.Location = new System.Drawing.Point(11, 16);
            this.KB_Bootstrap.Name = "KB_Bootstrap";
            this.KB_Bootstrap.Size = new System.Drawing.Size(200, 24);
            this.KB_Bootstrap.TabIndex = 2;
            this.KB_Bootstrap.Text = "checkBox1";
            this.KB_Bootstrap.CheckedChanged += new System.EventHandler(this.KB_Bootstrap_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Confidence interval";
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label4);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 112);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 176);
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
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(127, 14);
            this.label4.TabIndex = 9;
            this.label4.Text = "Random generator seed";
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
            this.KB_OpenInExcel.TabIndex = 0;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // GenotypeFrequencyAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "GenotypeFrequencyAnalysisDialog";
            this.Text = "Genotype Frequency Estimation";
            this.TP_First.ResumeLayout(false);
            this.GB_Bootstrap.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);
        }

        /// <summary>
        /// Mirrors the checkbox into all three boxes, so unchecking greys them out but keeps the
        /// values they hold.
        /// </summary>
        private void KB_Bootstrap_CheckedChanged(object sender, System.EventArgs e)
        {
            this.NB_BootstrapNo.Enabled = this.KB_Bootstrap.Checked;
            this.NB_Range.Enabled = this.KB_Bootstrap.Checked;
            this.NB_RGSeed.Enabled = this.KB_Bootstrap.Checked;
        }

		#endregion
	}
}
