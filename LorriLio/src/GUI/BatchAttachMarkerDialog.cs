/*
 * Builds a batch job that pairs each selected dataset with a table whose name is formed from the
 * Prefix text, the dataset's name and the Suffix text. GetJob passes the selected names and the
 * two text values to a nested project context. During the run, the context supplies each input
 * pair and the shared option parameters. After each result it re-saves the dataset and puts the
 * project's stored item back into the result.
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

using LorriLio.Util.Data;

public class BatchAttachMarkerDialog : PMAnalysisDialog
{
	private System.Windows.Forms.GroupBox GB_Options;
	private System.Windows.Forms.Label label4;
	private System.Windows.Forms.TextBox TB_Prefix;
	private System.Windows.Forms.TextBox TB_Suffix;
	private System.Windows.Forms.Label label6;
	private System.Windows.Forms.CheckBox KB_Append;
	private System.ComponentModel.IContainer components = null;

	class BatchAttachMarkerContext : DefaultProjectContext
	{
		private string prefix;
		private string suffix;


		/// <summary>
		/// Looks up the dataset by its selected name and builds the table name from it; with prefix
		/// "M_", dataset "P1" and empty suffix, it looks for "M_P1". If no such item exists, or the
		/// item is not TableData, the pair's second element is null.
		/// </summary>
		public override object GetInput(int index)
		{
			PGData data = (PGData )project[inputList[index]];
			string tablename = prefix + data.Name + suffix;
			if(project.Items.Contains(tablename, true))
			{
				Data table = project[tablename];
				if(table is TableData)
					return new Pair(data, (TableData )table);
			}
			return new Pair(data, null);
		}

		public BatchAttachMarkerContext(Project project, Options options, string[] inputList,
			string prefix, string suffix) : base(project, options, "AttachMarker", inputList)
		{
			this.prefix = prefix;
			this.suffix = suffix;
		}

		/// <summary>
		/// Every index gets the same dictionary, taken from the options under this analysis's name.
		/// </summary>
		public override Dictionary GetParameters(int index)
		{
			return options.GetDictionary(analysis);
		}


		/// <summary>
		/// Expects the dataset at result[0]; the cast throws if it is something else.
		/// </summary>
		public override void ProcessResult(AnalysisResult result, int index)
		{
			PGData data = (PGData )result[0];

			project.Items.ReSave(data);

			// Re-reading by name after ReSave leaves result[0] holding the item the project
			// returns for that name.
			result[0] = project.Items[data.Name];
		}

	}

	public BatchAttachMarkerDialog() => InitializeComponent();

	public BatchAttachMarkerDialog(Project project, Options options) : base(project, options, "AttachMarker", "Dataset")
	{
		this.project = project;
		InitializeComponent();
	}

	protected override Job GetJob()
	{
		string[] inputList = SelectedStrings;

		IAnalysis iAnalysis = new BatchAttachMarkerAnalysis();
		
		// The prefix and suffix strings are captured when the job is built, so later edits to the
		// text boxes do not change a submitted job.
		BatchAttachMarkerContext ctx =
			new BatchAttachMarkerContext(project, options, inputList, TB_Prefix.Text, TB_Suffix.Text);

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
		this.GB_Options = new System.Windows.Forms.GroupBox();
		this.KB_Append = new System.Windows.Forms.CheckBox();
		this.TB_Prefix = new System.Windows.Forms.TextBox();
		this.label4 = new System.Windows.Forms.Label();
		this.TB_Suffix = new System.Windows.Forms.TextBox();
		this.label6 = new System.Windows.Forms.Label();
		this.TP_First.SuspendLayout();
		this.GB_Options.SuspendLayout();
		// 
		// GB_General
		// 
		this.GB_General.Location = new System.Drawing.Point(10, 9);
		this.GB_General.Name = "GB_General";
		this.GB_General.Size = new System.Drawing.Size(259, 323);
		// 
		// label2
		// 
		this.label2.Location = new System.Drawing.Point(10, 264);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(115, 27);
		this.label2.Visible = false;
		// 
		// datasetListBox
		// 
		this.datasetListBox.ItemHeight = 16;
		this.datasetListBox.Location = new System.Drawing.Point(10, 83);
		this.datasetListBox.Name = "datasetListBox";
		this.datasetListBox.Size = new System.Drawing.Size(240, 212);
		// 
		// viewResultCheckBox
		// 
		this.viewResultCheckBox.Checked = false;
		this.viewResultCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
		this.viewResultCheckBox.Location = new System.Drawing.Point(12, 293);
		this.viewResultCheckBox.Name = "viewResultCheckBox";
		this.viewResultCheckBox.Size = new System.Drawing.Size(202, 28);
		this.viewResultCheckBox.Visible = false;
		// 
		// CB_Folder
		// 
		this.CB_Folder.Location = new System.Drawing.Point(96, 261);
		this.CB_Folder.Name = "CB_Folder";
		this.CB_Folder.Size = new System.Drawing.Size(154, 24);
		this.CB_Folder.Visible = false;
		// 
		// tabControl
		// 
		this.tabControl.Location = new System.Drawing.Point(10, 9);
		this.tabControl.Name = "tabControl";
		this.tabControl.Size = new System.Drawing.Size(566, 369);
		// 
		// TP_First
		// 
		this.TP_First.Controls.Add(this.GB_Options);
		this.TP_First.Name = "TP_First";
		this.TP_First.Size = new System.Drawing.Size(558, 343);
		this.TP_First.Controls.SetChildIndex(this.GB_Options, 0);
		this.TP_First.Controls.SetChildIndex(this.GB_General, 0);
		// 
		// loggerViewer
		// 
		this.loggerViewer.Location = new System.Drawing.Point(10, 425);
		this.loggerViewer.Name = "loggerViewer";
		this.loggerViewer.Size = new System.Drawing.Size(566, 175);
		// 
		// B_Submit
		// 
		this.B_Submit.Location = new System.Drawing.Point(36, 388);
		this.B_Submit.Name = "B_Submit";
		this.B_Submit.Size = new System.Drawing.Size(90, 26);
		// 
		// B_Pause
		// 
		this.B_Pause.Location = new System.Drawing.Point(180, 388);
		this.B_Pause.Name = "B_Pause";
		this.B_Pause.Size = new System.Drawing.Size(90, 26);
		// 
		// B_Log
		// 
		this.B_Log.Location = new System.Drawing.Point(324, 388);
		this.B_Log.Name = "B_Log";
		this.B_Log.Size = new System.Drawing.Size(90, 26);
		this.B_Log.Text = ">> Show log";
		// 
		// LL_ToolTip
		// 
		this.LL_ToolTip.Location = new System.Drawing.Point(470, 9);
		this.LL_ToolTip.Name = "LL_ToolTip";
		this.LL_ToolTip.Size = new System.Drawing.Size(96, 19);
		// 
		// B_Close
		// 
		this.B_Close.Location = new System.Drawing.Point(468, 388);
		this.B_Close.Name = "B_Close";
		this.B_Close.Size = new System.Drawing.Size(90, 26);
		// 
		// GB_Options
		// 
		this.GB_Options.Controls.Add(this.KB_Append);
		this.GB_Options.Controls.Add(this.TB_Prefix);
		this.GB_Options.Controls.Add(this.label4);
		this.GB_Options.Controls.Add(this.TB_Suffix);
		this.GB_Options.Controls.Add(this.label6);
		this.GB_Options.Location = new System.Drawing.Point(278, 9);
		this.GB_Options.Name = "GB_Options";
		this.GB_Options.Size = new System.Drawing.Size(269, 323);
		this.GB_Options.TabIndex = 3;
		this.GB_Options.TabStop = false;
		this.GB_Options.Text = "Options";
		// 
		// KB_Append
		// 
		this.KB_Append.Location = new System.Drawing.Point(13, 46);
		this.KB_Append.Name = "KB_Append";
		this.KB_Append.Size = new System.Drawing.Size(250, 28);
		this.KB_Append.TabIndex = 2;
		this.KB_Append.Text = "checkBox1";
		// 
		// TB_Prefix
		// 
		this.TB_Prefix.Location = new System.Drawing.Point(90, 18);
		this.TB_Prefix.Name = "TB_Prefix";
		this.TB_Prefix.Size = new System.Drawing.Size(58, 22);
		this.TB_Prefix.TabIndex = 1;
		this.TB_Prefix.Text = "textBox1";
		// 
		// label4
		// 
		this.label4.Location = new System.Drawing.Point(10, 22);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(105, 18);
		this.label4.TabIndex = 0;
		this.label4.Text = "Table name:";
		// 
		// TB_Suffix
		// 
		this.TB_Suffix.Location = new System.Drawing.Point(199, 18);
		this.TB_Suffix.Name = "TB_Suffix";
		this.TB_Suffix.Size = new System.Drawing.Size(58, 22);
		this.TB_Suffix.TabIndex = 1;
		this.TB_Suffix.Text = "textBox1";
		// 
		// label6
		// 
		this.label6.Location = new System.Drawing.Point(151, 22);
		this.label6.Name = "label6";
		this.label6.Size = new System.Drawing.Size(58, 18);
		this.label6.TabIndex = 0;
		this.label6.Text = "<data>";
		// 
		// BatchAttachMarkerDialog
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(583, 422);
		this.Name = "BatchAttachMarkerDialog";
		this.Text = "Attach Marker Data";
		this.TP_First.ResumeLayout(false);
		this.GB_Options.ResumeLayout(false);

	}

}
}
