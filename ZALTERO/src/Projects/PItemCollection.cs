/*
 * Keeps the metadata of a project's data objects in a SortedList keyed by name, while each object
 * itself lives as a file in a directory beside the project file. Add and ReSave write the object
 * through Save and record the file length on its PItem, and GetData reads it back from the file
 * chosen by GetFileName. The directory name is not serialized, so SetDirectory must run after
 * deserialization before any file access. Contains, GetItem and GetValidName can compare names
 * without regard to case, while the list keys themselves are case-sensitive.
 */
using System;
using System.Collections;
using ZALTERO;

namespace ZALTERO.Projects
{
	[Serializable]
	public class PItemCollection : IEnumerable
	{
		private SortedList itemList;

		[NonSerialized]
		private string dirName;

		private PItemCollection()
		{
			this.itemList=new SortedList();
		}

		/// <summary>
		/// The directory sits in the same folder as the given file and is named after that file
		/// without its extension, plus ".Data". It is created here if absent.
		/// </summary>
		internal void SetDirectory(IO.FilePath path)
		{
			this.dirName=path.PathName + Constants.FileSep + path.FileNameNoExt + ".Data";
			this.CheckFolder();
		}
		
		
		public PItem this[string name]
		{
			get
			{
				object o=itemList[name];

				if(o==null)
					return null;
				
				return (PItem)o;
			}
		}

		public PItem this[int index]
		{
			get
			{
				return (PItem)itemList.GetByIndex(index);
			}
		}

		public PItem GetItem(string name, bool caseInsensitive)
		{
			if(!caseInsensitive)
				return this[name];
			else
			{
				// A case-insensitive lookup scans every key in turn, and name must not be null;
				// the first match in sorted order wins.
				IDictionaryEnumerator ide=this.itemList.GetEnumerator();

				while(ide.MoveNext())
					if(ide.Key.ToString().ToLower()==name.ToLower())
						return (PItem)ide.Value;

				return null;
			}
		}

		public Collections.Data GetData(string name, bool caseInsensitive)
		{
			PItem item=GetItem(name, caseInsensitive);

			if(item==null)
				return null;

			string fileName=this.GetFileName(item.Name);

			LoadingDataWaitingScreen waiting=null;
	
			try
			{
				// The recorded length is the saved file's size in bytes, so the waiting screen
				// only appears for files above 1,000,000 bytes. Refresh paints it before the
				// blocking load starts.
				if(item.FileLength.IntValue>1000000)
				{
					waiting=new LoadingDataWaitingScreen();
					waiting.Show();
					waiting.Refresh();
				}
			

				Collections.Data retData=Collections.Data.LoadObject(fileName);

				return retData;
			}
			finally
			{
				if(waiting!=null)
				{
					waiting.Close();
					waiting.Dispose();
				}
			}
		}

		public PItemCollection(IO.FilePath path): this()
		{
			this.SetDirectory(path);
		}
		

		private void CheckFolder()
		{
			System.IO.DirectoryInfo dir=new System.IO.DirectoryInfo(this.dirName);

			if(!dir.Exists)
				dir.Create();
		}

		public IEnumerator GetEnumerator()
		{
			return new Enum(this.itemList.GetEnumerator());
		}

		public string GetValidName(string type,string name)
		{			
			// A null or empty name falls back to the type, and a name that fails the file name
			// check is replaced by the type. Only a usable name that is free, ignoring case, is
			// returned unchanged.
			string coreName = ((name != null) && (name != ""))  ? name : type;

			if(!IO.FilePath.CheckFileName(name))
				coreName=type;
			else if((name!=null)&&(name!="") && !this.Contains(name,true))
				return name;	

			// Otherwise a suffix counts up from 1; for example, type "Table" with "Table.1"
			// present gives "Table.2".
			int ind=1;
			string n=coreName + "." + ind;
			while(this.Contains(n,true))
			{
				ind++;
				n=coreName + "." + ind;
			}

			return n;
		}
		public string GetFileName(string itemName)
		{
			// An existing ".dat" file takes precedence. Otherwise the ".pad" path is returned
			// whether or not it exists, which is where Save writes new objects.
			string nn = dirName + Constants.FileSep + itemName + ".dat";

			System.IO.FileInfo fi=new System.IO.FileInfo(nn);

			if(fi.Exists)
				return nn;

			return dirName + Constants.FileSep + itemName + ".pad";
		}	
		public string Directory
		{
			get
			{
				return dirName;
			}
		}

