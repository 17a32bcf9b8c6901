/*
 * Four core-set searches share one pattern: call InitSearch, get the criterion, statistics and
 * constraint for the requested set size from context.SetCoreSetSize, score candidate sets with
 * criterion.GetValue and pass them to AddToCache. Each search ends by handing its evaluation count
 * to GenerateEntrys. Random search draws independent sets, exhaustive search enumerates every
 * subset that passes the constraint, genetic search evolves a population through rank-weighted
 * selection and annealed moves, and annealing search walks one set under a cooling temperature. A
 * progress line is logged every UpdateFreq evaluations, so UpdateFreq must be nonzero or the
 * modulo throws.
 */
namespace LorriLio.Design.LineSelection
{

	using System.Windows.Forms;
	using Statistics = ZALTERO.Statistics;

	public class CSRandomSearch : CSSearch
	{

		public CSRandomSearch()
		{
		}

		public override CSEntry[] Search(ZALTERO.ILogger logger, CSContext context, int repIndex, int sampleSize)
		{
			bool verbose = context.Verbose;
			InitSearch(context.CacheSize, sampleSize);
			logger.WriteLine("Initializing/Training, please wait...");
			CSCriterion criterion;
			CSCriterion[] stats;
			ICSConstraint constraint;

			context.SetCoreSetSize(sampleSize, out criterion, out stats, out constraint);

			// Draws exactly CacheSize sets; nothing here stops the same set from being drawn and
			// scored twice.
			for (int i = 0; i < context.CacheSize; i++)
			{
				int[] coreset = constraint.GetRandomSet();
				double value = criterion.GetValue(coreset);
				AddToCache(coreset, value);
				if ((i + 1) % context.UpdateFreq == 0)
				{
					logger.WriteLine("Evaluation=" + (i + 1) + ". Best so far = " + ZALTERO.Functions.ToString(BestValue) + ".");
				}
				// Multiplying before dividing keeps integer precision: with CacheSize 200, i = 49
				// gives 50 * 100 / 200 = 25 percent.
				if (verbose) logger.SetProgress((i + 1) * 100 / context.CacheSize);
			}
			logger.WriteLine("Random search for rep#" + (repIndex + 1) + ", sample size = " + sampleSize + " finished in " + context.CacheSize + " evaluations.");
			return GenerateEntrys(repIndex, stats, context.CacheSize);
		}

		/// <summary>
		/// Runs the same sampling loop with an explicit cache size and no progress bar, and returns
		/// only the best value instead of entries.
		/// </summary>
		public double SearchBest(ZALTERO.ILogger logger, CSContext context, int coreSetSize, int cacheSize)
		{
			InitSearch(cacheSize, coreSetSize);
			logger.WriteLine("Initializing/Training, please wait...");
			CSCriterion criterion;
			CSCriterion[] stats;
			ICSConstraint constraint;

			context.SetCoreSetSize(coreSetSize, out criterion, out stats, out constraint);

			for (int i = 0; i < cacheSize; i++)
			{
				int[] coreset = constraint.GetRandomSet();
				double value = criterion.GetValue(coreset);
				AddToCache(coreset, value);
				if ((i + 1) % context.UpdateFreq == 0)
				{
					logger.WriteLine("Evaluation=" + (i + 1) + ". Best so far = " + ZALTERO.Functions.ToString(BestValue) + ".");
				}
			}
			return BestValue;
		}

	}

	public class CSExhaustiveSearch : CSSearch
	{

		public CSExhaustiveSearch()
		{
		}

		public override CSEntry[] Search(ZALTERO.ILogger logger, CSContext context, int repIndex, int coreSetSize)
		{
			InitSearch(context.CacheSize, coreSetSize);
			logger.WriteLine("Initializing/Training, please wait...");
			CSCriterion criterion;
			CSCriterion[] stats;
			ICSConstraint constraint;

			context.SetCoreSetSize(coreSetSize, out criterion, out stats, out constraint);
			int n = 0;
			// Enumerates every size-k subset of the labels, so 10 labels and a set size of 3 give
			// 120 candidates; CacheSize only sizes the cache here and does not bound the loop.
			Statistics.Enumerators.NKSubset subset = new Statistics.Enumerators.NKSubset(context.Labels.Length, coreSetSize);
			foreach (int[] coreset in subset)
			{
				// Rejected subsets are neither scored nor counted, so n ends as the number of
				// evaluated sets.
				if (!constraint.IsValid(coreset))
					continue;
				double value = criterion.GetValue(coreset);
				AddToCache(coreset, value);
				if ((n + 1) % context.UpdateFreq == 0)
				{
					logger.WriteLine("Evaluation#=" + (n + 1) + ". Best so far = " + ZALTERO.Functions.ToString(BestValue) + ".");
				}
				n++;
			}
			logger.WriteLine("Exhaustive search for rep#" + (repIndex + 1) + ", sample size = " + coreSetSize + " finished in " + n + " evaluations.");
			return GenerateEntrys(repIndex, stats, n);
		}
	}

