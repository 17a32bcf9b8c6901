using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Test
{
	/// <summary>
	/// Test utility.
	/// </summary>
	public class __TestDataUtil
	{
		/// <summary>
		/// Empty constructor; the class holds no state and exposes no members.
		/// </summary>
		public __TestDataUtil()
		{
		}
	}
}
