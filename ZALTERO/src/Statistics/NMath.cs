/*
 * Provides static vector and matrix helpers on top of the base NMathFunctions class. Adapters
 * present arrays, lists and matrix columns or rows through IVectorList. Helpers subset, stack and
 * copy data, writing straight into a vector's DataBlock with its offset and stride. In-place
 * centering and scaling work that way, so a matrix column view passed in changes the matrix
 * itself. The NaN-prefixed variants drop NaN entries before computing. Through-origin slopes are
 * fitted by least squares, by L1 via WeightedMedian, and by least trimmed squares, which a Brent
 * search over the LTSFunc objective minimizes.
 */
using System;
using System.Drawing;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;

namespace ZALTERO.Statistics
{
	public class NMath : CenterSpace.NMath.Core.NMathFunctions
	{
		#region vector list

		/// <summary>
		/// Adapts a plain DoubleVector array to IVectorList by keeping the array reference, so
		/// later element swaps in that array show through the list.
		/// </summary>
		private class VectorList1 : IVectorList
		{
			private DoubleVector[] dvs;

			public int Length
			{
				get{ return dvs.Length; }
			}

			public DoubleVector this[int index]
			{
				get{ return dvs[index]; }
			}

			public VectorList1(DoubleVector[] dvs)
			{
				this.dvs = dvs;
			}
		}

		/// <summary>
		/// Adapts a DoubleVectorList; Length follows the list's current Count, so items added later
		/// are visible.
		/// </summary>
		private class VectorList2 : IVectorList
		{
			private DoubleVectorList dvs;

			public int Length
			{
				get{ return dvs.Count; }
			}

			public DoubleVector this[int index]
			{
				get{ return dvs[index]; }
			}

			public VectorList2(DoubleVectorList dvs)
			{
				this.dvs = dvs;
			}

		}

		/// <summary>
		/// Adapts a VectorData array by returning each element's Data vector on access.
		/// </summary>
		private class VectorList3 : IVectorList
		{
			private VectorData[] vds;

			public int Length
			{
				get{ return vds.Length; }
			}

			public DoubleVector this[int index]
			{
				get{ return vds[index].Data; }
			}

			public VectorList3(VectorData[] vds)
			{
				this.vds = vds;
			}
		}

		/// <summary>
		/// Adapts a VectorDataList by casting each element to DoubleVector at every access.
		/// </summary>
		private class VectorList4 : IVectorList
		{
			private VectorDataList vds;

			public int Length
			{
				get{ return vds.Count; }
			}

			public DoubleVector this[int index]
			{
				get{ return (DoubleVector)vds[index]; }
			}

			public VectorList4(VectorDataList vds)
			{
				this.vds = vds;
			}
		}

		/// <summary>
		/// Each AsVectorList overload only wraps its argument in the matching adapter; nothing is
		/// copied into new storage.
		/// </summary>
		public static IVectorList AsVectorList(DoubleVector[] dvs)
		{
			return new VectorList1(dvs);
		}

		public static IVectorList AsVectorList(DoubleVectorList dvs)
		{
			return new VectorList2(dvs);
		}

		public static IVectorList AsVectorList(VectorData[] vds)
		{
			return new VectorList3(vds);
		}

		public static IVectorList AsVectorList(VectorDataList vds)
		{
			return new VectorList4(vds);
		}

		private class VectorList5 : IVectorList
		{
			private DoubleVector[] dvs;

			public int Length
			{
				get{ return dvs.Length; }
			}

			public DoubleVector this[int index]
			{
				get{ return dvs[index]; }
			}

			/// <summary>
			/// The number of columns is fixed here, when the column vectors are collected into the
			/// array.
			/// </summary>
			public VectorList5(DoubleMatrix dm)
			{
				dvs = new DoubleVector[dm.Cols];
				for(int i=0; i<dvs.Length; i++)
					dvs[i] = dm.Col(i);
			}
		}

		private class VectorList6 : IVectorList
		{
			private DoubleVector[] dvs;

			public int Length
			{
				get{ return dvs.Length; }
			}

			public DoubleVector this[int index]
			{
				get{ return dvs[index]; }
			}

			/// <summary>
			/// The number of rows is fixed here, when the row vectors are collected into the array.
			/// </summary>
			public VectorList6(DoubleMatrix dm)
			{
				dvs = new DoubleVector[dm.Rows];
				for(int i=0; i<dvs.Length; i++)
					dvs[i] = dm.Row(i);
			}
		}

		public static IVectorList AsColumnVectorList(DoubleMatrix dm)
		{
			return new VectorList5(dm);
		}

		public static IVectorList AsRowVectorList(DoubleMatrix dm)
		{
			return new VectorList6(dm);
		}

		#endregion

		#region math utilities
		/// <summary>
		/// Returns the residuals of a's columns after removing their component along b's columns.
		/// Columns whose residual has a virtually zero squared norm are dropped, so the result can
		/// have fewer columns than a, or be 0x0 if every column is dropped.
		/// </summary>
		public static DoubleMatrix GetOrthogonalProjection(DoubleMatrix a, DoubleMatrix b)
		{
			int m=a.Rows;
			// Both matrices must describe the same observations, so their row counts must agree.
			if(m!=b.Rows) throw new Exception("Invalid input");

			Cholesky chol = new Cholesky(NMatrix.XtX(b));
			DoubleVectorList ls = new DoubleVectorList();

			for(int i=0; i<a.Cols; i++)
			{
				DoubleVector ai = a.Col(i);
				// Product(ai, b) is the overload below that dots ai with each column of b, giving
				// b'ai. That vector is solved against the Cholesky factorization to obtain the
				// coefficients on b's columns.
				DoubleVector alpha_hat = chol.Solve(Product(ai, b));
				DoubleVector bi = NMathFunctions.Product(b, alpha_hat);
				DoubleVector proj = ai-bi;
				// A column lying in b's span leaves a residual near zero; it is skipped so that it
				// adds no empty column.
				if( !NStat.IsVirtualZero(Norm2(proj)) )
					ls.Add(proj);
			}

			return StackColumns(ls.ToArray());
		}


		/// <summary>
		/// Works on an array copy, subtracting the median and dividing by Sample.MAD. A zero MAD
		/// turns every entry into an infinity or NaN through floating-point division.
		/// </summary>
		public static DoubleVector ToMADScore(DoubleVector dv)
		{
			double[] data = dv.ToArray();
			double median = Functions.Median(data);
			double mad = new Sample(data).MAD;

			for(int i=0; i<data.Length; i++)
				data[i] = (data[i]-median)/mad;
			return new DoubleVector(data);
		}

		/// <summary>
		/// Same as ToMADScore, but uses the mean and Sample.SD; a constant vector gives a zero SD
		/// and NaN results.
		/// </summary>
		public static DoubleVector ToZScore(DoubleVector dv)
		{
			double[] data = dv.ToArray();
			double mean = Functions.Mean(data);
			double sd = new Sample(data).SD;

			for(int i=0; i<data.Length; i++)
				data[i] = (data[i]-mean)/sd;
			return new DoubleVector(data);
		}


		/// <summary>
		/// Marks only NaN cells as true; infinite values count as present.
		/// </summary>
		public static bool[,] GetMissingMatrix(DoubleMatrix dm)
		{
			bool[,] tag = new bool[dm.Rows, dm.Cols];

			for(int r=0; r<dm.Rows; r++)
			{
				for(int c=0; c<dm.Cols; c++)
					if( Double.IsNaN(dm[r,c]) )
						tag[r,c]=true;					
			}
			return tag;
		}

