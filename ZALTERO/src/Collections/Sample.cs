using System;

namespace ZALTERO.Collections
{
	[Serializable]
	public sealed class Sample:INamedArray,ICloneable
	{
		private double[] data;
		private string name;

		public static FO.DoubleSummary GetDoubleSummary(string statName) { return new StatFO(statName); }
		
		/// <summary>
		/// Keeps only the positions where every sample has a value, so the results stay aligned row
		/// by row.
		/// </summary>
		public static Sample[] RemoveMissing(params Sample[] samples)
		{ 
			int[] ndx=GetNonMissingIndices(samples );
			Subset subset=new Subset(ndx );
			Sample[] results=new Sample[samples.Length ];
			for(int i=0;i<results.Length;i++)
				results[i]=samples[i][subset]; 
			 return results;
		}
		
		/// <summary>
		/// Every sample must be at least as long as the first, which sets the row count. With no
		/// samples the result is empty.
		/// </summary>
		public static int[] GetNonMissingIndices(params Sample[] samples)
		{
			if(samples.Length==0) return new int[0];
			int n=samples[0].Length;
			IntList list=new IntList();
			for(int i=0;i<n;i++)
			{
				bool isNonmissing=true;
				for(int j=0;j<samples.Length ;j++)
					if(Functions.IsMissing(samples[j][i]))
				{
					isNonmissing=false;
					break;
				}
				if(isNonmissing)list.Add(i);
			}
			return list.ToArray();
		}
		
		
		/// <summary>
		/// Numbers may be separated by spaces, tabs, line breaks, commas or semicolons. The sample
		/// is named after the file without its extension.
		/// </summary>
		public static Sample Load( string fileName)
		{
			IO.FilePath file=new IO.FilePath(fileName);
			string content =file.Content()  ;
			return new Sample(Functions.ConvertToDoubleArray (Functions.Split(content," \t\r\n,;")),false,file.FileNameNoExt );
		}

		/// <summary>
		/// The file must have at least k lines. Blank lines are skipped, so the trailing slots of
		/// the result stay null. Names start at "Sample1" because numLoaded is incremented before
		/// the name is built.
		/// </summary>
		public static Sample[] Load(string fileName,int k)
		{
			IO.FilePath file=new IO.FilePath(fileName);
			string[] lines=file.Lines;
			 Sample[] results=new Sample[k ];
			int numLoaded=0;
			for(int i=0;i<k ;i++)
			{
				double[] dArray=Functions.ConvertToDoubleArray(Functions.Split(lines[i]," \t,;"));
				if(dArray.Length ==0)	continue ;
				results[numLoaded++]=new Sample(dArray,false, "Sample"+(numLoaded));
			}
			return results ;
		}
		
		
		public static string[] GetNames(Sample[] samples)
		{
			string[] results=new string[samples.Length ];
			for(int i=0;i<results.Length;i++)results[i]=samples[i].name ;
			return results;
		}
		
		/// <summary>
		/// The merged sample keeps the input order and takes the default name "Sample".
		/// </summary>
		public static Sample  Merge(Sample[] samples)
		{
			int n=0;
			for(int i=0;i<samples.Length ;i++)
				n+=samples[i].Length ;
			int pos=0;
			double[] dArray=new double[n];
			for(int i=0;i<samples.Length ;i++)
			{
				Array.Copy(samples[i] ,0,dArray ,pos,samples[i].Length );
				pos+=samples[i].Length ;
			}
			return new Sample (dArray);
		}
		private Sample(){}
		/// <summary>
		/// Initializes a new instance of the Sample class.
		/// </summary>
		public Sample(double[] dArray)
			:this(dArray,false,"Sample") {}
		/// <summary>
		/// Initializes a new instance of the Sample class.
		/// </summary>
		/// <param name="removeMissing">true indicates 
		/// that the missing values should be removed from the set</param>
		public Sample(double[] dArray,bool removeMissing)
			:this(dArray,removeMissing,"Sample"){}
		/// <summary>
		/// Initializes a new instance of the Sample class.
		/// </summary>
		public Sample(double[] dArray,bool removeMissing,string name)
		{
			if(removeMissing ) this.data=Functions.RemoveMissing (dArray);
			else this.data=dArray;
			this.name=name;
		}

		public Sample(double[] dArray,string name):this(dArray,false,name){}
		
		public Sample(System.Collections.ICollection c)
			:this(Functions.CopyToDoubleArray(c )){}

