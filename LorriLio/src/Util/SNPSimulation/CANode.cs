using System;
using ZALTERO;

namespace LorriLio.Util.SNPSimulation
{
	///<summary>
	/// Ancestral Node for coalescent simulation
	///</summary>
	public class CANode
	{
		/// <summary>
		/// Index of the node
		/// </summary>
		public readonly int Index;
		/// <summary>
		/// Internal usage flags that indicate ancestral status
		/// </summary>
		public bool IsAncestral;
		/// <summary>
		/// Time (backwards) of the node
		/// </summary>
		public double Time;
		/// <summary>
		/// Left child (child in the left branch) of the node
		/// </summary>
		public CANode Left;
		/// <summary>
		/// Right child (child in the right branch) of the node
		/// </summary>
		public CANode Right;
		/// <summary>
		/// Parent of the node
		/// </summary>
		public CANode Ancestral;
		/// <summary>
		/// Label of the node
		/// </summary>
		public int Label;
		/// <summary>
		/// Number of offspring of the node
		/// </summary>
		public int OffspringNo;

		/// <summary>
		/// Create an instance with an index
		/// </summary>
		/// <param name="index">node index</param>
		public CANode(int index)
		{
			Index = index;
			IsAncestral = false;
			Time = 0;
			Left = null;
			Right = null;
			Ancestral = null;
			Label = -1;
			OffspringNo = 0;
		}

		///<summary>
		/// Getter of whether if it is the current tip nodes
		///</summary>
		public bool IsTip
		{
			get
			{
				return Left == null && Right == null;
			}
		}
		
		///<summary>
		/// Getter of whether if it is a root
		///</summary>
		public bool IsRoot
		{
			get
			{
				return Left != null && Right != null && Ancestral == null;
			}
		}
		
		///<summary>
		/// Getter of whether if it is in the current tree
		///</summary>
		public bool InTree
		{
			get
			{
				CANodeType type = this.Type;
				return type == CANodeType.Tip || type == CANodeType.Root || type == CANodeType.Internal;
			}
		}
		
		///<summary>
		/// Getter of the type of the node
		///</summary>
		public CANodeType Type
		{
			get
			{
				// case1: tips
				if (Left == null && Right == null )
					if (Ancestral == null)
						return CANodeType.Isolated;
					else
						return CANodeType.Tip;
				// case2: roots
				else if (Left != null && Right !=null)
					if (Ancestral == null)
						return CANodeType.Root;
					else
						return CANodeType.Internal;
				// case3: supurfluous nodes
				else if (Left != null && Right == null)
					if (Ancestral != null)
						return CANodeType.LeftSuperflous;
					else
						return CANodeType.LeftRoot;
				else if (Left == null && Right != null)
					if (Ancestral != null)
						return CANodeType.RightSuperflous;
					else
						return CANodeType.RightRoot;
				else
					return CANodeType.Strange;
			}
		}
		
		///<summary>
		/// Getter of the type in string
		///</summary>
		public string TypeString
		{
			get
			{
				switch (this.Type)
				{
					case CANodeType.Tip:
						return "Tip";
					case CANodeType.Internal:
						return "Internal";
					case CANodeType.Isolated:
						return "Isolated";
					case CANodeType.Root:
						return "Root";
					case CANodeType.LeftRoot:
						return "LeftRoot";
					case CANodeType.RightRoot:
						return "RightRoot";
					case CANodeType.LeftSuperflous:
						return "LeftSuperflous";
					case CANodeType.RightSuperflous:
						return "RightSuperflous";
					default:
						return "Strange";
				}
			}
		}
		
		///<summary>
		/// Remove superflous node from the left
		///</summary>
		public void RemoveFromLeft()
		{
			// Only a node with exactly one child (the left one) and a parent can be removed. In
			// any other state the call does nothing.
			if (Right != null)
				return;
			
			CANode left = Left;
			CANode ancestral = Ancestral;
			if (left == null || ancestral == null)
				return;
			
			// The child takes the node's place on the same side of the parent. The node is then
			// fully detached, so it later reads as Isolated.
			if (ancestral.Left == this)
			{
				ancestral.Left = left;
				left.Ancestral = ancestral;
				Left = null;
				Ancestral = null;
			}
			else
			{
				ancestral.Right = left;
				left.Ancestral = ancestral;
				Left = null;
				Ancestral = null;
			}
		}

