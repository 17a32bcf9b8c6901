/*
 * Views genotype data as trios, with each family taking three consecutive rows: offset 0 is read
 * as father, 1 as mother and 2 as child. Constructors may first reorder the rows within each
 * triple, or across the table from pedigree indices. They then cache the child rows in childLoci,
 * which backs most counts and the haplotype and diplotype accessors. The full three-member table
 * stays available through the implicit conversion to Loci.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.IO;

namespace LorriLio
{
	/// <summary>
	/// Summary description for TrioLoci.
	/// </summary>
	public class TrioLoci
	{
		private Loci loci;
		private Loci childLoci;
		private int familyNo;

		public int Count {get {return loci.LocusNo;}}
		public int LocusNo {get {return loci.LocusNo;}}
		public LocusInfo[] GetLocusInfoList()
		{
			return loci.GetLocusInfoList();
		}
		/// <summary>
		/// Both read the cached child table, which has one row per family.
		/// </summary>
		public int SampleSize {get {return childLoci.SampleSize;}}
		public int FamilyNo { get {return childLoci.SampleSize;} }
		public int HaplotypeNo { get {return childLoci.HaplotypeNo;} }
		public int DiplotypeNo { get {return childLoci.DiplotypeNo;} }

		public Locus this [ int locusIndex ] { get { return childLoci[locusIndex]; } }
		public TrioLoci Subset(int[] locusIndices)
		{
			return new TrioLoci(this.loci[SubTableType.SubColumns, (int[])new Subset(locusIndices)]);
		}

		public Haplotype[] GetHaplotypeArray() { return childLoci.GetHaplotypeArray(); }
		public Diplotype[] GetDiplotypeArray() { return childLoci.GetDiplotypeArray(); }

		/// <summary>
		/// Requires a row count divisible by 3 and keeps the rows in their given order.
		/// </summary>
		public TrioLoci(Loci loci)
		{	if (loci.SampleSize % 3!=0)
				throw new PGException("TrioLoci", "(Constructor)", "Invalid trios - size does not match!");
			this.loci=loci;
			this.familyNo = this.loci.SampleSize/3;
			this.childLoci = GetChildLoci();
		}

		/// <summary>
		/// Order 0 swaps the first and third member of every triple, order 1 swaps the second and
		/// third, and any other value leaves rows in place. Each swap is its own inverse. For one
		/// family, order 0 gives [2,1,0].
		/// </summary>
		private int[] GetPermutationVector(int order, int familySize)
		{
			if (order==0)
			{	int[] permutation = new int[familySize*3];
				for (int i=0; i<familySize; i++)
				{	permutation[3*i]=3*i+2;
					permutation[3*i+1]=3*i+1;
					permutation[3*i+2]=3*i;
				}
				return permutation;
			}
			else if (order ==1)
			{	int[] permutation = new int[familySize*3];
				for (int i=0; i<familySize; i++)
				{	permutation[3*i]=3*i;
					permutation[3*i+1]=3*i+2;
					permutation[3*i+2]=3*i+1;
				}
				return permutation;
			}
			else return Functions.Index(familySize*3);
		}
		
		public TrioLoci(Loci loci, int order)
		{	if (loci.SampleSize % 3!=0)
					throw new PGException("TrioLoci", "(Constructor)", "Invalid trios - size does not match!");
			this.loci=loci.ToAssayPermuted(PermutationType.PositionInPermuted, GetPermutationVector(order, loci.SampleSize/3));
						
			this.familyNo = this.loci.SampleSize/3;
			this.childLoci = GetChildLoci();
		}

		/// <summary>
		/// Pedigree indices are applied as PositionInOriginal; an empty index list throws.
		/// </summary>
		public TrioLoci(Loci loci, Pedigrees pedigrees)
		{	int[] permutation = pedigrees.GetTrioIndices();
			if (permutation.Length==0)
				throw new PGException("TrioLoci", "(Constructor)", "Invalid data - not all families consist of trios!");
			this.loci=loci.ToAssayPermuted(PermutationType.PositionInOriginal, permutation);
			this.familyNo = this.loci.SampleSize/3;
			this.childLoci = GetChildLoci();
		}

		public Diplotype[] GetFatherDiplotypeArray()
		{
			Diplotype[] dArray = new Diplotype[familyNo];
			for (int i=0; i<dArray.Length; i++)
				dArray[i]=loci.GetDiplotype(i*3);
			return dArray;
		}

		public Diplotype[] GetMotherDiplotypeArray()
		{
			Diplotype[] dArray = new Diplotype[familyNo];
			for (int i=0; i<dArray.Length; i++)
				dArray[i]=loci.GetDiplotype(i*3+1);
			return dArray;
		}

		public int[] AlleleNumberList
		{	get
			{	return loci.GetAlleleNumberList();
			}
		}
		
		public Diplotype[] GetChildDiplotypeArray()
		{
			Diplotype[] dArray = new Diplotype[familyNo];
			for (int i=0; i<dArray.Length; i++)
				dArray[i]=loci.GetDiplotype(i*3+2);
			return dArray;
		}

		#region loci
		/// <summary>
		/// Takes rows 3i and 3i+1 of each family, in family order, giving two rows per family.
		/// </summary>
		public Loci GetParentLoci()
		{	int[] markers = new int[familyNo*2];
			for (int i=0; i<familyNo; i++)
			{	markers[2*i]=3*i;
				markers[2*i+1]=3*i+1;
			}
			return loci[SubTableType.SubRows, markers];
		}

		public Loci GetFatherLoci()
		{	int[] indices = Functions.Index(0, familyNo, 3);
			return loci[ SubTableType.SubRows, indices];
		}

		public Loci GetMotherLoci()
		{	int[] indices = Functions.Index(1, familyNo, 3);
			return loci[ SubTableType.SubRows, indices];
		}

		/// <summary>
		/// Builds the child table once and reuses it; the constructors call this while childLoci is
		/// still null.
		/// </summary>
		public Loci GetChildLoci()
		{
			if (childLoci==null)
			{	int[] indices = Functions.Index(2, familyNo, 3);
				childLoci = loci[ SubTableType.SubRows, (int[])new Subset(indices)];
			}
			return childLoci;
		}
		#endregion

		public static implicit operator Loci(TrioLoci tl)
		{	return tl.loci;
		}

		/// <summary>
		/// With SubRows, the indices must keep whole triples, since the constructor throws unless
		/// the row count divides by 3.
		/// </summary>
		public TrioLoci Subset(SubTableType type, int[] indices)
		{	return new TrioLoci(loci[type, indices]);
		}

		public TrioLoci RandomMissing(double missingProp) { return new TrioLoci( loci.RandomMissing(missingProp) ) ; }
	}
}
