using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// The projects window: a tree of the solution's projects, each with its item types and result
	/// folders, and a list of the items of the selected type or folder. Each type has a context menu,
	/// whose items report their ID through DataLoaded. Every change of the solution is saved.
	/// </summary>
	public class SolutionExplorer : UserControl
	{
		private const string ProjectFilter = "Project files(*.prj)|*.prj|All files(*.*)|*.*";
		private const string ItemFilter = "Data files(*.dat;*.pad)|*.dat;*.pad|All files(*.*)|*.*";

		private TreeView TV_Solution;
		private Splitter splitter;
		private ListView LV_Items;
		private ColumnHeader CH_Name;
		private ColumnHeader CH_Summary;
		private ColumnHeader CH_Size;
		private ColumnHeader CH_Date;

		private Solution solution;
		private string[] types = new string[0];
		private bool showFolders;
		private Hashtable contexts = new Hashtable();
		private bool selecting = false;

		/// <summary>
		/// An item's menu item was chosen, or the item was double-clicked.
		/// </summary>
		public event DataLoadedEventHandler DataLoaded;
		/// <summary>
		/// Raised by ImportData; the handler sets the data it imported.
		/// </summary>
		public event DataImportEventHandler DataImport;
		public event SolutionSelectionChangedEventHandler SelectionChanged;

		public SolutionExplorer()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.TV_Solution = new System.Windows.Forms.TreeView();
			this.splitter = new System.Windows.Forms.Splitter();
			this.LV_Items = new System.Windows.Forms.ListView();
			this.CH_Name = new System.Windows.Forms.ColumnHeader();
			this.CH_Summary = new System.Windows.Forms.ColumnHeader();
			this.CH_Size = new System.Windows.Forms.ColumnHeader();
			this.CH_Date = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// TV_Solution
			// 
			this.TV_Solution.Dock = System.Windows.Forms.DockStyle.Left;
			this.TV_Solution.HideSelection = false;
			this.TV_Solution.Name = "TV_Solution";
			this.TV_Solution.Size = new System.Drawing.Size(200, 377);
			this.TV_Solution.TabIndex = 0;
			this.TV_Solution.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TV_Solution_AfterSelect);
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(200, 0);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(3, 377);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			// 
			// LV_Items
			// 
			this.LV_Items.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.CH_Name,
				this.CH_Summary,
				this.CH_Size,
				this.CH_Date});
			this.LV_Items.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LV_Items.FullRowSelect = true;
			this.LV_Items.HideSelection = false;
			this.LV_Items.LabelEdit = true;
			this.LV_Items.Name = "LV_Items";
			this.LV_Items.TabIndex = 2;
			this.LV_Items.View = System.Windows.Forms.View.Details;
			this.LV_Items.DoubleClick += new System.EventHandler(this.LV_Items_DoubleClick);
			this.LV_Items.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LV_Items_MouseUp);
			this.LV_Items.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LV_Items_KeyDown);
			this.LV_Items.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.LV_Items_AfterLabelEdit);
			// 
			// CH_Name
			// 
			this.CH_Name.Text = "Name";
			this.CH_Name.Width = 160;
			// 
			// CH_Summary
			// 
			this.CH_Summary.Text = "Summary";
			this.CH_Summary.Width = 200;
			// 
			// CH_Size
			// 
			this.CH_Size.Text = "Size";
			this.CH_Size.Width = 70;
			// 
			// CH_Date
			// 
			this.CH_Date.Text = "Date";
			this.CH_Date.Width = 120;
			// 
			// SolutionExplorer
			// 
			this.Controls.Add(this.LV_Items);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.TV_Solution);
			this.Name = "SolutionExplorer";
			this.Size = new System.Drawing.Size(680, 377);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public Solution Solution
		{
			get { return solution; }
		}

		/// <summary>
		/// The project of the selected node, or null when the solution itself or nothing is selected.
		/// </summary>
		public Project Project
		{
			get
			{
				TreeNode node = TV_Solution.SelectedNode;
				while(node != null && !(node.Tag is Project))
					node = node.Parent;
				return node == null ? null : (Project)node.Tag;
			}
		}

		/// <summary>
		/// Selects the listed items with these names.
		/// </summary>
		public string[] SelectedItems
		{
			set
			{
				foreach(ListViewItem lvi in LV_Items.Items)
				{
					lvi.Selected = Array.IndexOf(value, lvi.Text) >= 0;
					if(lvi.Selected)
						lvi.EnsureVisible();
				}
			}
		}
		#endregion

		#region Model
		/// <summary>
		/// Shows the solution's projects with the given item types and, if showFolders, their result folders.
		/// </summary>
		public void SetModel(Solution solution, string[] types, bool showFolders)
		{
			this.solution = solution;
			this.types = types;
			this.showFolders = showFolders;
			TV_Solution.BeginUpdate();
			TV_Solution.Nodes.Clear();
			TreeNode root = new TreeNode("Solution");
			root.Tag = solution;
			foreach(Project project in solution)
				root.Nodes.Add(NewProjectNode(project));
			TV_Solution.Nodes.Add(root);
			root.Expand();
			TV_Solution.EndUpdate();
		}

		private TreeNode NewProjectNode(Project project)
		{
			TreeNode node = new TreeNode(project.Name);
			node.Tag = project;
			AddChildNodes(node);
			return node;
		}

		private void AddChildNodes(TreeNode projectNode)
		{
			Project project = (Project)projectNode.Tag;
			foreach(string type in types)
			{
				TreeNode typeNode = new TreeNode(type);
				typeNode.Tag = type;
				projectNode.Nodes.Add(typeNode);
			}
			if(showFolders)
				foreach(PFolder folder in project.Folders)
				{
					TreeNode folderNode = new TreeNode(folder.Name);
					folderNode.Tag = folder;
					projectNode.Nodes.Add(folderNode);
				}
		}

		private TreeNode RootNode
		{
			get { return TV_Solution.Nodes.Count == 0 ? null : TV_Solution.Nodes[0]; }
		}

		private TreeNode FindProjectNode(Project project)
		{
			foreach(TreeNode node in RootNode.Nodes)
				if(((Project)node.Tag).FullName == project.FullName)
					return node;
			return null;
		}

		/// <summary>
		/// The child of the project's node for a type, or for the folder of that name.
		/// </summary>
		private TreeNode FindNode(Project project, string name, bool folder)
		{
			TreeNode projectNode = FindProjectNode(project);
			if(projectNode == null)
				return null;
			foreach(TreeNode node in projectNode.Nodes)
				if(folder ? node.Tag is PFolder && ((PFolder)node.Tag).Name == name : name.Equals(node.Tag))
					return node;
			return null;
		}
		#endregion

		#region Selection
		private void Select(TreeNode node)
		{
			selecting = true;
			TV_Solution.SelectedNode = node;
			selecting = false;
			NodeSelected();
		}

		private void TV_Solution_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if(!selecting)
				NodeSelected();
		}

		private void NodeSelected()
		{
			FillList();
			TreeNode node = TV_Solution.SelectedNode;
			string type = "Solution";
			if(node != null && node.Tag is Project)
				type = "Project";
			else if(node != null && node.Tag is PFolder)
				type = "Folder";
			else if(node != null && node.Tag is string)
				type = (string)node.Tag;
			if(SelectionChanged != null)
				SelectionChanged(this, new SolutionSelectionChangedEventArgs(type));
		}

		/// <summary>
		/// Selects the first project, or the solution when there is none.
		/// </summary>
		public void SelectFirstProject()
		{
			TreeNode root = RootNode;
			Select(root == null || root.Nodes.Count == 0 ? root : root.Nodes[0]);
		}

		/// <summary>
		/// Selects the type node of a project, which lists its items of that type.
		/// </summary>
		public void SelectType(Project project, string type)
		{
			TreeNode node = FindNode(project, type, false);
			if(node != null)
				Select(node);
		}

		/// <summary>
		/// Lists the items of the selected node again, keeping their selection.
		/// </summary>
		public void RefreshList()
		{
			ArrayList selected = new ArrayList();
			foreach(ListViewItem lvi in LV_Items.SelectedItems)
				selected.Add(lvi.Text);
			FillList();
			SelectedItems = (string[])selected.ToArray(typeof(string));
		}

		private void FillList()
		{
			LV_Items.BeginUpdate();
			LV_Items.Items.Clear();
			Project project = Project;
			TreeNode node = TV_Solution.SelectedNode;
			if(project != null)
			{
				PItem[] items;
				if(node.Tag is string)
					items = project.Items.GetByType((string)node.Tag);
				else if(node.Tag is PFolder)
					items = project.Items.SubItems((PFolder)node.Tag);
				else
					items = project.Items.All;
				foreach(PItem item in items)
				{
					ListViewItem lvi = new ListViewItem(new string[] { item.Name, item.Summary,
						item.FileLength == null ? "" : item.FileLength.ToString(), item.Created.ToString() });
					lvi.Tag = item;
					LV_Items.Items.Add(lvi);
				}
			}
			LV_Items.EndUpdate();
		}
		#endregion

		#region Projects
		/// <summary>
		/// Creates a project in a file chosen by the user and opens it.
		/// </summary>
		public void AddNewProject()
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Title = "New project";
			dialog.Filter = ProjectFilter;
			dialog.DefaultExt = "prj";
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Project project = new Project(dialog.FileName);
					project.Save();
					Open(project);
				}
				catch(Exception ex)
				{
					ShowError(ex);
				}
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Opens a project file chosen by the user.
		/// </summary>
		public void AddProject()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Title = "Open project";
			dialog.Filter = ProjectFilter;
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Open(Project.Load(dialog.FileName));
				}
				catch(Exception ex)
				{
					ShowError(ex);
				}
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Adds the project to the solution unless it is open already, and selects it.
		/// </summary>
		private void Open(Project project)
		{
			TreeNode node = FindProjectNode(project);
			if(node == null)
			{
				solution.Add(project);
				node = NewProjectNode(project);
				RootNode.Nodes.Add(node);
			}
			Select(node);
		}

		/// <summary>
		/// Closes the active project; its files stay.
		/// </summary>
		public void RemoveProject()
		{
			Project project = Project;
			if(project == null)
				return;
			solution.Remove(project);
			FindProjectNode(project).Remove();
			SelectFirstProject();
		}

		public void CloseAllProjects()
		{
			foreach(TreeNode node in RootNode.Nodes)
				solution.Remove((Project)node.Tag);
			RootNode.Nodes.Clear();
			SelectFirstProject();
		}
		#endregion

		#region Items
		/// <summary>
		/// Adds data object files chosen by the user to the active project.
		/// </summary>
		public void AddItems()
		{
			Project project = Project;
			if(project == null)
				return;
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Title = "Add existing items";
			dialog.Filter = ItemFilter;
			dialog.Multiselect = true;
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					PItem[] items = project.Items.AddFiles(dialog.FileNames);
					project.Save();
					FillList();
					SelectedItems = Functions.ToStringArray(items);
				}
				catch(Exception ex)
				{
					ShowError(ex);
				}
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Asks for data of a type through DataImport and adds what comes back to the active project.
		/// Tables and texts that the handler leaves are read from a file chosen by the user.
		/// </summary>
		public void ImportData(string type)
		{
			Project project = Project;
			if(project == null)
				return;
			DataImportEventArgs e = new DataImportEventArgs(type);
			if(DataImport != null)
				DataImport(this, e);
			if(e.Data == null && (type == "Table" || type == "Text"))
				e.Data = ImportFile(type);
			if(e.Data != null)
				AddData(project, type, e.Data);
		}

		private Data ImportFile(string type)
		{
			Data data = null;
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Title = "Import " + type.ToLower() + " data";
			dialog.Filter = Constants.TextFilter;
			if(dialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					if(type == "Table")
						data = TableData.Load(dialog.FileName);
					else
					{
						data = TextData.Load(dialog.FileName);
						data.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
					}
				}
				catch(Exception ex)
				{
					ShowError(ex);
				}
			}
			dialog.Dispose();
			return data;
		}

		/// <summary>
		/// Adds the data to the project as an item, saves the project and selects the new item.
		/// </summary>
		public PItem AddData(Project project, string type, Data data)
		{
			PItem[] items = AddData(project, type, new Data[] { data });
			return items.Length == 0 ? null : items[0];
		}

		public PItem[] AddData(Project project, string type, Data[] data)
		{
			if(project == null || data == null)
				return new PItem[0];
			PItem[] items = project.Items.AddRange(data);
			project.Save();
			SelectType(project, type);
			SelectedItems = Functions.ToStringArray(items);
			return items;
		}

		/// <summary>
		/// Puts the items into the project's folder of that name (made if needed), saves the project
		/// and shows the folder.
		/// </summary>
		public void AddResultFolder(Project project, string folder, PItem[] items)
		{
			PFolder f = folder != null && project.Folders.Contains(folder) ? project.Folders[folder] : project.Folders.Add(folder);
			f.AddRange(items);
			project.Save();
			TreeNode projectNode = FindProjectNode(project);
			if(projectNode == null)
				return;
			projectNode.Nodes.Clear();
			AddChildNodes(projectNode);
			Select(FindNode(project, f.Name, true) ?? projectNode);
		}

		/// <summary>
		/// Delete removes the selected items from the selected folder, or from the project.
		/// </summary>
		private void LV_Items_KeyDown(object sender, KeyEventArgs e)
		{
			Project project = Project;
			if(e.KeyCode != Keys.Delete || project == null || LV_Items.SelectedItems.Count == 0)
				return;
			string[] names = new string[LV_Items.SelectedItems.Count];
			for(int i = 0; i < names.Length; i++)
				names[i] = LV_Items.SelectedItems[i].Text;
			PFolder folder = TV_Solution.SelectedNode.Tag as PFolder;
			if(MessageBox.Show("Remove " + names.Length + " item(s) from " + (folder == null ? "the project" : "the folder " + folder.Name) + "?",
				"Remove items", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			if(folder == null)
				project.RemoveRange(names);
			else
				folder.RemoveRange(names);
			project.Save();
			FillList();
		}

		private void LV_Items_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			Project project = Project;
			if(e.Label == null || project == null)
				return;
			if(!project.Rename(LV_Items.Items[e.Item].Text, e.Label))
			{
				e.CancelEdit = true;
				MessageBox.Show("\"" + e.Label + "\" is not a valid new name.", "Rename", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			project.Save();
			BeginInvoke(new MethodInvoker(RefreshList));
		}
		#endregion

		#region Context menus
		/// <summary>
		/// The context menu of the items of a type. A "View" item leads it unless one is given; the
		/// default item is the one a double-click chooses.
		/// </summary>
		public void SetContext(string type, params JMenuItem[] items)
		{
			ContextMenu menu = new ContextMenu();
			bool hasView = false, hasDefault = false;
			foreach(JMenuItem item in items)
			{
				hasView |= item.ID == "View";
				hasDefault |= item.DefaultItem;
			}
			if(!hasView)
				menu.MenuItems.Add(new JMenuItem("View", "View", !hasDefault));
			menu.MenuItems.AddRange(items);
			HookClicks(menu.MenuItems);
			contexts[type] = menu;
		}

		private void HookClicks(Menu.MenuItemCollection items)
		{
			foreach(MenuItem item in items)
			{
				if(item.MenuItems.Count > 0)
					HookClicks(item.MenuItems);
				else if(item is JMenuItem)
					item.Click += new EventHandler(this.MenuItem_Click);
			}
		}

		private ContextMenu GetContext(string type)
		{
			if(!contexts.ContainsKey(type))
				SetContext(type);
			return (ContextMenu)contexts[type];
		}

		private PItem SelectedItem
		{
			get { return LV_Items.SelectedItems.Count == 0 ? null : (PItem)LV_Items.SelectedItems[0].Tag; }
		}

		private void LV_Items_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right && SelectedItem != null)
				GetContext(SelectedItem.Type).Show(LV_Items, new System.Drawing.Point(e.X, e.Y));
		}

		private void LV_Items_DoubleClick(object sender, EventArgs e)
		{
			if(SelectedItem == null)
				return;
			foreach(MenuItem item in GetContext(SelectedItem.Type).MenuItems)
				if(item.DefaultItem && item is JMenuItem)
				{
					LoadData(((JMenuItem)item).ID);
					return;
				}
		}

		private void MenuItem_Click(object sender, EventArgs e)
		{
			LoadData(((JMenuItem)sender).ID);
		}

		/// <summary>
		/// Loads the selected item's data and reports it with the ID.
		/// </summary>
		private void LoadData(string id)
		{
			Project project = Project;
			PItem item = SelectedItem;
			if(project == null || item == null)
				return;
			Data data = project[item.Name];
			if(data == null)
			{
				// The project dropped the missing item.
				project.Save();
				FillList();
				return;
			}
			if(DataLoaded != null)
				DataLoaded(this, new DataLoadedEventArgs(id, data));
		}
		#endregion

		private void ShowError(Exception ex)
		{
			MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
