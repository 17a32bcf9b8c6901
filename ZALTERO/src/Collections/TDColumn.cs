using System;
using System.Collections ;
using System.Drawing ;


namespace ZALTERO.Collections
{
	[Serializable]
	public abstract class TDColumn : ITDColumn
	{
		#region Data structure and Constructors

		/// <summary>
		/// internal data.
		/// </summary>
		protected ArrayList list ;
		protected string name ;
		protected string label ;
		/// <summary>
		/// A list of column-personal properties, such as column width, color, etc...
		/// </summary>
		protected Dictionary properties ;
		/// <summary>
		/// The tipe of elements in the column
		/// </summary>
		public abstract System.Type Type {get ;}

		protected TDColumn()
		{
			list = new ArrayList() ;
			properties = new Dictionary() ;
		}

		public TDColumn(string name)
			:this()
		{
			this.name = name ;
			// The label defaults to the name.
			label = name ;
		}

		/// <summary>
		/// Generate a column (just) from a subset.
		/// </summary>
		/// <param name="subset"></param>
		/// <returns></returns>
		public abstract ITDColumn SubColumn(Subset subset) ;

		public abstract object Clone() ;

		#endregion

		#region Properties
		public string Name
		{
			get { return name ; }
		}

		/// <summary>
		/// Label allow us to use "long" names.
		/// </summary>
		/// <remarks>
		/// When a data is large, and the name of a column must be long (like "Time since deposition (Ma)").
		/// In such a case, rather than use an ugly name, add a label to the column with 
		/// a longer but nicer name.
		/// </remarks>
		public string Label
		{
			get { return label ; }
			set { label = value ; }
		}

		/// <summary>
		/// Other properties of this column
		/// </summary>
		public Dictionary Properties
		{
			get{ return properties ;}
		}

		/// <summary>
		/// Get wether the column consists of numerical values only.
		/// </summary>
		public virtual bool IsNumeric
		{
			get{ return false ;}
		}

		/// <summary>
		/// Get wether the column consists of Indices.
		/// </summary>
		public virtual bool IsIndex
		{
			get{ return false ;}
		}

		/// <summary>
		/// Get wether the column consists of Links.
		/// </summary>
		public virtual bool IsLink
		{
			get{ return false ;}
		}

		/// <summary>
		/// Get wether the column consists of strings.
		/// </summary>
		public virtual bool IsString
		{
			get{ return false ;}
		}

		/// <summary>
		/// Get wether the column consists of date and time values.
		/// </summary>
		public virtual bool IsDateTime
		{
			get{ return false ;}
		}

		public virtual bool IsLogical
		{
			get{ return false ;}
		}

		/// <summary>
		/// True if this column is binary variable.
		/// </summary>
		public bool IsBinary
		{
			// Builds a whole Factor on each call.
			get{ return ToFactor().LevelNo == 2 ;}
		}

		#endregion

		#region ToArray
		/// <summary>
		/// Indexer.
		/// </summary>
		/// <remarks>
		/// Not much significance other than other containers have such indexer as well.
		/// </remarks>
		public object this[int index]
		{
			get 
			{
				return list[index] ;
			}
			set 
			{
				// Values set here, or through Add and Insert, pass through Convert. AddRange,
				// InsertRange and SetClone store items as given.
				list[index] = Convert(value) ;
			}
		}

		public int Count
		{
			get {return list.Count ;}
		}
		#endregion

		#region IList members
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator() ;
		}

		public object SyncRoot
		{
			get { return list.SyncRoot ;}
		}
		public bool IsSynchronized
		{
			get { return list.IsSynchronized ;}
		}
		public void CopyTo(Array array, int index)
		{
			list.CopyTo(array, index) ;
		}
		public void Add(object obj)
		{
			list.Add(Convert(obj)) ;
		}
		public void AddRange(ICollection c)
		{
			list.AddRange(c) ;
		}
		public object RemoveAt(int index)
		{
			object obj = list[index] ;
			list.RemoveAt(index) ;
			return obj ;
		}
		public void RemoveRange(int index, int count)
		{
			list.RemoveRange(index, count) ;
		}
		public void Insert(int index, object obj)
		{
			list.Insert(index, Convert(obj)) ;
		}
		public void InsertRange(int index, ICollection c)
		{
			list.InsertRange(index, c) ;
		}
		public void Permute(int[] permutation)
		{
			// Item i moves to position permutation[i], so {2, 0, 1} turns a, b, c into b, c, a.
			// permutation must hold each index below Count exactly once.
			ArrayList cloned_list = (list.Clone() as ArrayList) ;
			for(int i=0; i<cloned_list.Count; i++)
				list[permutation[i]] = cloned_list[i] ;
		}
		#endregion

		#region array conversion
		public Array ToArray()
		{
			// Every item must be assignable to Type, or ArrayList.ToArray throws
			// InvalidCastException.
			return list.ToArray(Type) ;
		}

		public virtual string[] ToStringArray()
		{
			string[] ret = new string[Count] ;
			// A null item throws here.
			for(int i=0; i<ret.Length; i++) ret[i] = this[i].ToString() ;
			return ret ;
		}

		/// <summary>
		/// Convert a column to a named array.
		/// </summary>
		/// <returns></returns>
		public virtual INamedArray ToNamedArray()
		{
			throw new Exception("Method not supported.") ;
		}

		public virtual Factor ToFactor()
		{
			// Levels come from the string forms, so sorted as strings "10" precedes "9" unless a
			// "Levels" property reorders them.
			string[] arr = Functions.ToStringArray(this.ToArray()) ;
			Factor ret = new Factor(arr, name) ;
			object levels = properties["Levels"] ;
			// A stored "Levels" array relevels the factor and marks it ordered. Every value
			// present must be among those levels, or ChangeLevels throws.
			if(levels != null && levels is object[]) ret = ret.ChangeLevels((object[])levels) ;
			return ret ;
		}



