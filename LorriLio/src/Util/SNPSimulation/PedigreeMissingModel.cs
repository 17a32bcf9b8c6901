/*
 * Holds, per pedigree node type, the chance that a member's phenotype or whole genotype is set
 * missing, plus one proportion for random per-genotype missingness. PedigreeDataCache.Missing
 * reads these by type index. Load builds a model from a two-column table whose row names are type
 * names. It checks every proportion is in [0,1] and maps names to indices through the convertor.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;

namespace LorriLio.Util.SNPSimulation
{
    public class PedigreeMissingModel
    {
        //type indices are from 0...
        private double randomMissing;
        private double[] genotypeMissingList;
        private double[] phenotypeMissingList;

        public PedigreeMissingModel(double[] phenotypeMissingList, double[] genotypeMissingList, 
            double randomMissing)
        {

            // Only the lengths are checked here. The [0,1] range check happens in Load, not on
            // direct construction.
            if (genotypeMissingList.Length != phenotypeMissingList.Length)
                throw new PGException("PedigreeMissingModel", "(Constructor)", "Invalid pedigree data missing model: size does not match.");

            this.genotypeMissingList = genotypeMissingList;
            this.phenotypeMissingList = phenotypeMissingList;
            this.randomMissing = randomMissing;
        }

        //checking between 0 and 1
        private static void CheckBetween01(double[] dArray)
        {
            for (int i = 0; i < dArray.Length; i++)
                if (dArray[i] < 0 || dArray[i] > 1)
                    throw new PGException("PedigreeModel", "CheckBetween01",
                        "Invalid missing proportions: must between 0 and 1");
        }

        //convertor is valid, i.e., no index out of bound exceptions, got rid of all the un-identied type indices
        public static PedigreeMissingModel Load(IPedigreeNodeTypeConvertor convertor, TableData td, double randomGenotypeMissingProportion)
        {
            // Column 0 holds phenotype missing proportions and column 1 holds genotype missing
            // proportions, matching the constructor argument order below.
            if (td.Cols != 2)
                throw new PGException("PedigreeMissingModel", "Load",
                    "Invalid table for pedigree missing model: three columns required.");

            if (!td[0].IsNumeric || !td[1].IsNumeric)
                throw new PGException("PedigreeMissingModel", "Load",
                    "Invalid table for pedigree missing model: the second and third columns are not all numeric.");

            string[] listTypes = (string[])td.GetRowNames();
            double[] listMissingProportion = td.GetDoubleArray(0);
            double[] listMissingProportionG = td.GetDoubleArray(1);

            //check for missing proportions valid
            CheckBetween01(listMissingProportion);
            CheckBetween01(listMissingProportionG);

            // The arrays are sized by the convertor's type count, so any type index it returns is
            // valid in the getters.
            double[] missingList = new double[convertor.TypeNo];
            double[] missingListG = new double[convertor.TypeNo];

            // The loop runs over the table rows; types not listed keep 0.
            for (int i = 0; i < listTypes.Length; i++)
            {
                string t = listTypes[i];
                int ti = convertor.GetType(t);
                if (ti < 0)
                    throw new PGException("PedigreeMissingModel", "Load",
                        "Invalid pedigree missing model:" +
                        t + " is not a valid node type.");

                // A type named on two rows keeps the values of the later row. Example: with three
                // types and one row naming type 0 with 0.1 and 0.2, phenotype missing is 0.1, 0.0,
                // 0.0 and genotype missing is 0.2, 0.0, 0.0.
                missingList[ti] = listMissingProportion[i];
                missingListG[ti] = listMissingProportionG[i];
            }

            return new PedigreeMissingModel(missingList, missingListG, randomGenotypeMissingProportion);
        }


        public double RandomGenotypeMissingProportion { get { return randomMissing; } }

        public double GetGenotypeMissingProportion(int type)
        {
            // A type index outside the list throws IndexOutOfRangeException.
            return this.genotypeMissingList[type];
        }

        public double GetPhenotypeMissingProportion(int type)
        {
            return this.phenotypeMissingList[type];
        }
    }
}
