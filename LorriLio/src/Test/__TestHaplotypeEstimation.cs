/*
 * Holds static entry points for haplotype estimation checks, including one that takes two file
 * names and yields a table.
 */
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Test
{
    public class __TestHaplotypeEstimation
    {
        public static void TestTrioEstimation()
        {
        }
        public static void TestEstimation()
        {
        }
        public static void ValidateHaplotypeEstimation()
        {
        }
        public static TableData TestAlign(string fileName1, string fileName2)
        {
            return null;
        }
    }
}
