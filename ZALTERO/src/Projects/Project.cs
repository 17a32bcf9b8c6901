/*
 * Keeps a project: a serialized list of items plus folders that refer to items by name, with an
 * in-memory cache of data objects that is checked before the items. Every lookup, by name, by item
 * or by array, goes through the string indexer, which drops a missing entry from the items and
 * shows an error box. Rename saves the data under its new name and then moves the folder
 * references to it. Load restores the path, which is not serialized, and Save writes back to that
 * path.
 */
using System;
using System.Collections;
using ZALTERO.Collections;
using ZALTERO.IO;
using Microsoft.Win32;

namespace ZALTERO.Projects
{
	[Serializable()]
	public class Project
	{
		private PItemCollection items;
		private PFolderCollection folders;

		[NonSerialized]
		private FilePath path;

		/// <summary>
		/// Binary deserialization runs no field initializers, so this is null after Load; AddCache,
		/// RemoveCache and the indexer allow for that.
		/// </summary>
		[NonSerialized]
		private ZALTERO.Collections.Dictionary cache=new ZALTERO.Collections.Dictionary();
		

		public Project(string fileName)
		{
			path=new FilePath(fileName);
			items=new PItemCollection(path);
			folders=new PFolderCollection();
			
		}

		public Project()
		{
			path=new FilePath(FilePath.ExePathName + Constants.FileSep + "Default.prj");
			items=new PItemCollection(path);
			folders=new PFolderCollection();
		}

		/// <summary>
		/// The entry is keyed by data.Name, so a later object with the same name replaces the
		/// earlier one; null data is ignored.
		/// </summary>
		public void AddCache(Collections.Data data)
		{
			if(this.cache==null)
				this.cache=new Collections.Dictionary();

			if(data!=null)
				this.cache[data.Name]=data;
		}
		public void RemoveCache(string name)
		{
			if(this.cache==null)
				return;

			this.cache.Remove(name);
		}

