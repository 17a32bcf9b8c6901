using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{		
	///<summary>
	/// interface of simulation-based random number generator
	///</summary>
	public interface ICARandom
	{
		///<summary>
		/// Generate randon number from exponential distribution
		///</summary>
		///<param name="rate">rate parameter of exponential distribution</param>
		///<returns>random value</returns>
		double NextExponential(double rate);

		///<summary>
		/// Get a Uniformly distributed random value
		///</summary>
		///<returns>Uniformly distributed random value</returns>
		double NextUniform();

		///<summary>
		/// Generate a Bernoullin distributed random value
		///</summary>
		///<param name="probability">probability of success in the Bernoullin distribution</param>
		///<param name="scale">scale of the Bernoullin distribution</param>
		///<returns>Bernoullin distributed random value</returns>
		int NextBernoullin(double probability, int scale);

		///<summary>
		/// Generate random value from Possion distribution
		///</summary>
		///<param name="mean">mean of Possion distribution</param>
		///<returns>Possion random value</returns>
		int NextPoisson(double mean);
		
		///<summary>
		/// Shuffle numbers in an array within an interval
		///</summary>
		///<param name="seq">array containing numbers</param>
		///<param name="leftBound">left bound of the interval</param>
		///<param name="rightBound">right bound of the interval</param>
		void Shuffle(int[] seq, int leftBound, int rightBound);
	}
}
