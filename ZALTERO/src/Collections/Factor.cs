/*
 * Represents a categorical variable as an array of integer codes into a separate array of level
 * values, with -1 marking a missing entry. Constructors build the levels from raw doubles, ints,
 * strings or objects as their distinct values, or take levels and codes directly. Nest and Combine
 * build one factor from several by packing each row's levels into an entry object. Subsetting,
 * ChangeLevels and RemoveMissing return new factors trimmed to the levels actually used, while
 * GetSubFactor and Order share the level array. The Encode family turns the codes into numeric
 * design-matrix columns, either dummy indicators or orthogonal polynomial contrasts.
 */
using System;
using System.Collections ;

using Cmn = ZALTERO.Collections;
using Nmc = CenterSpace.NMath.Core;
using Nmm = CenterSpace.NMath.Matrix;
using Nms = ZALTERO.Statistics.NMath ;
using Etr = ZALTERO.Statistics.Enumerators ;

namespace ZALTERO.Collections
{
	[Serializable]
	public sealed partial class Factor : INamedArray, ICloneable
	{
		/// <summary>
		/// Level code of each row: an index into levels, or -1 where the value is missing; the
		/// validating constructor rejects anything below -1 or at or beyond levels.Length.
		/// </summary>
		private int[] data ;
		/// <summary>
		/// Distinct level values, where code c stands for levels[c]; subsetting and ChangeLevels
		/// drop levels no row uses, so the size can differ from the source factor's.
		/// </summary>
		private object[] levels ;
		private string name ;

		/// <summary>
		/// For each row i, collects factors[j][i] from every factor into a NestedEntry; a missing
		/// value enters as the string "NA" through the indexer. All factors must have the same
		/// Length. The name nests outward, so factors A, B, C give "C(B(A))".
		/// </summary>
		public static Factor Nest(params Factor[] factors)
		{
			if(factors.Length == 0) throw new Exception("Need at lest 1 factor.") ;
			int n = factors[0].Length ;
			for(int i=1; i<factors.Length; i++) if(factors[i].Length != n) throw new Exception("Invalid input: size does not match.") ;
			NestedEntry[] objs = new NestedEntry[n] ;
			for(int i=0; i<n; i++) {
				object[] ls = new object[factors.Length] ;
				for(int j=0; j<factors.Length; j++) ls[j] = factors[j][i] ;
				objs[i] = new NestedEntry(ls) ;
			}
			string name = "" ;
			for(int i=0; i<factors.Length; i++) {
				name = factors[i].Name + name ;
				if(i != factors.Length - 1) name = "(" + name + ")" ;
			}
			// NestedEntry[] passes as object[] by array covariance, so the Factor(object[],
			// string) constructor sorts and deduplicates the entries with NestedEntry.CompareTo.
			return new Factor(objs, name) ;
		}

		// This function is so far only for ANOVA and ANCOVA.
		public static Factor Combine(params Factor[] factors)
		{
			// Row entries are built as in Nest. The level list is then replaced by one
			// CombinedEntry per index array the Combination enumerator yields over the factors'
			// level counts, entry j being level e[j] of factor j. ChangeLevels keeps only the
			// combinations present in the data, in that enumerated order, and marks the result
			// ordered. The name joins factor names with "*", e.g. "A*B".
			if(factors.Length == 0) throw new Exception("Need at least 1 factor.") ;
			int n = factors[0].Length ;
			for(int i=1; i<factors.Length; i++) if(factors[i].Length != n) throw new Exception("Invalid input: size does not match.") ;
			CombinedEntry[] objs = new CombinedEntry[n] ;
			for(int i=0; i<n; i++) {
				object[] ls = new object[factors.Length] ;
				for(int j=0; j<factors.Length; j++) ls[j] = factors[j][i] ;
				objs[i] = new CombinedEntry(ls) ;
			}
			ArrayList combined_list = new ArrayList() ;
			int[] levels = new int[factors.Length] ;
			for(int l=0; l<factors.Length; l++) levels[l] = factors[l].LevelNo ;
			Etr.Combination en = new Etr.Combination(levels) ;
			foreach(int[] e in en) {
				object[] ls = new object[factors.Length] ;
				for(int j=0; j<factors.Length; j++) ls[j] = factors[j].GetLevel(e[j]) ;
				CombinedEntry o = new CombinedEntry(ls) ;
				combined_list.Add(o) ;
			}
			int ln = 1 ;
			for(int l=0; l<factors.Length; l++) ln *= factors[l].LevelNo ;
			
			string name = "" ;
			for(int i=0; i<factors.Length; i++) {
				name += factors[i].Name ;
				if(i != factors.Length - 1) name += "*" ;
			}
			object[] new_levels = combined_list.ToArray() ;
			return new Factor(objs, name).ChangeLevels(new_levels) ;
		}

