using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Statistics;
using ZALTERO.Collections;

namespace LorriLio
{
	[Serializable()]
	public partial class Locus : ICloneable
	{
		#region Basic
		private int sampleSize;
		/// <summary>
		/// For haploid loci there is one code per observation. For diploid loci observation i is
		/// stored at 2*i and 2*i+1. Other loci use startIndices to find each cell.
		/// </summary>
		private int[] aArray;
		private int[] startIndices;
		private bool isDiplotypic, isHaplotypic;
		private LocusInfo locusInfo;
		[NonSerialized]
		int alleleNo = 0;

		private Locus() { }

		/// <summary>
		/// Converts an array of genotypes into a flat array of alleles.
		/// </summary>
		/// <param name="gArray"></param>
		/// <returns></returns>
		public static int[] ToAlleleArray(Genotype[] gArray)
		{
            // Two slots per genotype: genotype i occupies 2*i and 2*i+1, the same pair layout
            // GetGenotype and the diploid paths read back.
            int[] iArray = new int[gArray.Length * 2];
		    // A missing genotype marks both of its slots missing, so no single allele survives
		    // from it.
		    for (int i = 0; i < gArray.Length; i++) if (gArray[i].IsMissing) 
			{ 
				iArray[2 * i] = Allele.Missing; 
				iArray[2 * i + 1] = Allele.Missing; 
			} 
			else 
			{ 
				iArray[2 * i] = gArray[i].First; 
				iArray[2 * i + 1] = gArray[i].Second; 
			} 
			return iArray; 
		}

		/// <summary>
		/// Parses two columns of alleles into a diploid locus.
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <param name="locusName"></param>
		/// <returns></returns>
		public static Locus ParseDiplotypeData(string[] c1, string[] c2, string locusName)
		{
			Locus dest = new Locus();
			dest.Assign(c1, c2, locusName);
			return dest;
		}

		/// <summary>
		/// Parses a column of genotype data into a diploid locus.
		/// </summary>
		/// <param name="c">A column of genotype data.</param>
		/// <param name="locusName">Name of the locus.</param>
		/// <param name="alleleDelim">String of delimiters. Each char in the string is treated independently.</param>
		/// <returns></returns>
		public static Locus ParseDiplotypeData(string[] c, string locusName, string alleleDelim) 
		{
			Locus locus = new Locus();

			// Table assay, genotype data
			string[] first = new string[c.Length];
			string[] second = new string[c.Length];
			for (int i = 0; i < c.Length; i ++)
			{
				// split the genotype data string into two strings.
				string [] al = Functions.Split(c[i], alleleDelim);
				// Exactly two parts are required; a value with no delimiter or with a third part
				// is rejected instead of being truncated.
				if (al.Length != 2)
					throw new PGException("Locus", "ParseDiplotypeData", "Invalid genotypes:" + c[i] + " at assay# " + (i + 1) + " of locus:" + locusName + ". Two alleles seperated by any char in \"" + alleleDelim + "\" required.");

				//add the first allele
				first[i] = al[0];
				//add the second allele
				second[i] = al[1];
			}
			locus.Assign(first, second, locusName);
			return locus;
		}

		/// <summary>
		/// Parses a column of alleles into a haploid locus.
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="locusName"></param>
		/// <returns></returns>
		public static Locus ParseHaplotypeData(string[] c1, string locusName) 
		{ 
			Locus dest = new Locus(); 
			dest.sampleSize = c1.Length; 
			dest.isHaplotypic = true; 
			dest.isDiplotypic = false; 
			dest.locusInfo = new LocusInfo(locusName, c1);
			dest.aArray = new int[c1.Length]; 
			// Each allele string is turned into the integer code that locusInfo assigns, so aArray
			// holds codes rather than the text.
			for (int i = 0; i < c1.Length; i++) dest.aArray[i] = dest.locusInfo[c1[i]]; 
			return dest; 
		}

		/// <summary>
		/// Construct a new haploid locus from an int array (alleles) and a LocusInfo object.
		/// </summary>
		/// <param name="iArray">Int array of alleles.</param>
		/// <param name="locusInfo">In most cases, a LocusInfo object is created by a Structure object. But it can be created by the user.</param>
		public Locus(int[] iArray, LocusInfo locusInfo) 
		{ 
			this.sampleSize = iArray.Length; 
			this.isDiplotypic = false; 
			this.isHaplotypic = true; 
			this.locusInfo = locusInfo; 
			// The input array is copied, so later changes by the caller do not reach this locus or
			// its cached Alleles.
			this.aArray = Functions.Copy(iArray); 
		}