		///<summary>
		/// Remove superflous node from the right
		///</summary>
		public void RemoveFromRight()
		{
			if (Left != null)
				return;
			
			CANode right = Right;
			CANode ancestral = Ancestral;
			if (right == null || ancestral == null)
				return;
			
			if (ancestral.Left == this)
			{
				ancestral.Left = right;
				right.Ancestral = ancestral;
				Right = null;
				Ancestral = null;
			}
			else
			{
				ancestral.Right = right;
				right.Ancestral = ancestral;
				Right = null;
				Ancestral = null;
			}
		}

		private static void PrintTreeToString(CANode node, System.Text.StringBuilder sb)
		{
			if (node != null)
				if (node.IsTip)
					sb.Append("seq" + (node.Index+1) + ":" + Functions.ToString(node.Ancestral.Time - node.Time));
				else
				{
					sb.Append("(");
					PrintTreeToString(node.Left, sb);
					sb.Append(",");
					PrintTreeToString(node.Right, sb);
					sb.Append(")");
					// The root gets no branch length, which matches Newick form.
					if (node.Ancestral != null)
						sb.Append(":" + Functions.ToString(node.Ancestral.Time - node.Time));
				}
		}

		///<summary>
		/// Getter of the rooted tree in newick format
		///</summary>
		public string TreeString
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				PrintTreeToString(this, sb);
				sb.Append(";");
				return sb.ToString();
			}
		}

		private static void GetBranchSum(CANode node, ref double sum)
		{
			if (node != null)
			{
				// When the walk reaches a parentless node, the running sum is reset. Called from a
				// root, this makes the sum start at 0.
				if (node.Ancestral == null)
					sum = 0;
				else
					sum += (node.Ancestral.Time - node.Time);
				GetBranchSum(node.Left, ref sum);
				GetBranchSum(node.Right, ref sum);
			}
		}
		
		///<summary>
		/// Getter of the tree length in the tree
		///</summary>
		public double BranchSum
		{
			get
			{
				double sum = 0;
				GetBranchSum(this, ref sum);
				return sum;
			}
		}

		private static void GetBranchSum(CANode node, double lowerBound, double upperBound, ref double sum)
		{
			if (node != null)
			{
				if (node.Ancestral == null)
					sum = 0;
				else if (node.OffspringNo >= lowerBound && node.OffspringNo <= upperBound)
					sum += (node.Ancestral.Time - node.Time);
				GetBranchSum(node.Left, lowerBound, upperBound, ref sum);
				GetBranchSum(node.Right, lowerBound, upperBound, ref sum);
			}
		}
		
		///<summary>
		/// get the sum of branch lengths for which the node with the number of offspring from lower bound and upper bound
		///</summary>
		///<param name="lowerBound">number of offspring bound</param>
		///<param name="upperBound">number of offspring bound</param>
		///<returns>sum of branches</returns>
		public double GetBranchSum(double lowerBound, double upperBound)
		{
			double sum = 0;
			GetBranchSum(this, lowerBound, upperBound, ref sum);
			return sum;
		}

		///<summary>
		/// Count offsprings of the node recursively
		///</summary>
		///<param name="node">node</param>
		public static void CountOffspring(CANode node)
		{
			if (node == null)
				return;
			CountOffspring(node.Left);
			CountOffspring(node.Right);
			node.OffspringNo = 0;
			if (node.Left != null)
				node.OffspringNo += node.Left.OffspringNo;
			if (node.Right != null)
				node.OffspringNo += node.Right.OffspringNo;
			// A tip counts itself as one offspring. Internal counts are the sum of the tips below
			// them.
			if (node.Left == null && node.Right == null)
				node.OffspringNo = 1;
		}

		///<summary>
		/// Relabel all nodes under a given node
		///</summary>
		///<param name="node">parent node</param>
		///<param name="currentLabel">current label value</param>
		public static void Relabel(CANode node, ref int currentLabel)
		{
			if (node != null)
			{
				// Labels are given in post-order, so every child is labelled before its parent.
				// The root therefore gets the largest label.
				Relabel(node.Left, ref currentLabel);
				Relabel(node.Right, ref currentLabel);
				if (node.IsTip)
					node.Label = node.Index;
				else
				{
					node.Label = currentLabel;
					currentLabel ++;
				}
			}
		}
	}
}
