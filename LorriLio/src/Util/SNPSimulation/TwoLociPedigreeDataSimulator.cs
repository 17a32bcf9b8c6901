/*
 * Simulates replicate files of family data for two loci, a disease locus and a marker locus, from
 * settings read out of a dictionary-format script. SimulationInfo parses and checks those settings
 * and maps pedigree role names to integer types. SimulateAndSave seeds NStat once. Then, for each
 * replicate, it opens the output files, requests families from GetNextFamily, applies the
 * missing-data model, filters them with IsValidFamily and writes the kept ones until FamilyNo are
 * saved. Genotypes are held in a Diplotype whose entry 0 is the disease locus and entry 1 the
 * marker locus, and alleles are written 1-based.
 */
namespace LorriLio.Util.SNPSimulation
{
	using System;
	using System.IO;

	using ZALTERO;
	using ZALTERO.Collections;
	using ZALTERO.IO;
	using ZALTERO.Statistics;

	public partial class TwoLociPedigreeDataSimulator
	{
		private class SimulationInfo : IPedigreeNodeTypeConvertor
		{
			private static readonly string[] TypeList = {"Parent", "Case", "CaseSpouse", "Sibling", "SiblingSpouse",
															"CaseOffspring", "SiblingOffspring", "Unrelated"};
			/// <summary>
			/// Each constant equals the position of its name in TypeList, so reordering TypeList
			/// changes what they mean.
			/// </summary>
			public static readonly int PARENT = 0;
			public static readonly int CASE = 1;
			public static readonly int CASE_SPOUSE = 2;
			public static readonly int SIBLING = 3;
			public static readonly int SIBLING_SPOUSE = 4;
			public static readonly int CASE_OFFSPRING = 5;
			public static readonly int SIBLING_OFFSPRING = 6;
			public static readonly int UNRELATED = 7;

			public int TypeNo
			{
				get
				{
					return TypeList.Length;
				}
			}

			/// <summary>
			/// Returns the position that Functions.IndexOf finds for the name in TypeList.
			/// </summary>
			public int GetType(string typeString)
			{
				return Functions.IndexOf(TypeList, typeString);
			}

			public string GetTypeString(int typeIndex)
			{
				return TypeList[typeIndex];
			}

			public string[] TypeStringList
			{
				get
				{
					return TypeList;
				}
			}

			/// <summary>
			/// These defaults apply only through the public constructor; Load overwrites each of
			/// them from the script.
			/// </summary>
			private int replicateNo = 100;
			public int ReplicateNo
			{
				get
				{
					return this.replicateNo;
				}
			}

			private string outputDirectory = FilePath.TempPathName;
			public string OutputDirectory
			{
				get
				{
					return this.outputDirectory;
				}
			}

			private string jobName = "job";
			public string JobName
			{
				get
				{
					return this.jobName;
				}
			}

			private int familyNo = 100;
			public int FamilyNo
			{
				get
				{
					return this.familyNo;
				}
			}

			private int rgSeed = 0;
			public int RGSeed
			{
				get
				{
					return this.rgSeed;
				}
			}

			private bool ignoreOne = false;
			public bool IgnoreOneAffectedFamily
			{
				get
				{
					return this.ignoreOne;
				}
			}

			private bool reportMarker = true;
			public bool ReportMarkerLocus
			{
				get
				{
					return this.reportMarker;
				}
			}

			private bool reportDisease = true;
			public bool ReportDiseaseLocus
			{
				get
				{
					return this.reportDisease;
				}
			}

			private bool reportCaseControl = false;
			public bool ReportCaseControl
			{
				get
				{
					return this.reportCaseControl;
				}
			}

			private bool reportAdjusted = false;
			public bool ReportAdjusted
			{
				get
				{
					return this.reportAdjusted;
				}
			}

			// For simulation
			private MarkerModel mm;

			public MarkerModel MarkerModel
			{
				get
				{
					return this.mm;
				}
			}

			private DiseaseModel dm;

			public DiseaseModel DiseaseModel
			{
				get
				{
					return this.dm;
				}
			}

			private LinkageModel lm;

			public LinkageModel LinkageModel
			{
				get
				{
					return this.lm;
				}
			}

			private PedigreeModel pm;

			public PedigreeModel PedigreeModel
			{
				get
				{
					return this.pm;
				}
			}

			private PedigreeMissingModel pmm;

			public PedigreeMissingModel PedigreeMissingModel
			{
				get
				{
					return this.pmm;
				}
			}