		/// <summary>
		/// Construct a new diploid Locus from an diploid array (alleles) and a LocusInfo object.
		/// </summary>
		/// <param name="gArray">Array of Genotype objects.</param>
		/// <param name="locusInfo">In most cases, a LocusInfo object is created by a Structure object. But it can be created by the user.</param>
		public Locus(Genotype[] gArray, LocusInfo locusInfo) 
		{ 
			this.sampleSize = gArray.Length; 
			this.isDiplotypic = true; 
			this.isHaplotypic = false; 
			this.locusInfo = locusInfo; 
			this.aArray = Locus.ToAlleleArray(gArray); 
		}

		/// <summary>
		/// Infer whether this locus contains diplotype data.
		/// </summary>
		public bool IsDiplotypic { get { return this.isDiplotypic; } }
		/// <summary>
		/// Infer whether this locus contains haplotype data.
		/// </summary>
		public bool IsHaplotypic { get { return this.isHaplotypic; } }
		/// <summary>
		/// Not diplotypic or haplotypic?
		/// </summary>
		public bool IsGeneral { get { return !this.isDiplotypic && !this.isHaplotypic; } }

		/// <summary>
		/// Returns the corresponding LocusInfo object.
		/// If this object is sliced, or from some other operation, this
		/// property may not be exactly the same as the one from the original.
		/// Use this property with caution.
		/// </summary>
		public LocusInfo Info { get { return locusInfo; } }

		/// <summary>
		/// Name of the Locus.
		/// </summary>
		public string Name {	get { return locusInfo.Name;	} }
		#endregion

		#region A/C
		/// <summary>
		/// returns the length of the cell at the index.
		/// It returns 1 or 2 for haplotype and diplotype, respectively.
		/// For general loci, it returns the number of alleles that
		/// a cell has.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public int GetLength(int index)
		{
			// Haploid and diploid loci have fixed cell widths, so startIndices is only read for
			// general loci.
			if (isHaplotypic) return 1;
			if (isDiplotypic) return 2;
			if (index == sampleSize - 1) return aArray.Length - startIndices[index];
			return startIndices[index + 1] - startIndices[index];
		}

		/// <summary>
		/// Returns an enumerator for the array of all alleles in this locus.
		/// </summary>
		/// <returns>An enumerator.</returns>
		public IEnumerator GetEnumerator() { return aArray.GetEnumerator();}
		
		/// <summary>
		/// Returns an array containing all alleles.
		/// </summary>
		/// <returns>if the array is null, returns a null. otherwise returns a copy of the
		/// the array of all alleles.</returns>
		public int[] GetAlleles()	{	return Functions.Copy(aArray);	}
		
		/// <summary>
		/// Returns the allele at the specified index.
		/// </summary>
		/// <param name="index">The index of the allele.</param>
		/// <returns>the specified allele.</returns>
		public int GetAllele(int index) {	return aArray[index];	}

		/// <summary>
		/// Returns the genotype at the index.
		/// </summary>
		/// <param name="index">The index of the genotype.</param>
		/// <returns>The genotype.</returns>
		public Genotype GetGenotype(int index) { if (!isDiplotypic) throw new PGException("Locus", "GetGenotype", "Genotype data required."); return new Genotype(aArray[2 * index], aArray[2 * index + 1]); }

		/// <summary>
		/// Calculates the Diversity (Gini-Simpson's index of diversity of this Locus).
		/// </summary>
		/// <returns>The diversity.</returns>
		public double Diversity() 
		{ 
			int sampleSize, found;
			double[] countArray = Count(out sampleSize, out found); 
			// Counts are turned into frequencies in place before the statistic is taken; NStat
			// receives proportions, not raw counts.
			Functions.ToFrequency(countArray); 
			return NStat.Diversity(countArray);
		}
		public double GetDiversity(int[] assays) 
		{ 
			int sampleSize, found;
			double[] countArray = Count(assays, out sampleSize, out found); 
			Functions.ToFrequency(countArray); 
			return NStat.Diversity(countArray);
		}
		/// <summary>
		/// Calculates the Entropy of this Locus.
		/// </summary>
		/// <returns>The entropy.</returns>
		public double Entropy() 
		{ 
			int sampleSize, found;
			double[] countArray = Count(out sampleSize, out found); 
			Functions.ToFrequency(countArray);
			return NStat.Entropy(countArray);
		}
		public double GetEntropy(int[] assays)
		{
			int sampleSize, found;
			double[] countArray = Count(assays, out sampleSize, out found); 
			Functions.ToFrequency(countArray);
			return NStat.Entropy(countArray);
		}