	public class CSGeneticSearch : CSSearch
	{

		/// <summary>
		/// Keeps coresets and values as parallel arrays, where index i of both describes one
		/// member.
		/// </summary>
		private class Population
		{

			private int populationSize;
			private int sampleSize;
			/// <summary>
			/// Number of constraint.Move calls applied to each child per generation.
			/// </summary>
			private int mutationRate;
			private ICSConstraint constraint;
			private CSCriterion criterion;

			/// <summary>
			/// Temperature for the annealed moves, multiplied by p after every generation: initT 10
			/// and p 0.9 give 10, 9, then 8.1.
			/// </summary>
			private double currentT;
			private double p;

			private bool verbose;

			//Core attributes
			private int[][] coresets;
			private double[] values;

			/// <summary>
			/// Counts the founder scorings plus mutationRate for every child bred.
			/// </summary>
			private int evNo;

			public Population(int populationSize, int sampleSize, int mutationRate, double initT, double p, ICSConstraint constraint, CSCriterion criterion, bool verbose)
			{
				this.populationSize = populationSize;
				this.mutationRate = mutationRate;
				this.sampleSize = sampleSize;
				this.evNo = 0;
				this.constraint = constraint;
				this.criterion = criterion;
				this.currentT = initT;
				this.verbose = verbose;
				this.p = p;

				values = new double[this.populationSize];
				coresets = new int[this.populationSize][];
			}

			public int EvaluationNumber
			{
				get { return evNo; }
			}

			public double GetValue(int index)
			{
				return values[index];
			}

			public int[] GetCoreSet(int index)
			{
				return coresets[index];
			}

			/// <summary>
			/// Must run before MoveToNextGeneration, which reads both arrays. It draws all sets
			/// first and scores them in a second pass.
			/// </summary>
			public void GenerateFounder(ZALTERO.ILogger logger)
			{
				for (int i = 0; i < populationSize; i++)
				{
					coresets[i] = constraint.GetRandomSet();
					if (verbose) logger.SetProgress((i + 1) * 100 / populationSize);
				}
				if (verbose) logger.WriteLine("Compute the values of the major criterion for the first generation.");
				for (int i = 0; i < populationSize; i++)
				{
					values[i] = criterion.GetValue(coresets[i]);
					if (verbose) logger.SetProgress((i + 1) * 100 / populationSize);
				}
				// Each founder is scored once.
				evNo += populationSize;
			}

			public void MoveToNextGeneration(ZALTERO.ILogger logger)
			{
				double[] ranks = new double[populationSize];
				// Ranks of the current values become DiscreteSampling weights, so selection
				// follows rank order rather than raw values. Parents are drawn with replacement.
				ranks = ZALTERO.Functions.ConvertToDoubleArray(ZALTERO.Functions.Rank(this.values));
				AnnealingTransformation transformation = new AnnealingTransformation(currentT);
				// Local arrays shadow the fields so children are built while every parent stays
				// readable; the fields are swapped in only after the loop.
				int[][] coresets = new int[populationSize][];
				// Each child starts from its parent's value; each Move updates it in place through
				// the ref argument.
				double[] values = new double[populationSize];

				Statistics.DiscreteSampling sampling = new Statistics.DiscreteSampling(ranks);
				for (int i = 0; i < coresets.Length; i++)
				{
					int index = sampling.Next();
					// Copying keeps the in-place Move calls from altering a parent that may be
					// sampled again.
					coresets[i] = ZALTERO.Functions.Copy(this.coresets[index]);
					values[i] = this.values[index];
					for (int j = 0; j < mutationRate; j++)
						constraint.Move(coresets[i], ref values[i], criterion, transformation);
					evNo += mutationRate;
					if (verbose) logger.SetProgress((i + 1) * 100 / coresets.Length);
				}
				this.coresets = coresets;
				this.values = values;
				currentT *= p;
			}
		}

		public CSGeneticSearch()
		{
		}