		/// <summary>
		/// Data is read back from float, so a round trip through serialization keeps only single
		/// precision.
		/// </summary>
		private Sample(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			this.name =(string)info.GetValue ("Name",typeof(string))  ;
			float[] fArray=(float[])info.GetValue("Data",typeof(float[]));
			this.data=new double[fArray.Length ];
			for(int i=0;i<fArray.Length;i++)
				this.data [i]=fArray[i];
		}
 
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			info.AddValue ("Name",this.name );
			float[] fArray=new float[this.data.Length ];
			// Values are narrowed to float, so digits beyond single precision are lost when the
			// object is stored.
			for(int i=0;i<fArray.Length;i++) fArray [i]=(float)this.data[i];
			info.AddValue ("Data",fArray );
		}
		/// <summary>
		/// Splits the current sample into multiple samples represented by the specified
		/// subsets .
		/// </summary>
		public Sample[] Split(Subset[] subsets)
		{
			Sample[] results=new Sample[subsets.Length ];
			for(int i=0;i<results.Length;i++)results[i]=this[subsets [i]];
			return results;
		}

		/// <summary>
		/// Splits the current sample by the factor.
		/// </summary>
		public Sample[] Split(Factor factor)
		{
			if(factor.Length !=this.Length ) throw new Exception("factor is not valid.");
			return Split(factor.GetGrouping ()) ;
		}

		/// <summary>
		/// Splits the current sample by the two factors.
		/// </summary>
		public Sample[][] Split(Factor factor1,Factor factor2)
		{
			if(factor1.Length !=this.Length || factor2.Length !=this.Length ) 
				throw new Exception("factors are not valid.");
			Subset[] subsets=factor1.GetGrouping ();
			Sample[] results1=Split(subsets);
			Sample[][] results2=new Sample [results1.Length ][];
			for(int i=0;i<results1.Length ;i++)
				results2[i]=results1[i].Split(new Factor(Functions.SubArray((string[])factor2,subsets[i]) ));
			return results2;
		}

		/// <summary>
		/// Splits the current sample into multiple samples .
		/// </summary>
		public Sample[] Split(int[] sizes)
		{
			Sample[] results=new Sample[sizes.Length ];
			int s=0;
			for(int i=0;i<results.Length ;i++)
			{
				results[i]=this[new Subset(s,sizes[i])];
				s+=sizes[i];
			}
			return results;
		}
		
		/// <summary>
		/// Create a factor that split  the current Sample into specified number of groups.
		/// The split is based on the interval evenly divide the range of the sample .
		/// </summary>
		public Factor  GetFactor(int binNo)
		{
			Sample s=RemoveMissing ();
			double low=s.Minimum ;
			double high=s.Maximum ;
			double width=(high-low)/binNo; 
			object[] levels=new object [binNo];
			for(int i=0;i<levels.Length ;i++)
				levels[i]=new DoublePair(low+i*width,low+i*width+width );
			int[] indices=new int [this.Length ];
			  
			for(int i=0;i<Length ;i++)
			{
				if(double.IsNaN (data[i]))
					indices[i]=-1;
				else
				{
					int ndx=(int)((data[i]-low)/width);
					ndx=Math.Max(Math.Min(ndx,binNo-1) ,0);
					indices [i]=ndx  ;
				}
				 
			}
			
			Factor factor=new Factor(levels,indices );
			factor.Name =name ;
			return factor ;
		}
		
		/// <summary>
		/// Position i of the result takes data[permutation[i]], so permutation needs at least
		/// Length entries, each a valid index.
		/// </summary>
		public Sample Permute(int[] permutation)
		{
			double[] newData=new double [data.Length];
			for(int i=0;i<newData.Length ;i++)
				newData[i]=data[permutation[i]  ];
			return new Sample (newData);
		}

		/// <summary>
		/// Gets or sets the  name of this sample.
		/// </summary>
		public string Name
		{
			get { return name;}
			set{ name = value; }
		}

		/// <summary>
		/// Converts the specified Sample to double[].
		/// </summary>
		public static implicit  operator double[](Sample sample)
		{
			return sample.data;
		}
		
		/// <summary>
		/// Explicitly converts the specified sample to int[].
		/// </summary>
		public static explicit operator int[](Sample sample)
		{
			return Functions.ConvertToIntArray (sample.data );
		}

		public static explicit operator float[](Sample sample)
		{
			double[] dArray=sample.data ;
			float[] fArray=new float [dArray.Length];
			for(int i=0;i<fArray.Length;i++)
				fArray[i]=(float)dArray[i ];
			return fArray;
		}
		
