/*
 * Declares shared choices for three-way options, sort order, direction, and whether keys, values
 * or both apply.
 */
namespace ZALTERO
{
	#region New Define EnumValues

	public enum TriState
	{
		Auto,
		Always,
		Never
	};

	public enum SortingType
	{
		Ascending,
		Descending
	}

	public enum DirectionType
	{
		Top, Bottom, Left, Right, MiddleRow, MiddleColumn, Front, Back
	}

	public enum KeyValueType
	{
		Key,
		Value,
		KeyValue
	}
	#endregion


}
