/*
 * Manual test drivers that build small loci, diplotypes and pedigrees and print the results to the
 * console. Main is empty, so each static test method has to be called directly, and results are
 * checked by reading the output, since no method asserts anything.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Test
{
    public class __TestSNPDefinitions {
        public static void Main() {
        }

        #region Nested type: __TestLoci
        public class __TestLoci {
            public static void TestLocus() {
                Locus locus;
                Locus l2;
                // The codes include a -1 entry alongside values 0 to 3, so ToAggregated sees a
                // missing call as well as common and rare codes.
                locus = new Locus(new int[] { 1, 1, 1, 1, 1, 1, 1, 3, 1, 0, -1, 2, 2 }, new LocusInfo(4));
                l2 = locus.ToAggregated(0.12);
                Console.WriteLine(l2);
            }
        }
        #endregion

        #region Nested type: __TestDiplotype
        public class __TestDiplotype {
            public static void TestComplement() {
                Diplotype dt;
                Haplotype ht;
                // Both genotypes carry one -1 allele, with the missing slot first in one and
                // second in the other.
                dt = new Diplotype(new Genotype[] { new Genotype(-1, 0), new Genotype(2, -1) });
                ht = new Haplotype(new int[] {0, 1});
                foreach(Haplotype h in dt.GetComplementList(ht, new int[] {3, 3}))
                    Console.WriteLine(h);
            }
        }
        #endregion

        #region Nested type: __TestPedigree
        public class __TestPedigree {
            public static void TestBasic(string fileName) {
                // Expects a delimited file with row names and at least five columns; columns 0 to
                // 4 are passed in order, as string arrays, to Pedigrees along with the row names.
                TableData td = TableData.Load(fileName, true, false, false, Constants.DefaultDelim);
                Pedigrees pedigrees = new Pedigrees((string[])td.GetRowNames(), (string[])td[0].ToArray(), (string[])td[1].ToArray(), 
                    (string[])td[2].ToArray(), (string[])td[3].ToArray(), (string[])td[4].ToArray());
                Pedigree[] ps = pedigrees.Families;
                Console.WriteLine(Functions.ToString(ps, "\n"));
            }

            public static void TestSplit() {
                LorriLio.Util.SNPSimulation.PedigreeDataCache pdc = new LorriLio.Util.SNPSimulation.PedigreeDataCache(0);
                // The second and third arguments are -1 for the rows added at positions 0 to 2, 6
                // and 7 and hold earlier row positions in the remaining rows.
                pdc.Add(0, -1, -1, 0);
                pdc.Add(0, -1, -1, 0);
                pdc.Add(0, -1, -1, 0);
                pdc.Add(0, 0, 1, 0);
                pdc.Add(0, 0, 1, 0);
                pdc.Add(0, 2, 1, 0);
                pdc.Add(0, -1, -1, 0);
                pdc.Add(0, -1, -1, 0);
                pdc.Add(0, 3, 6, 0);
                pdc.Add(0, 3, 6, 0);
                pdc.Add(0, 4, 7, 0);
                Pedigree ped = pdc.MakePedigree();
                Console.WriteLine(ped);
                // Prints the full pedigree first and then each part that Split returns, so the two
                // outputs can be compared.
                foreach(Pedigree p in ped.Split())
                    Console.WriteLine(p);
            }
        }
        #endregion
    }
}
