/*
 * Translates between integer allele codes and text labels for one locus. alleleLabels gives the
 * label for each code, and alleleMap gives the code for each label. One constructor derives the
 * labels from observed data. Another takes the labels as given. Two others generate labels and
 * mark the locus as simulated. Missing alleles translate both ways through Allele.MissingString,
 * and a label that is not known returns Allele.NaN.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// Class that stores information about each alleles in a locus.
	/// </summary>
	[Serializable]
	public class LocusInfo : ICloneable
	{
		public static LocusInfo[] Generate(int[] alleleNumberList)
		{
			LocusInfo[] rtn = new LocusInfo[alleleNumberList.Length];
			for (int i = 0; i < rtn.Length; i++)
				rtn[i] = new LocusInfo((i + 1).ToString(), alleleNumberList[i]);
			return rtn;
		}

		// Accessors --------------------------------------------------------------	

		public bool IsSimulated
		{
			get
			{
				return simulated;
			}
		}



		public string Name
		{
			get
			{
				if (name == null)
					return "Locus";
				else
					return name;
			}
			set
			{
				name = value;
			}
		}



		public int AlleleNo
		{
			get
			{
				return alleleNo;
			}
		}



		internal void SetLabel(int alleleIndex, string label)
		{
			// The old label is removed before the new one is added, so that alleleMap and
			// alleleLabels stay in step for this code.
			alleleMap.Remove(alleleLabels[alleleIndex]);
			alleleMap.Add(label, alleleIndex);
			alleleLabels[alleleIndex] = label;
		}



		public string this[int allele]
		{
			get
			{
				if (Allele.IsMissing(allele))
					return Allele.MissingString;
				else return alleleLabels[allele];
			}
		}



		public string[] Labels
		{
			get
			{
				// The internal array itself is returned, so changing its elements does not update
				// alleleMap.
				return alleleLabels;
			}
		}



		public string this[Genotype genotype]
		{
			get
			{
				return this[genotype.First] + Genotype.AlleleDelim + this[genotype.Second];
			}
		}



		public int this[string alleleLabel]
		{
			get
			{
				// The missing marker is tested before the map lookup because the data-derived
				// constructor leaves it out of alleleMap.
				if (alleleLabel == Allele.MissingString)
					return Allele.Missing;
				object o = alleleMap[alleleLabel];
				if (o != null)
					return (int) o;
				else return Allele.NaN;
			}
		}

		//--------------------------------------------------------------------------

		public LocusInfo(string name, string[] allAlleles)
		{
			this.name = name;
			simulated = false;
			// Labels pass through a sorted-type Set, and the missing marker is removed so that it
			// gets no code; codes are positions in the resulting label array.
			Set lset = new Set(allAlleles, SetType.SortedSet);
			lset.Remove(Allele.MissingString);
			alleleLabels = Functions.ToStringArray(lset.Keys);
			alleleMap = Dictionary.Index(alleleLabels);
			alleleNo = alleleMap.Count;
		}



		public LocusInfo(string name, int alleleNo, string[] alleleLabels)
		{
			// The label count must equal alleleNo, because codes index directly into alleleLabels.
			if (alleleNo != alleleLabels.Length)
				throw new PGException("LocusInfo", "(Constructor)", "Size does not match");

			this.name = name;
			simulated = false;
			this.alleleLabels = alleleLabels;
			alleleMap = Dictionary.Index(alleleLabels);
			this.alleleNo = alleleNo;
		}



		public LocusInfo(string locusName, int alleleNo)
		{
			name = locusName;
			simulated = true;
			this.alleleNo = alleleNo;
			alleleLabels = Functions.ToStringArray(Functions.Index(alleleNo));
			alleleMap = Dictionary.Index(alleleLabels);
		}



		/// <summary>
		/// Used by Clone to create an empty instance whose fields it then fills directly.
		/// </summary>
		private LocusInfo()
		{
		}



		public LocusInfo(int alleleNo)
		{
			name = "untitled";
			simulated = true;
			this.alleleNo = alleleNo;
			alleleLabels = Functions.ToStringArray(Functions.Index(alleleNo));
			alleleMap = Dictionary.Index(alleleLabels);
		}



		public object Clone()
		{
			LocusInfo c = new LocusInfo();
			c.simulated = this.simulated;
			c.name = this.name;
			c.alleleNo = this.alleleNo;
			// The clone gets a new label array and map from Functions.Copy and Clone instead of
			// being assigned the same field references.
			c.alleleLabels = Functions.Copy(this.alleleLabels);
			c.alleleMap = this.alleleMap.Clone() as Dictionary;
			return c;
		}


		// Variables ----------------------------------------------------

		private bool simulated;
		private string name;
		private int alleleNo;
		private string[] alleleLabels;
		private Dictionary alleleMap;
	}
}
