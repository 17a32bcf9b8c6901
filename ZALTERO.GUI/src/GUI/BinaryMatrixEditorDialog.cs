using System;
using System.Windows.Forms;
using ZALTERO.Statistics;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Edits the cells of a BinaryMatrixData: a click on a cell turns it over. OK hands back the
	/// edited copy in Data; the data given to SetData is left as it was.
	/// </summary>
	public class BinaryMatrixEditorDialog : StandardDialog
	{
		private BinaryMatrixData data;
		private BinaryPlotter binaryPlotter;

		public BinaryMatrixEditorDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.binaryPlotter = new ZALTERO.GUI.BinaryPlotter();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(192, 280);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(282, 280);
			// 
			// binaryPlotter
			// 
			this.binaryPlotter.AutoGaps = true;
			this.binaryPlotter.CellSize = new System.Drawing.Size(20, 20);
			this.binaryPlotter.DrawStyle = ZALTERO.GUI.BinaryPlotter.Style.Number;
			this.binaryPlotter.Location = new System.Drawing.Point(8, 8);
			this.binaryPlotter.Name = "binaryPlotter";
			this.binaryPlotter.SelectionMode = ZALTERO.GUI.TableSelectionMode.SelectCell;
			this.binaryPlotter.ShowGridLine = true;
			this.binaryPlotter.Size = new System.Drawing.Size(354, 264);
			this.binaryPlotter.TabIndex = 0;
			this.binaryPlotter.CellClick += new ZALTERO.GUI.CellClickEventHandler(this.binaryPlotter_CellClick);
			// 
			// BinaryMatrixEditorDialog
			// 
			this.ClientSize = new System.Drawing.Size(370, 312);
			this.Controls.Add(this.binaryPlotter);
			this.Name = "BinaryMatrixEditorDialog";
			this.Text = "Edit Matrix";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The edited matrix.
		/// </summary>
		public BinaryMatrixData Data
		{
			get { return data; }
		}

		/// <summary>
		/// Shows a copy of the matrix for editing.
		/// </summary>
		public void SetData(BinaryMatrixData bmd)
		{
			BinaryMatrix matrix = new BinaryMatrix(bmd.Rows, bmd.Cols);
			for(int r = 0; r < bmd.Rows; r++)
				for(int c = 0; c < bmd.Cols; c++)
					matrix[r, c] = bmd[r, c];
			data = new BinaryMatrixData(matrix, bmd.RowInfo, bmd.ColumnInfo);
			data.Name = bmd.Name;
			binaryPlotter.SetData(data);
		}

		private void binaryPlotter_CellClick(object sender, CellClickEventArgs e)
		{
			data[e.Row, e.Column] = !data[e.Row, e.Column];
			binaryPlotter.Invalidate(true);
		}
	}
}
