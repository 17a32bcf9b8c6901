/*
 * Provides a base dialog for picking project datasets of one data type, narrowed by folder and by
 * a text filter, plus a result folder name and a view-result flag. On load MyInit fills both
 * folder lists, and selecting the first entry triggers the first dataset list build. Later folder
 * changes and filter edits rebuild the list through SetDatasetListItems. Each rebuild disables
 * submit until a dataset is selected again. The "(no filter)" placeholder is shared by the filter
 * focus handlers and the rebuild, which treats it as an empty filter.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;
using LorriLio;

namespace LorriLio.GUI
{
	/// <summary>
	/// Base dialog for analyses that select datasets of a project.
	/// </summary>
	public class PMAnalysisDialog : AnalysisDialog
	{
		protected GroupBox GB_General;
		protected Label label2;
		protected JListBox datasetListBox;
		protected CheckBox viewResultCheckBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Either "All" or a type name handed to project.Items.GetByType.
		/// </summary>
		protected string dataType;
		private Label label1;
		private JComboBox folderList;
		protected JComboBox CB_Folder;
		private Label label3;
		private TextBox TB_Filter;

		public PMAnalysisDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Null when no result is available, otherwise the result list converted to a PItem array.
		/// </summary>
		public PItem[] ResultItems
		{
			get
			{
				if(!ResultAvailable) return null;
				else return (PItem[])(Result.ToArray(typeof(PItem)));
			}
		}

		protected string[] SelectedStrings
		{
			get { return datasetListBox.GetSelectedStrings(); }
		}
		public override bool ViewResult
		{
			get { return viewResultCheckBox.Checked; }
		}
		public override string ResultFolder
		{
			get
			{
				string folder = CB_Folder.Text.Trim();
				// A blank result folder falls back to today's date as a culture-dependent short
				// date string.
				if(folder == string.Empty) return DateTime.Now.ToShortDateString();
				else return folder;
			}
		}

		public PMAnalysisDialog(Project project, Options options, string analysis, string dataType) : base(project, options, analysis, false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.dataType = dataType;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (components != null) 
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
			this.GB_General = new System.Windows.Forms.GroupBox();
			this.CB_Folder = new JComboBox();
			this.TB_Filter = new System.Windows.Forms.TextBox();
			this.datasetListBox = new JListBox();
			this.folderList = new JComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.viewResultCheckBox = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.TP_First.SuspendLayout();
			this.GB_General.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.ItemSize = new System.Drawing.Size(42, 18);
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_General);
			this.TP_First.Name = "TP_First";
			this.TP_First.Text = "General";
			// 
			// loggerViewer
			// 
			this.loggerViewer.Name = "loggerViewer";
			// 
			// B_Submit
			// 
			this.B_Submit.Enabled = false;
			this.B_Submit.Name = "B_Submit";
			// 
			// B_Pause
			// 
			this.B_Pause.Name = "B_Pause";
			// 
			// B_Log
			// 
			this.B_Log.Name = "B_Log";
			this.B_Log.Text = ">> Hide log";
			// 
			// LL_ToolTip
			// 
			this.LL_ToolTip.Name = "LL_ToolTip";
			// 
			// B_Close
			// 
			this.B_Close.Name = "B_Close";
			// 
			// GB_General
			// 
			this.GB_General.Controls.Add(this.CB_Folder);
			this.GB_General.Controls.Add(this.TB_Filter);
			this.GB_General.Controls.Add(this.datasetListBox);
			this.GB_General.Controls.Add(this.folderList);
			this.GB_General.Controls.Add(this.label1);
			this.GB_General.Controls.Add(this.viewResultCheckBox);
			this.GB_General.Controls.Add(this.label3);
			this.GB_General.Controls.Add(this.label2);
			this.GB_General.Location = new System.Drawing.Point(8, 8);
			this.GB_General.Name = "GB_General";
			this.GB_General.Size = new System.Drawing.Size(216, 280);
			this.GB_General.TabIndex = 2;
			this.GB_General.TabStop = false;
			this.GB_General.Text = "Data and Result";
			// 
			// CB_Folder
			// 
			this.CB_Folder.Location = new System.Drawing.Point(80, 226);
			this.CB_Folder.Name = "CB_Folder";
			this.CB_Folder.SelectedString = null;
			this.CB_Folder.Size = new System.Drawing.Size(128, 21);
			this.CB_Folder.TabIndex = 7;
			// 
			// TB_Filter
			// 
			this.TB_Filter.AcceptsReturn = true;
			this.TB_Filter.Location = new System.Drawing.Point(80, 43);
			this.TB_Filter.Name = "TB_Filter";
			this.TB_Filter.Size = new System.Drawing.Size(128, 20);
			this.TB_Filter.TabIndex = 8;
			this.TB_Filter.Text = "(no filter)";
			this.TB_Filter.TextChanged += new System.EventHandler(this.TB_Filter_TextChanged);
			this.TB_Filter.Leave += new System.EventHandler(this.TB_Filter_Leave);
			this.TB_Filter.Enter += new System.EventHandler(this.TB_Filter_Enter);
			// 
			// datasetListBox
			// 
			this.datasetListBox.HorizontalScrollbar = true;
			this.datasetListBox.Location = new System.Drawing.Point(8, 72);
			this.datasetListBox.Name = "datasetListBox";
			this.datasetListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.datasetListBox.Size = new System.Drawing.Size(200, 147);
			this.datasetListBox.TabIndex = 4;
			this.datasetListBox.SelectedIndexChanged += new System.EventHandler(this.datasetListBox_SelectedIndexChanged);
			// 
			// folderList
			// 
			this.folderList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.folderList.Location = new System.Drawing.Point(80, 16);
			this.folderList.Name = "folderList";
			this.folderList.SelectedString = null;
			this.folderList.Size = new System.Drawing.Size(128, 21);
			this.folderList.TabIndex = 6;
			this.folderList.SelectedIndexChanged += new System.EventHandler(this.folderList_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 23);
			this.label1.TabIndex = 5;
			this.label1.Text = "Data folder";
			// 
			// viewResultCheckBox
			// 
			this.viewResultCheckBox.Checked = true;
			this.viewResultCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.viewResultCheckBox.Location = new System.Drawing.Point(10, 250);
			this.viewResultCheckBox.Name = "viewResultCheckBox";
			this.viewResultCheckBox.Size = new System.Drawing.Size(168, 24);
			this.viewResultCheckBox.TabIndex = 3;
			this.viewResultCheckBox.Text = "View result in PowerMarker";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 46);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 23);
			this.label3.TabIndex = 5;
			this.label3.Text = "Data filter";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 229);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Result folder";
			// 
			// PMAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 553);
			this.Name = "PMAnalysisDialog";
			this.Load += new System.EventHandler(this.PMAnalysisDialog_Load);
			this.TP_First.ResumeLayout(false);
			this.GB_General.ResumeLayout(false);

		}
		#endregion

		public void MyInit()
		{
			// Without a project the folder lists stay empty.
			if(project == null) return;

			folderList.BeginUpdate();
			CB_Folder.BeginUpdate();
			CB_Folder.Items.Clear();
			folderList.Items.Clear();
			folderList.Items.Add("(All)");
			foreach(PFolder f in project.Folders)
			{
				folderList.Items.Add(f.Name);
				CB_Folder.Items.Add(f.Name);
			}
			// Changing the index from -1 to 0 raises SelectedIndexChanged, which fills the dataset
			// list with every item of the data type.
			folderList.SelectedIndex = 0;
			folderList.EndUpdate();
			// Leaving the result folder unselected keeps its text empty, so ResultFolder falls
			// back to the date.
			CB_Folder.SelectedIndex = -1;
			CB_Folder.EndUpdate();
		}
		protected override void AfterFormLoaded()
		{
			// If an "<analysis>.RGSeed" option exists, it gets a seed from the low 32 bits of the
			// clock ticks, made non-negative, and Fetch is called after the value is set.
			OptionItem item = options[analysis + ".RGSeed"];
			if(item == null)
				return;
			item.Value = Math.Abs((int) DateTime.Now.Ticks);
			item.Fetch();
		}

		private void resultTextBox_Validating(object sender, CancelEventArgs e)
		{
			string result = CB_Folder.Text.Trim();
			if(!ZALTERO.IO.FilePath.CheckFileName(result))
			{
				e.Cancel = true;
				MessageBox.Show("Result name can't include \"\\/:*?\"<>|\"", "Invalid name",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void PMAnalysisDialog_Load(object sender, EventArgs e)
		{
			MyInit();
		}

		private void datasetListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Submit is enabled only while at least one dataset is selected.
			if(datasetListBox.Items.Count > 0 && datasetListBox.SelectedIndices.Count > 0)
				B_Submit.Enabled = true;
			else B_Submit.Enabled = false;
		}

		private void SetDatasetListItems()
		{
			string cur = folderList.SelectedItem.ToString();
			string[] all = Functions.ToStringArray(dataType == "All" ? project.Items.All : project.Items.GetByType(dataType));
			// For a folder, the intersection drops shortcuts of other types; all {a,b,c} and
			// folder shortcuts {b,d} give {b}, returned sorted.
			string[] items = folderList.SelectedIndex == 0 ? all : project.Folders[cur].GetShortcuts();
			items = Functions.ToStringArray((new Set(all, SetType.SortedSet) & new Set(items, SetType.SortedSet)).Keys);
			string filter = TB_Filter.Text.Trim();
			if(filter == "(no filter)") filter = "";
			datasetListBox.SetItems(Functions.Filter(items, filter));
			// Rebuilding the list clears the selection, so submit must be disabled again.
			B_Submit.Enabled = false;
		}

		private void folderList_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetDatasetListItems();
		}

		private void TB_Filter_Enter(object sender, EventArgs e)
		{
			// Clearing the placeholder raises TextChanged, and the rebuild then runs with an empty
			// filter, which gives the same list.
			if(TB_Filter.Text.Trim() == "(no filter)") TB_Filter.Text = "";
			else TB_Filter.SelectAll();
		}

		private void TB_Filter_Leave(object sender, EventArgs e)
		{
			// Restores the placeholder when the box is left empty, which the rebuild treats as no
			// filter.
			if(TB_Filter.Text.Trim() == "") TB_Filter.Text = "(no filter)";
		}

		private void TB_Filter_TextChanged(object sender, EventArgs e)
		{
			SetDatasetListItems();
		}
	}
}
