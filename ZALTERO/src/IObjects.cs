namespace ZALTERO
{
	/// <summary>
	/// Gives access to a set of objects
	/// </summary>
	public interface IObjects
	{
		/// <summary>
		/// Returns the exposed objects as a single array.
		/// </summary>
		object[] Objects{get;}
	}
}