		/// <summary>
		/// Median of absolute deviations from the median, scaled by 1.4826. For {1,2,3,4,100} the
		/// median is 3 and the deviations are {2,1,0,1,97}, whose median 1 gives 1.4826; the
		/// outlier has no effect.
		/// </summary>
		public static double MAD(DoubleVector dv)
		{
			double m = Median(dv);
			DoubleVector temp = new DoubleVector(dv.Length);
			for(int i=0; i<dv.Length; i++)
				temp[i] = Math.Abs(dv[i]-m);
			return Median(temp)*1.4826;
		}

		public static double NaNMAD(DoubleVector dv)
		{
			return MAD(RemoveNaN(dv));
		}

		/// <summary>
		/// Max minus min over the non-NaN entries.
		/// </summary>
		public static double NaNRange(DoubleVector dv)
		{
			return NaNMaxValue(dv)-NaNMinValue(dv);
		}

		/// <summary>
		/// Applies the vector NaNRange to each column, giving one range per column.
		/// </summary>
		public static DoubleVector NaNRange(DoubleMatrix dm)
		{
			double[] tmp = new double[dm.Cols];

			for(int i=0; i<tmp.Length; i++)
				tmp[i] = NaNRange(dm.Col(i));
			return new DoubleVector(tmp);
		}

		/// <summary>
		/// Weighted median with linear interpolation between neighbouring sorted values. Each
		/// weight's midpoint on the cumulative scale is compared with half the total weight. For
		/// values {1,2,3} with weights {1,1,1}, the midpoints are {0.5,1.5,2.5} and half is 1.5, so
		/// k=1. Interpolating between 1 and 2 by (1.5-0.5)/(1.5-0.5) gives 2.
		/// </summary>
		public static double WeightedMedian(DoubleVector dv, DoubleVector wv)
		{
			DoubleVector output = dv;
			DoubleVector wOutput = wv;

			// remove non-positive weights
			Logical tag = If(wOutput, new If.LTOrEq(0.0));
			if( tag.AnyTrue )
			{
				// The tag marks weights at or below zero, so it is inverted to keep only the
				// positive-weight pairs, in the same positions in both vectors.
				tag = !tag;
				output = SubVector(dv, tag);
				wOutput = SubVector(wOutput, tag);
			}


			int n = wOutput.Length;

			if( n==0 ) /* no observations */
				return Double.NaN;
			else if( n==1 )
				return output[0];

			// The permutation that sorts the values is applied to both vectors, so each weight
			// stays with its value.
			int[] i = Functions.Order(output.ToArray()); 

			/*  re-organize both `array' and `weights' */
			output = SubVector(output, new Subset(i));
			wOutput = SubVector(wOutput, new Subset(i));

			DoubleVector	cumulativeWeights = CumulativeSum(wOutput);
			double			totalWeight = cumulativeWeights[cumulativeWeights.Length-1];
			double			halfWeight = totalWeight / 2.0;

			// After this step each entry is the cumulative weight up to the midpoint of its own
			// weight rather than its end.
			cumulativeWeights -= (wOutput / 2.0);

			Logical tagger = If(cumulativeWeights, new If.LT(halfWeight));

			// With two or more positive weights, the last midpoint is total minus half of a
			// positive weight, which is above half the total. So k is at most n-1, and output[k]
			// is always in range; the lower bound of 1 keeps k-1 valid.
			int k = Math.Max(1, tagger.TrueNo);

			double xdiff = output[k] - output[k-1];
			double ydiff = cumulativeWeights[k] - cumulativeWeights[k-1];
			double x = halfWeight - cumulativeWeights[k-1];

			double distance = (x/ydiff) * xdiff;
			double median = distance + output[k-1];

			return median;
		}

		/// <summary>
		/// Outer product: entry (i,j) is dv1[i]*dv2[j]. Vectors of length 2 and 3 give a 2x3
		/// matrix.
		/// </summary>
		public static DoubleMatrix CrossProduct(DoubleVector dv1, DoubleVector dv2)
		{
			double[,] dij = new double[dv1.Length, dv2.Length];
			double[] x = dv1.ToArray();
			double[] y = dv2.ToArray();
			for(int i=0; i<dv1.Length; i++)
			{
				for(int j=0; j<dv2.Length; j++)
					dij[i, j] = x[i]*y[j];
			}
			return new DoubleMatrix(dij);
		}

		/// <summary>
		/// Builds a new matrix whose first column is all ones and whose remaining columns are x's
		/// columns in order, so it has one more column than x.
		/// </summary>
		public static DoubleMatrix AddIntercept(DoubleMatrix x)
		{
			DoubleVectorList dvs = new DoubleVectorList();

			dvs.Add(One(x.Rows));
			for(int i=0; i<x.Cols; i++)
				dvs.Add(x.Col(i));

			return StackColumns(dvs.ToArray());
		}

		public static void Print(DoubleMatrix dm)
		{
			MatrixData mv = new MatrixData(dm);
			System.Console.WriteLine(mv.ToTableData().ToString(false, false));
		}

		public static void Print(DoubleVector dv)
		{
			System.Console.WriteLine(Functions.ToString(dv.ToArray()));
		}

		/// <summary>
		/// Moore-Penrose inverse from an SVD; the overload with rank also reports the rank found by
		/// that SVD.
		/// </summary>
		public static DoubleMatrix GInverse(DoubleMatrix dm)
		{
			int rank;
			return GInverse(dm, out rank);
		}

		public static DoubleMatrix GInverse(DoubleMatrix dm, out int rank)
		{
			SVD svd = new SVD(dm);
			rank = svd.Rank;
			return svd.GetMPInverse();
		}

		/// <summary>
		/// Computes Diag(diag)*dm without forming the diagonal matrix. Each column is multiplied
		/// element-wise by diag, so row r is scaled by diag[r].
		/// </summary>
		public static DoubleMatrix DiagProduct(DoubleVector diag, DoubleMatrix dm)
		{
			if( diag.Length!=dm.Rows )
				throw new System.Exception("Size does not match.");

			DoubleMatrix dmNew = new DoubleMatrix(diag.Length, dm.Cols);
			for(int c=0; c<dmNew.Cols; c++)
				dmNew.Col(c)[Slice.All] = dm.Col(c)*diag;
			return dmNew;
		}

		/// <summary>
		/// Functions.Kth is called with 1-based ranks. For {5,1,3,2} the 2nd and 3rd smallest
		/// values are 2 and 3, giving 2.5; an odd n uses rank (n+1)/2.
		/// </summary>
		public static double Median(DoubleVector dv)
		{
			int n = dv.Length;
			double[] dve = dv.ToArray();
			if( n%2==0 ) /*  even */
			{
				double logical1= Functions.Kth(dve, n/2);
				double logical2= Functions.Kth(dve, n/2+1);
				return (logical1+logical2)/2.0;
			}
			else
				return Functions.Kth(dve, (n+1)/2);
		}

		/// <summary>
		/// For even n, returns the lower of the two middle values instead of their average; for
		/// {5,1,3,2} that is 2.
		/// </summary>
		public static double LowMedian(DoubleVector dv)
		{
			int n = dv.Length;
			double[] dve = dv.ToArray();
			if( n%2==0 ) /*  even */
				return Functions.Kth(dve, n/2);
			else
				return Functions.Kth(dve, (n+1)/2);
		}

		/// <summary>
		/// For even n, returns the upper of the two middle values; for {5,1,3,2} that is 3.
		/// </summary>
		public static double HighMedian(DoubleVector dv)
		{
			int n = dv.Length;
			double[] dve = dv.ToArray();
			if( n%2==0 ) /*  even */
				return Functions.Kth(dve, n/2+1);
			else
				return Functions.Kth(dve, (n+1)/2);
		}

		public static DoubleVector One(int length)
		{
			return new DoubleVector(length, 1.0);
		}

