/*
 * Wraps file paths and provides text, INI and binary storage formats built on System.IO streams.
 * FilePath supplies path pieces, folder listing and line counting, and its TempPathName is the
 * folder FileArray uses for a scratch file that holds a 1–3 dimensional array of fixed-size
 * elements. TextFileReader and TextFileWriter read and write one delimited record per line, with
 * an optional leading name field. INIFile parses bracketed sections of key=value lines.
 * FileDataWriter stores serialized objects behind a 16-byte header and an index table that it
 * patches in on Close, and FileData reads that layout back object by object.
 */
using System;
using System.IO;

using ZALTERO.Collections;

namespace ZALTERO.IO
{
	// ========================Basic File System========================
	[Serializable]
	public class FilePath
	{
		private FileInfo fileInfo;
        /// <summary>
        /// Filled on the first ExePath access and reused after that.
        /// </summary>
        private static FilePath exePath = null;

        /// <summary>
        /// Characters whose presence makes CheckFileName return false.
        /// </summary>
        public readonly static char[] InvalidCharaters = new char[] { '\\', '/', ':', '*', '?', '\"', '<', '>', '|' };


		public static FilePath ExePath
		{
			get
			{
				if(exePath == null)
					exePath = new FilePath(System.Windows.Forms.Application.ExecutablePath);
				return exePath;
			}
		}

		public static string ExePathName
		{
			get
			{
				return ExePath.PathName;
			}
		}


