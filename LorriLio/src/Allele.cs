/*
 * Integer allele codes with two sentinels, -1 for a missing call and -2 (NaN) for a conflict, plus
 * static helpers that test, compare and merge codes while treating a missing allele as matching
 * anything.
 */
namespace LorriLio
{
	/// <summary>
	/// Summary description for Allele.
	/// </summary>
	public class Allele
	{
		public static readonly int Missing = -1;
        public static readonly int NaN = -2;

		public static readonly string MissingString = "?";

        public static bool IsMissing(int allele)
        {
            return allele == Missing;
        }

        public static bool IsNaN(int allele)
        {
            return allele == NaN;
        }

        /// <summary>
        /// Missing on either side counts as a match, so (-1, 5) is true while (3, 5) is false.
        /// </summary>
        public static bool EqualsIgnoreMissing(int allele1, int allele2)
        {
            if (allele1 == Missing || allele2 == Missing)
                return true;
            return (allele1 == allele2);
        }

        /// <summary>
        /// Merges two calls of one allele: equal codes or one missing give the known code, e.g.
        /// (-1, 3) gives 3; two different known codes give NaN.
        /// </summary>
        public static int Adjust(int allele1, int allele2)
        {
		    if(allele1 == allele2) return allele1;
		    if(allele1 == Missing) return allele2;
		    if(allele2 == Missing) return allele1;
		    return NaN;
        }

        public static int GetSharedAlleleNo(int a1, int a2)
        {
            return a1 == a2 ? 1 : 0;
        }
    }
}
