/*
 * A dialog for choosing one data set from a project, optionally narrowed by folder and a name
 * filter, along with a result folder name and a view-results flag. On Load, MyInit fills both
 * folder lists and selects "(All)", which triggers SetDatasetListItems to build the data set list.
 * Picking an entry looks the data up in the project and calls AfterDataLoaded, whose base version
 * enables Submit only when data is set. SetData(project, data) instead locks the dialog to one
 * entry, and MyInit then leaves the lists alone.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.IO;
using ZALTERO.Projects;
using ZALTERO.GUI;


namespace ZALTERO.GUI
{
	public class StandardAnalysisDialog : AnalysisDialog
	{
		#region Parameters
		
		/// <summary>
		/// Type names used to choose which project items are offered; if the array contains "All",
		/// every project item is offered instead.
		/// </summary>
		protected string[] dataTypes;

		#endregion

		#region Controls

		protected System.Windows.Forms.GroupBox GB_General;
		protected System.Windows.Forms.Label label2;
		protected JListBox datasetListBox;
		private System.Windows.Forms.Label label1;
		private JComboBox folderList;
		protected JComboBox CB_Folder;
		private System.Windows.Forms.Label label3;
		protected System.Windows.Forms.CheckBox KB_ViewResult;
		private System.Windows.Forms.TextBox TB_DataFilter;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox TB_Project;
		
		/// <summary>
		/// Locks the dialog to one data set; a null data set leaves everything unchanged, including
		/// the project.
		/// </summary>
		public void SetData(ZALTERO.Projects.Project project, ZALTERO.Collections.Data data)
		{
			if(data == null) return;

			this.project = project;
			this.TB_Project.Text = project.Name;

			// Disabling the folder list and filter stops the user from triggering
			// SetDatasetListItems, which would replace the single locked entry.
			this.folderList.Enabled = false;
			this.TB_DataFilter.Enabled = false;

			this.data = data;

			// Adding the name does not select it, so the selection handler never sets data;
			// AfterDataLoaded is called directly below instead.
			datasetListBox.Items.Clear();
			datasetListBox.Items.Add(data.Name);
			datasetListBox.Enabled = false;

			AfterDataLoaded();
		}

		public string[] DataTypes
		{
			get{ return dataTypes; }
		}

		/// <summary>
		/// Holds the chosen data set, set either by SetData or by a list selection; MyInit reads it
		/// to tell whether the dialog is locked.
		/// </summary>
		protected ZALTERO.Collections.Data data = null;

		#endregion

		private System.ComponentModel.IContainer components = null;

		public StandardAnalysisDialog()
		{
			//
			// Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Names not in the list leave the selection as it was.
		/// </summary>
		public void SetData(string dataName)
		{
			// The comparison is exact and case-sensitive, and the first match wins.
			foreach(string item in datasetListBox.Items)
			{
				if(dataName == item)
				{
					datasetListBox.SelectedItem = dataName;
					break;
				}
			}
		}

		protected string SelectedString
		{
			get
			{
				// Null when nothing is selected.
				if(datasetListBox.SelectedItem == null) return null;
				else return datasetListBox.SelectedItem.ToString();
			}
		}

		#region Properties
		/// <summary>
		/// The check box starts checked in InitializeComponent.
		/// </summary>
		public override bool ViewResult
		{
			get{ return KB_ViewResult.Checked; }
		}

		public override string ResultFolder
		{
			get
			{
				string name = CB_Folder.Text.Trim();
				// An empty or blank entry falls back to today's date in the current culture's
				// short format.
				if(name == string.Empty) return DateTime.Now.ToShortDateString();
				else return name;
			}
		}
		#endregion

		/// <summary>
		/// Only the project name is shown here; the folder and data lists are filled later, by
		/// MyInit on the Load event.
		/// </summary>
		public StandardAnalysisDialog(ZALTERO.Projects.Project project, Options options, string analysis, string[] dataTypes)
			: base(project, options, analysis, false)
		{
			//
			// Windows Form Designer support
			//
			InitializeComponent();

			this.dataTypes = dataTypes;
			this.TB_Project.Text = project.Name;
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the General tab's own controls and wires the filter, data set list and folder
		/// list events; the inherited tab, log and button controls are only named or relabelled
		/// here.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_General = new System.Windows.Forms.GroupBox();
			this.CB_Folder = new JComboBox();
			this.TB_DataFilter = new System.Windows.Forms.TextBox();
			this.datasetListBox = new JListBox();
			this.folderList = new JComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.KB_ViewResult = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.TB_Project = new System.Windows.Forms.TextBox();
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
			this.GB_General.Controls.Add(this.TB_Project);
			this.GB_General.Controls.Add(this.CB_Folder);
			this.GB_General.Controls.Add(this.TB_DataFilter);
			this.GB_General.Controls.Add(this.datasetListBox);
			this.GB_General.Controls.Add(this.folderList);
			this.GB_General.Controls.Add(this.label1);
			this.GB_General.Controls.Add(this.KB_ViewResult);
			this.GB_General.Controls.Add(this.label3);
			this.GB_General.Controls.Add(this.label2);
			this.GB_General.Controls.Add(this.label4);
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
			// TB_DataFilter
			// 
			this.TB_DataFilter.AcceptsReturn = true;
			this.TB_DataFilter.Location = new System.Drawing.Point(80, 80);
			this.TB_DataFilter.Name = "TB_DataFilter";
			this.TB_DataFilter.Size = new System.Drawing.Size(128, 20);
			this.TB_DataFilter.TabIndex = 8;
			this.TB_DataFilter.Text = "(no filter)";
			this.TB_DataFilter.TextChanged += new System.EventHandler(this.TB_Filter_TextChanged);
			this.TB_DataFilter.Leave += new System.EventHandler(this.TB_Filter_Leave);
			this.TB_DataFilter.Enter += new System.EventHandler(this.TB_Filter_Enter);
			// 
			// datasetListBox
			// 
			this.datasetListBox.HorizontalScrollbar = true;
			this.datasetListBox.Location = new System.Drawing.Point(8, 111);
			this.datasetListBox.Name = "datasetListBox";
			this.datasetListBox.Size = new System.Drawing.Size(200, 108);
			this.datasetListBox.TabIndex = 4;
			this.datasetListBox.SelectedIndexChanged += new System.EventHandler(this.datasetListBox_SelectedIndexChanged);
			// 
			// folderList
			// 
			this.folderList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.folderList.Location = new System.Drawing.Point(80, 48);
			this.folderList.Name = "folderList";
			this.folderList.SelectedString = null;
			this.folderList.Size = new System.Drawing.Size(128, 21);
			this.folderList.TabIndex = 6;
			this.folderList.SelectedIndexChanged += new System.EventHandler(this.folderList_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 53);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 23);
			this.label1.TabIndex = 5;
			this.label1.Text = "Data folder";
			// 
			// KB_ViewResult
			// 
			this.KB_ViewResult.Checked = true;
			this.KB_ViewResult.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ViewResult.Location = new System.Drawing.Point(10, 250);
			this.KB_ViewResult.Name = "KB_ViewResult";
			this.KB_ViewResult.Size = new System.Drawing.Size(198, 24);
			this.KB_ViewResult.TabIndex = 3;
			this.KB_ViewResult.Text = "View results";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 84);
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
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 20);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 23);
			this.label4.TabIndex = 5;
			this.label4.Text = "Project";
			// 
			// TB_Project
			// 
			this.TB_Project.Location = new System.Drawing.Point(80, 16);
			this.TB_Project.Name = "TB_Project";
			this.TB_Project.ReadOnly = true;
			this.TB_Project.Size = new System.Drawing.Size(128, 20);
			this.TB_Project.TabIndex = 9;
			this.TB_Project.Text = "";
			// 
			// StandardAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 558);
			this.Name = "StandardAnalysisDialog";
			this.Load += new System.EventHandler(this.PMAnalysisDialog_Load);
			this.TP_First.ResumeLayout(false);
			this.GB_General.ResumeLayout(false);

		}
		
		/// <summary>
		/// CB_Folder gets only the real folders, without "(All)", so the same folder sits one index
		/// lower in CB_Folder than in folderList.
		/// </summary>
		private void MyInit()
		{
			if(project == null) return;
			// A data set fixed by SetData keeps its locked single entry, so the lists are not
			// refilled.
			if(data != null) return;

			folderList.BeginUpdate();
			CB_Folder.BeginUpdate();
			CB_Folder.Items.Clear();
			folderList.Items.Clear();

			folderList.Items.Add("(All)");
			foreach(PFolder folder in project.Folders)
			{
				folderList.Items.Add(folder.Name);
				CB_Folder.Items.Add(folder.Name);
			}
			// Selecting index 0 raises folderList_SelectedIndexChanged, which fills the data set
			// list.
			folderList.SelectedIndex = 0;
			folderList.EndUpdate();

			// No selection leaves the result folder blank, so ResultFolder falls back to the date
			// unless the user types a name.
			CB_Folder.SelectedIndex = -1;
			CB_Folder.EndUpdate();
		}
		#endregion

		protected override void AfterFormLoaded()
		{
			// The key is the analysis name plus ".RGSeed"; analyses without that option are not
			// reseeded.
			OptionItem item = options[analysis + ".RGSeed"];
			if(item == null) return;

			// The cast keeps only the low 32 bits of the clock's tick count, so each opening of
			// the dialog gives the analysis a different seed.
			item.Value = Math.Abs((int)DateTime.Now.Ticks);
			if(item.Control != null) item.Fetch();
		}
		
		private void resultTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string txt = CB_Folder.Text.Trim();
			if(!FilePath.CheckFileName(txt))
			{
				e.Cancel = true;
				MessageBox.Show("Result name can't include \"\\/:*?\"<>|\"", "Invalid name", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void PMAnalysisDialog_Load(object sender, System.EventArgs e)
		{
			MyInit();
		}

		private void datasetListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(datasetListBox.SelectedIndex < 0) return;

			// The list shows item names, so the project's name indexer maps the selection back to
			// its data.
			data = project[datasetListBox.SelectedItem.ToString()];
			AfterDataLoaded();
		}

		private void SetDatasetListItems()
		{
			string folder = folderList.SelectedItem.ToString();
			string[] all = Functions.ToStringArray(Functions.Contains(dataTypes, "All") ? project.Items.All : project.Items.GetByType(dataTypes));
			// Index 0 is the "(All)" entry added first in MyInit, so it stands for every allowed
			// item rather than a folder.
			string[] sub = (folderList.SelectedIndex == 0) ? all : project.Folders[folder].GetShortcuts();

			// The case-sensitive intersection keeps only a folder's shortcuts whose names are also
			// items of the allowed data types.
			Set set = new Set(all, ZALTERO.Collections.SetType.SortedSet) & new Set(sub, ZALTERO.Collections.SetType.SortedSet);
			// Example: allowed items {A, B, C} and folder shortcuts {B, C, D} give {B, C}, in
			// sorted order.
			string[] subd = Functions.ToStringArray(set.Keys);
			string filter = TB_DataFilter.Text.Trim();
			// "(no filter)" is the placeholder put back by TB_Filter_Leave, so it must match
			// nothing and filter nothing.
			if(filter == "(no filter)") filter = "";
			datasetListBox.SetItems(Functions.Filter(subd, filter));
		}

		private void folderList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetDatasetListItems();
		}

		/// <summary>
		/// Clearing the placeholder raises TextChanged with an empty filter, which builds the same
		/// list as the placeholder did; otherwise the text is selected so that typing replaces it.
		/// </summary>
		private void TB_Filter_Enter(object sender, System.EventArgs e)
		{
			if(this.TB_DataFilter.Text.Trim() == "(no filter)")
				this.TB_DataFilter.Text = "";
			else this.TB_DataFilter.SelectAll();
		}

		/// <summary>
		/// Restoring the placeholder raises TextChanged again, but SetDatasetListItems treats it as
		/// empty, so the list stays the same.
		/// </summary>
		private void TB_Filter_Leave(object sender, System.EventArgs e)
		{
			if(this.TB_DataFilter.Text.Trim() == "")
				this.TB_DataFilter.Text = "(no filter)";
		}

		private void TB_Filter_TextChanged(object sender, System.EventArgs e)
		{
			SetDatasetListItems();
		}
		
		protected virtual void AfterDataLoaded()
		{
			// Submit stays disabled until a data set is chosen.
			this.B_Submit.Enabled = (data != null);
		}
	}
}
