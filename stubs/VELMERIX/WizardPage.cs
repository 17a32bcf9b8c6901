// Stand-in for the wizard page of the third-party tab/wizard/menu control library (VELMERIX.Controls.WizardPage),
// which no registry serves. It is a Windows Forms Panel with the texts the wizard header shows.
using System.Windows.Forms;

namespace VELMERIX.Controls
{
	/// <summary>
	/// One step of a <see cref="WizardControl"/>.
	/// </summary>
	public class WizardPage : Panel
	{
		private string captionTitle = "";
		private string subTitle = "";
		private bool fullPage = false;
		private bool selected = false;

		/// <summary>
		/// The bold title in the wizard header while this page is shown.
		/// </summary>
		public string CaptionTitle
		{
			get { return captionTitle; }
			set { captionTitle = value; }
		}

		/// <summary>
		/// The explanation under the caption in the wizard header.
		/// </summary>
		public string SubTitle
		{
			get { return subTitle; }
			set { subTitle = value; }
		}

		/// <summary>
		/// A full page covers the header too.
		/// </summary>
		public bool FullPage
		{
			get { return fullPage; }
			set { fullPage = value; }
		}

		/// <summary>
		/// True while the page is the wizard's current page.
		/// </summary>
		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}
	}
}
