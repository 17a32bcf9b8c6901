using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A combo box of strings.
	/// </summary>
	public class JComboBox : ComboBox
	{
		/// <summary>
		/// The selected string; null when nothing is selected. Setting a string that is not in the list
		/// selects nothing.
		/// </summary>
		public string SelectedString
		{
			get { return SelectedIndex < 0 ? null : Items[SelectedIndex].ToString(); }
			set { SelectedIndex = value == null ? -1 : Items.IndexOf(value); }
		}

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
	}
}
