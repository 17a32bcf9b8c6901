using System;
using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);

	/// <summary>
	/// The rows selected in a SearchListControl.
	/// </summary>
	public class ItemSelectedEventArgs : EventArgs
	{
		private int[] indices;

		public ItemSelectedEventArgs(int[] indices)
		{
			this.indices = indices;
		}

		public int[] Indices
		{
			get { return indices; }
		}
	}

	/// <summary>
	/// The rows of a table in a list, with a search box on top: the text typed in it selects the rows
	/// that hold it in any of their texts (the first of them without MultipleSelection). A change of
	/// the selection raises ItemSelected.
	/// </summary>
	public class SearchListControl : UserControl
	{
		private TextBox TB_Search;
		private JListView listView;
		private bool selectionDisabled = false;
		private bool updating = false;

		public event ItemSelectedEventHandler ItemSelected;

		public SearchListControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.TB_Search = new System.Windows.Forms.TextBox();
			this.listView = new ZALTERO.GUI.JListView();
			this.SuspendLayout();
			// 
			// TB_Search
			// 
			this.TB_Search.Dock = System.Windows.Forms.DockStyle.Top;
			this.TB_Search.Name = "TB_Search";
			this.TB_Search.TabIndex = 0;
			this.TB_Search.TextChanged += new System.EventHandler(this.TB_Search_TextChanged);
			// 
			// listView
			// 
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Name = "listView";
			this.listView.TabIndex = 1;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// SearchListControl
			// 
			this.Controls.Add(this.listView);
			this.Controls.Add(this.TB_Search);
			this.Name = "SearchListControl";
			this.Size = new System.Drawing.Size(160, 300);
			this.ResumeLayout(false);
		}
		#endregion

		public bool MultipleSelection
		{
			get { return listView.MultiSelect; }
			set { listView.MultiSelect = value; }
		}

		/// <summary>
		/// When true, the list can't be selected in and ItemSelected is not raised.
		/// </summary>
		public bool SelectionDisabled
		{
			get { return selectionDisabled; }
			set { selectionDisabled = value; }
		}

		/// <summary>
		/// Lists the rows of the table: the row name, then its columns.
		/// </summary>
		public void SetData(ITableData data)
		{
			updating = true;
			listView.SetItems(data, true);
			updating = false;
		}

		/// <summary>
		/// Selects the row of the index alone.
		/// </summary>
		public void Select(int index)
		{
			Select(new int[] { index });
		}

		private void Select(int[] indices)
		{
			if(selectionDisabled)
				return;
			updating = true;
			listView.SelectNone();
			foreach(int i in indices)
				listView.Items[i].Selected = true;
			if(indices.Length > 0)
				listView.Items[indices[0]].EnsureVisible();
			updating = false;
			OnItemSelected();
		}

		private void OnItemSelected()
		{
			if(selectionDisabled || ItemSelected == null)
				return;
			int[] indices = new int[listView.SelectedIndices.Count];
			listView.SelectedIndices.CopyTo(indices, 0);
			Array.Sort(indices);
			ItemSelected(this, new ItemSelectedEventArgs(indices));
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(updating)
				return;
			if(selectionDisabled)
			{
				updating = true;
				listView.SelectNone();
				updating = false;
				return;
			}
			OnItemSelected();
		}

		private void TB_Search_TextChanged(object sender, EventArgs e)
		{
			string text = TB_Search.Text.Trim().ToLower();
			if(text == "")
				return;
			IntList found = new IntList();
			for(int i = 0; i < listView.Items.Count && (found.Count == 0 || MultipleSelection); i++)
				foreach(ListViewItem.ListViewSubItem cell in listView.Items[i].SubItems)
					if(cell.Text.ToLower().IndexOf(text) >= 0)
					{
						found.Add(i);
						break;
					}
			if(found.Count > 0)
				Select(found.ToArray());
		}
	}
}
