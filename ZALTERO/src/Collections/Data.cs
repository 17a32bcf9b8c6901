/*
 * Gives every data object a display name, a creation time and binary save, load and clone
 * routines, and builds several concrete data kinds on top of them. The kinds are a numeric vector,
 * editable text lines, a fixed name list, a cluster membership matrix, a lower-triangular distance
 * matrix and a list of parsed trees. Each kind supplies its own type label, summary line and size.
 * Block-shaped data describes its rows and columns with two tables whose row names act as the row
 * and column names. Attaching a new descriptor table first reorders it to match the names already
 * present. Implicit conversions let list and cluster data become text data, and vector data become
 * a plain vector, sample or array.
 */
namespace ZALTERO.Collections
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Windows.Forms;
	using System.Drawing;
	
	using ZALTERO.Statistics;
	using ZALTERO.Collections;
	using ZALTERO.IO;

	using CenterSpace.NMath.Matrix;
    using CenterSpace.NMath.Core;

	#region abstract class Data
	/// <summary>
	/// SaveObject and CloneObject serialize the whole object graph with BinaryFormatter. Every
	/// field a subclass adds must therefore be serializable, or the subclass must implement
	/// ISerializable as VectorData and TextData do.
	/// </summary>
	[Serializable]
	public abstract class Data
	{
		/// <summary>
		/// Null means no name has been assigned. The Name getter then returns Type, so an unnamed
		/// VectorData reports "Vector".
		/// </summary>
		protected string name=null;
		protected DateTime createDate;
		
		protected Data()
		{
			// Deserialization constructors in subclasses also run this first and then overwrite
			// the stamp with the saved value, so a loaded object keeps the date it was first
			// created.
			this.createDate = DateTime.Now;
		}
		
		#region Name
		public string Name
		{
			get
			{
				// The fallback applies only to the property. Code that reads the field directly,
				// such as the Sample conversion, still sees null.
				if(this.name == null)
					return this.Type;
				else
					return this.name;
			}
			set
			{
				// Assigning null brings back the fallback to Type.
				this.name = value;
			}
		}
		#endregion Name
		
		#region CreateDate
		public DateTime CreateDate
		{
			get
			{
				return this.createDate;
			}
		}
		#endregion CreateDate

		#region DataSize
		public abstract DataSize DataSize
		{
			get;
		}
		#endregion DataSize

		#region Type
		public abstract string Type
		{
			get;
		}
		#endregion Type

		#region DefaultSummary
		/// <summary>
		/// the default summary of this data object, will be shown on ListView
		/// </summary>
		public virtual string DefaultSummary
		{
			get
			{
				// Subclasses override this to return a one-line description sized from their
				// payload.
				return string.Empty;
			}
		}

		#endregion DefaultSummary

		#region SaveObject(string objectFileName)
		public virtual void SaveObject(string objectFileName)
		{
			BinaryFormatter bf = new BinaryFormatter();
			Stream strm = null;
			try
			{
				// FileMode.Create truncates an existing file of the same name before writing.
				strm = new FileStream(objectFileName, FileMode.Create);
				bf.Serialize(strm, this);
			}
			finally
			{
				// The finally block releases the file handle even when Serialize throws.
				if(strm!=null)
					strm.Close();
			}
		}
		#endregion SaveObject(string objectFileName)

		#region CloneObject(string cloneName)
		/// <summary>
		/// Makes a deep copy by serializing into memory and reading it back. Everything is copied,
		/// including CreateDate; only the name is replaced. For VectorData the copy passes through
		/// its float storage, so values keep single precision only.
		/// </summary>
		public virtual Data CloneObject(string cloneName)
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream strm = new MemoryStream(4096);
			bf.Serialize(strm, this);
			// Serialize leaves the position at the end of the stream. Without rewinding,
			// Deserialize would find no data to read.
			strm.Seek(0,SeekOrigin.Begin);
			Data c = bf.Deserialize(strm) as Data;
			strm.Close();
			// The clone takes cloneName even when it is null, in which case its Name falls back to
			// Type.
			c.Name = cloneName;
			return c;
		}
		#endregion CloneObject(string cloneName)

		#region LoadObject(string objectFileName)
		/// <summary> 
		/// Load a serialized object file to System.Object
		/// </summary>
		public static Data LoadObject(string objectFileName)
		{
			// Unlike CloneObject, loading sets a binder from ZALTERO.IO on the formatter, so type
			// resolution for the file goes through that binder.
			Stream strm = null;
			try
			{
				BinaryFormatter bf = new BinaryFormatter { Binder = new ZALTERO.IO.KnownTypesBinder() };
				// Closing the outer BufferedStream in finally also closes the FileStream it wraps.
				strm = new BufferedStream(new FileStream(objectFileName,FileMode.Open,FileAccess.Read));
				// If the file holds an object that is not a Data, "as" yields null, and that null
				// is returned.
				Data aSys = bf.Deserialize(strm) as Data;
				return aSys;
			}
			catch(OutOfMemoryException e)
			{
				// Only running out of memory reaches the caller as an exception. Every other
				// failure, such as a missing file or content that is not a serialized object,
				// falls to the empty catch.
				throw e;
			}
			catch(Exception)
			{
			}
			finally
			{
				if(strm!=null)
					strm.Close();
			}
			// Reached after a swallowed exception, so callers must test for null rather than catch
			// errors.
			return null;
		}
		#endregion LoadObject(string objectFileName)

	}
	#endregion abstract class Data
	
	#region VectorData
	/// <summary>
	/// Wraps a DoubleVector. The custom ISerializable members persist the name, the date and the
	/// values, with the values stored as a float array under the key "Data".
	/// </summary>
	[Serializable]
	public class VectorData : Data, 
		ICloneable, ISerializable
	{
		/// <summary>
		/// The constructors that take a DoubleVector store that instance as given. Only Clone and
		/// Transform clone it first, so writes through the indexer also reach any other holder of
		/// the same vector.
		/// </summary>
		protected DoubleVector data = null;
		
		/// <summary>
		/// Multiplies the vectors element by element. The length comes from the first vector, so a
		/// longer later vector only contributes its first elements. Example: [1,2,3] times [2,0,5]
		/// gives [2,0,15]. The result's name is built from the input names with "*" as the
		/// separator. An empty argument list throws.
		/// </summary>
		public static VectorData Product(params VectorData[] vds)
		{
			if(vds.Length==0)
				throw(new Exception("Need at least one vector."));

			// Starting from all ones makes the first pass copy vds[0], so a single vector returns
			// a copy of itself.
			DoubleVector product = new DoubleVector(vds[0].Length, 1F);
			
			string[] names = new string[vds.Length];
			for(int i=0;i<names.Length;i++)
			{
				names[i] = vds[i].Name;
				for(int j=0;j<product.Length;j++)
					product[j] *= vds[i][j];
			}
			string name = Functions.ToString(names, "*");
			return new VectorData(product, name);
		}
		
		#region Data - for public use
		public DoubleVector Data
		{
			get
			{
				return this.data;
			}
		}
		#endregion Data - for public use
		
		#region Type
		public override string Type
		{
			get
			{
				return "Vector";
			}
		}
		#endregion Type

		#region DefaultSummary
		public override string DefaultSummary
		{
			get
			{
				return "Numeric vector: "+data.Length+" elements.";
			}
		}
		#endregion DefaultSummary

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				return new DataSize(this.data.Length);
			}
		}
		#endregion DataSize

		#region ISerializable Members
		/// <summary>
		/// Reads back the same three keys that GetObjectData writes, widening each float to double.
		/// Keys must stay in step with GetObjectData or loading older files fails.
		/// </summary>
		protected VectorData(SerializationInfo info, StreamingContext context)
		{
			this.name = (string)info.GetValue("Name", typeof(string));
			this.createDate = (DateTime)info.GetValue("CreateDate", typeof(DateTime));
			float[] buf = (float[])info.GetValue("Data", typeof(float[]));
			this.data = new DoubleVector(buf.Length);	// save a float temparoraly
			for(int i=0;i<buf.Length;i++)
				data[i] = (double)buf[i];
		}
		/// <summary>
		/// Doubles are narrowed to float here. A save and load round trip therefore changes 0.1
		/// into 0.100000001490116.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name",this.name);
			info.AddValue("CreateDate",this.createDate);
			float[] buf = new float[this.data.Length];
			for(int i=0;i<buf.Length;i++)
				buf[i] = (float)data[i];
			info.AddValue("Data", buf);
		}
		#endregion
		
		/// <summary>
		/// Used only by the Subset indexer, which fills the fields directly.
		/// </summary>
		private VectorData()
		{
		}

		#region Constructor
		public VectorData(double[] array)
		{
			this.data = new DoubleVector(array);
		}

		public VectorData(double[] array, string name)
		{
			this.data = new DoubleVector(array);
			this.name = name;
		}

		public VectorData(DoubleVector dv)
		{
			this.data = dv;
		}

		public VectorData(Sample sample)
		{
			this.data = sample;	// Covert explicitly to vector
			this.name = sample.Name;
		}

		public VectorData(DoubleVector dv, string name)
		{
			this.data = dv;
			this.name = name;
		}
		#endregion Constructor

		#region Convertion
		public static implicit operator DoubleVector(VectorData vd)
		{
			return vd.data;
		}
		/// <summary>
		/// Reads the name field rather than the Name property, so an unnamed vector passes null
		/// instead of "Vector".
		/// </summary>
		public static implicit operator Sample(VectorData vd)
		{
			return new Sample(vd.data.ToArray(), false, vd.name);
		}
		public static implicit operator double[](VectorData vd)
		{
			return vd.data.ToArray();
		}

		#endregion Convertion

		#region Length
		public int Length
		{
			get
			{
				return data.Length;
			}
		}
		#endregion Length

		#region ToString
		public override string ToString()
		{
			return Functions.ToString(this.data.ToArray(), -1);
		}
		#endregion ToString

		#region this[Subset subset]
		/// <summary>
		/// Returns a new object holding the chosen elements under the same name. Its CreateDate is
		/// the time of this call, not the source's date.
		/// </summary>
		public VectorData this[Subset subset]
		{
			get
			{
				VectorData ret = new VectorData();
				ret.name = this.name;
				ret.data = ZALTERO.Statistics.NMath.SubVector(this.data, subset);
				return ret;
			}
		}
		#endregion this[Subset subset]

		#region this[int index]
		public double this[int index]
		{
			get
			{
				return this.data[index];
			}
			set
			{
				// Writes straight into the wrapped vector, so the change is shared with every
				// holder of that instance.
				this.data[index] = value;
			}
		}
		#endregion this[int index]

		#region Transform(FO.UnaryFunction fo)
		/// <summary>
		/// Clones the values before applying the function, so this object is left unchanged. The
		/// result keeps the current name.
		/// </summary>
		public VectorData Transform(FO.DoubleUnary fo)
		{
			DoubleVector dv = this.data.Clone() as DoubleVector;
			ZALTERO.Statistics.NMath.Apply(dv, fo);
			return new VectorData(dv, this.name);
		}
		#endregion Transform(FO.UnaryFunction fo)

		/// <summary>
		/// Unlike CloneObject, this keeps full double precision and the same name, and the copy
		/// gets a fresh CreateDate.
		/// </summary>
		public object Clone()
		{
			return new VectorData((DoubleVector)this.data.Clone(), this.name);
		}
	}
	#endregion

	#region TextData
	/// <summary>
	/// A mutable list of text lines. It is serialized as a Rope under the key "Lines" and rebuilt
	/// into a StringList when loaded.
	/// </summary>
	[Serializable]
	public class TextData : Data, ICloneable, ISerializable
	{
		protected StringList data = null;

        public static TextData GetToy()
        {
            TextData aTD = new TextData(new string[] { "Hello", "TextData" });
            aTD.name = "TextToy";
            return aTD;
        }
		
		#region ISerializable Members
		protected TextData(SerializationInfo info, StreamingContext context)
		{
			this.name = (string)info.GetValue("Name", typeof(string));
			this.createDate = (DateTime)info.GetValue("CreateDate", typeof(DateTime));
			Rope ropes = (Rope)info.GetValue("Lines", typeof(Rope));
			this.data = new StringList();
			// The list is rebuilt from the stored Rope's array, so a loaded object never shares
			// storage with the Rope.
			this.data.AddRange(ropes.ToStringArray());
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name",this.name);
			info.AddValue("CreateDate",this.createDate);
			info.AddValue("Lines",new Rope(this.data.ToArray()));
		}
		#endregion
		
		#region Type
		public override string Type
		{
			get
			{
				return "Text";
			}
		}
		#endregion Type

		#region DefaultSummary
		public override string DefaultSummary
		{
			get
			{
				return "Text data object: " + this.data.Count + " lines.";
			}
		}

		#endregion DefaultSummary

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				return new DataSize(this.data.Count);
			}
		}
		#endregion DataSize

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public TextData()
		{
			this.data = new StringList();
		}

		public TextData(string str)
		{
            // Turning CRLF into LF first stops a Windows line break from producing an empty line
            // between two lines, while a lone CR still splits. Example: "a\r\nb\rc" gives
            // ["a","b","c"]. A trailing break leaves a final empty line: "a\n" gives ["a",""].
            string[] lines = str.Replace("\r\n", "\n").Split(new char[] {'\n', '\r'});
			this.data = new StringList(lines);
		}

		public TextData(string[] sArray)
		{
			this.data = new StringList(sArray);
		}
		#endregion Constructor

		#region Convertion
		public static implicit operator String[](TextData td)
		{
			return td.data.ToArray();
		}
		#endregion Convertion

        #region Properties & methods
		#region this[int index]
		public string this[int index]
		{
			get
			{
				return this.data[index];
			}
			set
			{
				this.data[index] = value;
			}
		}
		#endregion this[int index]

		#region Add(string str)
		public void Add(string str)
		{
			this.data.Add(str);
		}
		#endregion Add(string str)

		#region Insert(int index, string str)
		public void Insert(int index, string str)
		{
			this.data.Insert(index, str);
		}
		#endregion Insert(int index, string str)

		#region AddRange(string[] strs)
		public void AddRange(string[] strs)
		{
			this.data.AddRange(strs);
		}
		#endregion AddRange(string[] strs)

		#region Count
		public int Count
		{
			get
			{
				return this.data.Count;
			}
		}
		#endregion Count

		#region Remove()
		/// <summary>
		/// Removes and returns the last line. It needs at least one line, because it reads the
		/// element at Count-1.
		/// </summary>
		public string Remove()
		{
			string r = this.data[this.data.Count-1];
			this.data.RemoveAt(this.data.Count-1);
			return r;
		}
		#endregion Remove()

		#region RemoveAt(int index)
		public string RemoveAt(int index)
		{
			string r = this.data[index];
			this.data.RemoveAt(index);
			return r;
		}
		#endregion RemoveAt(int index)

		#region Clear()
		public void Clear()
		{
			this.data = new StringList();	// Not necessary to call Clear on the old
		}
		#endregion Clear()

		#region ToString
		public override string ToString()
		{
			return Functions.ToString(this.data, Constants.NewLine);
		}
		#endregion ToString
        #endregion

		#region Clone()
		/// <summary>
		/// Copies the line list and the name. The copy gets a fresh CreateDate, and later edits to
		/// either object do not affect the other.
		/// </summary>
		public object Clone()
		{
			TextData nd = new TextData();
			nd.data = this.data.Clone() as StringList;
			nd.name = this.name;
			return nd;
		}
		#endregion Clone()

		#region Load(string fileName)
		public static TextData Load(string fileName)
		{
			string[] strs = Functions.LoadText(fileName);
			return new TextData(strs);
		}
		#endregion Load(string fileName)

		#region Save(ILogger logger, string fileName)
		public void Save(ILogger logger, string fileName)
		{
			Functions.SaveText(logger, fileName, this.data);
		}
		#endregion Save(ILogger logger, string fileName)

		#region CopyAll
		public void CopyAll()
		{
			Functions.SetClipboard(this.ToString());
		}
		#endregion CopyAll

		#region SaveAsTextFile()
		/// <summary>
		/// Shows a modal dialog and writes only when the user confirms. Write errors are reported
		/// to Logger.Empty.
		/// </summary>
		public void SaveAsTextFile()
		{
			// save as text file
			SaveFileDialog sf = new SaveFileDialog();
			sf.Title = "Save as text file";
			sf.Filter = Constants.TextFilter;
			if(sf.ShowDialog()==DialogResult.OK)
			{
				Functions.SaveText(Logger.Empty, sf.FileName, this.data);
			}
			sf.Dispose();
		}
		#endregion SaveAsTextFile()

		#region OpenInEditor
		/// <summary>
		/// The temp file name is fixed, so each call overwrites the text written by any earlier
		/// call before opening it.
		/// </summary>
		public void OpenInEditor()
		{
			// Save to a temparory file
			string fileName = FilePath.TempPathName+Constants.FileSep+"TextData.txt";
			Functions.SaveText(Logger.Empty, fileName, this.data);
			Functions.Open(fileName);
		}
		#endregion OpenInEditor


	}
	#endregion TextData

	#region ListData
	/// <summary>
	/// A fixed list of names kept in a Rope. It has no custom ISerializable members, so the Rope
	/// field is serialized by the default mechanism and must itself be serializable.
	/// </summary>
	[Serializable]
	public class ListData : Data, ICloneable
	{
		private Rope data;

        public static ListData GetToy()
        {
            ListData ld = new ListData(new string[] { "Hello", "List"});
            ld.Name = "ListToy";
            return ld;
        }
		
		#region Type
		public override string Type
		{
			get
			{
				return "List";
			}
		}
		#endregion Type

		#region DefaultSummary
		public override string DefaultSummary
		{
			get
			{
				return "List: " + data.Length + " names.";
			}
		}
		#endregion DefaultSummary

		#region Constructor
		private ListData()
		{}
		public ListData(string[] sArray)
		{
			data = new Rope(sArray);
		}
		public ListData(string[] sArray, string name)
		{
			this.data = new Rope(sArray);
			this.name = name;
		}
		/// <summary>
		/// The list takes the Rope's own name, so a null Rope name leaves this object unnamed.
		/// </summary>
		public ListData(Rope rope)
		{
			this.data = rope;
			this.name = rope.Name;
		}
		#endregion

		#region Convertion
		public static implicit operator String[](ListData ld)
		{
			return (String[])ld.data;
		}
		public static implicit operator Rope(ListData ld)
		{
			// Uses the Name property, so an unnamed list produces a Rope named "List".
			return new Rope(((String[])ld.data), ld.Name);
		}
		public static implicit operator TextData(ListData ld)
		{
			// Converts through the String[] operator above and then names the text after the list,
			// using the same fallback to "List".
			return new TextData((String[])ld){Name = ld.Name};
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return Functions.ToString((String[])data, Constants.NewLine);
		}
		#endregion ToString

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				return new DataSize(this.data.Length);
			}
		}
		#endregion DataSize

		#region Clone()
		public object Clone()
		{
			ListData ld = new ListData();
			// Strings are immutable, so copying the array is enough to make the clone independent
			// of this list.
			ld.data = new Rope(Functions.Copy((String[])this.data));	// Shallow copy
			ld.name = this.name;
			return ld;
		}
		#endregion Clone()

		#region Load(string fileName)
		public static ListData Load(string fileName)
		{
			string[] strs = Functions.LoadText(fileName);
			return new ListData(strs);
		}
		#endregion Load(string fileName)
	}
	#endregion ListData

	#region BlockData
	/// <summary>
	/// Tabular data whose row and column descriptions are two tables. The row names of rowInfo name
	/// the rows, and the row names of colInfo name the columns. Rows, Cols, DataSize and the name
	/// lookups all read these tables, so both must be set before any of them is used.
	/// </summary>
	[Serializable]
	public abstract class BlockData : Data
	{
		protected ITableData rowInfo=null;
		protected ITableData colInfo=null;

		public abstract object GetValue(int row, int col);

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				// Needs both descriptor tables and gives rows by columns as the size. ClusterData
				// replaces this with a cluster count.
				return new DataSize(this.rowInfo.Rows, this.colInfo.Rows);
			}
		}
		#endregion DataSize

		#region CheckInfo(int rows, int cols, TableData rowInfo, TableData colInfo)
		/// <summary>
		/// A null table passes the check; otherwise its row count must match. Example: rows = 5
		/// with a rowInfo of 4 rows throws "Invalid row information."
		/// </summary>
		protected void CheckInfo(int rows, int cols, ITableData rowInfo, ITableData colInfo)
		{
			if(rowInfo!=null && rowInfo.Rows != rows)
				throw(new Exception("Invalid row information."));
			if(colInfo!=null && colInfo.Rows != cols)
				throw(new Exception("Invalid column information."));
		}
		#endregion CheckInfo(int rows, int cols, TableData rowInfo, TableData colInfo)

		#region RowInfo
		public ITableData RowInfo
		{
			get
			{
				return this.rowInfo;
			}
			// Null is ignored, so the property cannot clear the descriptor. Any other table goes
			// through AttachRowInfo without appending, so it is checked and reordered first.
			set
			{
				if(value == null)
					return;
				this.AttachRowInfo(value, false);
			}
		}
		#endregion RowInfo

		#region IsValidRowInfo(ITableData ds, out int[] orders, out int firstInvalidIndex)
		/// <summary>
		/// A null ds is never valid. With no current rowInfo there is nothing to match, so it
		/// returns true and orders stays null. Otherwise orders holds one entry per current row
		/// name, giving that name's position in ds. A negative entry means the name is missing, and
		/// firstInvalidIndex reports the first such current row.
		/// </summary>
		public bool IsValidRowInfo(ITableData ds, out int[] orders, out int firstInvalidIndex)
		{
			firstInvalidIndex = -1;
			orders = null;
			if(ds == null)
				return false;
			if(this.rowInfo == null)	// nothing to check
				return true;

			string[] a = (string[])this.rowInfo.GetRowNames();
			string[] b = (string[])ds.GetRowNames();

			orders = Functions.IndicesOf(b, a);
			// check for valid indices
			for(int i=0;i<orders.Length;i++)
			{
				if(orders[i]<0)
				{
					firstInvalidIndex = i;	// report the fist invalid index
					return false;
				}
			}
			return true;
		}
		#endregion IsValidRowInfo(ITableData ds, out int[] orders, out int firstInvalidIndex)

		#region AttachRowInfo(ITableData ds, bool append)
		/// <summary>
		/// Reorders ds to the current row order before storing it. Example: current rows [g1,g2]
		/// and ds rows [g2,g3,g1] give orders [2,0], leaving ds with rows g1 and g2 while g3 is
		/// dropped. With append set, the reordered columns are added to a table built from the
		/// current rowInfo, so one must already exist.
		/// </summary>
		public void AttachRowInfo(ITableData ds, bool append)
		{
			int[] orders;
			int firstInvalidIndex;
			if(!IsValidRowInfo(ds, out orders, out firstInvalidIndex))
				throw(new Exception("Invalid row info:" + 
					this.GetRowName(firstInvalidIndex) + " does not exist in the covariate table."));

			// sort the table on the fly
			ds = ds.GetSubTable(SubTableType.SubRows, new Subset(orders));
			
			if(!append)
				this.rowInfo = ds;
			else
			{
				// Merge the data to existing one
				TableData info = this.rowInfo.ToTableData();
				for(int i=0;i<ds.Cols;i++)
					info.AddColumn(ds.Col(i));
				this.rowInfo = info;
			}
		}
		#endregion AttachRowInfo(ITableData ds, bool append)

		#region RowNames
		public Rope RowNames
		{
			get
			{
				return this.rowInfo.GetRowNames();
			}
		}
		#endregion RowNames

		#region ColumnInfo
		public ITableData ColumnInfo
		{
			get
			{
				return this.colInfo;
			}
			set
			{
				if(value == null)
					return;
				this.AttachColumnInfo(value, false);
			}
		}
		#endregion ColumnInfo

		#region IsValidColumnInfo(ITableData ds, out int[] orders, out int firstInvalidIndex)
		/// <summary>
		/// Mirrors IsValidRowInfo, but matches against colInfo, whose rows stand for this object's
		/// columns.
		/// </summary>
		public bool IsValidColumnInfo(ITableData ds, out int[] orders, out int firstInvalidIndex)
		{
			orders = null;
			firstInvalidIndex = -1;
			if(ds == null)
				return false;
			if(this.colInfo == null)	// nothing to check
				return true;

			string[] a = (string[])this.colInfo.GetRowNames();
			string[] b = (string[])ds.GetRowNames();

			orders = Functions.IndicesOf(b, a);

			// check for valid indices
			for(int i=0;i<orders.Length;i++)
			{
				if(orders[i]<0)
				{
					firstInvalidIndex = i;	// report the fist invalid index
					return false;
				}
			}
			return true;
		}
		#endregion IsValidColumnInfo(ITableData ds, out int[] orders, out int firstInvalidIndex)

		#region AttachColumnInfo(ITableData ds, bool append)
		/// <summary>
		/// Mirrors AttachRowInfo for the column descriptor. The error message names the first
		/// current column that ds lacks.
		/// </summary>
		public void AttachColumnInfo(ITableData ds, bool append)
		{
			int[] orders;
			int firstInvalidIndex;
			if(!IsValidColumnInfo(ds, out orders, out firstInvalidIndex))
				throw(new Exception("Invalid column info:" + 
					this.GetColumnName(firstInvalidIndex) + " does not exist in the covariate table."));

			// sort the table on the fly
			ds = ds.GetSubTable(SubTableType.SubRows, new Subset(orders));
			
			if(!append)
				this.colInfo = ds;
			else
			{
				// Merge the data to existing one
				TableData info = this.colInfo.ToTableData();
				for(int i=0;i<ds.Cols;i++)
					info.AddColumn(ds.Col(i));
				this.colInfo = info;
			}
		}
		#endregion AttachColumnInfo(ITableData ds, bool append)

		#region ColumnNames
		public Rope ColumnNames
		{
			get
			{
				return this.colInfo.GetRowNames();
			}
		}
		#endregion ColumnNames

		#region Rows
		/// <summary>
		/// Row and column counts are the row counts of the two descriptor tables. This is why Cols
		/// reads colInfo.Rows rather than a column count.
		/// </summary>
		public int Rows
		{
			get
			{
				return this.rowInfo.Rows;
			}
		}
		#endregion Rows

		#region Cols
		public int Cols
		{
			get
			{
				return this.colInfo.Rows;
			}
		}
		#endregion Cols

		#region IndexOfRow(string rowName)
		public int IndexOfRow(string rowName)
		{
			return Functions.IndexOf((string[])this.RowNames, rowName);
		}
		#endregion IndexOfRow(string rowName)

		#region IndicesOfRows(string[] rowNames)
		public int[] IndicesOfRows(string[] rowNames)
		{
			return Functions.IndicesOf((string[])this.RowNames, rowNames);
		}
		#endregion IndicesOfRows(string[] rowNames)

		#region IndexOfColumn(string colName)
		public int IndexOfColumn(string colName)
		{
			return Functions.IndexOf((string[])this.ColumnNames, colName);
		}
		#endregion IndexOfColumn(string colName)

		#region IndicesOfColumns(string[] colNames)
		public int[] IndicesOfColumns(string[] colNames)
		{
			return Functions.IndicesOf((string[])this.ColumnNames, colNames);
		}
		#endregion IndicesOfColumn(string[] colNames)

		#region GetColumnName(int colIndex)
		public string GetColumnName(int colIndex)
		{
			return this.colInfo.GetRowName(colIndex);
		}
		#endregion GetColumnName(int colIndex)

		#region GetRowName(int rowIndex)
		public string GetRowName(int rowIndex)
		{
			return this.rowInfo.GetRowName(rowIndex);
		}
		#endregion GetRowName(int rowIndex)

		#region SetRowName(int rowIndex, string rowName)
		/// <summary>
		/// Set the name for the row
		/// </summary>
		public void SetRowName(int rowIndex, string rowName)
		{
			// Goes through the RowInfo property to the stored rowInfo table, so the new name is
			// seen by every lookup that uses RowNames.
			this.RowInfo.SetRowName(rowIndex, rowName);
		}
		#endregion SetRowName(int rowIndex, string rowName)

		#region SetColumnName(int colIndex, string colName)
		/// <summary>
		/// Set the name for the colum
		/// </summary>
		public void SetColumnName(int colIndex, string colName)
		{
			this.ColumnInfo.SetRowName(colIndex, colName);
		}
		#endregion SetColumnName(int colIndex, string colName)

	}
	#endregion class BlockData

	#region ClusterData
	/// <summary>
	/// Holds clusters of names as a true/false matrix. Each distinct name is a row, held in
	/// rowInfo, and each cluster is a column, held in colInfo. The matrix cell at a row and column
	/// is true when that name belongs to that cluster.
	/// </summary>
	[Serializable]
	public class ClusterData : BlockData, IClusterData
	{
		#region AsClusterData(Rope[] ropes)
		/// <summary>
		/// Wraps the Ropes without building a membership matrix, for callers that only need the
		/// IClusterData view.
		/// </summary>
		public static IClusterData AsClusterData(Rope[] ropes)
		{
			return new RopeArrayClusterData(ropes);
		}
		#endregion AsClusterData(Rope[] ropes)

		#region class RopeArrayClusterData : IClusterData
		/// <summary>
		/// Keeps the array as given. Its ColumnInfo builds a new table of cluster names on every
		/// read.
		/// </summary>
		class RopeArrayClusterData : IClusterData
		{
			private Rope[] data;
			public RopeArrayClusterData(Rope[] ropes)
			{
				this.data = ropes;
			}

			#region IClusterData Members

			public Rope this[int clusterIndex]
			{
				get 
				{
					return this.data[clusterIndex]; 
				}
			}

			public int ClusterNo
			{
				get 
				{
					return this.data.Length; 
				}
			}

			public ITableData ColumnInfo
			{
				get { return new TableData(this.GetClusterNames()); }
			}

			public string[] GetClusterNames()
			{
				string[] list = new string[this.data.Length];
				for(int i=0;i<list.Length;i++)
					list[i] = this.data[i].Name;
				return list;
			}
			#endregion
		}
		
		#endregion class RopeArrayClusterData : IClusterData

		#region selected
		/// <summary>
		/// true - selected, false- not selected
		/// </summary>
		private BinaryMatrix selected;
		#endregion selected
		
		#region Load(string fileName)
		public static ClusterData Load(string fileName)
		{
			Rope[] ropes = Rope.LoadLists(fileName);
			ClusterData cd = new ClusterData(ropes);
			// The object is named after the file without its extension.
			cd.name = new FilePath(fileName).FileNameNoExt;
			return cd;
		}
		#endregion Load(string fileName)

		#region Assign(Rope[] ropes, ITableData info)
		/// <summary>
		/// Example: clusters A=[x,z] and B=[y,z] give names [x,y,z] and a 3 by 2 matrix. Row x is
		/// (T,F), y is (F,T) and z is (T,T). A name repeated inside one cluster sets the same cell
		/// twice, so it counts once.
		/// </summary>
		private void Assign(Rope[] ropes, ITableData info)
		{
			string[] names = (string[])Rope.UniqueSet(ropes);
			this.selected = new BinaryMatrix(names.Length, ropes.Length);
			string[] snames = new string[ropes.Length];
			for(int i=0;i<ropes.Length;i++)
			{
				snames[i] = ropes[i].Name;
				// Search for the position
				for(int j=0;j<ropes[i].Length;j++)
				{
					// Array.BinarySearch finds entries only in a sorted array, so this step
					// depends on Rope.UniqueSet returning names in sorted order.
					int index = System.Array.BinarySearch(names, ropes[i][j]);
					this.selected[index, i] = true;
				}
			}
			TableData info1 = new TableData(names);	// The covariate TableData
			info1.RowHeader = "Variable";
			this.rowInfo = info1;
			info1 = new TableData(snames);
			info1.RowHeader = "Cluster";
			this.colInfo = info1;
			// replace them if attach is given
			if(info != null)
				this.AttachRowInfo(info,false);
		}
		#endregion Assign(Rope[] ropes, ITableData info)
	
		public override object GetValue(int row, int col)
		{
			return this.selected[row, col];
		}
		#region Constructors
		public ClusterData(Rope[] data)
		{
			this.Assign(data, null);
		}

		public ClusterData(Rope[] data, ITableData info)
		{
			this.Assign(data, info);
		}
		#endregion Constructors

		#region AverageClusterSize
		/// <summary>
		/// Total memberships divided by the cluster count. The example in Assign gives (2+2)/2 = 2.
		/// With no clusters the double division gives NaN.
		/// </summary>
		public double AverageClusterSize
		{
			get
			{
				double ret=0;
				for(int i=0;i<this.selected.Cols;i++)
					ret += this.selected.GetColumnTrueNo(i);
				return ret / this.selected.Cols;
			}
		}
		#endregion AverageClusterSize
		
		#region GetTable(int clusterIndex)
		/// <summary>
		/// Using index can speed up, so do not need to assign name here.
		/// </summary>
		public ITableData GetTable(int clusterIndex)
		{
			// An index of -1 returns the whole variable table. Otherwise it returns the rows
			// marked true in that cluster's column, so cluster B in the Assign example yields rows
			// y and z, and the table is named after the cluster.
			if(clusterIndex == -1)
				return this.rowInfo;	// Already attach before
			else
			{
				TableData td = this.rowInfo.GetSubTable(SubTableType.SubRows, new Subset(new Logical(this.selected.Col(clusterIndex)))).ToTableData();
				td.Name = this.GetColumnName(clusterIndex);
				return td;
			}
		}
		#endregion GetTable(int clusterIndex)

		#region GetClusterInfo(int clusterIndex)
		/// <summary>
		/// An index of -1 returns the whole cluster table. Otherwise one row of colInfo is turned
		/// sideways: each colInfo column becomes a row named after that column, holding the
		/// cluster's value. Hyperlink columns are read through their own indexer instead of the
		/// table indexer.
		/// </summary>
		public ITableData GetClusterInfo(int clusterIndex)
		{
			if(clusterIndex == -1)
				return this.colInfo;	// Already attach before
			else
			{
				TableData td = new TableData();
				td.RowHeader = "Cluster";
				td.AddColumn(new TDHyperLinkColumn("Value"));
				for(int i=0;i<this.colInfo.Cols;i++)
				{
					ITDColumn col = this.colInfo.Col(i);
					string v1 = col.Name;
					object v2 = null;
					if(col is TDHyperLinkColumn)
						v2 = ((TDHyperLinkColumn)col)[clusterIndex];
					else
						v2 = this.colInfo[clusterIndex, i];
					td.AddRow(v1, v2);
				}
				return td;
			}
		}
		#endregion GetClusterInfo(int clusterIndex)

		#region GetIntersectionSize()
		/// <summary>
		/// Counts names that are in every cluster; the Assign example gives 1, for z. With no
		/// clusters every row has zero trues, which equals zero columns, so all rows count.
		/// </summary>
		public int GetIntersectionSize()
		{
			int size=0;
			for(int i=0;i<this.selected.Rows;i++)
				if(this.selected.GetRowTrueNo(i) == this.selected.Cols)
					size ++;
			return size;
		}
		#endregion GetIntersectionSize()

		#region GetIntersection()
		/// <summary>
		/// Uses the same every-cluster test as GetIntersectionSize but returns the matching row
		/// names.
		/// </summary>
		public Rope GetIntersection()
		{
			IntList indexes = new IntList();
			for(int i=0;i<this.selected.Rows;i++)
				if(this.selected.GetRowTrueNo(i) == this.selected.Cols)
					indexes.Add(i);
			return this.RowNames[new Subset(indexes.ToArray())];
		}
		#endregion GetIntersection()

		#region Convertion
		/// <summary>
		/// Writes each cluster as a "[name]" header followed by its members, with a blank line
		/// between clusters and none after the last. The Assign example gives
		/// "[A]","x","z","","[B]","y","z".
		/// </summary>
		public static implicit operator TextData(ClusterData cd)
		{
			TextData td = new TextData();
			for(int i=0;i<cd.Cols;i++)
			{
				td.Add("["+cd.GetColumnName(i)+"]");
				td.AddRange((string[])cd[i]);
				if(i!= cd.Cols-1)
					td.Add("");
			}
			td.Name = cd.Name;
			return td;
		}
		#endregion Convertion

		#region GetClusterNames()
		public string[] GetClusterNames()
		{
			return (string[])this.ColumnNames;
		}

		#endregion GetClusterNames()

		#region All
		public string[] All
		{
			get
			{
				return (string[])this.RowNames;
			}
		}
		#endregion All

		#region DefaultSummary
		public override string DefaultSummary
		{
			get
			{
				return "Cluster data:" + this.selected.Cols + " clusters";
			}
		}
		#endregion DefaultSummary

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				// Reports only the number of clusters, replacing the rows-by-columns size from
				// BlockData.
				return new DataSize(this.selected.Cols);
			}
		}
		#endregion DataSize

		#region Type
		public override string Type
		{
			get
			{
				return "Cluster";
			}
		}
		#endregion Type

		#region ClusterNo
		public int ClusterNo
		{
			get
			{
				return this.Cols;
			}
		}
		#endregion ClusterNo

		#region IndexOfCluster(string clusterName)
		public int IndexOfCluster(string clusterName)
		{
			return this.IndexOfColumn(clusterName);
		}
		#endregion IndexOfCluster(string clusterName)

		#region this[int index]
		/// <summary>
		/// Builds a new Rope on each read by scanning every row, so the cost grows with the number
		/// of distinct names. Members come out in row order, not in the order of the original Rope.
		/// </summary>
		public Rope this[int index]
		{
			get
			{
				StringList names = new StringList();
				for(int i=0;i<this.Rows;i++)
					if(this.selected[i,index])
						names.Add(this.GetRowName(i));
				return new Rope(names.ToArray(), this.GetColumnName(index));
			}
		}
		#endregion this[int index]

		#region ToBinaryData()
		public BinaryMatrixData ToBinaryData()
		{
			// Hands over this object's own matrix and descriptor tables rather than copies made
			// here.
			BinaryMatrixData bmd = new BinaryMatrixData(this.selected, this.rowInfo, this.colInfo);
			return bmd;
		}
		#endregion ToBinaryData()

		#region IClusterData Members
		ITableData IClusterData.ColumnInfo
		{
			get { return this.ColumnInfo; }
		}
		#endregion
	}
	#endregion class ClusterData

	#region DistanceData
	/// <summary>
	/// Object Class for distance. The distance is symmetrical and in lower triangular form, so only the 
	/// lower triangular matrix elements are used for saving run-time comparison time. This class is also
	/// used as an interface class for various format of file. No matter upper/lower triangle, with
	/// or without names in the file.
	/// </summary>
	[Serializable]
	public class DistanceData : Data
	{
		/// <summary>
		/// Names and distance must be the same size. The constructor taking a Distance checks this;
		/// the TableData constructor ensures it by taking both from the same square table.
		/// </summary>
		private Distance distance;
		private string[] names;

		public static DistanceData GetToy()
		{
			Distance d = new Distance(4);
			d[1,0]=1;
			d[2,0]=2;
			d[2,1]=3;
			d[3,0]=2;
			d[3,1]=4;
			d[3,2]=5;

			return new DistanceData("DistanceToy", new string[]{"a","b","c","d"}, d);
		}

		#region Type
		public override string Type
		{
			get
			{
				return "Distance";
			}
		}
		#endregion Type

		#region DefaultSummary
		public override string DefaultSummary
		{
			get
			{
				return "Distance data:" + this.names.Length + " observations.";
			}
		}
		#endregion DefaultSummary

		#region Size
		public int Size
		{
			get
			{
				return this.names.Length;
			}
		}
		#endregion Size

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				return new DataSize(this.names.Length, this.names.Length);
			}
		}
		#endregion DataSize

		#region Distance
		public Distance Distance
		{
			get
			{
				return this.distance;
			}
		}
		#endregion Distance

		#region Names
		public string[] Names
		{
			get
			{
				return this.names;
			}
		}
		#endregion Names

		#region GetName(int index)
		public string GetName(int index)
		{
			return this.names[index];
		}
		#endregion GetName(int index)

		#region DistanceData(string name, TableData td)
		// Convert a td to a distance matrix
		public DistanceData(string name, TableData td)
		{
			// Names are taken before the shape checks. Only entries below the diagonal are read,
			// so for a 3 by 3 table only (1,0), (2,0) and (2,1) are used, and the diagonal and
			// upper triangle are ignored.
			this.names = (string[])td.GetRowNames();
			if(td.Rows != td.Cols)
				throw(new Exception("Not a valid distance matrix - not square."));
			this.distance = new Distance(td.Rows);
			for(int i=0;i<td.Rows;i++)
			{
				if(!(td[i].IsNumeric))
					throw(new Exception("Not a valid distance matrix - not numeric."));
				for(int j=0;j<i;j++)
					this.distance[i,j] = (double)td[i,j];
			}
			this.name = name;
		}
		#endregion DistanceData(string name, TableData td)
		
		#region DistanceData(string name, string[] nameList, Distance distanceMatrix)
		public DistanceData(string name, string[] nameList, Distance distance)
		{
			if(nameList.Length != distance.Size)
				throw(new Exception("Invalid constructing distance data, size does not match."));
			this.names = nameList;
			this.distance = distance;
			this.name = name;
		}
		#endregion Constructor DistanceData(string name, string[] nameList, Distance distanceMatrix)

		#region Load(string fileName)
		public static DistanceData Load(string fileName)
		{
			// The object is named after the file without its extension.
			TableData td = TableData.Load(fileName, false, true, true, Constants.DefaultDelim);
			return new DistanceData((new FilePath(fileName)).FileNameNoExt, td);
		}
		#endregion Load(string fileName)

		#region CopyAll
		public void CopyAll()
		{
			Functions.SetClipboard(this.ToTableData().ToTable(false, true, true).ToString());
		}
		#endregion CopyAll

		#region SaveAsTextFile()
		public void SaveAsTextFile()
		{
			// save as text file
			SaveFileDialog sf = new SaveFileDialog();
			sf.Title = "Save as text file";
			sf.Filter = Constants.TextFilter;
			if(sf.ShowDialog()==DialogResult.OK)
			{
				ToTableData().Save(Logger.Empty, false, true, sf.FileName);
			}
			sf.Dispose();
		}
		#endregion SaveAsTextFile()

		#region ToTableData()
		/// <summary>
		/// Builds a full square table with one numeric column per name and reads every (i, j) pair
		/// from the distance object, then sets the row header to "OTU".
		/// </summary>
		public TableData ToTableData()
		{
			TableData td = new TableData();
			for(int i=0;i<distance.Size;i++)
				td.AddColumn(new TDNumericColumn(names[i]));
			for(int i=0;i<distance.Size;i++)
			{
				double[] row = new double[distance.Size];
				for(int j=0;j<row.Length;j++)
					row[j] = this.distance[i, j];
				td.AddRow(names[i], row);
			}
			td.RowHeader = "OTU";
			return td;
		}
		#endregion ToTableData()

		#region ToString
		public override string ToString()
		{
			return this.ToTableData().ToString();
		}
		#endregion ToString

		#region Save(string fileName)
		public void Save(string fileName)
		{
			this.ToTableData().Save(Logger.Empty, false, true, fileName);
		}
		#endregion Save(string fileName)

	}
	#endregion DistanceData

	#region TreeData : Data
	/// <summary>
	/// Holds one or more parsed trees. Save writes one tree per line, and Load splits file content
	/// on semicolons.
	/// </summary>
	[Serializable]
	public class TreeData : Data 
	{
		private TreeList treeList;

        public static TreeData GetToy()
        {
            Tree tree = Tree.Parse("(((a:0.1, b:0.2):1.5, c:1.0):3.0, d:2.0);",true);
            return new TreeData("TreeToy", tree);
        }

		#region Type
		public override string Type
		{
			get
			{
				return "Tree";
			}
		}
		#endregion Type

		#region DefaultSummary
		public override string DefaultSummary
		{
			get
			{
				return "Tree data: " + this.treeList.Count + " trees.";
			}
		}
		#endregion DefaultSummary

		#region DataSize
		public override DataSize DataSize
		{
			get
			{
				return new DataSize(this.treeList.Count);
			}
		}
		#endregion DataSize

		#region Constructor
		public TreeData(string name, TreeList treeList)
		{
			this.treeList = treeList;
			this.name = name;
		}
		/// <summary>
		/// Wraps a single tree in a new one-element list.
		/// </summary>
		public TreeData(string name, Tree tree)
		{
			this.treeList = new TreeList();
			this.treeList.Add(tree);
			this.name = name;
		}
		#endregion Constructor

		#region Count
		public int Count
		{
			get
			{
				return this.treeList.Count;
			}
		}
		#endregion Count

		#region ToTextData()
		public TextData ToTextData()
		{
			string[] trees = new string[this.treeList.Count];
			for(int i=0;i<trees.Length;i++)
				trees[i] = treeList[i].ToString();
			TextData td = new TextData(trees);
			td.Name = this.name;
			return td;
		}
		#endregion ToTextData()

		#region Save(string fileName)
		/// <summary>
		/// Example: 
		/// (((a:0.1, b:0.2):1.5, c:1.0):3.0, d:2.0);
		/// (((a:0.1, b:0.2):1.5, c:1.0):3.0, d:2.0);
		/// </summary>
		public void Save(string fileName)
		{
			// Writes one line per tree, in list order, using each tree's ToString.
			string[] strs = new string[this.treeList.Count];
			int i = 0;
			foreach(Tree t in this.treeList)
				strs[i++] = t.ToString();
			Functions.SaveText(Logger.Empty, fileName, strs);
		}
		#endregion Save(string fileName)

		#region OpenInTreeView
		public void OpenInTreeView()
		{
			// The file is named after this object, or TreeData when unnamed. Repeated calls for
			// the same name overwrite the earlier file.
			string f = FilePath.TempPathName + Constants.FileSep + ((this.name == null) ? "TreeData" : this.name) + ".tre";
			this.Save(f);
			Functions.Open(f);
		}
		#endregion OpenInTreeView

		#region Load(string fileName)
		/// <summary>
		/// Load a file. A tree file looks like that: 
		///	((Apis_mellifera:0.02357586, Bombyx_mori:0.08245771):0.02099875, Tribolium_castaneum:0.3003262,((((Drosophila_melanogaster:0.1355454, (Drosophila_simulans:0.003280181, (Drosophila_yakuba:0.01540702, Drosophila_erecta:0.02033628):0.00523575):0.09620234):0.01545808, Drosophila_pseudoobscura:0.2070134):0.03331544, Drosophila_willistoni:0.3915634):0.007594152, Anopheles_gambiae:0.3405454);
		///	(((Apis_mellifera:0.02357586, Bombyx_mori:0.08245771):0.02099875, Tribolium_castaneum:0.3003262,((((Drosophila_melanogaster:0.1355454, (Drosophila_simulans:0.003280181, (Drosophila_yakuba:0.01540702, Drosophila_erecta:0.02033628):0.00523575):0.09620234):0.01545808, Drosophila_pseudoobscura:0.2070134):0.03331544, Drosophila_willistoni:0.3915634):0.007594152, Anopheles_gambiae:0.3405454);
		/// </summary>
		public static TreeData Load(string fileName)
		{
			// Read in file, turn into a tree
			FilePath fp = new FilePath(fileName);
			string text = fp.Content();
			// Splitting on ";" leaves whitespace-only pieces, such as the text after the final
			// semicolon or a trailing newline. The loop below skips those, so "A;\nB;\n" yields
			// two trees.
			string[] strs = Functions.Split(text, ";");

			TreeList tl = new TreeList();
			foreach(string s in strs)
				if(s.Trim() != string.Empty)
					tl.Add(Tree.Parse(s,true));
			return new TreeData(fp.FileNameNoExt, tl);
		}
		#endregion Load(string fileName)
	}
	#endregion TreeData
}
