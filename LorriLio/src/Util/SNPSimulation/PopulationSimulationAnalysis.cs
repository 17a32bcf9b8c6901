/*
 * Turns a set of named options into one simulation setup and runs it several times, writing each
 * run's output to files. SetContext must be called before DoJob, because DoJob reads only the
 * fields SetContext fills. SetContext builds a shared CABasicInfo holding the random generator,
 * plus one recombination, one mutation and one demography model built from it. DoJob then repeats,
 * once per replicate, a fresh coalescent simulation, optional node and tree files, SNP evolution
 * on the result, and optional genotype and haplotype files. The same generator and model objects
 * serve every replicate, so later replicates continue the random stream of earlier ones rather
 * than restarting from the seed.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using ZALTERO.Projects;

namespace LorriLio.Util.SNPSimulation
{
	/// <summary>
	/// Math model for population SNP simulation
	/// </summary>
	public class PopulationSimulationAnalysis : IAnalysis
	{
		/// <summary>
		/// Get options for population SNP simulation
		/// </summary>
		/// <returns>option array</returns>
		public static OptionItem[] GetOptionList()
		{
			// The default seed is taken from the clock tick count at the time this list is built,
			// so runs that keep the default get different seeds.
			return new OptionItem[]
			{
				new StringOption("PopulationSimulation.JobName", "Untitiled", "Job name"),
				new NumericOption("PopulationSimulation.ReplicateNo", 0, 1, 1, 100000, "Replication number"),
				new NumericOption("PopulationSimulation.GameteNo", 0, 8, 4, 100000, "Gamete number"),
				new NumericOption("PopulationSimulation.SiteNo", 0, 2, 2, 10000, "Site number"),
				new NumericOption("PopulationSimulation.EffectivePopulationSize", 0, 1000, 4, 10000000, "Effective population size"),
				new NumericOption("PopulationSimulation.RecombinationRate", 8, 0.0, 0.0, 0.5, "Recombination rate"),
				new TypeOption("PopulationSimulation.RGType", "System", new string[] {"System", "SNPSim"}, "Random generator type"),
				new NumericOption("PopulationSimulation.RGSeed", 0, Math.Abs((int) DateTime.Now.Ticks), 0, int.MaxValue, "Random generator seed"),
				new StringOption("PopulationSimulation.SavePath", @"c:\temp", "Path of output files"),
				new BoolOption("PopulationSimulation.SaveTrees", true, "Save geneology trees", "Save geneology trees"),
				new BoolOption("PopulationSimulation.SaveNodes", false, "Save node information", "Save node information"),
				new BoolOption("PopulationSimulation.SaveGenotypes", true, "Save genotypes", "Save genotypes"),
				new BoolOption("PopulationSimulation.SaveHaplotypes", false, "Save haplotypes", "Save haplotypes"),
				new BoolOption("PopulationSimulation.HotspotModel", false, "Use hotspot model", "Use hotspot recombination model"),
				new NumericOption("PopulationSimulation.HotspotRecombinationRate", 8, 0.05, 0.0, 0.5, "Hotspot recombination rate"),
				new NumericOption("PopulationSimulation.FixedHotspotNo", 0, 1, 1, 1000, "Fixed hotspot number"),
				new NumericOption("PopulationSimulation.ExpectedHotspotNo", 0, 1, 1, 1000, "Expected hotspot number"),
				new NumericOption("PopulationSimulation.HotspotImprecision", 2, 0.0, 0.0, 100.0, "Hotspot imprecision"),
				new NumericOption("PopulationSimulation.HotspotWidth", 2, 1.0, 1.0, 100.0, "Hotspot width"),
				new NumericOption("PopulationSimulation.HotspotHeterogeneity", 2, 0.0, 0.0, 10, "Alpha level for hotspot heterogeneity"),
				new NumericOption("PopulationSimulation.HotspotInterference", 0, 1, 1, 10, "Hotspot inteference"),
				new StringOption("PopulationSimulation.DemographyType", "Constant", "Demography type"),
				new StringOption("PopulationSimulation.MutationType", "ISM", "Mutation type"),
				new BoolOption("PopulationSimulation.FixSNPNo", false, "Fix SNP number", "Fix SNP number"),
				new NumericOption("PopulationSimulation.MutationRate", 8, 0.00001, 0.0, 0.1, "Mutation rate"),
				new NumericOption("PopulationSimulation.FixedSNPNo", 0, 2, 1, 10000, "Fixed SNP number"),
				new NumericOption("PopulationSimulation.FrequencyCutoff", 2, 0.0, 0.0, 0.5, "Minor allele frequency cutoff"),
				new NumericOption("PopulationSimulation.GrowthRate", 4, 0, -1, 1, "Exponential growth rate"),
				new StringOption("PopulationSimulation.DemographyPeriods", "", "Demography periods")
			};
		}
		
		/// <summary>
		/// Kept so that Options can hand the same collection back and DoJob can log it.
		/// </summary>
		private Dictionary parameters;
		private string jobName;
		private string savePath;
		private int replicateNo;
		private CABasicInfo basicInfo;
		private ICADemography demography;
		private ICASNPMutation snpMutation;
		private ICARecombination recombination;
		private bool saveTrees;
		private bool saveNodes;
		private bool saveGenotypes;
		private bool saveHaplotypes;

		/// <summary>
		/// Set context for the analysis
		/// </summary>
		/// <param name="input">input of the analysis</param>
		/// <param name="parameters">parameters collection</param>
		public void SetContext(object input, Dictionary parameters)
		{
			this.parameters = parameters;
			this.jobName = parameters.GetStringValue("JobName");
			this.savePath = parameters.GetStringValue("SavePath");
			this.replicateNo = parameters.GetIntValue("ReplicateNo");
			// Starts from the CABasicInfo defaults; every field below is overwritten before any
			// model receives this object, so model constructors that read it see the configured
			// values.
			this.basicInfo = new CABasicInfo();
			int seed = parameters.GetIntValue("RGSeed");
			// An RGType other than the two handled here leaves Random null.
			switch (parameters.GetStringValue("RGType"))
			{
				case "System":
					this.basicInfo.Random = new CARandom(seed);
					break;
				case "SNPSim":
					this.basicInfo.Random = new SNPSimRandom(seed);
					break;
			}
			// These assignments must stay ahead of the model construction below, which is given
			// this same object.
			this.basicInfo.GameteNo = parameters.GetIntValue("GameteNo");
			this.basicInfo.SiteNo = parameters.GetIntValue("SiteNo");
			this.basicInfo.N = parameters.GetDoubleValue("EffectivePopulationSize");
			this.basicInfo.RecombinationRate = parameters.GetDoubleValue("RecombinationRate");
			saveTrees = parameters.GetBoolValue("SaveTrees");
			saveNodes = parameters.GetBoolValue("SaveNodes");
			saveGenotypes = parameters.GetBoolValue("SaveGenotypes");
			saveHaplotypes = parameters.GetBoolValue("SaveHaplotypes");
			// recombination model
			if (parameters.GetBoolValue("HotspotModel"))
			{
				// The hotspot model is created first and then configured through its properties,
				// so its settings are applied after the constructor has run.
				CAHotspotRecombination hr = new CAHotspotRecombination(this.basicInfo);
				hr.HotspotRecombinationRate = parameters.GetDoubleValue("HotspotRecombinationRate");
				hr.FixedHotspotNo = parameters.GetIntValue("FixedHotspotNo");
				hr.ExpectedHotspotNo = parameters.GetIntValue("ExpectedHotspotNo");
				hr.HotspotImprecision = parameters.GetDoubleValue("HotspotImprecision");
				hr.HotspotWidth = parameters.GetDoubleValue("HotspotWidth");
				hr.Alpha = parameters.GetDoubleValue("HotspotHeterogeneity");
				hr.InterferenceInterval = parameters.GetIntValue("HotspotInterference");
				this.recombination = hr;
			}
			else
				this.recombination = new CAHomogenousRecombination(this.basicInfo);
			// mutation model
			double mutationRate = parameters.GetDoubleValue("MutationRate");
			// Only ISM uses the mutation rate; the constrained model is built from the frequency
			// cutoff alone, and any other type name leaves snpMutation null.
			switch (parameters.GetStringValue("MutationType"))
			{
				case "ISM":
					bool fixSNPNo = parameters.GetBoolValue("FixSNPNo");
					int fixedSNPNo = parameters.GetIntValue("FixedSNPNo");
					// When FixSNPNo is off, FixedSNPNo is still read but not passed on.
					if (fixSNPNo)
						this.snpMutation = new CAISMMutation(this.basicInfo, mutationRate, fixedSNPNo);
					else
						this.snpMutation = new CAISMMutation(this.basicInfo, mutationRate);		
					break;
				case "ConstrainedSNPModel":
					double cutoff = parameters.GetDoubleValue("FrequencyCutoff");
					this.snpMutation = new CASNPMutation(this.basicInfo, cutoff);
					break;
			}
			
			// demography model
			switch (parameters.GetStringValue("DemographyType"))
			{
				case "Constant":
					this.demography = new CAConstantDemography(this.basicInfo);
					break;
				case "Exponential":
					double g = parameters.GetDoubleValue("GrowthRate");
					this.demography = new CAExponentialDemography(this.basicInfo, g);
					break;
				// The periods text is broken into tokens, and each token is converted to a double
				// before the whole array is handed to the period model.
				case "DemographyPeriods":
					string periodsText = parameters.GetStringValue("DemographyPeriods");
					string[] demographyPeriods = Functions.Split(periodsText, " \r\n\t,;");
					double[] inputs = Functions.ConvertToDoubleArray(demographyPeriods);
					this.demography = new CAPeriodDemography(this.basicInfo, inputs);
					break;
			}
		}
		
		/// <summary>
		/// Getter of the analysis type
		/// </summary>
		public string Type
		{
			get
			{
				return "PopulationSimulation";
			}
		}
		
		/// <summary>
		/// Getter of the options
		/// </summary>
		public ZALTERO.Collections.Dictionary Options
		{
			get
			{
				return this.parameters;
			}
		}
		
		/// <summary>
		/// Do the analysis job
		/// </summary>
		/// <param name="logger">logger to write messages and/or progress</param>
		/// <returns>analysis result</returns>
		public ZALTERO.Projects.AnalysisResult DoJob(ZALTERO.ILogger logger)
		{
			if(this.parameters != null)
				logger.WriteLine("Options you used:\r\n" + this.parameters.ToString(Constants.NewLine, "="));
			// Replicates are numbered from 1 in file names: with job name "run", replicate r = 0
			// writes files such as "run_1trees.txt" under the save path.
			for(int r = 0; r < this.replicateNo; r ++)
			{
				// A new simulation object is made for each replicate, while the models and
				// generator passed to it are reused.
				CASimulation simulation = new CASimulation(this.basicInfo, this.recombination, this.demography);
				// Logger.Empty keeps the simulation's own step messages out of the job log; only
				// the save messages below appear.
				CAResult result = simulation.MakeCoalescence(Logger.Empty);
				if(saveNodes)
				{
					logger.WriteLine("Saving nodes...");
					// Functions.Index gives one index for each site, so nodes are listed for all
					// sites.
					TableData nodeData = result.ListNodes(Functions.Index(this.basicInfo.SiteNo), false);
					nodeData.Save(Logger.Empty, true, true, this.savePath + Constants.FileSep + this.jobName + "_" + (r+1) + "nodes.txt");
				}
				if(saveTrees)
				{
					logger.WriteLine("Saving trees...");
					TreeData treeData = result.ListTrees(Functions.Index(this.basicInfo.SiteNo));
					treeData.Save(this.savePath + Constants.FileSep + this.jobName + "_" + (r+1) + "trees.txt");
				}
				
				// Mutation runs for every replicate, even when neither genotypes nor haplotypes
				// are saved.
				SNPMatrix sm = this.snpMutation.Evolve(result);
				
				if(saveGenotypes)
				{
					logger.WriteLine("Saving genotypes...");
					// Integer division pairs gametes into individuals: with 9 gametes, 4
					// individuals are made and one gamete is left out. MakeIndividuals shuffles
					// the gamete order with the shared generator before pairing, so this step
					// draws from the random stream.
					TableData genotypes = sm.MakeDiplotypicLoci(this.basicInfo.GameteNo/2).ToTableData();
					genotypes.Save(Logger.Empty, false, false, this.savePath + Constants.FileSep + this.jobName+ "_" + (r+1) + "genotypes.txt");
				}
				if(saveHaplotypes)
				{
					logger.WriteLine("Saving haplotypes...");
					// All gametes are used, taken in matrix order without shuffling.
					TableData haplotypes = sm.MakeHaplotypicLoci(this.basicInfo.GameteNo).ToTableData();
					haplotypes.Save(Logger.Empty, false, false, this.savePath + Constants.FileSep + this.jobName + "_" + (r+1) + "haplotypes.txt");
				}
				// Multiplying before dividing keeps integer precision: with 3 replicates the
				// progress reads 33, 66, then 100.
				logger.SetProgress((r+1) * 100 / this.replicateNo);
			}
			// The job's results exist only as the files written above; no AnalysisResult object is
			// built.
			return null;
		}
	}
}
