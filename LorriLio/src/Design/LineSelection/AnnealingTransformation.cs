using System;
using ZALTERO.FO;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// Metropolis acceptance of a move that changes the criterion by delta: a move that does not
	/// lower it is always taken, a worse one with probability exp(delta / Temperature).
	/// </summary>
	public class AnnealingTransformation : DoubleUnary
	{
		private double temperature;

		public AnnealingTransformation(double temperature)
		{
			this.temperature = temperature;
		}

		/// <summary>
		/// Current temperature; the searches cool it between schedules
		/// </summary>
		public double Temperature
		{
			get { return temperature; }
			set { temperature = value; }
		}

		public override double Transform(double delta)
		{
			return (delta >= 0) ? 1.0 : Math.Exp(delta / temperature);
		}
	}
}
