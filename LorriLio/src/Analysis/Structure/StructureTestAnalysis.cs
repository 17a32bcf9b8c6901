/*
 * Runs a population differentiation test as an analysis with three steps: GetOptionList declares
 * the user-settable options, SetContext takes the dataset and the parsed option values, and DoJob
 * builds the P-value table. SetContext must run before DoJob. It replaces the dataset with the
 * result of RemoveMissing, builds the StructureTest over that result, and gives it exact-test and
 * Mantel-test parameters read from the same dictionary. DoJob seeds the random generator. It then
 * adds one row per marker from st.GetPValue(i) and an Overall row from the parameterless
 * GetPValue(), each only when its switch is on.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Statistics;
using LorriLio.Analysis.Shared;

namespace LorriLio.Analysis.Structure
{
    public class StructureTestAnalysis : IAnalysis
    {
        #region Options

        /// <summary>
        /// Per-locus and overall tests are on by default and Excel output is off. The default seed
        /// keeps the low 32 bits of the current tick count and drops the sign, so option lists
        /// built at different moments default to different seeds.
        /// </summary>
        public static OptionItem[] GetOptionList()
        {
            return new OptionItem[] { 
                new BoolOption("StructureTest.TestEachLocus", true, "Test each locus by Exact test", "Requests exact test be performed for each locus"),
                new BoolOption("StructureTest.TestOverall", true, "Test overral by Mantel test", "Requests Mantel test be performed for overall differentiation"),
                new NumericOption("StructureTest.RGSeed", 0, Math.Abs((int)DateTime.Now.Ticks), 0, int.MaxValue,
                    "Specifies the initial seed for the random number generator"),
                new BoolOption("StructureTest.OpenInExcel", false, "Open computed tables in Excel", "Requests computed tables be opened in Excel"),

                new TypeOption("StructureTest.MantelTestAlternativeType", "<Auto>", MantelTestParameter.AlternativeTypeList,
                    "Specifies the alternative hypothesis type"),
                new NumericOption("StructureTest.MantelTestPermutationNo", 0, 1000, 10, int.MaxValue,
                    "Specifies the permutation number for Mantel test"),
                new NumericOption("StructureTest.MantelTestExactCutoff", 0, 8, 2, 15,
                    "Specifies the Mantel test exact enumeration cutoff. \rIf matrix size is smaller than this cutoff use exact enumeration."),
                new NumericOption("StructureTest.MantelTestAsymptoticCutoff", 0, 50, 10, int.MaxValue, 
                    "Specifies the Mantel test asymptotic method cutoff. \rIf matrix size is larger than this cutoff use asymptotic method."),

                new TypeOption("StructureTest.ExactTestMethod", "<Auto>", ExactTestParameter.MethodList, 
                    "Specifies the method to perform exact test"),
                new NumericOption("StructureTest.ExactTestMaxIterationNo", 0, 1000000, 100, int.MaxValue,
                    "Specifies the maximal iteration number for exact test"),
                new NumericOption("StructureTest.ExactTestDememorizationNo", 0, 10000, 0, int.MaxValue,
                    "Specifies the dememorization number for exact test"),
                new NumericOption("StructureTest.ExactTestConvergenceBound", 4, 0.05, 1E-4, 1,
                    "Specifies the convergence criterion for exact test"),
                new NumericOption("StructureTest.ExactTestBatchNo", 0, 20, 2, 1000,
                    "Specifies the batch number for exact test"),
                new NumericOption("StructureTest.ExactTestPermutationNo", 0, 1000, 10, 1000000,
                    "Specifies the permutation number for exact test"),
                new NumericOption("StructureTest.ExactTestPermutationCutoff", 0, 100, 1, int.MaxValue, 
                    "Specifies the exact test method switch cutoff. \rIf total count is larger than this cutoff use MCMC method, otherwise use permutation method."),
            };
        }
        #endregion

        #region Fields
        /// <summary>
        /// Holds what RemoveMissing returned for the input, and st is built over this same object.
        /// </summary>
        PGData pgd;
        Dictionary parameters;
        StructureTest st;

        private bool testEachLocus;
        private bool testOverall;
        private bool openInExcel;
        private int rgSeed;
        #endregion

        #region IAnalysis Members

        public void SetContext(object input, Dictionary parameters)
        {
            if (!(input is PGData))
                throw new PGException("StructureTestAnalysis", "SetContext", "PGData required for population differentiation test.");

            this.pgd = (PGData)input;
            // The field is replaced before st is built, so the marker indices DoJob loops over and
            // the data inside st refer to the same marker set.
            pgd = pgd.RemoveMissing();
            this.parameters = parameters;
            this.openInExcel = parameters.GetBoolValue("OpenInExcel");
            this.testEachLocus = parameters.GetBoolValue("TestEachLocus");
            this.testOverall = parameters.GetBoolValue("TestOverall");
            this.st = new StructureTest(pgd);

            // Both parameter objects read from the same dictionary as the flags above and are set
            // on st here, before any DoJob call asks it for P-values.
            st.ExactTestParameter = new ExactTestParameter(parameters);
            st.MantelTestParameter = new MantelTestParameter(parameters);

            this.rgSeed = parameters.GetIntValue("RGSeed");
        }

        public string Type
        {
            get { return "StructureTest"; }
        }

        public Dictionary Options
        {
            get { return parameters; }
        }

        public AnalysisResult DoJob(ILogger logger)
        {
            // Seeding with the stored seed lets a run with the same seed repeat its random draws.
            // DoJob throws if SetContext has not run, since pgd is still null.
            NStat.Init(rgSeed);

            pgd.Loci.CheckPolymorphic(true);
            pgd.Loci.CheckAllMissing(true);

            TableData td = new TableData();
            td.Name = pgd.Name + ".StructureTest";
            td.RowHeader = "Marker";
            td.AddColumn(new TDNumericColumn("P-Value"));

            if (testEachLocus)
            {
                logger.WriteLine("Test for each locus...");
                // Rows are added in marker order, and progress uses integer division, so 3 markers
                // report 33, 66 and 100.
                for (int i = 0; i < pgd.MarkerNo; i ++)
                {
                    td.AddRow(st.GetLocusName(i), st.GetPValue(i));
                    logger.SetProgress((i+1) * 100 / pgd.MarkerNo);
                }
            }

            // The Overall row follows any locus rows; with both switches off the table holds only
            // its header and its one column.
            if (testOverall)
            {
                logger.WriteLine("Test for overall...");
                td.AddRow("Overall", st.GetPValue());
            }

            // Excel is opened before returning, and the table is returned either way.
            if (openInExcel)
                ExcelFile.Open(td);

            return new AnalysisResult(td);
        }

        #endregion
    }
}