		/// <summary>
		/// Save a data object in directory
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private long Save(Collections.Data data)
		{
			string fileName=GetFileName(data.Name);

			// The directory is checked again because it may have been removed since SetDirectory
			// ran. The returned value is the size on disk after writing.
			this.CheckFolder();
			data.SaveObject(fileName);
			return new System.IO.FileInfo(fileName).Length;
		}

		public  void ReSave(Collections.Data data)
		{
			// Only an item stored under exactly this name, matched with case, is re-saved;
			// otherwise nothing happens.
			if(!this.Contains(data.Name,false))
				return;

			((PItem)this.itemList[data.Name]).FileLength=new FileLength(this.Save(data));
		}

		
		
		public int Count
		{
			get
			{
				return this.itemList.Count;
			}
		}


		public FileLength FileLength
		{
			get
			{
				long sum=0;

				foreach(PItem item in this)
					sum+=item.FileLength.LongValue;

				return new FileLength(sum);
			}
		}

		public PItem[] SubItems(PFolder folder)
		{
			ArrayList al=new ArrayList();

			// Enumerating a folder yields item names, and names with no item are skipped. Each
			// item found is returned as a shortcut from CreateShortcut rather than as the stored
			// PItem.
			foreach(string itemName in folder)
			{
				object obj=this.itemList[itemName];

				if(obj==null)
					continue;

				PItem item=(PItem)obj;

				al.Add(item.CreateShortcut());
			}

			return (PItem[])al.ToArray(typeof(PItem));

		}

		public FileLength GetFileLength(string type)
		{			
			long sum=0;

			foreach(PItem item in this)
				if(item.Type==type)
					sum+=item.FileLength.LongValue;

			return new FileLength(sum);
		}

		public int GetCount(string type)
		{
			int n=0;

			foreach(PItem item in this)
				if(item.Type==type)
					n++;

			return n;
		}

		public bool Contains(string itemName,bool caseInsensitive)
		{
			if(!caseInsensitive)
				return this.itemList.ContainsKey(itemName);
			else
			{
				IDictionaryEnumerator ide=this.itemList.GetEnumerator();

				while(ide.MoveNext())
					if(ide.Key.ToString().ToLower()==itemName.ToLower())
						return true;

				return false;
			}
		}
		
		public PItem Add(Collections.Data data)
		{
			// The caller's object is renamed in place and written to disk before its entry is
			// added. If the save throws, the list is unchanged but the object's name has already
			// changed.
			string validName=GetValidName(data.Type,data.Name);
			data.Name=validName;

			long length=Save(data);

			PItem nItem=new PItem(data,length);

			this.itemList.Add(validName,nItem);

			return nItem;
		}

		public PItem AddFile(string fileName)
		{
			// A file that loads as null is rejected with an exception. Otherwise the object is
			// written into the project directory under a name from GetValidName, which may differ
			// from the source file's name.
			Collections.Data data=Collections.Data.LoadObject(fileName);

			if(data==null)
				throw new Exception("Invalid or corrupted data object file:" + fileName);

			return this.Add(data);
		}
				
		public PItem[] AddRange(Collections.Data[] dataArray)
		{
			PItem[] items=new PItem[dataArray.Length];

			for(int i=0;i<dataArray.Length;i++)
			{
				items[i]=this.Add(dataArray[i]);
				dataArray[i].Name=items[i].Name;
			}

			return items;
		}

		public PItem[] AddFiles(string[] fileNames)
		{
			PItem[] items=new PItem[fileNames.Length];

			for(int i=0;i<fileNames.Length;i++)
				items[i]=this.AddFile(fileNames[i]);

			return items;		
		}

		/// <summary>
		/// Add Clone of the object present in the list having name 'name.'
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public PItem AddClone(string name)
		{
			// The source object is read from disk, and Add then gives the clone a free name
			// through GetValidName.
			Collections.Data dataObject=this.GetData(name,false);

			if(dataObject==null)
				return null;
			
			Collections.Data clone=dataObject.CloneObject(name);

			return this.Add(clone);								
		}

		public PItem AddClone(Collections.Data data)
		{
			Collections.Data clone=data.CloneObject(data.Name);

			return this.Add(clone);								
		}

		public void Remove(string itemName)
		{
			// Only the entry is dropped; the object's file stays on disk.
			this.itemList.Remove(itemName);
		}

