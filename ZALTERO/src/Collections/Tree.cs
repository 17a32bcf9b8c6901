/*
 * Two tree types are defined here. Tree is a node with a name, branch length, parent link, child
 * list and property table; it is built from and written back to parenthesized text such as
 * "(A:1,B:2);", and Parse recurses through Partition to build children and set their parent links.
 * KeyTree is a trie: each key in a sequence picks or creates one child level, and the node reached
 * holds the value. Both types offer recursive tip collection and handler-based traversal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Globalization;

namespace ZALTERO.Collections {
	[Serializable]
	public class Tree {
		/// <summary>
		/// Splits at commas outside any parentheses and trims each piece, e.g. "A,(B,C),D" gives
		/// commas at 1 and 7 (the one at 4 is nested) and so "A", "(B,C)", "D"; with no top-level
		/// comma the whole trimmed string is the single item.
		/// </summary>
		public static string[] Partition(string str) {
			StringList list = new StringList();
			IntList positions = new IntList();
			int numLeft = 0;
			for (int ind = 0; ind < str.Length; ind++) {
				if (str[ind] == '(')
					numLeft++;
				else if (str[ind] == ')')
					numLeft--;
				else if (str[ind] == ',' && numLeft == 0)
					positions.Add(ind);
			}
			if (positions.Count == 0)
				list.Add(str.Trim());
			else {
				int startPos = 0;
				for (int ind = 0; ind < positions.Count; ind++) {
					list.Add(str.Substring(startPos, positions[ind] - startPos).Trim());
					startPos = positions[ind] + 1;
				}
				list.Add(str.Substring(positions[positions.Count - 1] + 1).Trim());
			}
			return list.ToArray();
		}
		protected double branchLength;
		public double BranchLength {
			get { return branchLength; }
			set { branchLength = value; }
		}
		protected Tree parent;
		public Tree Parent {
			get { return parent; }
			set { parent = value; }
		}
		/// <summary>
		/// Follows only the first child at each level, summing branch lengths along that leftmost
		/// path; this node's own length is not included.
		/// </summary>
		public double GetTotalLength() {
			if (nodes.IsEmpty)
				return 0;
			else
				return nodes[0].BranchLength + nodes[0].GetTotalLength();
		}
		protected string name = "unknown";
		public string Name {
			get { return name; }
			set { name = value; }
		}
		protected object tag;
		public object Tag {
			get { return tag; }
			set { tag = value; }
		}
		protected Dictionary properties = new Dictionary();
		public object this[object property] {
			get { return properties[property]; }
			set { properties[property] = value; }
		}
		public void AddProperties(TableData td) {
			int found;
			// Covers this node and every descendant, matching each by name against a row of the
			// table and adding one property per column, keyed by column name.
			foreach (Tree tree in GetAllTrees()) {
				found = td.IndexOfRow(tree.name);
				if (found >= 0)
					for (int ind = 0; ind < td.Cols; ind++)
						tree.properties.Add(td[ind].Name, td[found, ind]);
			}
		}
		public void AddProperty(object key, object value) {
			properties.Add(key, value);
		}
		public void RemoveProperty(object key) {
			properties.Remove(key);
		}
		public IEnumerator GetPropertyEnumerator() {
			return properties.GetEnumerator();
		}
		protected TreeList nodes = new TreeList();
		public TreeList Nodes {
			get { return nodes; }
		}
		/// <summary>
		/// A root is never terminal, even with no children, so Type reports Root before testing
		/// Terminal.
		/// </summary>
		public bool IsTerminal {
			get { return nodes.Count == 0 && parent != null; }
		}
		public bool IsRoot{
			get { return parent == null;}
		}
		public bool IsInternal {
			get { return parent != null && nodes.Count != 0; }
		}
		public TreeNodeType Type {
			get {
				if (IsRoot)
					return TreeNodeType.Root;
				else if (IsTerminal)
					return TreeNodeType.Terminal;
				else
					return TreeNodeType.Internal;
			}
		}
		public string GetDetail() {
			return "Node=" + name + "," + properties;
		}
		/// <summary>
		/// The list is stored as given, and the children's parent fields are not set here; Parse
		/// assigns them after construction.
		/// </summary>
		public Tree(string name, double branchLength, TreeList nodes, Tree parent) {
			this.name = name;
			this.branchLength = branchLength;
			this.nodes = nodes;
			this.parent = parent;
		}
		public Tree(string name, double branchLength, TreeList nodes) {
			this.name = name;
			this.branchLength = branchLength;
			this.nodes = nodes;
		}
		public Tree(TreeList nodes) {
			this.nodes = nodes;
		}
		/// <summary>
		/// Only fills the child list; parent links of the given trees are left as they are.
		/// </summary>
		public Tree(params Tree[] trees) {
			for (int ind = 0; ind < trees.Length; ind++)
				nodes.Add(trees[ind]);
		}
		public Tree(string name, double branchLength) {
			this.name = name;
			this.branchLength = branchLength;
		}
		public Tree(string name) {
			this.name = name;
		}
		public Tree() {
		}
		public string TreeString() {
			return GetTreeString(true, false); 
		}
		/// <summary>
		/// Leaves write their name and other nodes write "(child,child)". With hasInternal every
		/// non-terminal node, root included, adds ":name", e.g. root R over A and B gives
		/// "(A,B):R"; otherwise hasLength adds ":length" to every node.
		/// </summary>
		public string GetTreeString(bool hasInternal, bool hasLength) {
			StringBuilder sb = new StringBuilder();
			if (nodes.Count == 0)
				sb.Append(name);
			else {
				sb.Append("(");
				for (int ind = 0; ind < nodes.Count; ind++) {
					sb.Append(nodes[ind].GetTreeString(hasInternal, hasLength));
					if (ind != nodes.Count - 1)
						sb.Append(",");
				}
				sb.Append(")");
			}
			if (hasInternal && !IsTerminal)
				sb.Append(":" + name);
			else if (!hasInternal) {
				if (hasLength)
					sb.Append(":" + Functions.FixPrecision(branchLength));
			}
			return sb.ToString();
		}
		/// <summary>
		/// Example "(A:1,B:2):0.5;": the ';' is dropped, the last ':' comes after the last ')' so
		/// 0.5 becomes the root's length, and "A:1,B:2" is partitioned and parsed into two
		/// children.
		/// </summary>
		public static Tree Parse(string str, bool isBranchLength) {
			string str2 = str.Trim();
			if (str2[str2.Length - 1] == ';')
				str2 = str2.Substring(0, str2.Length - 1);
			int posBranch = str2.LastIndexOf(":");
			int posPar = str2.LastIndexOf(")");
			double branch = 0;
			string internalNodeName = "unknown";
			// The position test keeps a colon inside the children from being read as this node's
			// suffix. When isBranchLength is false the suffix is read as a name, which only
			// internal nodes use; a leaf keeps the text before the colon and length 0.
			if (posBranch >= 0 && posPar < posBranch) {
				if (isBranchLength)
					branch = double.Parse(str2.Substring(posBranch + 1), CultureInfo.InvariantCulture);
				else
					internalNodeName = str2.Substring(posBranch + 1);
				str2 = str2.Substring(0, posBranch);
			}
			if (str2[0] != '(') {
				Tree tree = new Tree(str2, branch);
				return tree;
			}
			else {
				// Drops the outer parentheses, assuming the text ends in ')' once the suffix is
				// removed.
				str2 = str2.Substring(1, str2.Length - 2);
				string[] items = Partition(str2);
				TreeList nodes = new TreeList();
				Tree ctree;
				if (isBranchLength)
					ctree = new Tree("unknown", branch, nodes);
				else
					ctree = new Tree(internalNodeName, 0, nodes);
				foreach (string str1 in items) {
					Tree t = Parse(str1, isBranchLength);
					t.parent = ctree;
					nodes.Add(t);
				}
				return ctree;
			}
		}
		/// <summary>
		/// Joins names from the root down to this node, separated by Constants.BackSlash.
		/// </summary>
		public string GetPath() {
			string str = name;
			Tree node = this;
			while (node.parent != null) {
				node = node.parent;
				str = node.name + Constants.BackSlash + str;
			}
			return str;
		}
		/// <summary>
		/// Post-order: children are listed before the node itself.
		/// </summary>
		private void AddOffspringToList(TreeList list) {
			foreach (Tree tree in nodes)
				tree.AddOffspringToList(list);
			list.Add(this);
		}
		private void AddTipsToList(TreeList list) {
			if (IsTerminal)
				list.Add(this);
			else
				foreach (Tree tree in nodes)
					tree.AddTipsToList(list);
		}
		/// <summary>
		/// Excludes this node; GetAllTrees appends it last.
		/// </summary>
		public TreeList GetOffsprings() {
			TreeList list = new TreeList();
			foreach (Tree tr in nodes)
				tr.AddOffspringToList(list);
			return list;
		}
		public TreeList GetAllTrees() {
			TreeList list = GetOffsprings();
			list.Add(this);
			return list;
		}
		/// <summary>
		/// A childless root gives an empty list, since it is not terminal.
		/// </summary>
		public TreeList GetTips() {
			TreeList list = new TreeList();
			AddTipsToList(list);
			return list;
		}
		
		public delegate void Handler(Tree tree, params object[] sources);
		/// <summary>
		/// Pre-order visit; the same sources array is passed to every call.
		/// </summary>
		public void TraverseAll(Handler handler, params object[] sources) {
			handler(this, sources);
			foreach (Tree tree in nodes)
				tree.TraverseAll(handler, sources);			
		}
		public void TraverseTips(Handler handler, params object[] sources) {
			if (IsTerminal)
				handler(this, sources);
			else
				foreach (Tree tree in nodes)
					tree.TraverseTips(handler, sources);
		}
		public override string ToString() {
			return GetPhylipString(true);
		}
		/// <summary>
		/// The last ':' in the text is the root's own suffix, so cutting there leaves only the
		/// children's lengths, e.g. "(A:1,B:2):0" becomes "(A:1,B:2);".
		/// </summary>
		public string GetPhylipString(bool hasLength) {
			string str = GetTreeString(false, hasLength);
			int pos = str.LastIndexOf(":");
			if (pos >= 0)
				str = str.Substring(0, pos);
			return str+";";
		}
	}
	[Serializable]
	public class KeyTree {
		/// <summary>
		/// The root has level -1, so its children are level 0.
		/// </summary>
		protected int level;
		protected object key, val;
		public object Key { get { return key; } }
		public object Value { 
			get { return val; }
			set { val = value; }
		}
		protected object tag = null;
		public object Tag {
			get { return tag; }
			set { tag = value; }
		}
		protected KeyTree parent = null;
		public KeyTree Parent {
			get { return parent; }
		}
		protected KeyTreeList nodes = new KeyTreeList();
		public KeyTreeList Nodes {
			get { return nodes; }
		}
		public bool IsRoot {
			get { return parent == null; }
		}
		public bool IsTerminal {
			get { return nodes.IsEmpty && !IsRoot; }
		}
		public bool HasChildren {
			get { return !nodes.IsEmpty; }
		}
		public int Level {
			get { return level; }
		}
		public KeyTree() {
			level = -1;
		}
		protected KeyTree(KeyTree parent, object key) {
			this.parent = parent;
			this.key = key;
			level = parent.level + 1;
		}
		/// <summary>
		/// Walks one child per key and returns null as soon as a key is not found; an empty key
		/// collection also returns null, not this node, so Contains is false for it.
		/// </summary>
		public KeyTree this[ICollection keys] {
			get {
				IEnumerator e = keys.GetEnumerator();
				KeyTree cur = this, next = null;
				while (e.MoveNext()) {
					int found = cur.nodes.IndexOfRow(e.Current);
					if (found < 0)
						return null;
					next = cur.nodes[found];
					cur = next;
				}
				return next;
			}
		}
		public bool Contains(ICollection keys) {
			return this[keys] != null;
		}
		/// <summary>
		/// Creates any missing node along the path and stores the value on the last one; with no
		/// keys nothing is stored.
		/// </summary>
		public void Add(ICollection keys, object val) {
			IEnumerator e = keys.GetEnumerator();
			KeyTree cur = this, next = null;
			while (e.MoveNext()) {
				int found = cur.nodes.IndexOfRow(e.Current);
				if (found < 0) {
					next = new KeyTree(cur, e.Current);
					cur.nodes.Add(next);
					found = cur.nodes.Count;
				}
				else
					next = cur.nodes[found];
				cur = next;
			}
			if (next != null)
				next.val = val;
		}
		/// <summary>
		/// Detaches this node and then each ancestor left without children, stopping at the first
		/// ancestor that still has other children; the root itself is never removed.
		/// </summary>
		public void Remove() {
			KeyTree tree = this, par = parent;
			while (par != null) {
				par.nodes.RemoveByKey(tree.key);
				tree.parent = null;
				if (par.nodes.Count > 0)
					break;
				tree = par;
				par = tree.parent;
			}
		}
		public void Clear() {
			nodes = new KeyTreeList();
		}
		/// <summary>
		/// Walks from the given node up through its parents, yielding the key, value or tag chosen
		/// by type.
		/// </summary>
		private class PathEnumerator:IEnumerator {
			KeyTree tip, current;
			KeyTreeInfoType type;
			public PathEnumerator(KeyTree tree, KeyTreeInfoType type) {
				tip = tree;
				this.type = type;
				current = null;
			}
			#region IEnumerator Members
			public void Reset() {
				current = null;
			}
			/// <summary>
			/// Returns false once the current node is the root, so the root is never yielded;
			/// enumerating from the root itself yields nothing.
			/// </summary>
			public bool MoveNext() {
				if (current == null)
					current = tip;
				else
					current = current.parent;
				if (current.parent == null)
					return false;
				else
					return true;
			}
			public object Current {
				get {
					switch (type) {
						case KeyTreeInfoType.Key:
							return current.key;
						case KeyTreeInfoType.Value:
							return current.val;
						case KeyTreeInfoType.Tag:
							return current.tag;
						default:
							return null;
					}
				}
			}
			#endregion
		}
		private void AddTipsToList(KeyTreeList list) {
			if (IsTerminal)
				list.Add(this);
			else
				foreach (KeyTree tree in nodes)
					tree.AddTipsToList(list);
		}
		/// <summary>
		/// Starts from the children, so calling this on a terminal node returns an empty list.
		/// </summary>
		public KeyTreeList GetTips() {
			KeyTreeList list = new KeyTreeList();
			foreach (KeyTree tree in nodes)
				tree.AddTipsToList(list);
			return list;
		}
		/// <summary>
		/// A masked internal node hides its whole subtree, since recursion skips it before reaching
		/// its tips.
		/// </summary>
		private void AddTipsToList(IKeyTreeMask mask, KeyTreeList list) {
			if (IsTerminal) {
				if (!mask.IsMasked(this))
					list.Add(this);
			}
			else
				foreach (KeyTree tree in nodes) {
					if (mask.IsMasked(tree))
						continue;
					tree.AddTipsToList(mask, list);
				}
		}
		public KeyTreeList GetTips(IKeyTreeMask mask) {
			KeyTreeList list = new KeyTreeList();
			foreach (KeyTree tree in nodes) {
				if (mask.IsMasked(tree))
					continue;
				tree.AddTipsToList(mask, list);
			}
			return list;
		}
		public delegate void Handler(KeyTree tree, params object[] sources);
		public void TraverseTips(KeyTree.Handler handler, params object[] sources) {
			if (IsTerminal)
				handler(this, sources);
			else
				foreach (KeyTree tree in nodes)
					tree.TraverseTips(handler, sources);
		}
		/// <summary>
		/// Same filtering as the masked GetTips: masked subtrees are skipped and masked tips are
		/// not handed to the handler.
		/// </summary>
		public void TraverseTips(IKeyTreeMask mask, KeyTree.Handler handler, params object[] sources) {
			if (IsTerminal) {
				if (mask.IsMasked(this))
					return;
				handler(this, sources);
			}
			else
				foreach (KeyTree tree in nodes) {
					if (mask.IsMasked(tree))
						continue;
					tree.TraverseTips(mask, handler, sources);
				}
		}
		/// <summary>
		/// Tips are joined with commas inside braces by Functions.ToString.
		/// </summary>
		public string GetTipsString() {
			return "{" + Functions.ToString(GetTips(), ",") + "}";
		}
	}
}
