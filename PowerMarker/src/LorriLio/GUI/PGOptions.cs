/*
 * Gathers the option lists of every analysis, import, simulation and SNP tool into one Options
 * collection. Each analysis supplies its own list through a static GetOptionList call, and the
 * constructor adds these lists with the inherited AddRange, so nothing else is needed to fill it.
 * The order of the calls sets the order in which the lists are added. To add a new analysis, add
 * one more AddRange call.
 */
namespace LorriLio.GUI
{
using ZALTERO.GUI;
using LorriLio.Analysis.Shared;
using LorriLio.Analysis.Summary;
using LorriLio.Analysis.Structure;
using LorriLio.Util.Data;
using LorriLio.Analysis.Phylogeny;
using LorriLio.Util.SNPSimulation;
using LorriLio.Analysis.Association;

	public class PGOptions : Options
	{
		/// <summary>
		/// Every list is added once, in the order shown.
		/// </summary>
		public PGOptions()
		{
			AddRange( BatchAttachMarkerAnalysis.GetOptionList() );
			AddRange( BatchDetachMarkerAnalysis.GetOptionList() );
			AddRange( SummaryAnalysis.GetOptionList() );
			AddRange( AlleleFrequencyAnalysis.GetOptionList() );
			AddRange( GenotypeFrequencyAnalysis.GetOptionList() );
			AddRange( UnrelatedHEAnalysis.GetOptionList() );
			AddRange( TrioHEAnalysis.GetOptionList() );
			AddRange( HWEAnalysis.GetOptionList() );
			AddRange( PairwiseLDAnalysis.GetOptionList() );
			AddRange( MultiLocusLDAnalysis.GetOptionList() );
			AddRange( CoancestryAnalysis.GetOptionList() );
			AddRange( ClassicalFStatsAnalysis.GetOptionList() );
			AddRange( PSFStatsAnalysis.GetOptionList() );
			AddRange( StructureTestAnalysis.GetOptionList() );
			AddRange( StructureEMAnalysis.GetOptionList() );
			AddRange( BatchImport.GetOptionList() );
			AddRange( FrequencyAnalysis.GetOptionList() );
			AddRange( DistanceAnalysis.GetOptionList() );
			AddRange(TreeAnalysis.GetOptionList());
			AddRange(BootstrapAnalysis.GetOptionList());
			AddRange(SingleLocusCCAnalysis.GetOptionList());
			AddRange(SingleLocusFAnalysis.GetOptionList());
			AddRange(HTRAssociationAnalysis.GetOptionList());
			AddRange(ContingencyTableAnalysis.GetOptionList());
			AddRange(MantelTestAnalysis.GetOptionList());
			
			// The simulation and SNP identification lists come after the association and distance
			// analyses.
			AddRange(PopulationSimulationAnalysis.GetOptionList());
			// Fully qualified because LorriLio.Util.SNPTools is not among the using directives.
			AddRange(LorriLio.Util.SNPTools.SNPIdentificationAnalysis.GetOptionList());
		}
	}
}
