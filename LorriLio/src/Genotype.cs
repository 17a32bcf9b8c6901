/*
 * Unordered pair of allele codes used as a value type: Equals, CompareTo and GetHashCode ignore
 * which slot holds which allele, so 1:2 equals 2:1, unlike AllelePair. The Allele sentinels for
 * missing and NaN pass through, and the missing-aware helpers let a missing allele match any code.
 * Shuffle and RandomAssign draw from NStat, so their results follow its seed. The complement
 * methods list the alleles that can pair with a given one, and GetDistance scores how many alleles
 * two genotypes share.
 */
using System;
using ZALTERO.Statistics;

namespace LorriLio
{
    /// <summary>
    /// Summary description for Genotype.
    /// </summary>
    [Serializable]
    public struct Genotype : IComparable {
        public static readonly string AlleleDelim = ":";
        public static readonly Genotype NaN = new Genotype(Allele.NaN, Allele.NaN);
        public static readonly Genotype Missing = new Genotype(Allele.Missing, Allele.Missing);

        private int allele1, allele2;

        public Genotype(int allele1, int allele2) {
            this.allele1 = allele1;
            this.allele2 = allele2;
        }

        public bool IsMissing {
            get { return Allele.IsMissing(allele1) || Allele.IsMissing(allele2); }
        }

        public bool IsNaN {
            get { return allele1 == Allele.NaN || allele2 == Allele.NaN; }
        }

        public bool IsHomozygous {
            get { return allele1 == allele2; }
        }

        public int First {
            get { return allele1; }
        }

        public int Second {
            get { return allele2; }
        }

        /// <summary>
        /// Homozygous genotypes come back unchanged; otherwise NStat.Next(2) returning 0 keeps the
        /// order and any other result swaps it, which Equals still treats as the same genotype.
        /// </summary>
        public Genotype Shuffle() {
            if (allele1 == allele2)
                return this;
            if (NStat.Next(2) == 0)
                return this;
            return new Genotype(allele2, allele1);
        }

        #region Overriding object functions

        public override bool Equals(object obj) {
            Genotype g;
            g = (Genotype)obj;
            if (allele1 == g.allele1 && allele2 == g.allele2)
                return true;
            return (allele1 == g.allele2 && allele2 == g.allele1);
        }

        /// <summary>
        /// Compares (smaller allele, larger allele) pairs, so 2:1 and 1:2 compare equal, in step
        /// with the order-free Equals.
        /// </summary>
        public int CompareTo(object other) {
            Genotype g;
            int x1, x2, y1, y2;
            g = (Genotype)other;
            x1 = Math.Min(allele1, allele2);
            x2 = Math.Max(allele1, allele2);
            y1 = Math.Min(g.allele1, g.allele2);
            y2 = Math.Max(g.allele1, g.allele2);
            return new ZALTERO.IntPair(x1, x2).CompareTo(new ZALTERO.IntPair(y1, y2));
        }

        /// <summary>
        /// This method ignores missing allele when comparing
        /// 'this' and obj genotypes. E.g., in a 'A:B' two-allele system
        /// 'A' and 'B' are ajusent and 'A:?' is a pedigree pattern such that
        /// the difference between two genotypes 'A:A' and 'A:?' is zero,
        /// the difference between 'A:A' and 'A:B' is 1, and the difference
        /// between 'A:B' and 'A:?' is zero as well.
        /// </summary>
        /// <param name="obj">the genotype to compare with</param>
        /// <returns>true, if equavalent (ignoring missing allele); otherwise false</returns>
        public bool EqualsIgnoreMissing(object obj) {
            // Tries both slot alignments, so -1:3 matches 3:5 through the swapped pairing.
            Genotype g;
            g = (Genotype)obj;
            if (Allele.EqualsIgnoreMissing(allele1, g.allele1) && Allele.EqualsIgnoreMissing(allele2, g.allele2))
                return true;
            return (Allele.EqualsIgnoreMissing(allele1, g.allele2) && Allele.EqualsIgnoreMissing(allele2, g.allele1));
        }

