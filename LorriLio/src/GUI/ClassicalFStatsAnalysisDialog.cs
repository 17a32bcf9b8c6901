/*
 * A Windows Forms dialog for classic F-statistics. The base dialog supplies the dataset list,
 * logger and buttons, and this class adds an options group and a misc group. On submit, GetJob
 * pairs a new ClassicalFStatsAnalysis with a context built from the project, the options and the
 * selected dataset names. Two handlers keep dependent controls in step with their check boxes:
 * per-locus AMOVA follows AMOVA, and the bootstrap count, C.I. range and seed follow bootstrap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LorriLio;
using LorriLio.Analysis.Structure;

using ZALTERO.Projects;
using ZALTERO.GUI;


using LorriLio.GUI;

namespace LorriLio.GUI
{
    /// <summary>
    /// Dialog for submitting a classic F-statistics job over the datasets picked in the base
    /// dialog, with AMOVA and bootstrap options.
    /// </summary>
    public class ClassicalFStatsAnalysisDialog : PMAnalysisDialog
    {
        private GroupBox groupBox1;
        private CheckBox KB_HWE;
        private CheckBox KB_IgnoreLevel3;
        private GroupBox GB_Misc;
        private Label label6;
        private CheckBox KB_OpenInExcel;
        private CheckBox KB_AMOVA;
        private CheckBox KB_LocusAMOVA;
        private CheckBox KB_Bootstrap;
        private Label label3;
        private Label label4;
        private ZALTERO.GUI.JNumericBox NB_Range;
        private ZALTERO.GUI.JNumericBox NB_BootstrapNo;
        /// <summary>
        /// The seed box sits in the misc group but is enabled by the bootstrap box in the options
        /// group, not by anything in its own group.
        /// </summary>
        private ZALTERO.GUI.JNumericBox NB_RGSeed;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ClassicalFStatsAnalysisDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes "ClassicalFStats" and "Dataset" to the base dialog; the parameterless constructor
        /// exists for the designer.
        /// </summary>
        public ClassicalFStatsAnalysisDialog(Project project, ZALTERO.GUI.Options options)
            : base(project, options, "ClassicalFStats", "Dataset")
        {
            // The base constructor receives the analysis key and the list kind before this
            // dialog's own controls are built.
            InitializeComponent();
        }

        /// <summary>
        /// Builds the job from the currently selected dataset names, so the selection must be
        /// complete before submit.
        /// </summary>
        protected override Job GetJob()
        {
            // The selection is read at submit time, so any change made to the list after the
            // dialog opened is included.
            string[] selecteds = base.SelectedStrings;
            IAnalysis analysis1 = new ClassicalFStatsAnalysis();
            // this.analysis comes from the base dialog; Job.New keeps the analysis instance and
            // this context together for the run.
            DefaultProjectContext parameter = new DefaultProjectContext(this.project, this.options, this.analysis, selecteds);
            return Job.New(analysis1, parameter);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, and the base dialog
            // always gets its own dispose call afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.NB_Range = new ZALTERO.GUI.JNumericBox();
            this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
            this.KB_Bootstrap = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.KB_AMOVA = new System.Windows.Forms.CheckBox();
            this.KB_LocusAMOVA = new System.Windows.Forms.CheckBox();
            this.KB_HWE = new System.Windows.Forms.CheckBox();
            this.KB_IgnoreLevel3 = new System.Windows.Forms.CheckBox();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.TP_First.SuspendLayout();
            this.groupBox1.SuspendLayout();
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
            this.TP_First.Controls.Add(this.groupBox1);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.groupBox1, 0);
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
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.NB_Range);
            this.groupBox1.Controls.Add(this.NB_BootstrapNo);
            this.groupBox1.Controls.Add(this.KB_Bootstrap);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.KB_AMOVA);
            this.groupBox1.Controls.Add(this.KB_LocusAMOVA);
            this.groupBox1.Controls.Add(this.KB_HWE);
            this.groupBox1.Controls.Add(this.KB_IgnoreLevel3);
            this.groupBox1.Location = new System.Drawing.Point(232, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(224, 192);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // NB_Range
            // 
            this.NB_Range.Enabled = false;
            this.NB_Range.Location = new System.Drawing.Point(152, 162);
            this.NB_Range.Maximum = 0;
            this.NB_Range.Minimum = 0;
            this.NB_Range.Name = "NB_Range";
            this.NB_Range.Precision = 0;
            this.NB_Range.Size = new System.Drawing.Size(64, 20);
            this.NB_Range.TabIndex = 7;
            this.NB_Range.Text = "0";
            this.NB_Range.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_Range.Value = 0;
            // 
            // NB_BootstrapNo
            // 
            this.NB_BootstrapNo.Enabled = false;
            this.NB_BootstrapNo.Location = new System.Drawing.Point(152, 138);
            this.NB_BootstrapNo.Maximum = 0;
            this.NB_BootstrapNo.Minimum = 0;
            this.NB_BootstrapNo.Name = "NB_BootstrapNo";
            this.NB_BootstrapNo.Precision = 0;
            this.NB_BootstrapNo.Size = new System.Drawing.Size(64, 20);
            this.NB_BootstrapNo.TabIndex = 6;
            this.NB_BootstrapNo.Text = "0";
            this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_BootstrapNo.Value = 0;
            // 
            // KB_Bootstrap
            // 
            this.KB_Bootstrap.Location = new System.Drawing.Point(10, 112);
            this.KB_Bootstrap.Name = "KB_Bootstrap";
            this.KB_Bootstrap.Size = new System.Drawing.Size(184, 24);
            this.KB_Bootstrap.TabIndex = 3;
            this.KB_Bootstrap.Text = "checkBox1";
            this.KB_Bootstrap.CheckStateChanged += new System.EventHandler(this.KB_Bootstrap_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 143);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 23);
            this.label3.TabIndex = 5;
            this.label3.Text = "Bootstrap number";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 164);
            this.label4.Name = "label4";
            this.label4.TabIndex = 4;
            this.label4.Text = "C.I. range(0-1)";
            // 
            // KB_AMOVA
            // 
            this.KB_AMOVA.Location = new System.Drawing.Point(10, 64);
            this.KB_AMOVA.Name = "KB_AMOVA";
            this.KB_AMOVA.Size = new System.Drawing.Size(192, 24);
            this.KB_AMOVA.TabIndex = 2;
            this.KB_AMOVA.Text = "checkBox1";
            this.KB_AMOVA.CheckedChanged += new System.EventHandler(this.KB_AMOVA_CheckedChanged);
            // 
            // KB_LocusAMOVA
            // 
            this.KB_LocusAMOVA.Enabled = false;
            this.KB_LocusAMOVA.Location = new System.Drawing.Point(10, 88);
            this.KB_LocusAMOVA.Name = "KB_LocusAMOVA";
            this.KB_LocusAMOVA.Size = new System.Drawing.Size(192, 24);
            this.KB_LocusAMOVA.TabIndex = 1;
            this.KB_LocusAMOVA.Text = "checkBox1";
            // 
            // KB_HWE
            // 
            this.KB_HWE.Location = new System.Drawing.Point(10, 16);
            this.KB_HWE.Name = "KB_HWE";
            this.KB_HWE.Size = new System.Drawing.Size(184, 24);
            this.KB_HWE.TabIndex = 0;
            this.KB_HWE.Text = "checkBox1";
            // 
            // KB_IgnoreLevel3
            // 
            this.KB_IgnoreLevel3.Location = new System.Drawing.Point(10, 40);
            this.KB_IgnoreLevel3.Name = "KB_IgnoreLevel3";
            this.KB_IgnoreLevel3.Size = new System.Drawing.Size(208, 24);
            this.KB_IgnoreLevel3.TabIndex = 0;
            this.KB_IgnoreLevel3.Text = "checkBox1";
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label6);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 200);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 88);
            this.GB_Misc.TabIndex = 12;
            this.GB_Misc.TabStop = false;
            this.GB_Misc.Text = "Misc";
            // 
            // NB_RGSeed
            // 
            this.NB_RGSeed.Enabled = false;
            this.NB_RGSeed.Location = new System.Drawing.Point(152, 17);
            this.NB_RGSeed.Maximum = 0;
            this.NB_RGSeed.Minimum = 0;
            this.NB_RGSeed.Name = "NB_RGSeed";
            this.NB_RGSeed.Precision = 0;
            this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
            this.NB_RGSeed.TabIndex = 11;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
            this.KB_OpenInExcel.TabIndex = 0;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // ClassicalFStatsAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "ClassicalFStatsAnalysisDialog";
            this.Text = "Classic F-Statistics";
            this.TP_First.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Per-locus AMOVA depends on AMOVA: it is usable only while AMOVA is checked.
        /// </summary>
        private void KB_AMOVA_CheckedChanged(object sender, EventArgs e)
        {
            // A disabled check box still keeps its checked state, so enabling alone would not
            // clear an earlier choice.
            KB_LocusAMOVA.Enabled = KB_AMOVA.Checked;
            // Clears the per-locus box when AMOVA is turned off, so a hidden choice is never sent
            // along; turning AMOVA back on keeps it unchecked.
            KB_LocusAMOVA.Checked = KB_AMOVA.Checked ? KB_LocusAMOVA.Checked : false;
        }

        /// <summary>
        /// Runs on CheckStateChanged. The three number boxes start disabled in the designer,
        /// matching the initially unchecked bootstrap box.
        /// </summary>
        private void KB_Bootstrap_CheckedChanged(object sender, EventArgs e)
        {
            // Bootstrap count, C.I. range and random seed only matter for bootstrapping, so they
            // are enabled together with it.
            NB_BootstrapNo.Enabled = KB_Bootstrap.Checked;
            NB_Range.Enabled = KB_Bootstrap.Checked;
            // The seed follows the bootstrap box too, so it can only be typed while bootstrapping
            // is on.
            NB_RGSeed.Enabled = KB_Bootstrap.Checked;
        }
        
    }
}
