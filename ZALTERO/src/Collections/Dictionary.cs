using System;

namespace ZALTERO.Collections
{
	/// <summary>
	/// A collection of key-value pairs, fully serializable 
	/// </summary>
	[Serializable()]
	public class Dictionary:System.Collections.SortedList
	{
		#region Load and save

		/// <summary>
		/// Load dictionary object from specified file.
		/// </summary>
		/// <param name="objectFileName"></param>
		/// <returns>If file does not exist or has invalid format, null is returned.</returns>
		static public Dictionary LoadObject(string objectFileName)
		{
			System.IO.Stream sr=null;
			try
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder=new ZALTERO.IO.KnownTypesBinder() };
				sr=new System.IO.BufferedStream(new System.IO.FileStream(objectFileName,System.IO.FileMode.Open,System.IO.FileAccess.Read));
				Dictionary ds = bf.Deserialize(sr) as Dictionary;
				return ds;
			}
			catch(Exception)
			{
				return null;
			}
			finally
			{
				if(sr!=null)
					sr.Close();
			}
		}

		#endregion

		#region Index and order

		/// <summary>
		/// Return sequentially-ordered Dictionary according to keys in c.
		/// </summary>
		/// <param name="c">A collection of keys</param>
		/// <returns>sequentially-ordered Dictionary</returns>
		static public Dictionary Index(System.Collections.ICollection c)
		{
			Set set=new Set(c,SetType.SortedSet);
			Dictionary dic = new Dictionary();
			int index=0;
			for(int i=0;i<set.Count;i++)
				dic.Add(set[i],index++);
			return dic;
		}

		/// <summary>
		/// Return sequentially-ordered Dictionary according to keys in c.
		/// </summary>
		/// <param name="c">A collection of keys</param>
		/// <returns>sequentially-ordered Dictionary</returns>
		static public Dictionary Order(System.Collections.ICollection c)
		{
			System.Collections.IEnumerator en=c.GetEnumerator();
			en.Reset();
			Dictionary dic = new Dictionary();
			int index=0;
			for(int i=0;i<c.Count;i++)
			{
				en.MoveNext();
				dic.Add(en.Current,index++);
			}
			return dic;
		}

		#endregion 

		#region Load dictionary from string

		/// <summary>
		/// Load dictionary from raw file. 
		/// </summary>
		/// <param name="fileName">Dictinary file name</param>
		/// <returns>Dictionary object</returns>
		static public Dictionary LoadFile(string fileName)
		{
			return Dictionary.Load(new ZALTERO.IO.FilePath(fileName).Content());
		}

		/// <summary>
		/// Load dictionary from a script. Items are separated with space, tab,
		/// semicolon. 
		/// </summary>
		/// <param name="script">Dictinary script. </param>
		/// <returns>Dictionary object</returns>
		/// <example>
		/// Dictionary dic=Dictionary.Load("a=2.4;b=6");
		/// double a=dic.GetDoubleValue("a");
		/// </example>
		static public Dictionary Load(string script)
		{
			string[] items=Functions.ParseStatement(script);
			Dictionary dic=new Dictionary();
			for(int i=0;i<items.Length;i++)
			{
				int eqIndex=items[i].IndexOf("=");
				if(eqIndex<=0)
					continue;
				string key=items[i].Substring(0,eqIndex);
				string val=items[i].Substring(eqIndex+1);
				dic.Add(key.Trim(),val.Trim());
			}
			return dic;
		}

		
		#endregion

		#region Initializer

		/// <summary>
		/// Construct an emty dictionary
		/// </summary>
		public Dictionary()
			:base()
		{
		}

		#endregion

		#region Save

		/// <summary>
		/// Save the object to the specified file
		/// </summary>
		/// <param name="objectFileName">File name</param>
		public void SaveObject(string objectFileName)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.Stream sr=null;
			try
			{
				sr=new System.IO.FileStream(objectFileName, System.IO.FileMode.Create);
				bf.Serialize(sr, this);
			}
			finally
			{
				if(sr!=null)
					sr.Close();
			}
		}

		#endregion

		#region Override



		/// <summary>
		/// Set or get attribute. If the attribute is not found when setting, 
		/// an new attribute is created.
		/// <example>
		/// For example:
		/// <code>dic["aaa"]="1"; n=System.Convert.ToInt32(dic["aaa"]);</code>
		/// </example> 
		/// </summary>
		/// <param name="key">Key of attribute</param>
		/// <returns>Value of key</returns>
		public new object this[object key]
		{
			get{return base[key];}
			set
			{
				if(this.ContainsKey(key))
					base[key]=value;
				else base.Add(key,value);
			}
		}

		/// <summary>
		/// Add a key-value pair to the dictionary
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="val">The value</param>
		public override void Add(object key,object val)
		{
			if(this.ContainsKey(key))
				base[key]=val;
			else base.Add(key,val);
		}


		/// <summary>
		/// Add a series of key-value pairs from another dictionary
		/// </summary>
		/// <param name="dic">The dictionary to be added</param>
		public void AddRange(System.Collections.IDictionary dic)
		{
			foreach(System.Collections.DictionaryEntry de in dic)
				Add(de.Key,de.Value);
		}

		/// <summary>
		/// Get keys as strings
		/// </summary>
		/// <returns></returns>
		public string[] GetStringKeys()
		{
			return Functions.ToStringArray(this.Keys);
		}

		/// <summary>
		/// Get keys as integers
		/// </summary>
		/// <returns></returns>
		public int[] GetIntKeys()
		{
			int[] iKey=new int[this.Count];
			for(int i=0;i<this.Count;i++)
				iKey[i]=(int)this.GetKey(i);
			return iKey;
		}
		#endregion

		#region Getting values
		/// <summary>
		/// Get an option value.
		/// If the option is not found, the default value is returned.
		/// Object key.
		/// </summary>
		/// <param name="key">Key of the value</param>
		/// <param name="defaultValue">Default value for key</param>
		/// <returns>Value of the key</returns>
		public object GetValue(object key,object defaultValue)
		{
			object obj=base[key];
			if(obj==null)
				return defaultValue;

			return obj;
		}


		/// <summary>
		/// Get an option value.
		/// If the option is not found, an exception will be thrown.
		/// Object key.
		/// </summary>
		/// <param name="key">Key of the value</param>
		/// <returns>Value of the key</returns>
		public object GetValue(object key)
		{
			object obj=base[key];
			if(obj==null)
				throw(new Exception("The following field is required:"+key.ToString()));
			return obj;
		}

		/// <summary>
		/// Get a value in Int32 type. When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public int GetIntValue(object key)
		{
			object obj=GetValue(key);
			try
			{
			return Convert.ToInt32(obj);
			}
			catch(Exception)
			{
				throw(new Exception("Numeric value is required for field:"+key.ToString()));
			}
		}

		/// <summary>
		/// Get a value in Int32 type. If the key does not exist, it return the default value.
		/// When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">Default values if vaule is not found</param>
		/// <returns>Value</returns>
		public int GetIntValue(object key,int defaultValue)
		{
			object obj=base[key];
			if(obj==null)
				return defaultValue;
			return Convert.ToInt32(obj);
		}

		/// <summary>
		/// Get a value in Double type. When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public double GetDoubleValue(object key)
		{
			object obj=GetValue(key);
			try
			{
				// Check for percentage
				if(obj is string)
				{
					string s=obj as string;
					if(s.EndsWith("%"))
						return Convert.ToDouble(s.Substring(0,s.Length-1))/100;
				}
				
				return Convert.ToDouble(obj);
			}
			catch(ArgumentException)
			{
				throw(new ArgumentException("Numeric value is required for field:"+key.ToString()));
			}
		}


		/// <summary>
		///  Get a value in Double type. If the key does not exist, it return the default value.
		///  When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">Default values if vaule is not found</param>
		/// <returns>Value</returns>
		public double GetDoubleValue(object key,double defaultValue)
		{
			object obj=base[key];
			if(obj==null)
				return defaultValue;
			return Convert.ToDouble(obj);
		}

		/// <summary>
		/// Get a value in Boolean type. When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public bool GetBoolValue(object key)
		{
			object obj=GetValue(key);
			try
			{
				return Convert.ToBoolean(obj);
			}
			catch(Exception)
			{
				throw(new Exception("Boolean value is required for field:"+key.ToString()));
			}
		}

		/// <summary>
		/// Get a value in Boolean type. If the key does not exist, it return the default value.
		/// When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">Default values if vaule is not found</param>
		/// <returns>Value</returns>
		public bool GetBoolValue(object key,bool defaultValue)
		{
			object obj=base[key];
			if(obj==null)
				return defaultValue;
			return Convert.ToBoolean(obj);
		}

		/// <summary>
		/// Get a value in String type. When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public string GetStringValue(object key)
		{
			object obj=GetValue(key);
			try
			{
				return Convert.ToString(obj);
			}
			catch(ArgumentException)
			{
				throw(new ArgumentException("String value is required for field:"+key.ToString()));
			}
		}

		/// <summary>
		/// Get a value in String type. If the key does not exist, it return the default value.
		/// When failing to convert, an exception will be thrown.
		/// For String type, the conversion will never fail.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">Default values if vaule is not found</param>
		/// <returns>Value</returns>
		public string GetStringValue(object key,string defaultValue)
		{
			object obj=base[key];
			if(obj==null)
				return defaultValue;
			return obj.ToString();
		}

		/// <summary>
		/// Get a value in Int array type. The object will looked as Int array type
		/// or converted from a string. When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public int[] GetIntArrayValue(object key)
		{
			object obj=base[key];
			if(obj==null)
				return new int[0];
			else if(obj is int[])
				return (int[])obj;
			else
			{
				try
				{
					string [] items=Functions.Split(obj.ToString()," \t\r\n,;()");
					return Functions.ConvertToIntArray(items);
					
				}
				catch(ArgumentException)
				{
					throw(new ArgumentException("Numeric array value is required for field:"+key.ToString()));
				}
			}
		}

		/// <summary>
		/// Get a value in Double array type. The object will looked as Double array type
		/// or converted from a string. When failing to convert, an exception will be thrown.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public double[] GetDoubleArrayValue(object key)
		{
			object obj=base[key];
			if(obj==null)
				return new double[0];
			else if(obj is double[])
				return (double[])obj;
			else
			{
				try
				{
					string [] items=Functions.Split(obj.ToString()," \t\r\n,;()");
					return Functions.ConvertToDoubleArray(items);
					
				}
				catch(ArgumentException)
				{
					throw(new ArgumentException("Numeric array value is required for field:"+key.ToString()));
				}
			}
		}

		/// <summary>
		/// Get a value in String array type. The object will looked as String array type
		/// or converted from a string.
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>Value</returns>
		public string[] GetStringArrayValue(object key)
		{
			object obj=base[key];
			if(obj==null)
				return new string[0];
			else if(obj is string[])
				return (string[])obj;
			else
				return Functions.Split(obj.ToString()," \t\r\n,;()");
		}

		/// <summary>
		/// Get a table data from a string. The string expression
		/// uses double bracket. Items are separated by comma, blank, tab etc. 
		/// For example, value of a key:
		///  ((1,2,3),(a,b,c)
		/// is a table with two rows, each has three columns.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="hasHeader">If the first row of the table is header</param>
		/// <param name="hasRowKey">If the first column of the table is row key</param>
		/// <param name="parse">Whether the result should be parsed</param>
		/// <returns>Value of the key</returns>
		public TableData GetTableData(object key,bool hasHeader,bool hasRowKey,bool parse)
		{
			string str=this.GetStringValue(key);
			str=str.TrimStart(new char[]{'\r','\n',' ','\t',',',';'});
			str=str.TrimEnd(new char[]{'\r','\n',' ','\t',',',';'});
			
			if(str.Length<=2||str[0]!='('||str[str.Length-1]!=')')
				throw new ArgumentException("Table value is expected for field:"+key);
			str=str.Substring(1,str.Length-2);
			string [] items=Functions.Split2(str," \r\n\t,;");
			int rowCount=items.Length;
			int colCount=0;
			Table table=new Table();
			for(int i=0;i<rowCount;i++)
			{
				string temp=items[i];
				if(temp.Length<=2||temp[0]!='('||temp[temp.Length-1]!=')')
					throw new ArgumentException("Table value is expected for field:"+key);
				temp=temp.Substring(1,temp.Length-2);
				string[] rowData=Functions.Split2(temp," \r\n\t,;");
				if(i==0)
					colCount=rowData.Length;
				else
				{
					if(rowData.Length!=colCount)
						throw new ArgumentException("Table value is expected for field:"+key);
				}
				table.Add(DirectionType.Bottom,rowData);

			}
			if(rowCount==0||colCount==0)
				return new TableData();
			else return new TableData(table,hasHeader,hasRowKey,parse);
		}


		#endregion

		#region String Convert
		/// <summary>
		/// Convert a dictionary into a string. Such as (a=2.4, b=6)
		/// </summary>
		/// <returns>Dictionary string</returns>
		public override string ToString()
		{
			return Functions.ToString(this,";"+Constants.NewLine,"=",true);
		}

		/// <summary>
		/// Convert a dictionary into a string. 
		/// </summary>
		/// <param name="itemLinker">Linker between items</param>
		/// <param name="keyValueLinker">Linker between key and value</param>
		/// <returns>Dictionary string</returns>
		public string ToString(string itemLinker,string keyValueLinker)
		{
			return Functions.ToString(this,itemLinker,keyValueLinker,true);
		}

		#endregion
		/// <summary>
		/// Clone the collection: a new dictionary of the same entries, so changing one leaves the other
		/// </summary>
		/// <returns>Clone</returns>
		public override object Clone()
		{
			Dictionary dic = new Dictionary();
			dic.AddRange(this);
			return dic;
		}

	}




}
