namespace ZALTERO.Collections
{
	public sealed partial class Factor
	{
		/// <summary>
		/// Number of elements at each level; missing elements (code -1) are not counted.
		/// </summary>
		public int[] GetCounts()
		{
			int[] counts = new int[levels.Length];
			foreach (int code in data)
				if (code >= 0)
					counts[code]++;
			return counts;
		}
	}
}