		/// <summary>
		/// Converts the specified sample to DoubleVector.
		/// </summary>
		public static implicit operator CenterSpace.NMath.Core.DoubleVector (Sample sample)
		{
			return new CenterSpace.NMath.Core.DoubleVector (sample.data ) ;
		}

		public static implicit operator VectorData(Sample sample)
		{
			return new VectorData(sample);	
		}

		/// <summary>
		/// Gets the specified subset of the current sample.
		/// </summary>
		public Sample this[Subset subset]
		{
			// Keeps this sample's name on the subset.
			get
			{
				return new Sample(Functions.SubArray(data,subset),false,name);
			}
		}

		public INamedArray Get(Subset subset)
		{
			return this[subset];
		}


		public int CountIf(If.DoublePredicator fo)
		{
			return Functions.CountIf(data,fo );
		}


		public Logical If(If.DoublePredicator fo)
		{
			return  Functions.If(data,fo );
		}
		/// <summary>
		/// Gets the value at the specified index .
		/// </summary>
		public double this[int index]
		{
			get{return data[index];}

		}
		/// <summary>
		/// Gets the number of observations in this sample.
		/// </summary>
		public int Length
		{
			get{ return data.Length;}
		}

		/// <summary>
		/// Gets the number of observations of this sample.
		/// </summary>
		public int ObsNo
		{
			get{return data.Length  ;}
		}

		/// <summary>
		/// Gets whether there are missing values in this sample.
		/// </summary>
		public bool HasMissing
		{
			get{return Functions.HasMissing (data );}
		}
		
		/// <summary>
		/// Gets the number of the missing values.
		/// </summary>
		public int MissingNo
		{
			get{ return Functions.IsMissing(data).TrueNo ;}
		}
		
		/// <summary>
		/// Gets  the mean of this sample..
		/// </summary>
		public double Mean
		{
			get{ return Functions.Mean(data ) ;  }
		}

		/// <summary>
		/// Gets the trimmed mean by the specified fraction . If   the TrimPercent=0, this funciton is the same as
		/// the Mean function.
		/// </summary>
		public double GetTrimmedMean(double trimPercent)
		{
			if(trimPercent<0||trimPercent>=0.5)
				throw new Exception("Invalid parameter:trimPercent");
			double[] dArray=Functions.Copy(data);
			Array.Sort (dArray );
			int trimNum=(int)(dArray.Length*trimPercent);
			int remain =dArray.Length-2*trimNum;
			double sum=0;
			for(int i=0;i<remain;i++)
				sum+=dArray[i+trimNum];
			return sum/remain;
		}

		/// <summary>
		/// Gets the mode( the most frequency shown)  of this sample. By definition there can be
		/// more than one modes, however, this funciton only return one mode based on my convenience.
		/// </summary>
		public DoubleIntPair Mode
		{
			get
			{
				Set set=new Set(data ,SetType.SortedMultiSet ) ;
				int[] counts=set.GetCounts   ();
				int ndx=Functions.MaxIndex   (counts);
				return new DoubleIntPair((double)set[ndx]  ,counts[ndx]) ;
			}
		}

		/// <summary>
		/// Gets the range of this distribution.
		/// </summary>
		public DoublePair   Range
		{
			get{ return new DoublePair(Minimum ,Maximum  );}
		}


		/// <summary>
		/// Gets the variance of this sample.
		/// </summary>
		public double   Variance
		{
			get{ return Functions.Variance (data );}
		}

		/// <summary>
		/// Gets the mean and variance of the current sample.
		/// </summary>
		public DoublePair   MeanVariance
		{
			get { return Functions.MeanVariance   (data );}
		}

		/// <summary>
		/// Gets the sum of the squared differences between observation and the mean of this sample.
		/// </summary>
		public double SumSquares
		{
			// Recovers the sum of squares from Variance. This equals the sum only if Variance
			// divides by n-1. For {1,3}, variance 2 times 1 gives 2.
			get
			{
				if(Length <=1) return 0;
				return Variance  *(Length -1); 
			}
		}

		public double SD
		{
			get{ return Functions.SD (data );}
		}
		
		/// <summary>
		/// Gets the standard error of the mean.
		/// </summary>
		public double SE
		{
			get{ return SD/Math.Sqrt(ObsNo); }
		}

