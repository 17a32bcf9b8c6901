/*
 * Holds per-assay labels and side tables for a set of assays. Grouping keeps three parallel label
 * arrays, one entry per assay, for levels 3, 2 and 1, plus an implied level 4 named "Total" that
 * spans every assay. It builds hash maps from each label to the indices of the assays carrying it,
 * and answers counts, names and index lists per level from those maps. Assign must run before any
 * query, and it checks that each level-2 label sits under one level-3 label and that level-1
 * labels are unique. Mapping and Traits wrap a TableData whose rows are markers or assays and
 * whose columns are added from Dictionary lookups. PedigreeNode reads one row of a pedigree table
 * by fixed column positions and links parents and children into a graph.
 */
#region Using directives

using System;
using System.Text;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

#endregion


namespace LorriLio
{
	/// <summary>
	/// Grouping. 
	/// </summary>
	[Serializable()]
	public class Grouping : ICloneable, ISerializable
	{
		#region define

		/// <summary>
		/// The three arrays are parallel, with index i describing assay i. Each level map is keyed
		/// by label, and its value is the int[] of assay indices carrying that label; the lookups
		/// below cast it that way.
		/// </summary>
		private string[] level3;
		private string[] level2;
		private string[] level1;
		private Map level3Map;
		private Map level2Map;
		private Map level1Map;
		/// <summary>
		/// Has the one key "Total" holding every assay, so level 4 always has exactly one group.
		/// </summary>
		private Map level4Map;

		#endregion


		#region IsHierarchical

		/// <summary>
		/// Groups assays by level-2 label and collects the distinct level-3 labels of each group;
		/// more than one means a level-2 group is split. Example: level2 {a,a,b} with level3
		/// {x,y,x} gives group a the set {x,y} and returns false. With level3 {x,x,x} it returns
		/// true, because one level-3 label may span several level-2 groups. Empty arrays return
		/// true.
		/// </summary>
		public static bool IsHierarchical(string[] level3, string[] level2)
		{
			if(level3.Length != level2.Length) return false;

			Map map = new Map(level2, MapType.HashMap); int[] i;

			Set set; int j;
			foreach(MapEntry entry in map)
			{
				i = (int[])entry.Indices;
				set = new Set(SetType.SortedSet);
				for(j=0; j<i.Length; j++)
				{
					set.Add(level3[i[j]]);
					// Stops at the first split group instead of finishing the scan.
					if(set.Count > 1) return false;
				}
			}

			return true;
		}

		#endregion


		#region Assay function
		
		/// <summary>
		/// The length check runs before IsHierarchical, which would index level3 by level-2
		/// positions. The arrays are stored as references, so SetGrouping and Clear later write
		/// into whatever array the caller passed.
		/// </summary>
		private void Assign(string[] level3, string[] level2, string[] level1)
		{
			if(level3.Length != level2.Length ||
				level3.Length != level1.Length)
				throw new PGException("Grouping","Assign","Size does not match for constructing Grouping.");

			if(!IsHierarchical(level3, level2))
				throw new PGException("Grouping","Assign","Not a valid hierarchical grouping.");

			this.level2 = level2;
			this.level1 = level1;
			this.level3 = level3;
			level2Map = new Map(level2, MapType.HashMap);
			level3Map = new Map(level3, MapType.HashMap);
			level1Map = new Map(level1, MapType.HashMap);
			level4Map = new Map(MapType.HashMap);
			// Fills the "Total" key with the index list from Functions.Index for every assay.
			level4Map.AddRange("Total",Functions.Index(level1.Length));

			// Duplicate level-1 labels collapse into one map key, so the count falls short.
			// Example: {"s1","s1","s2"} gives 2 keys for 3 assays and throws.
			if(level1Map.Count != level1.Length)
				throw new PGException("Grouping","Assign","Level-1 labels are not unique.");
		}

		/// <summary>
		/// Used by the subset indexer and Clone, which then call Assign themselves.
		/// </summary>
		private Grouping() {}

		public Grouping(string[] level3, string[] level2, string[] level1)
		{
			Assign(level3, level2, level1);
		}

		/// <summary>
		/// Every level-2 group goes under the single level-3 label "default", so the hierarchy
		/// check always passes.
		/// </summary>
		public Grouping(string[] level2, string[] level1)
		{
			Assign(Functions.New(level2.Length,"default"), level2, level1);
		}

		#endregion


		#region de/serialize

		/// <summary>
		/// Reads the three label lists written by GetObjectData and runs Assign again, so the maps
		/// are rebuilt and the checks applied on load.
		/// </summary>
		protected Grouping(SerializationInfo info, StreamingContext context)
		{
			Rope l3 = (Rope)info.GetValue("Level-3",typeof(Rope));
			Rope l2 = (Rope)info.GetValue("Level-2",typeof(Rope));
			Rope l1 = (Rope)info.GetValue("Level-1",typeof(Rope));
			Assign(l3.ToStringArray(), l2.ToStringArray(), l1.ToStringArray());
		}

