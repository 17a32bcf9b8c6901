namespace ZALTERO.Collections
{
	public enum KeyTreeInfoType
	{
		Key,
		Value,
		Tag
	}

	public enum TreeNodeType
	{
		Root,
		Terminal,
		Internal
	}

	/// <summary>
	/// Decides whether a key tree is masked
	/// </summary>
	public interface IKeyTreeMask
	{
		/// <summary>
		/// Returns true when the tree should be treated as hidden.
		/// </summary>
		bool IsMasked(KeyTree tree);
	}
}