		/// <summary>
		/// Returns a clone with every entry below d raised to d. NaN compares false, so NaN entries
		/// pass through unchanged.
		/// </summary>
		public static DoubleVector Max(DoubleVector dv, double d)
		{
			DoubleVector newV = dv.Clone() as DoubleVector;
			for(int i=0; i<newV.Length; i++)
				if( newV[i]<d ) newV[i]=d;
			return newV;
		}

		/// <summary>
		/// Returns a clone with every entry above d lowered to d; NaN entries stay NaN.
		/// </summary>
		public static DoubleVector Min(DoubleVector dv, double d)
		{
			DoubleVector newV = dv.Clone() as DoubleVector;
			for(int i=0; i<newV.Length; i++)
				if( newV[i]>d ) newV[i]=d;
			return newV;
		}

		/// <summary>
		/// Overwrites dv in place, unlike Transform below, which leaves dv alone and returns a new
		/// vector.
		/// </summary>
		public static void Apply(DoubleVector dv, FO.DoubleUnary fo)
		{
			for(int i=0; i<dv.Length; i++)
				dv[i] = fo.Transform(dv[i]);
		}

		public static DoubleVector Transform(DoubleVector dv, FO.DoubleUnary fo)
		{
			double[] d = new double[dv.Length];

			for(int i=0; i<dv.Length; i++)
				d[i] = fo.Transform(dv[i]);
			return new DoubleVector(d);
		}

		public static double Transform(DoubleVector dv, FO.DoubleSummary fo)
		{
			return fo.Transform(dv.ToArray());
		}
		
		/// <summary>
		/// Removes both NaN and infinite entries before summarizing, so the summary sees only
		/// finite values.
		/// </summary>
		public static double NaNTransform(DoubleVector dv, FO.DoubleSummary fo)
		{
			DoubleVector v2 = RemoveMissing(dv);
			return fo.Transform(v2.ToArray());
		}

		/// <summary>
		/// Converts each index to a double, keeping order and duplicates.
		/// </summary>
		public static DoubleVector ToVector(Subset subset)
		{
			DoubleVector v = new DoubleVector(subset.Length);
			for(int i=0; i<subset.Length; i++)
				v[i] = (double)subset[i];
			return v;
		}

		/// <summary>
		/// Writes 1.0 at each true position; false positions are not written.
		/// </summary>
		public static DoubleVector ToVector(Logical logical)
		{
			DoubleVector v = new DoubleVector(logical.Length);
			for(int i=0; i<logical.Length; i++)
				if( logical[i] )
					v[i] = 1.0;
			return v;
		}

		public static DoubleVector AsVector(DoubleMatrix dm)
		{
			// Exposes the matrix's rows*cols elements as one vector, which PearsonCorrelation
			// below indexes by flat position.
			return dm.Slice(0,0, dm.Rows*dm.Cols, 1, 0);
		}


		/// <summary>
		/// The int cast truncates toward zero, so 2.9 becomes index 2 and -1.5 becomes -1.
		/// </summary>
		public static Subset ToSubset(DoubleVector dv)
		{
			int[] temp = new int[dv.Length];
			for(int i=0; i<dv.Length; i++)	
				temp[i] = (int)dv[i];
			return new Subset(temp);
		}

		public static Logical IsNaN(DoubleVector dv)
		{
			bool[] log = new bool[dv.Length];
			for(int i=0; i<log.Length; i++)
				log[i] = Double.IsNaN(dv[i]);
			return new Logical(log);
		}

		public static Logical IsMissing(DoubleVector dv)
		{
			bool[] log = new bool[dv.Length];
			for(int i=0; i<log.Length; i++)
				log[i] = Functions.IsMissing(dv[i]);
			return new Logical(log);
		}

		/// <summary>
		/// Infinite values count as numbers here; only NaN is false.
		/// </summary>
		public static Logical IsNumber(DoubleVector dv)
		{
			bool[] log = new bool[dv.Length];
			for(int i=0; i<log.Length; i++)
				log[i] = !Double.IsNaN(dv[i]);
			return new Logical(log);
		}

		/// <summary>
		/// Indices are read as given, so a repeated index adds its value twice.
		/// </summary>
		public static double Sum(DoubleVector dv, Subset subset)
		{
			int[] temp = (int[])subset;
			double d=0;
			for(int i=0; i<temp.Length; i++)
				d+=dv[temp[i]];
			return d;
		}

		/// <summary>
		/// Dot product restricted to the indexed positions of both vectors.
		/// </summary>
		public static double Dot(DoubleVector dv1, DoubleVector dv2, Subset subset)
		{
			int[] temp = (int[])subset;
			double d=0;
			for(int i=0; i<temp.Length; i++)
				d+=dv1[temp[i]]*dv2[temp[i]];
			return d;
		}

		#endregion vectors

		#region vector manipulation

		public static DoubleVector Seq(int length)
		{
			return Seq(0, length, 1);
		}

		public static DoubleVector Seq(double start, int length)
		{
			return Seq(start, length, 1);
		}

		/// <summary>
		/// The length and stride overloads pass start, length and stride to Functions.Seq; the
		/// shorter overloads fill in start 0 and stride 1.
		/// </summary>
		public static DoubleVector Seq(double start, int length, double stride)
		{
			return new DoubleVector(Functions.Seq(start, length, stride));
		}

		/// <summary>
		/// vectorStart counts from the vector's first element. With unit stride, the copy reads the
		/// backing block directly, shifted by the block offset. Otherwise the vector is first
		/// expanded to a dense array, and vectorStart indexes that array.
		/// </summary>
		public static void Copy(DoubleVector dv, 
			int vectorStart, double[] array, int arrayStart, int length)
		{
			if( dv.Stride==1 )
			{
				double[] arr = dv.DataBlock.Data;
				int blockOffset = dv.DataBlock.Offset;
				System.Array.Copy(arr, vectorStart+blockOffset, array, arrayStart, length);
			}
			else
			{
				double[] arr = dv.ToArray();
				System.Array.Copy(arr, vectorStart, array, arrayStart, length);
			}
		}

		public static void Copy(DoubleVector dv, double[] array, int length)
		{
			Copy(dv, 0, array, 0, length);
		}

		/// <summary>
		/// Gathers dv at the given indices into a new vector, keeping their order and any repeats.
		/// </summary>
		public static DoubleVector SubVector(DoubleVector dv, Subset subset)
		{
			int[] indeces = (int[])subset;
			if( indeces.Length==0 )
				return new DoubleVector(0);

			double[] arr = new double[indeces.Length];
			for(int i=0; i<indeces.Length; i++)
				arr[i] = dv[ indeces[i] ];
			return new DoubleVector(arr);
		}

		/// <summary>
		/// The output is sized by the true count, and kept values stay in their original order; the
		/// loop covers dv.Length positions of the tag.
		/// </summary>
		public static DoubleVector SubVector(DoubleVector dv, Logical tag)
		{
			double[] arr = new double[tag.TrueNo];

			if( arr.Length==0 )
				return new DoubleVector(0);

			int counter = 0;
			for(int i=0; i<dv.Length; i++)
			{
				if(!tag[i]) continue;
				arr[counter++] = dv[i];
			}
			return new DoubleVector(arr);
		}

		public static DoubleVector SubVector(DoubleVector dv, If.DoublePredicator fo)
		{
			Logical tag = If(dv, fo);
			return SubVector(dv, tag);
		}

		/// <summary>
		/// Concatenates the vectors in array order; n is reused first for the total length and then
		/// for each piece's length.
		/// </summary>
		public static DoubleVector Merge(DoubleVector[] vs)
		{
			int n=0;
			for(int i=0; i<vs.Length; i++)
				n+=vs[i].Length;

			double[] arr = new double[n];

			int start = 0;
			for(int i=0; i<vs.Length; i++)
			{
				n = vs[i].Length;
				Copy(vs[i], 0, arr, start, n);
				start+=n;
			}

			return new DoubleVector(arr);
		}