		/// <summary>
		/// Only the label arrays are written; the maps are derived again when the object is read
		/// back.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Level-3", new Rope(level3));
			info.AddValue("Level-2", new Rope(level2));
			info.AddValue("Level-1", new Rope(level1));
		}

		#endregion


		#region ch function

		/// <summary>
		/// Calls Add once per assay, so a level-2 label shared by several assays is added more than
		/// once. The value is the level-3 label of the first assay with that level-2 label.
		/// </summary>
		public Dictionary GetGrouping()
		{
			Dictionary dic = new Dictionary();
			for(int i=0; i<level2.Length; i++)
				dic.Add(level2[i], GetLevel3Name(level2[i]));
			return dic;
		}

		/// <summary>
		/// Each assay's level-3 label comes from its level-2 label, with "default" when the
		/// dictionary lacks it. Because level 3 becomes a function of level 2, the hierarchy holds
		/// without calling IsHierarchical. level3Map must be rebuilt here because it was built from
		/// the old labels.
		/// </summary>
		public void SetGrouping(Dictionary dic)
		{
			for(int i=0; i<level3.Length; i++)
				level3[i] = dic.GetStringValue(level2[i], "default");
			level3Map = new Map(level3, MapType.HashMap);
		}

		/// <summary>
		/// This puts every assay in the one level-2 group "default" under level-3 "default", as a
		/// dataset loaded without a level-2 column has it.
		/// </summary>
		public Grouping(string[] level1) : this(Functions.New(level1.Length,"default"), level1) {}

		/// <summary>
		/// Returns to a single level-3 group "default" while keeping levels 2 and 1 unchanged.
		/// </summary>
		public void Clear()
		{
			for(int i=0; i<level3.Length; i++)
				level3[i] = "default";
			level3Map = new Map(level3, MapType.HashMap);
		}

		public String this[int assayIndex] { get { return level1[assayIndex]; } }

