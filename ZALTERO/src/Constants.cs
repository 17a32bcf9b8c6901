using System.IO;

namespace ZALTERO
{
	/// <summary>
	/// Strings shared by the library and the programs built on it
	/// </summary>
	public static class Constants
	{
		#region Separators
		/// <summary>
		/// Separator of the folders in a path (the running system's)
		/// </summary>
		public static readonly string FileSep = Path.DirectorySeparatorChar.ToString();
		public const string Tab = "\t";
		public const string NewLine = "\r\n";
		public const string Comma = ",";
		public const string Dash = "-";
		public const string BackSlash = "\\";
		/// <summary>
		/// The delimiters a table file is split on when none is chosen: space, tab and comma
		/// </summary>
		public const string DefaultDelim = " \t,";
		#endregion

		#region Values and file filters
		/// <summary>
		/// Marker of a missing value
		/// </summary>
		public const string Missing = "?";
		public const string TextFilter = "Text files(*.txt)|*.txt|All files(*.*)|*.*";
		public const string TableFileFilter = "Table files(*.txt;*.csv)|*.txt;*.csv|All files(*.*)|*.*";
		#endregion
	}
}