		public static DoubleVector Square(DoubleVector dv)
		{
			return dv*dv;
		}

		public static DoubleMatrix Square(DoubleMatrix dm)
		{
			DoubleMatrix dm2 = new DoubleMatrix(dm.Rows, dm.Cols);
			for(int i=0; i<dm2.Rows; i++)
				for(int j=0; j<dm2.Cols; j++)
					dm2[i,j] = Functions.Square( dm[i,j] );
			return dm2;
		}

		public static double Norm(DoubleVector dv)
		{
			return Math.Sqrt(Norm2(dv));
		}

		/// <summary>
		/// Sum of squares, the squared Euclidean norm.
		/// </summary>
		public static double Norm2(DoubleVector dv)
		{
			return Dot(dv, dv);
		}

		/// <summary>
		/// Sum of squares of the non-NaN entries; NaN when no entry is a number.
		/// </summary>
		public static double NaNNorm2(DoubleVector dv)
		{
			DoubleVector dv2 = RemoveNaN(dv);
			return (dv2.Length==0) ?Double.NaN : Dot(dv2, dv2);
		}

		public static void Center(DoubleVector dv)
		{
			Center(dv, Mean(dv));
		}

		public static void NaNCenter(DoubleVector dv)
		{
			Center(dv, NaNMean(dv));
		}

		/// <summary>
		/// Subtracts d in place by stepping through the backing block from its offset by the
		/// stride. CenterColumns passes dm.Col(i) and relies on this write reaching the matrix's
		/// own block.
		/// </summary>
		public static void Center(DoubleVector dv, double d)
		{
			int stride = dv.Stride;
			double[] dblock = dv.DataBlock.Data;
			int blockOffset = dv.DataBlock.Offset;
			for(int i=0; i<dv.Length; i++)
			{
				dblock[blockOffset]-=d;
				blockOffset+=stride;
			}
		}

		/// <summary>
		/// Divides by sqrt(sum of squares/(n-1)), which equals the sample SD only when dv is
		/// already centered. For {1,-1,2,-2} the divisor is sqrt(10/3), about 1.826.
		/// </summary>
		public static void Scale(DoubleVector dv)
		{
			Scale(dv, Math.Sqrt(Norm2(dv)/(dv.Length-1) ));
		}

		public static void NaNScale(DoubleVector dv)
		{
			// Same as Scale, but the sum of squares and the count both use only non-NaN entries,
			// so NaN entries do not shrink the divisor.
			Scale(dv, Math.Sqrt(NaNNorm2(dv)/(NaNCount(dv)-1.0) ));
		}

		/// <summary>
		/// Multiplies each element in place by 1/d through the block and stride. A zero factor
		/// returns early, so an all-zero column stays zero instead of becoming NaN.
		/// </summary>
		public static void Scale(DoubleVector dv, double d)
		{
			if(d==0)
				return;

			int stride = dv.Stride;
			double[] dblock = dv.DataBlock.Data;
			int blockOffset = dv.DataBlock.Offset;
			double d_ = 1.0/d;
			for(int i=0; i<dv.Length; i++)
			{
				dblock[blockOffset]= dblock[blockOffset]*d_;
				blockOffset+=stride;
			}
		}

		public static DoubleVector Unique(DoubleVector dv)
		{
			return new DoubleVector(Functions.Unique(dv.ToArray()));
		}

		/// <summary>
		/// Keeps infinite values; RemoveMissing below also drops infinities.
		/// </summary>
		public static DoubleVector RemoveNaN(DoubleVector dv)
		{
			return SubVector(dv, IsNumber(dv));
		}

		/// <summary>
		/// Collects the indices of finite entries, then gathers them, keeping their order.
		/// </summary>
		public static DoubleVector RemoveMissing(DoubleVector dv)
		{
			IntList it = new IntList();
			for(int i=0; i<dv.Length; i++)
			{
				double d = dv[i];
				if( Double.IsNaN(d) )
					continue;
				if( Double.IsInfinity(d) )
					continue;
				it.Add(i);
			}
			return SubVector(dv, new Subset( it.ToArray() ));			
		}

		/// <summary>
		/// For a short dv2 a linear index lookup is used. Otherwise a sorted copy of dv1 is binary
		/// searched and each hit is mapped back to its position in dv1. A value that is not found
		/// gives -1.
		/// </summary>
		public static Subset Match(DoubleVector dv1, DoubleVector dv2)
		{
			// The linear branch replaces this array; only the sorted branch fills it in place.
			int[] indeces = new int[dv2.Length];

			// Threshold example: with dv1 of length 10, a dv2 of fewer than 5 values uses the
			// lookup; longer ones pay for one sort.
			if( dv2.Length< dv1.Length/2 )
			{
				indeces = Functions.IndicesOf(dv1.ToArray(), dv2.ToArray());
				return new Subset(indeces);
			}
			else
			{
				double[] sv1 = dv1.ToArray();
				int[] order = Functions.Index(sv1.Length);
				// Array.Sort reorders order alongside the keys, so order[pos] is the original dv1
				// index of the sorted value at pos. For dv1 {30,10,20}, order becomes {1,2,0}, and
				// the value 20 found at pos 1 maps back to index 2.
				Array.Sort(sv1, order);
				for(int i=0; i<indeces.Length; i++)
				{
					int pos = Array.BinarySearch(sv1, dv2[i]);
					// When dv1 holds a value more than once, Array.BinarySearch returns any one of
					// the matching positions.
					indeces[i] = pos>=0 ? order[pos] : -1;
				}
				return new Subset(indeces);
			}
		}
				
		/// <summary>
		/// Fills the whole of dv, reading dv.Length values from the start of array.
		/// </summary>
		public static void Set(DoubleVector dv, double[] array){
			Set(dv, 0, array, 0, dv.Length);
		}

		public static void Set(DoubleVector dv, double[] array, int arrayStart)
		{
			Set(dv, 0, array, arrayStart, dv.Length);
		}

		/// <summary>
		/// Writes into dv's backing block starting at its offset. With unit stride this is a single
		/// Array.Copy; otherwise each element advances the block index by the stride while the
		/// array index advances by one.
		/// </summary>
		public static void Set(DoubleVector dv,
			int vectorStart, double[] array, int arrayStart, int length)
		{
			int stride = dv.Stride;
			int vectorOffset = dv.DataBlock.Offset;
			double[] dblock = dv.DataBlock.Data;

			if( stride==1 )
				Array.Copy(array, arrayStart, dblock, vectorOffset+vectorStart, length);
			else
			{
				int i1 = vectorOffset+vectorStart;
				int i2 = arrayStart;
				for(int i=0; i<length; i++)
				{
					dblock[i1] = array[i2];
					i1+=stride;
					i2++;
				}
			}
		}

		/// <summary>
		/// Assigns d at each listed index; repeated indices are written again with the same value.
		/// </summary>
		public static void Set(DoubleVector dv, Subset subset, double d)
		{
			int[] indeces = (int[])subset;
			for(int i=0; i<indeces.Length; i++)
				dv[indeces[i]] = d;
		}
 		
		/// <summary>
		/// Element i of dv2 goes to position subset[i] of dv, so dv2 needs at least as many
		/// elements as the subset has.
		/// </summary>
		public static void Set(DoubleVector dv, Subset subset, DoubleVector dv2)
		{
			int[] indeces = (int[])subset;
			for(int i=0; i<indeces.Length; i++)
				dv[indeces[i]] = dv2[i];
		}