		/// <summary>
		/// Gets the median absolute deviation of this sample, a statistical measurement of the variablity
		/// of this sample.
		/// </summary>
		public double MAD
		{
			get
			{
				if(Length==0) return double.NaN;
				double med=Median;
				double[] distToMed=new double [data.Length];
				for(int i=0;i<data.Length ;i++)
					distToMed[i]=Math.Abs(data[i]-med);
				return 1.4826 *Functions.Median( distToMed);
			}
		}

		/// <summary>
		/// Gets the coefficient of variation of this sample.
		/// </summary>
		public double CV
		{
			get { return this.SD /this.Mean ;}
		}

		/// <summary>
		/// Gets the kurtosis (a distribution shape measurement is related to the fourth moment,called peakedness)
		///  of this sample.
		/// </summary>
		public double Kurtosis
		{
			get
			{
				double n=data.Length ;
				if(n<4) return double.NaN  ;
				else
				{
					double mean=this.Mean ;
					double sd=this.SD ;
					double sum=0;
					for(int i=0;i<data.Length ;i++)
					{
						double temp=data[i]-mean;
						sum+=temp*temp*temp*temp;
					}
					return sum/(n*sd*sd*sd*sd) -3;
				}
			}
		}

		/// <summary>
		/// Gets the skewness (a distribution shape measurement,related to the third moment) of this sample.
		/// </summary>
		public double Skewness
		{
			get
			{
				double n=data.Length ;
				if(n<3) return  double.NaN;
				else
				{
					double mean=Mean   ;
					double sd=SD ;
					double sum=0;
					for(int i=0;i<data.Length;i++)
					{
						double temp=data[i]-mean;
						sum+=temp*temp*temp;
					}
					return sum/(n*sd*sd*sd);
				}
			}
		}

		/// <summary>
		/// Gets the first quartile,median and third quartile of this sample.
		/// </summary>
		public void Quartile(out double firstQuartile,out double median,out double thirdQuartile)
		{
			// Kth ranks are 1-based, as the even-length median shows. For n=8, Q1 is the 3rd
			// value, the median averages the 4th and 5th, and Q3 is the 7th.
			int n=data.Length;
			// Works on a copy so that data keeps its order.
			double[] dArray=Functions.Copy(data);
			firstQuartile=Functions.Kth  (dArray,n/4+1);
			if(n%2==0)
			{
				double a=Functions.Kth (dArray,n/2);
				double b=Functions.Kth (dArray,n/2+1);
				median=(a+b)/2;
			}
			else
				median=Functions.Kth (dArray,(n+1)/2);
			thirdQuartile=Functions.Kth (dArray,3*n/4+1);
		}

		/// <summary>
		/// Gets the first quartile of this sample.
		/// </summary>
		public double FirstQuartile
		{
			get
			{
				int n=data.Length ;
				if(n==0) return double.NaN;
				double[] dArray=Functions.Copy(data);
				return Functions.Kth(dArray,n/4+1 ); 
			}
		}


		/// <summary>
		/// Gets the third quartile of this sample.
		/// </summary>
		public double ThirdQuartile
		{
			get
			{
				if(Length==0)return double.NaN;
				int n=data.Length;
				double[] dArray=Functions.Copy(data);
				return Functions.Kth (dArray,3*n/4+1);
			}
		}

		/// <summary>
		/// Gets the interquartile range of this sample.
		/// </summary>
		public double IQR
		{
			get
			{
				if(Length==0)return double.NaN;
				double q1,q2,q3;
				Quartile (out q1,out q2,out q3);
				return q3-q1;
			}
		}

		/// <summary>
		/// Gets the minimum value of the  observations.
		/// </summary>
		public double Minimum
		{
			get{return Functions.Min (data);}
		}

		/// <summary>
		/// Gets the maximum value of the  observation.
		/// </summary>
		public double Maximum
		{
			get{ return Functions.Max(data);}
		}

		/// <summary>
		/// Gets the sum of the observations.
		/// </summary>
		public double Sum
		{
			get{return Functions.Sum (data);}
		}

		/// <summary>
		/// Gets the median of the observations..
		/// </summary>
		public double Median
		{
			get{return Functions.Median (data) ;}
		}

		/// <summary>
		/// Sorts this sample in increasing order and returns the order.
		/// </summary>
		public int[] Sort()
		{
			int[] ndx=Functions.Sort (data );
			return ndx;
		}