		public ITDColumn ToColumn()
		{
			PGCell[] cArray = new PGCell[sampleSize];
			for (int i = 0; i < cArray.Length; i++) cArray[i] = this[i];
			return new TDLocusColumn(this.Name, cArray);
		}
		private class TDLocusColumn : TDStringColumn
		{
			protected TDLocusColumn() : base() {}
			public TDLocusColumn(string name) : base(name) {}
			public TDLocusColumn(string name, PGCell[] cells) : base(name)
			{
				list.AddRange(cells);
			}
			public new PGCell this[int index]
			{
				get { return (PGCell)list[index]; }
				set { list[index] = value; }
			}
			public override ITDColumn SubColumn(Subset subset)
			{
				TDLocusColumn sCol = new TDLocusColumn();
				base.SetClone(this, sCol, subset);
				return sCol;
			}
			public override object Clone()
			{
				TDLocusColumn clone = new TDLocusColumn();
				base.SetClone(this, clone);
				return clone;
			}
			public override Type Type
			{
				get
				{
					return typeof(PGCell);
				}
			}

			public override object Convert(object obj)
			{
				return obj;
			}
		}
		#endregion

		#region Others
		/// <summary>
		/// Calculates the Disequilibrium based on two alleles of this locus.
		/// Assume this locus has only two alleles, a, and A. This method calculates D(aA).
		/// </summary>
		/// <param name="allele1">allele1.</param>
		/// <param name="allele2">allele2.</param>
		/// <returns>Returns its disequilbrium.</returns>
		public double GetDisequilibrium(int allele1, int allele2)
		{
			// For a homozygote, D = P(AA) - p(A)^2. For a heterozygote, half the genotype value is
			// used, so that each ordered allele pair counts once.
			if (allele1 == allele2) return Genotypes[allele1, allele2] - Alleles[allele1] * Alleles[allele2];
			return Alleles[allele1] * Alleles[allele2] - Genotypes[allele1, allele2] / 2;
		}
		/// <summary>
		/// Infer the disequlibrium of one single allele.
		/// </summary>
		/// <param name="allele1"></param>
		/// <returns></returns>
		public double GetDisequilibrium(int allele1)
		{
			// With one allele or none there is nothing to contrast, so 0 is returned before
			// binarising.
			if (Info.AlleleNo <= 1) return 0;
			// ToBinary codes allele1 as 0 and every other non-missing allele as 1, so D(0,0) below
			// is D for allele1 against all the rest.
			Locus locus = this.ToBinary(allele1);//Everything else is "a"
			return locus.GetDisequilibrium(0, 0); //Treat "A" as 0
		}
		/// <summary>
		/// Calculates the variance of disequilibrium based on two alleles of this locus.
		/// Assume this locus has only two alleles, a, and A. This method calculates D(aA).
		/// For the formula, refer to Nei 1978.
		/// </summary>
		/// <param name="allele1"></param>
		/// <param name="allele2"></param>
		/// <returns></returns>
		public double GetDisequilibriumSD(int allele1, int allele2)
		{
			if (allele1 == allele2)
			{
				double disEq = GetDisequilibrium(allele1, allele2); // D(AA)
				double a = Alleles[allele1];    //p(a)
				// The variance is divided by ObsNo, the number of non-missing observations, not by
				// SampleSize.
				double v = (Functions.Square(a * (1 - a)) + Functions.Square(1 - 2 * a) * disEq - Functions.Square(disEq)) / ObsNo;
				return Math.Sqrt(v);
			}
			//else
			{
				double D = GetDisequilibrium(allele1, allele2);
				double a = Alleles[allele1];
				double b = Alleles[allele2];
				double v = 0;// var(D(ab)) Note that "this formula" assumes binary sites.
				v += a * b * (1 - a) * (1 - b);
				// Terms for every third allele are added using D of each chosen allele with that
				// allele. With only two alleles this loop adds nothing.
				for (int i = 0; i < Info.AlleleNo; i++)
				{
					if (i == allele1 || i == allele2) continue;
					v += a * a * GetDisequilibrium(allele2, i);
					v += b * b * GetDisequilibrium(allele1, i);
				}
				// Now a, b, A, B, (1-a-b)
				v -= D * Functions.Square(1 - a - b);
				v += 2 * D * Functions.Square(a - b);
				v += a * a * b * b;
				v -= 2 * D * D;
				// Divided by 2 * ObsNo, the number of alleles sampled from non-missing
				// individuals.
				v /= 2 * ObsNo;
				return Math.Sqrt(v);
			}
		}
		#endregion