		/// <summary>
		/// Row i of dm2 is written into row subset[i] of dm through the row view's Slice.All
		/// assignment.
		/// </summary>
		public static void SetRows(DoubleMatrix dm, Subset subset, DoubleMatrix dm2)
		{
			int[] rows = (int[])subset;
			for(int i=0; i<rows.Length; i++)
				dm.Row(rows[i])[Slice.All] =  dm2.Row(i);
		}

		/// <summary>
		/// Evaluates the predicate on every element, giving one flag per position.
		/// </summary>
		public static Logical If(DoubleVector dv, If.DoublePredicator fo)
		{
			bool[] log = new bool[dv.Length];
			for(int i=0; i<log.Length; i++)
				log[i] = fo.Predicate(dv[i]);
			return new Logical(log);
		}

		/// <summary>
		/// stacking all vectors into a matrix column by column
		/// </summary>
		/// <param name="vs"></param>
		/// <returns></returns>
		public static DoubleMatrix StackColumns(DoubleVector[] vs)
		{
			// Column i occupies positions [i*rows, (i+1)*rows) of the column-major buffer. Every
			// vector must match the first vector's length, and an empty input gives a 0x0 matrix.
			if( vs.Length==0 )
				return new DoubleMatrix(0,0);

			int rows = vs[0].Length;
			int cols = vs.Length;

			double[] ldd = new double[rows*cols];
			int start = 0;
			for(int i=0; i<cols; i++)
			{
				int r = vs[i].Length;
				if( r!= rows )
					throw new Exception("Vectors are not equal length.");
				Copy(vs[i], 0, ldd, start, r);
				start+=rows;
			}

			DoubleMatrix m = new DoubleMatrix(rows,cols, ldd, StorageType.ColumnMajor);
			return m;
		}

		/// <summary>
		/// Same layout as the DoubleVector overload, with each VectorData cast to DoubleVector
		/// before copying.
		/// </summary>
		public static DoubleMatrix StackColumns(VectorData[] vs)
		{
			if( vs.Length==0 )
				return new DoubleMatrix(0,0);

			int rows = vs[0].Length;
			int cols = vs.Length;

			double[] ldd = new double[rows*cols];
			int start = 0;
			for(int i=0; i<cols; i++)
			{
				int r = vs[i].Length;
				if( r!= rows )
					throw new Exception("Vectors are not equal length.");
				Copy((DoubleVector)vs[i], 0, ldd, start, r);
				start+=rows;
			}

			DoubleMatrix m = new DoubleMatrix(rows,cols, ldd, StorageType.ColumnMajor);
			return m;
		}

		/// <summary>
		/// stacking all vectors into a matrix row by row
		/// </summary>
		/// <param name="vs"></param>
		/// <returns></returns>
		public static DoubleMatrix StackRows(DoubleVector[] vs)
		{
			// The rows are concatenated in order and read row-major, so row i covers [i*cols,
			// (i+1)*cols). The column count comes from the first vector.
			if( vs.Length==0 )
				return new DoubleMatrix(0,0);

			double[][] vss = new double[vs.Length][];
			for(int i=0; i<vs.Length; i++)
				vss[i] = vs[i].ToArray();

			double[] total = Functions.Merge(vss);
			if( total.Length!= vs.Length*vs[0].Length )
				throw new Exception("Vectors are not equal length.");

			DoubleMatrix dm = new DoubleMatrix(vs.Length, vs[0].Length, total, StorageType.RowMajor);
			return dm;
		}

		/// <summary>
		/// Same as the DoubleVector overload, with each VectorData cast to a double array.
		/// </summary>
		public static DoubleMatrix StackRows(VectorData[] vs)
		{
			if( vs.Length==0 )
				return new DoubleMatrix(0,0);

			double[][] vss = new double[vs.Length][];
			for(int i=0; i<vs.Length; i++)
				vss[i] = (double[])vs[i];

			double[] total = Functions.Merge(vss);
			if( total.Length!= vs.Length*vs[0].Length )
				throw new Exception("Vectors are not equal length.");

			DoubleMatrix dm = new DoubleMatrix(vs.Length, vs[0].Length, total, StorageType.RowMajor);
			return dm;
		}

		public static DoubleVector ColumnMeans(DoubleMatrix dm)
		{
			return Mean(dm);
		}

		public static DoubleVector ColumnSums(DoubleMatrix dm)
		{
			return Sum(dm);
		}

		public static DoubleVector ColumnNorms(DoubleMatrix dm)
		{
			return Sqrt(ColumnNorm2s(dm));
		}

		public static DoubleVector NaNColumnNorms(DoubleMatrix dm)
		{
			return Sqrt(NaNColumnNorm2s(dm));
		}


		/// <summary>
		/// One sum of squares per column.
		/// </summary>
		public static DoubleVector ColumnNorm2s(DoubleMatrix dm)
		{
			double[] d = new double[dm.Cols];

			for(int i=0; i<d.Length; i++)
				d[i] = Norm2(dm.Col(i));

			return new DoubleVector(d);
		}

		/// <summary>
		/// Per-column sums of squares over the non-NaN entries; an all-NaN column gives NaN.
		/// </summary>
		public static DoubleVector NaNColumnNorm2s(DoubleMatrix dm)
		{
			double[] d = new double[dm.Cols];

			for(int i=0; i<d.Length; i++)
				d[i] = NaNNorm2(dm.Col(i));

			return new DoubleVector(d);
		}

		/// <summary>
		/// Subtracts dv[i] from column i in place through the column view.
		/// </summary>
		public static void CenterColumns(DoubleMatrix dm, DoubleVector dv){
			if( dm.Cols != dv.Length )
				throw new Exception("Invalid center factors.");

			for(int i=0; i<dv.Length; i++)
			 Center(dm.Col(i), dv[i]);
		}

		public static void CenterColumns(DoubleMatrix dm)
		{
			CenterColumns(dm, Mean(dm));
		}

		public static void NaNCenterColumns(DoubleMatrix dm)
		{
			CenterColumns(dm, NaNMean(dm));
		}

		/// <summary>
		/// Divides each column by sqrt(sum of squares/(rows-1)), which is that column's SD only
		/// when the columns are already centered.
		/// </summary>
		public static void ScaleColumns(DoubleMatrix dm)
		{
			ScaleColumns(dm, Sqrt(ColumnNorm2s(dm)/ (double)(dm.Rows-1)) );
		}

		public static void NaNScaleColumns(DoubleMatrix dm)
		{
			// The numerator skips NaN entries, and the denominator counts only non-NaN rows.
			DoubleVector counts = new DoubleVector(dm.Cols);
			for(int i=0; i<counts.Length; i++)
				counts[i] = NaNCount(dm.Col(i))-1.0;
			ScaleColumns(dm, Sqrt(NaNColumnNorm2s(dm)/ counts) );
		}

		/// <summary>
		/// Scales column i by 1/dv[i] in place; a zero factor leaves that column untouched.
		/// </summary>
		public static void ScaleColumns(DoubleMatrix dm, DoubleVector dv)
		{
			if( dm.Cols != dv.Length ) 
				throw new Exception("Invalid scale factors.");

			for(int i=0; i<dv.Length; i++)
			 Scale(dm.Col(i), dv[i]);
		}

		/// <summary>
		/// The order matters: centering first makes the column norms measure spread about the mean,
		/// so each column ends with SD 1. For {1,2,3}, centering gives {-1,0,1} and the divisor
		/// sqrt(2)/sqrt(2)=1.
		/// </summary>
		public static void Normalize(DoubleMatrix dm)
		{
			CenterColumns(dm);
			ScaleColumns(dm, ColumnNorms(dm)/ Math.Sqrt(dm.Rows-1) );	
		}

