/*
 * Declares Evolve, which turns a CAResult into an SNPMatrix.
 */
namespace LorriLio.Util.SNPSimulation
{
	public interface ICASNPMutation
	{
		SNPMatrix Evolve(CAResult result);
	}
}
