/*
 * Sets up a dialog for a single-locus case-control association analysis and turns its settings
 * into a job. The base PMAnalysisDialog supplies the project, the shared options, the dataset list
 * and the tab control. InitializeComponent adds test check boxes, trait selection, distance-test
 * settings and exact-test settings to those inherited tabs. The event handlers enable each group
 * of dependent controls only while its test or mode is chosen. GetJob writes the trait mode into
 * options and builds a job from the selected dataset names. The Load handler reads that mode back
 * when the dialog opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.Projects;
using ZALTERO.GUI;
using LorriLio.Analysis.Association;
namespace LorriLio.GUI
{
    public class SingleLocusCCAnalysisDialog : PMAnalysisDialog
    {
        System.Windows.Forms.GroupBox GB_Test;

        System.Windows.Forms.CheckBox KB_OpenInExcel;
        private System.Windows.Forms.CheckBox KB_TrendTest;
        private System.Windows.Forms.TabPage TP_Advanced;
        private System.Windows.Forms.GroupBox GB_Traits;
        /// <summary>
        /// Starts checked, so by-states is the default mode until the Load handler restores the
        /// saved choice. RB_ByName starts unchecked and TB_TraitNames starts disabled to match.
        /// </summary>
        private System.Windows.Forms.RadioButton RB_ByStates;
        private System.Windows.Forms.TextBox TB_CaseState;
        private System.Windows.Forms.RadioButton RB_ByName;
        private System.Windows.Forms.TextBox TB_TraitNames;

        System.Windows.Forms.CheckBox KB_AlleleChiSquareTest;
        System.Windows.Forms.CheckBox KB_GenotypeChiSquareTest;
        System.Windows.Forms.CheckBox KB_AlleleExactTest;
        System.Windows.Forms.CheckBox KB_GenotypeExactTest;

        System.Windows.Forms.GroupBox GB_Misc;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.TextBox TB_ControlState;

        ExactTestOptionControl exactTestOptionControl;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox KB_DistanceTest;
        private System.Windows.Forms.GroupBox GB_DistanceTest;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox KB_DistanceMeasure;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox KB_DistanceTestUseGenotype;
        /// <summary>
        /// Its enabled state is recomputed only when one of the three test boxes changes, so it
        /// keeps its initial state until then.
        /// </summary>
        ZALTERO.GUI.JNumericBox NB_RGSeed;
        ZALTERO.GUI.JNumericBox NB_DistanceTestPermutationNo;
        ZALTERO.GUI.JNumericBox NB_DistanceTestPValueCutoff;
        private System.ComponentModel.IContainer components = null;

        public SingleLocusCCAnalysisDialog()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The project and options go to the base dialog, which holds the project and options
        /// fields that GetJob and the Load handler use.
        /// </summary>
        public SingleLocusCCAnalysisDialog(Project project, Options options)
            : base(project, options, "SingleLocusCC", "Dataset")
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds the job from the selected datasets, the shared options and a new analysis
        /// instance.
        /// </summary>
        protected override Job GetJob()
        {
            // The names picked in the dataset list. They are handed to the context as the targets
            // of the analysis.
            string[] text = this.SelectedStrings;
            IAnalysis analysis;
            // A new analysis object is created on every call, so each job gets its own instance.
            analysis = new LorriLio.Analysis.Association.SingleLocusCCAnalysis();
            // Stores the trait choice in options before the context is built from them. The Load
            // handler reads this key back, so the dialog reopens in the same mode.
            options["SingleLocusCC.ByName"].Value = this.RB_ByName.Checked;
            DefaultProjectContext para = new DefaultProjectContext(project, options, this.analysis, text);
            return (Job.New(analysis, para));
        }
        /// <summary>
        /// The component container is released only on explicit disposal, and the base dialog then
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Adds to and reorders controls inherited from PMAnalysisDialog (tabControl, TP_First,
        /// GB_General), so it relies on the base constructor having created them. Layout is
        /// suspended while controls are added and resumed at the end, so the dialog is laid out
        /// once rather than after each change. Each SetChildIndex(x, 0) moves x to the front, so
        /// the last call wins. In TP_First, the order GB_Test, GB_Misc, GB_General leaves
        /// GB_General at index 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.GB_Test = new System.Windows.Forms.GroupBox();
            this.KB_AlleleChiSquareTest = new System.Windows.Forms.CheckBox();
            this.KB_GenotypeChiSquareTest = new System.Windows.Forms.CheckBox();
            this.KB_TrendTest = new System.Windows.Forms.CheckBox();
            this.KB_AlleleExactTest = new System.Windows.Forms.CheckBox();
            this.KB_GenotypeExactTest = new System.Windows.Forms.CheckBox();
            this.KB_DistanceTest = new System.Windows.Forms.CheckBox();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.TP_Advanced = new System.Windows.Forms.TabPage();
            this.GB_DistanceTest = new System.Windows.Forms.GroupBox();
            this.NB_DistanceTestPermutationNo = new ZALTERO.GUI.JNumericBox();
            this.KB_DistanceTestUseGenotype = new System.Windows.Forms.CheckBox();
            this.KB_DistanceMeasure = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.NB_DistanceTestPValueCutoff = new ZALTERO.GUI.JNumericBox();
            this.exactTestOptionControl = new LorriLio.GUI.ExactTestOptionControl();
            this.GB_Traits = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TB_ControlState = new System.Windows.Forms.TextBox();
            this.RB_ByStates = new System.Windows.Forms.RadioButton();
            this.TB_CaseState = new System.Windows.Forms.TextBox();
            this.RB_ByName = new System.Windows.Forms.RadioButton();
            this.TB_TraitNames = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.TP_First.SuspendLayout();
            this.GB_Test.SuspendLayout();
            this.TP_Advanced.SuspendLayout();
            this.GB_DistanceTest.SuspendLayout();
            this.GB_Traits.SuspendLayout();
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
            this.tabControl.Controls.Add(this.TP_Advanced);
            this.tabControl.Name = "tabControl";
            this.tabControl.Controls.SetChildIndex(this.TP_Advanced, 0);
            this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
            // 
            // TP_First
            // 
            this.TP_First.Controls.Add(this.GB_Misc);
            this.TP_First.Controls.Add(this.GB_Test);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.GB_Test, 0);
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
            // GB_Test
            // 
            this.GB_Test.Controls.Add(this.KB_AlleleChiSquareTest);
            this.GB_Test.Controls.Add(this.KB_GenotypeChiSquareTest);
            this.GB_Test.Controls.Add(this.KB_TrendTest);
            this.GB_Test.Controls.Add(this.KB_AlleleExactTest);
            this.GB_Test.Controls.Add(this.KB_GenotypeExactTest);
            this.GB_Test.Controls.Add(this.KB_DistanceTest);
            this.GB_Test.Location = new System.Drawing.Point(232, 8);
            this.GB_Test.Name = "GB_Test";
            this.GB_Test.Size = new System.Drawing.Size(224, 168);
            this.GB_Test.TabIndex = 3;
            this.GB_Test.TabStop = false;
            this.GB_Test.Text = "Options";
            // 
            // KB_AlleleChiSquareTest
            // 
            this.KB_AlleleChiSquareTest.Location = new System.Drawing.Point(10, 16);
            this.KB_AlleleChiSquareTest.Name = "KB_AlleleChiSquareTest";
            this.KB_AlleleChiSquareTest.Size = new System.Drawing.Size(208, 24);
            this.KB_AlleleChiSquareTest.TabIndex = 0;
            this.KB_AlleleChiSquareTest.Text = "checkBox1";
            // 
            // KB_GenotypeChiSquareTest
            // 
            this.KB_GenotypeChiSquareTest.Location = new System.Drawing.Point(10, 64);
            this.KB_GenotypeChiSquareTest.Name = "KB_GenotypeChiSquareTest";
            this.KB_GenotypeChiSquareTest.Size = new System.Drawing.Size(208, 24);
            this.KB_GenotypeChiSquareTest.TabIndex = 0;
            this.KB_GenotypeChiSquareTest.Text = "checkBox1";
            // 
            // KB_TrendTest
            // 
            this.KB_TrendTest.Location = new System.Drawing.Point(10, 112);
            this.KB_TrendTest.Name = "KB_TrendTest";
            this.KB_TrendTest.Size = new System.Drawing.Size(208, 24);
            this.KB_TrendTest.TabIndex = 0;
            this.KB_TrendTest.Text = "checkBox1";
            // 
            // KB_AlleleExactTest
            // 
            this.KB_AlleleExactTest.Location = new System.Drawing.Point(10, 40);
            this.KB_AlleleExactTest.Name = "KB_AlleleExactTest";
            this.KB_AlleleExactTest.Size = new System.Drawing.Size(208, 24);
            this.KB_AlleleExactTest.TabIndex = 0;
            this.KB_AlleleExactTest.Text = "checkBox1";
            this.KB_AlleleExactTest.CheckedChanged += new System.EventHandler(this.KB_AlleleExactTest_CheckedChanged);
            // 
            // KB_GenotypeExactTest
            // 
            this.KB_GenotypeExactTest.Location = new System.Drawing.Point(10, 88);
            this.KB_GenotypeExactTest.Name = "KB_GenotypeExactTest";
            this.KB_GenotypeExactTest.Size = new System.Drawing.Size(208, 24);
            this.KB_GenotypeExactTest.TabIndex = 0;
            this.KB_GenotypeExactTest.Text = "checkBox1";
            this.KB_GenotypeExactTest.CheckedChanged += new System.EventHandler(this.KB_GenotypeExactTest_CheckedChanged);
            // 
            // KB_DistanceTest
            // 
            this.KB_DistanceTest.Location = new System.Drawing.Point(10, 136);
            this.KB_DistanceTest.Name = "KB_DistanceTest";
            this.KB_DistanceTest.Size = new System.Drawing.Size(208, 24);
            this.KB_DistanceTest.TabIndex = 0;
            this.KB_DistanceTest.Text = "checkBox1";
            this.KB_DistanceTest.CheckedChanged += new System.EventHandler(this.KB_DistanceTest_CheckedChanged);
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
            this.KB_OpenInExcel.TabIndex = 0;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // TP_Advanced
            // 
            this.TP_Advanced.Controls.Add(this.GB_DistanceTest);
            this.TP_Advanced.Controls.Add(this.exactTestOptionControl);
            this.TP_Advanced.Controls.Add(this.GB_Traits);
            this.TP_Advanced.Location = new System.Drawing.Point(4, 22);
            this.TP_Advanced.Name = "TP_Advanced";
            this.TP_Advanced.Size = new System.Drawing.Size(464, 294);
            this.TP_Advanced.TabIndex = 1;
            this.TP_Advanced.Text = "Advanced";
            // 
            // GB_DistanceTest
            // 
            this.GB_DistanceTest.Controls.Add(this.NB_DistanceTestPermutationNo);
            this.GB_DistanceTest.Controls.Add(this.KB_DistanceTestUseGenotype);
            this.GB_DistanceTest.Controls.Add(this.KB_DistanceMeasure);
            this.GB_DistanceTest.Controls.Add(this.label5);
            this.GB_DistanceTest.Controls.Add(this.label7);
            this.GB_DistanceTest.Controls.Add(this.label8);
            this.GB_DistanceTest.Controls.Add(this.NB_DistanceTestPValueCutoff);
            this.GB_DistanceTest.Enabled = false;
            this.GB_DistanceTest.Location = new System.Drawing.Point(8, 160);
            this.GB_DistanceTest.Name = "GB_DistanceTest";
            this.GB_DistanceTest.Size = new System.Drawing.Size(216, 128);
            this.GB_DistanceTest.TabIndex = 7;
            this.GB_DistanceTest.TabStop = false;
            this.GB_DistanceTest.Text = "Distance Test";
            // 
            // NB_DistanceTestPermutationNo
            // 
            this.NB_DistanceTestPermutationNo.Location = new System.Drawing.Point(112, 47);
            this.NB_DistanceTestPermutationNo.Maximum = 0;
            this.NB_DistanceTestPermutationNo.Minimum = 0;
            this.NB_DistanceTestPermutationNo.Name = "NB_DistanceTestPermutationNo";
            this.NB_DistanceTestPermutationNo.Precision = 0;
            this.NB_DistanceTestPermutationNo.Size = new System.Drawing.Size(96, 20);
            this.NB_DistanceTestPermutationNo.TabIndex = 4;
            this.NB_DistanceTestPermutationNo.Text = "0";
            this.NB_DistanceTestPermutationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_DistanceTestPermutationNo.Value = 0D;
            // 
            // KB_DistanceTestUseGenotype
            // 
            this.KB_DistanceTestUseGenotype.Location = new System.Drawing.Point(10, 96);
            this.KB_DistanceTestUseGenotype.Name = "KB_DistanceTestUseGenotype";
            this.KB_DistanceTestUseGenotype.Size = new System.Drawing.Size(198, 24);
            this.KB_DistanceTestUseGenotype.TabIndex = 3;
            this.KB_DistanceTestUseGenotype.Text = "checkBox1";
            // 
            // KB_DistanceMeasure
            // 
            this.KB_DistanceMeasure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.KB_DistanceMeasure.Location = new System.Drawing.Point(112, 19);
            this.KB_DistanceMeasure.Name = "KB_DistanceMeasure";
            this.KB_DistanceMeasure.Size = new System.Drawing.Size(96, 21);
            this.KB_DistanceMeasure.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 21);
            this.label5.Name = "label5";
            this.label5.TabIndex = 0;
            this.label5.Text = "Distance measure";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 48);
            this.label7.Name = "label7";
            this.label7.TabIndex = 0;
            this.label7.Text = "Permutation No.";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 74);
            this.label8.Name = "label8";
            this.label8.TabIndex = 0;
            this.label8.Text = "P-Value cutoff";
            // 
            // NB_DistanceTestPValueCutoff
            // 
            this.NB_DistanceTestPValueCutoff.Location = new System.Drawing.Point(112, 72);
            this.NB_DistanceTestPValueCutoff.Maximum = 0;
            this.NB_DistanceTestPValueCutoff.Minimum = 0;
            this.NB_DistanceTestPValueCutoff.Name = "NB_DistanceTestPValueCutoff";
            this.NB_DistanceTestPValueCutoff.Precision = 0;
            this.NB_DistanceTestPValueCutoff.Size = new System.Drawing.Size(96, 20);
            this.NB_DistanceTestPValueCutoff.TabIndex = 4;
            this.NB_DistanceTestPValueCutoff.Text = "0";
            this.NB_DistanceTestPValueCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_DistanceTestPValueCutoff.Value = 0D;
            // 
            // exactTestOptionControl
            // 
            this.exactTestOptionControl.Enabled = false;
            this.exactTestOptionControl.Location = new System.Drawing.Point(232, 8);
            this.exactTestOptionControl.Name = "exactTestOptionControl";
            this.exactTestOptionControl.Size = new System.Drawing.Size(224, 280);
            this.exactTestOptionControl.TabIndex = 6;
            // 
            // GB_Traits
            // 
            this.GB_Traits.Controls.Add(this.label3);
            this.GB_Traits.Controls.Add(this.TB_ControlState);
            this.GB_Traits.Controls.Add(this.RB_ByStates);
            this.GB_Traits.Controls.Add(this.TB_CaseState);
            this.GB_Traits.Controls.Add(this.RB_ByName);
            this.GB_Traits.Controls.Add(this.TB_TraitNames);
            this.GB_Traits.Controls.Add(this.label4);
            this.GB_Traits.Location = new System.Drawing.Point(8, 8);
            this.GB_Traits.Name = "GB_Traits";
            this.GB_Traits.Size = new System.Drawing.Size(216, 144);
            this.GB_Traits.TabIndex = 5;
            this.GB_Traits.TabStop = false;
            this.GB_Traits.Text = "Traits";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 97);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 16);
            this.label3.TabIndex = 2;
            this.label3.Text = "Control = ";
            // 
            // TB_ControlState
            // 
            this.TB_ControlState.Location = new System.Drawing.Point(64, 94);
            this.TB_ControlState.Name = "TB_ControlState";
            this.TB_ControlState.Size = new System.Drawing.Size(136, 20);
            this.TB_ControlState.TabIndex = 1;
            this.TB_ControlState.Text = "";
            // 
            // RB_ByStates
            // 
            this.RB_ByStates.Checked = true;
            this.RB_ByStates.Location = new System.Drawing.Point(8, 16);
            this.RB_ByStates.Name = "RB_ByStates";
            this.RB_ByStates.Size = new System.Drawing.Size(184, 24);
            this.RB_ByStates.TabIndex = 0;
            this.RB_ByStates.TabStop = true;
            this.RB_ByStates.Text = "Test traits with two states";
            this.RB_ByStates.CheckedChanged += new System.EventHandler(this.RB_ByStates_CheckedChanged_1);
            // 
            // TB_CaseState
            // 
            this.TB_CaseState.Location = new System.Drawing.Point(64, 118);
            this.TB_CaseState.Name = "TB_CaseState";
            this.TB_CaseState.Size = new System.Drawing.Size(136, 20);
            this.TB_CaseState.TabIndex = 1;
            this.TB_CaseState.Text = "";
            // 
            // RB_ByName
            // 
            this.RB_ByName.Location = new System.Drawing.Point(8, 40);
            this.RB_ByName.Name = "RB_ByName";
            this.RB_ByName.Size = new System.Drawing.Size(184, 24);
            this.RB_ByName.TabIndex = 0;
            this.RB_ByName.Text = "Test traits with following names:";
            this.RB_ByName.CheckedChanged += new System.EventHandler(this.RB_ByName_CheckedChanged);
            // 
            // TB_TraitNames
            // 
            this.TB_TraitNames.Enabled = false;
            this.TB_TraitNames.Location = new System.Drawing.Point(24, 64);
            this.TB_TraitNames.Name = "TB_TraitNames";
            this.TB_TraitNames.Size = new System.Drawing.Size(176, 20);
            this.TB_TraitNames.TabIndex = 1;
            this.TB_TraitNames.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 121);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 16);
            this.label4.TabIndex = 2;
            this.label4.Text = "Case    =";
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label6);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 176);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 112);
            this.GB_Misc.TabIndex = 11;
            this.GB_Misc.TabStop = false;
            this.GB_Misc.Text = "Misc";
            // 
            // NB_RGSeed
            // 
            this.NB_RGSeed.Location = new System.Drawing.Point(152, 17);
            this.NB_RGSeed.Maximum = 0;
            this.NB_RGSeed.Minimum = 0;
            this.NB_RGSeed.Name = "NB_RGSeed";
            this.NB_RGSeed.Precision = 0;
            this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
            this.NB_RGSeed.TabIndex = 13;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_RGSeed.Value = 0D;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 19);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 14);
            this.label6.TabIndex = 9;
            this.label6.Text = "Random generator seed";
            // 
            // SingleLocusCCAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "SingleLocusCCAnalysisDialog";
            this.Text = "Single-Locus Case Control Test";
            this.Load += new System.EventHandler(this.CaseControlAnalysisDialog_Load);
            this.tabControl.ResumeLayout(false);
            this.TP_First.ResumeLayout(false);
            this.GB_Test.ResumeLayout(false);
            this.TP_Advanced.ResumeLayout(false);
            this.GB_DistanceTest.ResumeLayout(false);
            this.GB_Traits.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);
        }


        #endregion


        /// <summary>
        /// The case and control boxes follow RB_ByStates, and the names box takes the opposite
        /// value, so only one entry mode is editable.
        /// </summary>
        private void RB_ByStates_CheckedChanged(object sender, EventArgs e)
        {
            this.TB_CaseState.Enabled = this.RB_ByStates.Checked;
            this.TB_ControlState.Enabled = this.RB_ByStates.Checked;
            this.TB_TraitNames.Enabled = !this.RB_ByStates.Checked;
        }

        /// <summary>
        /// Ignores the typed text and recomputes the same three enabled states from RB_ByStates.
        /// </summary>
        private void TB_TraitNames_TextChanged(object sender, EventArgs e)
        {
            this.TB_CaseState.Enabled = this.RB_ByStates.Checked;
            this.TB_ControlState.Enabled = this.RB_ByStates.Checked;
            this.TB_TraitNames.Enabled = !this.RB_ByStates.Checked;
        }

        /// <summary>
        /// Restores the saved trait choice. Setting RB_ByName.Checked raises its CheckedChanged, so
        /// TB_TraitNames is enabled to match without a separate step.
        /// </summary>
        private void CaseControlAnalysisDialog_Load(object sender, EventArgs e)
        {
            this.RB_ByName.Checked = this.options.GetBool("SingleLocusCC.ByName");
        }

        /// <summary>
        /// The seed box stays enabled while any of the exact or distance tests is checked. The
        /// exact-test options follow only the two exact tests. These three handlers repeat the seed
        /// rule, so a change to it must be made in all of them.
        /// </summary>
        private void KB_AlleleExactTest_CheckedChanged(object sender, EventArgs e)
        {
            this.NB_RGSeed.Enabled = this.KB_AlleleExactTest.Checked || this.KB_GenotypeExactTest.Checked || this.KB_DistanceTest.Checked;
            this.exactTestOptionControl.Enabled = this.KB_AlleleExactTest.Checked || this.KB_GenotypeExactTest.Checked;
        }

        private void KB_GenotypeExactTest_CheckedChanged(object sender, EventArgs e)
        {
            this.NB_RGSeed.Enabled = this.KB_AlleleExactTest.Checked || this.KB_GenotypeExactTest.Checked || this.KB_DistanceTest.Checked;
            this.exactTestOptionControl.Enabled = this.KB_AlleleExactTest.Checked || this.KB_GenotypeExactTest.Checked;
        }

        /// <summary>
        /// RB_ByStates and RB_ByName share GB_Traits, so checking one unchecks the other. Both
        /// handlers therefore set the names box from RB_ByName.
        /// </summary>
        private void RB_ByStates_CheckedChanged_1(object sender, EventArgs e)
        {
            this.TB_TraitNames.Enabled = this.RB_ByName.Checked;
        }

        private void RB_ByName_CheckedChanged(object sender, EventArgs e)
        {
            this.TB_TraitNames.Enabled = this.RB_ByName.Checked;
        }

        /// <summary>
        /// The distance settings group starts disabled and is enabled only while its test is
        /// checked.
        /// </summary>
        private void KB_DistanceTest_CheckedChanged(object sender, EventArgs e)
        {
            // Example: if both exact tests are off and this box is checked, the seed box and the
            // distance group are enabled. The exact-test options keep their state, because this
            // handler does not set them.
            this.NB_RGSeed.Enabled = this.KB_AlleleExactTest.Checked || this.KB_GenotypeExactTest.Checked || this.KB_DistanceTest.Checked;
            this.GB_DistanceTest.Enabled = this.KB_DistanceTest.Checked;
        }

    }
}