		#region General properties
		/// <summary>
		/// Returns the number of private alleles at specified location.
		/// </summary>
		/// <param name="index">The index of observation.</param>
		/// <returns>int The number of private alleles.</returns>
		public int GetPrivateAlleleNo(int index)
		{
			int privateAlleleNo = 0;
			// For each individual (assay) in each population, the allele(s) at
			// each locus is(are) examined to determine whether it is unique to
			// the individual.  In the case of more than one allele per individual
			// (e. g. heterozygous individuals), allele length (number of repeats)
			// was used to determine whether alleles were unique. (Manni et al. 2004)
			Set set = new Set(this[index].Alleles, SetType.SortedMultiSet);
			foreach (int allele in Functions.CopyToIntArray(set.Keys))
			{
				// Missing codes are never counted as private.
				if (Allele.IsMissing(allele)) continue;
				int found = 0;
				for (int j = 0; j < SampleSize; j++) //check all obs
				{
					// The observation itself is skipped. An allele counts as private only when no
					// other observation carries it.
					if (j == index) continue;
					foreach (int aElement in this[j].Alleles)
						if (aElement == allele)
						{
							found = 1;
							break;
						}
					if (found == 1) break;
				}
				if (found == 0)	privateAlleleNo++;
			}
			return privateAlleleNo;
		}

		/// <summary>
		/// Returns the sample size.
		/// </summary>
		/// <remarks>The number of observations in the locus.</remarks>
		public int SampleSize { get { return this.sampleSize; } }
		
		/// <summary>
		/// Returns the sample size. Missing values are not counted.
		/// </summary>
		/// <remarks>The number of observations in the locus.</remarks>
		public int ObsNo
		{
			get
			{
				int ans = 0;
				// An observation counts when its cell is not missing as a whole; a partly missing
				// cell still counts as observed.
				for (int i = 0; i < sampleSize; i ++)
					if (!this[i].IsMissing) ans ++;
				return ans;
			}
		}
		/// <summary>
		/// Returns the total number of alleles.
		/// </summary>
		public int AlleleCount { get { return aArray.Length; } }

		/// <summary>
		/// Returns the number of heterozygotes.
		/// </summary>
		/// <returns></returns>
		public int GetHetCount()
		{
			if (!isDiplotypic) throw new PGException("Locus", "HetCount", "Genotype data required.");
			int hetCount = 0;
			for(int i = 0; i < sampleSize; i++) 
				if (!this.GetGenotype(i).IsHomozygous) hetCount++;
			return hetCount;
		}

		/// <summary>
		/// Encodes each individual.
		/// </summary>
		/// <param name="codeGenotype">A boolean value specifying whether to encode this locus by genotype.</param>
		/// <returns></returns>
		public int[] Encode(bool codeGenotype)
		{
			// With codeGenotype there is one code per individual (the genotype index). Without it
			// the array is replaced by one compressed allele code per allele slot.
			int[] iArray = new int[codeGenotype ? sampleSize : aArray.Length];
			if (codeGenotype) { for (int i = 0; i < iArray.Length; i++) iArray[i] = this.Genotypes.GetGenotypeIndex(this.GetGenotype(i)); }
			else iArray = this.Alleles.CompressAlleles();
			return iArray;
		}

		/// <summary>
		/// Returns the ith observation in the locus.
		/// </summary>
		/// <remarks>
		///<para>For a locus, there are observations which contains 
		/// zero or more alleles. In practice, one or two alleles are
		/// the most commonly seen cases. They are refered as haplotype
		/// and genotype (or diplotype) in the biological context, respectively.</para>
		/// <para>This PGCell object can be used to retrieve the alleles of an observation/assay.</para>
		/// </remarks>
		/// <param name="index">Index of observation.</param>
		/// <returns>an observation with zero or more alleles.</returns>
		public PGCell this[int index]
		{
			get
			{
				// Each call builds a new PGCell, so changing the returned cell does not change the
				// locus.
				if (isHaplotypic) return new PGCell(locusInfo, aArray[index]);
				if (isDiplotypic) return new PGCell(locusInfo, this.GetGenotype(index));

				int[] gen = new int[GetLength(index)]; 
				Array.Copy(aArray, startIndices[index], gen, 0, gen.Length); 
				return new PGCell(locusInfo, gen);
			}
		}
		#endregion