		public static void NaNNormalize(DoubleMatrix dm)
		{
			NaNCenterColumns(dm);
			// Each column is scaled by its own non-NaN SD after the NaN-aware centering.
			for(int i=0; i<dm.Cols; i++)
			{
				DoubleVector temp = dm.Col(i);
				Scale(temp, Sqrt(NaNNorm2(temp)/ (NaNCount(temp)-1.0) )); 
			}
		}

		/// <summary>
		/// Centers first, then divides each column by the square root of the variance that var
		/// reports for the centered column's Sample.
		/// </summary>
		public static void Normalize(DoubleMatrix dm, ISampleVariance var)
		{
			CenterColumns(dm);
			DoubleVector sds = new DoubleVector(dm.Cols);
			for(int i=0; i<sds.Length; i++)
				sds[i] = Math.Sqrt(var.GetErrorVariance(new Sample(dm.Col(i).ToArray())));
			ScaleColumns(dm, sds);
		}
		
		public static void NaNNormalize(DoubleMatrix dm, ISampleVariance var)
		{
			// Centers with NaN-aware means, then asks var for each column's variance from all of
			// its entries, NaN ones included.
			NaNCenterColumns(dm);
			DoubleVector sds = new DoubleVector(dm.Cols);
			for(int i=0; i<sds.Length; i++)
				sds[i] = Math.Sqrt(var.GetErrorVariance(new Sample(dm.Col(i).ToArray())));
			ScaleColumns(dm, sds);
		}

		/// <summary>
		/// Scales row i by 1/dv[i] in place; a zero factor leaves that row unchanged.
		/// </summary>
		public static void ScaleRows(DoubleMatrix dm, DoubleVector dv)
		{
			if( dm.Rows != dv.Length ) 
				throw new Exception("Invalid scale factors.");

			for(int i=0; i<dv.Length; i++)
				Scale(dm.Row(i), dv[i]);
		}

		/// <summary>
		/// Picks list entries by index, in subset order, and wraps the picked vectors in a new
		/// list.
		/// </summary>
		public static IVectorList SubColumns(IVectorList vList, Subset subset)
		{
			DoubleVector[] vec = new DoubleVector[subset.Length];
			for(int i=0; i<vec.Length; i++)
				vec[i] = vList[ subset[i] ];
			return AsVectorList(vec);
		}

		/// <summary>
		/// Copies the selected columns into a new matrix through StackColumns.
		/// </summary>
		public static DoubleMatrix SubColumns(DoubleMatrix dm, Subset subset)
		{
			int[] temp = (int[])subset;
			DoubleVector[] vec = new DoubleVector[temp.Length];
			for(int i=0; i<vec.Length; i++)
				vec[i] = dm.Col( temp[i] );
			return StackColumns(vec);
		}

		/// <summary>
		/// Copies the selected rows into a new matrix through StackRows.
		/// </summary>
		public static DoubleMatrix SubRows(DoubleMatrix dm, Subset subset)
		{
			int[] temp = (int[])subset;
			DoubleVector[] vec = new DoubleVector[temp.Length];
			for(int i=0; i<vec.Length; i++)
				vec[i] = dm.Row( temp[i] );
			return StackRows(vec);
		}

		public static DoubleVector[] AsArray(DoubleMatrix dm)
		{
			DoubleVector[] vec = new DoubleVector[dm.Cols];
			for(int i=0; i<vec.Length; i++)
				vec[i] = dm.Col(i);
			return vec;
		}

		public static DoubleVector[] AsRowArray(DoubleMatrix dm)
		{
			DoubleVector[] vec = new DoubleVector[dm.Rows];
			for(int i=0; i<vec.Length; i++)
				vec[i] = dm.Row(i);
			return vec;
		}

		public static DoubleVector[] AsArray(DoubleMatrix dm, Subset subset)
		{
			DoubleVector[] vec = new DoubleVector[subset.Length];
			for(int i=0; i<vec.Length; i++)
				vec[i] = dm.Col( subset[i] );
			return vec;
		}

		/// <summary>
		/// Entry i is dv·dvs[i]; with the list holding a matrix's columns, this is X'v.
		/// </summary>
		public static DoubleVector Product(DoubleVector dv, IVectorList dvs)
		{
			double[] d = new double[dvs.Length];

			for(int i=0; i<d.Length; i++)
				d[i] = NMathFunctions.Dot(dv, dvs[i]);

			return new DoubleVector(d);
		}

		/// <summary>
		/// Returns the linear combination sum of dv[i]*dvs[i]; with the list holding columns, this
		/// is X*v. For the columns (1,0) and (0,1) with dv {2,3} the result is (2,3).
		/// </summary>
		public static DoubleVector Product(IVectorList dvs, DoubleVector dv)
		{
			if( dvs.Length==0 )
				return new DoubleVector(0);

			int n = dvs[0].Length;
			DoubleVector dvNew = new DoubleVector(n);

			for(int i=0; i<dv.Length; i++)
				dvNew += dv[i]*dvs[i];
			return dvNew;
		}

		/// <summary>
		/// Computes dm'dv: entry i is dv dotted with column i, so dv's length must equal dm's row
		/// count.
		/// </summary>
		public static DoubleVector Product(DoubleVector dv, DoubleMatrix dm)
		{
			if( dv.Length!= dm.Rows )
				throw new Exception("Size does not match.");

			double[] d = new double[dm.Cols];
			for(int i=0; i<d.Length; i++)
				d[i] = NMathFunctions.Dot(dv, dm.Col(i));
			return new DoubleVector(d); 
		}

		/// <summary>
		/// Writes straight into the new matrix's block at column-major position p1*n+n1. For rows
		/// {2,0} and cols {1}, cell (0,0) takes dm[2,1] and cell (1,0) takes dm[0,1].
		/// </summary>
		public static DoubleMatrix SubMatrix(DoubleMatrix dm, Subset rows, Subset cols)
		{
			int n = rows.Length;
			int p = cols.Length;
			int[] rs = (int[])rows;
			int[] cs = (int[])cols;
			DoubleMatrix dm2 = new DoubleMatrix(n, p);
			double[] dblock = dm2.DataBlock.Data;

			for(int p1=0; p1<cs.Length; p1++)
			{
				int pp = p1*n;
				for(int n1=0; n1<rs.Length; n1++)
					dblock[pp+n1] = dm[rs[n1], cs[p1]];
			}	
			return dm2;
		}

		/// <summary>
		/// With whole true, {1,2} repeated 3 times gives {1,2,1,2,1,2}. With whole false, each
		/// element is repeated instead, giving {1,1,1,2,2,2}.
		/// </summary>
		public static DoubleVector Duplicate(DoubleVector dv, int times, bool whole)
		{
			double[] ori = dv.ToArray();
			int length = dv.Length;

			double[] dav = new double[length*times];

			if( whole )
			{
				int start = 0;
				for(int i=0; i<times; i++)
				{
					Array.Copy(ori, 0, dav, start, length);
					start+=length;
				}
				return new DoubleVector(dav);
			}
			else
			{
				DoubleVector dv2 = new DoubleVector(dav);
				int n=0;
				for(int i=0; i<length; i++)
				{
					// Slice(n, times) covers the times consecutive positions that belong to
					// element i.
					dv2.Set(new Slice(n, times), dv[i]);
					n+=times;
				}
				return dv2;
			}
		}

		/// <summary>
		/// Whole copies laid out column-major make every column equal dv.
		/// </summary>
		public static DoubleMatrix RepeatColumn(DoubleVector dv, int cols)
		{
			return new DoubleMatrix(dv.Length, cols, 
				Duplicate(dv, cols, true).DataBlock.Data, StorageType.ColumnMajor);
		}