		public virtual Logical ToLogical()
		{
			int[] icol = Functions.ConvertToIntArray(this) ;
			bool[] bcol = new bool[icol.Length] ;
			for(int i=0; i<bcol.Length; i++)
			{
				// Any nonzero value is true.
				bcol[i] = icol[i] == 0 ? false : true ;
			}
			return new Logical(bcol, name) ;
		}
		/// <summary>
		/// Convert a specific element to an appropriate data format while parsing a file.
		/// </summary>
		/// <remarks>
		/// Unless there is no specific type conversions, a column should not cause errors by parsing elements.
		/// </remarks>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual object Convert(object obj)
		{
			return obj ;
		}
		#endregion

		#region "Methods and Properties appears to be useful in future versions."

		/// <summary>
		/// Count # of elements that satisfy a given condition.
		/// </summary>
		/// <param name="fo"></param>
		/// <returns></returns>
		public int CountIf(If.ObjectPredicator fo)
		{
			return Functions.CountIf(list, fo) ;
		}

		/// <summary>
		/// Replace an element that satisfies a condtion with a new value.
		/// </summary>
		/// <param name="fo"></param>
		/// <returns></returns>
		public int ReplaceIf(If.ObjectPredicator fo, object newObj)
		{
			return Functions.ReplaceIf(list, fo, newObj) ;
		}

		public override string ToString()
		{
			return Functions.ToString(this, Constants.Comma) ;
		}

		#region CreateSubColumn
		/// <summary>
		/// Create a copy with the same number of items by copying the parameters of column.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		/// <param name="subset"></param>
		protected void SetClone(TDColumn source, TDColumn target, Subset subset)
		{
			target.name = source.name ;
			target.label = source.label ;
			// The properties are cloned, but the item objects are shared with source.
			target.properties = source.properties.Clone() as Dictionary ;
			target.list = Functions.SubList(source.list, subset) ;
		}

		protected void SetClone(TDColumn source, TDColumn target)
		{
			target.name = source.name ;
			target.label = source.label ;
			target.properties = source.properties.Clone() as Dictionary ;
			// target is cleared first so it holds exactly source's items.
			target.list.Clear() ;
			target.list.AddRange(source.list) ;
		}

		#endregion

		public Logical If(If.ObjectPredicator fo)
		{
			bool[] ret = new bool[this.Count] ;
			for(int i=0; i<Count; i++) ret[i] = fo.Predicate(this[i]) ;
			return new Logical(ret) ;
		}

		#region ChangeType
		/// <summary>
		/// Change the type of this column.
		/// </summary>
		/// <param name="cType"></param>
		/// <returns></returns>
		public ITDColumn ChangeType(TableColumnType cType)
		{
			switch(cType)
			{
				case TableColumnType.String:
					// Returns this same instance when the type already matches.
					if(this is TDStringColumn) return this ;
					else
					{
						string[] arr = this.ToStringArray() ;
						TDStringColumn tdsc = new TDStringColumn(name, arr) ;
						// The new column shares this column's properties dictionary rather than a
						// copy, so later edits to one show in the other.
						tdsc.properties = properties ;
						return tdsc ;
					}
				case TableColumnType.Logical:
					if(this is TDLogicalColumn) return this ;
					else
					{
						bool[] arr = Functions.SafeToBoolArray(this) ;
						TDLogicalColumn tdlc = new TDLogicalColumn(name, arr) ;
						tdlc.properties = properties ;
						return tdlc ;
					}
				case TableColumnType.Numeric:
					if(this is TDNumericColumn) return this ;
					else
					{
						double[] arr = Functions.SafeToDoubleArray(this) ;
						TDNumericColumn tdnc = new TDNumericColumn(name, arr) ;
						tdnc.properties = properties ;
						tdnc.FloatPrecision = Functions.FloatPrecision ;
						return tdnc ;
					}
				case TableColumnType.DateTime:
					if(this is TDDateTimeColumn) return this ;
					else
					{
						DateTime[] arr = new DateTime[Count] ;
						for(int i=0; i<arr.Length; i++)
						{
							// Entries that do not parse become the current time at conversion.
							try {arr[i] = DateTime.Parse(this[i].ToString());}
                            catch (Exception) { arr[i] = DateTime.Now; }
                        }
						TDDateTimeColumn tdc = new TDDateTimeColumn(name, arr) ;
						tdc.properties = properties ;
						return tdc ;
					}
				default:
					throw new Exception("Unsupported type:" + cType) ;
			}
		}
		#endregion

		#region Layout related

		public virtual int PreferredColumnWidth
		{
			get
			{
				object val = properties["PreferredColumnWidth"] ;
				// The width defaults to 100 when unset.
				if(val == null) return 100 ;
				else return (int)val ;
			}
			set
			{
				properties.Add("PreferredColumnWidth", value) ;
			}
		}

		public virtual string[] GetSummary()
		{
			string[] summary = new string[0] ;
			return summary ;
		}

		public virtual System.Drawing.Color BackColor
		{
			get
			{
				if(properties.Contains("BackColor"))
					return (Color)(properties["BackColor"]) ;
				else return Color.White ;
			}
			set
			{
				properties["BackColor"] = value ;
			}
		}

		public virtual System.Drawing.Color ForeColor
		{
			get
			{
				if(properties.Contains("ForeColor"))
					return (Color)(properties["ForeColor"]) ;
				else return Color.Black ;
			}
			set
			{
				properties["ForeColor"] = value ;
			}
		}
		#endregion
		#endregion
	}
}
