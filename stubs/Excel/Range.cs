// Stand-in for the cell range of the Excel host's object model (the global Excel.Range of its interop
// assembly), handed out by the ExcelFile stand-in; its colour is kept but not written anywhere.
namespace Excel
{
	/// <summary>
	/// A block of cells of a sheet.
	/// </summary>
	public class Range
	{
		private Interior interior = new Interior();

		public Interior Interior
		{
			get { return interior; }
		}
	}

	/// <summary>
	/// The fill of a range.
	/// </summary>
	public class Interior
	{
		private object colorIndex;

		public object ColorIndex
		{
			get { return colorIndex; }
			set { colorIndex = value; }
		}
	}
}
