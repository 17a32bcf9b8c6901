/*
 * Holds a table of genetic data as an array of Locus columns that must share one sample size. Rows
 * are samples: single haplotypes for haplotypic data, or individuals for diplotypic data. Tables
 * are built by transposing haplotypes, diplotypes or individuals, or by parsing string columns.
 * Sub-tables, permutations, masking and recoding return a new Loci built through Assign rather
 * than changing this one. Haplotypes and diplotypes are read back across the columns, and checks
 * report loci or samples that are unfit for analysis.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.IO;

namespace LorriLio
{	[Serializable]
	/// <summary>
	/// Summary description for Loci.
	/// </summary>
	public class Loci: ICloneable
	{	private Locus[] locusArray;
		private int sampleSize = 0;

		#region constructor
		private Loci()
		{
		}

		/// <summary>
		/// Checks every column against the first column's sample size and throws PGException on a
		/// mismatch; an empty array gives sample size 0. Columns are shared, not copied.
		/// </summary>
		private void Assign(Locus[] lArray)
		{	locusArray=new Locus[lArray.Length];
			sampleSize = locusArray.Length==0 ? 0 : lArray[0].SampleSize;
			for (int i=0; i<lArray.Length; i++)
			{	if (lArray[i].SampleSize!=sampleSize)
					throw new PGException("Loci", "Assign", "Try to assign loci with ambiguous sample size.");
				locusArray[i]=lArray[i];
			}
		}

		public Loci(Locus[] lArray)
		{	Assign(lArray);
		}

		/// <summary>
		/// Transposes rows into columns: column j gathers code j of every haplotype. The locus
		/// count comes from infoList, so each haplotype needs at least that many loci.
		/// </summary>
		public Loci(Haplotype[] haplotypes, LocusInfo[] infoList)
		{	int locusNo = infoList.Length;
			Locus[] lArray = new Locus[locusNo];
			for (int j = 0; j < locusNo; j++)
			{	int[] alleles = new int[haplotypes.Length];
				for (int k = 0; k < alleles.Length; k++)
					alleles[k] = haplotypes[k][j];
				lArray[j] = new Locus(alleles, infoList[j]);
			}
			Assign(lArray);
		}

		/// <summary>
		/// Uses the same transposition, taking each diplotype's genotype at locus j.
		/// </summary>
		public Loci(Diplotype[] diplotypes, LocusInfo[] infoList)
		{	int locusNo = infoList.Length;
			Locus[] lArray = new Locus[locusNo];
			for (int j = 0; j < locusNo; j++)
			{	Genotype[] genotypes = new Genotype[diplotypes.Length];
				for (int k = 0; k < genotypes.Length; k++)
					genotypes[k] = diplotypes[k][j];
				lArray[j] = new Locus(genotypes, infoList[j]);
			}
			Assign(lArray);
		}

		/// <summary>
		/// Each individual's entry at locus j is cast to Genotype, so it must hold genotype data.
		/// </summary>
		public Loci(Individual[] individuals, LocusInfo[] infoList)
		{	int locusNo = infoList.Length;
			Locus[] lArray = new Locus[locusNo];
			for (int j = 0; j < locusNo; j++)
			{	Genotype[] genotypes = new Genotype[individuals.Length];
				for (int k = 0; k < genotypes.Length; k++)
					genotypes[k] = (Genotype)individuals[k][j];
				lArray[j] = new Locus(genotypes, infoList[j]);
			}
			Assign(lArray);
		}

		public Loci(int[][] i2DArray, int[] alleleNoList)
		{
			locusArray=new Locus[i2DArray.Length];
			for (int j=0; j<locusArray.Length; j++)
				locusArray[j]=new Locus(i2DArray[j], new LocusInfo(alleleNoList[j]));
		}

		public Loci(Genotype[][] g2DArray, int[] alleleNoList)
		{
			locusArray=new Locus[g2DArray.Length];
			for (int j=0; j<locusArray.Length; j++)
				locusArray[j]=new Locus(g2DArray[j], new LocusInfo(alleleNoList[j]));
		}
		#endregion

		#region properties & functions
		public int SampleSize { get {return sampleSize;} }
		public int LocusNo { get {return locusArray.Length;} }
		public IEnumerator GetEnumerator() 
			{ return locusArray.GetEnumerator(); }

		public string[] GetMarkerList()
		{	string[] markerList=new string[locusArray.Length];
			int i=0;
			foreach (Locus locus in locusArray)
				markerList[i++]=locus.Info.Name;
			return markerList;
		}

		public int[] GetAlleleNumberList()
		{	int[] alleleNoList=new int[locusArray.Length];
			int i=0;
			foreach(Locus locus in locusArray)
				alleleNoList[i++]=locus.Info.AlleleNo;
			return alleleNoList;
		}

		public LocusInfo[] GetLocusInfoList()
		{	LocusInfo[] lInfo=new LocusInfo[LocusNo];
			int i=0;
			foreach (Locus locus in locusArray)
				lInfo[i++]=locus.Info;
			return lInfo;
		}
			
		/// <summary>
		/// Only valid when every column is diplotypic; each row is then one individual.
		/// </summary>
		public int DiplotypeNo { get 
			{	if (!IsDiplotypic) 
					throw new PGException("Locus", "DiplotypeNo", "Genotype data required.");
				return sampleSize; 
			} }
		/// <summary>
		/// Haplotypic data has one haplotype per row. Diplotypic data has two per individual, so 50
		/// individuals give 100. Mixed columns throw. With no columns, IsHaplotypic is true and
		/// sampleSize is returned.
		/// </summary>
		public int HaplotypeNo {get
			{	if (IsHaplotypic) return sampleSize;
			else if (IsDiplotypic) return sampleSize*2;
			else throw new PGException("Loci", "HaplotypeNo", "Haplotype data or genotype data required."); }}
		public Assay GetAssay(int assayIndex) { return new Assay(this, assayIndex); }
		public Locus this [ int locusIndex ] { get { return locusArray[locusIndex]; } }
		public Loci this[ int[] locusIndices ] { get { return this[ SubTableType.SubColumns, locusIndices ]; } }
		public PGCell this [ int individualIndex, int locusIndex ] { get { return locusArray[locusIndex][individualIndex]; } }
		public PGCell[] Row(int rowIndex)
		{	PGCell[] row=new PGCell[this.LocusNo];
			for (int i=0; i<row.Length; i++)
				row[i]=this[rowIndex, i];
			return row;
		}
		public PGCell[] Col(int colIndex)
		{	PGCell[] col=new PGCell[this.SampleSize];
			for (int i=0; i<col.Length; i++)
				col[i]=this[i, colIndex];
			return col;
		}

		/// <summary>
		/// Returns true when at least one locus has a single effective allele, meaning a problem
		/// was found. When throwException is set, it throws instead, with a message naming those
		/// loci.
		/// </summary>
		public bool CheckPolymorphic(bool throwException)
		{	StringList strList=new StringList();
			int i=0;
			foreach (Locus locus in locusArray)
			{	if (locus.EffectiveAlleleNo==1)
					strList.Add(locus.Info.Name);
				i++;
			}
			bool found=strList.Count>0;
			if (found)
			{	if (throwException)
					throw new PGException("Loci", "CheckPolymorphic", strList.Count + " loci are not polymorphic." 
						+ " Try excluding the following loci from the analysis:" + 
						Functions.ToString(strList, ","));
			}
			return found;
		}

		/// <summary>
		/// Collects the row indices whose haplotype or diplotype has every code missing. Columns
		/// that are neither all haplotypic nor all diplotypic make it throw whatever throwException
		/// says.
		/// </summary>
		public int[] CheckAllMissing(bool throwException)
		{	IntList intList=new IntList();
			if (this.IsHaplotypic)
			{	for (int i=0; i<sampleSize; i++)
				{	if (this.GetHaplotype(i).IsAllMissing())
						intList.Add(i);
				}
			}
			else if (this.IsDiplotypic)
			{	for (int i=0; i<sampleSize; i++)
				{	if (this.GetDiplotype(i).IsAllMissing())
						intList.Add(i);
				}
			}
			else throw new PGException("Loci", "CheckAllMissing", "Genotype or haplotype data required.");

			if (intList.Count>0)
			{	if (throwException)
					throw new PGException("Loci", "CheckAllMissing", intList.Count + " assays are totally missing." 
						+ " Try excluding these assays from the analysis.");
			}
			return intList.ToArray();
		}

		
		/// <summary>
		/// As with CheckPolymorphic, true means at least one locus has an effective allele count
		/// other than two.
		/// </summary>
		public bool CheckBiallelic(bool throwException)
		{	StringList strList=new StringList();
			int i=0;
			foreach (Locus locus in locusArray)
			{	if (locus.EffectiveAlleleNo!=2)
					strList.Add(locus.Info.Name);
				i++;
			}
			bool found=strList.Count>0;
			if (found)
			{	if (throwException)
					throw new PGException("Loci", "CheckBiallelic", strList.Count + " loci are not biallelic." 
						+ " Try excluding the following loci from the analysis:" + 
						Functions.ToString(strList, ","));
			}
			return found;
		}
		
		/// <summary>
		/// SubColumns picks whole Locus columns in the order given, sharing them with this table.
		/// SubRows asks every column for the given rows and keeps all loci. Any other type gives
		/// null.
		/// </summary>
		public Loci this [ SubTableType type, int[] indices]
		{	get
			{
				switch (type)
				{	case SubTableType.SubColumns:
						Locus[] subArray=new Locus[indices.Length];
						for (int i=0; i<indices.Length; i++)
							subArray[i]=this.locusArray[indices[i]];
						return new Loci(subArray);
					case SubTableType.SubRows:
						Locus[] subArray1=new Locus[this.LocusNo];
						for (int i=0; i< locusArray.Length; i++)
							subArray1[i]=locusArray[i] [ indices ];
						return new Loci(subArray1);
				}
				return null;
			}
		}

		/// <summary>
		/// Rows are selected before columns, so both index lists refer to this table's positions.
		/// </summary>
		public Loci this[int[] assays, int[] markers]
		{	get {
					return this[ SubTableType.SubRows, assays][ SubTableType.SubColumns, markers];
				}
		}

		/// <summary>
		/// Builds haplotypes over the chosen marker columns and makes one sub-table of rows for
		/// each distinct complete haplotype; membership[j] holds the indices of group j. A
		/// haplotype with a missing code belongs to no group, because Haplotypes keeps it out of
		/// its map.
		/// </summary>
		public Loci[] ClusterByHaplotype(int[] indices, out int[][] membership)
		{	Haplotypes haps=new Haplotypes(this.GetHaplotypeArray(indices));
			int j=0;
			Loci[] lociArray = new Loci[haps.HaplotypeNo];
			membership=new int[lociArray.Length][];
			foreach (MapEntry me in haps)
			{	membership[j]=(int[])me.Indices;
				int[] order=(int[])new Subset((int[])me.Indices);
				lociArray[j++]=this[SubTableType.SubRows, order];
			}
			return lociArray;
		}

		/// <summary>
		/// Produces one sub-table of marker columns for each index list, after passing the list
		/// through Subset.
		/// </summary>
		public Loci[] PartitionByMarkers(int[][] indicesArray)
		{
			Loci[] lociArray = new Loci[indicesArray.Length];
			for (int j=0; j<indicesArray.Length; j++)
			{	int[] order=(int[])new Subset(indicesArray[j]);
				lociArray[j]=this[SubTableType.SubColumns, order];
			}
			return lociArray;
		}

		public Loci[] PartitionByAssays(int[][] indicesArray)
		{
			Loci[] lociArray = new Loci[indicesArray.Length];
			for (int j=0; j<indicesArray.Length; j++)
			{	int[] order=(int[])new Subset(indicesArray[j]);
				lociArray[j]=this[SubTableType.SubRows, order];
			}
			return lociArray;
		}

		#region haplotype and genotype data
		public Haplotype[] GetHaplotypeArray()
			{ return GetHaplotypeArray(Functions.Index(LocusNo)); }

		/// <summary>
		/// Haplotypic data yields one haplotype per row. Diplotypic data yields two per individual,
		/// read from allele positions 2i and 2i+1 of each column, so individual 3 gives haplotypes
		/// 6 and 7. The indices select and order the marker columns.
		/// </summary>
		public Haplotype[] GetHaplotypeArray(int[] indices)
		{
			if (IsHaplotypic)
			{	Haplotype[] hArray=new Haplotype[sampleSize];
				for (int i=0; i<sampleSize; i++)
				{	int[] alleles=new int[indices.Length];
					for (int j=0; j<indices.Length; j++)
						alleles[j]=locusArray[indices[j]].GetAllele(i);
					hArray[i]=new Haplotype(alleles);
				}
				return hArray;
			}
			else if (IsDiplotypic)
			{	Haplotype[] hArray=new Haplotype[2*sampleSize];
				for (int i=0; i<sampleSize; i++)
				{
					int[] alleles1=new int[indices.Length];
					int[] alleles2=new int[indices.Length];
					for (int j=0; j<indices.Length; j++)
					{	alleles1[j]=locusArray[indices[j]].GetAllele(2*i);
						alleles2[j]=locusArray[indices[j]].GetAllele(2*i+1);
					}
					hArray[2*i]=new Haplotype(alleles1);
					hArray[2*i+1]=new Haplotype(alleles2);
				}
				return hArray;
			}
			else throw new PGException("Loci", "GetHaplotypeArray", "Haplotype data or genotype data required.");
		}
		public Diplotype[] GetDiplotypeArray()
			{ return GetDiplotypeArray(Functions.Index(LocusNo)); }

		/// <summary>
		/// Reads the individual's genotype from every column, in column order.
		/// </summary>
		public Diplotype GetDiplotype(int individualIndex)
		{
			Genotype[] gArray=new Genotype[LocusNo];
			for (int i=0; i<gArray.Length; i++)
				gArray[i]=locusArray[i].GetGenotype(individualIndex);
			return new Diplotype(gArray);
		}
		/// <summary>
		/// haplotypeIndex goes straight to GetAllele, so for diplotypic columns it counts alleles,
		/// two per individual.
		/// </summary>
		public Haplotype GetHaplotype(int haplotypeIndex)
		{
			int[] alleles = new int[LocusNo];
			for (int i=0; i<alleles.Length; i++)
				alleles[i]=locusArray[i].GetAllele(haplotypeIndex);
			return new Haplotype(alleles);
		}
		
		public Diplotype[] GetDiplotypeArray(int[] indices)
		{	Diplotype[] dArray=new Diplotype[sampleSize];
			for (int i=0; i<sampleSize; i++)
			{	Genotype[] gArray=new Genotype[indices.Length];
				for (int j=0; j<indices.Length; j++)
					gArray[j]=locusArray[indices[j]].GetGenotype(i);
				dArray[i]=new Diplotype(gArray);
			}
			return dArray;
		}
		#endregion

		#region file IO
		public static Loci ParseHaplotypeData(string[][] columns, string[] header)
		{
			return Loci.Parse(columns, header, false, false, Genotype.AlleleDelim);
		}

		/// <summary>
		/// With diplotypic data in two columns, columns 2i and 2i+1 form locus i and only
		/// header[2i] is used, so six columns give three loci. One-column diplotypic data splits
		/// each cell with alleleDelim; anything else is read as haplotypic.
		/// </summary>
		public static Loci Parse(string[][] columns, string[] header, bool isDiplotypic, bool twoColumns, string alleleDelim)
		{
			Locus[] lArray = new Locus[(isDiplotypic && twoColumns) ? columns.Length/2: columns.Length];
			for (int i=0; i<lArray.Length; i++)
			{	if (isDiplotypic && twoColumns != false)
					lArray[i] = Locus.ParseDiplotypeData(columns[2*i], columns[2*i+1], header[2*i]);
				else if (isDiplotypic && !twoColumns)
					lArray[i] = Locus.ParseDiplotypeData(columns[i], header[i], alleleDelim);
				else
					lArray[i] = Locus.ParseHaplotypeData(columns[i], header[i]);
			}
			return new Loci(lArray);
		}

		/// <summary>
		/// Takes the first cell of each column as its header and passes the remaining cells on.
		/// </summary>
		public static Loci Parse(string[][] columns, bool isDiplotypic, bool twoColumns, string alleleDelim)
		{	string[] header=new string[columns.Length];
			string[][] dataColumns = new string[columns.Length][];
			for (int i=0; i<header.Length; i++)
			{	header[i]=columns[i][0];
				dataColumns[i] = new string[columns[i].Length-1];
				Array.Copy(columns[i], 1, dataColumns[i], 0, dataColumns[i].Length);
			}
			return Parse(dataColumns, header, isDiplotypic, twoColumns, alleleDelim);
		}

		public static Loci ParseGeneral(string[][] columns, string[] header, string alleleDelim)
		{	Locus[] lArray = new Locus[columns.Length];
			for (int i=0; i<lArray.Length; i++)
				lArray[i]=Locus.ParseGeneral(columns[i], header[i], alleleDelim);
			return new Loci(lArray);
		}
		#endregion

		/// <summary>
		/// PositionInPermuted moves locus i to position pArray[i]; otherwise position i takes locus
		/// pArray[i]. With pArray [2,0,1], the first gives [L1,L2,L0] and the second gives
		/// [L2,L0,L1]. For each locus to appear exactly once, pArray must be a permutation of
		/// 0..LocusNo-1.
		/// </summary>
		public Loci ToMarkerPermuted(PermutationType type, int[] pArray)
		{	Locus[] lArray = new Locus[LocusNo];
			for (int i=0; i<lArray.Length; i++)
				if (type==PermutationType.PositionInPermuted)
					lArray[pArray[i]]=this.locusArray[i];
				else
					lArray[i]=this.locusArray[pArray[i]];
			return new Loci(lArray);
		}

		/// <summary>
		/// Reorders rows within each column; the reordering itself is done by Locus.ToPermuted.
		/// </summary>
		public Loci ToAssayPermuted(PermutationType type, int[] pArray)
		{	Locus[] lArray = new Locus[LocusNo];
			for (int i=0; i<lArray.Length; i++)
				lArray[i]=this.locusArray[i].ToPermuted(type, pArray);
			return new Loci(lArray);
		}

		/// <summary>
		/// A proportion of zero or less returns this same object; otherwise each column is masked
		/// separately.
		/// </summary>
		public Loci RandomMissing(double missingProp)
		{
			if (missingProp<=0) return this;
			Locus[] lArray = new Locus[LocusNo];
			for (int i=0; i<LocusNo; i++)
				lArray[i]=this.locusArray[i].RandomMissing(missingProp);
			return new Loci(lArray);
		}

		public Loci ToCompressed()
		{
			Locus[] lArray = new Locus[LocusNo];
			for (int i=0; i<LocusNo; i++)
				lArray[i]=locusArray[i].ToCompressed();
			return new Loci(lArray);
		}
		public Loci ToBinary()
		{
			Locus[] lArray = new Locus[LocusNo];
			for (int i=0; i<LocusNo; i++)
				lArray[i]=locusArray[i].ToBinary();
			return new Loci(lArray);
		}
		/// <summary>
		/// True only when every column is diplotypic; with no columns, both this and IsHaplotypic
		/// are true.
		/// </summary>
		public bool IsDiplotypic
		{	get 
			{
				for (int i=0; i<locusArray.Length; i++)
					if (!locusArray[i].IsDiplotypic) return false;
				return true;
			}
		}
		public bool IsHaplotypic
		{	get 
			{
				for (int i=0; i<locusArray.Length; i++)
					if (!locusArray[i].IsHaplotypic) return false;
				return true;
			}
		}
		public Loci ToHaplotypic()
		{	Locus[] lArray = new Locus[LocusNo];
			for (int i=0; i<LocusNo; i++)
				lArray[i]=locusArray[i].ToHaplotypic();
			return new Loci(lArray);
		}

		public int[][] Encode(bool codeGenotype)
		{	int[][] i2Array = new int[LocusNo][];
			for (int i=0; i<i2Array.Length; i++)
				i2Array[i]=locusArray[i].Encode(codeGenotype);
			return i2Array;
		}

		#region Haplotype
		/// <summary>
		/// Turns allele names into codes through each column's LocusInfo. A wrong number of names,
		/// or any name that its LocusInfo maps to a NaN code, gives Haplotype.NaN.
		/// </summary>
		public Haplotype ParseHaplotype(string[] list)
		{
			if (list.Length!=LocusNo) return Haplotype.NaN;
			int[] alleles = new int[list.Length];
			for (int i=0; i<list.Length; i++)
			{	int allele=locusArray[i].Info [ list[i] ];
				if (Allele.IsNaN(allele)) return Haplotype.NaN;
				else
					alleles[i]=allele;
			}
			return new Haplotype(alleles);
		}

		#endregion
	
		/// <summary>
		/// Computes the mean distance between rows i and j over loci where neither is missing. For
		/// haplotypic data each mismatch adds 1: with four loci, one skipped for a missing code and
		/// one mismatch among the other three, the result is 1/3. Otherwise genotypes are scored
		/// with Genotype.GetDistance.
		/// </summary>
		public double GetDistance(int i, int j)
		{	
			double sum=0;
			int count=0;
			if (IsHaplotypic)
			{	for (int k=0; k<LocusNo; k++)
				{	Locus locus=locusArray[k];
					int a1=locus.GetAllele(i);
					if (Allele.IsMissing(a1)) continue;
					int a2=locus.GetAllele(j);
					if (Allele.IsMissing(a2)) continue;
					if (a1!=a2) sum++;
					count++;
				}
			}
			else
			{	for (int k=0; k<LocusNo; k++)
				{	Locus locus=locusArray[k];
					Genotype g1 = locus.GetGenotype(i);
					if (g1.IsMissing) continue;
					Genotype g2 = locus.GetGenotype(j);
					if (g2.IsMissing) continue;
					sum+=Genotype.GetDistance(g1, g2);
					count++;
				}
			}
			return sum/count;
		}
		#region clone & serialization
		/// <summary>
		/// Clones each column through Locus.Clone and copies sampleSize directly, skipping Assign.
		/// </summary>
		public object Clone()
		{	Loci loci=new Loci();
			loci.sampleSize=this.sampleSize;
			loci.locusArray=new Locus[locusArray.Length];
			for (int i=0; i<loci.locusArray.Length; i++)
				loci.locusArray[i]=locusArray[i].Clone() as Locus;
			return loci;
		}

		#endregion
		#endregion

		#region data & tabular view
		/// <summary>
		/// Builds one table column per locus, in locus order; ToString prints this table.
		/// </summary>
		public ZALTERO.Collections.TableData ToTableData()
		{	ZALTERO.Collections.TableData td = new TableData();
			foreach (Locus locus in locusArray)
				td.AddColumn( locus.ToColumn());
			return td;
		}

		public override string ToString()
		{
			return ToTableData().ToString();
		}
		#endregion
	}
}