		/// <summary>
		/// When true, Encode and EncodeFull use polynomial contrasts instead of dummy coding; the
		/// numeric constructors, Order and ChangeLevels set it.
		/// </summary>
		bool isOrdered = false ;

		/// <summary>
		/// Leaves every field unset; GetSubFactor and Clone fill them in afterwards.
		/// </summary>
		private Factor(){}

		public Factor(object[] levels, int[] codes)
			:this(levels, codes, false, null){}

		public Factor(object[] levels, int[] codes, bool isOrdered, string name)
		{
			// Any code below -1 or at or beyond levels.Length throws, so -1 is the only accepted
			// missing marker. Both arrays are then kept by reference, not copied.
			if(Functions.If(codes, new If.IntLT(-1)).AnyTrue || Functions.If(codes, new If.IntGTOrEq(levels.Length)).AnyTrue) 
				throw new Exception("Invalid codes.") ;

			this.levels = levels ;
			this.data = codes ;
			this.isOrdered = isOrdered ;
			this.name = name ;
		}

		public Factor(object[] levels, int[] codes, string name)
			:this(levels, codes)
		{
			this.name = name ;
		}

		/// <summary>
		/// Levels are the distinct non-NaN values in the map's sorted key order, and each row gets
		/// the position of its value; NaN rows keep the initial -1. Example: [3, 1, NaN, 3] gives
		/// levels [1, 3] and codes [1, 0, -1, 1]. The factor is marked ordered, so Encode uses
		/// polynomial contrasts. Empty input throws.
		/// </summary>
		public Factor(double[] array)
		{
			if(array.Length == 0) throw new Exception("Not enough data") ;
			Map m = new Map(array, MapType.SortedMap) ;
			m.Remove(Double.NaN) ; // Remove //NA// levels.

			levels = new object[m.Count] ;
			m.Keys.CopyTo(levels, 0) ;

			// Every row starts as missing and only rows listed under some map entry get a level
			// code.
			data = Functions.New(array.Length, -1) ;
			int level_index = 0 ;
			foreach(MapEntry entry in m)
			{
				foreach(int index in entry.Indices)
				{
					data[index] = level_index;
				}
				level_index ++ ;
			}

			isOrdered = true ;
		}

		/// <summary>
		/// Same steps as the double constructor, but no value is removed as missing before the
		/// levels are taken.
		/// </summary>
		public Factor(int[] array)
		{
			if(array.Length == 0) throw new Exception("Not enough data") ;
			Map m = new Map(array, MapType.SortedMap) ;
			
			levels = new object[m.Count] ;
			m.Keys.CopyTo(levels, 0) ;

			data = Functions.New(array.Length, -1) ;
			int level_index = 0 ;
			foreach(MapEntry entry in m)
			{
				foreach(int index in entry.Indices)
				{
					data[index] = level_index;
				}
				level_index ++ ;
			}

			isOrdered = true ;
		}

		public Factor(double[] array, string name)
			:this(array)
		{
			this.name = name ;
		}

		public Factor(int[] array, string name)
			:this(array)
		{
			this.name = name ;
		}

		/// <summary>
		/// Levels come from Functions.Unique, and Array.BinarySearch finds correct codes only if
		/// that array is sorted. Null entries get -1. The factor stays unordered, so Encode uses
		/// dummy coding.
		/// </summary>
		public Factor(string[] array)
		{
			levels = Functions.Unique(array) ;
			data = new int[array.Length] ;
			for(int i=0 ; i<array.Length ; i++)
			{
				if(array[i] == null) data[i] = -1 ;
				else data[i] = Array.BinarySearch(levels, array[i]) ;
			}
		}

		public Factor(string[] array, string name)
			:this(array)
		{
			this.name = name ;
		}

