using System.Windows.Forms;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A read-only view of a TextData.
	/// </summary>
	public class JTextView : RichTextBox
	{
		public JTextView()
		{
			ReadOnly = true;
			WordWrap = false;
		}

		public void SetData(TextData data)
		{
			Lines = (string[])data;
		}
	}
}
