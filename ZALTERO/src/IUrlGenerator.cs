namespace ZALTERO
{
	/// <summary>
	/// Generates an url for an object
	/// </summary>
	public interface IUrlGenerator
	{
		/// <summary>
		/// Builds the url for the given object.
		/// </summary>
		string GetUrl(object obj);
	}
}
