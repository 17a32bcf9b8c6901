using System.Drawing;
using System.Windows.Forms;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A maximized window with one chart of a grid's providers, to zoom into by dragging; Left and Right
	/// (or Page Up and Page Down) go to the previous and next chart, Escape closes.
	/// </summary>
	public class ChartFullScreenViewer : Form
	{
		private ScChartControl chartControl;
		private IChartProvider[] providers = new IChartProvider[0];
		private int index = -1;

		public ChartFullScreenViewer()
		{
			chartControl = new ScChartControl();
			chartControl.BackColor = Color.White;
			chartControl.Dock = DockStyle.Fill;
			chartControl.DragZoom = true;
			chartControl.InnerControl.ShowToolTip = true;
			Controls.Add(chartControl);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			WindowState = FormWindowState.Maximized;
			Text = "Chart";
		}

		/// <summary>
		/// Shows the chart of the provider at the index.
		/// </summary>
		public void SetChart(IChartProvider[] providers, int index)
		{
			this.providers = providers;
			ShowChart(index);
		}

		private void ShowChart(int index)
		{
			this.index = index;
			chartControl.Zoom(1);
			chartControl.Chart = providers[index].Chart;
			Text = "Chart " + (index + 1) + " of " + providers.Length;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(keyData == Keys.Escape)
			{
				Close();
				return true;
			}
			if((keyData == Keys.Left || keyData == Keys.PageUp) && index > 0)
			{
				ShowChart(index - 1);
				return true;
			}
			if((keyData == Keys.Right || keyData == Keys.PageDown) && index >= 0 && index < providers.Length - 1)
			{
				ShowChart(index + 1);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
