/*
 * Estimates haplotype frequencies from unphased genotypes of unrelated samples by
 * expectation-maximization. Init adds each sample's diplotype to a DiplotypeInfoPool, which lists
 * the haplotype pairs compatible with it and drops any that fail the possible-haplotype trees. The
 * HaplotypeInfoPool hands out one shared HaplotypeInfo per distinct haplotype, so every diplotype
 * containing a haplotype reads and updates the same frequency. Each EM round reads Current,
 * accumulates the updated frequencies into Next and a per-diplotype Frequency, and Reset then
 * moves Next into Current before the next round. After Estimate, frequencies, phase assignments,
 * weight matrices and aligned frequency vectors are all read from these pools.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using static ZALTERO.Statistics.Distributions;

namespace LorriLio.Analysis.Summary
{
	public class UnrelatedHE : HE
	{
		//Pool of distinct diplotypes
		#region DiplotypeInfo
		private class DiplotypeInfo
		{
			#region fields
			double frequency;
			Diplotype diplotype;
			HaplotypeInfoPair[] hInfoList;
			IntList iList;
			#endregion

			#region constructors
			/// <summary>
			/// hInfoNo is the number of compatible haplotype pairs left after filtering, and the
			/// constructor only sizes the slots for them; Frequency stays zero until the first EM
			/// round fills it.
			/// </summary>
			public DiplotypeInfo(Diplotype dp, int hInfoNo)
			{
				diplotype = dp;
				frequency = 0;
				hInfoList = new HaplotypeInfoPair[hInfoNo];
				iList = new IntList();
			}
			#endregion
			
			#region properties
			public int Count
			{
				get { return iList.Count; }
			}

			public int[] Indices
			{
				get { return iList.ToArray(); }
			}

			public void AddIndex(int index)
			{
				iList.Add(index);
			}

			public double Frequency
			{
				get { return frequency; }
				set { frequency = value; }
			}

			public Diplotype Diplotype
			{
				get { return diplotype; }
			}

			public HaplotypeInfoPair this[int index]
			{
				get { return hInfoList[index]; }
				set { hInfoList[index] = value; }
			}

			public int HInfoNo
			{
				get { return hInfoList.Length; }
			}
			#endregion

			/// <summary>
			/// Gives each listed pair its posterior probability, the product of its two haplotype
			/// frequencies divided by the diplotype Frequency. After Estimate, Current and
			/// Frequency come from the same round, so the probabilities sum to 1.
			/// </summary>
			public DAssignment[] GetAssignmentList()
			{
				SortedList overlappedList = new SortedList();
				
				for(int i=0; i<HInfoNo; i++)
				{
					HaplotypeInfoPair pair = this[i];
					double prob = (pair.First.Current * pair.Second.Current) / frequency;
					
					DAssignment assignment = new DAssignment(pair.First.Haplotype, pair.Second.Haplotype, prob);
					// SortedList finds keys through DAssignment.CompareTo, and the constructor
					// orders the two haplotypes. The listings (A,B) and (B,A) therefore hit the
					// same key and their probabilities are summed into one assignment.
					int index = overlappedList.IndexOfKey(assignment);
					if(index>=0)
					{
						DAssignment overlapped = (DAssignment) overlappedList.GetKey(index);
						overlapped.Probability += prob;
					}
					else
						overlappedList.Add(assignment, null);
				}
				
				DAssignment[] list = new DAssignment[overlappedList.Count];
				overlappedList.Keys.CopyTo(list, 0);
				return list;
			}
		}
		#endregion
		
		#region DAssignment
		private class DAssignment : IComparable
		{
			#region fields
			Haplotype h1, h2;
			double prob;
			#endregion

			#region constructors
			/// <summary>
			/// Storing the smaller haplotype first makes the assignment independent of the pair's
			/// order, which both the sorted merge and Equals rely on.
			/// </summary>
			public DAssignment(Haplotype h1, Haplotype h2, double
				prob)
			{
				//preserve order
				if(h1.CompareTo(h2)>0)
				{
					this.h1 = h2;
					this.h2 = h1;
				}
				else
				{
					this.h1 = h1;
					this.h2 = h2;
				}
				this.prob = prob;
			}
			#endregion
			
			#region properties
			public Haplotype First
			{
				get { return h1; }
			}
			public Haplotype Second
			{
				get { return h2; }
			}
			public double Probability
			{
				get { return prob; }
				set { prob = value; }
			}
			#endregion

			#region IComparable Members
			public int CompareTo(object obj)
			{
				DAssignment y = (DAssignment) obj;
				
				int x = h1.CompareTo(y.h1);
				if(x!=0) return x;
				return h2.CompareTo(y.h2);
			}
			#endregion

			#region methods
			public override bool Equals(object obj)
			{
				DAssignment assn = (DAssignment) obj;
				return (h1.Equals(assn.h1) && h2.Equals(assn.h2)); 
			}
			public override int GetHashCode()
			{
				// The sum is symmetric, which suits the ordered storage; equal assignments always
				// give equal hashes.
				return h1.GetHashCode()+h2.GetHashCode();
			}
			#endregion
		}
		#endregion

		//Maintain a pool of distinct Haplotypes and keep track of memberships
		#region HaplotypeInfoPar, HaplotypeInfo
		private class HaplotypeInfoPair
		{
			/// <summary>
			/// Both members can be the same HaplotypeInfo for a homozygous pair, and then that
			/// haplotype receives both shares in EM and CHM.
			/// </summary>
			public readonly HaplotypeInfo First, Second;
			public HaplotypeInfoPair(HaplotypeInfo first, HaplotypeInfo second)
			{
				this.First = first;
				this.Second = second;
			}
		}

		private class HaplotypeInfo
		{
			#region fields
			/// <summary>
			/// Current holds the frequency used in the present round. Next collects the update and
			/// only becomes Current when Reset runs.
			/// </summary>
			double current, next;
			Haplotype haplotype;
			#endregion

			//constructors
			public HaplotypeInfo(Haplotype haplotype) 
			{
				this.haplotype = haplotype;
			}

			#region properties
			public double Current
			{
				get { return current; }
				set { current = value; }
			}

			public double Next
			{
				get { return next; }
				set { next = value; }
			}

			public Haplotype Haplotype
			{
				get { return haplotype; }
			}
			#endregion
		}
		#endregion

		#region HaplotypeInfoPool
		private class HaplotypeInfoPool
		{
			#region DefaultEnumerator
			/// <summary>
			/// Yields the Hashtable's values rather than DictionaryEntry items, so a foreach over
			/// the pool gets HaplotypeInfo objects directly.
			/// </summary>
			private class Enum : IEnumerator
			{
				private IDictionaryEnumerator de;

				public Enum(Hashtable ht)
				{
					de = ht.GetEnumerator();
				}

				public void Reset()
				{
					de.Reset();
				}

				public bool MoveNext()
				{
					return de.MoveNext();
				}

				public Object Current
				{
					get { return de.Value; }
				}
			}
			#endregion

			#region fields
			Hashtable infoList;
			#endregion

			#region constructors
			public HaplotypeInfoPool()
			{
				infoList = new Hashtable();
			}
			#endregion

			#region methods
			/// <summary>
			/// Looks each haplotype up by Hashtable key and creates it only when absent. This
			/// sharing of objects lets one EM update reach every diplotype that holds the
			/// haplotype.
			/// </summary>
			public HaplotypeInfoPair Add(HaplotypePair hp)
			{
				HaplotypeInfo first, second;
				
				Object get = infoList[hp.First];
				if(get==null)
				{
					first = new HaplotypeInfo(hp.First);
					infoList.Add(hp.First, first);
				}
				else
					first = (HaplotypeInfo) get;

				get = infoList[hp.Second];
				if(get==null)
				{
					second = new HaplotypeInfo(hp.Second);
					infoList.Add(hp.Second, second);
				}
				else
					second = (HaplotypeInfo) get;
			
				return new HaplotypeInfoPair(first, second);
			}

			public int Count
			{
				get { return infoList.Count; }
			}

			public Haplotype[] HaplotypeList
			{
				get 
				{
					Haplotype[] h = new Haplotype[infoList.Count];
					infoList.Keys.CopyTo(h, 0);
					return h;
				}
			}

			/// <summary>
			/// Must run between EM rounds. Zeroing Next matters because EM only ever adds to it.
			/// </summary>
			public void Reset()
			{
				IDictionaryEnumerator hde = infoList.GetEnumerator();
				while(hde.MoveNext())
				{
					HaplotypeInfo hi = (HaplotypeInfo) hde.Value;
					hi.Current = hi.Next;
					hi.Next = 0;
				}
			}

			/// <summary>
			/// Must run after every diplotype has been added, since each branch reads the
			/// haplotypes or diplotypes already pooled.
			/// </summary>
			public void Init(Loci loci, DiplotypeInfoPool diPool, string initMethod)
			{
				switch(initMethod)
				{
					case "CHM":
						foreach(DiplotypeInfo di in diPool)
						{
							// A diplotype's sample share is split evenly over its 2*HInfoNo
							// haplotype slots. Example: 3 of 10 samples with 2 pairs gives 0.3/4 =
							// 0.075 added to each of 4 slots.
							double freq = di.Count;
							freq /= diPool.TotalCount;
							freq /= 2*di.HInfoNo;
							for(int i=0; i<di.HInfoNo; i++)
							{
								di[i].First.Current += freq;
								di[i].Second.Current += freq;
							}
						}
						break;

					case "LinkEq":
						IDictionaryEnumerator en = infoList.GetEnumerator();
						while(en.MoveNext())
						{
							HaplotypeInfo hi = (HaplotypeInfo) en.Value;
							// Starts from 1 and multiplies in each locus's allele frequency,
							// indexed by the haplotype's allele code. Alleles at 0.6 and 0.3 give
							// 0.18.
							hi.Current = 1;
					
							Haplotype h = hi.Haplotype;
							for(int j=0; j<h.LocusNo; j++)
							{
								Alleles a = loci[j].Alleles;
								hi.Current *= a[h[j]];
							}
						}
						break;

					case "Uniform":
						IDictionaryEnumerator en2 = infoList.GetEnumerator();
						while(en2.MoveNext())
						{
							HaplotypeInfo hi = (HaplotypeInfo) en2.Value;
							hi.Current = 1.0 / infoList.Count;
						}
						break;

					case "Random":
						// A Dirichlet with all parameters 1 draws a uniformly random frequency
						// vector summing to 1. The draws are dealt out in Hashtable enumeration
						// order.
						Dirichlet dir = new Dirichlet(Functions.New(infoList.Count, 1.0));
						double[] thetas = dir.Next();

						int index = 0;
						IDictionaryEnumerator en3 = infoList.GetEnumerator();
						while(en3.MoveNext())
						{
							HaplotypeInfo hi = (HaplotypeInfo) en3.Value;
							hi.Current = thetas[index++];
						}
						break;

					default:
						throw new PGException("UnrelatedHE.HaplotypeInfoPool", "Init", "Unknown initialization type:" + initMethod);
				}
			}

			public Entry[] ToEntryArray()
			{
				Entry[] arr =
					new Entry[infoList.Count];

				IDictionaryEnumerator en = infoList.GetEnumerator();

				int i = 0;
				while(en.MoveNext())
				{
					HaplotypeInfo hi = (HaplotypeInfo) en.Value;
					arr[i] = new Entry(hi.Haplotype, hi.Current);
					i++;
				}

				return arr;
			}

			/// <summary>
			/// Returns 0 for a haplotype the pool never saw, so callers and Align can query any
			/// haplotype.
			/// </summary>
			public double this[Haplotype h]
			{
				get 
				{
					Object get = infoList[h];
					if(get==null)
						return 0;
					else
						return ((HaplotypeInfo) get).Current;
				}
			}
			#endregion

			#region Enumerator
			public IEnumerator GetEnumerator()
			{
				return new HaplotypeInfoPool.Enum(infoList);
			}
			#endregion

			#region Static Methods
			/// <summary>
			/// The sorted merge gives both frequency vectors the same haplotype order. A haplotype
			/// missing from one pool gets 0 in that vector through the indexer.
			/// </summary>
			public static Haplotype[] Align(HaplotypeInfoPool p1, 
				HaplotypeInfoPool p2, out double[] freq1, out double[] freq2)
			{
				//merge into a set (implicitly sorted)
				Set merged = new Set(p1.HaplotypeList, SetType.SortedSet) + new Set(p2.HaplotypeList, SetType.SortedSet);
				
				//get haplotype list
				Haplotype[] haplotypes = new Haplotype[merged.Count];
				freq1 = new double[haplotypes.Length];
				freq2 = new double[haplotypes.Length];
			
				merged.Keys.CopyTo(haplotypes, 0);
				for(int i=0; i<haplotypes.Length; i++)
				{
					freq1[i] = p1[haplotypes[i]];
					freq2[i] = p2[haplotypes[i]];
				}

				return haplotypes;
			}
			#endregion
		}
		#endregion

		#region DiplotypeInfoPool
		private class DiplotypeInfoPool
		{
			#region DefaultEnumerator
			private class Enum : IEnumerator
			{
				private IDictionaryEnumerator de;

				public Enum(Hashtable ht)
				{
					de = ht.GetEnumerator();
				}

				public void Reset()
				{
					de.Reset();
				}

				public bool MoveNext()
				{
					return de.MoveNext();
				}

				public Object Current
				{
					get { return de.Value; }
				}
			}
			#endregion

			#region fields
			/// <summary>
			/// Counts samples, since repeats of a diplotype also increment it; Count counts
			/// distinct diplotypes instead.
			/// </summary>
			int totalCount;
			HaplotypeInfoPool hiPool;
			IHaplotypePairListing listing;
			Hashtable infoList;
			#endregion

			#region Set Possible Haplotypes
			KeyTree leftTree;
			KeyTree rightTree;
			int leftLength;
			int rightLength;

			KeyTree tree;

			/// <summary>
			/// An empty list leaves tree null, and IsValidHaplotype then applies no global
			/// restriction.
			/// </summary>
			public void SetPossibleHaplotypes(Haplotype[] possible)
			{
				if(possible.Length==0)
					tree = null;
				else
				{
					tree = new KeyTree();
					for(int i=0; i<possible.Length; i++)
						tree.Add((int[]) possible[i], null);
				}
			}

			/// <summary>
			/// The lengths are kept only for a side whose array is non-empty. A side left without a
			/// tree disables the bisection test in IsValidHaplotype, because that test needs both
			/// trees.
			/// </summary>
			public void SetPossibleHaplotypes(Haplotype[] left, Haplotype[] right, int leftLength, int rightLength)
			{
				if(left.Length==0) left = null;
				else
				{
					this.leftLength = leftLength;
					leftTree = new KeyTree();
					for(int i=0; i<left.Length; i++)
						leftTree.Add((int[]) left[i], null);
				}

				if(right.Length==0) right = null;
				else
				{
					this.rightLength = rightLength;
					rightTree = new KeyTree();
					for(int i=0; i<right.Length; i++)
						rightTree.Add((int[]) right[i], null);
				}
			}
		
			#endregion

			#region constructors
			public DiplotypeInfoPool(HaplotypeInfoPool hiPool, IHaplotypePairListing listing)
			{
				this.hiPool = hiPool;
				infoList = new Hashtable();
				this.listing = listing;

				totalCount = 0;
			}
			#endregion
		
			#region methods
			private bool IsValidHaplotype(Haplotype h)
			{
				//global possible tree
				if(tree!=null && !tree.Contains((int[]) h)) return false;
				// Passes the left part (the first leftLength loci) and the part selected by
				// Functions.Index(leftLength, rightLength) to the matching trees. These are the
				// loci handed to the two sub-estimates.
				if(leftTree==null || rightTree==null) return true;

				//bisected possiblitly
				Haplotype left = h.SubHaplotype(Functions.Index(leftLength));
				if(!leftTree.Contains((int[]) left)) return false;

				Haplotype right = h.SubHaplotype(Functions.Index(leftLength, rightLength));
				if(!rightTree.Contains((int[]) right)) return false;
			
				return true;
			}
		
			/// <summary>
			/// Nulls out rejected pairs in place and returns how many survive. Add uses that count
			/// to size the DiplotypeInfo and skips the null slots.
			/// </summary>
			private int RemoveImpossiblePairs(HaplotypePair[] hp)
			{
				int count = hp.Length;
			
				for(int i=0; i<hp.Length; i++)
				{
					Haplotype first = hp[i].First;
					Haplotype second = hp[i].Second;

					if(IsValidHaplotype(first) && IsValidHaplotype(second))
						continue;
				
					hp[i] = null;
					count--;
				}

				return count;
			}

			public DiplotypeInfo Add(Diplotype dp, int index)
			{
				// A repeated diplotype only records the new sample index. Its pairs were already
				// enumerated and filtered the first time it was seen.
				if(infoList.ContainsKey(dp))
				{
					DiplotypeInfo di = (DiplotypeInfo) infoList[dp];
					di.AddIndex(index);
					totalCount++;

					return di;
				}

				//this is inefficient, since code will likely to branch even if all haplotype pairs are eligible
				HaplotypePair[] array = listing.GetHaplotypePairList(dp, index);
				int possibleCount = RemoveImpossiblePairs(array);

				DiplotypeInfo diplotype = 
					new DiplotypeInfo(dp, possibleCount);
				diplotype.AddIndex(index);

				int k = 0;
				for(int i=0; i<array.Length; i++)
				{
					//skip impossible haplotype pair
					if(array[i]==null) continue;

					HaplotypeInfoPair hp = hiPool.Add(array[i]);
					// k only advances for kept pairs, so the slots fill densely up to
					// possibleCount.
					diplotype[k++] = hp;
				}

				infoList.Add(dp, diplotype);
				totalCount++;

				return diplotype;
			}

			public int TotalCount
			{
				get { return totalCount; }
			}
			public int Count
			{
				get { return infoList.Count; }
			}

			/// <summary>
			/// Clears the accumulated Frequency, since EM adds into it rather than assigning it.
			/// </summary>
			public void Reset()
			{
				IDictionaryEnumerator de = infoList.GetEnumerator();
				while(de.MoveNext())
				{
					DiplotypeInfo di = (DiplotypeInfo) de.Value;
					di.Frequency = 0;
				}
			}

			public Diplotype[] DiplotypeList
			{
				get
				{
					Diplotype[] d = new Diplotype[infoList.Count];
					infoList.Keys.CopyTo(d, 0);
					return d;
				}
			}
			#endregion

			#region Enumerator
			public IEnumerator GetEnumerator()
			{
				return new DiplotypeInfoPool.Enum(infoList);
			}
			#endregion
		}
		#endregion

		//fields
		IHaplotypePairListing listing;
		Loci loci;
		DiplotypeInfoPool diList;
		HaplotypeInfoPool hiList;
		Entry[] entries;
		string[] labels;
		
		//for output
		int iterationNo=0;
		double likelihood=0;
		Haplotype[] possibleHaplotypeList = null;

		//constructors
		public UnrelatedHE(Loci loci, string[] labels)
		{
			this.loci = loci;
			// The listing enumerates the haplotype pairs for a diplotype from the per-locus allele
			// counts.
			listing = new HaplotypePairListing(loci.GetAlleleNumberList());

			infoList = loci.GetLocusInfoList();
			this.labels = labels;
		}

		/// <summary>
		/// Without explicit labels, rows are labelled from Functions.Index(1, loci.SampleSize), and
		/// GetAssignmentTable looks them up by sample index.
		/// </summary>
		public UnrelatedHE(Loci loci)
			: this(loci, Functions.ToStringArray(Functions.Index(1, loci.SampleSize)))
		{
		}
		
		public string[] Labels
		{
			get { return labels; }
		}

		public override int SampleSize
		{
			get { return loci.SampleSize; }
		}

		public int DiplotypeNo
		{
			get { return diList.Count; }
		}

		public override int LocusNo
		{
			get { return loci.LocusNo; }
		}

		/// <summary>
		/// Reads Current, so a haplotype absent from the pool reports 0.
		/// </summary>
		public override double GetFrequency(Haplotype hap)
		{
			if(hiList==null)
				throw new PGException("UnrelatedHE", "GetFrequency", 
					"Call estimation at first!");
			
			return hiList[hap];
		}

		public override IEnumerator GetEnumerator()
		{
			if(hiList==null)
				throw new PGException("UnrelatedHE", "GetEnumerator",
					"Call estimate at first!");
			
			// The entry array is cached until the next Init clears it.
			if(entries==null)
				entries = hiList.ToEntryArray();
			
			return entries.GetEnumerator();
		}

		/// <summary>
		/// Each diplotype adds Count*log(Frequency). Frequency comes from the Current values used
		/// in the latest EM round, so this is the likelihood of the frequencies going into that
		/// round. Zero frequencies are skipped to avoid log(0).
		/// </summary>
		private double ComputeLikelihood()
		{
			double ll = 0;

			foreach(DiplotypeInfo di in diList)
			{
				double freq = di.Frequency; //freq could be zero!
				if(freq>0)
					ll += di.Count*Math.Log(freq);
			}

			return ll;
		}

		/// <summary>
		/// Rebuilds both pools from scratch, so each Estimate call starts over.
		/// </summary>
		private void Init()
		{
			hiList = new HaplotypeInfoPool();
			entries = null;
			diList = new DiplotypeInfoPool(hiList, listing);
			
			//Valid Haplotype Test - globally
			if(possibleHaplotypeList!=null)
				diList.SetPossibleHaplotypes(possibleHaplotypeList);
			
			// Above BisectionLocusNo, the two halves are estimated first to build the left and
			// right possible-haplotype trees. This must happen before diplotypes are added,
			// because Add filters pairs as it goes.
			if(LocusNo>BisectionLocusNo)
				SetLeftRightPossibleHaplotypeList();

			//add diplotypes to list (haplotype pairs will be added as well)
			//create indices while adding diplotypes; a haplotypic sample is known, and is taken as
			//the homozygote of its haplotype
			Diplotype[] list = loci.IsHaplotypic ? Array.ConvertAll(loci.GetHaplotypeArray(), h => new Diplotype(h, h)) : loci.GetDiplotypeArray();
			for(int i=0; i<list.Length; i++)
				diList.Add(list[i], i);

			hiList.Init(loci, diList, InitMethod);
		}

		protected void Reset()
		{
			hiList.Reset();
			diList.Reset();
		}

		/// <summary>
		/// The E-step and M-step run together: each pair's posterior weight times the diplotype's
		/// sample count, divided by 2N, is added to both haplotypes' Next. Example: with 4 samples,
		/// N=10 and posterior 0.5, each haplotype gets 0.5*4/20 = 0.1.
		/// </summary>
		protected void EM()
		{
			int iteration = 0;
			int sample = SampleSize;

			foreach(DiplotypeInfo diplotype in diList)
			{
				//compute frequency
				for(int j=0; j<diplotype.HInfoNo; j++)
				{
					//the order of iteration does not matter since only the diplotype frequency
					//will be used for further calculation
					HaplotypeInfoPair pair = diplotype[j];
					// The first round relies on the zero set in the DiplotypeInfo constructor;
					// later rounds rely on Reset.
					diplotype.Frequency += pair.First.Current *	pair.Second.Current;
				}
				
				for(int j=0; j<diplotype.HInfoNo; j++)
				{
					//order of iteration does not matter, either
					HaplotypeInfoPair pair = diplotype[j];
					double count = (pair.First.Current * pair.Second.Current * 
						diplotype.Count) / (diplotype.Frequency * sample * 2);
					pair.First.Next += count;
					pair.Second.Next += count;
				}
				iteration++;
			}
		}

		private void SetLeftRightPossibleHaplotypeList()
		{
			UnrelatedHE left;
			UnrelatedHE right;

			// The left half takes LocusNo/2 loci and the right half the rest, so 7 loci split into
			// 3 and 4.
			int bisectedLocus = LocusNo/2;
			int rightLocus = LocusNo-bisectedLocus;

			Loci l1 = loci[new Subset(bisectedLocus)];
			Loci l2 = loci[new Subset(bisectedLocus, rightLocus)];

			left = new UnrelatedHE(l1);  //labeling is unnecessary
			// Sub-estimates copy this estimator's parameters, so a half may bisect again when it
			// still has more than BisectionLocusNo loci; they keep the haplotypes at or above
			// BisectionTrim.
			left.CopyParameter(this);
			left.ReportCutoff = BisectionTrim;
			
			right = new UnrelatedHE(l2);
			right.CopyParameter(this);
			right.ReportCutoff = BisectionTrim;

			left.Estimate(Logger.Empty);
			right.Estimate(Logger.Empty);

			double[] freq;
			// Only haplotypes at or above the report cutoff are returned. The frequency array is
			// discarded.
			Haplotype[] leftH = left.GetHaplotypeList(out freq);
			Haplotype[] rightH = right.GetHaplotypeList(out freq);

			if(leftH.Length==0 || rightH.Length==0)
				throw new PGException("UnrelatedHE", "SetLeftRigthPossibleHaplotypeList",
					"No haplotype has signficant frequency(>" + BisectionTrim + ").");

			diList.SetPossibleHaplotypes(leftH, rightH, bisectedLocus, rightLocus);
		}

		//member
		public override int IterationNo
		{
			get { return iterationNo; }
		}

		public override double Likelihood
		{
			get { return likelihood; }
		}

		public Haplotype[] PossibleHaplotypeList
		{
			get { return possibleHaplotypeList; }
			set { possibleHaplotypeList = value; }
		}

		/// <summary>
		/// Convergence compares the ratio of successive log likelihoods with ConvergenceBound. In
		/// the first pass lastLikelihood is 0, so a nonzero likelihood makes the ratio infinite and
		/// forces a second round. Because the cap is tested with '&gt;', up to MaxIterationNo+1
		/// rounds run.
		/// </summary>
		public override void Estimate(ILogger logger)
		{
			logger.WriteLine("Initializing...");
			Init();
			
			likelihood = 0;
			double lastLikelihood=0;
			iterationNo = 0;

			//EM iteration
			do
			{
				lastLikelihood = likelihood;
				if(iterationNo>MaxIterationNo)
				{
					logger.WriteLine("Maximum number of iterations " + iterationNo + " reached.");
					break;
				}

				// The first round uses the frequencies from Init directly; later rounds first
				// promote the previous round's Next.
				if(iterationNo>0)
					Reset();
				
				EM();
				likelihood = ComputeLikelihood();
				
				logger.WriteLine("Iteration number " + (iterationNo+1) + " Log likelihood = " + likelihood);
				
				iterationNo++;
			} while(Math.Abs(likelihood/lastLikelihood - 1) > ConvergenceBound);

			logger.WriteLine("Convergence reached in " + iterationNo + " iterations."); 
		}
	
		//Assignment
		public TableData GetAssignmentTable(bool assignSinglePhase)
		{
			TableData td = new TableData();
			td.RowHeader = "Index";
			
			td.AddColumn(new TDStringColumn("Assay"));
			td.AddColumn(new TDStringColumn("Genotype"));
			td.AddColumn(new TDStringColumn("Haplotype1"));
			td.AddColumn(new TDStringColumn("Haplotype2"));
			td.AddColumn(new TDNumericColumn("Probablity", ReportPrecision));

			foreach(DiplotypeInfo diplotype in diList)
			{
				Diplotype d = diplotype.Diplotype;
				int[] indices = diplotype.Indices;
			
				DAssignment[] ass = diplotype.GetAssignmentList();
			
				foreach(int index in indices)
				{
					object[] assay = new object[5];
					assay[0] = labels[index];
					assay[1] = d.ToString(infoList, Constants.Dash);

					// Keeps the pair with the strictly highest probability, so the first of tied
					// pairs wins. If no pair has a probability above 0, the haplotype columns stay
					// null.
					if(assignSinglePhase)
					{
						double max = 0;
						for(int i=0; i<ass.Length; i++)
						{
							DAssignment assn = ass[i];
							if(assn.Probability>max)
							{
								assay[2] = assn.First.ToString(infoList, Constants.Dash);
								assay[3] = assn.Second.ToString(infoList, Constants.Dash);
								assay[4] = assn.Probability;

								max = assn.Probability;
							}
						}

						td.AddRow(index+1 /*to start with 1*/, assay);
					}
					else
					{
						// Each pair at or above ReportCutoff gets its own row under the same
						// one-based sample key.
						for(int i=0; i<ass.Length; i++)
						{
							DAssignment assn = ass[i];
							assay[2] = assn.First.ToString(infoList, Constants.Dash);
							assay[3] = assn.Second.ToString(infoList, Constants.Dash);
							assay[4] = assn.Probability;

							if(assn.Probability >= ReportCutoff)
								td.AddRow(index+1 /*to start with 1*/, assay);
						}
					}
				}
			}

			td.SortRowsByKeys(SortingType.Ascending);
			return td;
		}

		/// <summary>
		/// Expected copies of each haplotype in each sample (one row per sample), from the phase
		/// probabilities of the last EM round; only haplotypes with frequency at least cutoff get
		/// a column, and haps and freqs list them in column order.
		/// </summary>
		public CenterSpace.NMath.Core.DoubleMatrix GetHaplotypeWeightMatrix(double cutoff, out Haplotype[] haps, out double[] freqs)
		{
			ArrayList hl = new ArrayList();
			DoubleList fl = new DoubleList();
			// Maps each kept haplotype to its column number, which is also its position in haps
			// and freqs.
			Hashtable columns = new Hashtable();
			foreach(Entry e in this)
				if(e.Frequency >= cutoff)
				{
					columns.Add(e.Haplotype, hl.Count);
					hl.Add(e.Haplotype);
					fl.Add(e.Frequency);
				}
			haps = (Haplotype[])hl.ToArray(typeof(Haplotype));
			freqs = fl.ToArray();

			CenterSpace.NMath.Core.DoubleMatrix x = new CenterSpace.NMath.Core.DoubleMatrix(SampleSize, haps.Length);
			foreach(DiplotypeInfo diplotype in diList)
				foreach(DAssignment assn in diplotype.GetAssignmentList())
					foreach(int index in diplotype.Indices)
					{
						// A homozygous assignment passes both checks for the same column and adds
						// its probability twice, so a sure homozygote contributes 2 copies.
						if(columns.ContainsKey(assn.First))
							x[index, (int)columns[assn.First]] += assn.Probability;
						if(columns.ContainsKey(assn.Second))
							x[index, (int)columns[assn.Second]] += assn.Probability;
					}
			return x;
		}

		#region SummaryStats
		//summary stats
		public static Haplotype[] Align(UnrelatedHE he1, UnrelatedHE he2,
			out double[] freq1, out double[] freq2)
		{
			if(he1.LocusNo!=he2.LocusNo)
				throw new PGException("UnrelatedHE", "Align", "Invalid argument - locus number is not equal!");
			if(he1.hiList==null || he2.hiList==null)
				throw new PGException("UnrelatedHE", "Align", "Call estimate at first!");

			return HaplotypeInfoPool.Align(he1.hiList, he2.hiList, out freq1, out freq2);

		}

		/// <summary>
		/// Aligns the observed haplotypes and the estimated ones on one sorted union, reading each
		/// side's value through its own indexer, before handing both vectors to the distance.
		/// </summary>
		public static double GetDistance(Haplotypes haps, UnrelatedHE he, IDistance distance)
		{
			//merge sets - to align them
			Set merged = new Set(haps.GetUniqueHaplotypeArray(), SetType.SortedSet) + new Set(he.hiList.HaplotypeList, SetType.SortedSet);

			Haplotype[] list = new Haplotype[merged.Count];
			double[] vals = new double[list.Length];
			double[] vals2 = new double[list.Length];

			merged.Keys.CopyTo(list, 0);
			for(int i=0; i<list.Length; i++)
			{
				vals[i] = haps[list[i]];
				vals2[i] = he.hiList[list[i]];
			}

			return distance.GetDistance(vals, vals2);
		}
		#endregion
	}
}