			public SimulationInfo(MarkerModel mm, DiseaseModel dm, LinkageModel lm, PedigreeModel pm, PedigreeMissingModel pmm)
			{
				this.mm = mm;
				this.dm = dm;
				this.lm = lm;
				this.pm = pm;
				this.pmm = pmm;
			}

			private SimulationInfo()
			{
			}

			/// <summary>
			/// Each entry must lie in [0, 1] and the total must be within NStat.CloseToZero of 1;
			/// otherwise a PGException names the list that failed.
			/// </summary>
			private static void CheckSumToOne(double[] dArray, string str)
			{
				for (int i = 0; i < dArray.Length; ++i)
					if (dArray[i] < 0.0 || dArray[i] > 1.0)
						throw new PGException("TwoLociPedigreeDataSimulator.SimulationInfo", "CheckSumToOne", 
							"Invalid frequencies: must between 0 and 1");
				double d = Functions.Sum(dArray);
				if (Math.Abs(d - 1.0) < NStat.CloseToZero)
					return;
				throw new PGException("TwoLociPedigreeDataSimulator.SimulationInfo", "CheckSumToOne", str + " do not sum to one.");
			}

			/// <summary>
			/// Fills a fresh instance from the script's keys, validating frequency lists and model
			/// sizes before building the models that depend on them.
			/// </summary>
			static public SimulationInfo Load(string script)
			{
				SimulationInfo si = new SimulationInfo();
				Dictionary dict = Dictionary.Load(script);
				si.replicateNo = dict.GetIntValue("ReplicateNo");
				si.outputDirectory = dict.GetStringValue("OutputDirectory");
				si.jobName = dict.GetStringValue("JobName");
				si.familyNo = dict.GetIntValue("FamilyNo");
				si.ignoreOne = dict.GetBoolValue("IgnoreOneAffectedFamily");				
				si.rgSeed = dict.GetIntValue("Seed");
				si.reportCaseControl = dict.GetBoolValue("ReportCaseControl");
				si.reportMarker = dict.GetBoolValue("ReportMarkerLocus");
				si.reportDisease = dict.GetBoolValue("ReportDiseaseLocus");
				si.reportAdjusted = dict.GetBoolValue("ReportAdjusted");

				// Simulation parameters
				// Marker locus allele frequency
				double[] aluFreq = dict.GetDoubleArrayValue("MarkerLocusFrequency");
				CheckSumToOne(aluFreq, "Marker locus allele frequencies");
				si.mm = new MarkerModel(aluFreq);

				// Disease locus allele frequency
				double[] dlaluFreq = dict.GetDoubleArrayValue("DiseaseLocusFrequency");
				CheckSumToOne(dlaluFreq, "Disease locus allele frequencies");
				
				// Disease model (should be after disease locus allele frequency)
				double[] genoProb = dict.GetDoubleArrayValue("DiseaseModel");
				// k alleles give k(k+1)/2 unordered genotypes, e.g. 2 alleles need 3 values, which
				// ToLowerTriangle lays out as a k-by-k lower triangle.
				if(genoProb.Length != dlaluFreq.Length * (dlaluFreq.Length + 1) / 2)
					throw new PGException("TwoLociPedigreeDataSimulator.SimulationInfo", "Load", 
						"Invalid disease model or frequency: size does not match.");
				si.dm = new DiseaseModel(Functions.ToLowerTriangle(genoProb, dlaluFreq.Length), dlaluFreq);

				double distance = dict.GetDoubleValue("Distance");
				// A negative distance is stored as positive infinity.
				if(distance < 0)
					distance = double.PositiveInfinity;
				si.lm = new LinkageModel(distance);

				// pedigree must be after marker and dissease model
				si.pm = PedigreeModel.Load(si, dict.GetTableData("PedigreeModel", false, true, false));
				double randomMissProb = dict.GetDoubleValue("RandomGenotypeMissingProportion");
				si.pmm = PedigreeMissingModel.Load(si, 
					dict.GetTableData("PedigreeMissingModel", false, true, true), randomMissProb);

				return si;
			}

		}


		/// <summary>
		/// Set once by the constructor and read by every simulation step; the writers below are
		/// replaced for each replicate.
		/// </summary>
		private SimulationInfo si;	// contains all the simulation information
		private	StreamWriter swNormal = null;
		private StreamWriter swCC = null;
		private StreamWriter swAdjusted = null;

		public TwoLociPedigreeDataSimulator(string script)
		{
			this.si = SimulationInfo.Load(script);
		}

