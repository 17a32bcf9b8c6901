/*
 * Holds static entry points for tagging checks, with and without bootstrap.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using static ZALTERO.Statistics.Enumerators;

namespace LorriLio.Test
{
    public class __TestSummary
    {
        public static void TestTagging()
        {
        }
        public static void TestTaggingBootstrap()
        {
        }
    }
}