		#region Transformations
		/// <summary>
		/// Returns a generalized haplotypic locus with a different sample size.
		/// </summary>
		/// <remarks>This method generates a haplotypic locus. The different haplotypes
		/// will be sampled based on the allele frequencies and at the user-defined size.
		/// </remarks>
		/// <param name="sampleSize">The resampling size.</param>
		/// <returns>A generalized haplotypic locus.</returns>
		public Locus GenerateHaplotypicLocus(int sampleSize) 
		{ 
			Locus dest = new Locus(); 
			dest.sampleSize = sampleSize; 
			dest.isDiplotypic = false; 
			dest.isHaplotypic = true; 
			dest.locusInfo = this.locusInfo;
			// Allele codes are drawn independently with the current allele frequencies, so the new
			// sample size may differ from this one.
			DiscreteSampling sampler = new DiscreteSampling(this.Alleles.GetFrequencies());
			dest.aArray = sampler.NextArray(sampleSize);
			return dest;
		}
        /// <summary>
        /// Generations a diploid locus based on the Hardy-Weinberg equilibrium 
        /// with the inbreeding coefficient given.
        /// </summary>
        /// <param name="sampleSize"></param>
        /// <param name="f"></param>
        /// <returns></returns>
		public Locus GenerateDiplotypicLocus(int sampleSize, double f)
		{
			Locus dest = new Locus(); 
			dest.sampleSize = sampleSize; 
			dest.isDiplotypic = true; 
			dest.isHaplotypic = false; 
			dest.locusInfo = this.locusInfo; 
			dest.aArray = new int[sampleSize * 2];
			DiscreteSampling sampler = new DiscreteSampling(this.Alleles.GetFrequencies());
			DiscreteSampling distSampler;
			int ind, a1, a2; 
			double[] prob = new double[3];
			// When the two draws differ, the heterozygote is kept with probability 1 - f.
			// Otherwise it collapses to either homozygote with f/2 each. For example, f = 0.2
			// gives 0.8, 0.1 and 0.1.
			prob[0] = 1 - f; prob[1] = f / 2; prob[2] = f / 2;
			distSampler = new DiscreteSampling(prob);
			for (ind = 0; ind < sampleSize; ind++)
			{ 
				a1 = (int)sampler.NextValue(); a2 = (int)sampler.NextValue(); 
				// Equal draws are already homozygous and are kept as they are, without using f.
				if(a1 == a2) 
				{ 
					dest.aArray[2 * ind] = a1; dest.aArray[2 * ind + 1] = a2; 
				}
				else
				{
					switch (distSampler.Next()) 
					{
						case(0): dest.aArray[2 * ind] = a1; dest.aArray[2 * ind + 1] = a2; break; //0.5 * (1 - f)
						case(1): dest.aArray[2 * ind] = a1; dest.aArray[2 * ind + 1] = a1; break; //A
						case(2): dest.aArray[2 * ind] = a2; dest.aArray[2 * ind + 1] = a2; break; //a
					}
				}
			}
			return dest; 

		}

		/// <summary>
		/// Converts this locus to a nested compact type. Very useful for efficiency improvement when 
		/// dealing with many alleles (which have many zero-frequencies).
		/// </summary>
		/// <returns>A compressed Locus.</returns>
		public Locus ToCompressed()
		{
			Locus dest = new Locus();
			dest.sampleSize = this.sampleSize;
			// startIndices is carried over unchanged, because compression renumbers allele codes
			// but does not move cells.
			if (startIndices != null) dest.startIndices = Functions.Copy(this.startIndices);
			dest.isHaplotypic = this.isHaplotypic;
			dest.isDiplotypic = this.isDiplotypic;
			dest.locusInfo = this.Alleles.CompressLocusInfo(this.locusInfo);
			dest.aArray = this.Alleles.CompressAlleles();
			return dest;
		}
		/// <summary>
		/// Returns a new aggregated locus (Alleles whose freqeuncies are lower than the
		/// cutoff will be aggregated as one).
		/// </summary>
		/// <param name="cutoff">Alleles whose freqeuncies are lower than the
		/// cutoff will be aggregated as one.</param>
		/// <returns>A new locus with its alleles aggregated.</returns>
		public Locus ToAggregated(double cutoff)
		{
			// Alleles below the cutoff are mapped to the marker -2, and the rest are renumbered
			// from 0 in ascending order. For example, with frequencies 0.5, 0.45 and 0.05 and a
			// cutoff of 0.1, the mapping is 0->0, 1->1, 2->-2, and -2 finally becomes 2.
			SortedList sList = new SortedList();
			int count = 0;
			for (int i = 0; i < this.Alleles.AlleleNo; i++)
				if (this.Alleles[i] < cutoff) sList.Add(i, -2);
				else sList.Add(i, count++);
			int newAlleleNo = count; // alleles stay alone
			// When no allele falls below the cutoff, this same instance is returned, not a copy.
			if (newAlleleNo == locusInfo.AlleleNo) return this;
			int[] newAlleles = Functions.Copy(aArray);
			IDictionaryEnumerator ide = sList.GetEnumerator();
			count = 0;
			// Keys are visited in ascending order, and each new code is never greater than its
			// key, so a value written earlier cannot match a key replaced later.
			while (ide.MoveNext())
				Functions.Replace(newAlleles, (int)ide.Key, (int)ide.Value); //Keep the rare alleles by replacing all to -2.
			// All rare alleles share the code newAlleleNo, which is why the new LocusInfo has
			// newAlleleNo + 1 alleles.
			Functions.Replace(newAlleles, -2, newAlleleNo);				//Replace all -2 to a new allele number;
			// The result is built with the haploid constructor, whatever kind of locus this one
			// is.
			return new Locus(newAlleles, new LocusInfo(this.Info.Name + ".Aggregated", newAlleleNo + 1));
		}

