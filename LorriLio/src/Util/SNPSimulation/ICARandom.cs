/*
 * Extends IRandom with bounded integer, Poisson, exponential, normal and gamma draws, and a
 * shuffle over a range of an int array.
 */
using ZALTERO.Statistics;

namespace LorriLio.Util.SNPSimulation
{
	public interface ICARandom : IRandom
	{
		int Next(int max);
		int NextPoisson(double lambda);
		double NextExponential(double lambda);
		double NextNormal(double mean, double variance);
		double NextGamma(double shape);
		void Shuffle(int[] array, int first, int last);
	}
}
