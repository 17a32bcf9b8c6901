/*
 * Nine CA node kinds, valued 0 to 8 in declaration order.
 */
namespace LorriLio.Util.SNPSimulation
{
	public enum CANodeType
	{
		Isolated, 
		Tip, 
		LeftSuperflous, 
		RightSuperflous, 
		Internal,
		Root, 
		LeftRoot, 
		RightRoot, 
		Strange
	}

}