		public override CSEntry[] Search(ZALTERO.ILogger logger, CSContext context, int repIndex, int coreSetSize)
		{
			bool verbose = context.Verbose;
			InitSearch(context.CacheSize, coreSetSize);
			logger.WriteLine("Initializing/Training, please wait...");
			CSCriterion criterion;
			CSCriterion[] stats;
			ICSConstraint constraint;

			context.SetCoreSetSize(coreSetSize, out criterion, out stats, out constraint);

			Population population = new Population(context.PopulationSize, coreSetSize, context.MutationRate, context.T0, context.P, constraint, criterion, verbose);
			if (verbose) logger.WriteLine("Generation founder population.");
			population.GenerateFounder(logger);
			long ev = 0;
			// The counter ev adds PopulationSize * MutationRate per generation (50 members at rate
			// 4 give 200). The final log uses EvaluationNumber, which also counts the founders,
			// and founders are never passed to AddToCache.
			for (int g = 0; g < context.Generation; g++)
			{
				if (context.Verbose) logger.WriteLine("Working on generation:" + (g + 1));
				population.MoveToNextGeneration(logger);
				for (int i = 0; i < context.PopulationSize; i++)
				{
					AddToCache(population.GetCoreSet(i), population.GetValue(i));
					for (int j = 0; j < context.MutationRate; j++)
					{
						if ((ev + 1) % context.UpdateFreq == 0)
						{
							logger.WriteLine("Evaluation#=" + (ev + 1) + ". Best so far = " + ZALTERO.Functions.ToString(BestValue) + ".");
						}
						ev++;
					}
				}
			}
			logger.WriteLine("Genetic search for rep#" + (repIndex + 1) + ", sample size = " + coreSetSize + " finished in " + population.EvaluationNumber + " evaluations.");
			return GenerateEntrys(repIndex, stats, population.EvaluationNumber);
		}
	}

	public class CSAnnealingSearch : CSSearch
	{


		public CSAnnealingSearch()
		{
		}

		public override CSEntry[] Search(ZALTERO.ILogger logger, CSContext context, int repIndex, int sampleSize)
		{
			return Search(logger, context, repIndex, sampleSize, context.CacheSize);
		}

		/// <summary>
		/// Runs one search with repetition 0 and a cache size of 1, and returns element 0 of the
		/// result.
		/// </summary>
		public CSEntry SearchBest(ZALTERO.ILogger logger, CSContext context, int sampleSize)
		{
			CSEntry[] results = Search(logger, context, 0, sampleSize, 1);
			return results[0];
		}

		private CSEntry[] Search(ZALTERO.ILogger logger, CSContext context, int repIndex, int coreSetSize, int cacheSize)
		{
			bool verbose = context.Verbose;
			InitSearch(cacheSize, coreSetSize);
			AnnealingTransformation transformation = new AnnealingTransformation(context.T0);
			logger.WriteLine("Initializing/Training, please wait...");
			CSCriterion criterion;
			CSCriterion[] stats;
			ICSConstraint constraint;
			context.SetCoreSetSize(coreSetSize, out criterion, out stats, out constraint);
			// The starting set is scored and cached before any move, so BestValue is defined from
			// the first progress line onward.
			int[] coreset = constraint.GetRandomSet();
			double value = criterion.GetValue(coreset);
			AddToCache(coreset, value);

			int ev = 0;
			for (int s = 0; s < context.MaxSchedule; s++)
			{
				if (verbose) logger.WriteLine("Starting a new annealing process. Current temperature=" + ZALTERO.Functions.FixPrecision(transformation.Temperature));
				int upwards = 0;
				int downwards = 0;
				for (int n = 0; n < context.N; n++)
				{
					// Move changes coreset in place and updates value through the ref argument,
					// reporting the kind of step it took.
					MoveType moveType = constraint.Move(coreset, ref value, criterion, transformation);
					// Rejected moves are not cached. Parellel moves are cached but count toward
					// neither upwards nor downwards, so they cannot keep a schedule alive.
					switch (moveType)
					{
						case MoveType.Upward:
							upwards++;
							AddToCache(coreset, value);
							break;
						case MoveType.Downward:
							downwards++;
							AddToCache(coreset, value);
							break;
						case MoveType.None:
							break;
						case MoveType.Parellel:
							AddToCache(coreset, value);
							break;

					}

					// ev counts every move attempt, rejected ones included.
					if ((ev + 1) % context.UpdateFreq == 0)
					{
						logger.WriteLine("Evaluation=" + (ev + 1) + ". Best so far = " + ZALTERO.Functions.ToString(BestValue) + ".");
					}
					ev++;
					// Progress restarts at zero for each schedule because it is based on n, not
					// ev.
					if (verbose) logger.SetProgress((n + 1) * 100 / context.N);
				}
				// With MinSchedule 3, the earliest stop comes after the third schedule (s = 2) if
				// it made no upward or downward move. Breaking here skips the cooling step below.
				if (s + 1 >= context.MinSchedule && (upwards + downwards) == 0)
				{
					break;
				}
				// Geometric cooling: T0 5 and P 0.8 give 5, 4, then 3.2.
				transformation.Temperature = transformation.Temperature * context.P;
				if (verbose) logger.WriteLine("This annealing schedule generates " + upwards + " upwards moves and " + downwards + " downwards moves.");
			}
			logger.WriteLine("Simulated annealing for rep#" + (repIndex + 1) + ", sample size = " + coreSetSize + " finished in " + ev + " evaluations.");
			return GenerateEntrys(repIndex, stats, ev);
		}
	}
}
