using LorriLio.Design.LineSelection;

namespace LorriLio.GUI {
	public partial class CoreSetControl {
		/// <summary>
		/// The criteria chosen in the report list, in list order, as the script writes them
		/// ("#1", "#3").
		/// </summary>
		private PondInt[] GetReport() {
			PondInt[] report = new PondInt[LB_Report.SelectedIndices.Count];
			for (int i = 0; i < report.Length; i++)
				report[i] = new PondInt(LB_Report.SelectedIndices[i]);
			return report;
		}
	}
}
