using System;
using System.Collections;
using ZALTERO;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// Keeps the cacheSize best distinct core sets a search has met, best first. A set is kept in
	/// ascending order, so the same lines in another order are the same set; meeting a kept set again
	/// counts one more hit in its frequency.
	/// </summary>
	public class CSCache
	{
		private class Item
		{
			public int[] Set;
			public double Value;
			public int Frequency = 1;
		}

		private int cacheSize;
		private int sampleSize;
		private ArrayList items = new ArrayList();
		private Hashtable index = new Hashtable();

		/// <summary>
		/// Create an empty cache
		/// </summary>
		/// <param name="cacheSize">number of sets kept</param>
		/// <param name="sampleSize">size of the core sets</param>
		public CSCache(int cacheSize, int sampleSize)
		{
			this.cacheSize = cacheSize;
			this.sampleSize = sampleSize;
		}

		/// <summary>
		/// Value of the best set, negative infinity while the cache is empty
		/// </summary>
		public double BestValue
		{
			get { return items.Count == 0 ? double.NegativeInfinity : ((Item)items[0]).Value; }
		}

		/// <summary>
		/// Offer a set with its value. The set is copied, so the caller may go on changing it.
		/// </summary>
		public void Add(int[] set, double value)
		{
			int[] sorted = Functions.Copy(set);
			Array.Sort(sorted);
			string key = Functions.ToString(sorted, Constants.Comma);
			Item item = (Item)index[key];
			if (item != null)
			{
				item.Frequency++;
				return;
			}
			if (items.Count == cacheSize)
			{
				Item worst = (Item)items[items.Count - 1];
				if (value <= worst.Value)
					return;
				items.RemoveAt(items.Count - 1);
				index.Remove(Functions.ToString(worst.Set, Constants.Comma));
			}
			item = new Item();
			item.Set = sorted;
			item.Value = value;
			// A new set goes behind those of equal value, so earlier finds keep their rank.
			int position = items.Count;
			while (position > 0 && ((Item)items[position - 1]).Value < value)
				position--;
			items.Insert(position, item);
			index[key] = item;
		}

		/// <summary>
		/// One entry per kept set, best first (CacheIndex 1), with the values of the report criteria
		/// </summary>
		/// <param name="repIndex">index of the replicate</param>
		/// <param name="reports">criteria to report</param>
		/// <param name="evalNo">number of evaluations of the search</param>
		public CSEntry[] GenerateEntrys(int repIndex, CSCriterion[] reports, int evalNo)
		{
			CSEntry[] entrys = new CSEntry[items.Count];
			for (int i = 0; i < entrys.Length; i++)
			{
				Item item = (Item)items[i];
				CSEntry entry = new CSEntry();
				entry.RepIndex = repIndex;
				entry.SampleSize = sampleSize;
				entry.CacheIndex = i + 1;
				entry.Frequency = item.Frequency;
				entry.EvaluationNumber = evalNo;
				entry.MajorValue = item.Value;
				entry.ReportValues = new double[reports.Length];
				for (int k = 0; k < reports.Length; k++)
					entry.ReportValues[k] = reports[k].GetValue(item.Set);
				entry.CoreSet = item.Set;
				entrys[i] = entry;
			}
			return entrys;
		}
	}
}
