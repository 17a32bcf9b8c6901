using ZALTERO.Statistics;

namespace LorriLio.Analysis.Summary 
{
public partial class MultiLocusLDExactTest
{
	/// <summary>
	/// Log likelihood, up to a constant, of the multi-locus genotypes given each locus's counts.
	/// With preserved genotypes each column holds genotype codes and the value is minus the sum
	/// of log factorials of the multi-locus genotype counts, as for haplotypes. Otherwise each
	/// column holds two allele codes per sample, and every heterozygous single-locus genotype
	/// adds log 2 (the probability under random union of the alleles is 2^H / prod(n_g!)).
	/// </summary>
	private double DiplotypicLDLiklihood(int[][] table, int[] sizeList){
		if(preserveGenotype)
			return HaplotypicLDLiklihood(table, sizeList);

		int[] pairSizeList=new int[sizeList.Length];
		for(int j=0; j<sizeList.Length; j++)
			pairSizeList[j]=sizeList[j]*sizeList[j];
		
		HashCounter ht=new HashCounter(pairSizeList);
		double het=0;
		for(int j=0; j<table.Length; j++)
			het+=GetHetCount(table[j]);

		// A single-locus genotype is coded min*size+max, so 1:2 and 2:1 are the same genotype.
		for(int i=0; i<table[0].Length/2; i++){
			int[] row=new int[table.Length];
			for(int j=0; j<row.Length; j++){
				int first=table[j][2*i];
				int second=table[j][2*i+1];
				row[j]=System.Math.Min(first, second)*sizeList[j]+System.Math.Max(first, second);
			}
			ht.Add(row);
		}
		int[] countArray=ht.GetCountArray();

		double v=0.0;
		for(int i=0; i<countArray.Length; i++)
			v+=NStat.LogFactorial(countArray[i]);

		return het*NStat.Log2-v;
	}
}
}