		/// <summary>
		/// Element-wise repeats laid out column-major give column j all dv[j], so every row equals
		/// dv. For {1,2} with 3 rows, the data {1,1,1,2,2,2} makes three rows of (1,2).
		/// </summary>
		public static DoubleMatrix RepeatRow(DoubleVector dv, int rows)
		{
			return new DoubleMatrix(rows, dv.Length, 
				Duplicate(dv, rows, false).DataBlock.Data, StorageType.ColumnMajor);
		}

		public static DoubleMatrix LoadMatrix(string fileName)
		{
			// Skips the first row and the first column of the file.
			return LoadMatrix(fileName, 1, 1);
		}

		public static DoubleMatrix LoadMatrix(string fileName, int startRow, int startCol)
		{
			Table td = Table.Load(fileName, '\t');
			DoubleMatrix dm = new DoubleMatrix(td.Rows-startRow, td.Cols-startCol);

			for(int i=startRow; i<td.Rows; i++)
				for(int j=startCol; j<td.Cols; j++)
					dm[i-startRow, j-startCol] = Functions.ToDouble(td[i, j].ToString());
			return dm;
		}

		/// <summary>
		/// Least-squares slope through the origin, x·y/x·x; for x {1,2} and y {2,4} it is 10/5 = 2.
		/// </summary>
		public static double Regression(DoubleVector y, DoubleVector x)
		{
			if( x.Length != y.Length )
				throw new Exception("Invalid vector - size does not match.");

			return NMathFunctions.Dot(x, y)/NMathFunctions.Dot(x, x);
		}

		public static double NaNRegression(DoubleVector y, DoubleVector x)
		{
			if( x.Length != y.Length )
				throw new Exception("Invalid vector - size does not match.");

			// Only the positions where y is NaN are dropped; x is filtered by the same tag so the
			// pairs stay aligned.
			Logical tag = IsNumber(y);
			return Regression(SubVector(y, tag), SubVector(x, tag));
		}

		/// <summary>
		/// The beta minimizing the sum of |y-beta*x| is the weighted median of the ratios y/x with
		/// weights |x|. Points with x=0 get zero weight and are dropped inside WeightedMedian.
		/// </summary>
		public static double RegressionL1(DoubleVector y, DoubleVector x)
		{
			if( x.Length != y.Length )
				throw new Exception("Invalid vector - size does not match.");

			DoubleVector weights = Abs(x);
			return WeightedMedian(y/x, weights);
		}

		public static double NaNRegressionL1(DoubleVector y, DoubleVector x)
		{
			if( x.Length != y.Length )
				throw new Exception("Invalid vector - size does not match.");

			Logical tag = IsNumber(y);
			DoubleVector xs = SubVector(x, tag);
			DoubleVector ratios = SubVector(y, tag)/xs;
			return WeightedMedian(ratios, Abs(xs));
		}

		public static double RegressionLTS(DoubleVector y, DoubleVector x, double cover)
		{
			if( x.Length != y.Length )
				throw new Exception("Invalid vector - size does not match.");

			// The cast truncates, so n=10 with cover 0.75 gives h=7. h must lie between half of n,
			// rounded down, and n.
			int h = (int)(cover*y.Length);
			if( h < x.Length/2 || h > x.Length )
				throw new Exception("Invalid h.");

			// Keeping every point means no trimming, so ordinary least squares is returned.
			if( h == x.Length )
				return Regression(y, x);

			SVOptimizor optimizor = new SVOptimizor(new LTSFunc(y, x, h));
			double minimum;
			// Non-finite ratios from x=0 are removed before the median and MAD define the search
			// interval, median ± 0.1*MAD.
			DoubleVector ratios = RemoveMissing(y/x);
			double median = Median(ratios);
			double mad = MAD(ratios);
			return optimizor.BrentSearch(median-mad*0.1, median+mad*0.1, out minimum);
		}

		public static double NaNRegressionLTS(DoubleVector y, DoubleVector x, double cover)
		{
			if( x.Length != y.Length )
				throw new Exception("Invalid vector - size does not match.");

			Logical tag = IsNumber(y);
			return RegressionLTS(SubVector(y, tag), SubVector(x, tag), cover);
		}

		public static DoubleVector Regression(DoubleMatrix Y, DoubleVector x)
		{
			if( x.Length != Y.Rows )
				throw new Exception("Invalid vector - size does not match.");

			double[] betas = new double[Y.Cols];
			// The squared norm of x is computed once and shared by every column's slope.
			double xx = Norm2(x);
			for(int i=0; i<betas.Length; i++)
				betas[i] = NMathFunctions.Dot(x, Y.Col(i))/xx;
			return new DoubleVector(betas);
		}

		public static DoubleVector RegressionL1(DoubleMatrix Y, DoubleVector x)
		{
			if( x.Length != Y.Rows )
				throw new Exception("Invalid vector - size does not match.");

			double[] betas = new double[Y.Cols];
			for(int i=0; i<betas.Length; i++)
				betas[i] = RegressionL1(Y.Col(i), x);
			return new DoubleVector(betas);
		}

		public static DoubleVector RegressionLTS(DoubleMatrix Y, DoubleVector x, double cover)
		{
			if( x.Length != Y.Rows )
				throw new Exception("Invalid vector - size does not match.");

			double[] betas = new double[Y.Cols];
			for(int i=0; i<betas.Length; i++)
				betas[i] = RegressionLTS(Y.Col(i), x, cover);
			return new DoubleVector(betas);
		}

		public static DoubleVector NaNRegression(DoubleMatrix Y, DoubleVector x)
		{
			if( x.Length != Y.Rows )
				throw new Exception("Invalid vector - size does not match.");

			double[] betas = new double[Y.Cols];
			for(int i=0; i<betas.Length; i++)
				betas[i] = NaNRegression(Y.Col(i), x);
			return new DoubleVector(betas);
		}

		public static DoubleVector NaNRegressionL1(DoubleMatrix Y, DoubleVector x)
		{
			if( x.Length != Y.Rows )
				throw new Exception("Invalid vector - size does not match.");

			double[] betas = new double[Y.Cols];
			for(int i=0; i<betas.Length; i++)
				betas[i] = NaNRegressionL1(Y.Col(i), x);
			return new DoubleVector(betas);
		}

		public static DoubleVector NaNRegressionLTS(DoubleMatrix Y, DoubleVector x, double cover)
		{
			if( x.Length != Y.Rows )
				throw new Exception("Invalid vector - size does not match.");

			double[] betas = new double[Y.Cols];
			for(int i=0; i<betas.Length; i++)
				betas[i] = NaNRegressionLTS(Y.Col(i), x, cover);
			return new DoubleVector(betas);
		}

		public static double PearsonCorrelation(DoubleVector v1, DoubleVector v2)
		{
			if( v1.Length != v2.Length )
				throw new Exception("Invalid vector - size does not match.");

			// Centers copies of both vectors; the inputs are not changed.
			DoubleVector c1 = v1 - Mean(v1);
			DoubleVector c2 = v2 - Mean(v2);
			double cross = NMathFunctions.Dot(c1, c2);
			// A zero cross product returns 0 directly. This covers a constant vector, where the
			// denominator is also zero and the ratio would be NaN.
			if( cross == 0 )
				return 0;
			return cross/Math.Sqrt(NMathFunctions.Dot(c1, c1)*NMathFunctions.Dot(c2, c2));
		}

		/// <summary>
		/// Correlates column i of m1 with column i of m2, giving one coefficient per column pair.
		/// </summary>
		public static DoubleVector PearsonCorrelation(DoubleMatrix m1, DoubleMatrix m2)
		{
			if( m1.Rows != m2.Rows || m1.Cols != m2.Cols )
				throw new Exception("Invalid arguments.");

			double[] d = new double[m1.Cols];
			for(int i=0; i<m1.Cols; i++)
				d[i] = PearsonCorrelation(m1.Col(i), m2.Col(i));
			return new DoubleVector(d);
		}