		public Factor(object[] array, string name)
		{
			// Levels are the keys of a sorted Set, so elements must be mutually comparable for
			// both the set and Array.BinarySearch; null entries become -1.
			ICollection keys = new Set(array, SetType.SortedSet).Keys ;
			levels = new object[keys.Count] ;
			keys.CopyTo(levels, 0) ;
			data = new int[array.Length] ;
			for(int i=0 ; i<array.Length ; i++)
			{
				if(array[i] == null) data[i] = -1 ;
				else data[i] = Array.BinarySearch(levels, array[i]) ;
			}
			this.name = name ;
		}
		
		#region INamedArray members

		public string Name
		{
			get { return name ; }
			set { name = value ; }
		}

		#endregion

		#region Ordering appearance of levels

		/// <summary>
		/// The new factor shares this factor's levels and codes arrays, so writes through Data on
		/// either show in both.
		/// </summary>
		public Factor Order()
		{
			Factor ret = new Factor(levels, data, true, name) ;
			return ret ;
		}

		/// <summary>
		/// Compute the adjust list (column numbers) for ITableData.
		/// </summary>
		/// <remarks>
		/// The list can be computed from the nesting structures.
		/// </remarks>
		/// <param name="td"></param>
		/// <param name="factorial"></param>
		/// <returns></returns>
		public int[] GetAdjustList(ITableData td, bool factorial)
		{
			// Lists column i of td when, inside at least one level group of this factor, column
			// i's factor takes more than one level after relevelling (missing rows drop out).
			// Example: with this factor's codes [0, 0, 1, 1], a column [a, a, b, b] never varies
			// within a group and is left out, while [a, b, a, b] is listed.
			if(!factorial)
			{
				IntList lst = new IntList() ;
				Subset[] subsets = GetGrouping() ;
				for(int i=0; i<td.Cols; i++)
				{
					Factor ofactor = td.GetFactor(i) ;
					bool multiple = false ;
					for(int j=0; j<subsets.Length; j++)
					{
						Factor factor2 = ofactor[subsets[j]] ;
						if(factor2.levels.Length > 1)
						{
							multiple = true ;
							break ;
						}
					}
					if(multiple) lst.Add(i) ;
				}
				return lst.ToArray() ;
			}
			else
			{
				// Appends this factor as the last column of td2, takes the non-factorial list,
				// then keeps column c only if c's own non-factorial list over td contains
				// td2.Cols-1, the appended column's index; the column is removed again before
				// returning.
				TableData td2 = td.ToTableData() ;
				td2.AddColumn(this) ;
				int[] adj2 = this.GetAdjustList(td, false) ;
				IntList lst = new IntList() ;
				for(int i=0; i<adj2.Length; i++)
				{
					int[] x = td.GetFactor(adj2[i]).GetAdjustList(td, false) ;
					if(Functions.Contains(x, td2.Cols-1)) lst.Add(adj2[i]) ;
				}
				td2.RemoveColumn(td2.Cols - 1) ;
				return lst.ToArray() ;
			}
		}

		/// <summary>
		/// Relevel a Factor with a different levels
		/// </summary>
		/// <param name="newLevels"></param>
		/// <returns></returns>
		/// <remarks>
		/// The void levels are omitted, and the orders of the levels are sorted.
		/// </remarks>
		public Factor ChangeLevels(object[] newLevels)
		{
			// Every current level must be found in newLevels, else "Invalid levels" is thrown. The
			// positions found go into a sorted set, so levels_needed lists only the used levels,
			// in newLevels order. Example: levels [b, a] with newLevels [a, b, c] give positions
			// {1, 0}, levels_needed [a, b], and codes 0 and 1 swap. Missing codes stay -1, and the
			// result is ordered.
			int[] mapping = new int[levels.Length] ;
			Set labels = new Set(SetType.SortedSet) ;
			int[] indices = Functions.IndicesOf(newLevels, levels) ;
			for(int j=0; j<mapping.Length; j++)
			{
				if(indices[j] < 0) throw new Exception("Invalid levels") ;
				labels.Add(indices[j]) ;
			}
						
			int[] order = Functions.CopyToIntArray(labels.Keys) ;

			object[] levels_needed = (object[])Functions.SubArray(newLevels, new Subset(order), typeof(object)) ;

			// create a new mapping for the new levels.
			for(int j=0; j<mapping.Length; j++)
			{
				mapping[j] = Functions.IndexOf(levels_needed, levels[j]) ;
			}

			int[] new_codes = new int[data.Length] ;
			for(int i=0; i<new_codes.Length; i++)
			{
				if(data[i] < 0) new_codes[i] = -1 ;
				else new_codes[i] = mapping[data[i]] ;
			}
			Factor ret = new Factor(levels_needed, new_codes, true, name) ;
			return ret ;
		}

