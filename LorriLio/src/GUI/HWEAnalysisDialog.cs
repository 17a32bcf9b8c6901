/*
 * Builds the Hardy-Weinberg equilibrium dialog: test choices and a misc group on the first tab,
 * plus an Advanced tab holding exact test options and a bootstrap group. The three handlers chain
 * the enabled states. KB_ComputeStatistic gates the KB_Bootstrap checkbox, and KB_Bootstrap gates
 * the bootstrap group. The seed box is enabled while either bootstrap or the exact test is
 * checked. KB_Bootstrap, GB_Bootstrap and NB_RGSeed all start disabled, so nothing in the
 * bootstrap path is usable until the statistic box is checked. GetJob turns the selected dataset
 * names into a job for the HWE analysis.
 */
namespace LorriLio.GUI
{
    public class HWEAnalysisDialog : PMAnalysisDialog
	{
        #region Components

        private System.Windows.Forms.GroupBox GB_HWE;
        private System.Windows.Forms.CheckBox KB_ChiSquareTest;
        private System.Windows.Forms.CheckBox KB_ExactTest;
        private System.Windows.Forms.CheckBox KB_LRTest;
        private System.Windows.Forms.CheckBox KB_ComputeStatistic;
        private System.Windows.Forms.TabPage TP_Advanced;
        private System.Windows.Forms.GroupBox GB_Bootstrap;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox KB_Bootstrap;
        private LorriLio.GUI.ExactTestOptionControl GB_ExactTest;
        private System.Windows.Forms.GroupBox GB_Misc;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox KB_OpenInExcel;
        private ZALTERO.GUI.JNumericBox NB_RGSeed;
        private ZALTERO.GUI.JNumericBox NB_BootstrapNo;
        private ZALTERO.GUI.JNumericBox NB_Range;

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
		public HWEAnalysisDialog()
		{
            InitializeComponent();
		}

		public HWEAnalysisDialog(
            ZALTERO.Projects.Project project,
            ZALTERO.GUI.Options options)
            : base(project, options, "HWE", "Dataset")
		{
            InitializeComponent();
		}

        /// <summary>
        /// Same pattern as the genotype dialog: the selected names, project, options and base
        /// analysis field go into a context, which is paired with a new HWE analysis.
        /// </summary>
        protected override ZALTERO.Projects.Job GetJob()
        {
            string[] dataNames = this.SelectedStrings;

            ZALTERO.Projects.IAnalysis analysis = new LorriLio.Analysis.Summary.HWEAnalysis();
            ZALTERO.GUI.DefaultProjectContext context = new ZALTERO.GUI.DefaultProjectContext(this.project, this.options, this.analysis, dataNames);

            return ZALTERO.Projects.Job.New(analysis, context);
        }

