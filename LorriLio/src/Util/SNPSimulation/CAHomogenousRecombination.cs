/*
 * Models recombination at one uniform rate along the sequence. The constructor copies the rate,
 * site count, gamete count, N and the random source from a CABasicInfo. Prepare must run before
 * Locate. Prepare asks each node for its length g and the start of its range, sums the lengths
 * into G and returns the total event rate. Locate then uses those arrays to pick a node in
 * proportion to g and a site within it.
 */
using System;
using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{
    public class CAHomogenousRecombination:ICARecombination
    {
        double n;
        int gameteNo;
        int siteNo;
        double recombinationRate;
        ICARandom random;
        int G;
        int[] g;
        int[] giBegin;
        int[] giEnd;
        
        public CAHomogenousRecombination(CABasicInfo bi)
        {
            random = bi.Random;
            siteNo = bi.SiteNo;
            gameteNo = bi.GameteNo;
            n = bi.N;
            recombinationRate = bi.RecombinationRate;
        }
        public double ExpectedRecombinationNo
        {
            get 
            {
                // Product 4·N·rate·sites, e.g. N=100, rate 0.001, 10 sites gives 4.
                return 4 * N * recombinationRate * siteNo;
            }
        }
        public double OverallRecombinationRate
        {
            get 
            {
                return recombinationRate * (siteNo - 1);
            }
        }

        public int GameteNo
        {
            get
            {
                return gameteNo;
            }
        }
        public int SiteNo
        {
            get
            {
                return siteNo;
            }
        }
        public double N
        {
            get
            {
                return n;
            }
        }
        public double RecombinationRate
        {
            get
            {
                return recombinationRate;
            }
        }


        public double[] RecombinationPDF
        {
            get
            {
                // Equal weight on each of the SiteNo-1 gaps between sites, e.g. 5 sites gives four
                // weights of 0.25.
                double[] ret = Functions.New(SiteNo - 1, 1.0 / (SiteNo - 1));
                return ret;
            }
        }
        public int[] Hotspots
        {
            get
            {
                int[] ret = new int[0];
                return ret;
            }
        }
        public void Init()
        {
        }
        public double Prepare(CANodes[] nodes, int activeNo,int[] MRCA)
        {
            // A zero or negative rate returns 0 and leaves g, giBegin, giEnd and G as they were.
            if (recombinationRate <= 0)
                return 0;
            g = new int[nodes.Length];
            giBegin = new int[g.Length];
            giEnd = new int[g.Length];
            G = 0;
            for (int i = 0; i < g.Length; i++)
            {
                g[i] = nodes[i].CalculateG(MRCA, out giBegin[i], out giEnd[i]);
                G +=g[i];
            }
	        // Total rate 2·n·rate·G, e.g. G=10, n=100, rate 0.001 gives 2.
	        return G * 2.0 * n * recombinationRate;
        }

        public bool Locate(CANodes[] nodes,int[] MRCA, out int whichGamete, out int whichSite)
        {
	        double cumSite = 0;
            // rn is uniform in [0, G); the walk below picks the node whose slice of the running
            // sum holds it, e.g. g={3,5} and rn=4 picks node 1.
            double rn = G * random.NextDouble();
	        whichGamete = 0;
	        while(whichGamete < nodes.Length)
	        {
		        cumSite += g[whichGamete];
		        if(rn < cumSite)
                    break;
		        whichGamete++;
	        }
	        // Reached when rn is not below the final sum, e.g. when every g is zero.
	        if(whichGamete >= nodes.Length)
                throw new PGException("CAHomogenousRecombination","Locate","Gamete out of range!");
            // Site is drawn uniformly from [giBegin, giBegin+g) of the chosen node.
            whichSite = giBegin[whichGamete] + (int)(g[whichGamete] * random.NextDouble());
            if (nodes[whichGamete].CountsForExpNumRec(whichSite, MRCA)) return true;
            else return false;
        }

    }
}
