using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A read-only grid that shows a TableData: column 0 holds the row keys, column c+1 the table's
	/// column c. A change of the row selection raises CursorChanged, and TableSelectionChanged when
	/// the user made it.
	/// </summary>
	public class JTableView : DataGrid
	{
		protected TableData data;
		protected ToolTip toolTip;
		protected MenuItem MI_EnableTooltip;

		private DataTable table;
		private TableSelectionMode selectionMode = TableSelectionMode.SelectRow;

		public event TableSelectionChangedEventHandler TableSelectionChanged;

		public JTableView()
		{
			this.toolTip = new ToolTip();
			this.MI_EnableTooltip = new MenuItem("Show tooltips");
			this.MI_EnableTooltip.Checked = true;
			this.MI_EnableTooltip.Click += new EventHandler(this.MI_EnableTooltip_Click);
			this.ContextMenu = new ContextMenu(new MenuItem[] { this.MI_EnableTooltip });
			this.ReadOnly = true;
			this.MouseMove += new MouseEventHandler(this.ShowToolTip);
		}

		#region Data
		/// <summary>
		/// Shows the table.
		/// </summary>
		public void SetData(TableData data)
		{
			this.data = data;
			table = new DataTable(data.Name);
			table.Columns.Add(data.RowHeader == null || data.RowHeader == "" ? "Key" : data.RowHeader, typeof(string));
			for(int c = 0; c < data.Cols; c++)
			{
				string name = data.GetColumnName(c);
				while(table.Columns.Contains(name))
					name += " ";
				table.Columns.Add(name, data[c].IsNumeric ? typeof(double) : typeof(string));
			}
			for(int r = 0; r < data.Rows; r++)
			{
				object[] row = new object[data.Cols + 1];
				row[0] = data.GetRowName(r);
				for(int c = 0; c < data.Cols; c++)
					row[c + 1] = data[c].IsNumeric ? data[r, c] : Convert.ToString(data[r, c]);
				table.Rows.Add(row);
			}
			DataSource = table;
		}

		/// <summary>
		/// Shows the table; the row keys always lead, so showRowKeys is kept for the callers that
		/// ask for them.
		/// </summary>
		public void SetData(TableData data, bool showRowKeys)
		{
			SetData(data);
		}

		/// <summary>
		/// Shows an empty grid.
		/// </summary>
		public void ClearData()
		{
			SetData(new TableData());
		}

		/// <summary>
		/// The table shown.
		/// </summary>
		public TableData TableData
		{
			get { return data; }
		}

		/// <summary>
		/// Number of rows shown.
		/// </summary>
		public int Rows
		{
			get { return table == null ? 0 : table.Rows.Count; }
		}
		#endregion

		#region Selection
		/// <summary>
		/// Indices of the selected rows, in the order shown.
		/// </summary>
		public IList SelectedIndices
		{
			get
			{
				ArrayList al = new ArrayList();
				for(int i = 0; i < Rows; i++)
					if(IsSelected(i))
						al.Add(i);
				return al;
			}
		}

		/// <summary>
		/// Row keys of the selected rows.
		/// </summary>
		public string[] SelectedRowKeys
		{
			get
			{
				IList indices = SelectedIndices;
				string[] keys = new string[indices.Count];
				for(int i = 0; i < keys.Length; i++)
					keys[i] = this[(int)indices[i], 0].ToString();
				return keys;
			}
		}

		/// <summary>
		/// What a click selects: the grid always selects whole rows.
		/// </summary>
		public TableSelectionMode SelectionMode
		{
			get { return selectionMode; }
			set { selectionMode = value; }
		}

		/// <summary>
		/// Selects the rows; without append the other rows are unselected first.
		/// </summary>
		public void SelectRows(bool append, int[] rows)
		{
			for(int i = 0; i < Rows && !append; i++)
				base.UnSelect(i);
			foreach(int row in rows)
				base.Select(row);
			OnCursorChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Makes the row the current one, which scrolls it into view, and selects it when select is
		/// true.
		/// </summary>
		public void ScrollToRow(bool select, int row)
		{
			if(row < 0 || row >= Rows)
				return;
			CurrentRowIndex = row;
			if(select)
				SelectRows(false, new int[] { row });
		}

		public new void Select(int row)
		{
			base.Select(row);
			OnCursorChanged(EventArgs.Empty);
		}

		public new void UnSelect(int row)
		{
			base.UnSelect(row);
			OnCursorChanged(EventArgs.Empty);
		}

		public void SelectAll()
		{
			for(int i = 0; i < Rows; i++)
				base.Select(i);
			OnCursorChanged(EventArgs.Empty);
		}

		public void UnSelectAll()
		{
			for(int i = 0; i < Rows; i++)
				base.UnSelect(i);
			OnCursorChanged(EventArgs.Empty);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			OnCursorChanged(EventArgs.Empty);
			OnTableSelectionChanged();
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			OnCursorChanged(EventArgs.Empty);
			OnTableSelectionChanged();
		}

		private void OnTableSelectionChanged()
		{
			if(TableSelectionChanged != null)
				TableSelectionChanged(this, new TableSelectionChangedEventArgs((int[])new ArrayList(SelectedIndices).ToArray(typeof(int))));
		}
		#endregion

		#region Tooltip
		/// <summary>
		/// Shows the value of the cell under the mouse while tooltips are enabled.
		/// </summary>
		protected virtual void ShowToolTip(object sender, MouseEventArgs e)
		{
			if(data == null || !MI_EnableTooltip.Checked) return;
			HitTestInfo hit = HitTest(e.X, e.Y);
			if(hit.Type == HitTestType.Cell)
			{
				toolTip.SetToolTip(this, table.Columns[hit.Column].ColumnName + "=" + this[hit.Row, hit.Column]);
				toolTip.Active = true;
			}
			else toolTip.Active = false;
		}

		private void MI_EnableTooltip_Click(object sender, EventArgs e)
		{
			MI_EnableTooltip.Checked = !MI_EnableTooltip.Checked;
			toolTip.Active = MI_EnableTooltip.Checked;
		}
		#endregion
	}
}
