/*
 * Keeps one ListData in a static field shared by the whole program; GetListData returns the last
 * one set, or null before any set.
 */
namespace ZALTERO.Collections
{
	using ZALTERO.Collections;

	/// <summary>
	/// A clipboard to store list data. Just a wrapper.
	/// </summary>
	public class DataClipboard
	{
		private static ListData listData=null;

		public static void SetListData(ListData ld)
		{
			DataClipboard.listData = ld;
		}

		public static ListData GetListData()
		{
			return DataClipboard.listData;
		}
	}
}