		/// <summary>
		/// Converts this locus into a permuted locus, given a permutation vector.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="permutationVector"></param>
		/// <returns></returns>
		public Locus ToPermuted(PermutationType type, int[] permutationVector)
		{
			// The vector needs one entry per observation. For PositionInPermuted, entry i is where
			// observation i goes; otherwise entry i is the source of position i.
			if (this.sampleSize != permutationVector.Length)
				throw new PGException("Locus", "ToPermuted", "Invalid permutation vector");
			if (this.IsHaplotypic)
			{
				Locus newLocus = new Locus();
				newLocus.aArray = new int[this.sampleSize];
				for (int i = 0; i < this.sampleSize; i++)
					if (type == PermutationType.PositionInPermuted) newLocus.aArray[permutationVector[i]] = this.aArray[i];
					else newLocus.aArray[i] = this.aArray[permutationVector[i]];
				newLocus.isDiplotypic = false;
				newLocus.isHaplotypic = true;
				newLocus.locusInfo = this.locusInfo;
				newLocus.sampleSize = this.sampleSize;
				return newLocus;
			}
			else if (this.IsDiplotypic)
			{
				Locus newLocus = new Locus();
				newLocus.aArray = new int[this.sampleSize * 2];
				for (int i = 0; i < this.sampleSize; i++)
					if (type == PermutationType.PositionInPermuted)
					{
						// Both alleles of a genotype move together, so genotypes are never split
						// by permutation.
						newLocus.aArray[2 * permutationVector[i]] = this.aArray[2 * i];
						newLocus.aArray[2 * permutationVector[i] + 1] = this.aArray[2 * i + 1];
					}
					else
					{
						newLocus.aArray[2 * i] = this.aArray[2 * permutationVector[i]];
						newLocus.aArray[2 * i + 1] = this.aArray[2 * permutationVector[i] + 1];
					}
				newLocus.isDiplotypic = true;
				newLocus.isHaplotypic = false;
				newLocus.locusInfo = this.locusInfo;
				newLocus.sampleSize = this.sampleSize;
				return newLocus;
			}
			throw new PGException("Locus", "ToPermuted", "Haplotype data or genotype data are required.");		
		}


		/// <summary>
		/// Returns a new locus with random breakup.
		/// </summary>
		/// <returns>The broken up locus.</returns>
		public Locus BreakDown()
		{
			if (!IsDiplotypic) throw new PGException("Locus", "BreakDown", "Genotype data is required.");
			int[] newAlleles = new int[sampleSize];
			for(int j = 0; j < newAlleles.Length; j++)
			{
				// Each individual keeps one of its two alleles: 0 selects the first, anything else
				// the second. The result is haploid with sampleSize alleles.
				int ind = (int)(NStat.Next(2));
				newAlleles[j] = ind == 0 ? aArray[2 * j] : aArray[2 * j + 1];
			}
			return new Locus(newAlleles, this.locusInfo);
		}

		/// <summary>
		/// Converts this diploid locus to haploid.
		/// </summary>
		/// <returns>A locus with each genotype replaced by a haplotype.</returns>
		public Locus ToHaplotypic()
		{ 
			if (!IsDiplotypic) throw new PGException("Locus", "ToHaplotypic", "Genotype data is required.");
			// Each genotype becomes two haploid observations, so the new sample size is 2 *
			// sampleSize, in the original pair order.
			int[] newAlleles = new int[2 * sampleSize];
			for (int j = 0; j < sampleSize; j++) {newAlleles[2 * j] = aArray[2 * j]; newAlleles[2 * j + 1] = aArray[2 * j + 1];}
			return new Locus(newAlleles, this.locusInfo);
		}