		// define one unrelated person
		private Diplotype GetUnrelated()
		{
			// The disease genotype comes from the disease model, and the two marker alleles are
			// drawn independently from the marker frequencies.
			Genotype[] geno = new Genotype[2];
			geno[0] = si.DiseaseModel.NextGenotype();
			geno[1] = new Genotype(si.MarkerModel.NextAllele(), si.MarkerModel.NextAllele());
			return new Diplotype(geno, false);
		}
		// Only normal random mating process

		private Diplotype GetOffspring(Genotype[] father, Genotype[] mother, int fatherRecNo, int motherRecNo)
		{
			// With an even recombination count, a parent passes disease and marker alleles from
			// the same side (both First or both Second); with an odd count, it passes one from
			// each side. Each option has probability 1/2. Example: father genotypes (1,2) and
			// (3,4) with an odd count give haplotype 1-4 or 2-3. Row 0 is paternal, row 1
			// maternal.
			int[][] hapData = new int[2][];
			if (fatherRecNo % 2 == 0)
			{
				if (NStat.Next(2) == 0)
					hapData[0] = new int[]{father[0].First, father[1].First};
				else
					hapData[0] = new int[]{father[0].Second, father[1].Second};
			}
			else
			{
				if (NStat.Next(2) == 0)
					hapData[0] = new int[]{father[0].First, father[1].Second};
				else
					hapData[0] = new int[]{father[0].Second, father[1].First};
			}

			if (motherRecNo % 2 == 0)
			{
				if (NStat.Next(2) == 0)
					hapData[1] = new int[]{mother[0].First, mother[1].First};
				else
					hapData[1] = new int[]{mother[0].Second, mother[1].Second};
			}
			else
			{
				if (NStat.Next(2) == 0)
					hapData[1] = new int[]{mother[0].First, mother[1].Second};
				else
					hapData[1] = new int[]{mother[0].Second, mother[1].First};
			}
			return new Diplotype(new Haplotype(hapData[0], false), new Haplotype(hapData[1], false));
		}

		public bool IsValidFamily(PedigreeDataCache pdc)
		{
			// Without the filter every family is accepted. With it, a family needs at least two
			// affected members among the CASE and SIBLING roles, as counted by GetAffectedNo.
			if (!this.si.IgnoreOneAffectedFamily)
				return true;
			return (pdc.GetAffectedNo(SimulationInfo.CASE, SimulationInfo.SIBLING) >= 2);			
		}

