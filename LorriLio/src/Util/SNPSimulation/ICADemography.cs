/*
 * Declares waiting-time draws for CA and RE events, and MoveNext over ref period and time.
 */
namespace LorriLio.Util.SNPSimulation
{
	public interface ICADemography
	{
		double GetTimeToCA(double currentTime, double rateCA, int period);
		double GetTimeToRE(double currentTime, double rateRE);
		bool MoveNext(ref int period, ref double nextTime);
	}
}
