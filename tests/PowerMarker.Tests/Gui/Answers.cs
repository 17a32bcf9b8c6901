using System;
using System.Collections;
using System.Windows.Forms;

namespace PowerMarker.Tests.Gui
{
	/// <summary>
	/// Answers the modal dialogs that open on this thread while it lives: a file dialog gets the
	/// next of the given paths, any other dialog goes to the answer, and one the answer leaves is
	/// closed with Cancel. The titles of the other dialogs are kept in Seen. An answer may open
	/// another dialog, which is answered in turn.
	/// </summary>
	sealed class Answers : IDisposable
	{
		readonly Timer timer = new Timer();
		readonly Queue paths;
		readonly Func<Form, bool> answer;
		readonly ArrayList busy = new ArrayList();
		public readonly ArrayList Seen = new ArrayList();

		public Answers(Func<Form, bool> answer, params string[] paths)
		{
			this.answer = answer;
			this.paths = new Queue(paths);
			timer.Interval = 100;
			timer.Tick += Tick;
			timer.Start();
		}

		void Tick(object sender, EventArgs e)
		{
			foreach (Form f in new ArrayList(Application.OpenForms))
			{
				if (!f.Modal || !f.Visible || busy.Contains(f))
					continue;
				busy.Add(f);
				ComboBox fileName = FileNameBox(f);
				if (fileName != null && paths.Count > 0)
				{
					fileName.Text = (string)paths.Dequeue();
					((Button)f.AcceptButton).PerformClick();
					continue;
				}
				Seen.Add(f.Text);
				// Posted, so that a dialog it opens is answered by the next ticks.
				f.BeginInvoke(new MethodInvoker(() =>
				{
					if (!answer(f))
						f.DialogResult = DialogResult.Cancel;
				}));
			}
		}

		/// <summary>
		/// The file name box of a file dialog: the combo box beside the "File name:" label.
		/// </summary>
		static ComboBox FileNameBox(Form f)
		{
			foreach (Control label in f.Controls)
				if (label is Label && label.Text == "File name:")
					foreach (Control c in f.Controls)
						if (c.GetType() == typeof(ComboBox) && Math.Abs(c.Top - label.Top) < 12)
							return (ComboBox)c;
			return null;
		}

		/// <summary>
		/// Clicks the named button of a form.
		/// </summary>
		public static void Click(Form f, string name)
		{
			((Button)f.Controls.Find(name, true)[0]).PerformClick();
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
