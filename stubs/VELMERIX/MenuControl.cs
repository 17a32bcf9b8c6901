// Stand-in for the menu control of the third-party tab/wizard/menu control library (VELMERIX.Menus.MenuControl),
// which no registry serves. Only VELMERIX/src/MenuControlDesigner.cs uses it: the control keeps its menu commands in a
// collection that the designer reports as associated components.
using System.Collections;
using System.Windows.Forms;

namespace VELMERIX.Menus
{
	/// <summary>
	/// A menu bar whose commands are components of their own.
	/// </summary>
	public class MenuControl : Control
	{
		private MenuCommandCollection menuCommands = new MenuCommandCollection();

		public MenuCommandCollection MenuCommands
		{
			get { return menuCommands; }
		}
	}

	/// <summary>
	/// The commands of a <see cref="MenuControl"/>.
	/// </summary>
	public class MenuCommandCollection : CollectionBase
	{
	}
}