		/// <summary>
		/// Data reduction.
		/// </summary>
		/// <param name="f">Group indicator,grouping result</param>
		/// <param name="se"> Reduced solution</param>
		public Sample DataReduction(Factor f, out Sample se)
		{
			double[] results=new double[f.LevelNo] ;
			double[] sErrResults=new double[results.Length];
			Sample[] splitted=Split(f );
			for(int i=0;i<splitted.Length  ;i++)
			{
				Sample temp=splitted[i] ;
				temp=temp.RemoveMissing ();
				if(temp.Length ==0 ) results[i]=double.NaN;
				else results [i]=temp.Mean ;
				if(temp.Length <=1) sErrResults[i]=double.NaN;
				else sErrResults[i]=temp.SE ;
			}
			
			se=new Sample(sErrResults,false,name);
			return  new Sample(results,false,name );
		}
		
		



		/// <summary>
		/// Returns the largest gap between the cdf and i/n. Here i/n is the empirical fraction
		/// strictly below the i-th sorted value, so only the lower side of each step is compared.
		/// For n=4 the fractions are 0, 0.25, 0.5 and 0.75.
		/// </summary>
		public double GetKSDistance(SVFunction cdf)
		{
			double max=0;
			double[] sorted=Functions.Copy(data);
			Array.Sort(sorted);
			double n=sorted.Length;
		
			for(int i=0;i<sorted.Length;i++)
			{
		
				max=Math.Max(max,Math.Abs(cdf[sorted[i]]-i/n));
			
			}
			return max;
		}


		/// <summary>
		/// Builds quantile-plot points from the distinct values. Each point pairs a distinct value
		/// with the quantile function evaluated at the cumulative fraction of observations up to
		/// and including that value. The largest distinct value is dropped because its fraction is
		/// always 1. For {1,1,2,3}: q={0.5,0.75}, v1={1,2}.
		/// </summary>
		public void QQPlot(SVFunction quantile, out double[] q, out double[] v1, out double[] v2)
		{
			double[] uniqueValues;
			int[] counts=Functions.Count(data,out uniqueValues);

			// Needs at least one distinct value, since the length is one less than the distinct
			// count.
			q=new double[uniqueValues.Length-1];
			v1=new double[q.Length];
			v2=new double[q.Length];

			int n=data.Length ;
			int pos =0;
			for(int i=0;i<q.Length;i++)
			{
				pos+=counts[i];
				q[i]=(double)pos/(double)n;
				 v1[i]=uniqueValues[i] ;
				v2[i]=quantile [q[i]];
			}
		}

		public TableData QQPlot(SVFunction quantile)
		{
			double[] q,v1,v2;
			QQPlot(quantile,out q,out v1,out v2);
			TableData results=new TableData();
			results.AddColumn(new TDNumericColumn("Q",q));
			results.AddColumn (new TDNumericColumn("V1",v1));
			results.AddColumn (new TDNumericColumn("V2",v2) );
			return results;

		}



		private static System.Collections.Hashtable hash;
		/// <summary>
		/// The order of this list is the index used by StatFO and GetStatistic. Reordering it
		/// changes which statistic a name returns.
		/// </summary>
		public static readonly string[] StatisticsList=
			new string[]{"N","Mean","Std Dev","Min","Max","Range"
							,"N Missing","Sum"
						,"Variance","Std Err","CV","Median","IQR","Skewness","Kurtosis"
						,"MAD"};
		
		private class StatFO:FO.DoubleSummary
		{
			private int index;
			public StatFO(int index)
			{
				this.index=index;
			}

			public StatFO(string name)
			{
				this.index =Functions.IndexOf(StatisticsList,name ) ;
			}
		

			public override string Name
			{
				get{ return StatisticsList [index ];}
		
			}

			/// <summary>
			/// Every case works on the non-missing values. Case 0 therefore counts only those, and
			/// case 6 gives the missing count.
			/// </summary>
			public override double Transform(double[] dArray)
			{
				Sample sample=new Sample(dArray );
				Sample n=sample.RemoveMissing ();
				switch(index)
				{
					case 0:
						return n.Length ;
					case 1:
						return n.Mean ;
					case 2:
						return n.SD ;
					case 3:
						return n.Minimum ;
					case 4 :
						return n.Maximum  ;
					case 5:
						return n.Maximum -n.Minimum  ;
					case 6:
						return sample.Length -n.Length ;
					case 7:
						return n.Sum  ;
					case 8:
						return n.Variance ; 
					case 9:
						return n.SE ;
					case 10:
						return n.CV ;
					case 11:
						return n.Median ;
					case 12:
						return n.IQR ;
					case 13:
						return n.Skewness ;
					case 14:
						return n.Kurtosis ;
					case 15:
						return n.MAD ;
					default:
						throw new Exception("Unknown statistic.");
				}
			}
		}