		public Factor RemoveMissing()
		{
			// Keeps rows with a code of 0 or more; the subset indexer also drops levels left
			// unused.
			IntList lst = new IntList() ;
			for(int i=0; i<data.Length; i++)
			{
				if(data[i] >= 0) lst.Add(i) ;
			}
			return this[new Subset(lst.ToArray())] ;
		}
		#endregion

		public bool IsOrdered
		{
			get { return isOrdered ; }
			set { isOrdered = value ; }
		}

		/// <summary>
		/// True when GetCounts reports zero rows for some level, as can happen after GetSubFactor,
		/// which keeps all levels.
		/// </summary>
		public bool HasNaNLevel
		{
            get
            {
                foreach (int n in GetCounts())
                    if (n == 0) return true;
                return false;
            }
		}

		public bool HasMissing
		{
			get
			{
				for(int i=0; i<data.Length; i++) if(data[i] < 0) return true ;
				return false ;
			}
		}

		public int MissingNo
		{
			get
			{
				int count = 0 ;
				for(int i=0; i<data.Length; i++) if(data[i] < 0) count++ ;
				return count ;
			}
		}
		#region "Level-related"
		/// <summary>
		/// Returns the internal array, not a copy.
		/// </summary>
		public object[] Levels 
		{
			get { return levels ; }
		}

		public string[] GetStringLevels()
		{
			return Functions.ToStringArray(levels) ;
		}

		public int GetCode(object level)
		{
			// Yields -1 when the level is not found.
			return Functions.IndexOf(levels, level) ;
		}

		public object GetLevel(int code)
		{
			// Codes outside 0 to LevelNo-1, including -1, yield null; GetStringLevel yields "NA"
			// for the same codes.
			if(code < 0 || code >= levels.Length) return null ;
			else return levels[code] ;
		}

		public string GetStringLevel(int code)
		{
			if(code < 0 || code >= levels.Length) return "NA" ;
			else return levels[code].ToString() ;
		}

		/// <summary>
		/// Get subset of given level.
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public Subset GetSubset(int code)
		{
			// Positions of rows whose code equals code, labelled with GetStringLevel; -1 collects
			// the missing rows under "NA", and a code no row has gives an empty subset.
			IntList lst = new IntList() ;
			for(int i=0; i<data.Length; i++)
			{
				if(data[i] == code) lst.Add(i) ;
			}
			return new Subset(lst.ToArray(), GetStringLevel(code)) ;
		}

		/// <summary>
		/// Return subset for a given level (including null for missing values).
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		public Subset GetSubset(object level)
		{
			// A level not in Levels also gets -1 from GetCode and so returns the missing rows.
			if(level == null) return GetSubset(-1) ;
			else return GetSubset(GetCode(level)) ;
		}

		public int LevelNo
		{
			get { return levels.Length ; }
		}
		#endregion

		public int Length
		{
			get { return data.Length ;}
		}

		#region properties: Indexer and Subsetting
		/// <summary>
		/// Get the level value for given data item (index-th).
		/// </summary>
		public object this[int index]
		{
			get{
				int c = data[index] ;
				// Missing rows give the string "NA", not null; the string[] and object[]
				// conversions inherit this.
				if(c < 0) return "NA" ;
				else return levels[c] ;
			}
		}

		/// <summary>
		/// Unlike the Subset indexer, keeps the whole level array (shared), so codes keep their
		/// values and unused levels remain.
		/// </summary>
		public Factor GetSubFactor(Subset subset)
		{
			Factor ret = new Factor() ;
			ret.name = this.name ;
			ret.levels = this.levels ;
			ret.data = Functions.SubArray(data, subset) ;
			ret.isOrdered = this.isOrdered ;
			return ret ;
		}

