// Stand-in for the tab page of the third-party tab/wizard/menu control library (VELMERIX.Controls.TabPage),
// which no registry serves. It is a Windows Forms TabPage with a title and one hosted control.
using System.Windows.Forms;

namespace VELMERIX.Controls
{
	/// <summary>
	/// Page of a <see cref="TabControl"/>. Its Control fills the page.
	/// </summary>
	public class TabPage : System.Windows.Forms.TabPage
	{
		private Control control;
		private ImageList imageList;

		public TabPage()
		{
		}

		public TabPage(string title) : base(title)
		{
		}

		/// <summary>
		/// The text on the tab.
		/// </summary>
		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// The control shown on the page, docked to fill it.
		/// </summary>
		public Control Control
		{
			get { return control; }
			set
			{
				if (control != null)
					Controls.Remove(control);
				control = value;
				if (control != null)
				{
					control.Dock = DockStyle.Fill;
					Controls.Add(control);
				}
			}
		}

		/// <summary>
		/// True while the page is the selected page of its tab control; setting it true selects it.
		/// </summary>
		public bool Selected
		{
			get { return Parent is System.Windows.Forms.TabControl && ((System.Windows.Forms.TabControl)Parent).SelectedTab == this; }
			set
			{
				if (value && Parent is System.Windows.Forms.TabControl)
					((System.Windows.Forms.TabControl)Parent).SelectedTab = this;
			}
		}

		/// <summary>
		/// The images that ImageIndex refers to; the tab control draws the image from its own list.
		/// </summary>
		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; }
		}
	}
}
