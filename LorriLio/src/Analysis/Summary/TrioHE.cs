/*
 * Estimates haplotype frequencies from parent-child trios by expectation-maximization. Init builds
 * one HaplotypeInfoPool holding a single HaplotypeInfo per distinct haplotype, and a
 * FamilyInfoPool whose families reference those shared objects for each haplotype configuration
 * their genotypes allow. Each EM pass sums, per family, the products of Current frequencies, then
 * adds each configuration's share into Next of its haplotypes. Reset moves Next into Current and
 * zeroes family frequencies. Estimate repeats Reset, EM and ComputeLikelihood until the log
 * likelihood settles or the iteration limit is passed; GetFrequency, GetEnumerator, Align and
 * GetDistance then read the Current values.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;
using ZALTERO.Collections;

namespace LorriLio.Analysis.Summary 
{
	/// <summary>
	/// 3Point ML haplotype estimation.
	/// </summary>
	public class TrioHE : HE
	{
		#region Class HaplotypeInfo

		/// <summary>
		/// Per-haplotype state for one EM pass: Current is the frequency read while computing
		/// family probabilities, and Next accumulates the updated frequency from every family that
		/// references this object until the pool's Reset moves it into Current.
		/// </summary>
		private class HaplotypeInfo
		{
			private double current;
			private double next;
			private Haplotype haplotype;

			public HaplotypeInfo(Haplotype haplotype)
			{
				this.haplotype = haplotype;
			}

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
		}

		#endregion
			
		#region Class TetraHaplotype

		/// <summary>
		/// Holds the four haplotypes of one trio configuration: in FamilyInfoPool.Add, First and
		/// Second are the child's pair, Third is the father's other haplotype and Fourth is the
		/// mother's other haplotype.
		/// </summary>
		private class TetraHaplotype
		{
			public readonly Haplotype First;
			public readonly Haplotype Second;
			public readonly Haplotype Third;
			public readonly Haplotype Fourth;

			public TetraHaplotype(Haplotype first, Haplotype second, Haplotype third, Haplotype fourth)
			{
				First = first;
				Second = second;
				Third = third;
				Fourth = fourth;
			}
		}

		#endregion

		#region Class TetraHaplotypeInfo

		/// <summary>
		/// Same four slots as TetraHaplotype, but pointing at the pooled HaplotypeInfo objects so
		/// that EM reads and updates the shared frequencies directly.
		/// </summary>
		private class TetraHaplotypeInfo
		{
			public readonly HaplotypeInfo First;
			public readonly HaplotypeInfo Second;
			public readonly HaplotypeInfo Third;
			public readonly HaplotypeInfo Fourth;
			
			public TetraHaplotypeInfo(HaplotypeInfo first, HaplotypeInfo second, HaplotypeInfo third, HaplotypeInfo fourth)
			{
				First = first;
				Second = second;
				Third = third;
				Fourth = fourth;
			}
		}

		#endregion

		#region Class HaplotypeInfoPair

		/// <summary>
		/// Child-only counterpart of TetraHaplotypeInfo, used when parents are not estimated.
		/// </summary>
		private class HaplotypeInfoPair
		{
			public readonly HaplotypeInfo First;
			public readonly HaplotypeInfo Second;

			public HaplotypeInfoPair(HaplotypeInfo first, HaplotypeInfo second)
			{
				First = first;
				Second = second;
			}
		}

		#endregion

		#region Class HaplotypeInfoPool

		/// <summary>
		/// Maps each haplotype to the one HaplotypeInfo shared by all families, so frequency
		/// updates from different families accumulate in the same object.
		/// </summary>
		private class HaplotypeInfoPool
		{
			/// <summary>
			/// Keys are Haplotype objects and values are HaplotypeInfo; lookups rely on the
			/// Hashtable's key equality, and a missing key reads as null.
			/// </summary>
			private Hashtable infoList;

			public HaplotypeInfoPool() 
			{
				infoList = new Hashtable();				
			}

			/// <summary>
			/// Add four haplotypes to the pool.
			/// </summary>
			/// <param name="th">four haplotypes</param>
			/// <returns>created object</returns>
			public TetraHaplotypeInfo Add(TetraHaplotype th)
			{
				HaplotypeInfo first, second, third, fourth;

				// The same lookup-or-create step runs for each slot. A haplotype appearing twice
				// in one configuration, such as in a homozygous child, resolves to the same
				// HaplotypeInfo both times, so EM adds that configuration's share to it twice.
				object obj = infoList[th.First];
				if (obj == null) 
				{
					first = new HaplotypeInfo(th.First);
					infoList.Add(th.First, first);
				} 
				else 
				{
					first = (HaplotypeInfo)obj;
				}

				obj = infoList[th.Second];
				if (obj == null) 
				{
					second = new HaplotypeInfo(th.Second);
					infoList.Add(th.Second, second);
				} 
				else 
				{
					second = (HaplotypeInfo)obj;
				}

				obj = infoList[th.Third];
				if (obj == null) 
				{
					third = new HaplotypeInfo(th.Third);
					infoList.Add(th.Third, third);
				} 
				else 
				{
					third = (HaplotypeInfo)obj;
				}

				obj = infoList[th.Fourth];
				if (obj == null) 
				{
					fourth = new HaplotypeInfo(th.Fourth);
					infoList.Add(th.Fourth, fourth);
				} 
				else 
				{
					fourth = (HaplotypeInfo)obj;
				}

				return new TetraHaplotypeInfo(first, second, third, fourth);
			}

			/// <summary>
			/// Add haplotype pair to the pool.
			/// </summary>
			/// <param name="hp">haplotype pair</param>
			/// <returns>created object</returns>
			public HaplotypeInfoPair Add(HaplotypePair hp)
			{
				HaplotypeInfo first, second;
				object obj = infoList[hp.First];
				if (obj == null) 
				{
					first = new HaplotypeInfo(hp.First);
					infoList.Add(hp.First, first);
				} 
				else 
				{
					first = (HaplotypeInfo)obj;
				}

				obj = infoList[hp.Second];
				if (obj == null) 
				{
					second = new HaplotypeInfo(hp.Second);
					infoList.Add(hp.Second, second);
				} 
				else 
				{
					second = (HaplotypeInfo)obj;
				}

				return new HaplotypeInfoPair(first, second);
			}
			
			public int Count
			{
				get { return infoList.Count; }
			}

			/// <summary>
			/// Return list of haplotypes with their current frequencies.
			/// </summary>
			/// <returns>entry array</returns>
			public HE.Entry[] ToEntryArray() 
			{
				// Entries come out in Hashtable enumeration order, which is not sorted, and each
				// carries the Current frequency at the time of the call.
				HE.Entry[] entries = new HE.Entry[infoList.Count];
				IDictionaryEnumerator ie = infoList.GetEnumerator();
				int count = 0;
				while(ie.MoveNext()) 
				{
					HaplotypeInfo hi = (HaplotypeInfo)ie.Value;
					entries[count++] = new HE.Entry(hi.Haplotype, hi.Current);
				}
				return entries;
			}

			/// <summary>
			/// Initialize haplotype pool.
			/// </summary>
			/// <param name="trioLoci">trio loci</param>
			/// <param name="initMethod">initialization method</param>
			public void Init(TrioLoci trioLoci, string initMethod)
			{
				// Sets the starting Current of every pooled haplotype. It must run after all
				// families are added, because only haplotypes already in the pool receive a value.
				switch(initMethod) 
				{
						#region Case: LinkEq.
					case "LinkEq":
					{
						IDictionaryEnumerator ie = infoList.GetEnumerator();
						Loci parentLoci = trioLoci.GetParentLoci();
						while(ie.MoveNext()) 
						{
							HaplotypeInfo hi = (HaplotypeInfo)ie.Value;
							// Current starts at 1 and is multiplied by the parents' frequency of
							// this haplotype's allele at each locus; for example, alleles with
							// frequencies 0.3 and 0.5 give 0.15. The values are not rescaled to
							// sum to 1 over the pool.
							hi.Current = 1.0;
							hi.Next = 0.0;
							Haplotype h = hi.Haplotype;
							for(int i=0; i<h.LocusNo; i++) 
							{
								Alleles alleles = parentLoci[i].Alleles;
								hi.Current *= alleles[h[i]];
							}
						}
						break;
					}
						#endregion
						#region Case: Uniform
					case "Uniform": 
					{
						IDictionaryEnumerator ie = infoList.GetEnumerator();
						while(ie.MoveNext()) 
						{
							HaplotypeInfo hi = (HaplotypeInfo)ie.Value;
							// Every haplotype gets the same share; with 4 pooled haplotypes, each
							// starts at 0.25.
							hi.Current = 1.0 / infoList.Count;
						}
						break;
					}
						#endregion
						#region Case: Random
					case "Random": 
					{
						// Draws one vector from a Dirichlet distribution whose parameters come
						// from Functions.New(count, 1.0), and hands its entries out in Hashtable
						// enumeration order.
						Dirichlet dirichlet = new Dirichlet(Functions.New(infoList.Count, 1.0));
						double[] frequencies = dirichlet.Next();
						int count = 0;
						IDictionaryEnumerator ie = infoList.GetEnumerator();
						while(ie.MoveNext()) 
						{
							HaplotypeInfo hi = (HaplotypeInfo)ie.Value;
							hi.Current = frequencies[count++];
						}
						break;
					}
						#endregion
					default:
						// Any other method name, including null, ends initialization with this
						// exception.
						throw new PGException("TrioHE.HaplotypeInfoPool", "Init", "Unknown initialization type:" + initMethod);
				}
			}

			/// <summary>
			/// Copy next to current.
			/// </summary>
			public void Reset()
			{
				// Ends one EM step: the frequencies accumulated in Next become Current for the
				// next pass, and Next is zeroed so that the pass can add into it again.
				IDictionaryEnumerator ie = infoList.GetEnumerator();
				while(ie.MoveNext()) 
				{
					HaplotypeInfo hi = (HaplotypeInfo)ie.Value;
					hi.Current = hi.Next;
					hi.Next = 0;
				}
			}

			/// <summary>
			/// get Haplotype list of pool.
			/// </summary>
			public Haplotype[] HaplotypeList
			{
				get 
				{
					// The order follows the Hashtable's key collection and is not sorted.
					Haplotype[] results = new Haplotype[infoList.Count];
					infoList.Keys.CopyTo(results, 0);
					return results;
				}
			}
			/// <summary>
			/// Gets haplotype frequency in pool.
			/// </summary>
			/// <param name="h">haplotype</param>
			/// <returns>haplotype frequency</returns>
			public double this[Haplotype h]
			{
				get
				{
					// Haplotypes outside the pool read as frequency 0 instead of failing, which
					// lets Align and GetDistance handle haplotypes present on only one side.
					object obj = infoList[h];
					if (obj == null) 
					{
						return 0.0;
					} 
					else 
					{
						return ((HaplotypeInfo)obj).Current;
					}
				}
			}

			///<summary>
			///align two haplotype infos
			///</summary>
			public static Haplotype[] Align(HaplotypeInfoPool p1, HaplotypeInfoPool p2, out double[] freq1, out double[] freq2) 
			{
				// Both pools' haplotypes are combined into a sorted set that gives one shared
				// ordering; each haplotype then gets its frequency in each pool, with 0 where a
				// pool lacks it.
				Set set = new Set(p1.HaplotypeList, SetType.SortedSet) + new Set(p2.HaplotypeList, SetType.SortedSet);
				Haplotype[] haps = new Haplotype[set.Count];
				freq1 = new double[haps.Length];
				freq2 = new double[haps.Length];
				set.Keys.CopyTo(haps, 0);
				for(int i=0; i<haps.Length; i++) 
				{
					freq1[i] = p1[haps[i]];
					freq2[i] = p2[haps[i]];
				}
				return haps;
			}
		}

		#endregion
	
		#region Class FamilyInfo

		/// <summary>
		/// Holds one family's compatible configurations, either as pairs (child only) or as tetra
		/// sets (with parents), depending on which constructor built it. Frequency is the family
		/// probability summed during the current EM pass.
		/// </summary>
		private class FamilyInfo
		{
			private double frequency;
			private int index;
			private HaplotypeInfoPair[] hInfoList2;
			private TetraHaplotypeInfo[] hInfoList4;

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="hInfoList">haplotype information</param>
			public FamilyInfo(int index, TetraHaplotypeInfo[] hInfoList)
			{
				this.index = index;
				this.frequency = 0;
				this.hInfoList4 = hInfoList;
			}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="hInfoList">haplotype information</param>
			public FamilyInfo(int index, HaplotypeInfoPair[] hInfoList)
			{
				this.index = index;
				this.frequency = 0;
				this.hInfoList2 = hInfoList;
			}

			/// <summary>
			/// Gets or sets the family frequency
			/// </summary>
			public double Frequency
			{
				get { return frequency; }
				set { frequency = value; }
			}

			/// <summary>
			/// Valid only for families built with the TetraHaplotypeInfo constructor; for
			/// pair-built families the tetra array is null, and the reverse holds for GetPairInfo.
			/// </summary>
			public TetraHaplotypeInfo GetTetraInfo(int index)
			{
				return hInfoList4[index];				
			}

			public HaplotypeInfoPair GetPairInfo(int index)
			{
				return hInfoList2[index];
			}

			/// <summary>
			/// Reports the length of whichever array the constructor filled, so EM can loop over
			/// configurations without knowing the family kind.
			/// </summary>
			public int HInfoNo
			{
				get 
				{ 
					if (hInfoList2 != null)
					{
						return hInfoList2.Length;
					}
					else
					{
						return hInfoList4.Length;
					}
				}
			}
		}

		#endregion

		#region Class FamilyInfoPool

		/// <summary>
		/// Builds FamilyInfo objects from trio diplotypes and registers every haplotype they use in
		/// the shared HaplotypeInfoPool as it goes.
		/// </summary>
		private class FamilyInfoPool
		{
			private HaplotypeInfoPool hiPool;
			private IHaplotypePairListing listing;
			private ArrayList infoList;
			private int[] alleleNumberList;

			public FamilyInfoPool(HaplotypeInfoPool hiPool, IHaplotypePairListing listing, int[] alleleNumberList)
			{
				this.hiPool = hiPool;
				this.infoList = new ArrayList();
				this.listing = listing;
				this.alleleNumberList = alleleNumberList;
			}

			public FamilyInfo Add(Diplotype father, Diplotype mother, Diplotype child, int index) 
			{
				// The child's candidate haplotype pairs come from the listing, which was built
				// with the father and mother diplotype arrays and receives the family index.
				HaplotypePair[] hpList = listing.GetHaplotypePairList(child, index);
				ArrayList list = new ArrayList();
				for (int i = 0; i < hpList.Length; i++)
				{
					// Gives the father's possible other haplotypes for the child haplotype taken
					// from him, and likewise for the mother with the child's Second. Every
					// combination becomes one configuration; for example, a child pair with 1
					// father complement and 2 mother complements yields 2 configurations.
					Haplotype[] fComplement = father.GetComplementList(hpList[i].First, alleleNumberList);
					Haplotype[] mComplement = mother.GetComplementList(hpList[i].Second, alleleNumberList);

					for (int j = 0; j < fComplement.Length; j++)
					{
						for (int k = 0; k < mComplement.Length; k++)
						{
							TetraHaplotype th = new TetraHaplotype(hpList[i].First, hpList[i].Second, fComplement[j], mComplement[k]);
							list.Add(hiPool.Add(th));
						}
					}
				}

				// An empty list would leave the family with no configuration to weight, so it is
				// rejected. The message numbers families from 1, so index 0 is reported as
				// family#1.
				if (list.Count == 0) 
				{
					throw new PGException("TrioHE.FamilyInfoPool", "Add", "Check genotype error for family#" + (index+1) + ".");
				}

				FamilyInfo fi = new FamilyInfo(index, (TetraHaplotypeInfo[])list.ToArray(typeof(TetraHaplotypeInfo)));
				infoList.Add(fi);
				return fi;
			}

			public FamilyInfo Add(Diplotype child, int index) 
			{
				// Without parents, the family is just the child's candidate pairs, each registered
				// in the shared pool.
				HaplotypePair[] hpList = listing.GetHaplotypePairList(child, index);
				HaplotypeInfoPair[] hInfoPairs = new HaplotypeInfoPair[hpList.Length];
				for (int i = 0; i < hpList.Length; i++)
				{
					hInfoPairs[i] = hiPool.Add(hpList[i]);
				}

				FamilyInfo fi = new FamilyInfo(index, hInfoPairs);
				infoList.Add(fi);
				return fi;
			}

			public int Count
			{
				get { return infoList.Count; }
			}

			/// <summary>
			/// Family frequencies must be zeroed before each EM pass, because EM adds into
			/// Frequency instead of assigning it.
			/// </summary>
			public void Reset()
			{
				foreach (FamilyInfo fi in infoList)
				{
					fi.Frequency = 0;
				}				
			}

			public IEnumerator GetEnumerator() 
			{
				return infoList.GetEnumerator();
			}
		}


		#endregion

		private IHaplotypePairListing listing;
		private TrioLoci trioLoci;
		private bool estimateParent;
		private HaplotypeInfoPool hiList;
		private FamilyInfoPool fiList;
		private Entry[] entries;

		/// <summary>
		/// Get instance using PGData.
		/// </summary>
		/// <param name="pgd">PGData</param>
		/// <param name="estimateParent">Estimate Parent</param>
		/// <param name="byName">flag to specify indentify by name or order</param>
		/// <param name="trioOrder">if identify by order</param>
		/// <param name="pid">if identify by name</param>
		/// <param name="id">if identify by name</param>
		/// <param name="fid">if identify by name</param>
		/// <param name="mid">if identify by name</param>
		/// <returns>TrioHE object</returns>
		public static TrioHE GetInstance(PGData pgd, bool estimateParent, bool byName, int trioOrder, string pid, string id, string fid, string mid) 
		{
			// Only genotype data can form trios, so haplotypic data is rejected.
			if (pgd.IsHaplotypic) 
			{
				throw new PGException("TrioHE", "GetInstance", "Trio data must be genotype data.");
			}

			TrioHE trio;
			// Trios are identified either by trioOrder or by the pedigrees read from the traits
			// using the pid, id, fid and mid names.
			if (!byName) 
			{
				trio = new TrioHE(new TrioLoci(pgd.Loci, trioOrder));
			} 
			else 
			{
				Pedigrees pedigrees = pgd.Traits.GetPedigrees(pid, id, fid, mid);
				trio = new TrioHE(new TrioLoci(pgd.Loci, pedigrees));
			}
			// The flag is stored after construction and only read in Init, so it takes effect on
			// the next Estimate call.
			trio.estimateParent = estimateParent;
			return trio;
		}

		/// <summary>
		/// Get instance using Loci.
		/// </summary>
		/// <param name="loci">Loci</param>
		/// <param name="estimateParent">Estimate Parent</param>
		/// <param name="byName">flag to specify indentify by name or order</param>
		/// <param name="trioOrder">if identify by order</param>
		/// <param name="pedigrees">if identify by name</param>
		/// <returns>TrioHE object</returns>
		public static TrioHE GetInstance(Loci loci, bool estimateParent, bool byName, int trioOrder, Pedigrees pedigrees) 
		{
			if (loci.IsHaplotypic) 
			{
				throw new PGException("TrioHE", "GetInstance", "Trio data must be genotype data.");
			}

			TrioHE trio;
			if (!byName) 
			{
				trio = new TrioHE(new TrioLoci(loci, trioOrder));
			} 
			else 
			{
				trio = new TrioHE(new TrioLoci(loci, pedigrees));
			}
			trio.estimateParent = estimateParent;
			return trio;
		}
				
		private int iterationNo = 0;
		private double likelihood = 0;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="trioLoci">TrioLoci</param>
		public TrioHE(TrioLoci trioLoci) 
		{
			this.trioLoci = trioLoci;
			// The pair listing is built once from the allele counts and both parents' diplotype
			// arrays, and every later Init reuses it.
			this.listing = new TrioHaplotypePairListing(trioLoci.AlleleNumberList, trioLoci.GetFatherDiplotypeArray(), trioLoci.GetMotherDiplotypeArray());
			infoList = trioLoci.GetLocusInfoList();
		}

		/// <summary>
		/// Parents frequencies estimation flags
		/// </summary>
		public bool EstimateParent
		{
			get { return estimateParent; }
			set { estimateParent = value; }
		}

		public override int SampleSize
		{
			// There is one sample per trio, so SampleSize is the family count N that EM divides
			// by.
			get { return trioLoci.FamilyNo; }
		}

		public override int LocusNo
		{
			get { return trioLoci.LocusNo; }
		}

		public override double GetFrequency(Haplotype hap) 
		{
			// hiList stays null until the first Estimate has run Init.
			if (hiList == null) 
			{
				throw new PGException("TrioHE", "GetFrequency", "Call estimation at first!");
			}
			return hiList[hap];
		}

		public override IEnumerator GetEnumerator() 
		{
			if (hiList == null) 
			{
				throw new PGException("TrioHE", "GetEnumerator", "Call estimate at first!");
			}

			// The entry array is built once per estimation and cached; it reflects the frequencies
			// at first enumeration after that estimation.
			if (entries == null)
				entries = hiList.ToEntryArray();
			return entries.GetEnumerator();
		}

		#region Main Algorithm

		/// <summary>
		/// The log likelihood is the sum of the natural log of each family's probability, and
		/// families with probability 0 are skipped instead of contributing negative infinity. The
		/// probabilities were summed from the Current frequencies at the start of the pass, so the
		/// value belongs to those frequencies and not to the updated Next.
		/// </summary>
		private double ComputeLikelihood() 
		{
			double logLH = 0;
			foreach(FamilyInfo fi in fiList) 
			{
				double frequency = fi.Frequency;
				if (frequency > 0)
					logLH += Math.Log(frequency);
			}			
			return logLH;
		}

		/// <summary>
		/// Set up initial values.
		/// </summary>		
		private void Init() 
		{
			// A fresh pool on each call discards the results of an earlier Estimate, and clearing
			// entries forces GetEnumerator to rebuild its cached array from the new pool.
			hiList = new HaplotypeInfoPool();
			entries = null;
			fiList = new FamilyInfoPool(hiList, listing, trioLoci.AlleleNumberList);
			Diplotype[] children = trioLoci.GetChildDiplotypeArray();
			// The family kind fixed here decides which EM branch can read the families, since
			// GetTetraInfo and GetPairInfo each need their matching array.
			if (estimateParent) 
			{
				Diplotype[] fathers = trioLoci.GetFatherDiplotypeArray();
				Diplotype[] mothers = trioLoci.GetMotherDiplotypeArray();
				for(int i=0; i<SampleSize; i++) 
				{
					fiList.Add(fathers[i], mothers[i], children[i], i);
				}
			} //end-if
			else
			{
				for(int i=0; i<SampleSize; i++) 
				{
					fiList.Add(children[i], i);
				}
			}
			// Runs last because the pool only knows its haplotypes after every family has been
			// added.
			hiList.Init(trioLoci, InitMethod);
		}

		/// <summary>
		/// Skipped before the first pass, where Current still holds the values set by Init.
		/// </summary>
		protected void Reset()
		{
			hiList.Reset();
			fiList.Reset();
		}

		/// <summary>
		/// Runs one EM step. The E part splits each family's probability among its configurations
		/// in proportion to their product of Current frequencies, and the M part adds these shares
		/// into Next. The divisor N·4 (or N·2) makes each family contribute 1/N in total across the
		/// slots it fills, so Next sums to 1 over the pool when every family has a positive
		/// probability.
		/// </summary>
		protected void EM()
		{
			int famCount = 0;
			int sampleSize = SampleSize;

			if (estimateParent) 
			{
				foreach(FamilyInfo fi in fiList) 
				{
					for(int i=0; i<fi.HInfoNo; i++) 
					{
						TetraHaplotypeInfo thp = fi.GetTetraInfo(i); //tetra haplotype pair pool
						// The family probability is the sum over configurations of the product of
						// the four haplotype frequencies; the father's pair is First and Third,
						// and the mother's is Second and Fourth.
						fi.Frequency += thp.First.Current * thp.Second.Current * thp.Third.Current * thp.Fourth.Current;
					}
					
					for(int i=0; i<fi.HInfoNo; i++) 
					{
						TetraHaplotypeInfo thp = fi.GetTetraInfo(i); //tetra haplotype pair pool
						double next = 0;
						// For a very small family probability, the share is computed as a
						// difference of logs and then exponentiated, keeping the division in log
						// space; both branches give the product divided by F·N·4.
						if (fi.Frequency < NStat.VirtualZero) 
						{
							next += Math.Log(thp.First.Current);
							next += Math.Log(thp.Second.Current);
							next += Math.Log(thp.Third.Current);
							next += Math.Log(thp.Fourth.Current);
							next -= Math.Log(fi.Frequency * sampleSize * 4);
							next = Math.Exp(next);
						} 
						else 
						{
							// Example: with N = 10, a family with two configurations of products
							// 0.02 and 0.06 has F = 0.08. The first gets 0.02 / (0.08·10·4) =
							// 0.00625 and the second 0.01875, and since each is added to four
							// slots, the family adds 4·0.025 = 0.1 = 1/N to the pool.
							next = (thp.First.Current * thp.Second.Current * thp.Third.Current * thp.Fourth.Current) / (fi.Frequency*sampleSize*4);
						}
						// A haplotype filling several slots of a configuration is one shared
						// object, so it receives the share once per slot.
						thp.First.Next += next;
						thp.Second.Next += next;
						thp.Third.Next += next;
						thp.Fourth.Next += next;
					}
					famCount++;
				}
			} //end-if
			else
			{
				foreach(FamilyInfo fi in fiList) 
				{
					for(int i=0; i<fi.HInfoNo; i++) 
					{
						HaplotypeInfoPair hpp = fi.GetPairInfo(i); //haplotype pair
						// Without parents, each family's probability is the sum of products over
						// the child's candidate pairs.
						fi.Frequency += hpp.First.Current * hpp.Second.Current;
					}
					
					for(int i=0; i<fi.HInfoNo; i++) 
					{
						HaplotypeInfoPair hpp = fi.GetPairInfo(i); //haplotype pair
						double next = 0;
						// Uses the same proportional split as the trio branch, with two slots per
						// configuration; for example, products 0.02 and 0.06 with N = 10 give
						// 0.0125 and 0.0375, each added twice, for a total of 0.1 = 1/N.
						next = (hpp.First.Current * hpp.Second.Current) / (fi.Frequency*sampleSize*2);
						hpp.First.Next += next;
						hpp.Second.Next += next;
					}
					famCount++;
				}
			}
		}

		#endregion

		#region Implementation of Estimatable
		public override int IterationNo
		{
			get { return iterationNo; }
		}

		public override double Likelihood
		{
			get { return likelihood; }
		}

		public override void Estimate(ILogger logger) 
		{
			logger.WriteLine("Initializing...");
			Init();
			
			likelihood = 0;
			double oldLH = 0;
			iterationNo = 0;
			
			do 
			{
				oldLH = likelihood;
				// iterationNo counts finished passes, so the loop runs at most MaxIterationNo + 1
				// passes before this break.
				if (iterationNo > MaxIterationNo)
				{
					logger.WriteLine("Maximum number of iterations " + iterationNo + " reached.");
					break;
				}
				if (iterationNo > 0)
					Reset();

				EM();
				// Computed after EM, because EM fills the family frequencies that
				// ComputeLikelihood reads.
				likelihood = ComputeLikelihood();
				logger.WriteLine("Iteration number " + (iterationNo+1) + " Log likelihood = " + likelihood);
				iterationNo++;
			} while (Math.Abs((likelihood/oldLH)-1.0) > ConvergenceBound);
			logger.WriteLine("Convergence reached in " + iterationNo + " iterations.");
		}
		#endregion

		#region Static Operations

		/// <summary>
		/// Align haplotype list
		/// </summary>
		/// <param name="he1">first haplotype estimate result</param>
		/// <param name="he2">second haplotype estimate result</param>
		/// <param name="freq1">aligned haplotype frequency of first he</param>
		/// <param name="freq2">aligned haplotype frequency of second he</param>
		/// <returns>haplotype list</returns>
		public static Haplotype[] Align(TrioHE he1, TrioHE he2, out double[] freq1, out double[] freq2) 
		{
			// The two estimates must cover the same number of loci for their haplotypes to be
			// comparable.
			if (he1.LocusNo != he2.LocusNo)
			{
				throw new PGException("TrioHE", "Align", "Invalid argument - locus number is not equal!");
			}
			if (he1.hiList == null || he2.hiList == null) 
			{
				throw new PGException("TrioHE", "Align", "Call estimate at first!");
			}

			// Delegates to the pool-level Align on the Current frequencies of both estimates.
			return HaplotypeInfoPool.Align(he1.hiList, he2.hiList, out freq1, out freq2);
		}

		/// <summary>
		/// Get the distance between observed haplotype frequencies and estimated ones.
		/// </summary>
		/// <returns>distance</returns>
		public static double GetDistance(Haplotypes haps, TrioHE he, IDistance distance) 
		{
			// Merges haplotypes the same way as Align, but the first vector holds the observed
			// frequencies read from haps and the second holds the estimated ones, with 0 where the
			// estimate lacks a haplotype; the IDistance then compares the two aligned vectors.
			Set set = new Set(haps.GetUniqueHaplotypeArray(), SetType.SortedSet) + new Set(he.hiList.HaplotypeList, SetType.SortedSet);
			Haplotype[] haps2 = new Haplotype[set.Count];
			double[] f1 = new double[haps2.Length];
			double[] f2 = new double[haps2.Length];
			set.Keys.CopyTo(haps2, 0);
			for(int i=0; i<haps2.Length; i++) 
			{
				f1[i] = haps[haps2[i]];
				f2[i] = he.hiList[haps2[i]];
			}
			return distance.GetDistance(f1, f2);
		}

		#endregion
	}
}
