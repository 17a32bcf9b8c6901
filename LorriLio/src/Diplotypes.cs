/*
 * Groups the diplotypes of many individuals and counts how often each complete diplotype occurs.
 * The full array is kept for positional access. Only diplotypes with no missing genotype go into a
 * hash map keyed by diplotype, together with their positions. Counts, frequencies and indices come
 * from that map, and effCount, the number of complete diplotypes, is the denominator.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// Diplotypes represents multi-locus genotypes across multiple individuals,
	/// and may contain missing genotypes.
	/// </summary>
	public class Diplotypes
	{
		Diplotype[] dArray;
		Map dMap;
		int effCount;
		public Diplotypes(Diplotype[] diplotypes)
		{
			dArray = diplotypes;
			dMap = new Map(MapType.HashMap);
			// effCount starts at the total and drops by one for each diplotype that has a missing
			// genotype.
			effCount = diplotypes.Length;
			for(int i = 0; i < diplotypes.Length; i++)
			{
				if (diplotypes[i].HasMissing)
				{
					effCount--;
					continue;
				}
				// The stored value is the position in the full array, so GetIndices results can be
				// passed to GetDiplotype.
				dMap.Add(diplotypes[i], i);
			}
		}
		public Diplotype[] ToArray()
		{
			Diplotype[] new_diplotypes = new Diplotype[dArray.Length];
			Array.Copy(dArray, new_diplotypes, new_diplotypes.Length);
			return new_diplotypes ;
		}
		public int Count
		{
			get { return dArray.Length; }
		}
		public Diplotype GetDiplotype(int index)
		{
			return dArray[index];
		}
		public int LocusNo
		{
			get 
			{
				if (dArray.Length == 0)
					return 0;
				return dArray[0].LocusNo;
			}
		}
		public Genotypes GetGenotypes(int locusIndex)
		{
			// Takes one locus across every individual, including those with missing genotypes.
			Genotype[] gArray = new Genotype[dArray.Length];
			for(int i = 0; i < gArray.Length; i++)
				gArray[i] = dArray[i][locusIndex];
			return new Genotypes(gArray);
		}
		public Diplotypes SubDiplotypes(int[] indices)
		{
			Diplotype[] diplotypes = new 	Diplotype[indices.Length];
			for(int i = 0; i < indices.Length; i++)
				diplotypes[i] = dArray[indices[i]];
			return new Diplotypes(diplotypes);
		}
		public int DiplotypeNo
		{
			get { return dMap.Count; }
		}
		public int MissingDiplotypeCount
		{
			get { return dArray.Length - effCount; }
		}
		public double this[Diplotype diplotype]
		{
			// Frequency among complete diplotypes: 3 matches out of 10 complete ones gives 0.3,
			// and with no complete diplotypes the result is 0/0, which is NaN.
			get { return (double) dMap.CountKey(diplotype)/effCount; }
		}
		// Indices refer only to diplotypes without missing genotypes.
		public int[] GetIndices(Diplotype diplotype)
		{
			return dMap[diplotype];			
		}
		public int GetDiplotypeCount(Diplotype diplotype)
		{
			return dMap.CountKey(diplotype);
		}

		public int EffectiveCount
		{
			get { return effCount; }
		}
		
		public IMapEnumerator GetEnumerator()
		{
			return dMap.GetEnumerator();
		}
		public static implicit operator Map(Diplotypes dips)
		{
			return dips.dMap;
		}
		public override string ToString()
		{
			return Functions.ToString((System.Collections.ICollection) dArray, Constants.NewLine);
		}
	}
}