		/// <summary>
		/// Clean up any resources being used.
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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.GB_HWE = new System.Windows.Forms.GroupBox();
            this.KB_Bootstrap = new System.Windows.Forms.CheckBox();
            this.KB_ChiSquareTest = new System.Windows.Forms.CheckBox();
            this.KB_ExactTest = new System.Windows.Forms.CheckBox();
            this.KB_LRTest = new System.Windows.Forms.CheckBox();
            this.KB_ComputeStatistic = new System.Windows.Forms.CheckBox();
            this.TP_Advanced = new System.Windows.Forms.TabPage();
            this.GB_Bootstrap = new System.Windows.Forms.GroupBox();
            this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.NB_Range = new ZALTERO.GUI.JNumericBox();
            this.GB_ExactTest = new LorriLio.GUI.ExactTestOptionControl();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label11 = new System.Windows.Forms.Label();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.tabControl.SuspendLayout();
            this.TP_First.SuspendLayout();
            this.GB_HWE.SuspendLayout();
            this.TP_Advanced.SuspendLayout();
            this.GB_Bootstrap.SuspendLayout();
            this.GB_Misc.SuspendLayout();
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
            this.tabControl.Controls.Add(this.TP_Advanced);
            this.tabControl.Name = "tabControl";
            this.tabControl.Controls.SetChildIndex(this.TP_Advanced, 0);
            this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
            // 
            // TP_First
            // 
            this.TP_First.Controls.Add(this.GB_Misc);
            this.TP_First.Controls.Add(this.GB_HWE);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.GB_HWE, 0);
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
            // GB_HWE
            // 
            this.GB_HWE.Controls.Add(this.KB_Bootstrap);
            this.GB_HWE.Controls.Add(this.KB_ChiSquareTest);
            this.GB_HWE.Controls.Add(this.KB_ExactTest);
            this.GB_HWE.Controls.Add(this.KB_LRTest);
            this.GB_HWE.Controls.Add(this.KB_ComputeStatistic);
            this.GB_HWE.Location = new System.Drawing.Point(232, 8);
            this.GB_HWE.Name = "GB_HWE";
            this.GB_HWE.Size = new System.Drawing.Size(224, 144);
            this.GB_HWE.TabIndex = 3;
            this.GB_HWE.TabStop = false;
            this.GB_HWE.Text = "Options";
            // 
            // KB_Bootstrap
            // 
            this.KB_Bootstrap.Enabled = false;
            this.KB_Bootstrap.Location = new System.Drawing.Point(11, 40);
            this.KB_Bootstrap.Name = "KB_Bootstrap";
            this.KB_Bootstrap.Size = new System.Drawing.Size(192, 24);
            this.KB_Bootstrap.TabIndex = 9;
            this.KB_Bootstrap.Text = "checkBox1";
            this.KB_Bootstrap.CheckedChanged += new System.EventHandler(this.KB_Bootstrap_CheckedChanged);
            // 
            // KB_ChiSquareTest
            // 
            this.KB_ChiSquareTest.Location = new System.Drawing.Point(11, 64);
            this.KB_ChiSquareTest.Name = "KB_ChiSquareTest";
            this.KB_ChiSquareTest.Size = new System.Drawing.Size(184, 24);
            this.KB_ChiSquareTest.TabIndex = 8;
            this.KB_ChiSquareTest.Text = "checkBox1";
            // 
            // KB_ExactTest
            // 
            this.KB_ExactTest.Location = new System.Drawing.Point(11, 112);
            this.KB_ExactTest.Name = "KB_ExactTest";
            this.KB_ExactTest.Size = new System.Drawing.Size(184, 24);
            this.KB_ExactTest.TabIndex = 7;
            this.KB_ExactTest.Text = "checkBox1";
            this.KB_ExactTest.CheckedChanged += new System.EventHandler(this.KB_ExactTest_CheckedChanged);
            // 
            // KB_LRTest
            // 
            this.KB_LRTest.Location = new System.Drawing.Point(11, 88);
            this.KB_LRTest.Name = "KB_LRTest";
            this.KB_LRTest.Size = new System.Drawing.Size(184, 24);
            this.KB_LRTest.TabIndex = 6;
            this.KB_LRTest.Text = "checkBox1";
            // 
            // KB_ComputeStatistic
            // 
            this.KB_ComputeStatistic.Location = new System.Drawing.Point(11, 16);
            this.KB_ComputeStatistic.Name = "KB_ComputeStatistic";
            this.KB_ComputeStatistic.Size = new System.Drawing.Size(200, 24);
            this.KB_ComputeStatistic.TabIndex = 8;
            this.KB_ComputeStatistic.Text = "checkBox1";
            this.KB_ComputeStatistic.CheckedChanged += new System.EventHandler(this.KB_ComputeStatistic_CheckedChanged);
            // 
            // TP_Advanced
            // 
            this.TP_Advanced.Controls.Add(this.GB_Bootstrap);
            this.TP_Advanced.Controls.Add(this.GB_ExactTest);
            this.TP_Advanced.Location = new System.Drawing.Point(4, 22);
            this.TP_Advanced.Name = "TP_Advanced";
            this.TP_Advanced.Size = new System.Drawing.Size(464, 294);
            this.TP_Advanced.TabIndex = 1;
            this.TP_Advanced.Text = "Advanced";
            // 
            // GB_Bootstrap
            // 
            this.GB_Bootstrap.Controls.Add(this.NB_BootstrapNo);
            this.GB_Bootstrap.Controls.Add(this.label6);
            this.GB_Bootstrap.Controls.Add(this.label4);
            this.GB_Bootstrap.Controls.Add(this.NB_Range);
            this.GB_Bootstrap.Enabled = false;
            this.GB_Bootstrap.Location = new System.Drawing.Point(8, 200);
            this.GB_Bootstrap.Name = "GB_Bootstrap";
            this.GB_Bootstrap.Size = new System.Drawing.Size(224, 88);
            this.GB_Bootstrap.TabIndex = 4;
            this.GB_Bootstrap.TabStop = false;
            this.GB_Bootstrap.Text = "Bootstrap";
            // 
            // NB_BootstrapNo
            // 
            this.NB_BootstrapNo.Location = new System.Drawing.Point(120, 24);
            this.NB_BootstrapNo.Maximum = 0;
            this.NB_BootstrapNo.Minimum = 0;
            this.NB_BootstrapNo.Name = "NB_BootstrapNo";
            this.NB_BootstrapNo.Precision = 0;
            this.NB_BootstrapNo.Size = new System.Drawing.Size(88, 20);
            this.NB_BootstrapNo.TabIndex = 6;
            this.NB_BootstrapNo.Text = "0";
            this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_BootstrapNo.Value = 0;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 26);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "Bootstrap number";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "Confidence interval";
            // 
            // NB_Range
            // 
            this.NB_Range.Location = new System.Drawing.Point(120, 48);
            this.NB_Range.Maximum = 0;
            this.NB_Range.Minimum = 0;
            this.NB_Range.Name = "NB_Range";
            this.NB_Range.Precision = 0;
            this.NB_Range.Size = new System.Drawing.Size(88, 20);
            this.NB_Range.TabIndex = 6;
            this.NB_Range.Text = "0";
            this.NB_Range.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.NB_Range.Value = 0;
            // 
            // GB_ExactTest
            // 
            this.GB_ExactTest.Location = new System.Drawing.Point(8, 5);
            this.GB_ExactTest.Name = "GB_ExactTest";
            this.GB_ExactTest.Size = new System.Drawing.Size(224, 192);
            this.GB_ExactTest.TabIndex = 0;
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label11);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 152);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 136);
            this.GB_Misc.TabIndex = 15;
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
            this.NB_RGSeed.TabIndex = 12;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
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
            // HWEAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "HWEAnalysisDialog";
            this.Text = "Hardy-Weinberg Equilibrium";
            this.tabControl.ResumeLayout(false);
            this.TP_First.ResumeLayout(false);
            this.GB_HWE.ResumeLayout(false);
            this.TP_Advanced.ResumeLayout(false);
            this.GB_Bootstrap.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);
        }

        /// <summary>
        /// Unchecking forces KB_Bootstrap off as well. If it was checked, it now changes value and
        /// raises its own handler. For example, with statistic and bootstrap both checked and exact
        /// test unchecked, unchecking the statistic greys out the bootstrap box, unchecks it,
        /// disables GB_Bootstrap and disables the seed box. Checking the statistic again re-enables
        /// the bootstrap box but leaves it unchecked.
        /// </summary>
        private void KB_ComputeStatistic_CheckedChanged(object sender, System.EventArgs e)
        {		
			this.KB_Bootstrap.Enabled = this.KB_ComputeStatistic.Checked;
			this.KB_Bootstrap.Checked = this.KB_Bootstrap.Checked && this.KB_ComputeStatistic.Checked;
		}

        private void KB_Bootstrap_CheckedChanged(object sender, System.EventArgs e)
        {
			this.GB_Bootstrap.Enabled = this.KB_Bootstrap.Checked;
		    // The seed box is shared by the bootstrap and exact test paths, so this handler and
		    // KB_ExactTest_CheckedChanged compute the same expression and agree whichever fires
		    // last.
		    this.NB_RGSeed.Enabled = this.KB_Bootstrap.Checked || this.KB_ExactTest.Checked;
        }

		private void KB_ExactTest_CheckedChanged(object sender, System.EventArgs e)
		{
			this.GB_ExactTest.Enabled = this.KB_ExactTest.Checked;
			this.NB_RGSeed.Enabled = this.KB_Bootstrap.Checked || this.KB_ExactTest.Checked;
		}
		#endregion
	}
}
