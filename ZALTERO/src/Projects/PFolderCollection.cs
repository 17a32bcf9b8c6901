/*
 * Holds project folders in a SortedList keyed by folder name, so integer indexing and enumeration
 * follow name order. The enumerator yields PFolder values rather than dictionary entries. Every
 * Add passes its name through GetValidName, which keeps the keys unique.
 */
using System;
using System.Collections;

namespace ZALTERO.Projects
{
	[Serializable]
	public class PFolderCollection : IEnumerable
	{
		private SortedList list;
	
		public PFolderCollection()
		{
			list=new SortedList();
		}

		
		
		/// <summary>
		/// Returns null when no folder has this name; the lookup is case-sensitive.
		/// </summary>
		public PFolder this[string name]
		{
			get
			{
				return (PFolder)this.list[name];
			}
		}

		public PFolder this[int index]
		{
			get
			{
				return (PFolder)list.GetByIndex(index);
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			return new Enum(list.GetEnumerator());
		}

		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		/// <summary>
		/// A free non-null name is kept as it is. Otherwise a numeric suffix counting up from 1 is
		/// added to the name, or to "Folder" when no name is given; for example, with "A" and "A_1"
		/// taken the result is "A_2".
		/// </summary>
		public string GetValidName(string name)
		{
			if((name!=null))
			{
				if(!this.list.ContainsKey(name))
					return name;
			}

			int ind=1;

			string coreName=(name==null)  ? "Folder" : name;
			string n=coreName + "_" + ind;

			while(this.list.ContainsKey(n))
			{
				ind++;
				n=coreName + "_" + ind;
			}

			return n;
		}

		public string GetNextName()
		{
			return this.GetValidName(null);
		}

		public bool Contains(string folderName)
		{
			return this.list.ContainsKey(folderName);
		}

		public PFolder Add(string folderName)
		{
			PFolder folder=new PFolder(this.GetValidName(folderName));
			list.Add(folder.Name,folder);
			return folder;
		}

		public PFolder Add(PItem[] items)
		{
			PFolder folder=new PFolder(this.GetNextName(),items);
			list.Add(folder.Name,folder);
			return folder;
		}

		public PFolder Add(string folderName, PItem[] items)
		{
			PFolder folder=new PFolder(this.GetValidName(folderName),items);
			list.Add(folder.Name,folder);
			return folder;
		}
		
		public void Remove(string folderName)
		{
			list.Remove(folderName);
		}

		public bool Rename(string oldName, string newName)
		{
			if((oldName==null)||(newName==null))
				return false;

			if(!this.list.ContainsKey(oldName))
				return false;

			// Unlike Add, Rename does not adjust the new name: a taken name or "Data" makes it
			// return false.
			if(this.list.ContainsKey(newName) || (newName=="Data"))
				return false;

			PFolder folder=this[oldName];

			folder.Name=newName;

			// The entry is removed and added again because a SortedList key cannot change in
			// place, and re-adding keeps the sorted order right.
			list.Remove(oldName);
			list.Add(newName,folder);

			return true;
		}

		public override string ToString()
		{
			return "Folders";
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

					return (PFolder)entry.Value;
				}
			}
			#endregion
		}
		#endregion
	}
}
