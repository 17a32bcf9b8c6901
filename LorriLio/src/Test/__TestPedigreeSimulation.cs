/*
 * Static test entry point for two-loci pedigree data simulation, taking no arguments.
 */
using LorriLio.Util.SNPSimulation;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Test
{
    public class __TestPedigreeSimulation
    {
        public static void TestTwoLociPedigreeDataSimulator()
        {
        }
    }
}
