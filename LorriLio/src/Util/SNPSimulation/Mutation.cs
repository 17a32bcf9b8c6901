/*
 * Places mutations on the per-site coalescent trees of a CAResult and returns the resulting 0/1
 * SNP matrix. CAISMMutation picks how many mutations to place, either a Poisson draw from total
 * branch length times the mutation rate or a fixed count, and samples that many distinct sites
 * weighted by tree length. CASNPMutation tries one mutation at every site, but only on branches
 * whose offspring count lies inside a frequency window, and keeps the sites that received one.
 * Both fill a matrix indexed by node Label and site with a preorder walk that copies each node's
 * ancestor state and flips it on the one branch chosen for the mutation.
 */
namespace LorriLio.Util.SNPSimulation
{
	using System;

	using ZALTERO;
	using ZALTERO.Statistics;
	using ZALTERO.Collections;

	// this mutation scheme mimics ISM
	public class CAISMMutation : ICASNPMutation
	{
		private double n;						// current population size
		private int gameteNo;					// #sequences
		private int siteNo;						// #sites
		private ICARandom random;				// RG
		private double totalBranch;				// total branch length; calculated subsequently
		private double[] branchSum;				// branch lengths
		private bool[] done;
		/// <summary>
		/// Rows are node Labels and columns are sites; Evolve allocates it with 2*(GameteNo + 1)
		/// rows.
		/// </summary>
		private int[][] matrix;
		private double mutationRate = 0.00001;
		private bool simulateJustSNPs = false;
		/// <summary>
		/// A positive value fixes the SNP count; otherwise Evolve draws the count.
		/// </summary>
		private int snpNo = -1;

		public int SiteNo
		{
			get
			{
				return this.siteNo;
			}
		}

		public int GameteNo
		{
			get
			{
				return this.gameteNo;
			}
		}

		public double N
		{
			get
			{
				return n;
			}
		}

		public bool SimulateJustSNPs
		{
			get
			{
				return simulateJustSNPs;
			}
		}

		public int SNPNo
		{
			get
			{
				return snpNo;
			}
		}

		public double MutationRate
		{
			get
			{
				return this.mutationRate;
			}
		}

		public CAISMMutation(CABasicInfo bi, double mutationRate, int snpNo)
		{
			this.random = bi.Random;
			this.n = bi.N;
			this.siteNo = bi.SiteNo;
			this.gameteNo = bi.GameteNo;
			this.mutationRate = mutationRate;
			this.snpNo = snpNo;
			this.simulateJustSNPs = (snpNo > 0);
		}

		public CAISMMutation(CABasicInfo bi, double mutationRate) : this(bi, mutationRate, 0)
		{
		}

		public double Theta
		{
			get
			{
				// Scaled mutation rate 4 N mu L summed over all sites; e.g. N = 10000, mu = 1e-5,
				// L = 100 gives 40.
				return 4.0 * this.N * this.mutationRate * this.siteNo;
			}
		}

		public double MutationNoMean
		{
			get
			{
				return this.Theta * CAFunctions.CompuateA(this.gameteNo);
			}
		}

