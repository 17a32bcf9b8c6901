/*
 * Runs a Mantel test between two half matrices loaded from disk, with 100000 permutations, and
 * prints the correlation and its p-value.
 */
using System;
using LorriLio.Analysis.Shared;

namespace LorriLio.Test{
	public class __TestShared{
		public static void Main(){
			TestMantelTest();
		}
		static void TestMantelTest(){
			HalfMatrix gene=HalfMatrix.Load(@"c:\common\input\powermarker\zt\gene.txt");
			HalfMatrix geo=HalfMatrix.Load(@"c:\common\input\powermarker\zt\geo.txt");
			SimpleMantelTest test=new SimpleMantelTest(gene,geo);
			test.PermutationNo=100000;
			Console.WriteLine(test.PCC );
			Console.WriteLine(test.GetPValue());
		}
	}
}
