/*
 * Typed column classes for a tabular data structure, each derived from TDColumn. Each one keeps
 * its cells in the inherited list and its settings, such as precision, in the inherited properties
 * dictionary. Each subclass fixes the element type through Type, casts cells in its typed indexer,
 * and turns arbitrary input into that type in Convert. SubColumn and Clone follow one pattern:
 * create an empty instance through the protected parameterless constructor, then hand it to
 * SetClone, optionally with a Subset. Most classes serialize name, label, a value entry and the
 * properties dictionary, and the string, logical and hyperlink columns pick a more compact form
 * for the values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;


namespace ZALTERO.Collections
{
	/// <summary>
	/// A generic column
	/// </summary>
	[Serializable]
	public class TDGenericColumn : TDColumn
	{
		/// <summary>
		/// SubColumn and Clone use this constructor to create the empty instance that SetClone then
		/// fills.
		/// </summary>
		protected TDGenericColumn() { }

		public TDGenericColumn(string name) : base(name) { }

		/// <summary>
		/// Copies the collection's items as they are, with no conversion, since a generic column
		/// reports object as its type.
		/// </summary>
		public TDGenericColumn(string name, ICollection c) : this(name)
		{
			list.AddRange(c);
		}

		public override Type Type
		{
			get { return typeof(object); }
		}

		/// <summary>
		/// The empty clone goes to SetClone together with the subset, so SetClone decides which
		/// cells end up in it.
		/// </summary>
		public override ITDColumn SubColumn(Subset subset)
		{
			TDGenericColumn clone = new TDGenericColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public override object Clone()
		{
			TDGenericColumn clone = new TDGenericColumn();
			SetClone(this, clone);
			return clone;
		}
	}



	/// <summary>
	/// A numeric column
	/// </summary>
	[Serializable]
	public class TDNumericColumn : TDColumn, ISerializable
	{
		#region Serialization
		protected TDNumericColumn() { }
		/// <summary>
		/// Rebuilds the column from the four entries GetObjectData writes. The value entry is cast
		/// to double[], so a stored value of another element type fails here. Setting Capacity
		/// before AddRange lets the list grow only once.
		/// </summary>
		protected TDNumericColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			double[] dArray = (double[])info.GetValue("Value", typeof(double[]));
			list.Capacity = dArray.Length;
			list.AddRange(dArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		/// <summary>
		/// Stores the cells from ToArray under "Value", next to name, label and properties.
		/// Precision, the p-value flag and the cutoff travel inside properties.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			info.AddValue("Value", ToArray());
			info.AddValue("Properties", properties);
		}

		#endregion
		/// <summary>
		/// Uses the default precision from Functions.FloatPrecision. The float, double and Sample
		/// constructors all chain through here.
		/// </summary>
		public TDNumericColumn(string name) : this(name, Functions.FloatPrecision) { }
		public TDNumericColumn(string name, int floatPrecision)
			: base(name)
		{
			FloatPrecision = floatPrecision;
		}
		public TDNumericColumn(string name, double[] dArray, int floatPrecision)
			: this(name, floatPrecision)
		{
			list.AddRange(dArray);
		}

		/// <summary>
		/// The values come from the sample's explicit double[] conversion, and the sample's name
		/// becomes the column name.
		/// </summary>
		public TDNumericColumn(Sample sample)
			: this(sample.Name)
		{
			list.AddRange((double[])sample);
		}

		/// <summary>
		/// Integer input gets precision 0, so ToStringArray formats these cells with that precision
		/// rather than the default.
		/// </summary>
		public TDNumericColumn(string name, int[] iArray)
			: this(name, 0)
		{
			list.AddRange(Functions.ConvertToDoubleArray(iArray));
		}

		public TDNumericColumn(string name, float[] fArray)
			: this(name)
		{
			list.AddRange(Functions.ConvertToDoubleArray(fArray));
		}

		public TDNumericColumn(string name, double[] dArray)
			: this(name)
		{
			list.AddRange(dArray);
		}

		/// <summary>
		/// When set, ToStringArray shows any value above PValueCutoff as a bound instead of the
		/// number. A missing property reads as false.
		/// </summary>
		public bool PValue
		{
			get { return properties.GetBoolValue("PValue", false); }
			set { properties["PValue"] = value; }
		}

		/// <summary>
		/// A missing property reads as 0.05.
		/// </summary>
		public double PValueCutoff
		{
			get { return properties.GetDoubleValue("PValueCutoff", 0.05); }
			set { properties["PValueCutoff"] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDNumericColumn clone = new TDNumericColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public double this[int index]
		{
			get { return (double)base[index]; }
			set { base[index] = value; }
		}

		public override object Convert(object obj)
		{
			string str = obj.ToString().ToUpper();
			if (str == "?"
				|| str == "NA"
				|| str == "N/A"
				|| str == "NAN"
				|| str == ".")
				return double.NaN;
			else
				return System.Convert.ToDouble(obj);
		}

		/// <summary>
		/// A missing property reads as -1, which ToStringArray treats as no fixed precision.
		/// </summary>
		public int FloatPrecision
		{
			get { return properties.GetIntValue("FloatPrecision", -1); }
			set { properties["FloatPrecision"] = value; }
		}

		/// <summary>
		/// With PValue on, a cutoff of 0.05 and precision 3, the cells 0.2, NaN and 0.01 render as
		/// "&gt;0.05", "." and Functions.ToString of 0.01 with 3. A value exactly equal to the
		/// cutoff is not above it, so it prints as a number. The "." output is one of the markers
		/// Convert reads back as NaN.
		/// </summary>
		public override string[] ToStringArray()
		{
			int prec = FloatPrecision;
			double pValueCutoff = PValueCutoff;
			bool pValue = PValue;
			// A negative precision skips all per-cell handling, including the NaN and p-value
			// display, and leaves formatting to Functions.ToStringArray.
			if (prec < 0)
				return Functions.ToStringArray(list);
			string[] s = new string[Count];
			for (int i = 0; i < Count; i++)
			{
				if (double.IsNaN(this[i]))
					s[i] = ".";
				else if (pValue && this[i] > pValueCutoff)
					s[i] = ">" + pValueCutoff;
				else
					s[i] = Functions.ToString(this[i], prec);
			}

			return s;
		}

		public override INamedArray ToNamedArray()
		{
			return new Sample(ToArray() as double[], false, name);
		}

		public override Factor ToFactor()
		{
			Factor factor = new Factor((double[])ToArray(), name);
			return factor;
		}

		public override object Clone()
		{
			TDNumericColumn clone = new TDNumericColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(double); }
		}

		public override bool IsNumeric
		{
			get { return true; }
		}

		/// <summary>
		/// Overwrites each cell in place through the typed indexer. NaN cells go to the transform
		/// like any other value.
		/// </summary>
		public void Apply(FO.DoubleUnary fo)
		{
			for (int i = 0; i < Count; i++)
				this[i] = fo.Transform(this[i]);
		}

		/// <summary>
		/// Builds a Sample over all cells and reports six statistics, one line each, as label, tab,
		/// colon and value.
		/// </summary>
		public override string[] GetSummary()
		{
			Sample s = new Sample((double[])ToArray());
			return new string[]
			{
				"Min.\t:" + s.Minimum,
				"1st Qt.\t:" + s.FirstQuartile,
				"Median\t:" + s.Median,
				"Mean\t:" + s.Mean,
				"3rd Qt.\t:" + s.ThirdQuartile,
				"Max.\t:" + s.Maximum
			};
		}
	}


	/// <summary>
	/// An index column
	/// </summary>
	[Serializable]
	public class TDIndexColumn : TDColumn, ISerializable
	{
		#region Serialization
		protected TDIndexColumn() { }
		/// <summary>
		/// Same layout as the numeric column, but the value entry must be an int[].
		/// </summary>
		protected TDIndexColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			int[] iArray = (int[])info.GetValue("Value", typeof(int[]));
			list.Capacity = iArray.Length;
			list.AddRange(iArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			info.AddValue("Value", ToArray());
			info.AddValue("Properties", properties);
		}
		#endregion
		public TDIndexColumn(string name) : base(name) { }
		public TDIndexColumn(string name, int[] iArray)
			: this(name)
		{
			list.AddRange(iArray);
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDIndexColumn clone = new TDIndexColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		/// <summary>
		/// Wraps the integers in a Subset named after the column, the same type SubColumn takes.
		/// </summary>
		public override INamedArray ToNamedArray()
		{
			return new Subset(ToArray() as int[], name);
		}

		public override Factor ToFactor()
		{
			Factor factor = new Factor((int[])ToArray(), name);
			return factor;
		}

		public int this[int index]
		{
			get { return (int)base[index]; }
			set { base[index] = value; }
		}

		/// <summary>
		/// System.Convert.ToInt32 rounds a double to the nearest integer with ties to even, so 2.5
		/// becomes 2 and 3.5 becomes 4. A string such as "2.5" throws instead of rounding.
		/// </summary>
		public override object Convert(object obj)
		{
			return System.Convert.ToInt32(obj);
		}

		public override object Clone()
		{
			TDIndexColumn clone = new TDIndexColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(int); }
		}

		public override bool IsIndex
		{
			get { return true; }
		}
	}


	/// <summary>
	/// A string column
	/// </summary>
	[Serializable]
	public class TDStringColumn : TDColumn, ISerializable
	{
		protected TDStringColumn() { }

		public TDStringColumn(string name) : base(name) { }

		public TDStringColumn(string name, string[] sArray) : base(name)
		{
			list.AddRange(sArray);
		}

		#region Serialization
		/// <summary>
		/// Reads the value entry as a Rope and expands it back to strings, matching the Rope that
		/// GetObjectData writes.
		/// </summary>
		protected TDStringColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			Rope ropeObj = (Rope)info.GetValue("Value", typeof(Rope));
			string[] sArray = ropeObj.ToStringArray();
			list.Capacity = sArray.Length;
			list.AddRange(sArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		/// <summary>
		/// Packs the strings into a Rope rather than storing a plain array.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			string[] sArray = (string[])ToArray();
			info.AddValue("Value", new Rope(sArray));
			info.AddValue("Properties", properties);
		}

		#endregion

		public string this[int index]
		{
			get { return (string)base[index]; }
			set { base[index] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDStringColumn clone = new TDStringColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public override INamedArray ToNamedArray()
		{
			return new Rope(ToArray() as string[], name);
		}

		public override object Clone()
		{
			TDStringColumn clone = new TDStringColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(string); }
		}

		public override bool IsString
		{
			get { return true; }
		}

		public override object Convert(object obj)
		{
			return System.Convert.ToString(obj);
		}

		/// <summary>
		/// Counts each distinct string through a sorted multiset and writes one key, tab, colon and
		/// count line per distinct value, in the set's iteration order. For the cells "b", "a", "b"
		/// this gives two lines, with count 1 for "a" and 2 for "b". An empty column gives an empty
		/// array.
		/// </summary>
		public override string[] GetSummary()
		{
			Set set = new Set((ICollection)(string[])ToArray(), SetType.SortedMultiSet);
			string[] summary = new string[set.Count];
			int index = 0;
			foreach (SetEntry entry in set)
				summary[index++] = entry.Key + "\t:" + entry.Count;
			return summary;
		}
	}


	/// <summary>
	/// A hyperlink column
	/// </summary>
	[Serializable]
	public class TDHyperLinkColumn : TDColumn, ISerializable
	{
		/// <summary>
		/// Column-wide URL generator given to links that have none of their own. SubColumn and
		/// Clone copy this reference, so derived columns share the same generator object.
		/// </summary>
		protected IUrlGenerator gen;

		protected TDHyperLinkColumn() { }

		public TDHyperLinkColumn(string name) : base(name) { }

		public TDHyperLinkColumn(string name, HyperLink[] hls) : base(name)
		{
			list.AddRange(hls);
		}

		public TDHyperLinkColumn(string name, IUrlGenerator gen)
			: base(name)
		{
			this.gen = gen;
		}
		#region Serialization

		/// <summary>
		/// Writes name, label, properties and the column generator first, then checks every cell to
		/// choose how the values are stored.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			info.AddValue("Properties", properties);
			info.AddValue("HyperLinkGenerator", gen);
			// Starts as true, so an empty column takes the string path and stores two empty
			// arrays.
			bool useList = true;
			for (int i = 0; i < list.Count; i++)
				if (!(((HyperLink)list[i]).Obj is string))
				{
					useList = false;
					break;
				}
			// When every link wraps a string, the texts go into a Rope under "Values" and each
			// link's own generator goes into a parallel array under "Generators", index for index.
			// Otherwise the whole link array goes under "Value".
			if (useList)
			{
				string[] sArray = new string[list.Count];
				IUrlGenerator[] uArray = new IUrlGenerator[list.Count];
				for (int i = 0; i < uArray.Length; i++)
				{
					HyperLink hl = (HyperLink)list[i];
					sArray[i] = (string)hl.Obj;
					uArray[i] = hl.Generator;
				}
				info.AddValue("Values", new Rope(sArray));
				info.AddValue("Generators", uArray);
			}
			else
				info.AddValue("Value", ToArray());
		}


		#endregion
		public IUrlGenerator UrlGenerator
		{
			get { return gen; }
		}

		/// <summary>
		/// On read, a link with no generator of its own is given the column generator. Links
		/// created by Convert with a null generator therefore come back carrying the column's
		/// generator.
		/// </summary>
		public HyperLink this[int index]
		{
			get
			{
				HyperLink hl = (HyperLink)base[index];
				if (gen != null && hl.Generator == null)
					hl.Generator = gen;
				return hl;
			}
			set { base[index] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDHyperLinkColumn clone = new TDHyperLinkColumn();
			SetClone(this, clone, subset);
			clone.gen = gen;
			return clone;
		}

		public override object Clone()
		{
			TDHyperLinkColumn clone = new TDHyperLinkColumn();
			SetClone(this, clone);
			clone.gen = gen;
			return clone;
		}

		public override Type Type
		{
			get { return typeof(HyperLink); }
		}

		public override bool IsLink
		{
			get { return true; }
		}

		/// <summary>
		/// Existing links pass through unchanged. Any other value is wrapped with a null generator,
		/// and the indexer later fills in the column generator.
		/// </summary>
		public override object Convert(object obj)
		{
			if (obj is HyperLink)
				return obj;
			return new HyperLink(obj, null);
		}
	}




	/// <summary>
	/// A logical column
	/// </summary>
	[Serializable]
	public class TDLogicalColumn : TDColumn, ISerializable
	{
		protected TDLogicalColumn() { }

		public TDLogicalColumn(string name) : base(name) { }

		public TDLogicalColumn(string name, bool[] bArray)
			: base(name)
		{
			list.AddRange(bArray);
		}

		#region Serialization
		/// <summary>
		/// Reads the value entry as a BitArray and copies it into a bool array before filling the
		/// list.
		/// </summary>
		protected TDLogicalColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			BitArray ba = (BitArray)info.GetValue("Value", typeof(BitArray));
			bool[] bArray = new bool[ba.Length];
			ba.CopyTo(bArray, 0);
			list.Capacity = bArray.Length;
			list.AddRange(bArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		/// <summary>
		/// Packs the cells into a BitArray, one bit per cell.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			BitArray ba = new BitArray((bool[])ToArray());
			info.AddValue("Value", ba);
			info.AddValue("Properties", properties);
		}

		#endregion
		public bool this[int index]
		{
			get { return (bool)base[index]; }
			set { base[index] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDLogicalColumn clone = new TDLogicalColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public override object Clone()
		{
			TDLogicalColumn clone = new TDLogicalColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(bool); }
		}

		public override bool IsLogical
		{
			get { return true; }
		}

		public override object Convert(object obj)
		{
			return System.Convert.ToBoolean(obj);
		}

		public override Logical ToLogical()
		{
			return new Logical((bool[])ToArray());
		}

		/// <summary>
		/// True prints as "1" and false as "0", reading the list directly rather than through the
		/// indexer.
		/// </summary>
		public override string[] ToStringArray()
		{
			string[] sArray = new string[Count];
			for (int i = 0; i < sArray.Length; i++)
				sArray[i] = (bool)list[i] ? "1" : "0";
			return sArray;
		}

		public override INamedArray ToNamedArray()
		{
			return new Logical(ToArray() as bool[], name);
		}

		/// <summary>
		/// Reports the true and false counts of the Logical built by ToLogical.
		/// </summary>
		public override string[] GetSummary()
		{
			Logical l = ToLogical();
			return new string[]
			{
				"True\t:" + l.TrueNo,
				"False\t:" + l.FalseNo
			};
		}
	}




	/// <summary>
	/// A DateTime column
	/// </summary>
	[Serializable]
	public class TDDateTimeColumn : TDColumn
	{
		protected TDDateTimeColumn() { }

		public TDDateTimeColumn(string name) : base(name) { }

		public TDDateTimeColumn(string name, DateTime[] dts)
			: base(name)
		{
			list.AddRange(dts);
		}

		#region Serialization
		/// <summary>
		/// Same layout as the numeric column, with a DateTime[] value entry.
		/// </summary>
		protected TDDateTimeColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			DateTime[] dtArray = (DateTime[])info.GetValue("Value", typeof(DateTime[]));
			list.Capacity = dtArray.Length;
			list.AddRange(dtArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			info.AddValue("Value", ToArray());
			info.AddValue("Properties", properties);
		}

		#endregion

		public DateTime this[int index]
		{
			get { return (DateTime)base[index]; }
			set { base[index] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDDateTimeColumn clone = new TDDateTimeColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public override object Clone()
		{
			TDDateTimeColumn clone = new TDDateTimeColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(DateTime); }
		}

		public override bool IsDateTime
		{
			get { return true; }
		}

		/// <summary>
		/// System.Convert.ToDateTime parses strings with the current culture, so the same text can
		/// parse differently, or fail, under another culture setting.
		/// </summary>
		public override object Convert(object obj)
		{
			return System.Convert.ToDateTime(obj);
		}
	}

	/// <summary>
	/// A FileLength column
	/// </summary>
	[Serializable]
	public class TDFileLengthColumn : TDColumn, ISerializable
	{
		protected TDFileLengthColumn() { }

		public TDFileLengthColumn(string name) : base(name) { }

		public TDFileLengthColumn(string name, FileLength[] fls)
			: base(name)
		{
			list.AddRange(fls);
		}

		#region Serialization
		/// <summary>
		/// Same layout as the numeric column, but the value entry must be a FileLength[].
		/// </summary>
		protected TDFileLengthColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			FileLength[] flArray = (FileLength[])info.GetValue("Value", typeof(FileLength[]));
			list.Capacity = flArray.Length;
			list.AddRange(flArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			info.AddValue("Value", ToArray());
			info.AddValue("Properties", properties);
		}

		#endregion

		public FileLength this[int index]
		{
			get { return (FileLength)base[index]; }
			set { base[index] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDFileLengthColumn clone = new TDFileLengthColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public override object Clone()
		{
			TDFileLengthColumn clone = new TDFileLengthColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(FileLength); }
		}

		/// <summary>
		/// FileLength values pass through unchanged. Anything else goes through ToInt64 and is
		/// wrapped, so the string "1024" gives a FileLength built from 1024, and the double 10.5
		/// rounds to 10.
		/// </summary>
		public override object Convert(object obj)
		{
			if (obj is FileLength)
				return obj;
			return new FileLength(System.Convert.ToInt64(obj));
		}
	}


	/// <summary>
	/// A DataSize column
	/// </summary>
	[Serializable]
	public class TDDataSizeColumn : TDColumn
	{
		protected TDDataSizeColumn() { }

		public TDDataSizeColumn(string name) : base(name) { }

		public TDDataSizeColumn(string name, DataSize[] dss)
			: base(name)
		{
			list.AddRange(dss);
		}

		#region Serialization
		/// <summary>
		/// Same layout as the numeric column, but the value entry must be a DataSize[].
		/// </summary>
		protected TDDataSizeColumn(SerializationInfo info, StreamingContext context)
		{
			name = (String)info.GetValue("Name", typeof(String));
			label = (String)info.GetValue("Label", typeof(String));
			DataSize[] dsArray = (DataSize[])info.GetValue("Value", typeof(DataSize[]));
			list.Capacity = dsArray.Length;
			list.AddRange(dsArray);
			properties = (Dictionary)info.GetValue("Properties", typeof(Dictionary));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Label", label);
			info.AddValue("Value", ToArray());
			info.AddValue("Properties", properties);
		}

		#endregion

		public DataSize this[int index]
		{
			get { return (DataSize)base[index]; }
			set { base[index] = value; }
		}

		public override ITDColumn SubColumn(Subset subset)
		{
			TDDataSizeColumn clone = new TDDataSizeColumn();
			SetClone(this, clone, subset);
			return clone;
		}

		public override object Clone()
		{
			TDDataSizeColumn clone = new TDDataSizeColumn();
			SetClone(this, clone);
			return clone;
		}

		public override Type Type
		{
			get { return typeof(DataSize); }
		}

		/// <summary>
		/// Reports false for IsDateTime explicitly.
		/// </summary>
		public override bool IsDateTime
		{
			get { return false; }
		}

		/// <summary>
		/// Does no parsing: the argument must already be a DataSize. Any other non-null value, such
		/// as a string or a number, fails the cast with InvalidCastException.
		/// </summary>
		public override object Convert(object obj)
		{
			return (DataSize)obj;
		}
	}

}
