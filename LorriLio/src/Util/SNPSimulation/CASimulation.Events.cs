using System;
using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{
	/// <summary>
	/// The two events of a generation. Both append new gametes behind the existing ones, so a new
	/// gamete's position in nodes equals its index, and both date the new nodes at currentTime.
	/// </summary>
	public partial class CASimulation
	{
		/// <summary>
		/// Append a new gamete whose nodes are dated at the current time
		/// </summary>
		/// <returns>the new gamete</returns>
		private CANodes NewGamete()
		{
			CANodes gamete = new CANodes(this.siteNo, this.NextAvailable);
			for (int j = 0; j < this.siteNo; j++)
				gamete[j].Time = this.currentTime;
			this.nodes.Add(gamete);
			return gamete;
		}

		/// <summary>
		/// A gamete stays active while it carries a site whose MRCA is not reached yet.
		/// </summary>
		private bool IsLive(CANodes gamete)
		{
			for (int j = 0; j < this.siteNo; j++)
				if (gamete[j].IsAncestral && this.MRCA[j] > 1)
					return true;
			return false;
		}

		/// <summary>
		/// Two active gametes, drawn at random, join into a new one. At a site both carry, the new
		/// node gets both as children and the site has one lineage less; at a site only one carries,
		/// the new node passes it through (RemoveSuperflousNodes splices it out at the end).
		/// </summary>
		private void DoCoalescence(ILogger logger)
		{
			int first = this.random.Next(this.ActiveNo);
			int second = this.random.Next(this.ActiveNo - 1);
			if (second >= first)
				second ++;
			CANodes left = this[this.activeGametes[first]];
			CANodes right = this[this.activeGametes[second]];
			CANodes parent = NewGamete();
			for (int j = 0; j < this.siteNo; j++)
			{
				CANode node = parent[j];
				if (left[j].IsAncestral)
				{
					node.Left = left[j];
					left[j].Ancestral = node;
				}
				if (right[j].IsAncestral)
				{
					node.Right = right[j];
					right[j].Ancestral = node;
				}
				node.IsAncestral = left[j].IsAncestral || right[j].IsAncestral;
				if (left[j].IsAncestral && right[j].IsAncestral)
					this.MRCA[j] --;
			}
			// The later position goes first, so the earlier one still points at its gamete.
			this.activeGametes.RemoveAt(Math.Max(first, second));
			this.activeGametes.RemoveAt(Math.Min(first, second));
			if (IsLive(parent))
				this.activeGametes.Add(parent.Index);
		}

		/// <summary>
		/// The recombination model picks an active gamete and a gap between two sites. The gamete's
		/// sites up to the gap go to one new gamete, and the rest to another, so both parents carry
		/// ancestral material. The gap's counter in recList goes up, and ereNo too when both sides
		/// of the gap still need their MRCA.
		/// </summary>
		private void DoRecombination(ILogger logger)
		{
			int whichGamete, whichSite;
			if (this.recombination.Locate(this.ActiveNodes, this.MRCA, out whichGamete, out whichSite))
				this.ereNo ++;
			this.recList[whichSite] ++;
			CANodes child = this[this.activeGametes[whichGamete]];
			CANodes leftParent = NewGamete();
			CANodes rightParent = NewGamete();
			for (int j = 0; j < this.siteNo; j++)
			{
				if (!child[j].IsAncestral)
					continue;
				CANode node = (j <= whichSite) ? leftParent[j] : rightParent[j];
				node.Left = child[j];
				node.IsAncestral = true;
				child[j].Ancestral = node;
			}
			this.activeGametes.RemoveAt(whichGamete);
			this.activeGametes.Add(leftParent.Index);
			this.activeGametes.Add(rightParent.Index);
		}
	}
}
