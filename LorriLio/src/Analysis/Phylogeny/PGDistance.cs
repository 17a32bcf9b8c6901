/*
 * Computes genetic distances between OTUs from per-locus allele frequencies. For one OTU pair,
 * GetDistance gathers one or more arrays of per-locus values, skipping loci where either OTU has
 * no positive frequency. GetLociValueCount says how many arrays a method needs, and GetLociValueAt
 * computes each value. ComputeDistance then folds those arrays into one number by mean or sum. The
 * matrix overload repeats this for each pair below the diagonal. All three switches must list the
 * same method names, since a name missing from any of them throws PGException.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.FO;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Phylogeny{
	public class PGDistance{
		/// <summary>
		/// These constants spell exactly the entries of DistanceAnalysis.Distances, so each name
		/// offered there reaches a case below.
		/// </summary>
		const string SharedAllele = "SharedAllele";
		const string LogSharedAllele = "LogSharedAllele";
		const string Euclidean = "Euclidean";
		const string Reynolds1983 = "Reynolds1983";
		const string Nei1972 = "Nei1972";
		const string Nei1973 = "Nei1973";
		const string Nei1983 = "Nei1983";
		const string CSChord1967 = "CSChord1967";
		const string CSChord1969 = "CSChord1969";
		const string Goldstein1995 = "Goldstein1995";
		const string Slatkin1995 = "Slatkin1995";
		const string Shriver1995 = "Shriver1995";
		const string Latter1972 = "Latter1972";
		const string Latter1973 = "Latter1973";
		const string Bhattacharyya1987 = "Bhattacharyya1987";
		const string Sanghvi1953 = "Sanghvi1953";
		const string Rogers1972 = "Rogers1972";
		const string Prevosti1975 = "Prevosti1975";

		/// <summary>
		/// These pairwise functions are passed to InnerProduct; each is created once and shared by
		/// every call.
		/// </summary>
		static DifferenceSquare differenceSquare = new DifferenceSquare();
		static ProductSqrt productSqrt = new ProductSqrt();
		static XSquare xSquare = new XSquare();
		static DifferenceAbs differenceAbs = new DifferenceAbs();
		static Product2 product = new Product2();
		static Min2 min = new Min2();

		/// <summary>
		/// dt holds one array per value index, each with one entry per non-missing locus.
		/// Single-value methods average dt[0], and the others combine two or three arrays as below.
		/// </summary>
		static double ComputeDistance(string method,double[][] dt){
			switch(method){
				case Euclidean:
				case CSChord1967:
				case Bhattacharyya1987:
				case Sanghvi1953:
				case Rogers1972:
				case Prevosti1975:
				case Nei1983:
				case Goldstein1995:
				case Slatkin1995:
				case Shriver1995:
				case SharedAllele:
					return ZALTERO.Functions.Mean(dt[0]);
				case LogSharedAllele:
					// For example, a mean of 0.5 gives -ln(0.5), about 0.693.
					return -1*Math.Log(1-ZALTERO.Functions.Mean(dt[0]));
				case CSChord1969:
				{
					double a=ZALTERO.Functions.Sum(dt[0]);
					double b=ZALTERO.Functions.Sum(dt[1]);
					// dt[0] holds the per-locus 1-xij terms and dt[1] the per-locus allele counts
					// minus one. For example, a=0.5 and b=2 give 2*sqrt(0.25)=1.
					return 2*Math.Sqrt(a/b);
				}	
				case Reynolds1983:
				{
					double a=ZALTERO.Functions.Sum(dt[0]);
					double b=ZALTERO.Functions.Sum(dt[1]);
					// For example, a=0.2 and b=0.5 give 0.2/1.0=0.2.
					return a/(2*b);
				}	
				case Nei1972:
				{
					// The three means come from value indexes 0, 1 and 2 of GetLociValueAt: OTU 1
					// with itself, OTU 2 with itself, and the two OTUs together.
					double xii=ZALTERO.Functions.Mean(dt[0]);
					double xjj=ZALTERO.Functions.Mean(dt[1]);
					double xij=ZALTERO.Functions.Mean(dt[2]);
					return -1*Math.Log(xij/Math.Sqrt(xii*xjj));
				}	
				case Nei1973:
				{
					double xii=ZALTERO.Functions.Mean(dt[0]);
					double xjj=ZALTERO.Functions.Mean(dt[1]);
					double xij=ZALTERO.Functions.Mean(dt[2]);
					// For example, xii=0.5, xjj=0.3 and xij=0.2 give 0.4-0.2=0.2.
					return (xii+xjj)/2-xij;
				}	
				case Latter1972:
				{
					double xii=ZALTERO.Functions.Mean(dt[0]);
					double xjj=ZALTERO.Functions.Mean(dt[1]);
					double xij=ZALTERO.Functions.Mean(dt[2]);
					// With the same example this gives 0.2/(1-0.2)=0.25.
					return ((xii+xjj)/2-xij)/(1-xij);
				}	
				case Latter1973:
				{
					double xii=ZALTERO.Functions.Mean(dt[0]);
					double xjj=ZALTERO.Functions.Mean(dt[1]);
					double xij=ZALTERO.Functions.Mean(dt[2]);
					double q=((xii+xjj)/2-xij)/(1-xij);
					// With the same example, q=0.25, so the result is -ln(0.75), about 0.288.
					return -1*Math.Log(1-q);
				}	
				default:
					throw new PGException("PGDistance","ComputeDistance","Unsupported distance type.");
			}
		}

		/// <summary>
		/// Returns how many per-locus arrays GetDistance builds for the method, which is also how
		/// many arrays ComputeDistance reads.
		/// </summary>
		static int GetLociValueCount(string method){
			switch(method){
				case Euclidean:
				case CSChord1967:
				case Bhattacharyya1987:
				case Sanghvi1953:
				case Rogers1972:
				case Prevosti1975:
				case Nei1983:
				case SharedAllele:
				case LogSharedAllele:
				case Goldstein1995:
				case Slatkin1995:
				case Shriver1995:
					return 1;
				case CSChord1969:
				case Reynolds1983:
					return 2;
				case Nei1972:
				case Nei1973:
				case Latter1972:
				case Latter1973:
					return 3;
				default:
					throw new PGException("PGDistance","GetLociValue","Unsupported distance type.");
			}
		}
		static double GetLociValueAt(string method,int valueIndex,int locusIndex,double[] da1,double[] da2,string[] alleleList){
			switch(method){
				case Euclidean:
				{
					double euclidean=ZALTERO.Functions.InnerProduct(da1,da2,differenceSquare);
					return Math.Sqrt(euclidean);
				}
				case CSChord1967:
				{
					double csc1963=ZALTERO.Functions.InnerProduct(da1,da2,productSqrt);
					return 2/Math.PI*Math.Sqrt(2*(1-csc1963));
				}
				case Bhattacharyya1987:
				{
					double b=ZALTERO.Functions.InnerProduct(da1,da2,productSqrt);
					double theta=Math.Acos(b);
					return theta*theta;
				}
				case Sanghvi1953:
				{
					double xSquare2=ZALTERO.Functions.InnerProduct(da1,da2,xSquare);
					return 2*xSquare2;
				}
				case Rogers1972:
				{
					double s=ZALTERO.Functions.InnerProduct(da1,da2,differenceSquare)/2;
					return Math.Sqrt(s);
				}
				case Prevosti1975:
				{
					double s=ZALTERO.Functions.InnerProduct(da1,da2,differenceAbs)/2;
					return s;
				}
				case Nei1983:
				{
					double c=ZALTERO.Functions.InnerProduct(da1,da2,productSqrt);
					return 1-c;
				}
				case SharedAllele:
				case LogSharedAllele:
				{
					double c=ZALTERO.Functions.InnerProduct(da1,da2,min);
					return 1-c;
				}
				case CSChord1969:
				{
					if(valueIndex==0){
						double xij=ZALTERO.Functions.InnerProduct(da1,da2,productSqrt);
						return 1-xij;
					}else{
						int count=0;
						
						for(int i=0;i<da1.Length;i++)
							if(da1[i]>0||da2[i]>0) count++;
						// Counts the alleles present in either OTU, minus one; {0.5,0.5,0} and
						// {0,0.7,0.3} give 3-1=2.
						return count-1;
					}
				}
				case Reynolds1983:
				{
					if(valueIndex==0){
						double d=ZALTERO.Functions.InnerProduct(da1,da2,differenceSquare);
						return d;
					}else{
						double ss=ZALTERO.Functions.InnerProduct(da1,da2,product);
						return 1-ss;
					}
				}
				case Nei1972:
				case Nei1973:
				case Latter1972:
				case Latter1973:
				{
					// Index 0 pairs OTU 1 with itself, 1 pairs OTU 2 with itself, and 2 pairs the
					// two OTUs. This matches the xii, xjj, xij order that ComputeDistance reads.
					if(valueIndex==0)
						return ZALTERO.Functions.InnerProduct(da1,da1,product);
					else if(valueIndex==1)
						return ZALTERO.Functions.InnerProduct(da2,da2,product);
					else
						return ZALTERO.Functions.InnerProduct(da1,da2,product);
				}
				case Goldstein1995:
				{
					/// note allele list must convert to double array with the same order
					double[] dArr=ZALTERO.Functions.ConvertToDoubleArray(alleleList);
					// xi and xj are each OTU's frequency-weighted mean allele value. If the
					// alleles convert to 10 and 12, {0.5,0.5} and {1,0} give 11 and 10, so the
					// result is 1.
					double xi=0;
					double xj=0;
					for(int i=0;i<da1.Length;i++){
						xi+=da1[i]*dArr[i];
						xj+=da2[i]*dArr[i];
					}
					return (xi-xj)*(xi-xj);
				}
				case Slatkin1995:
				{
					/// note allele list must convert to double array with the same order
					double[] dArr=ZALTERO.Functions.ConvertToDoubleArray(alleleList);
					// Sums, over every allele pair, one frequency from each OTU times the squared
					// difference of their allele values; alleles 10 and 12 with {1,0} and {0,1}
					// give 4. Because the inner loop runs over da2's length, the frequency arrays
					// and the allele list are assumed equal in length.
					double lociValue=0;
					for(int i=0;i<da1.Length;i++){
						for(int j=0;j<da2.Length;j++){
							double len=dArr[i]-dArr[j];
							lociValue+=(da1[i]*da2[j])*len*len;
						}
					}
					return lociValue;
				}
				case Shriver1995:
				{
					/// note allele list must convert to double array with the same order
					double h1=0;
					// h1 and h2 weigh absolute allele-value differences within each OTU, and h12
					// weighs them across the two. The result is the cross term minus the mean
					// within-OTU term. Alleles 10 and 12 with {1,0} and {0,1} give h1=h2=0 and
					// h12=2, so the result is 2.
					double h2=0;
					double h12=0;
					
					double[] dArr=ZALTERO.Functions.ConvertToDoubleArray(alleleList);
					for(int i=0;i<da1.Length;i++){
						for(int j=0;j<da2.Length;j++){
							double dis=dArr[i]-dArr[j];
							h1+=Math.Abs(dis)*da1[i]*da1[j];
							h2+=Math.Abs(dis)*da2[i]*da2[j];
							h12+=Math.Abs(dis)*da1[i]*da2[j];
						}
					}
					return h12-(h1+h2)/2;
				}
				default:
					throw new PGException("PGDistance","GetLociValueAt","Unsupported distance type.");
			}
		}
		/// <summary>
		/// Returns false only when both OTUs have some positive frequency at this locus, so a locus
		/// is skipped when either side has none. An empty da1 counts as missing, and da2 is assumed
		/// at least as long as da1.
		/// </summary>
		static bool IsMissing(double[] da1,double[] da2){
			bool mis1=true;
			bool mis2=true;
			for(int i=0;i<da1.Length;i++){
				if(da1[i]>0) mis1=false;
				if(da2[i]>0) mis2=false;
				if(!mis1&&!mis2){
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Each value index rescans all loci and skips the same missing ones, so every array in
		/// daArr ends up the same length.
		/// </summary>
		public static double GetDistance(string method,FrequencyData fd,int otuIndex1,int otuIndex2){
			int valueCount=GetLociValueCount(method);
			double[][] daArr=new double[valueCount][];
			for(int i=0;i<PGDistance.GetLociValueCount(method);i++){
				DoubleList daList=new DoubleList();
				for(int j=0;j<fd.LocusNo;j++){
					double[] da1=fd[otuIndex1,j];
					double[] da2=fd[otuIndex2,j];
					string[] alleleList=fd.GetAlleleList(j);
					if(PGDistance.IsMissing(da1,da2)){
						continue;
					}
					daList.Add(PGDistance.GetLociValueAt(method,i,j,da1,da2,alleleList));
				}
				daArr[i]=daList.ToArray();
			}
			return ComputeDistance(method,daArr);
		}
		public static DistanceData GetDistance(string method,FrequencyData fd){
			string[] otuArr=fd.GetOtuList();
			Distance distance=new Distance(otuArr.Length);
			// Only entries below the diagonal (j>k) are computed, each with one call to the pair
			// overload.
			for(int j=0;j<distance.Size;j++)
				for(int k=0;k<j;k++){
					distance[j,k]=PGDistance.GetDistance(method,fd,j,k);
				}
			// The result is named after the data and the method, for example "pop.Nei1972".
			return new DistanceData(fd.Name+"."+method,fd.GetOtuList(),distance);
		}
	}
}
