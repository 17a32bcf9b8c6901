using System;
using System.IO;
using System.Text;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Util.SNPTools
{
	/// <summary>
	/// Aligned sequences read from a text file, and the search for SNP sites among them. The file is
	/// FASTA (a ">name" line, then the sequence over any number of lines), or, without any ">" line,
	/// one sequence a line, after its name and a blank if it has one. All sequences must be equally
	/// long. A gap ("-") marks an indel; a letter other than A, C, G and T (such as N) is an unknown
	/// base and is not counted. Sites are numbered from 1.
	/// </summary>
	public class Alignment
	{
		private const string Alleles = "ACGT-";
		private string name;
		private string[] sequences;

		private Alignment(string name, string[] sequences)
		{
			this.name = name;
			this.sequences = sequences;
		}

		/// <summary>
		/// Number of sequences
		/// </summary>
		public int SequenceNo
		{
			get { return sequences.Length; }
		}

		/// <summary>
		/// Number of aligned sites
		/// </summary>
		public int SiteNo
		{
			get { return sequences[0].Length; }
		}

		/// <summary>
		/// Read an alignment file
		/// </summary>
		/// <param name="logger">logger for messages</param>
		/// <param name="file">file name</param>
		/// <returns>alignment</returns>
		public static Alignment ReadFile(ILogger logger, string file)
		{
			StringList names = new StringList();
			StringList sequences = new StringList();
			StringBuilder fasta = null;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0)
					continue;
				if (line.StartsWith(">"))
				{
					if (fasta != null)
						sequences.Add(fasta.ToString());
					names.Add(line.Substring(1).Trim());
					fasta = new StringBuilder();
				}
				else if (fasta != null)
					fasta.Append(string.Concat(line.Split(null)));
				else
				{
					string[] items = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
					names.Add(items.Length > 1 ? items[0] : "Sequence" + (names.Count + 1));
					sequences.Add(items[items.Length - 1]);
				}
			}
			if (fasta != null)
				sequences.Add(fasta.ToString());
			if (sequences.Count == 0)
				throw new PGException("Alignment", "ReadFile", "No sequence found in " + file + ".");
			for (int i = 0; i < sequences.Count; i++)
			{
				sequences[i] = sequences[i].ToUpper();
				if (sequences[i].Length != sequences[0].Length)
					throw new PGException("Alignment", "ReadFile", "Sequence " + names[i] + " has " + sequences[i].Length + " sites and " + names[0] + " has " + sequences[0].Length + "; the sequences must be aligned.");
			}
			logger.WriteLine(sequences.Count + " sequences of " + sequences[0].Length + " sites read.");
			return new Alignment(Path.GetFileNameWithoutExtension(file), sequences.ToArray());
		}

		/// <summary>
		/// Report the SNP sites, one line each with the site, its consensus base, the allele counts
		/// and the kind of site. At a site that is not excluded, the most frequent allele is the
		/// consensus and must be carried by at least c sequences. The site is polymorphic when at
		/// least p sequences differ from the consensus, and a SNP when it is polymorphic and the
		/// second allele is carried by at least m sequences. With w above 0, a SNP is reported only
		/// if no other polymorphic site lies within w sites of it. When indels are ignored, sites with
		/// a gap are left out; otherwise the gap counts as an allele.
		/// </summary>
		/// <param name="excludedSites">sites (from 1) left out</param>
		/// <param name="ignoreIndel">whether sites with gaps are left out</param>
		/// <param name="m">SNP cutoff (sequences)</param>
		/// <param name="p">polymorphism cutoff (sequences)</param>
		/// <param name="c">consensus cutoff (sequences)</param>
		/// <param name="w">window size (sites)</param>
		/// <returns>report, empty when no SNP is found</returns>
		public TextData Report(int[] excludedSites, bool ignoreIndel, double m, double p, double c, int w)
		{
			bool[] excluded = new bool[SiteNo];
			foreach (int site in excludedSites)
				if (site >= 1 && site <= SiteNo)
					excluded[site - 1] = true;
			bool[] polymorphic = new bool[SiteNo];
			string[] snps = new string[SiteNo];
			for (int i = 0; i < SiteNo; i++)
			{
				if (excluded[i])
					continue;
				int[] counts = new int[Alleles.Length];
				foreach (string sequence in sequences)
				{
					int a = Alleles.IndexOf(sequence[i]);
					if (a >= 0)
						counts[a]++;
				}
				int gaps = counts[Alleles.Length - 1];
				int baseNo = 0;
				for (int a = 0; a < Alleles.Length - 1; a++)
					if (counts[a] > 0)
						baseNo++;
				SequenceLocusType type = (gaps == 0) ? SequenceLocusType.Base : (baseNo <= 1 ? SequenceLocusType.SimpleIndel : SequenceLocusType.ComplexIndel);
				if (ignoreIndel && type != SequenceLocusType.Base)
					continue;
				int[] order = Functions.Index(Alleles.Length);
				Array.Sort(order, delegate(int x, int y) { return counts[y] != counts[x] ? counts[y].CompareTo(counts[x]) : x.CompareTo(y); });
				int total = Functions.Sum(counts);
				if (counts[order[0]] < c || total - counts[order[0]] < p)
					continue;
				polymorphic[i] = true;
				if (counts[order[1]] < m)
					continue;
				StringBuilder sb = new StringBuilder();
				foreach (int a in order)
					if (counts[a] > 0)
						sb.Append(Alleles[a] + ":" + counts[a] + " ");
				snps[i] = (i + 1) + "\t" + Alleles[order[0]] + "\t" + sb.ToString().Trim() + "\t" + type;
			}
			TextData td = new TextData();
			td.Name = this.name + ".SNPIdentification";
			for (int i = 0; i < SiteNo; i++)
			{
				if (snps[i] == null)
					continue;
				bool alone = true;
				for (int j = Math.Max(0, i - w); j <= Math.Min(SiteNo - 1, i + w); j++)
					if (j != i && polymorphic[j])
						alone = false;
				if (alone)
					td.Add(snps[i]);
			}
			if (td.Count > 0)
				td.Insert(0, "Site\tConsensus\tAlleles\tType");
			return td;
		}
	}
}
