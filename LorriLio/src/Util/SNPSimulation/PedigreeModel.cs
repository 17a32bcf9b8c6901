/*
 * Describes how many offspring each pedigree node type has. For each type index it keeps a list of
 * possible offspring counts and their frequencies, sampled through one DiscreteSampling per type.
 * Load builds these lists from a two-column text table keyed by type name. GetNextOffspringNo
 * draws a count for a type, and NextSex draws a sex code that does not depend on type.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace LorriLio.Util.SNPSimulation
{
    public class PedigreeModel
    {
        //type indices are from 0...
        private int[][] offspringNo;
        private double[][] offspringFreq;
        DiscreteSampling[] dss;

        public PedigreeModel(int[][] offspringNo, double[][] offspringFreq)
        {
            if (offspringNo.Length != offspringFreq.Length)
                throw new PGException("PedigreeModel", "(Constructor)", "Invalid pedigree mode: size does not match.");

            // A type with an empty count list gets no sampler, which GetNextOffspringNo treats as
            // zero offspring.
            dss = new DiscreteSampling[offspringNo.Length];
            for (int i = 0; i < dss.Length; i++)
            {
                if (offspringNo[i].Length != offspringFreq[i].Length)
                    throw new PGException("PedigreeModel", "(Constructor)", "Invalid pedigree mode: size does not match.");

                if (offspringNo[i].Length > 0)
                    dss[i] = new DiscreteSampling(offspringFreq[i], offspringNo[i]);
            }

            this.offspringNo = offspringNo;
            this.offspringFreq = offspringFreq;
        }

        /// <summary>
        /// Every frequency must lie in [0,1] and the sum must be within NStat.CloseToZero of 1. For
        /// example, 0.2, 0.5, 0.3 passes, while 0.5, 0.4 sums to 0.9 and throws with str at the
        /// start of the message.
        /// </summary>
        private static void CheckSumToOne(double[] dArray, string str)
        {
            //checking between 0 and 1
            for (int i = 0; i < dArray.Length; i++)
                if (dArray[i] < 0 || dArray[i] > 1)
                    throw new PGException("PedigreeModel", "CheckSumToOne",
                        "Invalid frequencies: must between 0 and 1");


            double sum = Functions.Sum(dArray);

            if (Math.Abs(sum - 1.0) < NStat.CloseToZero)
                return;

            throw new PGException("PedigreeModel", "CheckSumToOne", str + " do not sum to one.");
        }

        //convertor is valid, i.e., no index out of bound exceptions, got rid of all the un-identied type indices
        public static PedigreeModel Load(IPedigreeNodeTypeConvertor convertor, TableData td)
        {
            if (td.Cols != 2)
                throw new PGException("PedigreeModel", "Load",
                    "Invalid table for pedigree missing model: three columns required.");

            // Both columns must be non-numeric, since each cell is a text list of values rather
            // than a single number.
            if (td[0].IsNumeric || td[1].IsNumeric)
                throw new PGException("PedigreeModel", "Load",
                    "Invalid table for pedigree missing model: the second and third columns are not all numeric array columns.");

            string[] listTypes = (string[])td.GetRowNames();
            string[] listStrOffspringNo = (string[])td[0].ToArray();
            string[] listStrOffspringFreq = (string[])td[1].ToArray();

            int[][] onlist = new int[convertor.TypeNo][];
            double[][] offreqlist = new double[convertor.TypeNo][];

            // Types absent from the table default to the single count 0 with frequency 1.
            for (int i = 0; i < onlist.Length; i++)
            {
                onlist[i] = new int[]{0};
                offreqlist[i] = new double[] { 1.0d };
            }

            for (int i = 0; i < listTypes.Length; i++)
            {
                string t = listTypes[i];
                int ti = convertor.GetType(t);
                if (ti < 0)
                    throw new PGException("PedigreeModel", "Load", "Invalid pedigree model:" + t + " is not a valid node type.");

                // Each row's counts and frequencies pair up by position and must match in length.
                // A type named on two rows keeps the later row's lists.
                string stron = listStrOffspringNo[i];
                string stroff = listStrOffspringFreq[i];

                // Cells are split on parentheses, spaces, commas, semicolons, line breaks and
                // tabs, so (0,1,2) and 0 1 2 parse the same.
                try
                {
                    //split and convert to basic types
                    onlist[ti] = Functions.ConvertToIntArray(
                        Functions.Split(stron, "() ,;\r\n\t"));
                    offreqlist[ti] = Functions.ConvertToDoubleArray(
                        Functions.Split(stroff, "() ,;\r\n\t"));
                }
                catch (Exception)
                {
                    // Any parse failure is rethrown as one PGException, dropping the original
                    // exception.
                    throw new PGException("PedigreeModel", "Load",
                        "Invalid pedigree model: numeric values expected for offspring number and frequency.");
                }

                //check the sizes
                if (onlist[ti].Length != offreqlist[ti].Length)
                    throw new PGException("PedigreeModel", "Load", "Invalid pedigree model: offspring number and frequency do not match.");

                //check for frequency valid
                CheckSumToOne(offreqlist[ti], "Offspring frequencies");
            }

            return new PedigreeModel(onlist, offreqlist);
        }

        public int GetNextOffspringNo(int type)
        {
            if (dss[type] == null) //no offspring
                return 0;

            return (int)dss[type].NextValue();
        }

        public int NextSex()
        {
            // If NStat.Next(2) yields 0 or 1, the result is 1 or 2.
            return NStat.Next(2) + 1;
        }
    }
}
