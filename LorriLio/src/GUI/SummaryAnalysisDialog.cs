/*
 * Windows Forms dialog that lets the user pick datasets and summary-statistic options, then hands
 * a summary analysis job to its base dialog. GetJob reads the names selected in the base dialog's
 * list, wraps them with the project and options in a context, and pairs that context with a new
 * SummaryAnalysis. Two checkbox handlers enable dependent inputs only while their checkbox is
 * ticked.
 */
using System;
using System.Windows.Forms;


using LorriLio.Analysis.Summary;


using ZALTERO.Projects;
using ZALTERO.GUI;

namespace LorriLio.GUI
{
    public class SummaryAnalysisDialog : PMAnalysisDialog
    {
        private GroupBox GB_Statistic;
        private CheckBox KB_SampleSize;
        private CheckBox KB_Availability;
        private CheckBox KB_GeneDiversity;
        private CheckBox KB_Heterozygosity;
        private CheckBox KB_SMMIndex;
        private Label label4;
        private ComboBox KB_GeneDiversityMethod;
        private CheckBox KB_Bootstrap;
        private Label label6;
        private Label label7;
        private GroupBox GB_Bootstrap;
        private CheckBox KB_OpenInExcel;
        private CheckBox KB_PIC;
        private Label label3;
        private CheckBox KB_InbreedingCoefficient;
        private CheckBox KB_Level3Summary;
        private CheckBox KB_Level2Summary;
        private Label label5;
        private ComboBox CB_InbreedingCoefficientMethod;
        private CheckBox KB_Level1Summary;
        private TabPage TP_Second;
        private GroupBox GB_Summary;
        private GroupBox GB_Method;
        private Label label8;
        private CheckBox KB_AlleleNo;
        /// <summary>
        /// The three bootstrap number boxes start disabled and are enabled only by
        /// KB_Bootstrap_CheckedChanged.
        /// </summary>
        private ZALTERO.GUI.JNumericBox NB_BootstrapNo;
        private ZALTERO.GUI.JNumericBox NB_Range;
        private ZALTERO.GUI.JNumericBox NB_RGSeed;
        private Label label9;
        private TextBox TB_SMMIndexColumnName;
        private CheckBox KB_ObsNo;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public SummaryAnalysisDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor receives "Summary" and "Dataset" as its two string arguments.
        /// </summary>
        public SummaryAnalysisDialog(Project project, Options options)
            : base(project, options, "Summary", "Dataset")
        {
            InitializeComponent();
        }

