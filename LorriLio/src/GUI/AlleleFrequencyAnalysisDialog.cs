/*
 * Builds the Allele Frequency Estimation dialog on top of PMAnalysisDialog, which supplies the
 * dataset list, folder box, submit and log controls. This class adds a bootstrap options group and
 * a misc group on the first tab. GetJob pairs the selected dataset keys with a new
 * AlleleFrequencyAnalysis to form a Job. The bootstrap check box switches the count, interval and
 * seed boxes on and off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.GUI;
using ZALTERO.Projects;
using LorriLio.Analysis.Summary;


namespace LorriLio.GUI
{
	/// <summary>
	/// Summary description for AlleleFrequencyAnalysisDialog.
	/// </summary>
	public class AlleleFrequencyAnalysisDialog : PMAnalysisDialog
	{
		private System.Windows.Forms.GroupBox GB_Bootstrap;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// Drives the Enabled state of the three numeric boxes through KB_Bootstrap_CheckedChanged.
		/// </summary>
		private System.Windows.Forms.CheckBox KB_Bootstrap;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private JNumericBox NB_BootstrapNo;
		private JNumericBox NB_Range;
		private JNumericBox NB_RGSeed;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initializes a new instance of the AlleleFrequencyAnalysisDialog class.
		/// </summary>
		public AlleleFrequencyAnalysisDialog()
		{
			// Builds only the controls; no project or options reach the base dialog on this path.
			InitializeComponent();
		}

		/// <summary>
		/// The project and options go to the base dialog along with the two string arguments.
		/// </summary>
		public AlleleFrequencyAnalysisDialog(Project project, Options options) : base(project, options, "AlleleFrequency", "Dataset")
		{
			InitializeComponent();
		}

		/// <summary>
		/// The new analysis and a context built from the selected dataset keys together form one
		/// job per submit.
		/// </summary>
		protected override Job GetJob()
		{
			// 1. Set variable
			string[] datasetKeys  = this.SelectedStrings;
		
			// 2. 실행 job 생성
			IAnalysis analysis = new AlleleFrequencyAnalysis();

			// base.analysis is the base dialog's field, not the local analysis created above; the
			// context receives the former and the job the latter.
			DefaultProjectContext dpc = new DefaultProjectContext(project, options, base.analysis, datasetKeys);
			Job job = Job.New(analysis, dpc);
			return job;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when disposing is true.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base dialog is disposed whether or not disposing is true.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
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
			this.NB_Range.TabIndex = 5;
			this.NB_Range.Text = "0";
			this.NB_Range.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_Range.Value = 0;
			// 
			// NB_BootstrapNo
			// 
			this.NB_BootstrapNo.Enabled = false;
			this.NB_BootstrapNo.Location = new System.Drawing.Point(152, 45);
			this.NB_BootstrapNo.Maximum = 0;
			this.NB_BootstrapNo.Minimum = 0;
			this.NB_BootstrapNo.Name = "NB_BootstrapNo";
			this.NB_BootstrapNo.Precision = 0;
			this.NB_BootstrapNo.Size = new System.Drawing.Size(64, 20);
			this.NB_BootstrapNo.TabIndex = 4;
			this.NB_BootstrapNo.Text = "0";
			this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
			this.KB_Bootstrap.Size = new System.Drawing.Size(208, 24);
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
			this.NB_RGSeed.TabIndex = 10;
			this.NB_RGSeed.Text = "0";
			this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
			// AlleleFrequencyAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "AlleleFrequencyAnalysisDialog";
			this.Text = "Allele Frequency Estimation";
			this.TP_First.ResumeLayout(false);
			this.GB_Bootstrap.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);

		}
		#endregion

		private void KB_Bootstrap_CheckedChanged(object sender, System.EventArgs e)
		{
			// The bootstrap count, interval and seed boxes can be edited only while bootstrap is
			// checked. They start disabled in the designer to match the unchecked box, and this
			// handler keeps them in step after that.
			NB_BootstrapNo.Enabled = KB_Bootstrap.Checked;
			// The value is read at the moment of the event, so all three boxes always end up with
			// the same state.
			NB_Range.Enabled = KB_Bootstrap.Checked;
			// The seed is tied to bootstrap here, unlike the differentiation dialog where it is
			// always editable.
			NB_RGSeed.Enabled = KB_Bootstrap.Checked;
		}
	}
}
