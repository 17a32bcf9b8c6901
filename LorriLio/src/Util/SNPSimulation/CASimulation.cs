using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Class for coalescence simulation of a random sample of gamete. For example, suppose n
	/// haplotypes are sampled from one homogenous random mating population with the
	/// constant effective size N. The simulation starts from the 1-st generation.
	/// Two possible events occur in each generation, namely, a coalescent event, C, or a
	/// recombination event, R, whose event rates are 4*N/n(n-1) and rho, respectively and m
	/// is a haploid individual. This corresponse the Hudson's model (see Hudson 1990 for
	/// more details). The passing probabilities of C are from -ln(U)/rate, where U is a
	/// random variable uniformly distributed in (0,1). One step of each generation is
	/// divided into two phases, coalescent phase, in which C is checked, and then
	/// recombination phase, in which R is checked. In each phase, the data is relabeled to
	/// reflect the structure of the tree obtained in the last generation. If both C and R
	/// occur in the phase, we delete all labels so that we can resume next generation.
	///</summary>
	public partial class CASimulation
	{

		private int gameteNo;
		private int siteNo;

		///<summary>
		/// Getter of gametes for simulation
		///</summary>
		public int GameteNo
		{
			get
			{
				return this.gameteNo;
			}
		}
		///<summary>
		/// Getter of sites for simulation
		///</summary>
		public int SiteNo
		{
			get
			{
				return this.siteNo;
			}
		}
		private ICARandom random;
		private ICADemography demography;
		private ICARecombination recombination;

		///<summary>
		/// Create a coalescence simulation model for given parameters
		///</summary>
		///<param name="bi">basic simulation info</param>
		///<param name="recombination">recombination model</param>
		///<param name="demography">demographic model</param>
		public CASimulation(CABasicInfo bi, ICARecombination recombination, ICADemography demography)
		{
			this.gameteNo = bi.GameteNo;
			this.siteNo = bi.SiteNo;
			this.random = bi.Random;
			this.demography = demography;
			this.recombination = recombination;
		}

		private IntList activeGametes; // active gamete index
		private CANode[] treeRoots; // array to store the members of the trees, the last common sequences
		private int[] MRCA; // number of descendants
		private int[] recList; // record of number of recombination for every recombinaiton intervals

		/// <summary>
		/// Indexer for accessing through sites
		/// </summary>
		/// <param name="gameteIndex">gamete index</param>
		///<returns>Nodes for a gamete</returns>
		private CANodes this[int gameteIndex]
		{
			get
			{
				return (CANodes) this.nodes[gameteIndex];
			}
		}

		/// <summary>
		/// Indexer for accessing sites
		/// </summary>
		/// <param name="gameteIndex">gamete index</param>
		/// <param name="siteIndex">site index</param>
		///<returns>node</returns>
		private CANode this[int gameteIndex, int siteIndex]
		{
			get
			{
				return ((CANodes) this.nodes[gameteIndex])[siteIndex];
			}
		}

		private ArrayList nodes; // collection of nodes

		private double currentTime; // current running time
		private int caNo; // number of coalescences
		private int reNo; // number of recombinations
		private int ereNo; // number of effective recombinations
		private int period; // period id

		/// <summary>
		/// Init resets all per-run state, so one instance can run MakeCoalescence more than once.
		/// Every gamete starts active, and every site starts ancestral with MRCA equal to gameteNo.
		/// </summary>
		private void Init()
		{
			// initialize and fill nodes
			this.nodes = new ArrayList();
			this.activeGametes = new IntList();
			// There is one recombination counter per gap between neighbouring sites, so siteNo
			// sites give siteNo - 1 entries.
			this.recList = Functions.New(this.siteNo - 1, 0);
			for (int i = 0; i < this.gameteNo; i++)
				this.activeGametes.Add(i);
			this.treeRoots = new CANode[this.siteNo];
			// MRCA[j] counts the lineages still carrying site j. It starts at gameteNo because
			// every sampled gamete carries every site.
			this.MRCA = Functions.New(this.siteNo, this.gameteNo);

			for (int i = 0; i < this.gameteNo; i++)
			{
				// The first gameteNo entries of nodes are the sampled gametes. Any later entries
				// are appended behind them, so their position equals NextAvailable at the moment
				// they are added.
				this.nodes.Add(new CANodes(this.siteNo, i));
				for (int j = 0; j < this.siteNo; j++)
				{
					CANode node = this[i, j];
					node.IsAncestral = true;
				}// end for
			} // end for

			// initialize necessary parameters			
			this.currentTime = 0;
			this.caNo = 0;
			this.reNo = 0;
			this.ereNo = 0;
			this.period = 1;
		}

		/// <summary>
		/// Generate an array of nodes for average sequences
		/// </summary>
		public CAResult MakeCoalescence(ILogger logger)
		{
			logger.WriteLine("Initializing...");
			Init();
			this.recombination.Init();
			// The loop runs until a single active lineage is left. With gameteNo of 1 or less, no
			// generation runs at all.
			while(this.ActiveNo > 1)
				DoEachGeneration(logger);
			logger.WriteLine("Removing superflous nodes...");
			// The clean-up steps must run in this order. Roots are searched only after
			// pass-through nodes are spliced out, and relabelling walks from those roots.
			RemoveSuperflousNodes();
			logger.WriteLine("Setting up roots...");
			SetupRoots();
			logger.WriteLine("Relabeling nodes...");
			RelabelNodes();
			CANodes[] nodes = new CANodes[this.nodes.Count];
			for(int i = 0; i < nodes.Length; i++)
				nodes[i] = this[i];
			return new CAResult(nodes, treeRoots, recList, recombination.RecombinationPDF, recombination.Hotspots, caNo, reNo, ereNo);
		}

		private CANodes[] ActiveNodes
		{
			get
			{
				CANodes[] nodes = new CANodes[this.ActiveNo];
				for(int i = 0; i < nodes.Length; i++)
					nodes[i] = this[activeGametes[i]];
				return nodes;
			}
		}

		private int ActiveNo
		{
			get
			{
				return this.activeGametes.Count;
			}
		}

		private void DoEachGeneration(ILogger logger)
		{
			// local variables
			double recombinationRateSum = recombination.Prepare(this.ActiveNodes, this.ActiveNo, this.MRCA);
			// The coalescence rate is k(k-1)/2 for k active lineages. For example, 5 lineages give
			// a rate of 10.
			double coalescenceRate = (double) this.ActiveNo * (double) (this.ActiveNo-1) / 2.0;
			double totalRate = recombinationRateSum + coalescenceRate;
		
			double timeToCA = this.demography.GetTimeToCA(currentTime, coalescenceRate, period);
			double timeToRE = this.demography.GetTimeToRE(currentTime, recombinationRateSum);
		
			// When the next event would fall past the end of the current period, MoveNext moves
			// the time to that end instead; no event happens, and the loop samples again under the
			// new period.
			double nextTime = currentTime + Math.Min(timeToCA, timeToRE);
			if(this.demography.MoveNext(ref period, ref nextTime))
			{
				currentTime = nextTime;
				return;
			}

			bool isCA;

			// A tie goes to recombination.
			if(timeToCA < timeToRE)
			{
				isCA = true;
				currentTime += timeToCA;
				caNo ++;
			}
			else
			{
				isCA = false;
				currentTime += timeToRE;
				reNo ++;
			}

			if (isCA == true)
				DoCoalescence(logger);	// coalescence occurs
			else
				DoRecombination(logger); // recombination occurs
		}

		private int NextAvailable
		{
			get
			{
				return this.nodes.Count;
			}
		}

		/// <summary>
		/// Splicing out one pass-through node can expose another, so the scan repeats until a full
		/// pass removes nothing.
		/// </summary>
		private void RemoveSuperflousNodes()
		{
			bool flag = true;
			while (flag)
			{
				flag = false;
				for (int i = 0; i < this.NextAvailable; i++)
				{
					for (int j = 0; j < this.siteNo; j++)
					{
						CANode node = this[i, j];
						switch (node.Type)
						{
							case CANodeType.Isolated:
							case CANodeType.Tip:
							case CANodeType.Internal:
							case CANodeType.Root:
								break;
							case CANodeType.LeftSuperflous:
								flag = true;
								node.RemoveFromLeft();
								break;
							case CANodeType.RightSuperflous:
								flag = true;
								node.RemoveFromRight();
								break;
							case CANodeType.LeftRoot:
								// A node with only a left child and no parent sits above the real
								// root. Cutting the child's parent link turns that child into the
								// root.
								node.Left.Ancestral = null;
								break;
							case CANodeType.RightRoot:
								node.Right.Ancestral = null;
								break;
							default:
								// A node with both children null but a parent is reported as Tip,
								// so every CANodeType is handled above. Only an unknown enum value
								// can reach this throw.
								throw new PGException("CASimulation", "RemoveSuperflousNodes", "Strange!");
						}
					} // end for j
				} // end for i
			}
		}
		
		/// <summary>
		/// If a site has more than one node that looks like a root, the one with the highest index
		/// wins.
		/// </summary>
		private void SetupRoots()
		{
			for(int i = 0; i < this.siteNo; i++)
			{
				for(int j = 0; j < this.NextAvailable; j++)
				{
					CANode node = this[j, i];
					if(node.IsRoot)
						this.treeRoots[i] = node;
				}
			}
		}
		
		private void RelabelNodes()
		{
			for(int i = 0; i < this.siteNo; i++)
			{
				// Tips keep their gamete index as their label, so internal labels start at
				// gameteNo to avoid clashes. The count restarts for each site's tree.
				int number = this.gameteNo;
				CANode.Relabel(this.treeRoots[i], ref number);
				CANode.CountOffspring(this.treeRoots[i]);
			}
		}
	}
}
