namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// The columns of one serie of a column chart, the i-th standing in the i-th category.
	/// </summary>
	public class ColumnChartSerie : ChartSerie
	{
		public ColumnChartSerie(string name, double[] values) : base(name, Positions(values.Length), values)
		{
		}

		/// <summary>
		/// Bars of the error's length on top of each column.
		/// </summary>
		public void AddPlusErrorBars(double[] errors)
		{
			plusErrors = errors;
		}
	}
}
