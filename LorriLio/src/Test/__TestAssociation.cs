/*
 * Console entry point that imports a data file with two columns per locus and "x" as the missing
 * allele, fits one haplotype trend regression of the first trait on all loci at once, and prints
 * the p-value.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics.Inference;
using static ZALTERO.Statistics.Distributions;
using NM=CenterSpace.NMath.Core;
using LorriLio.Analysis.Association;
using LorriLio.Util.Data;

namespace LorriLio.Test
{
	public class __TestAssociation
	{
		public static void Main()
		{						
			TestHTR();
		}

		private static void TestHTR()
		{
			PGDataImporter importer = new PGDataImporter();
			importer.TwoColumnsPerLocus = true;
			importer.MissingAllele = "x";
			PGData data = importer.Import(@"c:\common\input\powermarker\htr2.txt", "NM");						
			Loci loci = data.Loci;
			double[] traits = data.Traits.GetTraitDoubleArray(0);

			HTRAssociation association = new HTRAssociation(loci, traits);
			HTRFit fit = association.Fit();
			Console.WriteLine(fit.PValue);
		}
	}
}
