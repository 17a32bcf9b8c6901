/*
 * Collects export choices from two checked lists and a folder chooser. It puts them into one
 * parameter dictionary and passes that, with the selected dataset names, to a BatchExport job.
 * GetJob reads the check states by item position, so the item order set in InitializeComponent
 * must match the indices used in GetJob and BatchExportDialog_Load. The nested context gives that
 * same dictionary for every dataset and discards results.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;

using LorriLio.Util.Data;

namespace LorriLio.GUI {
	/// <summary>
	/// Dialog for exporting the selected datasets in several formats at once.
	/// </summary>
	public class BatchExportDialog : PMAnalysisDialog {
		private Label label3;
		private CheckedListBox KLB_Formats;
		private Label label4;
		private FolderChooserControl folderChooser;
		private Label label5;
		private Label label6;
		private CheckedListBox KLB_TableFormats;
		private GroupBox GB_Export;




		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;




		/// <summary>
		/// Creates a new instance of this class. Should not be used normally -
		/// see BatchExportDialog(Project, Options).
		/// </summary>
		public BatchExportDialog() {
			InitializeComponent();
		}




		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="project">Main project object.</param>
		/// <param name="options">Options for this project.</param>
		public BatchExportDialog(Project project, Options options) : base(project, options, "BatchExport", "All") {
			InitializeComponent();
		}



		/// <summary>
		/// Creates the job given all the options inputed by the user.
		/// </summary>
		protected override Job GetJob() {
			string[] inputList = SelectedStrings;
			IAnalysis analysis = new BatchExport();
			Dictionary dictionary = options.GetDictionary( this.analysis );
			// Indices 0 to 4 follow the item order added to KLB_Formats: Raw, Table, Pritchard,
			// Nexus, Arlequin. For example, checking only "Nexus data" gives ExportNexus true and
			// the other four false.
			dictionary.Add("ExportRaw", KLB_Formats.GetItemChecked(0));
			dictionary.Add("ExportTable", KLB_Formats.GetItemChecked(1));
			dictionary.Add("ExportPritchard", KLB_Formats.GetItemChecked(2));
			dictionary.Add("ExportNexus", KLB_Formats.GetItemChecked(3));
			dictionary.Add("ExportArlequin", KLB_Formats.GetItemChecked(4));

			// Index 0 is the header-row item and 1 the key-column item; these two flags are added
			// even when table export itself is unchecked.
			dictionary.Add("ExportHeader", KLB_TableFormats.GetItemChecked(0));
			dictionary.Add("ExportKey", KLB_TableFormats.GetItemChecked(1));

			// The chooser's folder value is stored exactly as returned, with no check here.
			dictionary.Add("SavePath", folderChooser.Folder);

			IAnalysisContext context = new BatchExportContext(project, options, inputList,
				dictionary);
			return Job.New(analysis, context);
		}




		private class BatchExportContext : DefaultProjectContext {
			private Dictionary dic;
			
			public BatchExportContext(Project project, Options options, string[] inputList, Dictionary dic) :
				base(project, options, "BatchExport", inputList) {
				this.dic = dic;
			}



			/// <summary>
			/// Ignores index and returns the one shared dictionary, so every selected dataset is
			/// exported with identical settings.
			/// </summary>
			public override Dictionary GetParameters(int index) {
				return dic;
			}




			/// <summary>
			/// Receives the result of the analysis. Nothing is done with it.
			/// </summary>
			/// <param name="result">The AnalysisResult generated.</param>
			/// <param name="index">Analysis sequential number.</param>
			public override void ProcessResult(AnalysisResult result, int index) {}




		}




		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Managed components are released only on an explicit dispose, not from a finalizer
			// call.
			if( disposing ) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}




		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_Export = new System.Windows.Forms.GroupBox();
			this.KLB_TableFormats = new System.Windows.Forms.CheckedListBox();
			this.KLB_Formats = new System.Windows.Forms.CheckedListBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.folderChooser = new ZALTERO.GUI.FolderChooserControl();
			this.label4 = new System.Windows.Forms.Label();
			this.TP_First.SuspendLayout();
			this.GB_Export.SuspendLayout();
			// 
			// GB_General
			// 
			this.GB_General.Location = new System.Drawing.Point(10, 9);
			this.GB_General.Name = "GB_General";
			this.GB_General.Size = new System.Drawing.Size(259, 259);
			this.GB_General.Text = "Data";
			this.GB_General.Controls.SetChildIndex(this.label2, 0);
			this.GB_General.Controls.SetChildIndex(this.viewResultCheckBox, 0);
			this.GB_General.Controls.SetChildIndex(this.datasetListBox, 0);
			this.GB_General.Controls.SetChildIndex(this.CB_Folder, 0);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(77, 102);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(115, 26);
			// 
			// datasetListBox
			// 
			this.datasetListBox.ItemHeight = 16;
			this.datasetListBox.Location = new System.Drawing.Point(10, 83);
			this.datasetListBox.Name = "datasetListBox";
			this.datasetListBox.Size = new System.Drawing.Size(240, 148);
			// 
			// viewResultCheckBox
			// 
			this.viewResultCheckBox.Location = new System.Drawing.Point(29, 138);
			this.viewResultCheckBox.Name = "viewResultCheckBox";
			this.viewResultCheckBox.Size = new System.Drawing.Size(201, 28);
			// 
			// CB_Folder
			// 
			this.CB_Folder.Location = new System.Drawing.Point(96, 261);
			this.CB_Folder.Name = "CB_Folder";
			this.CB_Folder.Size = new System.Drawing.Size(154, 24);
			// 
			// tabControl
			// 
			this.tabControl.Location = new System.Drawing.Point(10, 9);
			this.tabControl.Name = "tabControl";
			this.tabControl.Size = new System.Drawing.Size(566, 369);
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.folderChooser);
			this.TP_First.Controls.Add(this.label4);
			this.TP_First.Controls.Add(this.GB_Export);
			this.TP_First.Controls.Add(this.label3);
			this.TP_First.Name = "TP_First";
			this.TP_First.Size = new System.Drawing.Size(558, 343);
			this.TP_First.Controls.SetChildIndex(this.label3, 0);
			this.TP_First.Controls.SetChildIndex(this.GB_Export, 0);
			this.TP_First.Controls.SetChildIndex(this.label4, 0);
			this.TP_First.Controls.SetChildIndex(this.folderChooser, 0);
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
			// GB_Export
			// 
			this.GB_Export.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.KLB_TableFormats,
																				   this.KLB_Formats,
																				   this.label5,
																				   this.label6});
			this.GB_Export.Location = new System.Drawing.Point(280, 9);
			this.GB_Export.Name = "GB_Export";
			this.GB_Export.Size = new System.Drawing.Size(268, 259);
			this.GB_Export.TabIndex = 3;
			this.GB_Export.TabStop = false;
			this.GB_Export.Text = "Options";
			// 
			// KLB_TableFormats
			// 
			this.KLB_TableFormats.CheckOnClick = true;
			this.KLB_TableFormats.Items.AddRange(new object[] {
																  "Export header row",
																  "Export key column"});
			this.KLB_TableFormats.Location = new System.Drawing.Point(10, 168);
			this.KLB_TableFormats.Name = "KLB_TableFormats";
			this.KLB_TableFormats.Size = new System.Drawing.Size(249, 72);
			this.KLB_TableFormats.TabIndex = 2;
			// 
			// KLB_Formats
			// 
			this.KLB_Formats.CheckOnClick = true;
			this.KLB_Formats.Items.AddRange(new object[] {
															 "Raw data",
															 "Table data",
															 "Data for Pritchard analysis",
															 "Nexus data",
															 "Arlequin data"});
			this.KLB_Formats.Location = new System.Drawing.Point(10, 43);
			this.KLB_Formats.Name = "KLB_Formats";
			this.KLB_Formats.Size = new System.Drawing.Size(249, 89);
			this.KLB_Formats.TabIndex = 0;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(10, 148);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(230, 26);
			this.label5.TabIndex = 1;
			this.label5.Text = "Table exporting formats:";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(10, 21);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(230, 26);
			this.label6.TabIndex = 1;
			this.label6.Text = "Save Dataset as";
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.DarkBlue;
			this.label3.Location = new System.Drawing.Point(19, 314);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(442, 26);
			this.label3.TabIndex = 1;
			this.label3.Text = "If path was not defined, files will be saved to c:\\temp";
			// 
			// folderChooser
			// 
			this.folderChooser.Location = new System.Drawing.Point(115, 277);
			this.folderChooser.Name = "folderChooser";
			this.folderChooser.Size = new System.Drawing.Size(432, 37);
			this.folderChooser.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(19, 286);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 27);
			this.label4.TabIndex = 4;
			this.label4.Text = "Save in path";
			// 
			// BatchExportDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(583, 422);
			this.Name = "BatchExportDialog";
			this.Text = "Batch Export";
			this.Load += new System.EventHandler(this.BatchExportDialog_Load);
			this.TP_First.ResumeLayout(false);
			this.GB_Export.ResumeLayout(false);
		}
		#endregion














		private void BatchExportDialog_Load(object sender, System.EventArgs e)
		{
			// Default state on load: of the formats only Table data is checked, plus both table
			// options. Submitting unchanged therefore sets ExportTable, ExportHeader and ExportKey
			// true and the rest false.
			KLB_Formats.SetItemChecked(1, true);
			KLB_TableFormats.SetItemChecked(0, true);
			KLB_TableFormats.SetItemChecked(1, true);
		}
	}
}
