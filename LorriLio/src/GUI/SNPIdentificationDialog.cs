/*
 * Collects a list of text files and per-file excluded-region rows for an SNP identification
 * analysis, then packages them as a job. The Submit button is enabled only while the file list has
 * entries. When the job is built, the file paths and the excluded-region text box lines are handed
 * to a private context. The analysis reads each file through that context by index, and gets the
 * option values plus the excluded-region row at the same index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;

namespace  LorriLio.GUI
{
	public class SNPIdentificationDialog : AnalysisDialog
	{
		#region Controls
        private System.Windows.Forms.GroupBox GB_FileList;
        private ZALTERO.GUI.FileListControl fileListControl;
        private System.Windows.Forms.CheckBox KB_IgnoreIndel;
        private System.Windows.Forms.GroupBox GB_Options;

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TB_ExcludedRegion;

        private System.Windows.Forms.Label Label1;
        private System.Windows.Forms.Label Label;

        private System.Windows.Forms.Label label4;

        private System.Windows.Forms.Label label5;

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;

		/// <summary>
		/// 必须的设计器变量。
		/// </summary>
        private System.ComponentModel.IContainer components = null;
		#endregion

        private ZALTERO.GUI.JNumericBox NB_F;
        private ZALTERO.GUI.JNumericBox NB_L;
        private ZALTERO.GUI.JNumericBox NB_W;

        public SNPIdentificationDialog()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

        /// <summary>
        /// Passes the "SNPIdentification" key to the base dialog and keeps the project for use when
        /// the context is built.
        /// </summary>
        public SNPIdentificationDialog(ZALTERO.Projects.Project project, ZALTERO.GUI.Options options)
            : base(project, options, "SNPIdentification", false)
        {
            this.project = project;

            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
        private System.Windows.Forms.TextBox TB_C;
        private System.Windows.Forms.TextBox TB_P;
        private System.Windows.Forms.TextBox TB_M;
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.GB_FileList = new System.Windows.Forms.GroupBox();
            this.fileListControl = new ZALTERO.GUI.FileListControl();
            this.KB_IgnoreIndel = new System.Windows.Forms.CheckBox();
            this.GB_Options = new System.Windows.Forms.GroupBox();
            this.NB_W = new ZALTERO.GUI.JNumericBox();
            this.TB_C = new System.Windows.Forms.TextBox();
            this.TB_P = new System.Windows.Forms.TextBox();
            this.TB_M = new System.Windows.Forms.TextBox();
            this.NB_L = new ZALTERO.GUI.JNumericBox();
            this.NB_F = new ZALTERO.GUI.JNumericBox();
            this.TB_ExcludedRegion = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.TP_First.SuspendLayout();
            this.GB_FileList.SuspendLayout();
            this.GB_Options.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Name = "tabControl";
            // 
            // TP_First
            // 
            this.TP_First.Controls.Add(this.GB_FileList);
            this.TP_First.Controls.Add(this.GB_Options);
            this.TP_First.Name = "TP_First";
            this.TP_First.Text = "General";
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
            // GB_FileList
            // 
            this.GB_FileList.Controls.Add(this.fileListControl);
            this.GB_FileList.Location = new System.Drawing.Point(8, 6);
            this.GB_FileList.Name = "GB_FileList";
            this.GB_FileList.Size = new System.Drawing.Size(224, 280);
            this.GB_FileList.TabIndex = 11;
            this.GB_FileList.TabStop = false;
            this.GB_FileList.Text = "File List";
            // 
            // fileListControl
            // 
            this.fileListControl.Filter = "Text files(*.txt)|*.txt|All files(*.*)|*.*";
            this.fileListControl.Location = new System.Drawing.Point(8, 16);
            this.fileListControl.Name = "fileListControl";
            this.fileListControl.Size = new System.Drawing.Size(208, 260);
            this.fileListControl.TabIndex = 2;
            this.fileListControl.ItemChanged += new System.EventHandler(this.fileListControl_SelectionChanged);
            // 
            // KB_IgnoreIndel
            // 
            this.KB_IgnoreIndel.Checked = true;
            this.KB_IgnoreIndel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_IgnoreIndel.Enabled = false;
            this.KB_IgnoreIndel.Location = new System.Drawing.Point(11, 16);
            this.KB_IgnoreIndel.Name = "KB_IgnoreIndel";
            this.KB_IgnoreIndel.Size = new System.Drawing.Size(189, 24);
            this.KB_IgnoreIndel.TabIndex = 0;
            this.KB_IgnoreIndel.Text = "checkBox1";
            // 
            // GB_Options
            // 
            this.GB_Options.Controls.Add(this.NB_W);
            this.GB_Options.Controls.Add(this.TB_C);
            this.GB_Options.Controls.Add(this.TB_P);
            this.GB_Options.Controls.Add(this.TB_M);
            this.GB_Options.Controls.Add(this.NB_L);
            this.GB_Options.Controls.Add(this.NB_F);
            this.GB_Options.Controls.Add(this.TB_ExcludedRegion);
            this.GB_Options.Controls.Add(this.KB_IgnoreIndel);
            this.GB_Options.Controls.Add(this.Label1);
            this.GB_Options.Controls.Add(this.Label);
            this.GB_Options.Controls.Add(this.label3);
            this.GB_Options.Controls.Add(this.label4);
            this.GB_Options.Controls.Add(this.label5);
            this.GB_Options.Controls.Add(this.label2);
            this.GB_Options.Controls.Add(this.label6);
            this.GB_Options.Controls.Add(this.label7);
            this.GB_Options.Location = new System.Drawing.Point(240, 5);
            this.GB_Options.Name = "GB_Options";
            this.GB_Options.Size = new System.Drawing.Size(216, 280);
            this.GB_Options.TabIndex = 1;
            this.GB_Options.TabStop = false;
            this.GB_Options.Text = "Options";
            // 
            // NB_W
            // 
            this.NB_W.Location = new System.Drawing.Point(144, 111);
            this.NB_W.Maximum = 0;
            this.NB_W.Minimum = 0;
            this.NB_W.Name = "NB_W";
            this.NB_W.Precision = 0;
            this.NB_W.Size = new System.Drawing.Size(64, 20);
            this.NB_W.TabIndex = 2;
            this.NB_W.Text = "0";
            this.NB_W.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_W.Value = 0;
            // 
            // TB_C
            // 
            this.TB_C.Location = new System.Drawing.Point(144, 88);
            this.TB_C.Name = "TB_C";
            this.TB_C.Size = new System.Drawing.Size(64, 20);
            this.TB_C.TabIndex = 3;
            this.TB_C.Text = "textBox1";
            this.TB_C.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // TB_P
            // 
            this.TB_P.Location = new System.Drawing.Point(144, 64);
            this.TB_P.Name = "TB_P";
            this.TB_P.Size = new System.Drawing.Size(64, 20);
            this.TB_P.TabIndex = 3;
            this.TB_P.Text = "textBox1";
            this.TB_P.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // TB_M
            // 
            this.TB_M.Location = new System.Drawing.Point(144, 40);
            this.TB_M.Name = "TB_M";
            this.TB_M.Size = new System.Drawing.Size(64, 20);
            this.TB_M.TabIndex = 3;
            this.TB_M.Text = "textBox1";
            this.TB_M.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // NB_L
            // 
            this.NB_L.Location = new System.Drawing.Point(152, 135);
            this.NB_L.Maximum = 0;
            this.NB_L.Minimum = 0;
            this.NB_L.Name = "NB_L";
            this.NB_L.Precision = 0;
            this.NB_L.Size = new System.Drawing.Size(33, 20);
            this.NB_L.TabIndex = 2;
            this.NB_L.Text = "0";
            this.NB_L.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_L.Value = 0;
            // 
            // NB_F
            // 
            this.NB_F.Location = new System.Drawing.Point(73, 135);
            this.NB_F.Maximum = 0;
            this.NB_F.Minimum = 0;
            this.NB_F.Name = "NB_F";
            this.NB_F.Precision = 0;
            this.NB_F.Size = new System.Drawing.Size(33, 20);
            this.NB_F.TabIndex = 2;
            this.NB_F.Text = "0";
            this.NB_F.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_F.Value = 0;
            // 
            // TB_ExcludedRegion
            // 
            this.TB_ExcludedRegion.Location = new System.Drawing.Point(8, 176);
            this.TB_ExcludedRegion.Multiline = true;
            this.TB_ExcludedRegion.Name = "TB_ExcludedRegion";
            this.TB_ExcludedRegion.Size = new System.Drawing.Size(200, 96);
            this.TB_ExcludedRegion.TabIndex = 1;
            this.TB_ExcludedRegion.Text = "";
            this.TB_ExcludedRegion.WordWrap = false;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(10, 43);
            this.Label1.Name = "Label1";
            this.Label1.TabIndex = 0;
            this.Label1.Text = "SNP cutoff(M)";
            // 
            // Label
            // 
            this.Label.Location = new System.Drawing.Point(10, 67);
            this.Label.Name = "Label";
            this.Label.Size = new System.Drawing.Size(128, 23);
            this.Label.TabIndex = 0;
            this.Label.Text = "Polymorphism cutoff(P)";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(11, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(192, 23);
            this.label3.TabIndex = 0;
            this.label3.Text = "Excluded region(one row per file)";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(128, 23);
            this.label4.TabIndex = 0;
            this.label4.Text = "Consensus cutoff(C)";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(11, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(93, 23);
            this.label5.TabIndex = 0;
            this.label5.Text = "Window size (W)";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(11, 138);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 23);
            this.label2.TabIndex = 0;
            this.label2.Text = "Exclude first";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(108, 137);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(48, 23);
            this.label6.TabIndex = 0;
            this.label6.Text = "and last";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(188, 137);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(24, 16);
            this.label7.TabIndex = 0;
            this.label7.Text = "bps";
            // 
            // SNPIdentificationDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(488, 368);
            this.Name = "SNPIdentificationDialog";
            this.Text = "SNP Identification";
            this.Load += new System.EventHandler(this.SNPIdentificationDialog_Load);
            this.TP_First.ResumeLayout(false);
            this.GB_FileList.ResumeLayout(false);
            this.GB_Options.ResumeLayout(false);

        }
		#endregion



        #region Private control method

        /// <summary>
        /// Runs whenever the file list changes. Adding or removing files switches Submit to match
        /// the new count, so a job is never submitted with zero files.
        /// </summary>
        private void fileListControl_SelectionChanged(object sender, System.EventArgs e)
        {
            if (fileListControl.FileCount > 0)
                this.B_Submit.Enabled = true;
            else
                this.B_Submit.Enabled = false;
        }

        /// <summary>
        /// Each time the dialog loads, it starts with an empty file list and no excluded-region
        /// text.
        /// </summary>
        private void SNPIdentificationDialog_Load(object sender, System.EventArgs e)
        {
            fileListControl.Clear();
            TB_ExcludedRegion.Clear();
        }
        #endregion


        #region Overriding the AnalysisDialog
        /// <summary>
        /// Reads the files and region rows at submit time. Row i of the text box pairs with file i
        /// in list order.
        /// </summary>
        protected override Job GetJob()
        {
            string[] fileList = fileListControl.FileList;
            IAnalysis analysis = new LorriLio.Util.SNPTools.SNPIdentificationAnalysis();
            IAnalysisContext context = new SNPIdentificationContext(project, options, fileList, TB_ExcludedRegion.Lines);
            return Job.New(analysis, context);
        }
        #endregion

        /// <summary>
		/// 这是一个项目中的DefaultProjectContext的实现
		/// </summary>
        private class SNPIdentificationContext : DefaultProjectContext
        {
            /// <summary>
            /// Excluded-region rows, matched to input files by position.
            /// </summary>
            private string[] lines;
            /// <summary>
            /// Index i yields the i-th file path from the list given to the base constructor.
            /// </summary>
            public override object GetInput(int index)
            {
                return inputList[index];
            }

            public SNPIdentificationContext(ZALTERO.Projects.Project project, Options options,
                string[] inputList, string[] excludedRegion)
                : base(project, options, "SNPIdentification", inputList)
            {
                this.lines = excludedRegion;
            }


            /// <summary>
            /// Builds option values for input index and adds that file's excluded-region row.
            /// </summary>
            public override Dictionary GetParameters(int index)
            {
                Dictionary dictionary = options.GetDictionary(analysis);
                // Files with no matching row get an empty region. For example, with 3 files and 2
                // rows, index 2 gets "".
                if (lines.Length <= index)
                    dictionary.Add("ExcludedRegion", "");
                else
                    dictionary.Add("ExcludedRegion", lines[index]);
                return dictionary;
            }
        }
	}

}
