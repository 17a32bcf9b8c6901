/*
 * Tests whether individuals differ by their level-2 grouping. For each locus, per-group allele
 * counts go into a contingency table for an exact test. Across all loci, a Mantel test compares
 * genetic distances between assays with a matrix that is 0 within a group and 1 between groups.
 * Both tests return NaN when there is at most one group.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Structure
{
	public class StructureTest
	{		
		private PGData pgd;
		
		private int[][] clustering;
		private int[] indicesList;	
		private bool degenerated = false;
			
		private ExactTestParameter exactTestParameter = new ExactTestParameter();
		
		public ExactTestParameter ExactTestParameter
		{
			get { return exactTestParameter; }
			set { exactTestParameter = value; }
		}
		
		
		private MantelTestParameter mantelTestParameter = new MantelTestParameter();
		
		public MantelTestParameter MantelTestParameter
		{
			get { return mantelTestParameter; }
			set { mantelTestParameter = value; }
		}
		
		public StructureTest(PGData pgd)
		{
			this.pgd = pgd;
			
			degenerated = pgd.Grouping.Level2No <= 1; //no variation
			if(!degenerated)
			{
				clustering = new int[pgd.Grouping.Level2No][];
				// Assay indices are concatenated group by group, so each group fills a contiguous
				// block of this list; GetPValue() relies on that order.
				indicesList = new int[pgd.AssayNo];
				int start = 0;
				for(int i=0; i<clustering.Length; i++)
				{	
					clustering[i] = pgd.Grouping.GetIndices(OtuLevelType.Level2, i);
					Array.Copy(clustering[i], 0, indicesList, start, clustering[i].Length);
				
					start += clustering[i].Length;
				}
			}
		}
		
		public string GetLocusName(int locusIndex)
		{
			return pgd.Loci[locusIndex].Info.Name;
		}
		
		public double GetPValue(int locusIndex)
		{	
			if(degenerated)
				return double.NaN;
				
			Locus locus = pgd.Loci[locusIndex];
			Locus[] partedLoci = locus.PartitionByLevel2(pgd.Grouping);
			int alleleNo = locus.Info.AlleleNo;
			// Rows are level-2 groups, columns are alleles, and each cell is that group's allele
			// count.
			int[,] table = new int[pgd.Grouping.Level2No, alleleNo];
			for(int i=0; i<partedLoci.Length; i++)
				for(int j=0; j<alleleNo; j++)
					table[i, j] = partedLoci[i].Alleles.GetAlleleCount(j);
			ContingencyTable ct = new ContingencyTable(table);
			ct.SetParameter(exactTestParameter);
			return ct.GetPValue(exactTestParameter.Method);
		}
		
		public double GetPValue()
		{
			if(degenerated)
				return double.NaN;
	
			//genetic distance between assays
			Distance gd = new Distance(pgd.AssayNo);
			// Distances are stored by position in indicesList rather than by assay index, so they
			// line up with the cluster blocks of pd.
			for(int i=0; i<indicesList.Length; i++)
				for(int j=0; j<i; j++)
					gd[i,j] = pgd.Loci.GetDistance(indicesList[i], indicesList[j]);

			//phylogenetic distance (=1 if in different clusters, =0 otherwise)
			Distance pd = new Distance(pgd.AssayNo);
			pd.Fill(1);
			int start = 0;
			for(int c=0; c<clustering.Length; c++)
			{
				// Pairs inside the same block get 0; all other pairs keep the 1 from Fill.
				for(int i=0; i<clustering[c].Length; i++)
					for(int j=0; j<i; j++)
						pd[start+i, start+j] = 0;
				start += clustering[c].Length;
			}
			
			HalfMatrix g = new HalfMatrix(gd);
			HalfMatrix p = new HalfMatrix(pd);
			
			SimpleMantelTest smt = new SimpleMantelTest(g, p);
			// Upper tail is used because genetic distance should be smaller within clusters, where
			// pd is 0, so it grows with pd.
			smt.AlternativeType = ZALTERO.Statistics.AlternativeType.Greater;
			smt.SetParameter(mantelTestParameter);
			return smt.GetPValue();
		}
	}
}
