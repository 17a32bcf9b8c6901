/*
 * Stores pedigree records as a table keyed by assay, with columns for the pedigree, individual,
 * father, mother and sex identifiers, and exposes them both as individual nodes and as families.
 * Cache builds nodes and families lazily on first access, and Assign discards them, so they are
 * rebuilt from the current table. Cache groups rows by pedigree identifier to form each Pedigree.
 * Only the table is serialized and cloned; the cached arrays are rebuilt on demand.
 */
using System;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio
{
	[Serializable]
	public class Pedigrees : ICloneable {
		[NonSerialized]
			private PedigreeNode[] nodes;
		[NonSerialized]
			private Pedigree[] pedigrees;
		private TableData			infos;

		#region Constructors & Prototypes
		/// <summary>
		/// Builds an empty table with the four identifier columns, then adds sex, affected and
		/// liability in that order as columnNo exceeds 4, 5 and 6; the parameterless overload gives
		/// five columns.
		/// </summary>
		public static TableData GetPedigreeTablePrototype (int columnNo)
		{
			TableData	td = new TableData();
			td.AddColumn (new TDStringColumn ("pid"));	// pedigree identifier
			td.AddColumn (new TDStringColumn ("id"));	// individual identifier
			td.AddColumn (new TDStringColumn ("fid"));	// father's identifier
			td.AddColumn (new TDStringColumn ("mid"));	// mother's identifier
			if (columnNo>4)
				td.AddColumn (new TDStringColumn ("sex"));
			if (columnNo>5)
				td.AddColumn (new TDStringColumn ("affected"));
			if (columnNo>6)
				td.AddColumn (new TDStringColumn ("liability"));
			td.Name = "Pedigree";
			return td;
		}

		public static TableData GetPedigreeTablePrototype ()
			{ return GetPedigreeTablePrototype (5); }

		private void Cache ()
		{
			// Create list of individuals
			nodes = new PedigreeNode[infos.Rows];
			for (int i=0; i<nodes.Length; i++)
				nodes[i] = new PedigreeNode (infos, i);
			// Create list of families and nodes
			IMap	map = new Map (infos[0], MapType.HashMap);
			pedigrees = new Pedigree[map.Count];
			int		j = 0;
			foreach (MapEntry entry in map) {
				int[]	index = (int[])entry.Indices;
				PedigreeNode[]	family = new PedigreeNode[index.Length];
				for (int i=0; i<family.Length; i++)
					family[i] = nodes[ index[i] ];
				pedigrees[j++] = new Pedigree (family);
			}
		}

		public PedigreeNode[] Nodes {
			get {
				// Cache fills both arrays together, so either null check rebuilds both.
				if (nodes==null)	Cache();
				return nodes;
			}
		}

		public Pedigree[] Families {
			get {
				if (pedigrees==null)	Cache();
				return pedigrees;
			}
		}

		/// <summary>
		/// Leaves infos null; only Clone uses this constructor, and it assigns a table right after.
		/// </summary>
		private Pedigrees ()
			{ }

		private void CheckSize (String[] s1)
		{
			if (s1.Length!=infos.Rows)
				throw new PGException ("Pedigrees", "CheckSize",
					"Invalid arguments: size does not match.");
		}

		private Pedigrees (String[] assays)
		{
			infos = new TableData();
			infos.RowHeader = "Assay";
			infos.SetRowKeys (assays);
		}

		public void Assign (String[] pids, String[] ids, String[] fids, String[] mids, String[] sex)
		{
			// Every column must have one value per assay row; otherwise a PGException is thrown
			// before the table is changed.
			CheckSize (pids);
			CheckSize (ids);
			CheckSize (fids);
			CheckSize (mids);
			CheckSize (sex);
			// clean old info
				infos.RemoveAllColumns();
			// re-assign
				infos.AddColumn (new TDStringColumn("pid", pids));
				infos.AddColumn (new TDStringColumn("id", ids));
				infos.AddColumn (new TDStringColumn("fid", fids));
				infos.AddColumn (new TDStringColumn("mid", mids));
				infos.AddColumn (new TDStringColumn("sex", sex));
			// reset cache
				nodes=null;
				pedigrees=null;
		}

		public Pedigrees (String[] assays, String[] pids, String[] ids, String[] fids, String[] mids) : this (assays)
		{
			// Without sex values, every row gets PedigreeNode.MissingValue.
			Assign (pids, ids, fids, mids, Functions.New(assays.Length, PedigreeNode.MissingValue));
		}

		public Pedigrees (String[] assays, String[] pids, String[] ids, String[] fids, String[] mids, String[] sex) : this (assays)
		{
			Assign (pids, ids, fids, mids, sex);
		}
		#endregion

		public int[] GetTrioIndices ()
		{
			// Three slots per family, holding the trio's three node indices in the order GetTrio
			// returns them.
			int[]	indices = new int[Families.Length*3];
			int		i = 0;
			foreach (Pedigree ped in Families) {
				PedigreeNode[]	trio = ped.GetTrio();
				// If any family lacks a trio, the whole result is an empty array rather than a
				// partial list.
				if (trio.Length==0)	return new int[0];
				indices[3*i  ] = trio[0].Index;
				indices[3*i+1] = trio[1].Index;
				indices[3*i+2] = trio[2].Index;
				i++;
			}
			return indices;
		}

		public String this[int index] { get { return infos.GetRowName(index); } }

		/// <summary>
		/// Returns the internal table itself, so changes made through it bypass Assign and do not
		/// reset the cached nodes.
		/// </summary>
		public static implicit operator TableData (Pedigrees pedigrees)
		{
			return pedigrees.infos;
		}

		public override String ToString ()
		{
			return infos.ToString();
		}

		#region ICloneable Members

		/// <summary>
		/// Copies only the table; the clone's nodes and families start null and are rebuilt by
		/// Cache on first access.
		/// </summary>
		public Object Clone()
		{
			Pedigrees	p = new Pedigrees();
			p.infos = infos.Clone() as TableData;
			return p;
		}

		#endregion
	}
}
