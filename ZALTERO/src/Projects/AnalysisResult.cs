/*
 * Gathers analysis outputs of any type in an ArrayList and exposes them as a non-generic
 * ICollection, passing count, enumeration, copying and synchronization straight to that list.
 */
using System;
using ZALTERO.Collections;

namespace ZALTERO.Projects
{
    public class AnalysisResult : System.Collections.ICollection 
	{
		System.Collections.ArrayList results;

		public int Count
		{
			get
			{
				return results.Count;
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return results.GetEnumerator();
		}

        public object SyncRoot
        {
			get
			{
                return results.SyncRoot;
            }
		}

		public bool IsSynchronized
        {
            get
			{
                return results.IsSynchronized;
			}
		}

        public void CopyTo(Array array, int index)
        {
            results.CopyTo(array, index);
        }



		public object[] ToArray()
		{
			return results.ToArray();
		}

		public Array ToArray(Type type)
		{
			return results.ToArray(type);
		}

		/// <summary>
		/// CopyTo throws if any stored item cannot be placed in a Data array.
		/// </summary>
		public Data[] ToDataArray()
		{
			Data[] ds = new Data[this.Count];
			results.CopyTo(ds, 0);
			return ds;
		}


		public AnalysisResult()
		{
			results = new System.Collections.ArrayList();
		}

		public AnalysisResult(object obj)
		{
			results = new System.Collections.ArrayList();
			results.Add(obj);
		}

		public AnalysisResult(Data[] objs)
		{
			results = new System.Collections.ArrayList();
			// A null array makes AddRange throw.
			results.AddRange(objs);
		}



		public object this[int index]
		{
			get
			{
				return results[index];
			}
			set
			{
				results[index] = value;
			}
		}



		public void Add(AnalysisResult result)
		{
			// Appends the other result's items in order. Only references are appended, so both
			// results share the same item objects.
			results.AddRange(result.results);	
		}

		/// <summary>
		/// Passing a value typed as AnalysisResult selects the overload above, which merges its
		/// items instead of nesting the result as a single item.
		/// </summary>
		public void Add(object obj)
		{
			results.Add(obj);	
		}


		public void AddRange(object[] objs)
		{
			results.AddRange(objs);
		}


		public void Clear()
		{
			results.Clear();
		}
	}
}
