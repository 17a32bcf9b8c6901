/*
 * Wraps a string array with an optional name, offering lookup, filtering by Subset or Logical
 * masks, set-like operators and concatenation, plus loaders that build ropes from a text file or a
 * bracket-sectioned file. The plain array constructors and the string[] conversion keep the
 * caller's array itself, so changes made through either side are seen by both. The sorted flag,
 * set by the sorting constructor or Sort, switches the string indexer to binary search. Custom
 * serialization flattens all strings into one char array with a parallel length array.
 */
namespace ZALTERO.Collections
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;

	[ Serializable( ) ]
	public sealed class Rope : IComparable, INamedArray, ISerializable, ICloneable
	{
		private string name;
		private string[] data;

		/// <summary>
		/// Pours the strings of every rope into a Set built as a sorted set and makes a new unnamed
		/// Rope from its keys.
		/// </summary>
		public static Rope UniqueSet(Rope[] ropes)
		{
			Set set = new Set(SetType.SortedSet);

			for(int i=0; i<ropes.Length; i++)
				set.AddRange((string[])ropes[i]);

			return new Rope(Functions.CopyToStringArray(set.Keys));
		}

		/// <summary>
		/// Loads the contents of a flatfile into a Rope object.
		/// </summary>
		/// <param name="fileName">Path and name of the file to open.</param>
		/// <returns>Rope object loaded with the file elements.</returns>
		public static Rope Load(string fileName)
		{
			return new Rope(Functions.LoadText(fileName));
		}

		/// <summary>
		/// Loads a ini file into a collection of Rope objects.
		/// Each property of the properties will be used as the title of the list.
		/// </summary>
		/// <param name="fileName">Name of the file</param>
		/// <returns>A collection of Rope objects.</returns>
		public static Rope[] LoadLists(string fileName)
		{
			// Trimmed blank lines are skipped; a line starting with "[" closes the section
			// gathered so far and becomes the first line of the next one, where Section turns it
			// into the title.
			StreamReader sr = new StreamReader(fileName);
			ArrayList sectionList = new ArrayList();

			try
			{
				string line = null;
				StringList currentSection = new StringList();
				bool useContext = false;

				while((line = sr.ReadLine()) != null) 
				{
					line = line.Trim();

					if (line == "") continue;

					if (line.StartsWith("["))
					{
						useContext = true;
						if (currentSection.Count != 0)
						{
							sectionList.Add(new Section(currentSection.ToArray()));
							currentSection.Clear();
						}
					}
					
					currentSection.Add(line);
				}

				// The last section is kept only when at least one header was seen, so a file
				// without any "[" line gives an empty array.
				if (useContext && currentSection.Count != 0)
					sectionList.Add(new Section(currentSection.ToArray()));

				Rope[] ropes = new Rope[sectionList.Count];

				for(int i=0; i<ropes.Length; i++)
				{
					Section section = (Section)sectionList[i];
					ropes[i] = new Rope(section.Names, section.Title);
				}

				return ropes;
			}
			finally
			{
				sr.Close();
			}
		}

		/// <summary>
		/// Cross multiplies the two list 
		/// </summary>
		/// <param name="names1">First collection.</param>
		/// <param name="names2">Second collection.</param>
		/// <param name="connector">String that is used between two names.</param>
		public static Rope Multiply(Rope names1, Rope names2, string connector)
		{
			// Pairs every element of names1 with every element of names2 in that order: {a, b} and
			// {x, y} with "-" give a-x, a-y, b-x, b-y.
			string[] names = new string[names1.Length * names2.Length];
			
			int j = 0;

			for(int i=0; i<names1.Length; i++)
				for(int k=0; k<names2.Length; k++)
					names[j++] = names1[i] + connector + names2[k];

			return new Rope(names);
		}

		private bool sorted = false;
		/// <summary>
		/// Caches GetHashCode; -1 marks a hash not yet computed.
		/// </summary>
		private int hashCode = -1;

		private Rope()
		{
		}

		public Rope(string[] sArray)
		{
			data = sArray;
		}

		public Rope(string[] sArray, string name)
		{
			data = sArray;
			this.name = name;
		}

		public Rope(string[] sArray, bool sort)
		{
			if (sort)
			{
				sorted = true;
				data = Functions.Copy(sArray);
				Array.Sort(data);
			}
			else
				data = sArray;
		}

		public Rope(int length)
		{
			data = new string[length];
		}

		/// <summary>
		/// Totals the lengths first, then copies each rope into place in order.
		/// </summary>
		public Rope(Rope[] lists)
		{
			int length = 0, i;

			for(i=0; i < lists.Length; i ++) length += lists[i].Length;

			int start = 0;

			data = new string[length];

			for(i=0; i < lists.Length; i ++) 
			{
				int n = lists[i].Length;
				Array.Copy((string[])lists[i], 0, data, start, n);
				start += n;
			}
		}

		/// <summary>
		/// Rebuilds each string from the shared char array by walking the length array; a length of
		/// zero yields string.Empty.
		/// </summary>
		private Rope(SerializationInfo info, StreamingContext context)
		{			
			name = (string) info.GetValue(@"Name", typeof(string));
			
			int[] lengthArray = (int[]) info.GetValue(@"LengthArray", typeof(int[]));
						
			char[] value = (char[]) info.GetValue(@"Value", typeof(char[]));
						
			int start = 0;

			data = new string[lengthArray.Length];

			for(int i=0; i<lengthArray.Length; i++)
			{
				int length = lengthArray[i];

				if (length == 0)
					data[i] = string.Empty;
				else
					data[i] = new string(value, start, length);

				start += length;
			}
		}

		/// <summary>
		/// A null element is written with length 0, so {"ab", null, "c"} becomes lengths [2, 0, 1]
		/// and chars "abc", and comes back as {"ab", "", "c"}.
		/// </summary>
		public void GetObjectData(
			SerializationInfo info, StreamingContext context) 
		{
			int[] lengthArray = new int[data.Length];
			
			for(int i=0; i<data.Length;i++)
				if (data[i] == null)
					lengthArray[i] = 0;
				else
					lengthArray[i] = data[i].Length;

			char[] value = new char[Functions.Sum(lengthArray)];

			int start = 0;

			for(int i=0; i<data.Length; i++)
			{
				int length = lengthArray[i];				
			
				if (length == 0) continue;

				data[i].CopyTo(0, value, start, length);
				start += length;
			}

			info.AddValue(@"Name", name);
			info.AddValue(@"LengthArray", lengthArray);
			info.AddValue(@"Value", value);
		}

		public void Sort()
		{
			Array.Sort(data);
			sorted = true;
		}

		public static implicit operator string[](Rope strs)
		{
			return strs.data;
		}

		/// <summary>
		/// Hashes the concatenation of all elements, so {"ab", "c"} and {"a", "bc"} get the same
		/// hash.
		/// </summary>
		public override int GetHashCode()
		{	
			if (hashCode == -1)
			{
				StringBuilder sb = new StringBuilder();
				for(int i=0; i< data.Length; i++)
					sb.Append(data[i]);
				
				hashCode = sb.ToString().GetHashCode();
			}
			return hashCode;
		}

		public override bool Equals(object obj)
		{
			Rope other = obj as Rope;
			return Functions.Equals(data, other.data);
		}

		public override string ToString()
		{
			return Functions.ToString(data, Constants.Comma);
		}

		public int CompareTo(object obj)
		{
			Rope other = obj as Rope;

			return Functions.Compare(data, other.data);
		}

		public int Length
		{
			get
			{
				return data.Length;
			}
		}
	
		/// <summary>
		/// On a sorted rope Array.BinarySearch gives a negative number when the string is missing.
		/// </summary>
		public int this[string str] 
		{
			get
			{
				if (sorted)
					return Array.BinarySearch(data, str);
				else
					return Functions.IndexOf(data, str);
			}
		}
	
		public string this[int index] 
		{
			get
			{
				return data[index];
			}
		}

		public object Get(int index)
		{
			return data[index];
		}

		public Rope this[Subset subset] 
		{
			get
			{
				return new Rope(Functions.SubArray(data, subset), name);
			}
		}

		public INamedArray Get(Subset subset)
		{
			return this[subset];
		}

		public int CountIf(If.StringPredicator fo)
		{
			return Functions.CountIf(data, fo);
		}

		public Logical If(If.StringPredicator fo)
		{
			return Functions.If(data, fo);
		}

		/// <summary>
		/// The mask must match the rope's length; TrueNo sizes the result, which keeps the original
		/// order.
		/// </summary>
		public Rope this[Logical logical]
		{
			get
			{
				if (logical.Length != this.Length)
					throw new Exception("Logical vector does not match the size.");

				string[] array = new string[logical.TrueNo];

				int j = 0;

				for(int i=0; i<data.Length;i++)
					if (logical[i])
						array[j++] = data[i];

				return new Rope(array);
			}
		}

		/// <summary>
		/// Keeps the elements of x that are absent from a sorted copy of y, duplicates in x
		/// included: {a, b, c} minus {b, d} gives {a, c}.
		/// </summary>
		public static Rope operator - (Rope x, Rope y)
		{
			string[] xy = Functions.Copy(y.data);
			Array.Sort(xy);
			
			bool[] subset = new bool[x.Length];
			
			for(int i=0; i< subset.Length; i++)
				if (Array.BinarySearch(xy, x.data[i]) < 0)
					subset[i] = true;
			
			return x[new Subset(subset)];
		}
		
		/// <summary>
		/// Keeps the elements of x that occur in y, in x's order.
		/// </summary>
		public static Rope operator & (Rope x, Rope y)//  Intersect
		{
			string[] xy = Functions.Copy(y.data);
			Array.Sort(xy);
			
			bool[] subset = new bool[x.Length];
			
			for(int i=0; i< subset.Length; i++)
				if (Array.BinarySearch(xy, x.data[i]) >= 0)
					subset[i] = true;
			
			return x[new Subset(subset)];
		}
		
		public static Rope operator + (Rope x, Rope y)
		{
			Rope[] ropes = new Rope[2];
			ropes[0] = x;
			ropes[1] = y;

			return new Rope(ropes);
		}

		/// <summary>
		/// Elements of x not in y, followed by all of y: {a, b, c} and {b, d} give {a, c, b, d}.
		/// </summary>
		public static Rope operator | (Rope x, Rope y)
		{
			string[] xy = Functions.Copy(y.data);
			Array.Sort(xy);
			
			bool[] subset = new bool[x.Length];
			
			for(int i=0; i< subset.Length; i++)
				if (Array.BinarySearch(xy, x.data[i]) < 0)
					subset[i] = true;
			
			Rope[] ropes = new Rope[2];
			ropes[0] = x[new Subset(subset)];
			ropes[1] = y;

			return new Rope(ropes);
		}
		
		public IEnumerator GetEnumerator()
		{
			return data.GetEnumerator();
		}

		public Rope Unique()
		{
			return new Rope(Functions.Unique(this.data), name);
		}

		public string Name 
		{
			get
			{
				return (name == null ? "Rope" : name);
			}
			set
			{
				name = value;
			}
		}
		
		public string[] ToStringArray()
		{
			return this.data;
		}
	
		/// <summary>
		/// Unlike ToStringArray, which returns the field itself, this goes through Functions.Copy.
		/// </summary>
		public Array ToArray()
		{
			return Functions.Copy(this.data);
		}

		public ITDColumn ToColumn()
		{
			return new TDStringColumn(name, data);
		}
	
		public object Clone()
		{			
			Rope that = new Rope();

			that.name = name;
			that.sorted = this.sorted;
			that.name = this.name;
			that.data = Functions.Copy(data);

			return that;
		}

		private class Section
		{
			private string title;
			private string[] names;

			public string Title
			{
				get
				{
					return title;
				}
			}

			public string[] Names
			{
				get
				{
					return names;
				}
			}

			/// <summary>
			/// Strips brackets, spaces and tabs from the header, so "[ Colors ]" gives the title
			/// "Colors"; the lines after it become the names.
			/// </summary>
			internal Section( string[] lines )
			{
				string firstLine = lines[0];
				StringList sList = new StringList();

				// Get title
				title = firstLine.Trim(new char[]{'[', ' ', '\t', ']'});	

				// Remove empty lines,
				for(int i=1; i<lines.Length; i++)
				{					
					string str = lines[i];

					if (str != "") sList.Add(str);
				}

				names = sList.ToArray();
			}
		}
	}
}
