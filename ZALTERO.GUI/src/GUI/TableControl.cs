using System;
using System.Collections;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A table with a query device on its left: the list whose rows are shown ("(all)" or a list of
	/// the project, whose items are row names) and a search list of those rows, whose selection
	/// selects the rows of the table. The chosen list is the setting kept in the table's
	/// "CurrentSettings" attribute. The control is enabled once it has data.
	/// </summary>
	public class TableControl : UserControl
	{
		#region Fields
		protected Project project;
		/// <summary>
		/// The rows the query device lists.
		/// </summary>
		protected ITableData rowInfo;
		/// <summary>
		/// The rows of the chosen list, as indices of rowInfo.
		/// </summary>
		protected int[] listIndices = new int[0];
		/// <summary>
		/// Lists made in the viewer and not saved in the project, by name.
		/// </summary>
		protected Hashtable cachedLists = new Hashtable();
		private TableData data;

		protected Panel P_Query;
		private Label label1;
		private ComboBox CB_List;
		protected SearchListControl searchListControl;
		private Splitter splitter;
		protected JTableView dataViewer;
		#endregion

		public TableControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.P_Query = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.CB_List = new System.Windows.Forms.ComboBox();
			this.searchListControl = new ZALTERO.GUI.SearchListControl();
			this.splitter = new System.Windows.Forms.Splitter();
			this.dataViewer = new ZALTERO.GUI.JTableView();
			((System.ComponentModel.ISupportInitialize)(this.dataViewer)).BeginInit();
			this.P_Query.SuspendLayout();
			this.SuspendLayout();
			// 
			// P_Query
			// 
			this.P_Query.Controls.Add(this.searchListControl);
			this.P_Query.Controls.Add(this.CB_List);
			this.P_Query.Controls.Add(this.label1);
			this.P_Query.Dock = System.Windows.Forms.DockStyle.Left;
			this.P_Query.Name = "P_Query";
			this.P_Query.Size = new System.Drawing.Size(160, 400);
			this.P_Query.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 16);
			this.label1.Text = "List";
			// 
			// CB_List
			// 
			this.CB_List.Dock = System.Windows.Forms.DockStyle.Top;
			this.CB_List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_List.Name = "CB_List";
			this.CB_List.TabIndex = 0;
			this.CB_List.SelectedIndexChanged += new System.EventHandler(this.CB_List_SelectedIndexChanged);
			// 
			// searchListControl
			// 
			this.searchListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchListControl.MultipleSelection = true;
			this.searchListControl.Name = "searchListControl";
			this.searchListControl.TabIndex = 1;
			this.searchListControl.ItemSelected += new ZALTERO.GUI.ItemSelectedEventHandler(this.searchListControl_ItemSelected);
			// 
			// splitter
			// 
			this.splitter.Name = "splitter";
			// 
			// dataViewer
			// 
			this.dataViewer.CaptionVisible = false;
			this.dataViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataViewer.Name = "dataViewer";
			this.dataViewer.RowHeadersVisible = false;
			this.dataViewer.TabIndex = 2;
			// 
			// TableControl
			// 
			this.Controls.Add(this.dataViewer);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.P_Query);
			this.Name = "TableControl";
			this.Size = new System.Drawing.Size(600, 400);
			((System.ComponentModel.ISupportInitialize)(this.dataViewer)).EndInit();
			this.P_Query.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public Project Project
		{
			get { return project; }
		}

		/// <summary>
		/// The name of the chosen list: "(all)" for all rows.
		/// </summary>
		public string ListName
		{
			get { return CB_List.SelectedIndex < 0 ? null : CB_List.SelectedItem.ToString(); }
		}

		/// <summary>
		/// Shows or hides the query device.
		/// </summary>
		public bool ShowQueryDevice
		{
			get { return P_Query.Visible; }
			set { P_Query.Visible = value; splitter.Visible = value; }
		}
		#endregion

		#region Data
		/// <summary>
		/// Shows the table, with the list kept in its settings.
		/// </summary>
		public void SetData(Project project, TableData td)
		{
			data = td;
			SetRows(project, td, td.Attributes["CurrentSettings"] as Dictionary);
		}

		/// <summary>
		/// Lists the rows in the query device and chooses the list named in the settings, else all
		/// rows; that shows them.
		/// </summary>
		protected void SetRows(Project project, ITableData rows, Dictionary settings)
		{
			this.project = project;
			this.rowInfo = rows;
			Enabled = true;
			FillLists(settings == null ? null : settings.GetStringValue("List", null));
		}

		/// <summary>
		/// Reads the lists of the project again, keeping the chosen one when it is still there.
		/// </summary>
		public void RefreshProject()
		{
			if(rowInfo != null)
				FillLists(ListName);
		}

		/// <summary>
		/// Writes the settings to keep into the dictionary: the chosen list.
		/// </summary>
		public virtual void FetchCurrentSettings(Dictionary dic)
		{
			dic["List"] = ListName;
		}

		protected void FillLists(string listName)
		{
			CB_List.BeginUpdate();
			CB_List.Items.Clear();
			CB_List.Items.Add("(all)");
			if(project != null)
				CB_List.Items.AddRange(Functions.ToStringArray(project.Items.GetByType("List")));
			foreach(string name in cachedLists.Keys)
				if(!CB_List.Items.Contains(name))
					CB_List.Items.Add(name);
			CB_List.EndUpdate();
			int index = listName == null ? -1 : CB_List.Items.IndexOf(listName);
			CB_List.SelectedIndex = -1;
			CB_List.SelectedIndex = index < 0 ? 0 : index;
		}

		/// <summary>
		/// Makes the list of the rows and shows it; a list item that names no row is left out.
		/// </summary>
		private void CB_List_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(CB_List.SelectedIndex < 0)
				return;
			if(CB_List.SelectedIndex == 0)
				listIndices = Functions.Index(rowInfo.Rows);
			else
			{
				IntList rows = new IntList();
				ListData list = (cachedLists[ListName] as ListData) ?? (project[ListName] as ListData);
				if(list != null)
					foreach(int i in Functions.IndicesOf((string[])rowInfo.GetRowNames(), (string[])list))
						if(i >= 0)
							rows.Add(i);
				listIndices = rows.ToArray();
			}
			searchListControl.SetData(rowInfo.GetSubTable(SubTableType.SubRows, new Subset(listIndices)));
			ShowList();
		}

		/// <summary>
		/// Shows the rows of the list.
		/// </summary>
		protected virtual void ShowList()
		{
			dataViewer.SetData(data[SubTableType.SubRows, new Subset(listIndices)]);
		}

		/// <summary>
		/// Selects the rows that the search list selected, as positions in the list.
		/// </summary>
		protected virtual void SelectListRows(int[] positions)
		{
			dataViewer.SelectRows(false, positions);
		}

		private void searchListControl_ItemSelected(object sender, ItemSelectedEventArgs e)
		{
			SelectListRows(e.Indices);
		}
		#endregion
	}
}
