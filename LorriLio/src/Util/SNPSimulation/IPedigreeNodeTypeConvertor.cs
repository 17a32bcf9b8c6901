/*
 * Maps type strings to integer type indices and back, and exposes their count and list.
 */
namespace LorriLio.Util.SNPSimulation
{
	public interface IPedigreeNodeTypeConvertor
	{
		int GetType(string typeString);
		string GetTypeString(int typeIndex);
		int TypeNo{get;}
		string[] TypeStringList{get;}
	}
}