        protected override Job GetJob()
        {
            // SelectedStrings comes from the base dialog's dataset list; an empty selection still
            // produces a context and job here.
            string[] selectedDatasets = this.SelectedStrings;
            IAnalysis analysis = new SummaryAnalysis();
            DefaultProjectContext context =
                new DefaultProjectContext(this.project, this.options, this.analysis, selectedDatasets);
            return Job.New( analysis, context  );
            
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose, not during finalization,
            // but base.Dispose always runs.
            if( disposing )
            {
                if(components != null)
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
            this.GB_Statistic = new System.Windows.Forms.GroupBox();
            this.TB_SMMIndexColumnName = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.KB_SampleSize = new System.Windows.Forms.CheckBox();
            this.KB_ObsNo = new System.Windows.Forms.CheckBox();
            this.KB_AlleleNo = new System.Windows.Forms.CheckBox();
            this.KB_Availability = new System.Windows.Forms.CheckBox();
            this.KB_GeneDiversity = new System.Windows.Forms.CheckBox();
            this.KB_Heterozygosity = new System.Windows.Forms.CheckBox();
            this.KB_SMMIndex = new System.Windows.Forms.CheckBox();
            this.KB_PIC = new System.Windows.Forms.CheckBox();
            this.KB_InbreedingCoefficient = new System.Windows.Forms.CheckBox();
            this.TP_Second = new System.Windows.Forms.TabPage();
            this.GB_Method = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.KB_GeneDiversityMethod = new System.Windows.Forms.ComboBox();
            this.CB_InbreedingCoefficientMethod = new System.Windows.Forms.ComboBox();
            this.GB_Summary = new System.Windows.Forms.GroupBox();
            this.KB_Level3Summary = new System.Windows.Forms.CheckBox();
            this.KB_Level1Summary = new System.Windows.Forms.CheckBox();
            this.KB_Level2Summary = new System.Windows.Forms.CheckBox();
            this.GB_Bootstrap = new System.Windows.Forms.GroupBox();
            this.NB_Range = new ZALTERO.GUI.JNumericBox();
            this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
            this.label6 = new System.Windows.Forms.Label();
            this.KB_Bootstrap = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.tabControl.SuspendLayout();
            this.TP_First.SuspendLayout();
            this.GB_Statistic.SuspendLayout();
            this.TP_Second.SuspendLayout();
            this.GB_Method.SuspendLayout();
            this.GB_Summary.SuspendLayout();
            this.GB_Bootstrap.SuspendLayout();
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
            this.tabControl.Controls.Add(this.TP_Second);
            this.tabControl.Name = "tabControl";
            this.tabControl.Controls.SetChildIndex(this.TP_Second, 0);
            this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
            // 
            // TP_First
            // 
            this.TP_First.Controls.Add(this.GB_Statistic);
            this.TP_First.Controls.Add(this.KB_OpenInExcel);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.KB_OpenInExcel, 0);
            this.TP_First.Controls.SetChildIndex(this.GB_Statistic, 0);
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
            // GB_Statistic
            // 
            this.GB_Statistic.Controls.Add(this.TB_SMMIndexColumnName);
            this.GB_Statistic.Controls.Add(this.label9);
            this.GB_Statistic.Controls.Add(this.KB_SampleSize);
            this.GB_Statistic.Controls.Add(this.KB_ObsNo);
            this.GB_Statistic.Controls.Add(this.KB_AlleleNo);
            this.GB_Statistic.Controls.Add(this.KB_Availability);
            this.GB_Statistic.Controls.Add(this.KB_GeneDiversity);
            this.GB_Statistic.Controls.Add(this.KB_Heterozygosity);
            this.GB_Statistic.Controls.Add(this.KB_SMMIndex);
            this.GB_Statistic.Controls.Add(this.KB_PIC);
            this.GB_Statistic.Controls.Add(this.KB_InbreedingCoefficient);
            this.GB_Statistic.Location = new System.Drawing.Point(232, 8);
            this.GB_Statistic.Name = "GB_Statistic";
            this.GB_Statistic.Size = new System.Drawing.Size(224, 256);
            this.GB_Statistic.TabIndex = 3;
            this.GB_Statistic.TabStop = false;
            this.GB_Statistic.Text = "Options";
            // 
            // TB_SMMIndexColumnName
            // 
            this.TB_SMMIndexColumnName.Enabled = false;
            this.TB_SMMIndexColumnName.Location = new System.Drawing.Point(128, 207);
            this.TB_SMMIndexColumnName.Name = "TB_SMMIndexColumnName";
            this.TB_SMMIndexColumnName.Size = new System.Drawing.Size(88, 20);
            this.TB_SMMIndexColumnName.TabIndex = 2;
            this.TB_SMMIndexColumnName.Text = "textBox1";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(26, 208);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(119, 23);
            this.label9.TabIndex = 1;
            this.label9.Text = "Marker property";
            // 
            // KB_SampleSize
            // 
            this.KB_SampleSize.Location = new System.Drawing.Point(10, 16);
            this.KB_SampleSize.Name = "KB_SampleSize";
            this.KB_SampleSize.Size = new System.Drawing.Size(168, 24);
            this.KB_SampleSize.TabIndex = 0;
            this.KB_SampleSize.Text = "checkBox1";
            // 
            // KB_ObsNo
            // 
            this.KB_ObsNo.Location = new System.Drawing.Point(10, 40);
            this.KB_ObsNo.Name = "KB_ObsNo";
            this.KB_ObsNo.Size = new System.Drawing.Size(168, 24);
            this.KB_ObsNo.TabIndex = 0;
            this.KB_ObsNo.Text = "checkBox1";
            // 
            // KB_AlleleNo
            // 
            this.KB_AlleleNo.Location = new System.Drawing.Point(10, 64);
            this.KB_AlleleNo.Name = "KB_AlleleNo";
            this.KB_AlleleNo.Size = new System.Drawing.Size(168, 24);
            this.KB_AlleleNo.TabIndex = 0;
            this.KB_AlleleNo.Text = "checkBox1";
            // 
            // KB_Availability
            // 
            this.KB_Availability.Location = new System.Drawing.Point(10, 88);
            this.KB_Availability.Name = "KB_Availability";
            this.KB_Availability.Size = new System.Drawing.Size(168, 24);
            this.KB_Availability.TabIndex = 0;
            this.KB_Availability.Text = "checkBox1";
            // 
            // KB_GeneDiversity
            // 
            this.KB_GeneDiversity.Location = new System.Drawing.Point(10, 112);
            this.KB_GeneDiversity.Name = "KB_GeneDiversity";
            this.KB_GeneDiversity.Size = new System.Drawing.Size(168, 24);
            this.KB_GeneDiversity.TabIndex = 0;
            this.KB_GeneDiversity.Text = "checkBox1";
            // 
            // KB_Heterozygosity
            // 
            this.KB_Heterozygosity.Location = new System.Drawing.Point(10, 136);
            this.KB_Heterozygosity.Name = "KB_Heterozygosity";
            this.KB_Heterozygosity.Size = new System.Drawing.Size(168, 24);
            this.KB_Heterozygosity.TabIndex = 0;
            this.KB_Heterozygosity.Text = "checkBox1";
            // 
            // KB_SMMIndex
            // 
            this.KB_SMMIndex.Location = new System.Drawing.Point(10, 184);
            this.KB_SMMIndex.Name = "KB_SMMIndex";
            this.KB_SMMIndex.Size = new System.Drawing.Size(168, 24);
            this.KB_SMMIndex.TabIndex = 0;
            this.KB_SMMIndex.Text = "checkBox1";
            this.KB_SMMIndex.CheckedChanged += new System.EventHandler(this.KB_SMMIndex_CheckedChanged);
            // 
            // KB_PIC
            // 
            this.KB_PIC.Location = new System.Drawing.Point(10, 160);
            this.KB_PIC.Name = "KB_PIC";
            this.KB_PIC.Size = new System.Drawing.Size(200, 24);
            this.KB_PIC.TabIndex = 0;
            this.KB_PIC.Text = "checkBox1";
            // 
            // KB_InbreedingCoefficient
            // 
            this.KB_InbreedingCoefficient.Location = new System.Drawing.Point(10, 224);
            this.KB_InbreedingCoefficient.Name = "KB_InbreedingCoefficient";
            this.KB_InbreedingCoefficient.Size = new System.Drawing.Size(200, 24);
            this.KB_InbreedingCoefficient.TabIndex = 0;
            this.KB_InbreedingCoefficient.Text = "checkBox1";
            // 
            // TP_Second
            // 
            this.TP_Second.Controls.Add(this.GB_Method);
            this.TP_Second.Controls.Add(this.GB_Summary);
            this.TP_Second.Controls.Add(this.GB_Bootstrap);
            this.TP_Second.Location = new System.Drawing.Point(4, 22);
            this.TP_Second.Name = "TP_Second";
            this.TP_Second.Size = new System.Drawing.Size(464, 294);
            this.TP_Second.TabIndex = 1;
            this.TP_Second.Text = "Advanced";
            // 
            // GB_Method
            // 
            this.GB_Method.Controls.Add(this.label8);
            this.GB_Method.Controls.Add(this.label5);
            this.GB_Method.Controls.Add(this.label4);
            this.GB_Method.Controls.Add(this.KB_GeneDiversityMethod);
            this.GB_Method.Controls.Add(this.CB_InbreedingCoefficientMethod);
            this.GB_Method.Location = new System.Drawing.Point(8, 136);
            this.GB_Method.Name = "GB_Method";
            this.GB_Method.Size = new System.Drawing.Size(448, 152);
            this.GB_Method.TabIndex = 9;
            this.GB_Method.TabStop = false;
            this.GB_Method.Text = "Method";
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label8.Location = new System.Drawing.Point(3, 133);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(442, 16);
            this.label8.TabIndex = 2;
            this.label8.Text = "Note: MLE method for inbreeding coefficient might fail to converge for negative f" +
                "";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(224, 21);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(120, 21);
            this.label5.TabIndex = 0;
            this.label5.Text = "Inbreeding coefficient";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 21);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "Gene diversity";
            // 
            // KB_GeneDiversityMethod
            // 
            this.KB_GeneDiversityMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.KB_GeneDiversityMethod.Location = new System.Drawing.Point(144, 18);
            this.KB_GeneDiversityMethod.Name = "KB_GeneDiversityMethod";
            this.KB_GeneDiversityMethod.Size = new System.Drawing.Size(64, 21);
            this.KB_GeneDiversityMethod.TabIndex = 1;
            // 
            // CB_InbreedingCoefficientMethod
            // 
            this.CB_InbreedingCoefficientMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_InbreedingCoefficientMethod.Location = new System.Drawing.Point(376, 18);
            this.CB_InbreedingCoefficientMethod.Name = "CB_InbreedingCoefficientMethod";
            this.CB_InbreedingCoefficientMethod.Size = new System.Drawing.Size(64, 21);
            this.CB_InbreedingCoefficientMethod.TabIndex = 1;
            // 
            // GB_Summary
            // 
            this.GB_Summary.Controls.Add(this.KB_Level3Summary);
            this.GB_Summary.Controls.Add(this.KB_Level1Summary);
            this.GB_Summary.Controls.Add(this.KB_Level2Summary);
            this.GB_Summary.Location = new System.Drawing.Point(232, 8);
            this.GB_Summary.Name = "GB_Summary";
            this.GB_Summary.Size = new System.Drawing.Size(224, 128);
            this.GB_Summary.TabIndex = 8;
            this.GB_Summary.TabStop = false;
            this.GB_Summary.Text = "Summary";
            // 
            // KB_Level3Summary
            // 
            this.KB_Level3Summary.Location = new System.Drawing.Point(10, 16);
            this.KB_Level3Summary.Name = "KB_Level3Summary";
            this.KB_Level3Summary.Size = new System.Drawing.Size(208, 24);
            this.KB_Level3Summary.TabIndex = 0;
            this.KB_Level3Summary.Text = "checkBox1";
            // 
            // KB_Level1Summary
            // 
            this.KB_Level1Summary.Location = new System.Drawing.Point(10, 64);
            this.KB_Level1Summary.Name = "KB_Level1Summary";
            this.KB_Level1Summary.Size = new System.Drawing.Size(200, 24);
            this.KB_Level1Summary.TabIndex = 0;
            this.KB_Level1Summary.Text = "checkBox1";
            // 
            // KB_Level2Summary
            // 
            this.KB_Level2Summary.Location = new System.Drawing.Point(10, 40);
            this.KB_Level2Summary.Name = "KB_Level2Summary";
            this.KB_Level2Summary.Size = new System.Drawing.Size(208, 24);
            this.KB_Level2Summary.TabIndex = 0;
            this.KB_Level2Summary.Text = "checkBox1";
            // 
            // GB_Bootstrap
            // 
            this.GB_Bootstrap.Controls.Add(this.NB_Range);
            this.GB_Bootstrap.Controls.Add(this.NB_BootstrapNo);
            this.GB_Bootstrap.Controls.Add(this.label6);
            this.GB_Bootstrap.Controls.Add(this.KB_Bootstrap);
            this.GB_Bootstrap.Controls.Add(this.label7);
            this.GB_Bootstrap.Controls.Add(this.label3);
            this.GB_Bootstrap.Controls.Add(this.NB_RGSeed);
            this.GB_Bootstrap.Location = new System.Drawing.Point(8, 8);
            this.GB_Bootstrap.Name = "GB_Bootstrap";
            this.GB_Bootstrap.Size = new System.Drawing.Size(216, 128);
            this.GB_Bootstrap.TabIndex = 0;
            this.GB_Bootstrap.TabStop = false;
            this.GB_Bootstrap.Text = "Bootstrap";
            // 
            // NB_Range
            // 
            this.NB_Range.Enabled = false;
            this.NB_Range.Location = new System.Drawing.Point(144, 72);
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
            this.NB_BootstrapNo.Location = new System.Drawing.Point(144, 48);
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
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(9, 50);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "Bootstrap number";
            // 
            // KB_Bootstrap
            // 
            this.KB_Bootstrap.Location = new System.Drawing.Point(10, 16);
            this.KB_Bootstrap.Name = "KB_Bootstrap";
            this.KB_Bootstrap.Size = new System.Drawing.Size(192, 24);
            this.KB_Bootstrap.TabIndex = 2;
            this.KB_Bootstrap.Text = "checkBox1";
            this.KB_Bootstrap.CheckedChanged += new System.EventHandler(this.KB_Bootstrap_CheckedChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 98);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(128, 24);
            this.label7.TabIndex = 0;
            this.label7.Text = "Random generator seed";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(9, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Confidence interval";
            // 
            // NB_RGSeed
            // 
            this.NB_RGSeed.Enabled = false;
            this.NB_RGSeed.Location = new System.Drawing.Point(144, 96);
            this.NB_RGSeed.Maximum = 0;
            this.NB_RGSeed.Minimum = 0;
            this.NB_RGSeed.Name = "NB_RGSeed";
            this.NB_RGSeed.Precision = 0;
            this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
            this.NB_RGSeed.TabIndex = 7;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_RGSeed.Value = 0;
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(242, 264);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(184, 24);
            this.KB_OpenInExcel.TabIndex = 3;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // SummaryAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "SummaryAnalysisDialog";
            this.Text = "Summary Statistics";
            this.tabControl.ResumeLayout(false);
            this.TP_First.ResumeLayout(false);
            this.GB_Statistic.ResumeLayout(false);
            this.TP_Second.ResumeLayout(false);
            this.GB_Method.ResumeLayout(false);
            this.GB_Summary.ResumeLayout(false);
            this.GB_Bootstrap.ResumeLayout(false);

        }
        #endregion
        private void KB_Bootstrap_CheckedChanged(object sender, EventArgs e)
        {
            // All three follow the checkbox state, so unticking bootstrap disables them again
            // without clearing their values.
            NB_BootstrapNo.Enabled = KB_Bootstrap.Checked;
            NB_RGSeed.Enabled = KB_Bootstrap.Checked;
            NB_Range.Enabled = KB_Bootstrap.Checked;
        }
        private void KB_SMMIndex_CheckedChanged(object sender, EventArgs e)
        {
            // The column-name text box is created disabled, so it becomes editable only after
            // KB_SMMIndex is ticked.
            TB_SMMIndexColumnName.Enabled = KB_SMMIndex.Checked;
        }        
    }
}
