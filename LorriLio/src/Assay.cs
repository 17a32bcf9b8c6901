namespace LorriLio
{
	/// <summary>
	/// Assay is an array of PGCell's.
	/// </summary>
	public class Assay
	{
		/// <summary>
		/// Refers to the row returned by the loci, not a private copy.
		/// </summary>
		private PGCell[] cells;
		
		/// <summary>
		/// Initializes an instance of the Assay class.
		/// </summary>
		public Assay(Loci loci, int assayIndex)
		{
			this.cells = loci.Row(assayIndex);
		}

		public double MissingProportion()
		{
			double missingCount = 0;
			for(int i = 0; i < LocusNo; i++)
				if (cells[i].IsMissing)
					missingCount++;

			// With zero cells this is 0/0 and yields NaN.
			return missingCount/LocusNo;			
		}

		/// <summary>
		/// Returns true if all the cells contained in the assay are missing.
		/// </summary>
		public bool IsAllMissing()
		{
			for(int i = 0; i < cells.Length ; i++)
				if (!cells[i].IsMissing)
					return false;
			return true;
		}

		/// <summary>
		/// Returns true if there is at least one missing cell contained in the assay.
		/// </summary>
		public bool HasMissing
		{
			get
			{
				for(int i = 0; i < cells.Length ; i++)
					if (cells[i].IsMissing)
						return true;
				return false;
			}
		}

		public int LocusNo
		{
			get {return cells.Length;}
		}
		
		public PGCell this[int index]
		{
			get {return cells[index];}
		}
		public double Heterozygosity()
		{
			double undelCnt = 0;
			for(int i = 0; i < cells.Length; i++)
				if (cells[i].IsHeterogenous)
					undelCnt++;
			// Fraction of heterogenous cells. With zero cells it is NaN.
			return undelCnt/cells.Length;
		}
	}
}