		/// <summary>
		/// Here "N" counts all observations, missing ones included. The other statistics use only
		/// the non-missing values. The index for each name must match the order of StatisticsList
		/// and the StatFO switch.
		/// </summary>
		public double GetStatistic(string statName)
		{
			if(hash==null)
			{
				hash=new System.Collections.Hashtable (34,0.5f);
				hash.Add("N",0);
				hash.Add("Mean",1);
				hash.Add("Std Dev",2);
				hash.Add("Min",3);
				hash.Add("Max",4);
				hash.Add("Range",5);
				hash.Add("N Missing",6);
				hash.Add("Sum",7);
				hash.Add("Variance",8);
				hash.Add("Std Err",9);
				hash.Add("CV",10);
				hash.Add("Median",11);
				hash.Add("IQR",12);
				hash.Add("Skewness",13);
				hash.Add("Kurtosis",14);
				hash.Add("MAD",15);
			
			}

			
			Sample n=this.RemoveMissing ();
			object statIndex=statName==null?null:hash[statName];
			if(statIndex!=null)
			switch((int)statIndex)
			{
				case 0:
					return this.Length ;
				case 1:
					return n.Mean ;
				case 2:
					return n.SD ;
				case 3:
					return n.Minimum ;
				case 4 :
					return n.Maximum  ;
				case 5:
					return n.Maximum -n.Minimum  ;
				case 6:
					return Length -n.Length ;
				case 7:
					return n.Sum  ;
				case 8:
					return n.Variance ; 
				case 9:
					return n.SE ;
				case 10:
					return n.CV ;
				case 11:
					return n.Median ;
				case 12:
					return n.IQR ;
				case 13:
					return n.Skewness ;
				case 14:
					return n.Kurtosis ;
				case 15:
					return n.MAD ;
			}
			throw new Exception ("Unknown statistic:"+statName);
		}

		public override string ToString()
		{
			TableData results=new TableData ();
			results.RowHeader ="Statistic";
			results.AddColumn(new TDNumericColumn("Value") );
			double min=Minimum;
			double max=Maximum;
			double firstQ=FirstQuartile;
			double thirdQ=ThirdQuartile;
			results.AddRow("Min" ,new double[]{min});
			results.AddRow("1stQ" ,new double[]{firstQ} );
			results.AddRow("Median" , new double[]{Median} ); 
			results.AddRow("Mean" , new double[]{Mean} ); 
			results.AddRow("3rdQ" , new double[]{thirdQ} );
			results.AddRow("Max" , new double[]{max});
			results.AddRow("Range" ,new double[]{max-min} );
		
			results.AddRow("IQR", new double[]{thirdQ-firstQ} );
			results.AddRow("Obs#" , new double[]{ObsNo} );
			results.AddRow("Missing#" , new double[]{MissingNo});
			results.AddRow("Variance" , new double[]{Variance} ); 
			results.AddRow("SD" , new double[]{SD} ); 
			results.AddRow("Mean.SE" , new double[]{SE} ); 
			results.AddRow("Skewness" , new double[]{Skewness});
			results.AddRow("Kurtosis" ,new double[]{Kurtosis} );
			
		
			

			return results.ToString ();


		} 


		/// <summary>
		/// Create a new  Sample by removing the missing values.
		/// </summary>
		public Sample RemoveMissing()
		{
			return new Sample(Functions.RemoveMissing (data ),false,name);
		}
		/// <summary>
		/// Creates a string[] from the  Sample.
		/// </summary>
		public  string[] ToStringArray()
		{
			return Functions.ToStringArray(data );
		}
	
		/// <summary>
		/// Creates a  TDNumericColumn.
		/// </summary>
		public ITDColumn ToColumn()
		{
			return new TDNumericColumn  (this.name,this.data );
		}
		/// <summary>
		/// Creates a double[] .
		/// </summary>
		public Array ToArray()
		{
			return Functions.Copy(data); 
		}

		/// <summary>
		/// Gets the item at the specified index.
		/// </summary>
		public object Get(int index)
		{
			return data[index ];
		}

		/// <summary>
		/// Creates a copy of this sample.
		/// </summary>
		public object Clone ()
		{
			Sample results=new Sample ();
			results.name =name;
			results.data=Functions.Copy (data);
			return results;
		}
	}


}