		/// <summary>
		/// Recomputed and rechecked on every access. The folder is a "Temp" subfolder of the system
		/// temp path and is created when missing.
		/// </summary>
		public static string TempPathName
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "Temp");
				DirectoryInfo tempDir = new DirectoryInfo(path);
				if(!tempDir.Exists)
				{
					// A plain file with the folder's name would block Create, so it is first moved
					// aside under the same name plus ".pm".
					FileInfo fileInfo = new FileInfo(path);
					if(fileInfo.Exists)
						fileInfo.MoveTo(path + ".pm");

					tempDir.Create();
				}
				return tempDir.FullName;
			}
		}

        /// <summary>
        /// An empty name passes. A null name throws, because IndexOfAny is called on it.
        /// </summary>
        public static bool CheckFileName(string fileName)
        {
            return fileName.IndexOfAny(InvalidCharaters) < 0;
        }

        // fo.Transform the file name
        public static void Rename(string path, FO.StringUnary fo)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            FileInfo[] files = dirInfo.GetFiles();

            foreach (FileInfo file in files)
                file.MoveTo(path + @"\" + fo.Transform(file.Name));
        }

        /// <summary>
        /// Returns bare file names from the top level of path only. GetFullNames below returns full
        /// paths instead.
        /// </summary>
        public static string[] GetNames(string path, string searchPattern)
        {
            FileInfo[] fs = new DirectoryInfo(path).GetFiles(searchPattern);
            string[] names = new string[fs.Length];
            for (int i = 0; i < fs.Length; i++)
                names[i] = fs[i].Name;
            return names;
        }

        public static string[] GetFullNames(string path, string searchPattern)
        {
            FileInfo[] fs = new DirectoryInfo(path).GetFiles(searchPattern);
            string[] names = new string[fs.Length];
            for (int i = 0; i < fs.Length; i++)
                names[i] = fs[i].FullName;
            return names;
        }

		public FilePath(FileInfo fileInfo)
		{
			this.fileInfo = fileInfo;
		}

		public FilePath(string fileName)
		{
			this.fileInfo = new FileInfo(fileName);
		}

        public FileInfo FileInfo
        {
            get
            {
                return fileInfo;
            }
        }

		public string PathName
		{
			get
			{
				return fileInfo.DirectoryName;
			}
		}

		public string FileName
		{
			get
			{
				return fileInfo.Name;
			}
		}

		public string FullName
		{
			get
			{
				return fileInfo.FullName;
			}
		}


		/// <summary>
		/// Cuts at the last '.', so "a.b.txt" gives "a.b", ".cfg" gives "", and a name with no dot
		/// is returned whole.
		/// </summary>
		public string FileNameNoExt
		{
			get
			{
				string fileName = fileInfo.Name;
				int i = fileName.LastIndexOf(".");
				if(i >= 0)
					return fileName.Substring(0, i);
				else
					return fileName;
			}
		}

		/// <summary>
		/// Searches the whole full path for the last '.', not just the file name part.
		/// </summary>
		public string FullNameNoExt
		{
			get
			{
				string fileName = fileInfo.FullName;
				int i = fileName.LastIndexOf(".");
				if(i >= 0)
					return fileName.Substring(0, i);
				else
					return fileName;
			}
		}


		/// <summary>
		/// Reloads the file through Functions.LoadText on every access.
		/// </summary>
		public string[] Lines
		{
			get
			{
				string[] lines = Functions.LoadText(this.FullName);
				return lines;
			}
		}
    
	
		/// <summary>
		/// Counts what ReadLine returns, so "a\nb\n" counts 2 and an empty file counts 0. The
		/// finally block closes the reader, which also closes the wrapped streams.
		/// </summary>
		public int CountLines()
		{
			// buffered reader
			StreamReader sr = null;

			int count = 0; // lines loaded
			try
			{
				string line = null;
				sr = new StreamReader(new BufferedStream(new FileStream(this.FullName, FileMode.Open, FileAccess.Read)));
				while((line = sr.ReadLine()) != null)
					count++;
			}
			finally
			{
				if(sr != null)
					sr.Close();
			}
			return count;
		}


		/// <summary>
		/// Counts lines that begin with prefix. An empty prefix matches every line.
		/// </summary>
		public int Count(string prefix)
		{
			// buffered reader
			StreamReader sr = null;

			int count = 0; // lines loaded
			try
			{
				string line = null;
				sr = new StreamReader(new BufferedStream(new FileStream(this.FullName, FileMode.Open, FileAccess.Read)));
				while((line = sr.ReadLine()) != null)
					if(line.StartsWith(prefix))
						count++;
			}
			finally
			{
				if(sr != null)
					sr.Close();
			}
			return count;
		}


		/// <summary>
		/// Reads the whole file as one string, with the same close-in-finally pattern as
		/// CountLines.
		/// </summary>
		public string Content()
		{
			// buffered reader
			StreamReader sr = null;

			string text = null; // lines loaded

			try
			{
				sr = new StreamReader(new BufferedStream(new FileStream(this.FullName, FileMode.Open, FileAccess.Read)));
				text = sr.ReadToEnd();
			}
			finally
			{
				if(sr != null)
					sr.Close();
			}
			return text;
		}
	}


	// ========================Basic File IO========================
	public class TextFileReader : StreamReader
	{
		/// <summary>
		/// Default field separators are tab and comma. The split methods below use whichever array
		/// is current.
		/// </summary>
		private char[] delims = new char[]{'\t', ','};

		public TextFileReader(string fileName) : base(fileName) {}



		public char[] Delims
		{
			get
			{
				return delims;
			}

			set
			{
				delims = value;
			}
		}



		/// <summary>
		/// Always returns exactly lines entries. Entries past end of stream are null.
		/// </summary>
		public string[] ReadLines(int lines)
		{
			string[] result = new string[lines];
			for(int i = 0; i<lines; i++)
				result[i] = this.ReadLine();
			return result;
		}

		
		/// <summary>
		/// Returns null at end of stream. Empty fields from adjacent delimiters are passed on to
		/// the converter unchanged.
		/// </summary>
		public double[] ReadDoubleLine()
		{
			string line = this.ReadLine();

			if(line == null)
				return null;

			string[] ss = line.Split(delims);

			return Functions.ConvertToDoubleArray(ss);
		}


		/// <summary>
		/// header is reset first so that it is null whenever the method returns null at end of
		/// stream.
		/// </summary>
		public double[] ReadDoubleLineWithHeader(out string header)
		{
			header = null;
			string line = this.ReadLine();

			if(line == null)
				return null;

			string[] ss = line.Split(delims);

			// TrimFront takes ss by ref, so only the fields it leaves in ss are converted. Its
			// result, trimmed, becomes the header.
			header = Functions.TrimFront(ref ss);
			header = header.Trim();
		
			return Functions.SafeToDoubleArray(ss);
		}

		public int[] ReadIntLine()
		{
			string line = this.ReadLine();

			if(line == null)
				return null;

			string[] ss = line.Split(delims);

			return Functions.ConvertToIntArray(ss);
		}

		public string[] ReadStringLine()
		{
			string line = this.ReadLine();
			if(line == null)
				return null;
			return line.Split(delims);
		}

		/// <summary>
		/// Reading past end of stream is harmless here, since ReadLine just returns null.
		/// </summary>
		public void SkipLines(int lines)
		{
			for(int i = 0; i < lines; i++)
				this.ReadLine();
		}
	}


	// ========================Basic File IO========================
	public class TextFileWriter : StreamWriter
	{

		public TextFileWriter(string fileName) : base(fileName)
		{
		}

		public void WriteLines(string[] lines)
		{
			for(int i = 0; i<lines.Length; i++)
				this.WriteLine(lines[i]);
		}


		/// <summary>
		/// Writes the name, a tab, then the values from Functions.ToString. The -1 argument is
		/// passed through as is.
		/// </summary>
		public void WriteLine(VectorData vd)
		{
			this.Write(vd.Name + "\t");
			string s = Functions.ToString((double[])vd, -1);
			this.WriteLine(s);
		}

		public void WriteLine(Subset s)
		{
			this.Write(s.Name + "\t");
			string line = Functions.ToString((int[])s, "\t");
			this.WriteLine(line);
		}

		public void WriteLine(Factor f)
		{
			this.Write(f.Name + "\t");
			string line = Functions.ToString((string[])f, "\t");
			this.WriteLine(line);
		}

		/// <summary>
		/// The double cast selects the ICollection overload of Functions.ToString for the bool
		/// values.
		/// </summary>
		public void WriteLine(Logical l)
		{
			this.Write(l.Name + "\t");
			string line = Functions.ToString((System.Collections.ICollection)(bool[])l, "\t");
			this.WriteLine(line);
		}

		/// <summary>
		/// Unlike the overloads above, this writes no leading name field.
		/// </summary>
		public void WriteLine(System.Collections.ICollection c)
		{
			string line = Functions.ToString(c, "\t");
			this.WriteLine(line);
		}
	}


	// ========================INI File========================
	public class INIFile
	{
		private string fileName;
		private Section[] sections;

		/// <summary>
		/// Reads the whole file in the constructor. Lines are trimmed, blank lines are dropped, and
		/// lines before the first '[' line are ignored. If no '[' line exists, the result is zero
		/// sections.
		/// </summary>
		public INIFile(string fileName)
		{
			this.fileName = fileName;
			StreamReader sr = new StreamReader(fileName);

			System.Collections.ArrayList list = new System.Collections.ArrayList();
			try
			{
				string line = null;
				StringList ss = new StringList();
				bool startedSection = false;

				while((line = sr.ReadLine()) != null)
				{
					line = line.Trim();

					if(line == "")
						continue;

					// A '[' line flushes the lines gathered so far as one section. It is then
					// added itself, so every section's first line is its header. Example: "x=1",
					// "[a]", "k=v", "[b]" gives section a holding k=v and section b, and x=1 is
					// dropped.
					if(line.StartsWith("["))
					{
						startedSection = true;
						if(ss.Count > 0)
						{
							list.Add(new Section(ss.ToArray()));
							ss.Clear();
						}
					}
					if(startedSection)
						ss.Add(line);
				}

				// Flushes the last section, which no following '[' line would flush.
				if(startedSection && ss.Count > 0)
					list.Add(new Section(ss.ToArray()));
			
				sections = (Section[])list.ToArray(typeof(Section));
			}
			finally
			{
				sr.Close();
			}
		}


		/// <summary>
		/// A section's key=value pairs live in the base Dictionary. Lines without '=' are kept in
		/// Lines in their original order.
		/// </summary>
		public class Section : Dictionary
		{
			private string name;
			private string[] lines;

			public string Name { get { return name; } }
			public string[] Lines { get { return lines; } }

			/// <summary>
			/// Returns null when the base lookup yields null. Otherwise it casts the stored value
			/// to string.
			/// </summary>
			public string this[string key]
			{
				get
				{
					object o = base[key];
					if(o == null)
						return null;
					return (string)o;
				}
			}


			internal Section(string[] lines)
			{
				string t = lines[0];
				StringList others = new StringList();
				
				// Strips brackets, spaces and tabs from both ends, so "[ main ]" becomes "main".
				this.name = t.Trim(new char[]{'[', ' ', '\t', ']'});

				for(int i = 1; i < lines.Length; i++)
				{
					string line = lines[i];
					// Splits at the first '=' only, with no further trimming. "a=b=c" gives key
					// "a" and value "b=c", and "k = v" gives key "k " and value " v".
					int j = line.IndexOf('=');
					if(j < 0)
						others.Add(line);
					else
					{
						string key = line.Substring(0, j);
						string value = line.Substring(j+1);
						base.Add(key, value);
					}
				}

				this.lines = others.ToArray();
			}
			
		}

		public string FileName {get { return fileName; } }
		public int SectionNo {get { return sections.Length; } }
		public Section this[int index] { get { return sections[index]; } }
	}





	// ========================Basic File Array========================
	public class FileArray
	{
		/// <summary>
		/// A random GUID that names the scratch file. Close rebuilds the path from it to delete the
		/// file.
		/// </summary>
		private string id;
		private BufferedStream buf;
		private BinaryReader reader;
		private BinaryWriter writer;

		/// <summary>
		/// Element width in bytes. The int and float methods require 4 and the double methods
		/// require 8, so set SizeOf to 8 before using doubles. Changing it after writing moves
		/// every computed offset.
		/// </summary>
		private int sizeOf = 4;
		private int size1 = 1;
		private int size2 = 1;
		private int size3 = 1;
		private int rank = 1;

		public int SizeOf {get { return sizeOf; } set { sizeOf = value; } } //assume that values are uniform in byte size

		public int Size1 { get { return size1; } }
		public int Size2 { get { return size2; } }
		public int Size3 { get { return size3; } }

		public int Rank { get { return rank; } }

		public FileArray(int size1)
		{
			this.size1 = size1;
			rank = 1;
			Assign();
		}
		
		
		public FileArray(int size1, int size2)
		{
			this.size1 = size1;
			this.size2 = size2;
			rank = 2;
			Assign();
		}
		
		public FileArray(int size1, int size2, int size3)
		{
			this.size1 = size1;
			this.size2 = size2;
			this.size3 = size3;
			rank = 3;
			Assign();
		}


		/// <summary>
		/// FileMode.Create truncates any existing file of that name. reader and writer share one
		/// BufferedStream, so they share its position and buffer.
		/// </summary>
		private void Assign()
		{
			id = Guid.NewGuid().ToString("N");
            FileStream fs = new FileStream(FilePath.TempPathName + @"\" + id + ".tmp", FileMode.Create);
			buf = new BufferedStream(fs);
			reader = new BinaryReader(buf);
			writer = new BinaryWriter(buf);
		}

		/// <summary>
		/// Closes the writer, reader and buffer, then deletes the scratch file, which needs all
		/// handles released first.
		/// </summary>
		public void Close()
		{
			if(writer != null)
				writer.Close();
			
			if(reader != null)
				reader.Close();

			if(buf != null)
				buf.Close();

            FileInfo fi = new FileInfo(FilePath.TempPathName + @"\" + id + ".tmp");
			if(fi.Exists)
				fi.Delete();
		}


		/// <summary>
		/// Checks only the number of indices (rank minus one), not their ranges. The layout is
		/// row-major. For example, with rank 3, sizes 2×3×4 and SizeOf 8, element (1,2,3) sits at
		/// (1·12 + 2·4 + 3)·8 = 184. The long casts keep the products in 64 bits.
		/// </summary>
		private void Locate(int index, params int[] indices)
		{
			if(indices.Length != rank - 1)
				throw new Exception("Invalid access to file array.");

			switch(indices.Length)
			{
				case 0:
					buf.Seek((long)index * sizeOf, SeekOrigin.Begin);
					break;
				case 1:
					buf.Seek(((long)index * size2 + indices[0]) * sizeOf, SeekOrigin.Begin);
					break;
				case 2:
					buf.Seek(((long)index * size2 * size3 + (long)indices[0] * size3 + indices[1]) * sizeOf, SeekOrigin.Begin);
					break;
			}
		}


		public Int32 ReadInt32(int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);
			return reader.ReadInt32();
		}
	
		public void WriteInt32(Int32 val, int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);
			writer.Write(val);
		}


		/// <summary>
		/// Reads length consecutive values from the located element, so a run can cross into the
		/// next row. Reading past the written end of the file throws EndOfStreamException.
		/// </summary>
		public int[] ReadIntArray(int length, int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);

			int[] vals = new Int32[length];
			for(int i = 0; i < vals.Length; i++)
				vals[i] = reader.ReadInt32();
			return vals;
		}
	
		/// <summary>
		/// Writes vals contiguously starting at the located element, in the same row-major order as
		/// Locate.
		/// </summary>
		public void WriteIntArray(int[] vals, int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);

			for(int i = 0; i < vals.Length; i++)
				writer.Write(vals[i]);
		}


		public float ReadFloat(int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);
			return reader.ReadSingle();
		}
	
		public void WriteFloat(float val, int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);
			writer.Write(val);
		}


		public float[] ReadFloatArray(int length, int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);

			float[] vals = new float[length];
			for(int i = 0; i < vals.Length; i++)
				vals[i] = reader.ReadSingle();
			return vals;
		}
	
		public void WriteFloatArray(float[] vals, int index, params int[] indices)
		{
			if(sizeOf != 4)
				throw new Exception("Invalid mode.");
			Locate(index, indices);

			for(int i = 0; i < vals.Length; i++)
				writer.Write(vals[i]);
		}



		public double ReadDouble(int index, params int[] indices)
		{
			if(sizeOf != 8)
				throw new Exception("Invalid mode.");
			Locate(index, indices);
			return reader.ReadDouble();
		}
	
		public void WriteDouble(double val, int index, params int[] indices)
		{
			if(sizeOf != 8)
				throw new Exception("Invalid mode.");
			Locate(index, indices);
			writer.Write(val);
		}


		public double[] ReadDoubleArray(int length, int index, params int[] indices)
		{
			if(sizeOf != 8)
				throw new Exception("Invalid mode.");
			Locate(index, indices);

			double[] vals = new double[length];
			for(int i = 0; i < vals.Length; i++)
				vals[i] = reader.ReadDouble();
			return vals;
		}
	
		public void WriteDoubleArray(double[] vals, int index, params int[] indices)
		{
			if(sizeOf != 8)
				throw new Exception("Invalid mode.");
			Locate(index, indices);

			for(int i = 0; i < vals.Length; i++)
				writer.Write(vals[i]);
		}

	}



	// ========================Basic File Data========================
	public class FileData
	{
		/// <summary>
		/// Written as the first Int32 by FileDataWriter.Close and checked on open.
		/// </summary>
		public readonly static int MagicNumber = 2001726;

		private string fileName;
		private BinaryReader br;

		/// <summary>
		/// starts and lens are parallel arrays: the byte offset and byte length of each stored
		/// object.
		/// </summary>
		private long[] starts;
		private int[] lens;



		/// <summary>
		/// Requires more than 16 bytes and the magic number first. A writer that was never closed
		/// leaves 0 there, and a file with zero objects is exactly 16 bytes long, so both are
		/// reported invalid.
		/// </summary>
		public static bool IsValidData(string fileName)
		{
			//	header		= 4-byte Int32 integer
			//	start		= 8-byte long integer
			//	byte count	= 4-byte Int32 integer

			FileStream fs = new FileStream(fileName, FileMode.Open);
			if(fs.Length <= 16) // at least the essential header one object stream must be there
			{
				fs.Close();
				return false;// format does not even match
			}

			BinaryReader br = new BinaryReader(fs);
			int header = br.ReadInt32();
			bool ok = header == MagicNumber;

			fs.Close();
			br.Close();

			return ok;
		}		

		/// <summary>
		/// Reads the 16-byte header: magic number, object count, then the offset of the index
		/// table. It then loads count entries of 8-byte start plus 4-byte length from that offset.
		/// br stays open for LoadObjectBytes.
		/// </summary>
		protected FileData(string fileName)
		{
			this.fileName = fileName;

			//	header		= 4-byte Int32 integer
			//	count		= 4-byte Int32 integer
			//	start		= 8-byte long integer
			//	byte count	= 4-byte Int32 integer
			FileStream fs = new FileStream(fileName, FileMode.Open);
			BufferedStream buf = new BufferedStream(fs);

			br = new BinaryReader(buf);

			int header = br.ReadInt32();
			if(header != MagicNumber)
				throw new Exception("Invalid/corrupted data format.");

			int count = br.ReadInt32();
			long location = br.ReadInt64();

			buf.Seek(location, SeekOrigin.Begin);

			starts = new long[count];
			lens = new int[count];

			for(int i = 0; i<count; i++)
			{
				starts[i] = br.ReadInt64();
				lens[i] = br.ReadInt32();
			}
		}

        private FileData()
        {
        }

		/// <summary>
		/// Seeks to the object's recorded start and reads its recorded length. ReadBytes may return
		/// fewer bytes if the stream ends early.
		/// </summary>
		protected byte[] LoadObjectBytes(int objIndex)
		{
			if(objIndex < 0 || objIndex >= this.Count)
				throw new Exception("Invalid index");

			long start = starts[objIndex];
			int len = lens[objIndex];

			br.BaseStream.Seek(start, SeekOrigin.Begin);
			byte[] bs = br.ReadBytes(len);

			return bs;
		}

		/// <summary>
		/// Deserializes one object's bytes with BinaryFormatter, with its Binder set to
		/// KnownTypesBinder.
		/// </summary>
		protected object LoadObject(int objIndex)
		{		
			byte[] bs = LoadObjectBytes(objIndex);

			MemoryStream memStream = new MemoryStream(bs);
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new KnownTypesBinder() };

			object obj = bf.Deserialize(memStream);

			return obj;
		}


		public string FileName { get { return fileName; } }
		public string Name { get { return new FilePath(fileName).FileNameNoExt; } }

		protected int Count { get { return lens.Length; } }

		public void Close()
		{
			if(br != null)
				br.Close();
		}
	}



	public class FileDataWriter
	{
		// file format
		//	header		= 4-byte Int32 integer
		//	... body
		//	count		= 4-byte Int32 integer
		//	start		= 8-byte long integer
		//	byte count	= 4-byte Int32 integer
		private string fileName;
		/// <summary>
		/// Writes straight to the FileStream, so BaseStream.Position gives each object's offset.
		/// </summary>
		private BinaryWriter bw;
		private IntList lenList;
		private LongList startList;


		/// <summary>
		/// Writes every element in array order, then closes the file, which completes the header.
		/// </summary>
		public static void Save(string fileName, object[] objs)
		{
			FileDataWriter fw = new FileDataWriter(fileName);
			for(int i = 0; i<objs.Length; i++)
				fw.Add(objs[i]);
			fw.Close();
		}




		/// <summary>
		/// Reserves the 16-byte header with zeros. Close overwrites them once the count and table
		/// offset are known.
		/// </summary>
		public FileDataWriter(string fileName)
		{
			this.fileName = fileName;
			this.lenList = new IntList();
			this.startList = new LongList();

			FileStream fs = new FileStream(fileName, FileMode.Create);
			bw = new BinaryWriter(fs);
			bw.Write(0);				// header
			bw.Write(0);				// object count
			bw.Write(0L);				// writing object start location
		}


		/// <summary>
		/// Serializes obj directly after the previous one and records its start and its byte length
		/// as the change in position. For example, the first object starts at 16, and if it takes
		/// 100 bytes the next starts at 116.
		/// </summary>
		public void Add(object obj)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf
							= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			long currentPos = bw.BaseStream.Position;

			startList.Add(currentPos);
		
			bf.Serialize(bw.BaseStream, obj);
		
			int lenBytes = (int)(bw.BaseStream.Position - currentPos);
			lenList.Add(lenBytes);
		}
	
		
		public void AddRange(System.Collections.ICollection objs)
		{
			foreach(object obj in objs)
				this.Add(obj);
		}
	
		
		public void Close()
		{
			long I = bw.BaseStream.Position;
			for(int i = 0; i<lenList.Count; i++)
			{
				// write in bulk at the end
				bw.Write(startList[i]);
				bw.Write(lenList[i]);
			}

			// write into the begin
			bw.BaseStream.Seek(0, SeekOrigin.Begin);
			bw.Write(FileData.MagicNumber);	// header
			bw.Write(lenList.Count);			// object count
			bw.Write(I);				// new location of writing objects
			
			bw.BaseStream.Close();
			bw.Close();
		}
	}
}
