// Stand-in for the wizard control of the third-party tab/wizard/menu control library
// (VELMERIX.Controls.WizardControl), which no registry serves. It is a UserControl made of Windows Forms
// controls: a header with the page's caption and subtitle, the current page, and the Back, Next, Finish
// and Cancel buttons.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VELMERIX.Controls
{
	/// <summary>
	/// Shows one <see cref="WizardPage"/> at a time and moves between them with Back and Next.
	/// </summary>
	public class WizardControl : UserControl
	{
		/// <summary>
		/// State of a button: Default lets the wizard decide (Next before the last page, Finish on it).
		/// </summary>
		public enum Status
		{
			Default,
			Active,
			Disabled
		}

		public delegate void WizardPageHandler(WizardPage wp, WizardControl wc);

		/// <summary>
		/// Raised after a page has become the current page.
		/// </summary>
		public event WizardPageHandler WizardPageEnter;
		/// <summary>
		/// Raised before the current page is left.
		/// </summary>
		public event WizardPageHandler WizardPageLeave;
		/// <summary>
		/// Raised when Next is pressed; setting Cancel keeps the current page.
		/// </summary>
		public event CancelEventHandler NextClick;
		public event EventHandler FinishClick;
		public event EventHandler CancelClick;

		private Panel P_Header;
		private Label L_Caption;
		private Label L_SubTitle;
		private Panel P_Pages;
		private Panel P_Buttons;
		private Button B_Back;
		private Button B_Next;
		private Button B_Finish;
		private Button B_Cancel;

		private WizardPageCollection wizardPages;
		private int selectedIndex = -1;
		private string title = "";
		private Status enableNextButton = Status.Default;
		private Status enableFinishButton = Status.Default;

		public WizardControl()
		{
			this.P_Header = new Panel();
			this.L_Caption = new Label();
			this.L_SubTitle = new Label();
			this.P_Pages = new Panel();
			this.P_Buttons = new Panel();
			this.B_Back = new Button();
			this.B_Next = new Button();
			this.B_Finish = new Button();
			this.B_Cancel = new Button();
			this.SuspendLayout();
			// 
			// P_Header
			// 
			this.P_Header.BackColor = SystemColors.Window;
			this.P_Header.Controls.Add(this.L_SubTitle);
			this.P_Header.Controls.Add(this.L_Caption);
			this.P_Header.Dock = DockStyle.Top;
			this.P_Header.Name = "P_Header";
			this.P_Header.Size = new Size(518, 80);
			// 
			// L_Caption
			// 
			this.L_Caption.Font = new Font(this.Font, FontStyle.Bold);
			this.L_Caption.Location = new Point(8, 8);
			this.L_Caption.Name = "L_Caption";
			this.L_Caption.Size = new Size(500, 20);
			// 
			// L_SubTitle
			// 
			this.L_SubTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.L_SubTitle.Location = new Point(24, 30);
			this.L_SubTitle.Name = "L_SubTitle";
			this.L_SubTitle.Size = new Size(484, 46);
			// 
			// P_Pages
			// 
			this.P_Pages.Dock = DockStyle.Fill;
			this.P_Pages.Name = "P_Pages";
			// 
			// P_Buttons
			// 
			this.P_Buttons.Controls.Add(this.B_Back);
			this.P_Buttons.Controls.Add(this.B_Next);
			this.P_Buttons.Controls.Add(this.B_Finish);
			this.P_Buttons.Controls.Add(this.B_Cancel);
			this.P_Buttons.Dock = DockStyle.Bottom;
			this.P_Buttons.Name = "P_Buttons";
			this.P_Buttons.Size = new Size(518, 48);
			// 
			// B_Back, B_Next, B_Finish, B_Cancel
			// 
			Button[] buttons = new Button[] { B_Back, B_Next, B_Finish, B_Cancel };
			string[] texts = new string[] { "< Back", "Next >", "Finish", "Cancel" };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				buttons[i].Location = new Point(518 - 84 * (buttons.Length - i), 14);
				buttons[i].Name = "B_" + texts[i].Trim('<', '>', ' ');
				buttons[i].Size = new Size(76, 24);
				buttons[i].TabIndex = i;
				buttons[i].Text = texts[i];
			}
			this.B_Back.Click += new EventHandler(this.B_Back_Click);
			this.B_Next.Click += new EventHandler(this.B_Next_Click);
			this.B_Finish.Click += new EventHandler(this.B_Finish_Click);
			this.B_Cancel.Click += new EventHandler(this.B_Cancel_Click);
			// 
			// WizardControl
			// 
			this.Controls.Add(this.P_Pages);
			this.Controls.Add(this.P_Buttons);
			this.Controls.Add(this.P_Header);
			this.Name = "WizardControl";
			this.Size = new Size(518, 378);
			this.ResumeLayout(false);

			this.wizardPages = new WizardPageCollection(this);
			UpdateButtons();
		}

		#region Properties
		public WizardPageCollection WizardPages
		{
			get { return wizardPages; }
		}

		/// <summary>
		/// The wizard's title, shown in the header when a page has no caption.
		/// </summary>
		public string Title
		{
			get { return title; }
			set { title = value; UpdateHeader(); }
		}

		/// <summary>
		/// Index of the current page. An index outside the pages is ignored.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value < 0 || value >= wizardPages.Count || value == selectedIndex)
					return;
				if (selectedIndex >= 0)
				{
					WizardPage old = wizardPages[selectedIndex];
					if (WizardPageLeave != null)
						WizardPageLeave(old, this);
					old.Selected = false;
					old.Visible = false;
				}
				selectedIndex = value;
				WizardPage page = wizardPages[selectedIndex];
				page.Selected = true;
				page.Visible = true;
				UpdateHeader();
				UpdateButtons();
				if (WizardPageEnter != null)
					WizardPageEnter(page, this);
			}
		}

		public Status EnableNextButton
		{
			get { return enableNextButton; }
			set { enableNextButton = value; UpdateButtons(); }
		}

		public Status EnableFinishButton
		{
			get { return enableFinishButton; }
			set { enableFinishButton = value; UpdateButtons(); }
		}
		#endregion

		internal void AddPage(WizardPage page)
		{
			page.Visible = false;
			page.Dock = DockStyle.Fill;
			P_Pages.Controls.Add(page);
			if (selectedIndex < 0)
				SelectedIndex = 0;
			else
				UpdateButtons();
		}

		private void UpdateHeader()
		{
			WizardPage page = selectedIndex < 0 ? null : wizardPages[selectedIndex];
			P_Header.Visible = page == null || !page.FullPage;
			L_Caption.Text = (page == null || page.CaptionTitle == null || page.CaptionTitle == "") ? title : page.CaptionTitle;
			L_SubTitle.Text = page == null ? "" : page.SubTitle;
		}

		private void UpdateButtons()
		{
			bool last = selectedIndex == wizardPages.Count - 1;
			B_Back.Enabled = selectedIndex > 0;
			B_Next.Enabled = enableNextButton == Status.Default ? !last : enableNextButton == Status.Active && !last;
			B_Finish.Enabled = enableFinishButton == Status.Default ? last : enableFinishButton == Status.Active;
		}

		private void B_Back_Click(object sender, EventArgs e)
		{
			SelectedIndex = selectedIndex - 1;
		}

		private void B_Next_Click(object sender, EventArgs e)
		{
			CancelEventArgs ce = new CancelEventArgs();
			if (NextClick != null)
				NextClick(this, ce);
			if (!ce.Cancel)
				SelectedIndex = selectedIndex + 1;
		}

		private void B_Finish_Click(object sender, EventArgs e)
		{
			if (FinishClick != null)
				FinishClick(this, EventArgs.Empty);
		}

		private void B_Cancel_Click(object sender, EventArgs e)
		{
			if (CancelClick != null)
				CancelClick(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The pages of a <see cref="WizardControl"/>, in order.
	/// </summary>
	public class WizardPageCollection : IEnumerable
	{
		private ArrayList pages = new ArrayList();
		private WizardControl owner;

		internal WizardPageCollection(WizardControl owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return pages.Count; }
		}

		public WizardPage this[int index]
		{
			get { return (WizardPage)pages[index]; }
		}

		public void Add(WizardPage page)
		{
			pages.Add(page);
			owner.AddPage(page);
		}

		public void AddRange(WizardPage[] pageArray)
		{
			foreach (WizardPage page in pageArray)
				Add(page);
		}

		public IEnumerator GetEnumerator()
		{
			return pages.GetEnumerator();
		}
	}
}
