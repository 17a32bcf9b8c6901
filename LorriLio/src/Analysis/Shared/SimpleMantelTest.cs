using System;
using ZALTERO;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// Mantel test of two matrices over the same items: the statistic is the Pearson correlation
	/// of their paired entries, and its null distribution comes from permuting the rows and
	/// columns of the second matrix together.
	/// </summary>
	/// <remarks>
	/// Matrices smaller than ExactCutoff are tested against every permutation, matrices larger
	/// than AsymptoticCutoff by the normal approximation with the permutation mean and variance
	/// of sum(a_ij*b_ij) (Mantel, 1967), and the others by PermutationNo random permutations.
	/// The tail is given by AlternativeType: Greater (the default) tests a positive correlation.
	/// </remarks>
	public class SimpleMantelTest
	{
		private HalfMatrix a;
		private HalfMatrix b;
		private double pcc;
		private int permutationNo = 1000;
		private int exactCutoff = 8;
		private int asymptoticCutoff = 50;
		private AlternativeType alternativeType = AlternativeType.Greater;

		public SimpleMantelTest(HalfMatrix a, HalfMatrix b)
		{
			if(a.Size != b.Size)
				throw new PGException("SimpleMantelTest", "(Constructor)", "The two matrices must have the same size.");
			this.a = a;
			this.b = b;
			pcc = Functions.Correlation(ToArray(a), ToArray(b));
		}

		#region Properties
		/// <summary>
		/// The Pearson correlation of the paired entries.
		/// </summary>
		public double PCC
		{
			get { return pcc; }
		}

		public int PermutationNo
		{
			get { return permutationNo; }
			set { permutationNo = value; }
		}

		public AlternativeType AlternativeType
		{
			get { return alternativeType; }
			set { alternativeType = value; }
		}
		#endregion

		/// <summary>
		/// Takes the parameter's numbers; its alternative replaces the current one unless it is
		/// "&lt;Auto&gt;".
		/// </summary>
		public void SetParameter(MantelTestParameter mtp)
		{
			permutationNo = mtp.PermutationNo;
			exactCutoff = mtp.ExactCutoff;
			asymptoticCutoff = mtp.AsymptoticCutoff;
			if(mtp.AlternativeType != MantelTestParameter.AlternativeTypeList[0])
				alternativeType = (AlternativeType)Enum.Parse(typeof(AlternativeType), mtp.AlternativeType);
		}

		public double GetPValue()
		{
			if(Double.IsNaN(pcc))
				return Double.NaN;
			int n = a.Size;
			if(n > asymptoticCutoff)
				return GetAsymptoticPValue();

			// The statistic sum((a_ij - mean(a)) * b_ij) orders the permutations as the correlation
			// does, because the mean and spread of the permuted entries do not change.
			double[] ac = ToArray(a);
			double mean = Functions.Mean(ac);
			for(int k=0; k<ac.Length; k++)
				ac[k] -= mean;
			int[] perm = Functions.Index(n);
			double obs = GetStatistic(ac, perm);
			double tolerance = 1e-7 * Math.Max(1, Math.Abs(obs));

			double hits = 0, count = 0;
			if(n < exactCutoff)
			{
				foreach(int[] p in new Enumerators.NPermutation(n))
				{
					if(IsExtreme(GetStatistic(ac, p), obs, tolerance))
						hits++;
					count++;
				}
			}
			else
			{
				for(count=0; count<permutationNo; count++)
				{
					NStat.Shuffle(perm);
					if(IsExtreme(GetStatistic(ac, perm), obs, tolerance))
						hits++;
				}
			}
			return hits / count;
		}

		private bool IsExtreme(double s, double obs, double tolerance)
		{
			switch(alternativeType)
			{
				case AlternativeType.Less:
					return s <= obs + tolerance;
				case AlternativeType.TwoSided:
					return Math.Abs(s) >= Math.Abs(obs) - tolerance;
				default:
					return s >= obs - tolerance;
			}
		}

		private double GetStatistic(double[] ac, int[] perm)
		{
			double s = 0;
			int k = 0;
			for(int i=0; i<perm.Length; i++)
				for(int j=0; j<i; j++)
					s += ac[k++] * b[perm[i], perm[j]];
			return s;
		}

		/// <summary>
		/// Z = sum over i != j of a_ij*b_ij. Over all permutations E(Z) = SA*SB/(n(n-1)) and
		/// Var(Z) = 2*A1*B1/(n)_2 + 4*A2*B2/(n)_3 + A3*B3/(n)_4 - E(Z)^2, where SA is the sum of
		/// a, A1 the sum of squares, A2 the sum of squared row sums less A1, A3 = SA^2-2*A1-4*A2,
		/// and (n)_k = n(n-1)...(n-k+1).
		/// </summary>
		private double GetAsymptoticPValue()
		{
			int n = a.Size;
			double z = 0;
			for(int i=0; i<n; i++)
				for(int j=0; j<i; j++)
					z += 2 * a[i, j] * b[i, j];
			double[] ma = GetMoments(a), mb = GetMoments(b);
			double n2 = (double)n * (n - 1), n3 = n2 * (n - 2), n4 = n3 * (n - 3);
			double ez = ma[0] * mb[0] / n2;
			double vz = 2 * ma[1] * mb[1] / n2 + 4 * ma[2] * mb[2] / n3 + ma[3] * mb[3] / n4 - ez * ez;
			return Distributions.Normal.PValue((z - ez) / Math.Sqrt(vz), alternativeType == AlternativeType.Auto ? AlternativeType.Greater : alternativeType);
		}

		/// <summary>
		/// {S, A1, A2, A3} of a full symmetric matrix with an empty diagonal.
		/// </summary>
		private static double[] GetMoments(HalfMatrix m)
		{
			double s = 0, s2 = 0, rows = 0;
			for(int i=0; i<m.Size; i++)
			{
				double row = 0;
				for(int j=0; j<m.Size; j++)
				{
					row += m[i, j];
					s2 += m[i, j] * m[i, j];
				}
				s += row;
				rows += row * row;
			}
			return new double[] { s, s2, rows - s2, s * s - 2 * s2 - 4 * (rows - s2) };
		}

		private static double[] ToArray(HalfMatrix m)
		{
			double[] d = new double[m.Count];
			int k = 0;
			for(int i=0; i<m.Size; i++)
				for(int j=0; j<i; j++)
					d[k++] = m[i, j];
			return d;
		}
	}
}
