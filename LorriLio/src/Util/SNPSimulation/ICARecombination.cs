/*
 * Declares recombination setup, a Prepare that returns a double over CANodes, and a Locate that
 * outputs a gamete and a site.
 */
namespace LorriLio.Util.SNPSimulation
{
	public interface ICARecombination
	{
		void Init();
		double Prepare(CANodes[] nodes, int activeNo, int[] MRCA);
		bool Locate(CANodes[] nodes, int[] MRCA, out int whichGamete, out int whichSite);
		double[] RecombinationPDF {get;}
		int[] Hotspots {get;}
		double OverallRecombinationRate {get;}
	}
}