		/// <summary>
		/// Subset of a factor: Levels are reset.
		/// </summary>
		/// <param name="subset"></param>
		/// <returns></returns>
		public Factor this[Subset subset]
		{
			get
			{
				#region relevel
				// Gathers each distinct non-missing code used by the subset rows; codes_needed
				// sets the new level order and mapping sends each old code to its position there.
				// Example: levels [a, b, c], codes [0, 2, 2, -1], subset {1, 3}: only code 2 is
				// used, so levels become [c] and codes [0, -1].
				IndexSet lst = new IndexSet(levels.Length) ;
				for(int i=0; i<subset.Length; i++)
				{
					int j = subset[i] ;
					if(data[j] < 0) continue ;
					lst.Add(data[j]) ;
				}
				int[] codes_needed = lst.ToArray() ;
				SortedList mapping = Dictionary.Index(codes_needed) ;

				object[] levels_needed = (object[])Functions.SubArray(levels, new Subset(codes_needed), typeof(object)) ; 

				int[] new_data = new int[subset.Length] ;
				for(int i=0; i<new_data.Length; i++)
				{
					int j = subset[i] ;
					if(data[j] < 0) new_data[i] = -1 ;
					else new_data[i] =  (int)mapping[data[j]] ;
				}				
				
				return new Factor(levels_needed, new_data, this.isOrdered, this.name) ;
				#endregion
			}
		}

		public INamedArray Get(Subset subset)
		{
			return this[subset] ;
		}
		#endregion
		public int GetCode(int index)
		{
			return data[index] ;
		}

		/// <summary>
		/// Returns the internal code array; writes through it skip the constructor's range check.
		/// </summary>
		public int[] Data
		{
			get { return data ; }
		}

		public int GetCount(int levelIndex)
		{
			int no = 0 ;
			for(int i=0; i<data.Length; i++) if(data[i] == levelIndex) no ++ ;
			return no ;
		}

		public int GetCount(object level)
		{
			// The code < 0 check keeps an unknown level from counting the missing rows, which
			// GetCount(-1) would do.
			int code = GetCode(level) ;
			if(code < 0) return 0 ;
			else return GetCount(code) ;
		}

		/// <summary>
		/// Get grouping structure.
		/// </summary>
		/// <returns></returns>
		public Subset[] GetGrouping()
		{
			// One subset per level in code order, empty for unused levels; missing rows belong to
			// none. Example: codes [1, -1, 0, 1] give {2} and {0, 3}.
			IntList[] tmp_lists = new IntList[LevelNo] ;
			for(int i=0; i<tmp_lists.Length; i++) tmp_lists[i] = new IntList() ;
			for(int i=0; i<Length; i++)
			{
				int code = data[i] ;
				if(code < 0) continue ;
				tmp_lists[code].Add(i) ;
			}
			Subset[] ret = new Subset[LevelNo] ;
			for(int i=0; i<tmp_lists.Length; i++) ret[i] = new Subset(tmp_lists[i].ToArray()) ;
			return ret ;
		}

		/// <summary>
		/// Convert to ClusterData
		/// </summary>
		/// <param name="names"></param>
		/// <returns></returns>
		public ClusterData GetClusterData(Cmn.Rope names)
		{
			// Names are cast to string[], and cluster i holds the names of the rows with code i,
			// labelled with levels[i].
			if(names.Length != Length) throw new Exception("Invalid names: size does not match.") ;
			Subset[] sss = GetGrouping() ;
			Cmn.Rope[] clusters = new Cmn.Rope[sss.Length] ;
			for(int i=0; i<clusters.Length; i++) 
				clusters[i] = new Cmn.Rope(Functions.ToStringArray(Functions.SubArray((string[])names, sss[i], typeof(object))), levels[i].ToString()) ;
			ClusterData ret = new ClusterData(clusters) ;
			ret.Name = name ;
			return ret ;
		}

		#region Convertions to other data types

		public static implicit operator String[] (Factor factor)
		{
			string[] ret = new string[factor.data.Length] ;
			// Missing rows become "NA" through the indexer.
			for(int i=0; i<ret.Length; i++) ret[i] = factor[i].ToString() ;
			return ret ;
		}

		public static implicit operator object[] (Factor factor)
		{
			object[] ret = new object[factor.data.Length] ;
			for(int i=0; i<ret.Length; i++) ret[i] = factor[i] ;
			return ret ;
		}

		#endregion

		public override string ToString()
		{
			return Functions.ToString(ToStringArray()) ;
		}

		#region NamedArray members
		public string[] ToStringArray()
		{
			return (string[])this ;
		}
		public Array ToArray()
		{
			// Copies the integer codes, not the level values; Get(int) below likewise returns a
			// code.
			return (Array)Functions.Copy(data) ;
		}
		public ITDColumn ToColumn()
		{
			// The column holds level values, with "NA" for missing rows.
			return new TDGenericColumn(name, (object[])this) ;
		}
		public object Get(int index)
		{
			return data[index] ;
		}
		#endregion


