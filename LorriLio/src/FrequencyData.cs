/*
 * Holds allele frequency tables, with one row per allele of a locus and one numeric column per OTU
 * after the locus and allele columns, and serves frequency vectors for each locus. The constructor
 * clones the rows and sorts them by locus, then by allele, so each locus occupies a contiguous
 * block whose start row is kept in locusIndices. When bootstrapping is enabled, MoveNextBootstrap
 * draws a resampled locus list, and the two-argument indexer and GetAlleleList read loci through
 * it. The bootstrap fields are not serialized, so a deserialized instance has bootstrapping off.
 */
using System;

namespace LorriLio
{
	[Serializable]
	public class FrequencyData : ZALTERO.Collections.Data
	{
		protected ZALTERO.Collections.TableData data;
		/// <summary>
		/// Start row of each locus block in data; entry 0 stays zero, and the later entries come
		/// from the row counts per locus.
		/// </summary>
		private int[] locusIndices;

		[NonSerialized]
		private ZALTERO.Statistics.Bootstrap bootstrap;
		[NonSerialized]
		private int[] boot;
		[NonSerialized]
		private bool bootstrapEnabled = false;

		public override string Type { get { return "Frequency"; } }

		public override string DefaultSummary { get { return "Frequency data:"+OtuNo+" OTUs and " + data.Rows + " alleles."; } }

		public override ZALTERO.DataSize DataSize { get { return new ZALTERO.DataSize (data.Rows, OtuNo); } }

		/// <summary>
		/// Counts the rows of each distinct locus in sorted order and adds up the counts to get
		/// start rows. For loci A, B and C with 3, 2 and 4 rows this gives 0, 3 and 5. The last
		/// count is never used, because the final block runs to the end of the table.
		/// </summary>
		private void Assign (ZALTERO.Collections.TableData td)
		{
			data = td;
			ZALTERO.Collections.Set loci = new ZALTERO.Collections.Set (td[0].ToStringArray(),
				ZALTERO.Collections.SetType.SortedMultiSet);
			locusIndices = new int[loci.Count];
			int	i = 1;
			foreach (ZALTERO.Collections.SetEntry e in loci) {
				if (i==locusIndices.Length)	break;	// if this is already the last one don't bother
				locusIndices[i] = locusIndices[i-1] + e.Count;
				i++;
			}
		}

		public FrequencyData (string name, ZALTERO.Collections.TableData td)
		{
			this.name = name;
			ZALTERO.Collections.TableData	sdata = td.Clone() as ZALTERO.Collections.TableData;
			// sort the data
			sdata.SortRows(new int[] {0, 1}, new ZALTERO.SortingType[2]);
			Assign (sdata);
		}

		// Accessors
		public int LocusNo {
			get { return locusIndices.Length; }
		}

		public int OtuNo {
			get { return data.Cols-2; }
		}

		public string[] GetOtuList ()
		{
			string[] list = new string[data.Cols-2];
			for (int i=2; i<data.Cols; i++)	list[i-2] = data[i].Name;
			return list;
		}

		public int GetAlleleNo (int locusIndex)
		{
			// The last locus has no next start row, so its length comes from the row total: with
			// the example above and 9 rows, C has 9 - 5 = 4 alleles.
			if (locusIndex == LocusNo-1)	return data.Rows - locusIndices[locusIndex];
			return locusIndices[locusIndex+1] - locusIndices[locusIndex];
		}

		/// <summary>
		/// Reads the locus directly and ignores any bootstrap mapping, unlike the two-argument
		/// indexer.
		/// </summary>
		public double this [int otuIndex, int locusIndex, int alleleIndex] {
			get { return (double)data[locusIndices[locusIndex]+alleleIndex, otuIndex+2]; }
		}

		public double[] this [int otuIndex, int locusIndex] {
			get {
				int	index = locusIndex;
				// With bootstrapping on, boot must already hold a draw from MoveNextBootstrap or
				// CurrentBootstrap before this lookup.
				if (bootstrapEnabled)	index = boot[locusIndex];
				int			i = locusIndices[index];
				int			j = GetAlleleNo (index);
				double[]	vec = new double[j];
				for (int k=0; k<j; k++)
					vec[k] = (double)data[i+k, otuIndex+2];
				return vec;
			}
		}

		// Bootstrap
		public bool BootstrapEnabled {
			get { return bootstrapEnabled; }
			set {
				bootstrapEnabled = value;
				if (value) {
					// A new Bootstrap over the locus count is created each time bootstrapping is
					// enabled; disabling keeps the old object, but the accessors stop consulting
					// boot.
					bootstrap = new ZALTERO.Statistics.Bootstrap (ZALTERO.Functions.Index (LocusNo)); 
					bootstrap.WithReplacement = true;
				}
			}
		}

		public int[] MoveNextBootstrap ()
		{
			boot = bootstrap.Next();
			return boot;
		}

		public int[] CurrentBootstrap {
			get { return boot; }
			set { boot = value; }
		}

		public string[] GetAlleleList (int locusIndex)
		{
			int	index = locusIndex;
			if (bootstrapEnabled)	index = boot[locusIndex];
			int			i = locusIndices[index];
			int			j = GetAlleleNo (index);
			string[]	list = new string[j];
			for (int k=0; k<j; k++)
				list[k] = (string)data[i+k,1];
			return list;
		}

		// Load from data
		public static FrequencyData Load (string fileName)
		{
			ZALTERO.Collections.TableData	td = ZALTERO.Collections.TableData.Load (fileName, true, false, true, ZALTERO.Constants.DefaultDelim);
			// Requires two label columns plus at least two OTU columns.
			if (td.Cols<4)
				throw new PGException ("FrequencyData", "Load",
					"Invalid frequency data - at least 4 columns required.");
			for (int i=2; i<td.Cols; i++)
				if (!td[i].IsNumeric)
					throw new PGException ("FrequencyData", "Load",
						"Numeric data required for column:" + td[i].Name );
			// The data set is named after the file name without its extension.
			return new FrequencyData (new ZALTERO.IO.FilePath (fileName).FileNameNoExt, td);
		}

		// Transform to TableData
		public ZALTERO.Collections.TableData ToTableData ()
		{
			ZALTERO.Collections.TableData	td = new ZALTERO.Collections.TableData();
			td.RowHeader = "Marker";
			td.SetRowKeys (data[0]);
			td.AddColumn (data[1]);
			for (int i=0; i<OtuNo; i++)
				td.AddColumn (data[i+2]);
			return td;
		}
	}
}
