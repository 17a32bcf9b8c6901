/*
 * Holds the output of one coalescent simulation run: node arrays per site, the root node of each
 * site, event counts and recombination data, and turns them into tree and table reports. ListTrees
 * parses each requested root's tree string into a TreeData. ListNodes flattens every node at each
 * requested site into one table row, with 1-based links.
 */
namespace LorriLio.Util.SNPSimulation
{
	using System;

	using ZALTERO;
	using ZALTERO.Collections;
	using ZALTERO.Statistics;

	public class CAResult
	{
		/// <summary>
		/// Indexed first by node position and then by site, as Nodes[i][site].
		/// </summary>
		public readonly CANodes[] Nodes;
		public readonly CANode[] Roots;
		public readonly int CoalescenceNo;
		public readonly int RecombinationNo;
		public readonly int EffectiveRecombinationNo;
		public readonly int[] Recombinations;
		public readonly int[] Hotspots;
		public readonly double[] RecombinationPDF;

		/// <summary>
		/// Read from the first node array, so it is 0 when there are no nodes.
		/// </summary>
		public int SiteNo
		{
			get
			{
				if (Nodes.Length == 0)
					return 0;

				return Nodes[0].SiteNo;
			}
		}

		public CAResult(CANodes[] nodes, CANode[] roots,
			int[] recombinations, double[] recombinationPDF, int[] hotspots, int caNo, int reNo, int ereNo)
		{
			this.Nodes = nodes;
			this.Roots = roots;
			this.Recombinations = recombinations;
			this.RecombinationPDF = recombinationPDF;
			this.Hotspots = hotspots;
			this.CoalescenceNo = caNo;
			this.RecombinationNo = reNo;
			this.EffectiveRecombinationNo = ereNo;
		}

		/// <summary>
		/// Site indices are 0-based positions into Roots; an empty array gives an empty tree list.
		/// </summary>
		public TreeData ListTrees(int[] siteIndices)
		{
			TreeList tl = new TreeList();
			foreach (int site in siteIndices)
				tl.Add(Tree.Parse(this.Roots[site].TreeString, true));

			return new TreeData("CATrees", tl);
		}

		public TableData ListNodes(int[] siteIndices, bool all)
		{
			TableData data = new TableData();
			data.RowHeader = "Site";
			data.AddColumn(new TDStringColumn("Type"));
			data.AddColumn(new TDNumericColumn("Label", 0));
			data.AddColumn(new TDNumericColumn("Index", 0));
			data.AddColumn(new TDNumericColumn("Left", 0));
			data.AddColumn(new TDNumericColumn("Right", 0));
			data.AddColumn(new TDNumericColumn("Ancestor", 0));
			data.AddColumn(new TDNumericColumn("Time", 2));
			data.AddColumn(new TDNumericColumn("TimeLength", 2));
			data.AddColumn(new TDNumericColumn("OffspringNo", 0));

			foreach (int site in siteIndices)
			{
				for (int i = 0; i < this.Nodes.Length; ++i)
				{
					CANode n = this.Nodes[i][site];
					object[] row = new object[9];
					row[0] = n.TypeString;
					// Label and the linked Index values are shifted to 1-based for output, and -1
					// marks an absent child or ancestor.
					row[1] = n.Label + 1;
					row[2] = n.Index + 1;
					if (n.Left != null)
						row[3] = n.Left.Index + 1;
					else
						row[3] = -1;
					if (n.Right != null)
						row[4] = n.Right.Index + 1;
					else
						row[4] = -1;
					// TimeLength is the branch above the node, ancestor time minus node time, e.g.
					// 3.5 - 1.25 = 2.25; a node with no ancestor gets 0.
					if (n.Ancestral != null)
					{
						row[5] = n.Ancestral.Index + 1;
						row[7] = n.Ancestral.Time - n.Time;
					}
					else
					{
						row[5] = -1;
						row[7] = 0;
					}
					row[6] = n.Time;
					row[8] = n.OffspringNo;
					// Nodes outside the tree are dropped unless all is set; each row is keyed by
					// the 1-based site number.
					if (all || (!all && n.InTree))
						data.AddRow(site + 1, row);
				}
			}

			return data;
		}

		/// <summary>
		/// Covers the site indices that Functions.Index builds from SiteNo.
		/// </summary>
		public TableData ListNodes(bool all)
		{
			return ListNodes(Functions.Index(this.SiteNo), all);
		}
	}
}
