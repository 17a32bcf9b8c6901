namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Ewens' constants of a sample, as CABasicInfo.A and A2 give them for its own gamete number
	///</summary>
	public static class CAFunctions
	{
		///<summary>
		/// Sum of 1/i for i from 1 to n-1
		///</summary>
		///<param name="n">number of gametes</param>
		///<returns>Ewens' A</returns>
		public static double CompuateA(int n)
		{
			return new CABasicInfo(n, 0, 0, 0, null).A;
		}

		///<summary>
		/// Sum of 1/i^2 for i from 1 to n-1
		///</summary>
		///<param name="n">number of gametes</param>
		///<returns>Ewens' A2</returns>
		public static double CompuateA2(int n)
		{
			return new CABasicInfo(n, 0, 0, 0, null).A2;
		}
	}
}