        /// <summary>
        /// The product is symmetric in the two alleles, so genotypes equal under Equals hash alike;
        /// the +77 offsets keep an allele code of 0 from zeroing the product.
        /// </summary>
        public override int GetHashCode() {
            return (allele1.GetHashCode() + 77) * (allele2.GetHashCode() + 77);
        }
        #endregion

        #region Genotype crossing

        /// <summary>
        /// Returns the other allele when the given one fills either slot; otherwise a missing slot
        /// lets the known allele stand in, e.g. -1:3 with allele 5 gives 3. With no match and no
        /// missing slot it returns NaN.
        /// </summary>
        public int GetComplement(int allele) {
            if (allele1 == allele)
                return allele2;
            if (allele2 == allele)
                return allele1;
            if (Allele.IsMissing(allele1))
                return allele2;
            if (Allele.IsMissing(allele2))
                return allele1;
            return Allele.NaN;
        }

        /// <summary>
        /// Lists every code that could pair with allele when alleleNumber codes exist. A missing
        /// query gives all codes if either slot is missing, else the genotype's distinct alleles.
        /// With one missing slot, e.g. 3:-1, query 3 gives all codes because the unknown partner
        /// could be anything, while query 5 gives {3}. A fully known genotype gives the other
        /// allele, or an empty array when the query is absent.
        /// </summary>
        public int[] GetComplementList(int allele, int alleleNumber) {
            if (Allele.IsMissing(allele)) {
                if (IsMissing)
                    return ZALTERO.Functions.Index(alleleNumber);
                if (IsHomozygous)
                    return new int[] { allele1 };
                return new int[] { allele1, allele2 };
            } else if (IsMissing) {
                if (IsHomozygous)
                    return ZALTERO.Functions.Index(alleleNumber);
                if (allele1 == allele || allele2 == allele)
                    return ZALTERO.Functions.Index(alleleNumber);
                if (Allele.IsMissing(allele1))
                    return new int[] { allele2 };
                return new int[] { allele1 };
            } else {
                if (allele1 == allele)
                    return new int[] { allele2 };
                if (allele2 == allele)
                    return new int[] { allele1 };
                return new int[0];
            }
        }
        #endregion

        /// <summary>
        /// Homozygous genotypes give the same allele to both parents; otherwise NStat.Next(2)
        /// decides which slot goes to the father.
        /// </summary>
        public void RandomAssign(out int fatherAllele, out int motherAllele) {
            if (allele1 == allele2) {
                fatherAllele = allele1;
                motherAllele = allele2;
            } else if (NStat.Next(2) == 0) {
                fatherAllele = allele1;
                motherAllele = allele2;
            } else {
                motherAllele = allele1;
                fatherAllele = allele2;
            }
        }

        public override string ToString() {
            return allele1 + AlleleDelim + allele2;
        }

        #region Distance functions
        /// <summary>
        /// Distance in [0, 1] from shared alleles: two homozygotes give 0 if equal and 1 otherwise,
        /// and one homozygote gives 0.5 if its allele appears in the other genotype, else 1. Two
        /// heterozygotes count matches among four comparisons; a is at most 2, so the divisor stays
        /// positive. E.g. 1:2 vs 1:3 gives a = 1 and 1 - 1/3 ≈ 0.667, while 1:2 vs 2:1 gives a = 2
        /// and 0.
        /// </summary>
        public static double GetDistance(Genotype g1, Genotype g2) {
            int a1, a2, a, c1, c2, c;
            a1 = g1.allele1;
            a2 = g1.allele2;
            c1 = g2.allele1;
            c2 = g2.allele2;
            if (a1 == a2 && c1 == c2 && a1 == c1) return 0.0;
            if (a1 == a2 && c1 == c2 && a1 != c1) return 1.0;
            if (a1 == a2) if (a1 == c1 || a1 == c2) return 0.5; else return 1.0;
            if (c1 == c2) if (c1 == a1 || c1 == a2) return 0.5; else return 1.0;
            a = 0;
            if (a1 == c1) a += 1;
            if (a1 == c2) a += 1;
            if (a2 == c1) a += 1;
            if (a2 == c2) a += 1;
            return 1.0 - (double)(a) / (4 - a);
        }
        #endregion
    }
}