		#region Contrast

		/// <summary>
		/// Encode polynomial contrast. The Q part of QR decomp is returned.
		/// </summary>
		/// <remarks>
		/// If the factor is ordered, polynomial contrast is used, excluding constant 1.
		/// Maximum levels are 95 (LAPACK routine fails above this)
		/// If the factor is not ordered, then dummy coding is used.
		/// The first level is ignored in the coding (otherwise the Design matrix is singular).
		/// Machine precision must be changed for large # of levels.
		/// </remarks>
		/// <returns></returns>
		public VectorData[] EncodePolyContrast()
		{
			return this.EncodePolyContrast(false) ;
		}

		public VectorData[] GetPolyContrast(bool full)
		{
			// Builds the n-by-n matrix m[i,j] = x_i^j, where x is 1 to n centred on its mean; for
			// n = 3, x = [-1, 0, 1] and the columns are [1, 1, 1], [-1, 0, 1], [1, 0, 1].
			// Unpivoted QR orthogonalises the columns in this order, so Q's column j is the
			// degree-j polynomial orthogonal to all lower ones; the result is then multiplied by
			// R's diagonal and rescaled with the column norms. Only 2 to 95 levels are accepted.
			int n = LevelNo ;
			if(n <= 1) throw new Exception("Polynomial contrasts not defined.") ;
			if(n > 95) throw new Exception("Polynomial contrasts can not be calculated.") ;
			Nmc.DoubleVector v1 = new Nmc.DoubleVector(Functions.FromTo(1.0, (double)n, 1.0)) ;
			v1 -= Nmc.NMathFunctions.Mean(v1) ;
			Nmc.DoubleVector v2 = new Nmc.DoubleVector(Functions.FromTo(0.0, (double)(n-1), 1.0)) ;
			Nmc.DoubleMatrix m = new Nmc.DoubleMatrix(v1.Length, v2.Length) ;
			for(int i=0; i<m.Rows; i++)
			{
				for(int j=0; j<m.Cols; j++) m[i,j] = Math.Pow(v1[i], v2[j]) ;
			}
			Nmm.DoubleQRDecompServer server = new Nmm.DoubleQRDecompServer() ;
			server.Pivoting = false ;
			Nmm.DoubleQRDecomp qrd = server.GetDecomp(m) ;
			Nmc.DoubleMatrix diag = Nms.Diag(qrd.RDiagonal()) ;
			Nmc.DoubleMatrix m2 = qrd.QM(diag) ;
			Nms.ScaleColumns(m2, Nms.ColumnNorms(m2)) ;
			// Column 0 is the constant polynomial and is dropped unless full is set.
			int offset = full?0:1 ;
			VectorData[] ret = new VectorData[m2.Cols - offset] ;
			for(int i=offset; i<m2.Cols; i++)
			{
				ret[i-offset] = new VectorData(m2.Col(i)) ;
				// Column 1 is named .L, 2 .Q, 3 .C and higher ones ^i; with full, column 0 falls
				// to default and becomes name^0. Five levels without full give .L, .Q, .C, ^4.
				switch(i-1){
					case 0:
						ret[i-offset].Name = name + ".L" ;
						break ;
					case 1:
						ret[i-offset].Name = name + ".Q" ;
						break ;
					case 2:
						ret[i-offset].Name = name + ".C" ;
						break ;
					default:
						ret[i-offset].Name = name + "^" + i ;
						break ;
				}
			}
			return ret ;
		}

		public VectorData[] EncodePolyContrast(bool full)
		{
			// Each row takes the contrast value at its level code, or NaN when missing, giving one
			// full-length column per contrast.
			VectorData[] cs = GetPolyContrast(full) ;
			VectorData[] ret = new VectorData[cs.Length] ;
			for(int i=0; i<ret.Length; i++)
			{
				double[] da = new double[Length] ;
				for(int j=0; j<da.Length; j++)
				{
					int code = GetCode(j) ;
					if(code < 0) da[j] = Double.NaN ;
					else
					{
						da[j] = cs[i][code] ;
					}
				}
				ret[i] = new VectorData(new Nmc.DoubleVector(da), cs[i].Name) ;
			}
			return ret ;
		}

