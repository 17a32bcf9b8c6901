using System;
using ZALTERO;
using LorriLio;

namespace LorriLio.Util.SNPSimulation
{
	// it is a class for a SNP mutation result
	/// <summary>
	/// Class for simulation result of SNP matrix
	/// </summary>
	public class SNPMatrix
	{
		private int[][] matrix;
		private int gameteNo;
		private int[] siteIndices;
		private ICARandom random;

		/// <summary>
		/// Create a SNP matrix by sampling
		/// </summary>
		/// <param name="matrix">simulated SNP matrix</param>
		/// <param name="siteIndices">site indices</param>
		public SNPMatrix(ICARandom random, int[][] matrix, int[] siteIndices)
		{
			this.random = random;
			this.matrix = matrix;
			this.siteIndices = siteIndices;
			// Rows are gametes and columns are SNP sites. gameteNo comes from the row count.
			this.gameteNo = matrix.Length;
		}

		/// <summary>
		/// Getter of the total site number of the simulation
		/// </summary>
		public int SiteNo
		{
			get
			{
				// SiteNo is the count of polymorphic sites kept, not the length of the simulated
				// sequence.
				return siteIndices.Length;
			}
		}

		/// <summary>
		/// Getter of the indices of the SNP sites
		/// </summary>
		public int[] SiteIndices
		{
			get
			{
				return this.siteIndices;
			}
		}

		/// <summary>
		/// Indexer for accessing SNP sites within a gamete
		/// </summary>
		/// <param name="gameteIndex">gamete index</param>
		/// <returns>polymorphic sites within a gamete</returns>
		public int[] this[int gameteIndex]
		{
			get
			{
				return this.matrix[gameteIndex];
			}
		}
		
		/// <summary>
		/// Indexer for accessing a single site at a specified gamete
		/// </summary>
		/// <param name="gameteIndex">gamete index</param>
		/// <param name="siteIndex">site index</param>
		/// <returns>a single site value</returns>
		public int this[int gameteIndex, int siteIndex]
		{
			get
			{
				return this.matrix[gameteIndex][siteIndex];
			}
		}
		
		/// <summary>
		/// Get the minor allele frequency for a given SNP site
		/// </summary>
		/// <param name="siteIndex">site index</param>
		/// <returns>MAF</returns>
		public double GetMinorAlleleFrequency(int siteIndex)
		{
			// A value of 0 is counted as the ancestral allele. Every other value counts as
			// derived.
			int ancestralNo = 0;
			for(int i = 0; i < this.gameteNo; i++)
				if(this.matrix[i][siteIndex] == 0)
					ancestralNo ++;
			double ancestralFrequency = (double) ancestralNo / (double) this.gameteNo;
			// Folding the frequency keeps the result in the range 0 to 0.5. For example, 3
			// ancestral out of 8 gives min(0.375, 0.625) = 0.375.
			return Math.Min(ancestralFrequency, 1 - ancestralFrequency);
		}
		
		/// <summary>
		/// Get minor allele frequency (MAF) for all polymorphic sites
		/// </summary>
		/// <returns>a list of MAF</returns>
		public double[] GetMinorAlleleFrequencyList()
		{
			double[] fList = new double[this.SiteNo];
			for(int i = 0; i < fList.Length; i ++)
				fList[i] =this.GetMinorAlleleFrequency(i);
			return fList;
		}
		
		/// <summary>
		/// Get an array of individuals by random matingg
		/// </summary>
		/// <param name="individualNo">number individual to be created</param>
		/// <returns>an array of individuals</returns>
		public Individual[] MakeIndividuals(int individualNo)
		{
			// Each individual needs two distinct gametes from the shuffled order, so at most
			// gameteNo/2 individuals can be made.
			if(individualNo > this.gameteNo/2)
				throw new PGException("SNPMatrix", "MakeIndividuals", "Invalid individual number!");
			
			int[] indices = Functions.Index(this.gameteNo);
			this.random.Shuffle(indices, 0, indices.Length);
			
			Individual[] individuals = new Individual[individualNo];
			for (int i = 0; i < individuals.Length; i++)
			{
				Haplotype h1 = new Haplotype(this.matrix[indices[2*i]]);
				Haplotype h2 = new Haplotype(this.matrix[indices[2*i+1]]);
				individuals[i] = new Individual(h1, h2);
			}
			return individuals;
		}
		
		/// <summary>
		/// Make diplotypic loci by random selecting individuals
		/// </summary>
		/// <param name="individualNo">number of individuals selected</param>
		/// <returns>diplotypic loci</returns>
		public Loci MakeDiplotypicLoci(int individualNo)
		{
			Individual[] individuals = this.MakeIndividuals(individualNo);
			Loci loci = new Loci(individuals, LocusInfo.Generate(Functions.New(this.SiteNo, 2)));
			for(int i = 0; i < loci.LocusNo; i ++)
				loci[i].Info.Name = (this.siteIndices[i] + 1).ToString();
			return loci;
		}
		
