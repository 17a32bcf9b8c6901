// Stand-in for running Pritchard's external "structure" program, which is not available here.
// It keeps the settings that PritchardStructure.RunStructure hands it; Start reports that the
// program cannot be run. Compiled into LorriLio.dll.
using System;
using ZALTERO;
using ZALTERO.Projects;

namespace LorriLio.Extensions.Structure
{
	/// <summary>
	/// A run of the structure program on a dataset.
	/// </summary>
	public class StructureJob
	{
		private string structurePath;
		private PGData pgd;

		public StructureJob(string structurePath, PGData pgd)
		{
			this.structurePath = structurePath;
			this.pgd = pgd;
		}

		public int BurninNo { set; get; }
		public int RepNo { set; get; }
		public int PopNo { set; get; }

		/// <summary>
		/// Would return the likelihood at [0] and the Q-matrix table at [1].
		/// </summary>
		public AnalysisResult Start(ILogger logger)
		{
			throw new NotSupportedException("The structure program (" + structurePath + ") cannot be run here; dataset " + pgd.Name + " was not analysed.");
		}
	}
}
