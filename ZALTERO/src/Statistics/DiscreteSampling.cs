/*
 * Draws indices from a weighted discrete distribution. Setting RawModel turns the weights into a
 * cumulative table of Dip entries ending at 1.0, and Next maps a value from NStat.NextDouble onto
 * that table by binary search. NextValue and NextValues turn drawn indices into entries of the
 * optional Values list. NextArray repeats draws, and when WithReplacement is false it builds a
 * fresh sampler from the remaining weights after each pick.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace ZALTERO.Statistics
{
	/// <summary>
	/// Discrete sampling of a user-defined discrete distribution.
	/// </summary>
	public class DiscreteSampling
	{	
		#region internal
		/// <summary>
		/// Internal struct for sampling.  
		/// </summary>
		public class Dip:IComparable
		{
			public double d = 0;
			public int index = -1;
			
			public Dip()
			{
			}
			
			public Dip(double d)
				:this(d, -1)
			{
			}
			
			public Dip(double d, int index)
			{
				this.d = d;
				this.index = index;
			}
			
			/// <summary>
			/// Orders entries by d alone so Array.BinarySearch can locate a probability; comparing
			/// with a non-Dip reports equality.
			/// </summary>
			public int CompareTo(object o)
			{
				Dip dip = o as Dip;
				if (dip == null)
					return 0;
				else 
					return d.CompareTo(dip.d);
			}
		}
		#endregion internal
		#region variables
		private IList values = null;
		private double[] rawModel = null;
		private Dip[] model = null;
		private bool withReplacement = true;
		#endregion Fields
		#region constructors

		public DiscreteSampling()
		{
		}
		
		public DiscreteSampling(double[] rawModel)
		{
			this.RawModel = rawModel;
		}
		
		public DiscreteSampling(double[] rawModel, IList values)
		{
			// Values must line up one to one with the weights, because drawn indices are used to
			// look up values.
			if (values.Count != rawModel.Length)
				throw new ArgumentException("Incorrectly construct DiscreteSampling - size does not match!");
			this.RawModel = rawModel;
			this.values = values;
		}
		#endregion constructors
		#region properties
		
		public double[] RawModel
		{
			get{return this.rawModel;}
			set
			{
				// The frequency conversion runs on the result of Functions.Copy, not on the array
				// passed in.
				this.rawModel = Functions.Copy(value);
				Functions.ToFrequency(this.rawModel);
				model = new Dip[rawModel.Length];
				for (int i = 0; i < model.Length; i++)
				{
					this.model[i] = new Dip();
					// Each entry holds the running sum up to and including weight i; for example
					// weights {0.2,0.5,0.3} give 0.2, 0.7, 1.0.
					if (i > 0)
						this.model[i].d = this.model[i-1].d + rawModel[i];
					else
						this.model[i].d = rawModel[0];
					this.model[i].index = i;
				}
				//due to computation errors, the total sum could diverge a smidgen from
				//1.0, so we will make sure that's not the case:
				model[model.Length-1].d = 1.0;
			}
		}
		
		public IList Values
		{
			get{return this.values;}
			set{this.values = value;}
		}
		#endregion properties
		#region next
		public int Next() 
		{
			double p = NStat.NextDouble();
			// When p is not matched exactly, BinarySearch returns the complement of the first
			// larger entry's position; with table 0.2, 0.7, 1.0 and p=0.45 it returns -2, and
			// -res-1 gives index 1.
			int res = Array.BinarySearch(model, new Dip(p));
			if (res == 0)
				return model[0].index;
			else if (res > 0)
				return model[res+1].index;
			else if (-res - 1 == model.Length)
				return model[model.Length - 1].index;
			else
				return model[-res-1].index;

		}
		
		public object NextValue()
		{
			// Without a Values list the drawn index itself is returned, boxed.
			if (this.values == null)
				return this.Next();
			else
				return this.values[this.Next()];		
		}
		
		public object[] NextValues(int number)
		{
			int[] indeces = NextArray(number);
			object[] objs = new object[indeces.Length];
			for (int i = 0; i < objs.Length; i++)
				objs[i] = this.values[indeces[i]];
			return objs;
		}
		
		public int[] NextArray(int number)
		{
			if (withReplacement)
			{
				int[] res = new int[number];
				for (int i = 0; i < number; i++)
					res[i] = this.Next();
				return res;
			}
			else
			{
				if (number > rawModel.Length)
					throw new ArgumentException("Invalid sample size - can't be larger than the rawModel length!");
				if (number == 1)
				{
					int[] iArray = {Next()};
					return iArray;
				}
				else 
				{
					int[] res = new int[number];
					ArrayList rws = new ArrayList();
					rws.AddRange(this.rawModel);
					ArrayList idx = new ArrayList();
					idx.AddRange(Functions.Index(rawModel.Length));
					// rws and idx shrink together, so position j in the rebuilt sampler maps back
					// through idx to the original index; after index 1 is removed from three, j=1
					// means original index 2.
					for (int i = 0; i < number; i++)
					{
						DiscreteSampling ds = new DiscreteSampling(Functions.CopyToDoubleArray(rws));
						int j = ds.Next();
						res[i] = (int)idx[j];
						rws.RemoveAt(j);
						idx.RemoveAt(j);

					}
					return res;
				}
			}
		}
		public bool WithReplacement
		{
			get{return this.withReplacement;}
			set{this.withReplacement = value;}
		}
		#endregion next
	}
}