		/// <summary>
		/// Make trio by random mating
		/// </summary>
		/// <param name="familyNo">number of trios to be generated</param>
		/// <returns>a trio dataset (first two individuals are from random haplotypes and the last one is computed)</returns>
		public TrioLoci MakeTrioLoci(int familyNo)
		{
			// Each trio uses four distinct gametes, two per parent, and the child is derived from
			// the parents. At most gameteNo/4 families are possible.
			if(familyNo > this.gameteNo/4)
				throw new PGException("SNPMatrix", "MakeTrioLoci", "Invalid family number!");
			
			int[] indices = Functions.Index(this.gameteNo);
			this.random.Shuffle(indices, 0, indices.Length);
			
			Individual[] individuals = new Individual[familyNo*3];
			for (int i = 0; i < familyNo; i ++)
			{
				Haplotype mh1 = new Haplotype(this.matrix[indices[4*i]]);
				Haplotype mh2 = new Haplotype(this.matrix[indices[4*i+1]]);
				individuals[3*i] = new Individual(mh1, mh2);
				Haplotype fh1 = new Haplotype(this.matrix[indices[4*i+2]]);
				Haplotype fh2 = new Haplotype(this.matrix[indices[4*i+3]]);
				individuals[3*i+1] = new Individual(fh1, fh2);
				individuals[3*i+2] = Individual.Mate(individuals[3*i], individuals[3*i+1]);
			}
			Loci loci = new Loci(individuals, LocusInfo.Generate(Functions.New(this.SiteNo, 2)));
			for(int i = 0; i < loci.LocusNo; i ++)
				loci[i].Info.Name = (this.siteIndices[i] + 1).ToString();
			return new TrioLoci(loci);
		}
		
		/// <summary>
		/// Make trio by random mating
		/// </summary>
		/// <param name="familyNo">number of trios to be generated</param>
		/// <returns>a trio dataset (first two individuals are from random haplotypes and the last one is computed)</returns>
		public TrioLoci MakeTrioLoci(int familyNo, double overalRecRate, double[] recombinationPDF)
		{
			if(familyNo > this.gameteNo/4)
				throw new PGException("SNPMatrix", "MakeTrioLoci", "Invalid family number!");
			// One recombination probability is needed per gap between adjacent SNP sites.
			if(recombinationPDF.Length != this.SiteNo - 1)
				throw new PGException("SNPMatrix", "MakeTrioLoci", "Invalid recombination PDF!");
			
			int[] indices = Functions.Index(this.gameteNo);
			this.random.Shuffle(indices, 0, indices.Length);
			
			Individual[] individuals = new Individual[familyNo*3];
			RecombinationSites recSites = new RecombinationSites(overalRecRate, recombinationPDF);
			for (int i = 0; i < familyNo; i ++)
			{
				Haplotype mh1 = new Haplotype(this.matrix[indices[4*i]]);
				Haplotype mh2 = new Haplotype(this.matrix[indices[4*i+1]]);
				individuals[3*i] = new Individual(mh1, mh2);
				Haplotype fh1 = new Haplotype(this.matrix[indices[4*i+2]]);
				Haplotype fh2 = new Haplotype(this.matrix[indices[4*i+3]]);
				individuals[3*i+1] = new Individual(fh1, fh2);
				// Each parent gets its own draw of crossover sites. The mother's draw must come
				// first, to match the argument order of Mate.
				int[] recSitesForMother = recSites.Next();
				int[] recSitesForFather = recSites.Next();
				individuals[3*i+2] = Individual.Mate(individuals[3*i], individuals[3*i+1], recSitesForMother, recSitesForFather);
			}
			Loci loci = new Loci(individuals, LocusInfo.Generate(Functions.New(this.SiteNo, 2)));
			for(int i = 0; i < loci.LocusNo; i ++)
				loci[i].Info.Name = (this.siteIndices[i] + 1).ToString();
			return new TrioLoci(loci);
		}
		
		/// <summary>
		/// Make haplotypes by random selection
		/// </summary>
		/// <param name="haplotypeNo">number of samples to make</param>
		/// <returns>an array of haplotypes</returns>
		public Haplotype[] MakeHaplotypes(int haplotypeNo)
		{
			// Unlike MakeIndividuals, no shuffle happens here. The first haplotypeNo rows are
			// taken in order.
			if(haplotypeNo > this.gameteNo)
				throw new PGException("SNPMatrix", "MakeHaplotypes", "Invalid haplotype number!");
			
			Haplotype[] haplotypes = new Haplotype[haplotypeNo];
			for (int i = 0; i < haplotypes.Length; i++)
				haplotypes[i] = new Haplotype(this.matrix[i]);
			return haplotypes;
		}
		
		/// <summary>
		/// Make haplotypic loci by randomly selecting haplotypes
		/// </summary>
		/// <param name="haplotypeNo">number of haplotypes selected</param>
		/// <returns>haplotypic loci</returns>
		public Loci MakeHaplotypicLoci(int haplotypeNo)
		{
			Haplotype[] haplotypes = this.MakeHaplotypes(haplotypeNo);
			Loci loci = new Loci(haplotypes, LocusInfo.Generate(Functions.New(this.SiteNo, 2)));
			
			for(int i = 0; i < loci.LocusNo; i ++)
				loci[i].Info.Name = (this.siteIndices[i] + 1).ToString();
			return loci;
		}
		
	}
}
