using System;
using ZALTERO.Collections;

namespace ZALTERO.Statistics.Inference
{
	/// <summary>
	/// Analysis of variance table.
	/// </summary>
	public class AOVTable
	{
		private System.Collections.ArrayList entries;
		private bool hasIntercept;
		private double mse;
		int rdf;
		private SSType ssType;
		internal AOVTable(string[] names, int[] dfs, double[] ss, int rdf, double mse, SSType ssType, bool hasIntercept)
		{	
			entries=new System.Collections.ArrayList();
			// The absolute value is kept; a slightly negative mse from rounding is treated as
			// positive.
			this.mse=Math.Abs(mse);
			this.hasIntercept=hasIntercept;
			this.ssType=ssType;
			this.rdf=rdf;
			for(int i=0;i<dfs.Length;i++)
			{
				// A zero df gives an infinite or NaN mean square.
				double mss=ss[i]/dfs[i];
				// NaN mse or 0/0 gives NaN F and p; zero error with nonzero effect gives infinite
				// F and p=0.
				if(double.IsNaN(this.mse) || (mss==0 && this.mse==0))
					Add(new Entry(names[i],ss[i],mss,dfs[i],
						double.NaN,double.NaN));
				else if(this.mse==0)
					Add(new Entry(names[i],ss[i],mss,dfs[i],
						double.PositiveInfinity,0));
				else
					Add(new Entry(names[i],ss[i],mss,dfs[i],
						mss/this.mse,Distributions.F.PValue(mss/this.mse,dfs[i],rdf)));
			}
		}
		internal AOVTable()
		{
			entries=new System.Collections.ArrayList();
		}
		/// <summary>
		/// Gets whether intercept is present in the table.
		/// </summary>
		public bool HasIntercept
		{
			get
			{
				return hasIntercept;
			}
		}
		/// <summary>
		/// Gets SS type.
		/// </summary>
		public SSType Type
		{
			get 
			{
				return ssType;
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
				return (Entry)entries[index];
			}
		}
		/// <summary>
		/// Produces the combined entry for the given index.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="terms"></param>
		/// <returns></returns>
		public Entry GetCombinedEntry(string name, int[] terms)
		{
			double sum1=0;
			int df=0;
			for(int i=0;i<terms.Length;i++)
			{
				Entry entry=this[terms[i]];
				sum1+=entry.SS;
				df+=entry.DF;
			}
			// Pools the given terms: F = (sum SS/sum df)/mse, tested on (sum df, rdf).
			double Fvalue=sum1/(df*this.mse);
			Entry combEntry=new Entry(name,sum1,sum1/df,
				df,Fvalue,Distributions.F.PValue(Fvalue,df,rdf));
			return combEntry;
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
			table.AddColumn(new TDNumericColumn("DF",0));
			table.AddColumn(new TDNumericColumn("SumOfSquare"));
			table.AddColumn(new TDNumericColumn("MeanSquare"));
			table.AddColumn(new TDNumericColumn("FValue"));
			// The second argument appears to select a display format for the column.
			table.AddColumn(new TDNumericColumn("Pr(F)",-1));
			int count=0;
			foreach(Entry entry in entries)
			{
				// With an intercept, the first entry is treated as the intercept row and left out
				// of the output.
				if(count==0 && hasIntercept)
				{count++;continue;}
				table.AddRow(entry.Name,entry.DF,entry.SS,entry.MSS,
							entry.FValue,entry.PValue);
				count++;
			}
			return table;
		}
		/// <summary>
		/// Class <c>AOVTable.Entry</c> represents one row of the ANOVA table.
		/// </summary>
		public class Entry
		{
			public string Name;
			public readonly double SS;
			public readonly double MSS;
			public readonly int DF;
			public double FValue;
			public double PValue;
			internal Entry(string name, double ss,double mss,int df,
				double fValue,double pValue)
			{
				this.Name=name;
				this.SS=ss;
				this.MSS=mss;
				this.DF=df;
				this.FValue=fValue;
				this.PValue=pValue;
							
			}
		}

	
	}
}
