/*
 * Models an individual as two phased gametes, one from each parent, and a population as a list of
 * such individuals. An individual can be built from gametes or from a genotype array, masked at
 * random allele by allele, and mated: each parent passes on one gamete, optionally after
 * recombination at given sites. Individuals keeps its members in an ArrayList and converts the
 * whole group to diplotypes, haplotypes or a table, and Clone copies every member.
 */
using System;
using System.Collections;

using ZALTERO;
using ZALTERO.Statistics;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// Individual object
	/// </summary>
	public class Individual : ICloneable
	{
		private Haplotype fatherGamete;
		private Haplotype motherGamete;

		public static Individual Missing(int locusNo)
		{
			Individual ind = new Individual();
			ind.fatherGamete = Haplotype.Missing(locusNo);
			ind.motherGamete = Haplotype.Missing(locusNo);
			return ind;
		}

		private Individual() {}

		public Individual(Haplotype fatherGamete, Haplotype motherGamete)
		{
			this.fatherGamete = fatherGamete;
			this.motherGamete = motherGamete;
		}
		
		public Individual(Genotype[] gArray)
		{
			// Splits each genotype: First goes to the father gamete and Second to the mother
			// gamete.
			int[] fatherAll = new int[gArray.Length];
			int[] motherAll = new int[gArray.Length];
			for(int i = 0; i < gArray.Length; i++)
			{
				Genotype g = gArray[i];
				fatherAll[i] = g.First;
				motherAll[i] = g.Second;
			}
			this.fatherGamete = new Haplotype(fatherAll);
			this.motherGamete = new Haplotype(motherAll);
		}

		/// <summary>
		/// The father gamete gives the first allele of each genotype (phase known).
		/// </summary>
		public Diplotype ToDiplotype()
		{
			return new Diplotype(fatherGamete, motherGamete);
		}

		public Genotype this[int locusIndex]
		{
			// Builds a new genotype on each call, with the father allele first, matching
			// ToDiplotype.
			get { return new Genotype(fatherGamete[locusIndex], motherGamete[locusIndex]); }
		}
		
		public Haplotype MotherGamete
		{
			get 
			{
				return motherGamete ;
			}
		}
		public Haplotype FatherGamete
		{
			get 
			{
				return fatherGamete ;
			}
		}
		public int LocusNo
		{
			get 
			{
				return motherGamete.LocusNo;
			}
		}   
	
		public Individual RandomMissing(double missingProp)
		{
			// A non-positive proportion returns this same instance, not a copy.
			if (missingProp <= 0)
				return this;
			int[] fatherAll = Functions.Copy((int[]) fatherGamete);
			int[] motherAll = Functions.Copy((int[]) motherGamete);
			bool hasMissing_Father = fatherGamete.HasMissing;
			bool hasMissing_Mother = motherGamete.HasMissing;
			for(int i = 0; i < LocusNo; i++)
			{
				// Father and mother alleles get separate draws, so each allele is masked
				// independently and a locus can end up with only one allele missing.
				if (NStat.NextDouble() <= missingProp)
				{
					fatherAll[i] = Allele.Missing;
					hasMissing_Father = true;
				}
				if (NStat.NextDouble() <= missingProp)
				{
					motherAll[i] = Allele.Missing;
					hasMissing_Mother = true;
				}
			}
			return new Individual(new Haplotype(fatherAll, hasMissing_Father), new Haplotype(motherAll, hasMissing_Mother));
		}
		public Haplotype GetGamete(int[] recombSites)
		{
			// Works on clones so this individual's gametes stay unchanged; each site is applied to
			// the pair in turn, and then one of the two results is picked at random.
			Haplotype m = fatherGamete.Clone() as Haplotype;
			Haplotype p = motherGamete.Clone() as Haplotype;
			for (int i = 0; i < recombSites.Length; i ++)
			{
				Haplotype.Recombine(ref m, ref p, recombSites[i]);
			}
			return NStat.Next(2) == 0 ? m : p;
		}

		public static Individual Mate(Individual father, Individual mother, int[] fatherRecSites, int[] motherRecSites)
		{			
			Individual baby = new Individual(father.GetGamete(fatherRecSites), mother.GetGamete(motherRecSites));			
			return baby;		
		}
		public static Individual Mate(Individual father, Individual mother)
		{			
			// Without recombination each parent passes on one of its gametes whole, and the child
			// shares those Haplotype objects instead of copies.
			Individual baby = new Individual(
				NStat.Next(2) == 0 ? father.FatherGamete : father.MotherGamete, 
				NStat.Next(2) == 0 ? mother.FatherGamete : mother.MotherGamete);			
			return baby;
		}
		public string[] ToStringArray()
		{
			string[] lstr = new string[LocusNo];
			for(int i = 0; i < LocusNo; i++)
				lstr[i] = motherGamete[i] + Genotype.AlleleDelim + fatherGamete[i];
			return lstr;

		}
		public object Clone()
		{
			Individual ind = new Individual();
			ind.fatherGamete = fatherGamete.Clone() as Haplotype;
			ind.motherGamete = motherGamete.Clone() as Haplotype;
			return ind;
		}
	}

	[Serializable]
	public class Individuals : ICloneable
	{
		System.Collections.ArrayList individuals;
		public Individuals()
		{
			individuals = new ArrayList();
		}
		public Individuals(Individual[] individuals)
		{
			this.individuals = new ArrayList();
			this.individuals.AddRange(individuals);
		}
		public Individual this[int index]
		{
			get 
			{ 
				return individuals[index] as Individual;
			}
			set 
			{ 
				// A replacement must have as many loci as the first individual; Add and AddRange
				// make no such check.
				if (value.LocusNo != LocusNo)
					throw new PGException("Individuals", "(Indexer)", "Invalid individual: size does not match.");
				individuals[index] = value;
			}
		}
		public void Add(Individual individual)
		{
			individuals.Add(individual);
		}
		public void RemoveAt(int index)
		{
			individuals.RemoveAt(index);
		}
		public void RemoveRange(int[] indexArray)
		{
			// Removes one index at a time, so later indices refer to the already shortened list:
			// {0,1} on [a,b,c] removes a and then c.
			for(int i = 0; i < indexArray.Length; i++)
				individuals.RemoveAt(indexArray[i]);
		}
		public void Clear()
		{
			individuals.Clear();
		}
		public void AddRange(Individual[] individualArray)
		{
			individuals.AddRange(individualArray);
		}
		public void AddRange(Individuals individuals)
		{
			this.individuals.AddRange(individuals.individuals);
		}
		public static Individuals Admix(Individuals founder1, Individuals founder2)
		{
			Individuals ret = new Individuals();
			// Concatenates founder1 and then founder2, sharing the same Individual objects with
			// both.
			ret.individuals.AddRange(founder1.individuals);
			ret.individuals.AddRange(founder2.individuals);
			return ret;
		}
		public int IndividualNo
		{
			get {return individuals.Count;}
		}
		public int LocusNo
		{
			get 
			{
				if (individuals.Count == 0)
					return 0;
				return ((Individual) this[0]).LocusNo;
			}
		}
		public Diplotype[] ToDiplotypeArray()
		{
			Diplotype[] diplotypes = new Diplotype[IndividualNo];
			for(int i = 0; i < diplotypes.Length; i++)
				diplotypes[i] = this[i].ToDiplotype();
			return diplotypes;
		}
		public Individual[] ToIndividualArray()
		{
			Individual[] iArray = new Individual[IndividualNo];
			for(int i = 0; i < iArray.Length; i ++)
				iArray[i] = this[i];
			return iArray;
		}
		public Haplotype[] ToHaplotypeArray()
		{
			Haplotype[] hArray = new Haplotype[IndividualNo*2];
			for(int i = 0; i < IndividualNo; i++)
			{
				// Mother gametes go to even positions and father gametes to odd ones, so 3
				// individuals give 6 haplotypes.
				hArray[2*i] = this[i].MotherGamete;
				hArray[2*i+1] = this[i].FatherGamete;
			}
			return hArray;
		}
		public IEnumerator GetEnumerator()
		{
			return individuals.GetEnumerator();
		}
		public TableData ToTableData()
		{
			TableData td = new TableData();
			// Columns are named 1 to LocusNo, and each individual adds one row built by
			// ToStringArray.
			for(int i = 0; i < LocusNo; i++)
				td.AddColumn(new TDStringColumn((i+1).ToString()));
			foreach(Individual ind in this)
				td.AddRow(ind.ToStringArray());
			return td;			
		}
		public override string ToString()
		{
			return ToTableData().ToString();
		}
		public object Clone()
		{
			Individuals new_inds = new Individuals();
			new_inds.individuals = new ArrayList();
			for(int i = 0; i < individuals.Count; i++)
				new_inds.individuals.Add(((Individual) individuals[i]).Clone());		
			return new_inds;
		}
	}
}
