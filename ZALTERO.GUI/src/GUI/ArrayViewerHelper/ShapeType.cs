namespace ZALTERO.GUI.ArrayViewerHelper
{
	/// <summary>
	/// The figure a heatmap cell or a chart marker is drawn as.
	/// </summary>
	public enum ShapeType
	{
		Rectangle,
		Ellipse
	}
}
