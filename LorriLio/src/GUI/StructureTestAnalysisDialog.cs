/*
 * Lets the user pick datasets and options for a population differentiation test and turns that
 * choice into a runnable job. GetJob wraps a new StructureTestAnalysis and the selected dataset
 * keys in a project context. The designer code adds Options and Misc groups to the base dialog's
 * first tab, plus an Advanced tab holding exact-test and Mantel-test option controls. The Load
 * handler then presets the Mantel control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using LorriLio.Analysis.Structure;

namespace LorriLio.GUI
{
	/// <summary>
	/// Summary description for StructureTestAnalysisDialog.
	/// </summary>
	public class StructureTestAnalysisDialog : PMAnalysisDialog
	{
		private System.Windows.Forms.GroupBox GB_Option;
		private System.Windows.Forms.TabPage TP_Advanced;
		private MantelTestOptionControl mantelTestOptionControl;
		private System.Windows.Forms.CheckBox KB_TestEachLocus;
		private System.Windows.Forms.CheckBox KB_TestOverall;
		private ExactTestOptionControl exactTestOptionControl;
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private JNumericBox NB_RGSeed;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initializes a new instance of the StructureTestAnalysisDialog class.
		/// </summary>
		public StructureTestAnalysisDialog()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Hands the fixed strings "StructureTest" and "Dataset" to the base dialog before the
		/// extra controls are built on top of its layout.
		/// </summary>
		public StructureTestAnalysisDialog(Project project, Options options) : base(project, options, "StructureTest", "Dataset")
		{
			InitializeComponent();
		}

		protected override Job GetJob()
		{
			// 1. Set variable
			string[] datasetKeys  = this.SelectedStrings;
		
			// 2. 실행 job 생성
			IAnalysis analysis = new StructureTestAnalysis();

			// The context gets the base class's analysis field, while the job runs the new
			// instance made above.
			DefaultProjectContext dpc = new DefaultProjectContext(project, options, base.analysis, datasetKeys);
			Job job = Job.New(analysis, dpc);
			return job;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only when disposing is true; the base is disposed in both
			// cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_Option = new System.Windows.Forms.GroupBox();
			this.KB_TestEachLocus = new System.Windows.Forms.CheckBox();
			this.KB_TestOverall = new System.Windows.Forms.CheckBox();
			this.TP_Advanced = new System.Windows.Forms.TabPage();
			this.mantelTestOptionControl = new MantelTestOptionControl();
			this.exactTestOptionControl = new ExactTestOptionControl();
			this.GB_Misc = new System.Windows.Forms.GroupBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.label6 = new System.Windows.Forms.Label();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.tabControl.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.GB_Option.SuspendLayout();
			this.TP_Advanced.SuspendLayout();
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
			this.TP_First.Controls.Add(this.GB_Option);
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.GB_Option, 0);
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
			// GB_Option
			// 
			this.GB_Option.Controls.Add(this.KB_TestEachLocus);
			this.GB_Option.Controls.Add(this.KB_TestOverall);
			this.GB_Option.Location = new System.Drawing.Point(232, 8);
			this.GB_Option.Name = "GB_Option";
			this.GB_Option.Size = new System.Drawing.Size(224, 72);
			this.GB_Option.TabIndex = 3;
			this.GB_Option.TabStop = false;
			this.GB_Option.Text = "Options";
			// 
			// KB_TestEachLocus
			// 
			this.KB_TestEachLocus.Location = new System.Drawing.Point(10, 16);
			this.KB_TestEachLocus.Name = "KB_TestEachLocus";
			this.KB_TestEachLocus.Size = new System.Drawing.Size(208, 24);
			this.KB_TestEachLocus.TabIndex = 0;
			this.KB_TestEachLocus.Text = "checkBox1";
			// 
			// KB_TestOverall
			// 
			this.KB_TestOverall.Location = new System.Drawing.Point(10, 40);
			this.KB_TestOverall.Name = "KB_TestOverall";
			this.KB_TestOverall.Size = new System.Drawing.Size(208, 24);
			this.KB_TestOverall.TabIndex = 0;
			this.KB_TestOverall.Text = "checkBox1";
			// 
			// TP_Advanced
			// 
			this.TP_Advanced.Controls.Add(this.mantelTestOptionControl);
			this.TP_Advanced.Controls.Add(this.exactTestOptionControl);
			this.TP_Advanced.Location = new System.Drawing.Point(4, 22);
			this.TP_Advanced.Name = "TP_Advanced";
			this.TP_Advanced.Size = new System.Drawing.Size(464, 294);
			this.TP_Advanced.TabIndex = 1;
			this.TP_Advanced.Text = "Advanced";
			// 
			// mantelTestOptionControl
			// 
			this.mantelTestOptionControl.Location = new System.Drawing.Point(240, 8);
			this.mantelTestOptionControl.Name = "mantelTestOptionControl";
			this.mantelTestOptionControl.Size = new System.Drawing.Size(216, 280);
			this.mantelTestOptionControl.TabIndex = 1;
			// 
			// exactTestOptionControl
			// 
			this.exactTestOptionControl.Location = new System.Drawing.Point(8, 8);
			this.exactTestOptionControl.Name = "exactTestOptionControl";
			this.exactTestOptionControl.Size = new System.Drawing.Size(224, 280);
			this.exactTestOptionControl.TabIndex = 2;
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.Add(this.NB_RGSeed);
			this.GB_Misc.Controls.Add(this.label6);
			this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
			this.GB_Misc.Location = new System.Drawing.Point(232, 80);
			this.GB_Misc.Name = "GB_Misc";
			this.GB_Misc.Size = new System.Drawing.Size(224, 208);
			this.GB_Misc.TabIndex = 13;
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
			this.NB_RGSeed.TabIndex = 12;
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
			// StructureTestAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "StructureTestAnalysisDialog";
			this.Text = "Population Differentiation Test";
			this.Load += new System.EventHandler(this.StructureTestAnalysisDialog_Load);
			this.tabControl.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.GB_Option.ResumeLayout(false);
			this.TP_Advanced.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);
		}
		#endregion

		private void StructureTestAnalysisDialog_Load(object sender, System.EventArgs e)
		{
			// Load fires after InitializeComponent, so the Mantel control exists here and starts
			// as right-sided each time the dialog loads.
			mantelTestOptionControl.SetPValueType("RightSided");
		}
	}
}
