using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Estimate Table.
	/// </summary>
	public class EstimateTable
	{
		private System.Collections.ArrayList entries;
		private int rdf;
		internal EstimateTable()
		{
			entries=new System.Collections.ArrayList();
		}
		internal EstimateTable(string[] names, double[] vals, double[] ses, int rdf)
		{	
			entries=new System.Collections.ArrayList();
			this.rdf=rdf;
			for(int i=0;i<names.Length;i++)
			{
				// A zero SE gives an infinite or NaN t-value.
				double tval=vals[i]/ses[i];
				entries.Add(new Entry(names[i],vals[i],ses[i],
					tval,Distributions.T.PValue(tval,rdf,AlternativeType.TwoSided)));
			}
		}
		/// <summary>
		/// Finds certain entry.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Entry this[int index]
		{
			get
			{
				return (Entry) entries[index];
			}
		}
		/// <summary>
		/// Returns -1 when no entry has that name; the first match wins for duplicate names.
		/// </summary>
		public int IndexOfEntry(string name)
		{
			for(int i=0;i<entries.Count;i++)
				if(this[i].Name==name)
					return i;
			return -1;
		}
		/// <summary>
		/// Adds the given entry at the end of the table.
		/// </summary>
		/// <param name="entry"></param>
		public void Add(Entry entry)
		{
			entries.Add(entry);
		}
		/// <summary>
		/// Inserts the given entry before the given position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="entry"></param>

		public void Insert(int index,Entry entry)
		{
			entries.Insert(index,entry);
		}
		/// <summary>
		/// Gets number of entries.
		/// </summary>
		public int EntryNo
		{
			get
			{
				return entries.Count;
			}
		}
		/// <summary>
		/// Removes the given entry from the table.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			entries.RemoveAt(index);
		}
		/// <summary>
		/// Converts to TableData. 
		/// </summary>
		/// <returns></returns>
		public TableData ToTableData()
		{
			TableData table=new TableData();
			table.RowHeader="Term";
			table.AddColumn(new TDNumericColumn("Estimate"));
			table.AddColumn(new TDNumericColumn("SE"));
			table.AddColumn(new TDNumericColumn("TValue"));
			table.AddColumn(new TDNumericColumn("Pr(>|t|)",-1));
			foreach(Entry entry in entries)
			{
				table.AddRow(entry.Name,entry.Value,entry.SE,entry.TValue,entry.PValue);
			}
			return table;
		}
		/// <summary>
		/// Gets the coefficient from the table.
		/// </summary>
		/// <returns></returns>
		public CenterSpace.NMath.Core.DoubleVector GetCoefficient()
		{
			// The coefficient vector follows table order, including any inserted or removed
			// entries.
			double[] arr=new double[entries.Count];
			for(int i=0;i<arr.Length;i++)
				arr[i]=this[i].Value;
			return new CenterSpace.NMath.Core.DoubleVector(arr);
		}
		/// <summary>
		/// Class <c>EstimateTable.Entry</c> represents one row of the estimate table.
		/// </summary>
		public class Entry
		{
			/// <summary>
			/// Name.
			/// </summary>
			public readonly String Name;
			/// <summary>
			/// Value.
			/// </summary>
			public readonly double Value;
			/// <summary>
			/// SE.
			/// </summary>
			public readonly double SE;
			/// <summary>
			/// t-value.
			/// </summary>
			public readonly double TValue;
			/// <summary>
			/// P-value.
			/// </summary>
			public readonly double PValue;
			
			internal Entry(string name, double val,double se,double tValue, double pValue)
			{
				Name=name;
				Value=val;
				SE=se;
				TValue=tValue;
				PValue=pValue;		
			}
		}

	}
}
