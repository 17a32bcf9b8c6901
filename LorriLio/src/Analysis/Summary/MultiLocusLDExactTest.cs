/*
 * Computes a permutation p-value for joint association across several loci. The constructor checks
 * the loci, keeps only individuals observed at every locus and compresses each locus. GetPValue
 * encodes one integer column per locus, scores the table, shuffles columns in place PermutationNo
 * times and returns the share of shuffled tables scoring no higher than the observed one.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Summary 
{
public partial class MultiLocusLDExactTest
{
	private Loci loci;
	/// <summary>
	/// Needs at least two loci that match locus 0 in IsHaplotypic and SampleSize, none of them
	/// IsGeneral.
	/// </summary>
	private bool CheckLocusArray(Loci loci){
		if(loci.LocusNo<=1)
			return false;
		bool isHaploytic=loci[0].IsHaplotypic;
		int ssize=loci[0].SampleSize;
		
		for(int i=0; i<loci.LocusNo; i++){
			if(isHaploytic!=loci[i].IsHaplotypic)
				return false;

			if(ssize!=loci[i].SampleSize)
				return false;

			if(loci[i].IsGeneral)
				return false;
		}
		
		return true;
	}
	
	public bool PreserveGenotype{
		get{
			return preserveGenotype;
		}
		set{
			// Can be true only for diplotypic data; on other data any assignment leaves it false.
			this.preserveGenotype=value && loci.IsDiplotypic;
		}
	}

	private bool preserveGenotype=true;
	private int permutationNo;
	public int PermutationNo{
		get{
			return permutationNo;
		}
		set{
			this.permutationNo=value;
		}
	}

	private double cutoff=1.0;
	public double Cutoff{
		get{
			return this.cutoff;
		}
		set{
			this.cutoff=value;
		}
	}

	// remove missing observations, and compress the data structure
	public MultiLocusLDExactTest(Loci loci){
		if(!CheckLocusArray(loci))
			throw new PGException("MultiLocusLDExactTest", "(Constructor)",
			                      "Invalid argument for LDExactTest");

		// One missing value at any locus drops that individual from every locus, so the compressed
		// loci keep one shared sample order.
		IntList	iList=new IntList();
		for(int i=0; i<loci.SampleSize; i++){
			bool missing=false;
			for(int j=0; j<loci.LocusNo; j++)
				if(loci[j][i].IsMissing){
					missing=true;
					break;
				}
		
			if(!missing)
				iList.Add(i);
		}
			
		int[] iArray=iList.ToArray();
		
		Locus[] la=new Locus[loci.LocusNo];
		for(int i=0; i<la.Length; i++)
			la[i]=(loci[i][iArray].ToCompressed());
		
		this.loci=new Loci(la);
		this.preserveGenotype=this.loci.IsDiplotypic;
	}
	
	private bool IsMissing(int[] iArray){
		for(int i=0; i<iArray.Length; i++)
			if(iArray[i]<0)
				return true;
		return false;
	}
	
	private int[] GetRow(int[][] table, int index){
		int[] row=new int[table.Length];
		for(int j=0; j<row.Length; j++)
			row[j]=table[j][index];
		
		return row;
	}

	/// <summary>
	/// Counts identical rows and returns minus the sum of ln(count!), so concentrated tables score
	/// lower: counts {3,1} give -ln 6 ≈ -1.79, counts {2,2} give -ln 4 ≈ -1.39.
	/// </summary>
	private double HaplotypicLDLiklihood(int[][] table, int[] sizeList){
		HashCounter ht=new HashCounter(sizeList);
		
		for(int i=0; i<table[0].Length; i++){
			int[] row=GetRow(table, i);
			ht.Add(row);
		}
		int[] countArray=ht.GetCountArray();

		double v=0.0;
		for(int i=0; i<countArray.Length; i++){
			v+=NStat.LogFactorial(countArray[i]);
		}
		
		return -v;
	}
	private int GetHetCount(int[] column){
		int count=0;
		for(int i=0; i<column.Length/2; i++){
			int first=column[2*i];
			int second=column[2*i+1];
			if(first!=second)count++;
		}
		
		return count;
	}
	
	public double GetPValue(){
		if(loci.SampleSize<=1)
			return double.NaN;

		int[][] table=loci.Encode(preserveGenotype);
				
		int[] sizeList=new int[table.Length];
		for(int i=0; i<sizeList.Length; i++){
			if(preserveGenotype)
				sizeList[i]=loci[i].Genotypes.GenotypeNo;
			else
				sizeList[i]=loci[i].Alleles.AlleleNo;
		}
				
		bool isHaploytic=loci.IsHaplotypic;
		double permutedCount=0;
		
		double obs=isHaploytic ?
			HaplotypicLDLiklihood(table, sizeList) : 
			DiplotypicLDLiklihood(table, sizeList);
		
		for(int i=0; i<this.permutationNo; i++){
			// With genotypes preserved, column 0 stays fixed and the others move against it;
			// otherwise every column is shuffled. Shuffles are in place, so each one starts from
			// the last.
			if(this.preserveGenotype)
				for(int j=1; j<table.Length; j++)
					NStat.Shuffle(table[j]);
			else
				for(int j=0; j<table.Length; j++)
					NStat.Shuffle(table[j]);

			double com=isHaploytic ? 
				HaplotypicLDLiklihood(table, sizeList) : 
				DiplotypicLDLiklihood(table, sizeList);
			if(com <= obs)
				permutedCount+=1.0;
			
			// With 1000 permutations and Cutoff 0.05 this stops when the count reaches 51, giving
			// 0.051. The default of 1.0 never stops the loop.
			if(permutedCount/this.permutationNo > this.cutoff){
				break;
			}
		}
		
		// Divides by PermutationNo even after an early stop; with PermutationNo 0 this is 0/0,
		// which is NaN.
		return permutedCount/this.permutationNo;
	}

}
}
