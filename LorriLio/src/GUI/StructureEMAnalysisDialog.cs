/*
 * Windows Forms dialog that collects the options for a structure inference run over the chosen
 * datasets and builds the job that runs it. GetJob wraps a new StructureEMAnalysis and a project
 * context over the selected dataset names into a job. It also hooks a start-time check on that
 * job. The init-method drop-down decides which inputs can be edited, so those enable states always
 * follow its selected index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO.IO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Util;

using LorriLio.Analysis.Structure;

namespace LorriLio.GUI {
	public class StructureEMAnalysisDialog : LorriLio.GUI.PMAnalysisDialog {
		private System.Windows.Forms.GroupBox GB_StructureEM;
		private System.Windows.Forms.TabPage TP_Advanced;
		private System.Windows.Forms.ComboBox CB_InitMethod;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox KB_Admixture;
		private System.Windows.Forms.CheckBox KB_AssumeHWE;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox GB_Option;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox TB_CoreSet;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private System.Windows.Forms.GroupBox GB_CoreSet;
		private ZALTERO.GUI.JNumericBox NB_RGSeed;
		private ZALTERO.GUI.JNumericBox NB_K;
		private ZALTERO.GUI.JNumericBox NB_ReplicateNo;
		private ZALTERO.GUI.JNumericBox NB_UpdateFrequency;
		private ZALTERO.GUI.JNumericBox NB_ConvergenceBound;
		private ZALTERO.GUI.JNumericBox NB_MaxIterationNo;
		private ZALTERO.GUI.JNumericBox NB_GroupCutoff;
		private System.ComponentModel.IContainer components = null;

		#region Constructors
		public StructureEMAnalysisDialog() :
			base() {
			InitializeComponent();
		}

		public StructureEMAnalysisDialog(Project project, Options options)
			: base(project, options, "StructureEM", "Dataset") {
			InitializeComponent();
		}
		#endregion

		#region Event Handling
		private void Job_Started(object sender, JobStartedEventArgs e)
		{
			// Index 1 needs the core-set text to be filled in; whitespace-only text counts as
			// empty, and the exception is thrown from the job's Started event.
			if (this.CB_InitMethod.SelectedIndex==1 && this.TB_CoreSet.Text.Trim().Length==0)
				throw new Exception("Customized core set is not defined!");
		}
		#endregion

		#region Utils
		protected override Job GetJob() {
			string[] datasetNames=this.SelectedStrings;

			IAnalysis analysis=new StructureEMAnalysis();
			IAnalysisContext context=
				new DefaultProjectContext(this.project,
				this.options, this.analysis, datasetNames);
			Job job=Job.New(analysis, context);
			// The core-set check is tied to each job this dialog creates, so it runs when the job
			// starts rather than when it is built.
			job.Started+=new JobStartedEventHandler(this.Job_Started);
			return job;
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.GB_StructureEM = new System.Windows.Forms.GroupBox();
			this.NB_K = new ZALTERO.GUI.JNumericBox();
			this.KB_Admixture = new System.Windows.Forms.CheckBox();
			this.CB_InitMethod = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.KB_AssumeHWE = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.NB_ReplicateNo = new ZALTERO.GUI.JNumericBox();
			this.TP_Advanced = new System.Windows.Forms.TabPage();
			this.GB_CoreSet = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.TB_CoreSet = new System.Windows.Forms.TextBox();
			this.GB_Option = new System.Windows.Forms.GroupBox();
			this.NB_UpdateFrequency = new ZALTERO.GUI.JNumericBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.NB_ConvergenceBound = new ZALTERO.GUI.JNumericBox();
			this.NB_MaxIterationNo = new ZALTERO.GUI.JNumericBox();
			this.NB_GroupCutoff = new ZALTERO.GUI.JNumericBox();
			this.GB_Misc = new System.Windows.Forms.GroupBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.label11 = new System.Windows.Forms.Label();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.tabControl.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.GB_StructureEM.SuspendLayout();
			this.TP_Advanced.SuspendLayout();
			this.GB_CoreSet.SuspendLayout();
			this.GB_Option.SuspendLayout();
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
			this.TP_First.Controls.Add(this.GB_StructureEM);
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.GB_StructureEM, 0);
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
			// GB_StructureEM
			// 
			this.GB_StructureEM.Controls.Add(this.NB_K);
			this.GB_StructureEM.Controls.Add(this.KB_Admixture);
			this.GB_StructureEM.Controls.Add(this.CB_InitMethod);
			this.GB_StructureEM.Controls.Add(this.label3);
			this.GB_StructureEM.Controls.Add(this.label9);
			this.GB_StructureEM.Controls.Add(this.KB_AssumeHWE);
			this.GB_StructureEM.Controls.Add(this.label7);
			this.GB_StructureEM.Controls.Add(this.NB_ReplicateNo);
			this.GB_StructureEM.Location = new System.Drawing.Point(232, 8);
			this.GB_StructureEM.Name = "GB_StructureEM";
			this.GB_StructureEM.Size = new System.Drawing.Size(224, 144);
			this.GB_StructureEM.TabIndex = 3;
			this.GB_StructureEM.TabStop = false;
			this.GB_StructureEM.Text = "Options";
			// 
			// NB_K
			// 
			this.NB_K.Location = new System.Drawing.Point(152, 88);
			this.NB_K.Maximum = 0;
			this.NB_K.Minimum = 0;
			this.NB_K.Name = "NB_K";
			this.NB_K.Precision = 0;
			this.NB_K.Size = new System.Drawing.Size(64, 20);
			this.NB_K.TabIndex = 21;
			this.NB_K.Text = "0";
			this.NB_K.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_K.Value = 0;
			// 
			// KB_Admixture
			// 
			this.KB_Admixture.Location = new System.Drawing.Point(11, 16);
			this.KB_Admixture.Name = "KB_Admixture";
			this.KB_Admixture.Size = new System.Drawing.Size(184, 24);
			this.KB_Admixture.TabIndex = 20;
			this.KB_Admixture.Text = "checkBox1";
			// 
			// CB_InitMethod
			// 
			this.CB_InitMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_InitMethod.Location = new System.Drawing.Point(152, 64);
			this.CB_InitMethod.Name = "CB_InitMethod";
			this.CB_InitMethod.Size = new System.Drawing.Size(64, 21);
			this.CB_InitMethod.TabIndex = 14;
			this.CB_InitMethod.SelectedIndexChanged += new System.EventHandler(this.CB_InitMethod_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(10, 67);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 23);
			this.label3.TabIndex = 11;
			this.label3.Text = "Initialization method";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(10, 115);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(104, 15);
			this.label9.TabIndex = 12;
			this.label9.Text = "Replicate Number";
			// 
			// KB_AssumeHWE
			// 
			this.KB_AssumeHWE.Location = new System.Drawing.Point(11, 40);
			this.KB_AssumeHWE.Name = "KB_AssumeHWE";
			this.KB_AssumeHWE.Size = new System.Drawing.Size(184, 24);
			this.KB_AssumeHWE.TabIndex = 20;
			this.KB_AssumeHWE.Text = "checkBox1";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(10, 91);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 16);
			this.label7.TabIndex = 11;
			this.label7.Text = "Population No.";
			// 
			// NB_ReplicateNo
			// 
			this.NB_ReplicateNo.Enabled = false;
			this.NB_ReplicateNo.Location = new System.Drawing.Point(152, 112);
			this.NB_ReplicateNo.Maximum = 0;
			this.NB_ReplicateNo.Minimum = 0;
			this.NB_ReplicateNo.Name = "NB_ReplicateNo";
			this.NB_ReplicateNo.Precision = 0;
			this.NB_ReplicateNo.Size = new System.Drawing.Size(64, 20);
			this.NB_ReplicateNo.TabIndex = 21;
			this.NB_ReplicateNo.Text = "0";
			this.NB_ReplicateNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_ReplicateNo.Value = 0;
			// 
			// TP_Advanced
			// 
			this.TP_Advanced.Controls.Add(this.GB_CoreSet);
			this.TP_Advanced.Controls.Add(this.GB_Option);
			this.TP_Advanced.Location = new System.Drawing.Point(4, 22);
			this.TP_Advanced.Name = "TP_Advanced";
			this.TP_Advanced.Size = new System.Drawing.Size(464, 294);
			this.TP_Advanced.TabIndex = 1;
			this.TP_Advanced.Text = "Advanced";
			// 
			// GB_CoreSet
			// 
			this.GB_CoreSet.Controls.Add(this.label8);
			this.GB_CoreSet.Controls.Add(this.TB_CoreSet);
			this.GB_CoreSet.Location = new System.Drawing.Point(232, 8);
			this.GB_CoreSet.Name = "GB_CoreSet";
			this.GB_CoreSet.Size = new System.Drawing.Size(224, 280);
			this.GB_CoreSet.TabIndex = 29;
			this.GB_CoreSet.TabStop = false;
			this.GB_CoreSet.Text = "CoreSet Customize";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(192, 32);
			this.label8.TabIndex = 28;
			this.label8.Text = "Seperate assays by comma, space or new line";
			// 
			// TB_CoreSet
			// 
			this.TB_CoreSet.Enabled = false;
			this.TB_CoreSet.Location = new System.Drawing.Point(8, 48);
			this.TB_CoreSet.Multiline = true;
			this.TB_CoreSet.Name = "TB_CoreSet";
			this.TB_CoreSet.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TB_CoreSet.Size = new System.Drawing.Size(208, 224);
			this.TB_CoreSet.TabIndex = 29;
			this.TB_CoreSet.Text = "";
			// 
			// GB_Option
			// 
			this.GB_Option.Controls.Add(this.NB_UpdateFrequency);
			this.GB_Option.Controls.Add(this.label6);
			this.GB_Option.Controls.Add(this.label5);
			this.GB_Option.Controls.Add(this.label4);
			this.GB_Option.Controls.Add(this.label10);
			this.GB_Option.Controls.Add(this.NB_ConvergenceBound);
			this.GB_Option.Controls.Add(this.NB_MaxIterationNo);
			this.GB_Option.Controls.Add(this.NB_GroupCutoff);
			this.GB_Option.Location = new System.Drawing.Point(8, 8);
			this.GB_Option.Name = "GB_Option";
			this.GB_Option.Size = new System.Drawing.Size(216, 280);
			this.GB_Option.TabIndex = 28;
			this.GB_Option.TabStop = false;
			this.GB_Option.Text = "More Options";
			// 
			// NB_UpdateFrequency
			// 
			this.NB_UpdateFrequency.Location = new System.Drawing.Point(120, 16);
			this.NB_UpdateFrequency.Maximum = 0;
			this.NB_UpdateFrequency.Minimum = 0;
			this.NB_UpdateFrequency.Name = "NB_UpdateFrequency";
			this.NB_UpdateFrequency.Precision = 0;
			this.NB_UpdateFrequency.Size = new System.Drawing.Size(88, 20);
			this.NB_UpdateFrequency.TabIndex = 28;
			this.NB_UpdateFrequency.Text = "0";
			this.NB_UpdateFrequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_UpdateFrequency.Value = 0;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 67);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 23);
			this.label6.TabIndex = 24;
			this.label6.Text = "Maximal iterations";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 19);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(104, 23);
			this.label5.TabIndex = 23;
			this.label5.Text = "Update frequency";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 43);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(104, 23);
			this.label4.TabIndex = 22;
			this.label4.Text = "Converge bound";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 91);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(104, 23);
			this.label10.TabIndex = 24;
			this.label10.Text = "Group cutoff";
			// 
			// NB_ConvergenceBound
			// 
			this.NB_ConvergenceBound.Location = new System.Drawing.Point(120, 40);
			this.NB_ConvergenceBound.Maximum = 0;
			this.NB_ConvergenceBound.Minimum = 0;
			this.NB_ConvergenceBound.Name = "NB_ConvergenceBound";
			this.NB_ConvergenceBound.Precision = 0;
			this.NB_ConvergenceBound.Size = new System.Drawing.Size(88, 20);
			this.NB_ConvergenceBound.TabIndex = 28;
			this.NB_ConvergenceBound.Text = "0";
			this.NB_ConvergenceBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_ConvergenceBound.Value = 0;
			// 
			// NB_MaxIterationNo
			// 
			this.NB_MaxIterationNo.Location = new System.Drawing.Point(120, 64);
			this.NB_MaxIterationNo.Maximum = 0;
			this.NB_MaxIterationNo.Minimum = 0;
			this.NB_MaxIterationNo.Name = "NB_MaxIterationNo";
			this.NB_MaxIterationNo.Precision = 0;
			this.NB_MaxIterationNo.Size = new System.Drawing.Size(88, 20);
			this.NB_MaxIterationNo.TabIndex = 28;
			this.NB_MaxIterationNo.Text = "0";
			this.NB_MaxIterationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_MaxIterationNo.Value = 0;
			// 
			// NB_GroupCutoff
			// 
			this.NB_GroupCutoff.Location = new System.Drawing.Point(120, 88);
			this.NB_GroupCutoff.Maximum = 0;
			this.NB_GroupCutoff.Minimum = 0;
			this.NB_GroupCutoff.Name = "NB_GroupCutoff";
			this.NB_GroupCutoff.Precision = 0;
			this.NB_GroupCutoff.Size = new System.Drawing.Size(88, 20);
			this.NB_GroupCutoff.TabIndex = 28;
			this.NB_GroupCutoff.Text = "0";
			this.NB_GroupCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_GroupCutoff.Value = 0;
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.Add(this.NB_RGSeed);
			this.GB_Misc.Controls.Add(this.label11);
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
			// StructureEMAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "StructureEMAnalysisDialog";
			this.Text = "Structure Inference";
			this.tabControl.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.GB_StructureEM.ResumeLayout(false);
			this.TP_Advanced.ResumeLayout(false);
			this.GB_CoreSet.ResumeLayout(false);
			this.GB_Option.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);

		}
		#endregion

		private void CB_InitMethod_SelectedIndexChanged(object sender, System.EventArgs e) {
			int index=this.CB_InitMethod.SelectedIndex;
			// Trace: index 1 enables only the core set and disables K and seed; index 2 enables
			// replicates as well as K and seed; any other index, including -1 for no selection,
			// leaves just K and seed editable.
			this.TB_CoreSet.Enabled=(index==1);
			this.NB_ReplicateNo.Enabled=(index==2);
			// Outside index 2 the replicate box is disabled and set back to 1, so it never keeps a
			// count entered under index 2.
			if (index!=2)
				this.NB_ReplicateNo.Value=1;

			this.NB_K.Enabled=!(index==1);
			this.NB_RGSeed.Enabled=!(index==1);
		}
	}
}
