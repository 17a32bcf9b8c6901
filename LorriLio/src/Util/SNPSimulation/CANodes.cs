using System;
using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Nodes for random gamete
	///</summary>
	public class CANodes
	{
		private CANode[] nodes;
		private int gameteIndex;

		///<summary>
		/// Create an instance
		///</summary>
		///<param name="siteNo">site number</param>
		///<param name="gameteIndex">gamete index</param>
		public CANodes(int siteNo, int gameteIndex)
		{
			this.nodes = new CANode[siteNo];
			this.gameteIndex = gameteIndex;
			for (int i = 0; i < this.nodes.Length; i++)
				this.nodes[i] = new CANode(gameteIndex);
		}

		///<summary>
		/// Get the site number
		///</summary>
		public int SiteNo
		{
			get
			{
				return this.nodes.Length;
			}
		}
		
		///<summary>
		/// Getter of the gamete index
		///</summary>
		public int Index
		{
			get
			{
				return gameteIndex;
			}
		}

		/// <summary>
		/// Indexer for accessing nodes
		/// </summary>
		/// <param name="index">node index</param>
		///<returns>node</returns>
		public CANode this[int index]
		{
			get
			{
				return this.nodes[index];
			}
		}

		///<summary>
		/// Calculate number of gaps
		///</summary>
		///<param name="MRCA">number of oldest common ancestors</param>
		///<param name="giBegin">gap start index</param>
		///<param name="giEnd">gap end index</param>
		///<returns>gap number</returns>
		public int CalculateG(int[] MRCA, out int giBegin, out int giEnd)
		{
			int noOfGaps = 0;
			int n = 0;
			// first find the first active site
			giBegin = 0;
			// Skip leading sites that are no longer carried, or whose MRCA is 1 or less (already
			// coalesced).
			while (n < this.nodes.Length && (!this.nodes[n].IsAncestral || this.nodes[n].IsAncestral && MRCA[n] <= 1))
				n ++;
			// A qualifying site found at the very last position leaves no gap after it, so the
			// count stays 0.
			if (n < this.nodes.Length - 1)
			{
				giBegin = n;
				for (int i = n+1; i < this.nodes.Length; i ++)
				{
					int j = n;
					for (int k = i; k < this.nodes.Length; k ++)
					{
						j ++;
						if (this.nodes[j].IsAncestral && MRCA[k] > 1)
						{
							noOfGaps ++;
							break;
						}
					} // end for k
					n ++;
				} // end for i
			} // end if
			// When there are no gaps, both bounds are -1.
			if (noOfGaps > 0)
				giEnd = giBegin + noOfGaps - 1;
			else
				giEnd = giBegin = -1;
			if (giEnd < giBegin)
				throw new PGException("CANodes", "CalculateG", "Invalid! giEnd < giBegin");
			return noOfGaps;
		}

		///<summary>
		/// Determine whether if the given index contributes to recombination rate
		///</summary>
		///<param name="index">given site index</param>
		///<param name="MRCA">MRCA counts</param>
		///<returns>true if the given site contributes to the recombination rate</returns>
		public bool CountsForExpNumRec(int index, int[] MRCA)
		{
			// A gap between index and index+1 counts only if both sides are carried and neither
			// has coalesced. index must be below siteNo - 1.
			return this.nodes[index].IsAncestral == true && MRCA[index] > 1 && this.nodes[index+1].IsAncestral == true && MRCA[index+1] > 1;
		}
	}
}
