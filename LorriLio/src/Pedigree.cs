/*
 * Holds one family's nodes, indexed by ID in a hashtable. The public constructor also links each
 * node to its father and mother and adds it to their children. IsOneGeneration and IsNuclear
 * classify the family from each node's MaximalLevel. GetTrio picks out a child whose two parents
 * are the other nodes of a three-node family. Split groups children with both parents by parent
 * pair and builds one unlinked sub-pedigree per pair, parents first. ToString prints a
 * tab-separated table and maps Type through the optional list set by SetTypeStringList.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	/// <summary>
	/// Pedigree (각각의 가계를 표현)
	/// </summary>
	public class Pedigree
	{
        protected string id;
		protected PedigreeNode[] nodes;
		/// <summary>
		/// Maps each node ID to its PedigreeNode; filled by the constructor and read only through
		/// the string indexer.
		/// </summary>
		protected Hashtable ht;
		/// <summary>
		/// Each node's Index, kept in the same order as nodes.
		/// </summary>
		protected int[] indices;
        /// <summary>
        /// Optional names for Type values; while null, ToString prints the numeric Type.
        /// </summary>
        protected string[] typeStringList = null;

        /// <summary>
        /// Parents are found by ID through the indexer, which gives null for IDs not in this
        /// family, so the node is only added as a child of parents that are present.
        /// </summary>
        private void SetRelation(PedigreeNode node)
        {
            node.SetFather(this[node.FatherID]);
            node.SetMother(this[node.MotherID]);

            if (node.Father != null)
                node.Father.AddChild(node);

            if (node.Mother != null)
                node.Mother.AddChild(node);
        }

        public string ID
        {
            get
            {
                return id;
            }
        }

		public Pedigree(PedigreeNode[] nodes) : this(nodes, true)
		{
		}

		/// <summary>
		/// Split passes link as false because its nodes are the same objects this pedigree has
		/// already linked.
		/// </summary>
		private Pedigree(PedigreeNode[] nodes, bool link)
		{
			this.nodes = nodes;

            // The first node's PedigreeID becomes the family ID; the other nodes are not checked
            // against it.
            if (nodes.Length > 0)
                id = nodes[0].PedigreeID;
            else
                id = "(Empty)";

			ht = new Hashtable();

			indices = new int[this.nodes.Length];

			int i, j;

			for (i = 0; i < nodes.Length; i++)
			{
				// A repeated ID aborts construction with a PGException naming the ID and the
				// family.
				if (ht.ContainsKey(nodes[i].ID) == true)
					throw new PGException("Pedigree", "(Constructor)", "id(" + nodes[i].ID + ") is not unique within family:" + id + "!");

				ht.Add(nodes[i].ID, nodes[i]);
				indices[i] = this.nodes[i].Index;
			}

			// Linking runs only after every node is in ht, so a parent listed after its child is
			// still found.
			if (link)
				for (j = 0; j < nodes.Length; j++)
					SetRelation(nodes[j]);
		}

        public void SetTypeStringList(string[] typeStringList)
        {
            this.typeStringList = typeStringList;
        }

        /// <summary>
        /// The first node with level 2 or more returns false. The result is true only if some node
        /// reaches level 1: levels {0,1,0} give true, {0,0} gives false, and an empty family gives
        /// false.
        /// </summary>
        public bool IsNuclear()
        {
            bool skip2 = false;

            for (int i = 0; i < nodes.Length; i++)
            {
                int max = nodes[i].MaximalLevel;

                if (max >= 2)
                    return false;
                else if (max == 1)
                    skip2 = true;
            }

            return skip2;
        }

        /// <summary>
        /// Any node with level 1 or more returns false, so an empty family counts as one
        /// generation.
        /// </summary>
        public bool IsOneGeneration()
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                int max = nodes[i].MaximalLevel;

                if (max >= 1)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Nodes missing either parent are skipped. Each map entry's Indices are used as positions
        /// in nodes for the children added under that father/mother pair. Both parents are looked
        /// up in this pedigree and placed in slots 0 and 1.
        /// </summary>
        public Pedigree[] Split()
        {
            Map sibMap = new Map(MapType.HashMap);

            string father, mother;
            for (int i = 0; i < nodes.Length; i++)
            {
                if (!nodes[i].HasBothParents)
                    continue;

                father = nodes[i].FatherID;
                mother = nodes[i].MotherID;

                sibMap.Add(new StringPair(father, mother), i);
            }

            Pedigree[] peds = new Pedigree[sibMap.Count];
            int pedCnt = 0;
            foreach (MapEntry mapEntry in sibMap)
            {
                int[] indices = (int[]) mapEntry.Indices;
                
                PedigreeNode[] sibs = new PedigreeNode[indices.Length + 2];
                StringPair sp = (StringPair)mapEntry.Key;
                sibs[0] = this[sp.First];
                sibs[1] = this[sp.Second];

                for (int i = 0; i < indices.Length; i++)
                    sibs[i + 2] = nodes[indices[i]];

                peds[pedCnt++] = new Pedigree(sibs, false);
            }

            return peds;
        }

		public PedigreeNode[] Nodes
		{
			get
			{
				return nodes;
			}
		}

        public int Count
        {
            get
            {
                return nodes.Length;
            }
        }

		public IEnumerator GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

        /// <summary>
        /// Each node is tried as the child, with the other two as father and mother in either
        /// order; a match comes back as {father, mother, child}. For example, with {child, mom,
        /// dad} and i=0, next is mom and next_next is dad, so the second branch returns {dad, mom,
        /// child}. The result is empty unless there are exactly three nodes and a match is found.
        /// </summary>
        public PedigreeNode[] GetTrio()
        {
            if (nodes.Length != 3)
                return new PedigreeNode[0];

            for (int i = 0; i < 3; i++)
            {
                string fatherId = nodes[i].FatherID;
                string motherId = nodes[i].MotherID;

                int next = (i + 1) % 3;
                int next_next = (i + 2) % 3;

                if (fatherId == nodes[next].ID && motherId == nodes[next_next].ID)
                {
                    PedigreeNode[] tmpPeds2 = {nodes[next], nodes[next_next], nodes[i]};
                    return tmpPeds2;
                }
                else if (fatherId == nodes[next_next].ID && motherId == nodes[next].ID)
                {
                    PedigreeNode[] tmpPeds2 = {nodes[next_next], nodes[next], nodes[i]};
                    return tmpPeds2;
                }
            }

            return new PedigreeNode[0];
        }

		public int[] Indices
		{
			get
			{
				return indices;
			}
		}

		/// <summary>
		/// Unknown IDs give null rather than an exception.
		/// </summary>
		public PedigreeNode this[string id]
		{
			get
			{
				object obj = ht[id];
				
				if (obj == null)
					return null;
				else
					return (PedigreeNode) obj;
			}
		}

		public override string ToString()
		{
            StringBuilder sb = new StringBuilder();
            sb.Append("PID\tID\tFID\tMID\tSEX\tSPOUSE\tOFFSPRING_NO\tTYPE\n");

            for (int i = 0; i < nodes.Length; i++)
            {
                sb.Append(nodes[i].PedigreeID);
                sb.Append("\t");
                sb.Append(nodes[i].ID);
                sb.Append("\t");
                sb.Append(nodes[i].FatherID);
                sb.Append("\t");
                sb.Append(nodes[i].MotherID);
                sb.Append("\t");
                sb.Append(nodes[i].Sex);
                sb.Append("\t");
                sb.Append(nodes[i].SpouseID);
                sb.Append("\t");
                sb.Append(nodes[i].ChildrenNo);
                sb.Append("\t");
                if (typeStringList != null)
                {
                    // Type is used as an index into the list, so a Type at or past the list's
                    // length prints a placeholder instead of failing.
                    if (typeStringList.Length > nodes[i].Type)
                        sb.Append(typeStringList[nodes[i].Type]);
                    else
                        sb.Append("(Unknown");
                }
                else
                    sb.Append(nodes[i].Type);
                sb.Append("\n");
            }

            return sb.ToString();
		}
	}
}
