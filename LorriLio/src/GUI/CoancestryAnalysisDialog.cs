/*
 * Windows Forms dialog that extends PMAnalysisDialog with an "Options" group of three check boxes,
 * plus one more check box, placed on the base dialog's first tab. It turns the base's selected
 * strings into a coancestry job. Both constructors call InitializeComponent, which dereferences
 * controls inherited from the base, such as GB_General, tabControl and the buttons, and makes them
 * visible.
 */
using LorriLio.Analysis.Structure;
using ZALTERO.GUI;
using ZALTERO.Projects;

namespace LorriLio.GUI
{
    #region Using Directives

    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Dialog for submitting a coancestry matrix analysis.
    /// </summary>
    public class CoancestryAnalysisDialog : PMAnalysisDialog
    {
        private GroupBox GB_Coancestry;
        private CheckBox KB_HWE;
        private CheckBox KB_LogTransformation;
        private CheckBox KB_PS;
        private CheckBox KB_OpenInExcel;
        private IContainer components = null;

        public CoancestryAnalysisDialog()
        {
            InitializeComponent();
        }

        public CoancestryAnalysisDialog(Project project, ZALTERO.GUI.Options options)
            : base(project, options, "Coancestry", "Dataset")
        {
            InitializeComponent();
        }

        protected override Job GetJob()
        {
            string[] selecteds = base.SelectedStrings;
            IAnalysis analysis1 = new CoancestryAnalysis();
            // The context bundles the project, the options, the base's analysis field and the
            // selected strings. Job.New pairs it with the freshly created CoancestryAnalysis.
            DefaultProjectContext parameter = new DefaultProjectContext(project, options, analysis, selecteds);
            return Job.New(analysis1, parameter);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit dispose with a container present. The
            // base always disposes afterwards.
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
            this.GB_Coancestry = new System.Windows.Forms.GroupBox();
            this.KB_HWE = new System.Windows.Forms.CheckBox();
            this.KB_LogTransformation = new System.Windows.Forms.CheckBox();
            this.KB_PS = new System.Windows.Forms.CheckBox();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.GB_General.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.TP_First.SuspendLayout();
            this.GB_Coancestry.SuspendLayout();
            this.SuspendLayout();
            // 
            // GB_General
            // 
            this.GB_General.Visible = true;
            // 
            // label2
            // 
            this.label2.Visible = true;
            // 
            // datasetListBox
            // 
            this.datasetListBox.Visible = true;
            // 
            // viewResultCheckBox
            // 
            this.viewResultCheckBox.Visible = true;
            // 
            // tabControl
            // 
            this.tabControl.Visible = true;
            // 
            // TP_First
            // 
            this.TP_First.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.KB_OpenInExcel,
            this.GB_Coancestry});
            // 
            // loggerViewer
            // 
            this.loggerViewer.Visible = true;
            // 
            // B_Submit
            // 
            this.B_Submit.Visible = true;
            // 
            // B_Pause
            // 
            this.B_Pause.Visible = true;
            // 
            // B_Log
            // 
            this.B_Log.Text = ">> Show log";
            this.B_Log.Visible = true;
            // 
            // LL_ToolTip
            // 
            this.LL_ToolTip.Visible = true;
            // 
            // B_Close
            // 
            this.B_Close.Visible = true;
            // 
            // GB_Coancestry
            // 
            this.GB_Coancestry.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.KB_HWE,
            this.KB_LogTransformation,
            this.KB_PS});
            this.GB_Coancestry.Location = new System.Drawing.Point(232, 8);
            this.GB_Coancestry.Name = "GB_Coancestry";
            this.GB_Coancestry.Size = new System.Drawing.Size(224, 256);
            this.GB_Coancestry.TabIndex = 3;
            this.GB_Coancestry.TabStop = false;
            this.GB_Coancestry.Text = "Options";
            // 
            // KB_HWE
            // 
            this.KB_HWE.Location = new System.Drawing.Point(10, 16);
            this.KB_HWE.Name = "KB_HWE";
            this.KB_HWE.Size = new System.Drawing.Size(192, 24);
            this.KB_HWE.TabIndex = 0;
            this.KB_HWE.Text = "checkBox1";
            // 
            // KB_LogTransformation
            // 
            this.KB_LogTransformation.Location = new System.Drawing.Point(10, 40);
            this.KB_LogTransformation.Name = "KB_LogTransformation";
            this.KB_LogTransformation.Size = new System.Drawing.Size(192, 24);
            this.KB_LogTransformation.TabIndex = 0;
            this.KB_LogTransformation.Text = "checkBox1";
            // 
            // KB_PS
            // 
            this.KB_PS.Location = new System.Drawing.Point(10, 64);
            this.KB_PS.Name = "KB_PS";
            this.KB_PS.Size = new System.Drawing.Size(184, 24);
            this.KB_PS.TabIndex = 0;
            this.KB_PS.Text = "checkBox1";
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(240, 264);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(192, 24);
            this.KB_OpenInExcel.TabIndex = 4;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // CoancestryAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.LL_ToolTip,
            this.B_Submit,
            this.loggerViewer,
            this.tabControl,
            this.B_Pause,
            this.B_Log,
            this.B_Close});
            this.Name = "CoancestryAnalysisDialog";
            this.Text = "Coancestry Matrix";
            this.GB_General.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.TP_First.ResumeLayout(false);
            this.GB_Coancestry.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
