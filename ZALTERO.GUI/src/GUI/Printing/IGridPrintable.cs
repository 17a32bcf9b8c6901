using System.Drawing;

namespace ZALTERO.GUI.Printing
{
	/// <summary>
	/// A grid of cells that PrintGridDialog prints, a number of cells a page.
	/// </summary>
	public interface IGridPrintable
	{
		/// <summary>
		/// The number of cells.
		/// </summary>
		int CellNo { get; }

		/// <summary>
		/// Draws the cell of the index into the rectangle.
		/// </summary>
		void DrawCell(Graphics g, Rectangle rect, int index);
	}
}