		public double MutationNoVariance
		{
			get
			{
				// Variance is Theta*a1 + Theta^2*a2, while the mean is Theta*a1.
				double t = this.Theta;
				double a1 = CAFunctions.CompuateA(this.gameteNo);
				double a2 = CAFunctions.CompuateA2(this.gameteNo);
				return t * a1 + t * t * a2;
			}
		}


	
		// Why cumulative length instead of time?
		// Actually time is due to RE or CA. So no need to add up the time.
		private void SimulateForSite(CANode node, int siteIndex, double uniform, ref double cumLength)
		{
			// Visits the node, then the left subtree, then the right subtree, so cumLength adds up
			// branch lengths in that order; a root sets state 0 and resets cumLength.
			if (node != null)
			{
				if (node.Ancestral == null)
				{
					this.matrix[node.Label][siteIndex] = 0;
					cumLength = 0;
				}
				else
				{
					cumLength += node.Ancestral.Time - node.Time;
					// Example: branches 0.5 then 0.3 with uniform 0.6. After the first branch 0.5
					// < 0.6, so the state is copied; after the second 0.8 >= 0.6, so that branch
					// gets the flip. done then blocks further flips, while descendants keep
					// copying their ancestor's state.
					if (cumLength < uniform || this.done[siteIndex])
					{
						// maintain the normal case
						if (this.matrix[node.Ancestral.Label][siteIndex] == 0)
							this.matrix[node.Label][siteIndex] = 0;
						else
							this.matrix[node.Label][siteIndex] = 1;
				
					}
					else
					{
						// on this branch
						if (this.matrix[node.Ancestral.Label][siteIndex] == 0)
							this.matrix[node.Label][siteIndex] = 1;
						else
							this.matrix[node.Label][siteIndex] = 0;
			
						this.done[siteIndex] = true;
					}
				}
				SimulateForSite(node.Left, siteIndex, uniform, ref cumLength);
				SimulateForSite(node.Right, siteIndex, uniform, ref cumLength);
			}
		}

		public SNPMatrix Evolve(CAResult car)
		{
			// All working state is reset on each call, so one instance can evolve several results.
			this.totalBranch = 0.0;
			this.branchSum = new double[siteNo];
			this.done = new bool[this.siteNo];
			this.matrix = Functions.New(2*(this.gameteNo + 1), this.siteNo, 0);

			for (int i = 0; i < this.siteNo; ++i)
			{
				this.branchSum[i] = car.Roots[i].BranchSum;
				this.done[i] = false;
				this.totalBranch += this.branchSum[i];
			}

			// For test purpose
			if (this.random is SNPSimRandom)
			{
				// Consumes one draw per site, which shifts every later random value.
				for (int i = 0; i < this.siteNo; ++i)
				{
					double dummy = this.random.NextDouble();
				}
			}

			// The Poisson mean is total branch length times the mutation rate. The count is then
			// clamped to [1, siteNo], so a draw of 0 becomes 1 and a draw above siteNo becomes
			// siteNo.
			if (!this.simulateJustSNPs || this.snpNo <= 0)
				this.snpNo = this.random.NextPoisson(this.totalBranch * this.mutationRate);
			// Check no of SNPs consistency.
			this.snpNo = Math.Min(this.snpNo, siteNo);
			this.snpNo = Math.Max(1, this.snpNo);

			NStat.Init(this.random);
			// Sites are sampled without replacement, weighted by their branch sums, then sorted so
			// that columns keep site order.
			DiscreteSampling sampler = new DiscreteSampling(this.branchSum);
			sampler.WithReplacement = false;
			int[] selectedSiteIndices = sampler.NextArray(this.snpNo);
			Array.Sort(selectedSiteIndices);

			for (int i = 0; i < this.snpNo; ++i)
			{
				// The mutation point is uniform along the total branch length of that site.
				double uniform = this.random.NextDouble() * this.branchSum[selectedSiteIndices[i]];
				double cumLength = 0.0;
				this.SimulateForSite(car.Roots[selectedSiteIndices[i]], selectedSiteIndices[i], uniform, ref cumLength);
			}

			// Only the first GameteNo rows are returned, restricted to the selected site columns.
			int[][] snpPattern = new int[this.GameteNo][];
			for (int j = 0; j < snpPattern.Length; ++j)
				snpPattern[j] = Functions.SubArray(this.matrix[j], new Subset(selectedSiteIndices));

			return new SNPMatrix(this.random, snpPattern, selectedSiteIndices);

		}
	}

