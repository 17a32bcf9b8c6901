/*
 * Event data carrying a Rope of neighbors and a flag, both set once in the constructor and only
 * read afterward.
 */
using ZALTERO.Collections;

namespace ZALTERO.GUI.ArrayViewerHelper
{
	public class NeighborSelectedEventArgs : System.EventArgs
	{
		private Rope rope;
		private bool selectInViewer;

		/// <summary>
		/// The rope is stored without a null check, so Neighbors returns whatever was passed in.
		/// </summary>
		public NeighborSelectedEventArgs(Rope rope, bool selectInViewer)
		{
			this.rope = rope;
			this.selectInViewer = selectInViewer;
		}

		public Rope Neighbors
		{
			get{return rope;}
		}

		public bool SelectInViewer
		{
			get{return selectInViewer;}
		}
	}
}