		/// <summary>
		/// Both matrices are flattened and the same flat positions are taken from each before
		/// correlating.
		/// </summary>
		public static double PearsonCorrelation(DoubleMatrix dm1, DoubleMatrix dm2, Subset nonMissingSubset)
		{
			return PearsonCorrelation(SubVector(AsVector(dm1), nonMissingSubset), 
				SubVector(AsVector(dm2), nonMissingSubset));
		}

		/// <summary>
		/// Marks each element NaN in place when NStat.NextDouble() falls below percentage, so
		/// percentage acts as a fraction; returns how many were marked.
		/// </summary>
		public static int RandomMissing(DoubleVector dv, double percentage)
		{
			int count = 0;
			for(int i=0; i<dv.Length; i++)
				if( NStat.NextDouble() < percentage )
				{
					dv[i] = Double.NaN;
					count++;
				}
			return count;
		}

		/// <summary>
		/// Least-trimmed-squares objective: for a candidate beta, the sum of the h smallest squared
		/// residuals y-beta*x.
		/// </summary>
		private class LTSFunc : SVFunction
		{
			private DoubleVector y, x;
			private int h;

			public LTSFunc(DoubleVector y, DoubleVector x, int h)
			{
				this.y = y;
				this.x = x;
				this.h = h;
			}

			public override double this[double beta]
			{
				get
				{
					double[] rr = NMath.Square(y-beta*x).ToArray();
					// Relies on Functions.Kth rearranging rr so that its first h entries are the h
					// smallest; its return value is not needed.
					Functions.Kth(rr, h+1);
					return Functions.Sum( Functions.SubArray(rr, new Subset(h)));
				}
			}
		}


		public static DoubleVector[] Columns(DoubleMatrix dm) 
		{
			DoubleVector[] dvc = new DoubleVector[dm.Cols];
			for(int i=0; i<dm.Cols; i++)
				dvc[i] = dm.Col(i);
			return dvc;
		}


		/// <summary>
		/// Wraps the double array returned for column colIndex of the table.
		/// </summary>
		public static DoubleVector Extract(TableData td, int colIndex)
		{
			return new DoubleVector (td.GetDoubleArray(colIndex));
		}

		public static MatrixData Extract(TableData td, Subset subset, MissingActionType missingAction)
		{
			return new MatrixData(VectorDataList.Extract(td, subset, missingAction));
		}

		/// <summary>
		/// Stops at the first NaN; infinite values do not count as missing.
		/// </summary>
		public static bool HasMissing(DoubleVector dv)
		{
			for(int i=0; i<dv.Length; i++)
				if( Double.IsNaN(dv[i]) )
					return true;
			return false;
		}

		public static bool HasMissing(DoubleMatrix dm)
		{
			// Here c walks the rows and r walks the columns, which matches the dm[c,r] indexing.
			for(int c=0; c<dm.Rows; c++)
				for(int r=0; r<dm.Cols; r++)
					if( Double.IsNaN(dm[c,r]))
						return true;
			return false;
		}



		#endregion

		#region matrix operation

		/// <summary>
		/// Square matrix with dv on the diagonal and the remaining cells left as the constructor
		/// created them.
		/// </summary>
		public static DoubleMatrix Diag(DoubleVector dv)
		{
			DoubleMatrix dm = new DoubleMatrix(dv.Length, dv.Length);
			for(int i=0; i<dv.Length; i++)
				dm[i,i] = dv[i];
			return dm;
		}

		public static DoubleMatrix I(int n)
		{
			DoubleMatrix dm = new DoubleMatrix(n, n);
			for(int i=0; i<n; i++)
				dm[i,i] = 1;
			return dm;
		}

		public static DoubleMatrix ToMatrix(DoubleVector dv, int rows, int cols)
		{
			// The data is read column-major: for 2 rows and 3 columns, {1..6} becomes the columns
			// (1,2), (3,4) and (5,6).
			if( dv.Length != rows*cols )
				throw new System.Exception("Size does not match.");

			double[] d;
			// A block with a zero offset is shared with the matrix without copying, so writes to
			// one are visible in the other. A non-zero offset, a non-unit stride or a block of
			// another length forces a copy.
			if( dv.DataBlock.Offset!=0 || dv.Stride!=1 || dv.DataBlock.Data.Length!=rows*cols )
			{
				d = new double[rows*cols];
				NMath.Copy(dv, d, d.Length);
				return new DoubleMatrix(rows, cols, d, StorageType.ColumnMajor);
			}
			else
				return new DoubleMatrix(rows, cols, dv.DataBlock.Data, StorageType.ColumnMajor);
		}

		#endregion

		#region missing values

		/// <summary>
		/// If fo evaluates to true, substitute the value with d
		/// </summary>
		/// <param name="dv"></param>
		/// <param name="fo"></param>
		/// <param name="d"></param>
		public static void Replace(DoubleVector dv, If.DoublePredicator fo, double d)
		{
			for(int i=0; i<dv.Length; i++)
				if( fo.Predicate( dv[i] ))
					dv[i] = d;
		}

		/// <summary>
		/// Replace DoubleMatrix with DoubleVector
		/// </summary>
		/// <param name="dm"></param>
		/// <param name="dv"></param>
		/// <param name="ignoreMissing"></param>
		public static void Replace(DoubleMatrix dm, DoubleVector dv, bool ignoreMissing)
		{
			// Fills dm column-major from dv. With ignoreMissing, NaN cells are skipped without
			// consuming a value, and the length check is skipped. For a 2x2 matrix with dm[1,0]
			// NaN, dv {7,8,9} sets (0,0)=7, (0,1)=8 and (1,1)=9.
			if( !ignoreMissing && (dv.Length != dm.Rows*dm.Cols) )
				throw new Exception("Invalid super vector.");

			int j=0;
			for(int c=0; c<dm.Cols; c++)
				for(int r=0; r<dm.Rows; r++)
				{
					if( ignoreMissing && Double.IsNaN( dm[r, c] ) )
						continue;
					dm[r,c] = dv[j++];
				}
		}

		/// <summary>
		/// Copies dm2 into dm cell by cell; with ignoreMissing, cells of dm that hold NaN keep
		/// their NaN.
		/// </summary>
		public static void Replace(DoubleMatrix dm, DoubleMatrix dm2, bool ignoreMissing)
		{
			if( dm.Rows != dm2.Rows || dm.Cols != dm2.Cols )
				throw new Exception("matrix does not match.");
			for(int c=0; c<dm.Cols; c++)
				for(int r=0; r<dm.Rows; r++)
				{
					if( ignoreMissing && Double.IsNaN( dm[r, c] ) )
						continue;
					dm[r,c] = dm2[r,c];
				}
		}

		public static double NaNPearsonCorrelation(DoubleVector dv1, DoubleVector dv2)
		{
			if( dv1.Length != dv2.Length )
				throw new Exception("Invalid arguments.");

			Sample[] ss;
			Sample[] sss = new Sample[2];
			sss[0] = new Sample(dv1.ToArray()); sss[1] = new Sample(dv2.ToArray());
			// Both samples go to Sample.RemoveMissing together, and the two arrays it returns are
			// correlated as a pair.
			ss = Sample.RemoveMissing(sss);
			return Functions.Correlation((double[])ss[0], (double[])ss[1]);
		}

		#endregion

		#region statistics

		/// <summary>
		/// Returns a new vector with the same values in the order given by a random shuffle of
		/// their indices; dv itself is left as it was.
		/// </summary>
		public DoubleVector Shuffle(DoubleVector dv)
		{
			int[] indeces = Functions.Index(dv.Length);
			NStat.Shuffle(indeces);
			return SubVector(dv, new Subset(indeces));
		}

		#endregion
		
	}
}
