using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A list box of strings.
	/// </summary>
	public class JListBox : ListBox
	{
		/// <summary>
		/// Replaces the items by the given strings.
		/// </summary>
		public void SetItems(string[] items)
		{
			BeginUpdate();
			Items.Clear();
			Items.AddRange(items);
			EndUpdate();
		}

		/// <summary>
		/// The selected items as strings, in list order.
		/// </summary>
		public string[] GetSelectedStrings()
		{
			string[] selected = new string[SelectedItems.Count];
			for(int i = 0; i < selected.Length; i++)
				selected[i] = SelectedItems[i].ToString();
			return selected;
		}
	}
}
