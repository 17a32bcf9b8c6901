using System;
using ZALTERO;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Shared
{
	/// <summary>
	/// Exact test of independence for an r x c table of counts. With the margins fixed, the
	/// p-value is the probability of the tables that are no more probable than the observed one.
	/// </summary>
	/// <remarks>
	/// Under fixed margins P(table) = C / prod(n_ij!) with C = prod(r_i!) prod(c_j!) / N!. The
	/// methods work on log P up to C: a Markov chain (Guo and Thompson, 1992) that walks over
	/// tables with the same margins, random permutations, or enumeration of every table.
	/// </remarks>
	public class ContingencyTable
	{
		/// <summary>
		/// Two log probabilities closer than this count as equal.
		/// </summary>
		protected static readonly double Tolerance = 1e-7;

		private int[,] counts;
		private int[,] work;
		private int[] rowSums;
		private int[] colSums;
		private ExactTestParameter etp = new ExactTestParameter();

		protected ContingencyTable()
		{
		}

		public ContingencyTable(int[,] counts)
		{
			this.counts = counts;
			rowSums = new int[counts.GetLength(0)];
			colSums = new int[counts.GetLength(1)];
			for(int i=0; i<rowSums.Length; i++)
				for(int j=0; j<colSums.Length; j++)
				{
					rowSums[i] += counts[i,j];
					colSums[j] += counts[i,j];
				}
		}

		public void SetParameter(ExactTestParameter etp)
		{
			this.etp = etp;
		}

		/// <summary>
		/// Gets the p-value by one of ExactTestParameter.MethodList. "&lt;Auto&gt;" uses MCMC when
		/// the total count is larger than the permutation cutoff, otherwise permutation.
		/// </summary>
		public double GetPValue(string method)
		{
			if(IsDegenerated)
				return 1.0;

			int index = Array.IndexOf(ExactTestParameter.MethodList, method);
			if(index == 0)
				index = Total > etp.PermutationCutoff ? 1 : 2;

			double obs = LogProbability();
			switch(index)
			{
				case 1:
					return GetMCMCPValue(obs);
				case 2:
					return GetPermutationPValue(obs);
				case 3:
					return Enumerate(obs);
				default:
					throw new PGException("ContingencyTable", "GetPValue", "Unknown exact test method: " + method);
			}
		}

		/// <summary>
		/// Dememorization steps first, then batches of MaxIterationNo/BatchNo steps each; the
		/// estimate is the mean of the batch shares, and the chain stops early once their
		/// standard error is within ConvergenceBound times that mean.
		/// </summary>
		private double GetMCMCPValue(double obs)
		{
			double logP = Begin();
			for(int i=0; i<etp.DememorizationNo; i++)
				logP = Step(logP);

			int size = Math.Max(1, etp.MaxIterationNo / etp.BatchNo);
			double sum = 0, sum2 = 0;
			int b = 0;
			while(b < etp.BatchNo)
			{
				int hits = 0;
				for(int i=0; i<size; i++)
				{
					logP = Step(logP);
					if(logP <= obs + Tolerance)
						hits++;
				}
				double p = (double)hits / size;
				sum += p;
				sum2 += p * p;
				b++;

				if(b > 1)
				{
					double mean = sum / b;
					double se = Math.Sqrt(Math.Max(0, sum2 / b - mean * mean) / (b - 1));
					if(se <= etp.ConvergenceBound * mean)
						break;
				}
			}
			return sum / b;
		}

		private double GetPermutationPValue(double obs)
		{
			int hits = 0;
			for(int i=0; i<etp.PermutationNo; i++)
				if(Permute() <= obs + Tolerance)
					hits++;
			return (double)hits / etp.PermutationNo;
		}

		#region Table
		protected virtual bool IsDegenerated
		{
			get { return rowSums.Length <= 1 || colSums.Length <= 1; }
		}

		protected virtual int Total
		{
			get { return Functions.Sum(rowSums); }
		}

		/// <summary>
		/// log P of the observed table, up to the constant of the margins.
		/// </summary>
		protected virtual double LogProbability()
		{
			double logP = 0;
			foreach(int n in counts)
				logP -= NStat.LogFactorial(n);
			return logP;
		}

		/// <summary>
		/// Starts the chain at a copy of the observed table and returns its log P.
		/// </summary>
		protected virtual double Begin()
		{
			work = (int[,])counts.Clone();
			return LogProbability();
		}

		/// <summary>
		/// One Metropolis step: two rows and two columns are drawn, and one unit moves around
		/// the 2 x 2 corner they span, (+1,-1;-1,+1); the margins stay fixed.
		/// </summary>
		protected virtual double Step(double logP)
		{
			int i1 = NStat.Next(rowSums.Length), i2 = NStat.Next(rowSums.Length - 1);
			if(i2 >= i1) i2++;
			int j1 = NStat.Next(colSums.Length), j2 = NStat.Next(colSums.Length - 1);
			if(j2 >= j1) j2++;

			int a = work[i1,j2], b = work[i2,j1];
			if(a == 0 || b == 0)
				return logP;
			double delta = Math.Log(a) + Math.Log(b) - Math.Log(work[i1,j1] + 1) - Math.Log(work[i2,j2] + 1);
			if(delta < 0 && NStat.NextDouble() >= Math.Exp(delta))
				return logP;

			work[i1,j1]++;
			work[i2,j2]++;
			work[i1,j2]--;
			work[i2,j1]--;
			return logP + delta;
		}

		/// <summary>
		/// log P of a random table with the observed margins: the column labels of all units are
		/// shuffled and dealt to the rows.
		/// </summary>
		protected virtual double Permute()
		{
			int[] labels = new int[Total];
			int k = 0;
			for(int j=0; j<colSums.Length; j++)
				for(int n=0; n<colSums[j]; n++)
					labels[k++] = j;
			NStat.Shuffle(labels);

			double logP = 0;
			k = 0;
			int[] row = new int[colSums.Length];
			for(int i=0; i<rowSums.Length; i++)
			{
				Array.Clear(row, 0, row.Length);
				for(int n=0; n<rowSums[i]; n++)
					row[labels[k++]]++;
				foreach(int n in row)
					logP -= NStat.LogFactorial(n);
			}
			return logP;
		}

		/// <summary>
		/// Sums P over every table with the observed margins whose log P is at most obs.
		/// </summary>
		protected virtual double Enumerate(double obs)
		{
			double constant = -NStat.LogFactorial(Total);
			foreach(int n in rowSums)
				constant += NStat.LogFactorial(n);
			foreach(int n in colSums)
				constant += NStat.LogFactorial(n);
			return Enumerate(0, 0, rowSums[0], Functions.Copy(colSums), 0, obs, constant);
		}

		/// <summary>
		/// Fills the table cell by cell in row order; the last cell of a row takes what is left of
		/// the row, and the last row takes what is left of the columns.
		/// </summary>
		private double Enumerate(int i, int j, int rowLeft, int[] colLeft, double logP, double obs, double constant)
		{
			if(i == rowSums.Length - 1)
			{
				foreach(int n in colLeft)
					logP -= NStat.LogFactorial(n);
				return logP <= obs + Tolerance ? Math.Exp(logP + constant) : 0;
			}
			if(j == colLeft.Length - 1)
			{
				if(rowLeft > colLeft[j])
					return 0;
				colLeft[j] -= rowLeft;
				double p = Enumerate(i + 1, 0, rowSums[i + 1], colLeft, logP - NStat.LogFactorial(rowLeft), obs, constant);
				colLeft[j] += rowLeft;
				return p;
			}

			double sum = 0;
			for(int n=0; n<=Math.Min(rowLeft, colLeft[j]); n++)
			{
				colLeft[j] -= n;
				sum += Enumerate(i, j + 1, rowLeft - n, colLeft, logP - NStat.LogFactorial(n), obs, constant);
				colLeft[j] += n;
			}
			return sum;
		}
		#endregion
	}
}
