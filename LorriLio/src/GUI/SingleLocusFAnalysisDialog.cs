/*
 * Runs a single-locus F-test job over the selected datasets using a plain project context. A pair
 * of radio buttons picks between testing all numeric traits and testing named traits. The by-name
 * choice is stored in the options when a job is submitted and read back when the form loads. The
 * trait-name box is enabled only while the by-name button is checked.
 */
namespace LorriLio.GUI
{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;

using LorriLio.GUI;
using LorriLio.Util.Data;
using LorriLio.Analysis.Association;

public class SingleLocusFAnalysisDialog : PMAnalysisDialog
{
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.RadioButton RB_ByStates;
	private System.Windows.Forms.RadioButton RB_ByName;
	private System.Windows.Forms.TextBox TB_TraitNames;
	private System.Windows.Forms.GroupBox GB_Misc;
	private System.Windows.Forms.CheckBox KB_OpenInExcel;
	private System.ComponentModel.IContainer components = null;

	public SingleLocusFAnalysisDialog() => InitializeComponent();

	public SingleLocusFAnalysisDialog(Project project, Options options) : base(project, options, "SingleLocusF", "Dataset") => InitializeComponent();

	protected override Job GetJob()
	{
		string[] inputList = SelectedStrings;
		IAnalysis iAnalysis = new SingleLocusFAnalysis();
		// The choice is written to the options before the context is built, so the context, and
		// the next load of this dialog, see the current selection.
		options["SingleLocusF.ByName"].Value = (object)RB_ByName.Checked;

		DefaultProjectContext ctx =
			new DefaultProjectContext(project, options, analysis, inputList);


		return Job.New(iAnalysis, ctx);
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.RB_ByStates = new System.Windows.Forms.RadioButton();
		this.RB_ByName = new System.Windows.Forms.RadioButton();
		this.TB_TraitNames = new System.Windows.Forms.TextBox();
		this.GB_Misc = new System.Windows.Forms.GroupBox();
		this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
		this.TP_First.SuspendLayout();
		this.groupBox1.SuspendLayout();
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
		this.tabControl.Name = "tabControl";
		// 
		// TP_First
		// 
		this.TP_First.Controls.Add(this.GB_Misc);
		this.TP_First.Controls.Add(this.groupBox1);
		this.TP_First.Name = "TP_First";
		this.TP_First.Controls.SetChildIndex(this.groupBox1, 0);
		this.TP_First.Controls.SetChildIndex(this.GB_General, 0);
		this.TP_First.Controls.SetChildIndex(this.GB_Misc, 0);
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
		this.groupBox1.Controls.Add(this.RB_ByStates);
		this.groupBox1.Controls.Add(this.RB_ByName);
		this.groupBox1.Controls.Add(this.TB_TraitNames);
		this.groupBox1.Location = new System.Drawing.Point(232, 8);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.Size = new System.Drawing.Size(224, 100);
		this.groupBox1.TabIndex = 3;
		this.groupBox1.TabStop = false;
		this.groupBox1.Text = "Traits";
		// 
		// RB_ByStates
		// 
		this.RB_ByStates.Checked = true;
		this.RB_ByStates.Location = new System.Drawing.Point(10, 16);
		this.RB_ByStates.Name = "RB_ByStates";
		this.RB_ByStates.Size = new System.Drawing.Size(184, 24);
		this.RB_ByStates.TabIndex = 3;
		this.RB_ByStates.TabStop = true;
		this.RB_ByStates.Text = "Test all numeric traits";
		// 
		// RB_ByName
		// 
		this.RB_ByName.Location = new System.Drawing.Point(10, 40);
		this.RB_ByName.Name = "RB_ByName";
		this.RB_ByName.Size = new System.Drawing.Size(184, 24);
		this.RB_ByName.TabIndex = 2;
		this.RB_ByName.Text = "Test traits with following names:";
		this.RB_ByName.CheckedChanged += new System.EventHandler(this.RB_ByName_CheckedChanged);
		// 
		// TB_TraitNames
		// 
		this.TB_TraitNames.Enabled = false;
		this.TB_TraitNames.Location = new System.Drawing.Point(27, 64);
		this.TB_TraitNames.Name = "TB_TraitNames";
		this.TB_TraitNames.Size = new System.Drawing.Size(176, 20);
		this.TB_TraitNames.TabIndex = 4;
		this.TB_TraitNames.Text = "";
		// 
		// GB_Misc
		// 
		this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
		this.GB_Misc.Location = new System.Drawing.Point(232, 112);
		this.GB_Misc.Name = "GB_Misc";
		this.GB_Misc.Size = new System.Drawing.Size(224, 176);
		this.GB_Misc.TabIndex = 12;
		this.GB_Misc.TabStop = false;
		this.GB_Misc.Text = "Misc";
		// 
		// KB_OpenInExcel
		// 
		this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 16);
		this.KB_OpenInExcel.Name = "KB_OpenInExcel";
		this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
		this.KB_OpenInExcel.TabIndex = 0;
		this.KB_OpenInExcel.Text = "checkBox1";
		// 
		// SingleLocusFAnalysisDialog
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(486, 366);
		this.Name = "SingleLocusFAnalysisDialog";
		this.Text = "Single-Locus F-Test";
		this.Load += new System.EventHandler(this.SingleLocusFAnalysis_Load);
		this.TP_First.ResumeLayout(false);
		this.groupBox1.ResumeLayout(false);
		this.GB_Misc.ResumeLayout(false);

	}


	/// <summary>
	/// Setting Checked to true raises CheckedChanged, which enables the trait-name box. It also
	/// clears RB_ByStates, since both buttons share one group box.
	/// </summary>
	private void SingleLocusFAnalysis_Load(object sender, System.EventArgs e)
	{
		RB_ByName.Checked = options.GetBool("SingleLocusF.ByName");
	}


	/// <summary>
	/// The designer starts the box disabled to match the default "all numeric traits" choice; this
	/// handler keeps the two in step afterwards.
	/// </summary>
	private void RB_ByName_CheckedChanged(object sender, System.EventArgs e)
	{
		TB_TraitNames.Enabled = RB_ByName.Checked;
	}
}
}