		public VectorData[] Encode()
		{
			// Ordered factors get polynomial contrasts without the constant; others get dummy
			// columns with level 0 as reference.
			if(isOrdered) return EncodePolyContrast() ;
			else return Encode(0) ;
		}

		public VectorData[] Encode(bool full, TriState polyState)
		{
			// full asks for a column for every level: the constant polynomial is kept, or no
			// reference is dropped. Always forces polynomial and Never forces dummy coding; Auto
			// and other values defer to isOrdered through EncodeFull or Encode().
			if(full)
			{
				switch(polyState)
				{
					case TriState.Always:
						return this.EncodePolyContrast(true) ;
					case TriState.Never:
						return Encode(-1) ;
					case TriState.Auto:
					default:
						return EncodeFull() ;
				}
			}
			else
			{
				switch(polyState)
				{
					case TriState.Always:
						return this.EncodePolyContrast(full) ;
					case TriState.Never:
						return Encode(0) ;
					case TriState.Auto:
					default:
						return Encode() ;
				}
			}
		}

		/// <summary>
		/// Used for Nested structure (RM-ANOVA)
		/// </summary>
		/// <returns></returns>
		public VectorData[] EncodeFull()
		{
			if(isOrdered) return EncodePolyContrast(true) ;
			else return Encode(-1) ;
		}

		/// <summary>
		/// Encode Factors.
		/// </summary>
		/// <param name="reference"></param>
		/// <returns></returns>
		/// <remarks>
		/// The nominal dummy encoding scheme is used.
		/// </remarks>
		public VectorData[] Encode(object reference)
		{
			// A reference absent from Levels throws; otherwise dummy coding leaves that level out.
			int idx = GetCode(reference) ;
			if(idx < 0) throw new Exception("Reference level:" + reference  + " is not valid.") ;
			return Encode(idx) ;
		}

		/// <summary>
		/// Nominal Encoding.
		/// </summary>
		/// <param name="referenceIndex"></param>
		/// <returns></returns>
		public VectorData[] Encode(int referenceIndex)
		{
			// A negative reference gives a column for every level, otherwise LevelNo-1 columns
			// skipping it. Each column is 1 where the code equals its level, 0 elsewhere and NaN
			// on missing rows, and is named after the level. Example: levels [a, b, c], codes [0,
			// 2, -1], reference 0 give "b" = [0, 0, NaN] and "c" = [0, 1, NaN].
			int lv = LevelNo ;
			VectorData[] ret ;
			if(referenceIndex < 0) ret = new VectorData[lv] ;
			else ret = new VectorData[lv-1] ;
			int index = 0 ;
			for(int l=0; l<lv; l++)
			{
				if(l == referenceIndex) continue ;
				double[] da = new double[this.Length] ;
				for(int i=0; i<this.Length; i++)
				{
					int code = GetCode(i) ;
					if(code < 0) da[i] = Double.NaN ;
					else if(code == l) da[i] = 1 ;
				}
				ret[index++] = new VectorData(new Nmc.DoubleVector(da), GetStringLevel(l)) ;
			}
			return ret ;
		}

		/// <summary>
		/// Encode factors for nested factors
		/// </summary>
		/// <param name="outer"></param>
		/// <returns></returns>
		/// <remarks>
		/// Return dummy encoding of nested factors
		/// </remarks>
		public VectorData[] Encode(Factor outer)
		{
			// Within each outer level's rows this factor is relevelled, and levels 1 onward of
			// that group each get a column, level 0 being the group's reference. Columns span all
			// rows, are 1 only inside their group at their level, NaN on the group's missing rows,
			// and are named "outer*inner". Example: outer level g with inner levels [x, y] gives
			// one column "g*y".
			if(outer.Length != this.Length) throw new Exception("invalid outer factor.") ;
			int n = 0 ;
			Subset[] subsets = outer.GetGrouping() ;
			Factor[] factors = new Factor[subsets.Length] ;
			for(int i=0; i<subsets.Length; i++) 
			{
				factors[i] = this[subsets[i]] ;
				// A group whose rows are all missing has zero levels and adds no columns.
				if(factors[i].LevelNo > 0) n += factors[i].LevelNo - 1 ;
			}
			VectorData[] ret = new VectorData[n] ;
			int index = 0;
			for(int i=0; i<subsets.Length; i++)
			{
				Subset s = subsets[i] ;
				Factor factor = factors[i] ;
				for(int l=1; l<factor.LevelNo; l++)
				{
					double[] da = new double[this.Length] ;
					for(int j=0; j<factor.Length; j++)
					{
						int code = factor.GetCode(j) ;
						if(code < 0) da[s[j]] = Double.NaN ;
						else if(code == l) da[s[j]] = 1 ;
					}
					ret[index++] = new VectorData(new Nmc.DoubleVector(da), outer.GetLevel(i) + "*" + factor.GetLevel(l)) ;
				}
			}

			return ret ;
		}

