using System;
using System.Collections;
using System.Windows.Forms;

namespace PowerMarker.Tests.Gui
{
	/// <summary>
	/// Answers the modal dialogs that open while it lives: a file dialog gets the next of the given
	/// paths and OK, any other dialog (a message box) is closed and its title kept in Closed.
	/// </summary>
	sealed class ModalDialogs : IDisposable
	{
		readonly Timer timer = new Timer();
		readonly Queue paths;
		public readonly ArrayList Closed = new ArrayList();

		public ModalDialogs(params string[] paths)
		{
			this.paths = new Queue(paths);
			timer.Interval = 100;
			timer.Tick += Tick;
			timer.Start();
		}

		void Tick(object sender, EventArgs e)
		{
			foreach (Form f in new ArrayList(Application.OpenForms))
			{
				if (!f.Modal || !f.Visible)
					continue;
				Control label = null;
				foreach (Control c in f.Controls)
					if (c is Label && c.Text == "File name:")
						label = c;
				if (label != null && paths.Count > 0)
				{
					foreach (Control c in f.Controls)
						if (c.GetType() == typeof(ComboBox) && Math.Abs(c.Top - label.Top) < 12)
							c.Text = (string)paths.Dequeue();
					((Button)f.AcceptButton).PerformClick();
				}
				else
				{
					Closed.Add(f.Text);
					f.DialogResult = DialogResult.Cancel;
				}
			}
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
