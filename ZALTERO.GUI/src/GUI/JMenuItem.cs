using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A menu item with an ID, which a context menu of the SolutionExplorer reports when it is chosen.
	/// The text "-" makes a separator; the default item is the one a double-click chooses.
	/// </summary>
	public class JMenuItem : MenuItem
	{
		private string id;

		public JMenuItem(string id) : this(id, id)
		{
		}

		public JMenuItem(string id, string text) : base(text)
		{
			this.id = id;
		}

		public JMenuItem(string id, string text, bool isDefault) : this(id, text)
		{
			DefaultItem = isDefault;
		}

		public string ID
		{
			get { return id; }
		}
	}
}
