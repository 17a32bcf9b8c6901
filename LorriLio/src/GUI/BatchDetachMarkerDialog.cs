/*
 * Runs a batch job over the selected datasets through a nested project context. The context hands
 * each dataset to the analysis and uses the shared option parameters. Each result is expected to
 * carry the dataset and a table: the dataset is re-saved, and the table is added to the project.
 * Afterwards the result holds only the new project item.
 */
namespace LorriLio.GUI
{
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;

using LorriLio.Util.Data;

public class BatchDetachMarkerDialog : PMAnalysisDialog
{
	private System.Windows.Forms.GroupBox GB_Options;
	private System.Windows.Forms.CheckBox KB_KeepCopy;
	private System.Windows.Forms.TextBox TB_Prefix;
	private System.Windows.Forms.Label label4;
	private System.Windows.Forms.TextBox TB_Suffix;
	private System.Windows.Forms.Label label6;
	private System.ComponentModel.IContainer components = null;

	class BatchDetachMarkerContext : DefaultProjectContext
	{
		public BatchDetachMarkerContext(Project project, Options options, string[] inputList) :
			base(project, options, "DetachMarker", inputList)
		{
		}

		public override Dictionary GetParameters(int index)
		{
			return options.GetDictionary(analysis);
		}


		/// <summary>
		/// The result must hold a PGData at index 0 and a TableData at index 1; either cast throws
		/// otherwise.
		/// </summary>
		public override void ProcessResult(AnalysisResult result, int index)
		{
			PGData data = (PGData )result[0];
			TableData table = (TableData )result[1];
			project.Items.ReSave(data);

			// Add returns the project item wrapping the table, and that item is what the result
			// keeps.
			PItem item = project.Items.Add(table);

			// Clearing first drops the dataset and raw table, so anything reading the result
			// afterwards sees exactly one entry: the added item.
			result.Clear();
			result.Add(item);
		}
	}

	public BatchDetachMarkerDialog() => InitializeComponent();

	public BatchDetachMarkerDialog(Project project, Options options) : base(project, options, "DetachMarker", "Dataset") => InitializeComponent();

	/// <summary>
	/// Only the selected dataset names reach the context here, so each run depends on the stored
	/// options for its parameters.
	/// </summary>
	protected override Job GetJob()
	{
		string[] inputList = SelectedStrings;

		IAnalysis iAnalysis = new BatchDetachMarkerAnalysis();
		
		BatchDetachMarkerContext ctx =
			new BatchDetachMarkerContext(project, options, inputList);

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
		this.KB_KeepCopy = new System.Windows.Forms.CheckBox();
		this.TB_Prefix = new System.Windows.Forms.TextBox();
		this.label4 = new System.Windows.Forms.Label();
		this.TB_Suffix = new System.Windows.Forms.TextBox();
		this.label6 = new System.Windows.Forms.Label();
		this.TP_First.SuspendLayout();
		this.GB_Options.SuspendLayout();
		// 
		// GB_General
		// 
		this.GB_General.Name = "GB_General";
		// 
		// label2
		// 
		this.label2.Name = "label2";
		this.label2.Visible = false;
		// 
		// datasetListBox
		// 
		this.datasetListBox.Name = "datasetListBox";
		this.datasetListBox.Size = new System.Drawing.Size(200, 199);
		// 
		// viewResultCheckBox
		// 
		this.viewResultCheckBox.Checked = false;
		this.viewResultCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
		this.viewResultCheckBox.Name = "viewResultCheckBox";
		this.viewResultCheckBox.Visible = false;
		// 
		// CB_Folder
		// 
		this.CB_Folder.Name = "CB_Folder";
		this.CB_Folder.Size = new System.Drawing.Size(128, 21);
		this.CB_Folder.Visible = false;
		// 
		// tabControl
		// 
		this.tabControl.Name = "tabControl";
		// 
		// TP_First
		// 
		this.TP_First.Controls.Add(this.GB_Options);
		this.TP_First.Name = "TP_First";
		this.TP_First.Controls.SetChildIndex(this.GB_General, 0);
		this.TP_First.Controls.SetChildIndex(this.GB_Options, 0);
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
		// GB_Options
		// 
		this.GB_Options.Controls.Add(this.KB_KeepCopy);
		this.GB_Options.Controls.Add(this.TB_Prefix);
		this.GB_Options.Controls.Add(this.label4);
		this.GB_Options.Controls.Add(this.TB_Suffix);
		this.GB_Options.Controls.Add(this.label6);
		this.GB_Options.Location = new System.Drawing.Point(232, 7);
		this.GB_Options.Name = "GB_Options";
		this.GB_Options.Size = new System.Drawing.Size(224, 280);
		this.GB_Options.TabIndex = 4;
		this.GB_Options.TabStop = false;
		this.GB_Options.Text = "Options";
		// 
		// KB_KeepCopy
		// 
		this.KB_KeepCopy.Location = new System.Drawing.Point(11, 40);
		this.KB_KeepCopy.Name = "KB_KeepCopy";
		this.KB_KeepCopy.Size = new System.Drawing.Size(208, 24);
		this.KB_KeepCopy.TabIndex = 2;
		this.KB_KeepCopy.Text = "checkBox1";
		// 
		// TB_Prefix
		// 
		this.TB_Prefix.Location = new System.Drawing.Point(75, 16);
		this.TB_Prefix.Name = "TB_Prefix";
		this.TB_Prefix.Size = new System.Drawing.Size(48, 20);
		this.TB_Prefix.TabIndex = 1;
		this.TB_Prefix.Text = "textBox1";
		// 
		// label4
		// 
		this.label4.Location = new System.Drawing.Point(8, 19);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(88, 16);
		this.label4.TabIndex = 0;
		this.label4.Text = "Table name:";
		// 
		// TB_Suffix
		// 
		this.TB_Suffix.Location = new System.Drawing.Point(166, 16);
		this.TB_Suffix.Name = "TB_Suffix";
		this.TB_Suffix.Size = new System.Drawing.Size(48, 20);
		this.TB_Suffix.TabIndex = 1;
		this.TB_Suffix.Text = "textBox1";
		// 
		// label6
		// 
		this.label6.Location = new System.Drawing.Point(126, 19);
		this.label6.Name = "label6";
		this.label6.Size = new System.Drawing.Size(48, 16);
		this.label6.TabIndex = 0;
		this.label6.Text = "<data>";
		// 
		// BatchDetachMarkerDialog
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(486, 366);
		this.Name = "BatchDetachMarkerDialog";
		this.Text = "Detach Marker Data";
		this.TP_First.ResumeLayout(false);
		this.GB_Options.ResumeLayout(false);

	}

}
}
