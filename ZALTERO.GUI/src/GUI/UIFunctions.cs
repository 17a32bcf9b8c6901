using System.Collections;
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Helpers for forms and controls.
	/// </summary>
	public class UIFunctions
	{
		/// <summary>
		/// Every control inside the given one, at any depth.
		/// </summary>
		public static Control[] GetAllControls(Control root)
		{
			ArrayList al = new ArrayList();
			AddControls(root, al);
			return (Control[])al.ToArray(typeof(Control));
		}

		private static void AddControls(Control parent, ArrayList al)
		{
			foreach(Control c in parent.Controls)
			{
				al.Add(c);
				AddControls(c, al);
			}
		}

		/// <summary>
		/// Replaces the items of a list box by the given ones.
		/// </summary>
		public static void SetItems(ListBox lb, object[] items)
		{
			lb.Items.Clear();
			lb.Items.AddRange(items);
		}

		/// <summary>
		/// Replaces the items of a combo box by the given ones.
		/// </summary>
		public static void SetItems(ComboBox cb, object[] items)
		{
			cb.Items.Clear();
			cb.Items.AddRange(items);
		}

		public static void ShowMessage(string title, string text)
		{
			MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static void ShowErrorMessage(string title, string text)
		{
			MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Puts the data, a text or a picture, on the clipboard.
		/// </summary>
		public static void SetClipboard(object data)
		{
			if(data is System.Drawing.Image)
				Clipboard.SetImage((System.Drawing.Image)data);
			else
				Clipboard.SetDataObject(data, true);
		}
	}
}