	public class CASNPMutation : ICASNPMutation
	{
		private int gameteNo;					// #sequences
		private int siteNo;						// #sites
		private ICARandom random;				// RG
		/// <summary>
		/// A fraction of gametes. Branches whose offspring count is below cutoff*GameteNo or above
		/// (1 - cutoff)*GameteNo carry no mutation.
		/// </summary>
		private double frequencyCutoff = 0.0;
		private double[] branchSum;				// branch lengths
		private bool[] done;
		private int[][] matrix;

		public int SiteNo
		{
			get
			{
				return this.siteNo;
			}
		}

		public int GameteNo
		{
			get
			{
				return this.gameteNo;
			}
		}

		public double FrequencyCutoff
		{
			get
			{
				return this.frequencyCutoff;
			}
		}

		public CASNPMutation(CABasicInfo bi, double cutoff)
		{
			this.random = bi.Random;
			this.siteNo = bi.SiteNo;
			this.gameteNo = bi.GameteNo;
			this.frequencyCutoff = cutoff;
		}

		private void SimulateForSite(CANode node, int siteIndex, double uniform, ref double cumLength)
		{
			if (node != null)
			{
				if (node.Ancestral == null)
				{
					this.matrix[node.Label][siteIndex] = 0;
					cumLength = 0;
				}
				else
				{
					// only this condition is different
					if (node.OffspringNo < this.frequencyCutoff * this.gameteNo
						|| node.OffspringNo > (1.0 - this.frequencyCutoff) * this.gameteNo)
					{
						// maintain the normal case
						if (this.matrix[node.Ancestral.Label][siteIndex] == 0)
							this.matrix[node.Label][siteIndex] = 0;
						else
							this.matrix[node.Label][siteIndex] = 1;
					}
					else
					{
						cumLength += node.Ancestral.Time - node.Time;
						if (cumLength < uniform || this.done[siteIndex])
						{
							// maintain the normal case
							if (this.matrix[node.Ancestral.Label][siteIndex] == 0)
								this.matrix[node.Label][siteIndex] = 0;
							else
								this.matrix[node.Label][siteIndex] = 1;
				
						}
						else
						{
							// on this branch
							if (this.matrix[node.Ancestral.Label][siteIndex] == 0)
								this.matrix[node.Label][siteIndex] = 1;
							else
								this.matrix[node.Label][siteIndex] = 0;
			
							this.done[siteIndex] = true;
						}
					}
				}
				SimulateForSite(node.Left, siteIndex, uniform, ref cumLength);
				SimulateForSite(node.Right, siteIndex, uniform, ref cumLength);
			}
		}

		public SNPMatrix Evolve(CAResult car)
		{
			this.branchSum = new double[siteNo];
			this.done = new bool[this.siteNo];
			this.matrix = Functions.New(2*(this.gameteNo + 1), this.siteNo, 0);

			for (int i = 0; i < this.siteNo; ++i)
			{
				// GetBranchSum receives the same offspring bounds that SimulateForSite applies.
				this.branchSum[i] = car.Roots[i].GetBranchSum(
					this.frequencyCutoff * this.gameteNo, (1.0 - this.frequencyCutoff) * this.gameteNo);
				this.done[i] = false;
			}

			// Each site gets its own uniform point, and done records whether an eligible branch
			// reached it.
			for (int i = 0; i < this.siteNo; ++i)
			{
				double cumLength = 0.0;
				double uniform = this.random.NextDouble() * this.branchSum[i];
				this.SimulateForSite(car.Roots[i], i, uniform, ref cumLength);
			}

			// Sites never marked done are left out of the output.
			IntList sil = new IntList();
			for (int i = 0; i < this.siteNo; ++i)
				if (this.done[i])
					sil.Add(i);
			int[] siteIndices = sil.ToArray();

			int[][] snpPattern = new int[this.GameteNo][];
			for (int j = 0; j < snpPattern.Length; ++j)
				snpPattern[j] = Functions.SubArray(this.matrix[j], new Subset(siteIndices));

			return new SNPMatrix(this.random, snpPattern, siteIndices);
		}
	}
}