		private void ChangeToBinary(ref int allele, int zeroAllele)
		{
			// Missing codes stay missing, so binarising never invents a value.
			if (Allele.IsMissing(allele)) return;
			if (allele == zeroAllele) allele = 0;
			else allele = 1;
		}
		private void ChangeToBinary(ref Genotype genotype, int zeroAllele)
		{
			int al1 = genotype.First;
			int al2 = genotype.Second;
			ChangeToBinary(ref al1, zeroAllele);
			ChangeToBinary(ref al2, zeroAllele);
			genotype = new Genotype(al1, al2);
		}

		/// <summary>
		/// Returns a new locus which is converted to binary (0 and 1).
		/// The most abundent allele is coded 0 and other alleles are coded 1.
		/// </summary>
		/// <returns>A binary locus.</returns>
		public Locus ToBinary() { return ToBinary(this.Alleles.GetMostAbundentAllele());}

		/// <summary>
		/// Returns a new locus, given the specifed allele as being zero; the rest of the
		/// alleles are coded 1.
		/// </summary>
		/// <returns>A binary locus. Note: the new locus is 0-based.</returns>
		public Locus ToBinary(int zeroAllele)
		{		
			int[] newAlleles = Functions.Copy(aArray);
			int i;
			for (i = 0; i < newAlleles.Length; i ++) ChangeToBinary(ref newAlleles[i], zeroAllele); 
			Locus ans = new Locus(); 
			ans.aArray = newAlleles; 
			if (startIndices != null) ans.startIndices = Functions.Copy(this.startIndices); 
			ans.sampleSize = sampleSize; 
			ans.isDiplotypic = this.isDiplotypic; 			
			ans.isHaplotypic = this.IsHaplotypic; 
			// The binary locus gets a fresh two-allele LocusInfo under the same name, because
			// codes 0 and 1 no longer match the original allele table.
			ans.locusInfo = new LocusInfo(locusInfo.Name, 2); 
			return ans; 		
		}

		/// <summary>
		/// Returns the indicator variable (binary) at the allele.
		/// </summary>
		/// <param name="allele"></param>
		/// <param name="indiAllele"></param>
		/// <returns></returns>
		private double GetIndicator(int allele, int indiAllele)
		{
			if (allele == indiAllele) return 1;
			return 0;
		}

		/// <summary>
		/// Returns the indicator array (binary) at the locus.
		/// </summary>
		/// <param name="indiAllele"></param>
		/// <returns></returns>
		public double[] ToIndicator(int indiAllele)
		{
			DoubleList list = new DoubleList();
			if (this.isDiplotypic)
			{
				for (int i = 0; i < this.sampleSize; i ++ )
				{
					Genotype geno = this.GetGenotype(i);
					// Missing genotypes are skipped, so the result can be shorter than 2 *
					// sampleSize. Its positions do not line up with observation indices.
					if (geno.IsMissing) continue;
					list.Add(GetIndicator(geno.First, indiAllele));
					list.Add(GetIndicator(geno.Second, indiAllele));
				}
			}
			else
			{
				for (int i = 0; i < this.aArray.Length; i ++ )
				{
					if (Allele.IsMissing(this.aArray[i])) continue;
					list.Add(GetIndicator(this.aArray[i], indiAllele));				
				}				
			}
			return list.ToArray();
		}
		#endregion

		#region simulation

		/// <summary>
		/// Random missing.
		/// </summary>
		/// <param name="missingProp"></param>
		/// <returns></returns>
		public Locus RandomMissing(double missingProp)
		{
			// With a proportion of 0 or less, this instance is returned, not a copy.
			if (missingProp <= 0) return this;
			Locus dest = new Locus();
			dest.aArray = Functions.Copy(aArray);
			// The count is truncated and taken over allele slots, not individuals. For example, 10
			// slots at 0.25 gives 2. A diploid individual can therefore end up with only one
			// allele missing.
			int sampleNo = (int)(aArray.Length * missingProp);
			Bootstrap boot = new Bootstrap(Functions.Index(aArray.Length));
			boot.SampleSize = sampleNo;
			// Sampling without replacement ensures that sampleNo distinct slots are blanked.
			boot.WithReplacement = false;
			int[] someInd = boot.Next();
			for (int i = 0; i < someInd.Length; i ++) dest.aArray[someInd[i]] = Allele.Missing;
			if (startIndices != null) dest.startIndices = Functions.Copy(this.startIndices);
			dest.sampleSize = this.sampleSize;
			dest.isDiplotypic = this.isDiplotypic;			
			dest.isHaplotypic = this.IsHaplotypic;
			dest.locusInfo = this.locusInfo;
			return dest;
		}
		#endregion