		#endregion

		#region ICloneable members

		public object Clone()
		{
			// Copies the level and code arrays, so the clone can be changed independently; the
			// level objects themselves are shared.
			Factor ret = new Factor() ;
			ret.name = name ;
			ret.isOrdered = isOrdered ;
			ret.levels = new object[Levels.Length] ;
			Array.Copy(Levels, ret.levels, Levels.Length) ;
			ret.data = Functions.Copy(this.data) ;
			return ret ;
		}

		#endregion

		/// <summary>
		/// Row value built by Combine, holding one level per factor. Entries compare by length,
		/// then element by element up to the first difference, so each element must implement
		/// IComparable; ToString joins elements with ".".
		/// </summary>
		public class CombinedEntry : IComparable, IObjects
		{
			object[] objs ;
			public CombinedEntry(object[] objs){ this.objs = objs ;}

			#region IObjects members

			public object[] Objects
			{
				get { return objs ; }
			}

			public int Length
			{
				get { return objs.Length ;}
			}

			public object this[int index]
			{
				get { return objs[index];}
			}
			#endregion

			public override string ToString()
			{
				return Functions.ToString(objs, ".") ;
			}

			#region IComparable members

			public int CompareTo(object obj)
			{
				CombinedEntry e2 = (CombinedEntry)obj ;
				if(objs.Length != e2.objs.Length) return objs.Length.CompareTo(e2.objs.Length) ;
				for(int i=0; i<objs.Length; i++)
				{
					IComparable o1 = objs[i] as IComparable ;
					IComparable o2 = e2.objs[i] as IComparable ;
					int o = o1.CompareTo(o2) ;
					if(o != 0) return o ;
				}
				return 0 ;
			}
			public override bool Equals(object obj)
			{
				CombinedEntry e2 = (CombinedEntry)obj ;
				if(objs.Length != e2.objs.Length) return false ;
				for(int i=0; i<objs.Length; i++)
				{
					IComparable o1 = objs[i] as IComparable ;
					IComparable o2 = e2.objs[i] as IComparable ;
					int o = o1.CompareTo(o2) ;
					if(o != 0) return false ;
				}
				return true ;
			}
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
			#endregion
		}

		/// <summary>
		/// Row value built by Nest; compares, tests equality and prints the same way as
		/// CombinedEntry.
		/// </summary>
		public class NestedEntry : IComparable, IObjects
		{
			object[] objs ;
			public NestedEntry(object[] objs){ this.objs = objs ;}

			#region IObjects members

			public object[] Objects
			{
				get { return objs ; }
			}

			public int Length
			{
				get { return objs.Length ;}
			}

			public object this[int index]
			{
				get { return objs[index];}
			}
			#endregion

			public override string ToString()
			{
				return Functions.ToString(objs, ".") ;
			}

			#region IComparable members

			public int CompareTo(object obj)
			{
				NestedEntry e2 = (NestedEntry)obj ;
				if(objs.Length != e2.objs.Length) return objs.Length.CompareTo(e2.objs.Length) ;
				for(int i=0; i<objs.Length; i++)
				{
					IComparable o1 = objs[i] as IComparable ;
					IComparable o2 = e2.objs[i] as IComparable ;
					int o = o1.CompareTo(o2) ;
					if(o != 0) return o ;
				}
				return 0 ;
			}
			public override bool Equals(object obj)
			{
				NestedEntry e2 = (NestedEntry)obj ;
				if(objs.Length != e2.objs.Length) return false ;
				for(int i=0; i<objs.Length; i++)
				{
					IComparable o1 = objs[i] as IComparable ;
					IComparable o2 = e2.objs[i] as IComparable ;
					int o = o1.CompareTo(o2) ;
					if(o != 0) return false ;
				}
				return true ;
			}
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
			#endregion
		}
	}
}