		public string[] TypeList
		{
			get
			{
				Collections.Set set=new Collections.Set(Collections.SetType.SortedSet);
		
				foreach(DictionaryEntry de in this.itemList)
				{
					PItem item=(PItem)de.Value;
					set.Add(item.Type);
				}

				return Functions.ToStringArray(set.Keys);
			}
		}

		public PItem[] All
		{
			get
			{
				PItem[] items=new PItem[this.Count];
				// Values come out in key order, so All matches the order of the integer indexer.
				this.itemList.Values.CopyTo(items,0);
				
				return items;
			}
		}

		public PItem[] GetByType(string type)
		{
			ArrayList al=new ArrayList();
		
			foreach(DictionaryEntry de in this.itemList)
			{
				PItem item=(PItem)de.Value;
				
				if(item.Type==type)
					al.Add(item);
			}

			return (PItem[])al.ToArray(typeof(PItem));
		}

		public PItem[] GetByType(string[] types)
		{
			ArrayList al=new ArrayList();
		
			foreach(DictionaryEntry de in this.itemList)
			{
				PItem item=(PItem)de.Value;
				
				if(Functions.Contains(types,item.Type))
					al.Add(item);
			}

			return (PItem[])al.ToArray(typeof(PItem));
		}

		public override string ToString()
		{
			return "Data";
		}

		#region Nested type: Enum

		private class Enum : IEnumerator
		{
			private IDictionaryEnumerator de;

			public Enum(IDictionaryEnumerator de)
			{
				this.de=de;
			}

			#region IEnumerator Members

			public void Reset()
			{
				this.de.Reset();
			}

			public bool MoveNext()
			{
				return this.de.MoveNext();
			}

			public object Current
			{
				get
				{
					DictionaryEntry entry=(DictionaryEntry)this.de.Current;

					PItem item=(PItem)entry.Value;
					return item;
				}
			}
			#endregion
		}
		#endregion

		#region Nested type: LoadingDataWaitingScreen

		/// <summary>
		/// A borderless, topmost 280 by 20 form with a single label, shown by GetData while a large
		/// object loads.
		/// </summary>
		public class LoadingDataWaitingScreen : System.Windows.Forms.Form
		{
			private System.Windows.Forms.Label label;
			/// <summary>
			/// Required designer variable.
			/// </summary>
			private System.ComponentModel.Container components = null;

			public LoadingDataWaitingScreen()
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
			}

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if (components != null) 
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}

			#region Windows Form Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.label = new System.Windows.Forms.Label();
				this.SuspendLayout();
				// 
				// label
				// 
				this.label.BackColor = System.Drawing.SystemColors.Info;
				this.label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
				this.label.Dock = System.Windows.Forms.DockStyle.Fill;
				this.label.Name = "label";
				this.label.Size = new System.Drawing.Size(280, 20);
				this.label.TabIndex = 0;
				this.label.Text = "Loading serialized object, please wait...";
				this.label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				// 
				// WaitingScreen
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
				this.ClientSize = new System.Drawing.Size(280, 20);
				this.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.label});
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				this.Name = "WaitingScreen";
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				this.Text = "WaitingScreen";
				this.TopMost = true;
				this.ResumeLayout(false);

			}
			#endregion
		}
		#endregion

		#region Nested type: SavingDataWaitingScreen

		/// <summary>
		/// Same layout as the loading screen, with a saving message.
		/// </summary>
		public class SavingDataWaitingScreen : System.Windows.Forms.Form
		{
			private System.Windows.Forms.Label label;
			/// <summary>
			/// Required designer variable.
			/// </summary>
			private System.ComponentModel.Container components = null;

			public SavingDataWaitingScreen()
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
			}

			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if (components != null) 
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}

			#region Windows Form Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.label = new System.Windows.Forms.Label();
				this.SuspendLayout();
				// 
				// label
				// 
				this.label.BackColor = System.Drawing.SystemColors.Info;
				this.label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
				this.label.Dock = System.Windows.Forms.DockStyle.Fill;
				this.label.Name = "label";
				this.label.Size = new System.Drawing.Size(280, 20);
				this.label.TabIndex = 0;
				this.label.Text = "Saving serialized object, please wait...";
				this.label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				// 
				// SavingDataWaitingScreen
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
				this.ClientSize = new System.Drawing.Size(280, 20);
				this.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.label});
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				this.Name = "SavingDataWaitingScreen";
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				this.Text = "WaitingScreen";
				this.TopMost = true;
				this.ResumeLayout(false);

			}
			#endregion
		}
		#endregion

	}
}