		#region Partition
		/// <summary>
		/// Paritions alleles by Grouping at level2.
		/// </summary>
		/// <param name="grouping">The Grouping object.</param>
		/// <returns>An array of Locus objects.</returns>
		public Locus[] PartitionByLevel2(Grouping grouping)
		{
			Locus[] partitions = new Locus[grouping.Level2No];
			for (int i = 0; i < partitions.Length; i++)
			{
				int[] indices = grouping.GetIndices(OtuLevelType.Level2, i);
				// Each partition is built from the observation indices of one level-2 group, in
				// the order Grouping returns them.
				partitions[i] = this[indices];
			}
			return partitions;
		}
		/// <summary>
		///Paritions alleles by Grouping at level3.
		/// </summary>
		/// <param name="grouping">The Grouping object.</param>
		/// <returns>An array of Locus.</returns>
		public Locus[] PartitionByLevel3(Grouping grouping)
		{
			Locus[] partitions = new Locus[grouping.Level3No];
			for (int i = 0; i < partitions.Length; i++)
			{
				int[] indices = grouping.GetIndices(OtuLevelType.Level3, i);
				partitions[i] = this[indices];
			}
			return partitions;
		}

		/// <summary>
		/// Returns nested locus arrays at level 2 in level 3. Any location with
		/// incorrect allele numbers will be removed.
		/// </summary>
		/// <param name="grouping"></param>
		/// <returns></returns>
		public Locus[][] PartitionByLevel23(Grouping grouping)
		{
			Locus[][] partitions = new Locus[grouping.Level3No][];
			for (int i = 0; i < grouping.Level3No; i ++)
			{
				string[] level2List = grouping.GetLevel2List(grouping.GetLevel3Name(i));
				partitions[i] = new Locus[level2List.Length];
				for (int j = 0; j < partitions[i].Length; j ++)
				{
					// Indices are looked up by level-2 name, so each inner array follows the
					// level-2 list of its level-3 group.
					int[] indices = grouping.GetIndices(OtuLevelType.Level2, level2List[j]);
					partitions[i][j] = this[indices];
				}
			}
			return partitions;
		}
		#endregion

		/// <summary>
		/// This cache is built lazily and is not serialized, so it is rebuilt after
		/// deserialization. It depends on aArray not changing once the locus is built.
		/// </summary>
		[NonSerialized]
		Alleles alleles = null;
		/// <summary>
		/// Returns an allele object for this locus.
		/// </summary>
		public Alleles Alleles
		{
			get
			{
				if (alleles == null) alleles = new Alleles(aArray, this.Info.AlleleNo);
				return alleles;
			}
		}
		
		[NonSerialized]
		Genotypes genotypes = null;
		/// <summary>
		/// Returns a genotype object for this locus.
		/// </summary>
		public Genotypes Genotypes
		{
			get
			{
				// Genotype statistics exist only for diploid data. The check runs before the
				// cache, so non-diploid loci always throw here.
				if (!this.IsDiplotypic) throw new PGException("Locus", "Genotypes", "Genotype data is required for this operation.");
				if (genotypes == null) genotypes = new Genotypes(aArray, this.Info.AlleleNo);
				return genotypes;
			}
		}

		public string[] ToStringArray()
		{
			string[] strs = new string[sampleSize];
			for (int i = 0; i < strs.Length; i ++)
				strs[i] = this[i].ToString();
			return strs;
		}

		/// <summary>
		/// Override the ToString method for the locus.
		/// </summary>
		/// <returns>A string with each observation of this locus on its own line.
		/// </returns>
		public override string ToString() 
		{
			return Functions.ToString(ToStringArray(), Constants.NewLine);
		}

		//method implements ICloneable
		public object Clone()
		{
			Locus clone = new Locus();
			clone.sampleSize = sampleSize;
			clone.aArray = Functions.Copy(this.aArray);
			if (startIndices != null) clone.startIndices = Functions.Copy(startIndices);
			clone.isDiplotypic = this.isDiplotypic;
			clone.isHaplotypic = this.IsHaplotypic;
			// LocusInfo is cloned too, so the clone does not share the allele table with this
			// locus.
			clone.locusInfo = locusInfo.Clone() as LocusInfo;
			return clone;
		}

	}
}
