using System;

namespace ZALTERO.Collections
{
	/// <summary>
	/// Array with a name
	/// </summary>
	public interface INamedArray
	{
		int Length{get;}
		string Name{get;set;}
		string[] ToStringArray();
		Array ToArray();
		ITDColumn ToColumn();
		object Get(int index);
		/// <summary>
		/// Returns a new named array holding only the elements chosen by subset.
		/// </summary>
		INamedArray Get(Subset subset);
	}
}