		public ZALTERO.Collections.Data this[string name]
		{
			get
			{
				if(name==null)
					return null;

				ZALTERO.Collections.Data data=null;

				// A cached object takes precedence over the copy held by the items collection.
				if(this.cache!=null && this.cache.ContainsKey(name))
					data=(ZALTERO.Collections.Data)this.cache[name];
				else				
					data=this.items.GetData(name,false);

				// The getter has side effects: a name that resolves to nothing is removed from the
				// items and reported in a message box, and null is returned.
				if(data==null)
				{
					this.items.Remove(name);
					System.Windows.Forms.MessageBox.Show(name + " does not exist in the project. The object has been deleted, renamed or moved.", "Error",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}

				return data;
			}
		}

		public ZALTERO.Collections.Data[] this[string[] names]
		{
			get
			{
				// Each name goes through the single-name indexer, so several missing names each
				// remove their entry and show their own message.
				ZALTERO.Collections.Data[] data=new ZALTERO.Collections.Data[names.Length];

				for(int i=0;i<names.Length;i++)
					data[i]=this[names[i]];

				return data;
			}
		}

		public ZALTERO.Collections.Data[] this[PItem[] items]
		{
			get
			{
				Collections.Data[] data=new ZALTERO.Collections.Data[items.Length];

				for(int i=0;i<items.Length;i++)
					data[i]=this[items[i]];

				return data;
			}
		}

		public ZALTERO.Collections.Data this[PItem item]
		{
			get
			{
				return this[item.Name];
			}
		}

		public FilePath Path
		{
			get
			{
				return path;
			}
		}

		public string FullName
		{
			get
			{
				return path.FullName;
			}
		}

		public string Name
		{
			get
			{
				return path.FileNameNoExt;
			}
		}

		public PItemCollection Items
		{
			get
			{
				return items;
			}
		}

		public PFolderCollection Folders
		{
			get
			{
				return folders;
			}
		}

		public bool Remove(string name)
		{
			if(!this.items.Contains(name,true))
				return false;

			// The item's file is deleted first; a failed delete is ignored, and the entry is still
			// removed.
			System.IO.FileInfo fi=new System.IO.FileInfo(this.items.GetFileName(name));

			if(fi.Exists)
			{
				try
				{
					fi.Delete();
				}
				catch(System.Exception)
				{}
			}
			
			this.items.Remove(name);

			// Folders hold names only, so the name is taken out of each folder as well.
			foreach(PFolder folder in this.folders)
				folder.Remove(name);

			return true;

		}
		/// <summary>
		/// Returns only the names that were actually removed; for ["a","b"] where only "a" exists,
		/// the result is ["a"].
		/// </summary>
		public string[] RemoveRange(string[] names)
		{
			StringList sl=new StringList();

			foreach(string name in names)
				if(this.Remove(name))
					sl.Add(name);

			return sl.ToArray();
		}
		public bool Rename(string oldName, string newName)
		{
			if((oldName==null)||(newName==null))
				return false;

			if(!this.items.Contains(oldName,false))
				return false;

			if(this.items.Contains(newName,true))
				return false;

			if(!ZALTERO.IO.FilePath.CheckFileName(newName))
				return false;

			string oldFileName=this.items.GetFileName(oldName);
			string fileName=this.items.GetFileName(newName);

			// Goes through the indexer, so a cached object is renamed in preference to the stored
			// one.
			Collections.Data data=this[oldName];

			if(data==null)
				return false;

			data.Name=newName;

			data.SaveObject(fileName);

			// Folder membership is recorded before Remove, because Remove strips the old name from
			// every folder.
			ArrayList folderList=new ArrayList();

			foreach(PFolder folder in this.folders)
				if(folder.Contains(oldName))
					folderList.Add(folder);

			// Remove also deletes the old file, so the data must already be saved under the new
			// file name by this point.
			this.Remove(oldName);

			this.items.Add(data);

			foreach(PFolder folder in folderList)
				folder.Add(newName);

			return true;
		}

		public void RemoveBrokenShortcuts()
		{
			foreach(PFolder folder in this.folders)
			{
				// Broken names are collected first and removed afterwards, so the folder is never
				// changed while it is being enumerated.
				StringList sl=new StringList();

				foreach(string name in folder)
					if(!this.items.Contains(name,false))
						sl.Add(name);

				folder.RemoveRange(sl.ToArray());
			}
		}

		public static Project Load(string fileName)
		{
			System.IO.Stream fStream=null;
		
			try
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter btFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new ZALTERO.IO.KnownTypesBinder() };
				fStream = new System.IO.FileStream(fileName,System.IO.FileMode.Open,System.IO.FileAccess.Read);
				
				Project project=(Project)btFormatter.Deserialize(fStream);

				// The stored project carries no path, so the path comes from where the file was
				// actually loaded, and the items resolve their files against it.
				project.path=new FilePath(fileName);
				project.items.SetDirectory(project.path);

				return project;
			}
			finally
			{
				// The stream is closed even if deserialization throws; the exception still reaches
				// the caller.
				if(fStream!=null)
					fStream.Close();
			}
		}

		public void Save()
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			
			// FileMode.Create overwrites any existing project file.
			System.IO.Stream stream=new System.IO.FileStream(path.FullName,System.IO.FileMode.Create);

			formatter.Serialize(stream,this);
			
			stream.Close();
		}

		public string Detail()
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder();

			sb.Append("Project:" + Constants.NewLine + path.FullName);
			sb.Append(Constants.NewLine);
			
			sb.Append("Items:" + Constants.NewLine);
			
			sb.Append(this.items.ToString());

			sb.Append(Constants.NewLine);
			
			sb.Append("Folders:" + Constants.NewLine);

			sb.Append(this.folders.ToString());

			return sb.ToString();
		}

		public override string ToString()
		{
			return this.Name;
		}

	}
}