		/// <summary>
		/// Level 4 is fixed at 1 group. The other levels count distinct labels.
		/// </summary>
		public int GetOtuNo(OtuLevelType otuLevel)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4: return 1;
				case OtuLevelType.Level3: return this.Level3No;
				case OtuLevelType.Level2: return this.Level2No;
				case OtuLevelType.Level1: return this.Level1No;
				default: throw new PGException("Grouping","GetOtuNo","Unsupported levels:"+otuLevel);
			}
		}

		/// <summary>
		/// Level1No and AssayNo agree because Assign rejects duplicate level-1 labels.
		/// </summary>
		public int Level1No { get { return level1.Length; } }
		public int AssayNo { get { return level1.Length; } }
		/// <summary>
		/// Counts distinct keys, not assays. Example: level2 {a,a,b} gives 2.
		/// </summary>
		public int Level2No { get { return level2Map.Count; } }
		public int Level3No { get { return level3Map.Count; } }

		public String GetOtuNameForAssay(OtuLevelType otuLevel, int assayIndex)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4: return "Total";
				case OtuLevelType.Level3: return level3[assayIndex];
				case OtuLevelType.Level2: return level2[assayIndex];
				case OtuLevelType.Level1: return level1[assayIndex];
				default: throw new PGException("Grouping","GetOtuNameForAssay","Unsupported levels:"+otuLevel);
			}
		}

		/// <summary>
		/// otuIndex is a position among the map's keys for levels 2 and 3, but a position in the
		/// level1 array for level 1.
		/// </summary>
		public string GetOtuName(OtuLevelType otuLevel, int otuIndex)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4: return "Total";
				case OtuLevelType.Level3: return GetLevel3Name(otuIndex);
				case OtuLevelType.Level2: return GetLevel2Name(otuIndex);
				case OtuLevelType.Level1: return level1[otuIndex];
				default: throw new PGException("Grouping","GetOtuName","Unsupported levels:"+otuLevel);
			}
		}

		/// <summary>
		/// The index is a key position within the map, not an assay index.
		/// </summary>
		public String GetLevel3Name(int level3Index) { return (string)level3Map.GetKey(level3Index); }
		public String GetLevel2Name(int level2Index) { return (string)level2Map.GetKey(level2Index); }
		public String GetLevel1Name(int level1Index) { return level1[level1Index]; }
		/// <summary>
		/// Linear scan that returns the level-3 label of the first assay in the level-2 group, or
		/// null when no assay has that label. The hierarchy rule makes every match give the same
		/// answer.
		/// </summary>
		public String GetLevel3Name(string level2Name)
		{
			for(int i=0; i<this.AssayNo; i++)
				if(level2[i] == level2Name) return level3[i];
			return null;
		}


		public string[] GetOtuList(OtuLevelType otuLevel)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4: return new string[] {"Total"};
				case OtuLevelType.Level3: return this.GetLevel3List();
				case OtuLevelType.Level2: return this.GetLevel2List();
				case OtuLevelType.Level1: return this.GetLevel1List();
				default: throw new PGException("Grouping","GetOtuList","Unsupported levels:"+otuLevel);
			}
		}
		public string[] GetLevel3List()	{ return Functions.ToStringArray(level3Map.Keys); }
		public string[] GetLevel2List()	{ return Functions.ToStringArray(level2Map.Keys); }
		public string[] GetLevel1List()	{ return Functions.Copy(level1); }
		public string[] GetAssayList()	{ return Functions.Copy(level1); }
	
		/// <summary>
		/// Collects the assays of the level-3 group and gathers their level-2 labels in a sorted
		/// set, so the result is distinct and ordered.
		/// </summary>
		public string[] GetLevel2List(string level3Name)
		{
			Set s = new Set(SetType.SortedSet);
			int[] indices = this.GetIndices(OtuLevelType.Level3, level3Name);
			for(int i=0; i<indices.Length; i++)
				s.Add(this.GetOtuNameForAssay(OtuLevelType.Level2, indices[i]));
			return Functions.ToStringArray(s.Keys);
		}

		/// <summary>
		/// Level 4 ignores otuIndex and reads position 0, the single "Total" entry.
		/// </summary>
		public int[] GetIndices(OtuLevelType otuLevel, int otuIndex)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4: return (int[])level4Map.GetByIndex(0);
				case OtuLevelType.Level3: return (int[])level3Map.GetByIndex(otuIndex);
				case OtuLevelType.Level2: return (int[])level2Map.GetByIndex(otuIndex);
				case OtuLevelType.Level1: return (int[])level1Map.GetByIndex(otuIndex);
				default: throw new PGException("Grouping","GetIndices","Unsupported levels:"+otuLevel);
			}
		}

		/// <summary>
		/// The assay indices of two OTUs of one level together, in ascending order.
		/// </summary>
		public int[] GetIndices(OtuLevelType otuLevel, int otuIndex1, int otuIndex2)
		{
			// The two groups' assay lists are joined and then sorted. Passing the same index twice
			// repeats its assays.
			int[] indices = GetIndices(otuLevel, new int[] {otuIndex1, otuIndex2});
			Array.Sort(indices);
			return indices;
		}

		/// <summary>
		/// otuName must be a map key. For level 4 the argument is not used.
		/// </summary>
		public int[] GetIndices(OtuLevelType oType, string otuName)
		{
			switch(oType)
			{
				// The key here is "Total", as Assign stores it. The string
				// overloads elsewhere in the class use "Total".
				case OtuLevelType.Level4: return level4Map["Total"];
				case OtuLevelType.Level3: return level3Map[otuName];
				case OtuLevelType.Level2: return level2Map[otuName];
				case OtuLevelType.Level1: return level1Map[otuName];
				default: throw new PGException("Grouping","GetIndices","Unsupported levels:"+oType);
			}
		}

		/// <summary>
		/// Concatenates in the order of otuNames without removing repeats.
		/// </summary>
		public int[] GetIndices(OtuLevelType oType, string[] otuNames)
		{
			IntList list = new IntList();
			foreach(string otu in otuNames) list.AddRange(GetIndices(oType, otu));
			return list.ToArray();
		}

		public int[] GetIndices(OtuLevelType oType, int[] otuIndices)
		{
			IntList list = new IntList();
			foreach(int index in otuIndices) list.AddRange(GetIndices(oType, index));
			return list.ToArray();
		}

		/// <summary>
		/// Level 1 answers 1 because each level-1 label belongs to exactly one assay.
		/// </summary>
		public int GetAssayNo(OtuLevelType oType, int otuIndex)
		{
			switch(oType)
			{
				case OtuLevelType.Level4: return this.AssayNo;
				case OtuLevelType.Level3: return level3Map.GetByIndex(otuIndex).Length;
				case OtuLevelType.Level2: return level2Map.GetByIndex(otuIndex).Length;
				case OtuLevelType.Level1: return 1;
				default: throw new PGException("Grouping","GetAssayNo","Unsupported levels:"+oType);
			}
		}

		public int GetAssayNo(OtuLevelType oType, string otuName)
		{
			switch(oType)
			{
				case OtuLevelType.Level4: return this.AssayNo;
				case OtuLevelType.Level3: return level3Map[otuName].Length;
				case OtuLevelType.Level2: return level2Map[otuName].Length;
				case OtuLevelType.Level1: return 1;
				default: throw new PGException("Grouping","GetAssayNo","Unsupported levels:" + oType);
			}
		}

		/// <summary>
		/// Builds a new Grouping from the chosen assays of all three arrays and runs Assign on it,
		/// so the subset is checked and its maps are rebuilt.
		/// </summary>
		public Grouping this[int[] indices]
		{
			get
			{
				Grouping grp = new Grouping();
				grp.Assign(Functions.SubArray(level3, new Subset(indices)),
					Functions.SubArray(level2, new Subset(indices)),
					Functions.SubArray(level1, new Subset(indices)));
				return grp;
			}
		}

		/// <summary>
		/// An unmatched level returns null here, while the other level switches throw.
		/// </summary>
		public IMapEnumerator GetEnumerator(OtuLevelType otuLevel)
		{
			switch(otuLevel)
			{
				case OtuLevelType.Level4: return level4Map.GetEnumerator();
				case OtuLevelType.Level3: return level3Map.GetEnumerator();
				case OtuLevelType.Level2: return level2Map.GetEnumerator();
				case OtuLevelType.Level1: return level1Map.GetEnumerator();
				default: return null;
			}
		}

		public IMapEnumerator GetLevel3Enumerator() { return level3Map.GetEnumerator(); }
		public IMapEnumerator GetLevel2Enumerator() { return level2Map.GetEnumerator(); }
		public IMapEnumerator GetLevel1Enumerator() { return level1Map.GetEnumerator(); }

		#endregion


		#region overide

		/// <summary>
		/// Rows are level-2 labels taken from GetGrouping, with the level-3 label as the value.
		/// </summary>
		public TableData ToTableData()
		{
			// One row per entry of GetGrouping, labelled by level 2, with a single string column
			// holding the level-3 label.
			TableData td = new TableData();
			td.RowHeader = "Level-2";
			td.AddColumn(new TDStringColumn("Level-3"));
			Dictionary dic = this.GetGrouping();
			foreach(DictionaryEntry de in dic)
				td.AddRow(de.Key, new object[]{de.Value});
			return td;
		}

		public ITDColumn GetLevel3Column() { return new TDStringColumn("Level-3", level3); }
		public ITDColumn GetLevel2Column() { return new TDStringColumn("Level-2", level2); }
		public ITDColumn GetLevel1Column() { return new TDStringColumn("Level-1", level1); }

		public override string ToString()
		{
			return this.ToTableData().ToString();
		}

		#endregion


		#region Implements ICloneable

		/// <summary>
		/// The copied arrays go through Assign, so the clone's maps are rebuilt from them.
		/// </summary>
		public object Clone()
		{
			Grouping g = new Grouping();
			g.Assign(Functions.Copy(level3), Functions.Copy(level2), Functions.Copy(level1));
			return g;
		}

		#endregion
	}


	#region Mapping

	/// <summary>
	/// Marker information table: each row is a marker name and each column is one kind of
	/// information.
	/// </summary>
	[Serializable()] public class Mapping : ICloneable
	{
		#region define

		private TableData infos;

		#endregion


		#region constructor

		private Mapping() {}

		public Mapping(string[] markers)
		{
			infos = new TableData();
			infos.SetRowKeys(markers);
			infos.RowHeader = "Marker";
		}

		/// <summary>
		/// Keeps the given table itself and overwrites its row header.
		/// </summary>
		public Mapping(TableData td)
		{
			infos = td;
			infos.RowHeader = "Marker";
		}

		#endregion


		#region function

		public bool IsNumeric(int infoIndex) { return infos[infoIndex].IsNumeric; }

		/// <summary>
		/// Looks up both names and throws with the missing name instead of passing a negative index
		/// to the table.
		/// </summary>
		public object this[string markerName, string infoName] 
		{ 
			get 
			{
				int row = infos.IndexOfRow(markerName);
				if(row < 0) throw new PGException("Mapping","(Indexer)", markerName+" does not exist in the table.");

				int col = infos.IndexOfColumn(infoName);
				if(col < 0) throw new PGException("Mapping","(Indexer)", infoName+" does not exist in the table.");

				return infos[row, col];
			}
		}

		public object this[int markerIndex, string infoName]
		{
			get
			{
				int col = infos.IndexOfColumn(infoName);
				if(col < 0) throw new PGException("Mapping","(Indexer)", infoName+" does not exist in the table.");

				return infos[markerIndex, col];
			}
		}
		
		public object this[int  markerIndex, int infoIndex] { get { return infos[markerIndex, infoIndex]; } }

		public string this[int index] { get { return infos.GetRowName(index); } }

		public int InfoNo { get { return infos.Cols; } }
		public string GetInfoName(int infoIndex) { return infos[infoIndex].Name; }
		public int GetInfoIndex(string info) { return infos.IndexOfColumn(info); }
		public bool Contains(string infoName) { return infos.IndexOfColumn(infoName) >= 0; }
		/// <summary>
		/// Looks up each marker's row name in the dictionary and uses 0 when it is absent. Any
		/// column with the same name is removed first, so calling again replaces the column. The
		/// new column goes at the end, which can shift column indices.
		/// </summary>
		public void AddNumericInfo(string infoName, Dictionary dic)
		{
			
			double[] values = new double[infos.Rows];
			for(int i=0; i<infos.Rows; i++)  	
				values[i] = dic.GetDoubleValue(this[i], 0);
			infos.RemoveColumn(infoName);
			infos.AddColumn(new TDNumericColumn(infoName, values));
		}

		/// <summary>
		/// Absent markers get Constants.Missing instead of 0.
		/// </summary>
		public void AddCategoricalInfo(string infoName, Dictionary dic)
		{
			string[] values = new string[infos.Rows];
			for(int i=0; i<infos.Rows; i++)  	
				values[i] = dic.GetStringValue(this[i], Constants.Missing);
			infos.RemoveColumn(infoName);
			infos.AddColumn(new TDStringColumn(infoName, values));
		}

		public int MarkerNo { get { return infos.Rows; } }
		public String[] GetMarkerList() { return (string[])infos.GetRowNames(); }
		 
		public int IndexOfMarker(string marker) { return infos.IndexOfRow(marker); }

		/// <summary>
		/// Each result holds whatever IndexOfRow returns, which the indexers treat as missing when
		/// negative.
		/// </summary>
		public int[] IndicesOfMarkers(string[] markers)
		{
			int[] c = new int[markers.Length];
			for(int i=0; i<c.Length; i++)
				c[i] = this.IndexOfMarker(markers[i]);
			return c;
		}

		public Mapping this[int[] indices]
		{
			get
			{
				Mapping map = new Mapping();
				map.infos = infos[SubTableType.SubRows, new Subset(indices)];
				return map;
			}
		}

		/// <summary>
		/// Drops every column from the last one back and keeps the marker rows.
		/// </summary>
		public void Clear()
		{
			while(infos.Cols > 0) infos.RemoveColumn(infos.Cols-1);
		}

		/// <summary>
		/// Hands out the wrapped table itself, so changes made through it show up in this Mapping.
		/// </summary>
		public static implicit operator TableData(Mapping mapping)
		{
			return mapping.infos;
		}

		public void SortByName()
		{
			infos.SortRowsByKeys(SortingType.Ascending);
		}

		/// <summary>
		/// Each sort key name must match exactly one column, otherwise it throws. Returns what
		/// TableData.SortRows returns for those column indices and directions.
		/// </summary>
		public int[] Sort(string[] names, SortingType[] types)
		{
			int[] keyIndices = new int[names.Length];
			for(int i=0; i<names.Length; i++)
			{
				int[] indices = (int[])infos.IndicesOfColumn(names[i]);
				if(indices.Length != 1)
					throw new PGException("Mapping","Sort","Invalid marker information:"+names[i]+". Must be unique.");
				keyIndices[i] = indices[0];
			}
			return infos.SortRows(keyIndices, types);
		}						

		#endregion


		#region Overided

		public override string ToString()
		{
			return infos.ToString();
		}
	
		#endregion


		#region Implement ICloneable

		public object Clone()
		{
			Mapping map = new Mapping();
			map.infos = infos.Clone() as TableData;
			return map;
		}		

		#endregion
	}

	#endregion


	#region Traits

	/// <summary>
	/// Trait table: each row is an assay and each column is one trait.
	/// </summary>
	[Serializable()] public class Traits : ICloneable
	{
		#region define


		private TableData infos;

		#endregion


		#region ctor

		private Traits() {}
		/// <summary>
		/// Row keys come from Functions.Index(1, assayNo) turned into strings.
		/// </summary>
		public Traits(int assayNo) : this(Functions.ToStringArray(Functions.Index(1, assayNo))) {}

		public Traits(string[] ids)
		{
			infos = new TableData();
			infos.RowHeader = "Assay";
			infos.SetRowKeys(ids);
		}

		public Traits(TableData td)
		{
			infos = td;
			infos.RowHeader = "Assay";
		}
		#endregion


		#region function

		public string this[int index] { get { return infos.GetRowName(index); } }

		public object this[string assayName, string traitName] 
		{ 
			get 
			{
				int row = infos.IndexOfRow(assayName);
				if(row < 0) throw new PGException("Traits","(Indexer)", assayName+" does not exist in the table.");

				int col = infos.IndexOfColumn(traitName);
				if(col < 0) throw new PGException("Traits","(Indexer)", traitName+" does not exist in the table.");

				return infos[row, col];
			}
		}

		public object this[int  assayIndex, int traitIndex] { get { return infos[assayIndex, traitIndex]; } }
		public bool IsNumeric(int traitIndex) { return infos[traitIndex].IsNumeric; }


		/// <summary>
		/// Assays absent from the dictionary get NaN here, where Mapping.AddNumericInfo uses 0. An
		/// existing column of the same name is replaced.
		/// </summary>
		public void AddNumericTrait(string traitName, Dictionary dic)
		{
			
			double[] values = new double[infos.Rows];
			for(int i=0; i<infos.Rows; i++)  	
				values[i] = dic.GetDoubleValue(this[i], double.NaN);
			infos.RemoveColumn(traitName);
			infos.AddColumn(new TDNumericColumn(traitName, values));
		}

		public void AddNumericTrait(string traitName, double[] traits)
		{
			infos.RemoveColumn(traitName);
			infos.AddColumn(new TDNumericColumn(traitName, traits));
		}

		public void AddCategoricalTrait(string traitName, Dictionary dic)
		{
			string[] values = new string[infos.Rows];
			for(int i=0; i<infos.Rows; i++)  	
				values[i] = dic.GetStringValue(this[i], Constants.Missing);
			infos.RemoveColumn(traitName);
			infos.AddColumn(new TDStringColumn(traitName, values));
		}

		public void AddCategoricalTrait(string traitName, string[] traits)
		{
			infos.RemoveColumn(traitName);
			infos.AddColumn(new TDStringColumn(traitName, traits));
		}

		public int TraitNo { get { return infos.Cols; } }
		public string GetTraitName(int traitIndex) { return infos[traitIndex].Name; }
		
		public int IndexOfTrait(string trait) { return infos.IndexOfColumn(trait); }
		public Array GetTraitArray(int traitIndex) { return infos[traitIndex].ToArray(); }
		public string[] GetTraitStringArray(int traitIndex) { return infos[traitIndex].ToStringArray(); }

		/// <summary>
		/// Numeric columns are cast directly. Binary columns are turned into their Factor data as
		/// doubles. Any other column is converted from its string values by
		/// Functions.ConvertToDoubleArray.
		/// </summary>
		public double[] GetTraitDoubleArray(int traitIndex)
		{
			if(infos[traitIndex].IsNumeric)
				return (double[])infos[traitIndex].ToArray();
			else if(infos[traitIndex].IsBinary)
			{
				Factor f = infos[traitIndex].ToFactor();
				return Functions.CopyToDoubleArray(f.Data);
			}

			return Functions.ConvertToDoubleArray(infos[traitIndex].ToStringArray());
		}
		
		/// <summary>
		/// Only numeric columns become matrix columns. Binary text columns are skipped here even
		/// though GetTraitDoubleArray could convert them. Rows follow the assay order.
		/// </summary>
		public MatrixData GetMatrixData()
		{
			DoubleVectorList dvList = new DoubleVectorList();
			StringList traitList = new StringList();
			for(int j=0; j<infos.Cols; j++)
			{ 
				if(!infos[j].IsNumeric) continue;

				traitList.Add(infos[j].Name);
				dvList.Add(new CenterSpace.NMath.Core.DoubleVector(this.GetTraitDoubleArray(j)));
			}
			
			return new MatrixData(NMath.StackColumns(dvList.ToArray()), GetAssayList(), traitList.ToArray());
		}

		/// <summary>
		/// Quantitative traits are numeric columns, plus binary columns when includeBinary is set.
		/// </summary>
		public int[] GetQTraitsIndices(bool includeBinary)
		{
			IntList indices = new IntList();
			for(int j=0; j<infos.Cols; j++)
			{
                if (infos[j].IsNumeric) { indices.Add(j); }
                else if (includeBinary && infos[j].IsBinary) { indices.Add(j); }
			}
			return indices.ToArray();
		}			

		/// <summary>
		/// Same filter as above, further limited to names in traits. Results follow column order,
		/// not the order of traits.
		/// </summary>
		public int[] GetQTraitsIndices(string[] traits, bool includeBinary)
		{
			IntList indices = new IntList();
			for(int j=0; j<infos.Cols; j++)
			{
				if(includeBinary)
				{ 
					if(infos[j].IsNumeric || infos[j].IsBinary)
						if(Functions.IndexOf(traits, infos[j].Name) >= 0) indices.Add(j);     
				}
				else 
				{ 
					if(infos[j].IsNumeric)
						if(Functions.IndexOf(traits, infos[j].Name) >= 0) indices.Add(j);     
				}
			}				   

			return indices.ToArray();
		}

		/// <summary>
		/// Selects non-numeric binary columns whose names appear in traitList.
		/// </summary>
		public int[] GetCCTraitsIndices(string[] traitList)
		{
			IntList indices = new IntList();
			for(int j=0; j<infos.Cols; j++)
			{
                if (infos[j].IsNumeric) { continue; }
                if (!infos[j].IsBinary) { continue; }
                if (Functions.IndexOf(traitList, infos[j].Name) >= 0) indices.Add(j);
			}			
			return indices.ToArray();
		}

		/// <summary>
		/// Selects text columns with exactly two distinct non-missing values that match the case
		/// and control states, ignoring upper and lower case. Example: case "yes" and control "no"
		/// become YES and NO. YES compares greater, so the sorted values must read {NO, YES}, and a
		/// column of "no"/"yes" qualifies. Equal case and control states never match.
		/// </summary>
		public int[] GetCCTraitsIndices(string caseState, string controlState)
		{
			IntList indices = new IntList();
			string cs = caseState.ToUpper();
			string ns = controlState.ToUpper();
			for(int j=0; j<infos.Cols; j++)
			{
                if (infos[j].IsNumeric) { continue; }
                string[] strs = infos[j].ToStringArray();
				Set set = new Set(strs, SetType.SortedSet);
				set.Remove(Constants.Missing);
                // Values that differ only in case stay separate in the set, so such a column
                // counts more than two values and is skipped.
                if (set.Count != 2) { continue; }
                string[] array = Functions.ToStringArray(set.Keys);
                Functions.ToUpper(array);
                if ((array[0] == cs && array[1] == ns && cs.CompareTo(ns) < 0) || (array[0] == ns && array[1] == cs && cs.CompareTo(ns) > 0)) indices.Add(j);
			}			
			return indices.ToArray();
		}

		public string[] GetAssayList() { return (string[])infos.GetRowNames(); }
		public int AssayNo { get { return infos.Rows; } }
		public bool Contains(string traitName) { return infos.IndexOfColumn(traitName) >= 0; }
		 
		public int IndexOfAssay(string assay) { return infos.IndexOfRow(assay); }

		public int[] IndicesOfAssays(string[] assays)
		{
			int[] c = new int[assays.Length];
			for(int i=0; i<c.Length; i++)
				c[i] = this.IndexOfAssay(assays[i]);
			return c;
		}

		/// <summary>
		/// Each named column must exist. The ID column is checked only when id is not the literal
		/// "(level-1)", which uses the assay names as IDs.
		/// </summary>
		public Pedigrees GetPedigrees(string pedigree, string id, string father, string mother)
		{
			int ic = IndexOfTrait(pedigree);
			if(ic < 0) throw new PGException("Traits","GetPedigrees", "Pedigree column:"+pedigree+" does not exist!");
			int id_ = IndexOfTrait(id);
			if(id_ < 0 && id != "(level-1)") throw new PGException("Traits","GetPedigrees", "ID column:"+id+" does not exist!");
			int fa = IndexOfTrait(father);
			if(fa < 0) throw new PGException("Traits","GetPedigrees", "Father ID column:"+father+" does not exist!");
			int mo = IndexOfTrait(mother);
			if(mo < 0) throw new PGException("Traits","GetPedigrees", "Mother ID column:"+mother+" does not exist!");
			if(id == "(level-1)") 
				return new Pedigrees(this.GetAssayList(), this.GetTraitStringArray(ic), this.GetAssayList(), this.GetTraitStringArray(fa), this.GetTraitStringArray(mo));
			else 
				return new Pedigrees(this.GetAssayList(), this.GetTraitStringArray(ic), this.GetTraitStringArray(id_), this.GetTraitStringArray(fa), this.GetTraitStringArray(mo));

		}	
		
		/// <summary>
		/// Builds a Traits from the table's SubRows view for the given assay indices.
		/// </summary>
		public Traits this[int[] indices]
		{
			get
			{
				Traits ti = new Traits();
				ti.infos = infos[SubTableType.SubRows, new Subset(indices)];
				return ti;
			}
		}

		/// <summary>
		/// Drops every trait column and keeps the assay rows.
		/// </summary>
		public void Clear()
		{
			while(infos.Cols > 0) infos.RemoveColumn(infos.Cols-1);
		}

		/// <summary>
		/// Hands out the wrapped table itself, so changes made through it show up in this Traits.
		/// </summary>
		public static implicit operator TableData(Traits traits)
		{
			return traits.infos;
		}

		
		#endregion

		public void SortByName()
		{
			infos.SortRowsByKeys(SortingType.Ascending);
		}


		#region Overided

		public override string ToString()
		{
			return infos.ToString();
		}
	
		#endregion

		#region Implement ICloneable

		public object Clone()
		{
			Traits traits = new Traits();
			traits.infos = infos.Clone() as TableData;
			return traits;
		}		

		#endregion

	}

	#endregion


	#region PedigreeNode
	/// <summary>
	/// Summary description for PedigreeNode.
	/// </summary>
	public class PedigreeNode
	{
		#region define
	
		/// <summary>
		/// Marker for an absent sex or spouse.
		/// </summary>
		public static readonly string MissingValue = "0";
		private readonly TableData infos;
		public readonly int Index;
		public readonly string PedigreeID;
		private PedigreeNode father, mother;
		public readonly string ID, Assay, Sex;
		private ArrayList children;
		/// <summary>
		/// Stays -1 until set through Type.
		/// </summary>
		private int type = -1;

		/// <summary>
		/// Columns are read by position: 0 pedigree ID, 1 ID, 2 father ID and 3 mother ID. Column 4
		/// is sex when the table has more than four columns, otherwise MissingValue.
		/// </summary>
		public PedigreeNode(TableData infos, int index)
		{
			this.infos = infos;
			this.Index = index;
			this.Assay = infos.GetRowName(index);
			this.ID = (string)infos[index, 1];
			this.PedigreeID = (string)infos[index, 0];
			this.children = new ArrayList();
			if(infos.Cols > 4) this.Sex = (string)infos[index, 4];
			else this.Sex = MissingValue;
		}

		public int Type { get { return type; } set { type = value; } }


		#endregion


		#region Traits

		/// <summary>
		/// Uses the linked father's ID when a node is linked, otherwise the raw father ID column.
		/// </summary>
		public string FatherID
		{
			get 
			{  
				if(this.father != null) return father.ID;
				else return (string)infos[Index,2];
			}
		}

		public string MotherID
		{
			get 
			{
				if(this.mother != null) return mother.ID;
				else return (string)infos[Index,3];
			}
		}

		public PedigreeNode Father { get { return this.father; } }
		/// <summary>
		/// A non-null node must carry the ID named in the father column, otherwise it throws.
		/// Passing null unlinks the father.
		/// </summary>
		internal void SetFather(PedigreeNode pn)
		{
			if(pn != null && pn.ID != (string)infos[Index,2])
				throw new PGException("PedigreeNode","SetFather","Invalid father node.");
			this.father = pn;
		}

		public PedigreeNode Mother { get { return this.mother; } }
		internal void SetMother(PedigreeNode pn)
		{
			if(pn != null && pn.ID != (string)infos[Index,3])
				throw new PGException("PedigreeNode","SetMother","Invalid mother node.");
			this.mother = pn;
		}

		public string SpouseID 
		{ 
			get
			{
				PedigreeNode node = this.Spouse;
				if(node == null) return MissingValue;
				return node.ID;
			}
		}
		
		/// <summary>
		/// Works from the first child only. If that child has no linked father, the result is null
		/// even when a mother is linked. Otherwise it returns whichever parent of the child is not
		/// this node.
		/// </summary>
		public PedigreeNode Spouse
		{
			get
			{
				if(this.children.Count == 0) return null;
				PedigreeNode child = (PedigreeNode)this.children[0];
				if(child.Father != null)
					return child.Father.ID == this.ID?child.Mother:child.Father;
				return null;
			}
		}

		public bool IsIsolated { get { return this.father == null && this.mother == null && this.children.Count == 0; } }
		public bool HasSingleParent 
		{ 
			get
			{
				int n = 0;
				if(this.father != null) n ++;
				if(this.mother != null) n ++;
				return n == 1;
			}
		}

		public bool HasBothParents 
		{ 
			get
			{
				int n = 0;
				if(this.father != null) n ++;
				if(this.mother != null) n ++;
				return n == 2;
			}
		}

		public bool IsFounder { get { return this.father == null && this.mother == null; } }

		/// <summary>
		/// Depth of the deepest descendant line. A node without children is 0, and the parent of
		/// such a node is 1.
		/// </summary>
		public int MaximalLevel
		{
			get
			{
				int n = 0;
				for(int i=0; i<children.Count; i++)
					n = Math.Max(n, ((PedigreeNode)children[i]).MaximalLevel+1);
				return n;
			}
		}

		public int ChildrenNo { get { return this.children.Count; } }
		/// <summary>
		/// The setter replaces the whole child list with the given nodes.
		/// </summary>
		public PedigreeNode[] Children { get { return (PedigreeNode[])children.ToArray(typeof(PedigreeNode)); } 
			set 
			{ 
				children = new ArrayList();
				children.AddRange(value);
				return;
			}
		}

		public PedigreeNode this[int childIndex] { get { return (PedigreeNode)children[childIndex]; } }
		#endregion


		#region AddChild

		/// <summary>
		/// Appends without setting the child's parent links; SetFather and SetMother do that
		/// separately.
		/// </summary>
		public void AddChild(PedigreeNode node)	
		{ 
			children.Add(node); 
		}

		#endregion


		#region ToString
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Index = "+this.Index+"\n");
			sb.Append("PID = "+this.PedigreeID+"\n");
			sb.Append("ID = "+this.ID+"\n");
			sb.Append("Father = "+this.FatherID+"\n");
			sb.Append("Mother = "+this.MotherID+"\n");
			sb.Append("Sex = "+this.Sex+"\n");
			for(int i=0; i<children.Count; i++)
				sb.Append("Child #"+(i+1)+" = "+((PedigreeNode)children[i]).ID+"\n");
			// Removes the final newline. The builder is never empty here because the six fixed
			// lines are always written.
			sb.Remove(sb.Length-1, 1);
			return sb.ToString();
		}
		#endregion
	}


	#endregion

}
