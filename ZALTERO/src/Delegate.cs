namespace ZALTERO
{
	#region New Delegates
	/// <summary>
	/// Generic delegate delegate for array -> single. (ie, sum or mean)
	/// </summary>
	public delegate double MVHandler(double[] array);

	/// <summary>
	/// Generic delegate for single value -> single Value (Log10 transformation or Sin);
	/// </summary>
	public delegate double SVHandler(double d);

	/// <summary>
	/// Raised when the progress changes
	/// </summary>
	public delegate void ProgressChangedHandler(object sender, ProgressChangedEventArgs e);

	/// <summary>
	/// Raised when the task changes
	/// </summary>
	public delegate void TaskChangedHandler(object sender, TaskChangedEventArgs e);

	#endregion

}
