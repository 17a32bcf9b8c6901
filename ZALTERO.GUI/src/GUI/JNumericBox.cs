using System;
using System.Windows.Forms;

namespace ZALTERO.GUI
{
	/// <summary>
	/// A text box for a number, shown with Precision decimals. Minimum and Maximum give the valid range,
	/// which the bound NumericOption checks.
	/// </summary>
	public class JNumericBox : TextBox
	{
		private double minimum = 0;
		private double maximum = 0;
		private int precision = 0;

		#region Properties
		/// <summary>
		/// The number typed in the box; NaN when the text is not a number.
		/// </summary>
		public double Value
		{
			get
			{
				double d;
				if(double.TryParse(Text.Trim(), out d))
					return d;
				return double.NaN;
			}
			set { Text = value.ToString("F" + precision); }
		}

		public double Minimum
		{
			get { return minimum; }
			set { minimum = value; }
		}

		public double Maximum
		{
			get { return maximum; }
			set { maximum = value; }
		}

		/// <summary>
		/// Number of decimals shown.
		/// </summary>
		public int Precision
		{
			get { return precision; }
			set { precision = value; }
		}
		#endregion
	}
}
