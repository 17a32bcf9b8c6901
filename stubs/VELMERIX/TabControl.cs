// Stand-in for the tab control of the third-party tab/wizard/menu control library (VELMERIX.Controls.TabControl),
// which no registry serves. It is made on the Windows Forms TabControl: the pages sit in an inner
// System.Windows.Forms.TabControl, and a small close button over the tab strip raises ClosePressed.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VELMERIX.Controls
{
	/// <summary>
	/// Tab control whose pages host one control each, with a close button for the selected page.
	/// </summary>
	public class TabControl : UserControl
	{
		/// <summary>
		/// Look of the tabs: MultiDocument shows the close button, IDE does not.
		/// </summary>
		public enum VisualAppearance
		{
			MultiDocument,
			IDE
		}

		private System.Windows.Forms.TabControl tabs;
		private Button B_Close;
		private TabPageCollection tabPages;
		private VisualAppearance appearance = VisualAppearance.MultiDocument;
		private bool showClose = true;
		private bool showArrows = true;
		private bool idePixelArea = false;
		private TabPage shownTab = null;

		/// <summary>
		/// Raised when the close button of the selected page is pressed. The owner removes the page.
		/// </summary>
		public event EventHandler ClosePressed;

		/// <summary>
		/// Raised when another page becomes the selected one, also when pages are added or removed.
		/// </summary>
		public event EventHandler SelectionChanged;

		public TabControl()
		{
			this.tabs = new System.Windows.Forms.TabControl();
			this.B_Close = new Button();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Dock = DockStyle.Fill;
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndexChanged += new EventHandler(this.tabs_SelectedIndexChanged);
			// 
			// B_Close
			// 
			this.B_Close.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.B_Close.FlatStyle = FlatStyle.Flat;
			this.B_Close.Name = "B_Close";
			this.B_Close.Size = new Size(18, 18);
			this.B_Close.Location = new Point(this.Width - 20, 1);
			this.B_Close.TabStop = false;
			this.B_Close.Text = "x";
			this.B_Close.Click += new EventHandler(this.B_Close_Click);
			// 
			// TabControl
			// 
			this.Controls.Add(this.B_Close);
			this.Controls.Add(this.tabs);
			this.ResumeLayout(false);

			this.tabPages = new TabPageCollection(this, this.tabs.TabPages);
		}

		#region Properties
		public VisualAppearance Appearance
		{
			get { return appearance; }
			set { appearance = value; UpdateCloseButton(); }
		}

		public bool ShowClose
		{
			get { return showClose; }
			set { showClose = value; UpdateCloseButton(); }
		}

		/// <summary>
		/// With arrows the tabs stay on one row and scroll; without them they wrap onto several rows.
		/// </summary>
		public bool ShowArrows
		{
			get { return showArrows; }
			set { showArrows = value; tabs.Multiline = !value; }
		}

		public bool IDEPixelArea
		{
			get { return idePixelArea; }
			set { idePixelArea = value; }
		}

		/// <summary>
		/// The tabs sit on top of the pages, else below them.
		/// </summary>
		public bool PositionTop
		{
			get { return tabs.Alignment == TabAlignment.Top; }
			set { tabs.Alignment = value ? TabAlignment.Top : TabAlignment.Bottom; }
		}

		public ImageList ImageList
		{
			get { return tabs.ImageList; }
			set { tabs.ImageList = value; }
		}

		public TabPageCollection TabPages
		{
			get { return tabPages; }
		}

		public int SelectedIndex
		{
			get { return tabs.SelectedIndex; }
			set
			{
				if (value >= 0 && value < tabs.TabCount)
					tabs.SelectedIndex = value;
			}
		}

		public TabPage SelectedTab
		{
			get { return tabs.SelectedTab as TabPage; }
			set
			{
				if (value != null && tabs.TabPages.Contains(value))
					tabs.SelectedTab = value;
			}
		}
		#endregion

		private void UpdateCloseButton()
		{
			B_Close.Visible = showClose && appearance == VisualAppearance.MultiDocument;
			if (B_Close.Visible)
				B_Close.BringToFront();
		}

		/// <summary>
		/// Raises SelectionChanged when the selected page is not the one last seen.
		/// </summary>
		internal void CheckSelection()
		{
			if (SelectedTab == shownTab)
				return;
			shownTab = SelectedTab;
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		private void tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			CheckSelection();
		}

		private void B_Close_Click(object sender, EventArgs e)
		{
			if (ClosePressed != null && tabs.SelectedTab != null)
				ClosePressed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The pages of a <see cref="TabControl"/>, kept in the inner Windows Forms tab control.
	/// </summary>
	public class TabPageCollection : IEnumerable
	{
		private TabControl owner;
		private System.Windows.Forms.TabControl.TabPageCollection pages;

		internal TabPageCollection(TabControl owner, System.Windows.Forms.TabControl.TabPageCollection pages)
		{
			this.owner = owner;
			this.pages = pages;
		}

		public int Count
		{
			get { return pages.Count; }
		}

		public TabPage this[int index]
		{
			get { return (TabPage)pages[index]; }
		}

		/// <summary>
		/// Adds a page and returns it, so it can be selected in the same statement.
		/// </summary>
		public TabPage Add(TabPage page)
		{
			pages.Add(page);
			owner.CheckSelection();
			return page;
		}

		public void AddRange(TabPage[] pageArray)
		{
			foreach (TabPage page in pageArray)
				pages.Add(page);
			owner.CheckSelection();
		}

		public void Remove(TabPage page)
		{
			pages.Remove(page);
			owner.CheckSelection();
		}

		public void RemoveAt(int index)
		{
			pages.RemoveAt(index);
			owner.CheckSelection();
		}

		public void Clear()
		{
			pages.Clear();
			owner.CheckSelection();
		}

		public IEnumerator GetEnumerator()
		{
			return pages.GetEnumerator();
		}
	}
}
