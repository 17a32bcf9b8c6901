using System.Collections;
using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A list view that shows a table: one JListViewItem per row, whose text is the row key, and one
	/// column per table column.
	/// </summary>
	public class JListView : ListView
	{
		/// <summary>
		/// Shows the table. With showRowKeys the first column holds the row keys; otherwise it holds
		/// the first table column.
		/// </summary>
		public void SetItems(ITableData data, bool showRowKeys)
		{
			BeginUpdate();
			Items.Clear();
			Columns.Clear();
			if(showRowKeys)
				Columns.Add(data is TableData ? ((TableData)data).RowHeader : "Name", 100, HorizontalAlignment.Left);
			for(int c = 0; c < data.Cols; c++)
				Columns.Add(data.GetColumnName(c), 80, HorizontalAlignment.Left);
			for(int r = 0; r < data.Rows; r++)
			{
				ArrayList cells = new ArrayList();
				if(showRowKeys)
					cells.Add(data.GetRowName(r));
				for(int c = 0; c < data.Cols; c++)
					cells.Add(System.Convert.ToString(data[r, c]));
				Items.Add(new JListViewItem((string[])cells.ToArray(typeof(string))));
			}
			EndUpdate();
		}

		/// <summary>
		/// The texts of the selected items; setting it selects the items with these texts.
		/// </summary>
		public string[] SelectedStrings
		{
			get
			{
				string[] selected = new string[SelectedItems.Count];
				for(int i = 0; i < selected.Length; i++)
					selected[i] = SelectedItems[i].Text;
				return selected;
			}
			set
			{
				foreach(ListViewItem item in Items)
					item.Selected = System.Array.IndexOf(value, item.Text) >= 0;
			}
		}

		public void SelectAll()
		{
			foreach(ListViewItem item in Items)
				item.Selected = true;
		}

		public void SelectNone()
		{
			foreach(ListViewItem item in Items)
				item.Selected = false;
		}
	}

	/// <summary>
	/// A row of a JListView: the first text is the row key, the others the cells.
	/// </summary>
	public class JListViewItem : ListViewItem
	{
		public JListViewItem(string[] texts) : base(texts)
		{
		}
	}
}
