/*
 * Loads a saved PGData object from a fixed path and builds a StructureWithAdmix model over its
 * loci and assays, setting the iteration limit, convergence bound and update frequency.
 */
using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.Statistics;
using ZALTERO.Microsoft;
using ZALTERO.Collections;

using LorriLio.Analysis.Structure;

namespace LorriLio.Test
{
	public class __TestLociClustering
	{
		public static void TestInitial()
		{
			string fileName = @"s:\test\input\sample.dat";
			PGData pgd = Data.LoadObject(fileName) as PGData;		
			string[] assayArray = pgd.Traits.GetAssayList();

			StructureWithAdmix strwa = new StructureWithAdmix(pgd.Loci, true, pgd.Traits.GetAssayList());
			strwa.MaxIterationNo = 50000;
			strwa.ConvergenceBound = 1e-8;
			strwa.UpdateFrequency = 1;
		}		
	}
}
