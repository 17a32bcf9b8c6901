using System.Collections;

namespace ZALTERO
{
	/// <summary>
	/// Captions and commands associated with a file type
	/// </summary>
	internal struct CommandList
	{
		/// <summary>
		/// Captions and Commands are read as parallel lists, so they should keep the same length
		/// and order.
		/// </summary>
		public ArrayList Captions;
		public ArrayList Commands;
	}

	/// <summary>
	/// Description of a file type
	/// </summary>
	internal struct FileType
	{
		/// <summary>
		/// Struct fields copy by value, but the ArrayLists inside Commands are shared between
		/// copies.
		/// </summary>
		public CommandList Commands;
		public string Extension;
		public string ProperName;
		public string FullName;
		public string ContentType;
		public string IconPath;
		public short IconIndex;
	}
}
