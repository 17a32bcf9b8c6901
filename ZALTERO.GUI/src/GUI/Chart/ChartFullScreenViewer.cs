using System.Drawing;
using System.Windows.Forms;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// A maximized window with one chart of a grid's providers, to zoom into by dragging.
	/// </summary>
	public class ChartFullScreenViewer : Form
	{
		private ScChartControl chartControl;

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
			chartControl.Chart = providers[index].Chart;
			Text = "Chart " + (index + 1) + " of " + providers.Length;
		}
	}
}