		private void WriteOneFamily(PedigreeDataCache pdc)
		{
			// Writes one tab-separated line per member: pedigree, ID, father, mother, sex and
			// affected status, then the disease and marker allele pairs if they are reported.
			for (int i = 0; i < pdc.Count; ++i)
			{
				PedigreeDataCache.Node node = pdc[i];
				swNormal.Write(node.PedigreeID);
				swNormal.Write("\t");
				swNormal.Write(node.ID);
				swNormal.Write("\t");
				swNormal.Write(node.FatherID);
				swNormal.Write("\t");
				swNormal.Write(node.MotherID);
				swNormal.Write("\t");
				swNormal.Write(node.Sex);
				swNormal.Write("\t");
				swNormal.Write(node.Affected);
				swNormal.Write("\t");
				Diplotype gd = node.GenotypeData;
				if (si.ReportDiseaseLocus)
				{
					swNormal.Write(gd[0].First + 1);
					swNormal.Write("\t");
					swNormal.Write(gd[0].Second + 1);
					swNormal.Write("\t");
				}
				if (si.ReportMarkerLocus)
				{
					swNormal.Write(gd[1].First + 1);
					swNormal.Write("\t");
					swNormal.Write(gd[1].Second + 1);					
				}
				swNormal.Write(Environment.NewLine);
			}
			// as case control
			if (si.ReportCaseControl)
			{
				// Each CASE member yields two lines: one with its own status and genotypes, then
				// one with status 1 for a freshly simulated unrelated person.
				for (int i = 0; i < pdc.Count; ++i)
				{
					PedigreeDataCache.Node node = pdc[i];
					if (node.Type != SimulationInfo.CASE)
						continue;
					swCC.Write(node.Affected);
					swCC.Write("\t");
					Diplotype gd = node.GenotypeData;
					if (si.ReportDiseaseLocus)
					{
						swCC.Write(gd[0].First + 1);
						swCC.Write("\t");
						swCC.Write(gd[0].Second + 1);
						swCC.Write("\t");
					}
					if (si.ReportMarkerLocus)
					{
						swCC.Write(gd[1].First + 1);
						swCC.Write("\t");
						swCC.Write(gd[1].Second + 1);					
					}
					swCC.Write(Environment.NewLine);

					swCC.Write(1);
					swCC.Write("\t");
					gd = GetUnrelated();
					// The unrelated genotype gets random missingness at the proportion the missing
					// model gives the UNRELATED type.
					gd = gd.RandomMissing(this.si.PedigreeMissingModel.GetGenotypeMissingProportion(SimulationInfo.UNRELATED));
					if (si.ReportDiseaseLocus)
					{
						swCC.Write(gd[0].First + 1);
						swCC.Write("\t");
						swCC.Write(gd[0].Second + 1);
						swCC.Write("\t");
					}
					if (si.ReportMarkerLocus)
					{
						swCC.Write(gd[1].First + 1);
						swCC.Write("\t");
						swCC.Write(gd[1].Second + 1);					
					}
					swCC.Write(Environment.NewLine);
				}
			}

			// Write out the filtered pedigree data
			if (si.ReportAdjusted)
			{
				for (int i = 0; i < pdc.Count; ++i)
				{
					PedigreeDataCache.Node node = pdc[i];
					swAdjusted.Write(node.PedigreeID);
					swAdjusted.Write("\t");
					swAdjusted.Write(node.ID);
					swAdjusted.Write("\t");
					swAdjusted.Write(node.FatherID);
					swAdjusted.Write("\t");
					swAdjusted.Write(node.MotherID);
					swAdjusted.Write("\t");
					swAdjusted.Write(node.Sex);
					swAdjusted.Write("\t");
					// Same layout as the main file, but affected status is kept only for CASE
					// members and written as 0 for every other member.
					if (node.Type == SimulationInfo.CASE)
						swAdjusted.Write(node.Affected);
					else
						swAdjusted.Write(0);

					swAdjusted.Write("\t");
					Diplotype gd = node.GenotypeData;
					if (si.ReportDiseaseLocus)
					{
						swAdjusted.Write(gd[0].First + 1);
						swAdjusted.Write("\t");
						swAdjusted.Write(gd[0].Second + 1);
						swAdjusted.Write("\t");
					}
					if (si.ReportMarkerLocus)
					{
						swAdjusted.Write(gd[1].First + 1);
						swAdjusted.Write("\t");
						swAdjusted.Write(gd[1].Second + 1);					
					}
					swAdjusted.Write(Environment.NewLine);
				}
			}
		}
		public void SimulateAndSave(ILogger logger)
		{
			// Seeded once, so replicates continue one random stream instead of restarting it.
			NStat.Init(si.RGSeed);
			int replicateNo = si.ReplicateNo;
			string outputDirectory = si.OutputDirectory;
			string jobName = si.JobName;
			for (int i = 0; i < replicateNo; ++i)
			{
				int saved = 0;
				int ignored = 0;
				// seed restarts at 0 for each replicate and advances for saved and ignored
				// families alike, so the n-th family requested in a replicate receives n - 1.
				int seed = 0;
				// Files are named from jobName plus the 1-based replicate number, e.g. job1.pre,
				// job1.cc.pre and job1.adjusted.pre with the default job name.
				swNormal = new StreamWriter(outputDirectory + Constants.FileSep + jobName + (i + 1) + ".pre");
				if (si.ReportCaseControl)
					swCC = new StreamWriter(outputDirectory + Constants.FileSep + jobName + (i + 1) + ".cc.pre");
				if (si.ReportAdjusted)
					swAdjusted = new StreamWriter(outputDirectory + Constants.FileSep + jobName + (i + 1) + ".adjusted.pre");

				// Loops until FamilyNo families pass IsValidFamily; the ignored count is only
				// logged.
				while (saved < si.FamilyNo)
				{
					PedigreeDataCache pdc = GetNextFamily(seed);
					// Missingness is applied before the validity check and before writing.
					PedigreeDataCache.Missing(pdc, si.PedigreeMissingModel);
					if (!IsValidFamily(pdc))
					{
						++ ignored;
						++ seed;
						continue;
					}
					else
					{
						WriteOneFamily(pdc);
						++ saved;
						++ seed;
					}
				}
				// Writers are closed after each replicate and reopened for the next.
				if (swNormal != null)
					swNormal.Close();
				if (swCC != null)
					swCC.Close();
				if (swAdjusted != null)
					swAdjusted.Close();
				logger.WriteLine("Replicate#" + (i + 1) + "\t" + saved + " families saved\t" + ignored + " families ignored.");
			}
		}
	}
}
