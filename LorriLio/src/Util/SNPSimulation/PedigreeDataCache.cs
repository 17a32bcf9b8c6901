/*
 * Builds one family's pedigree row by row during simulation. Each member is kept in five parallel
 * stores, all indexed by the same row. They are a five-column table (family number, ID, father ID,
 * mother ID, sex), an ID list, a type list, an affection status list and a genotype list. Add,
 * RemoveAt and Clear change every store together so they stay aligned. Parents must be added
 * before children, since Add looks up parent IDs by row. Node snapshots, missing-data masking
 * through a PedigreeMissingModel, and conversion to a Pedigree all read these stores.
 */
using System;
using System.Collections;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;
using static ZALTERO.Statistics.Distributions;

namespace LorriLio.Util.SNPSimulation
{
    public class PedigreeDataCache
    {
        private int sn;

        private TableData table;
        private StringList idList;
        private IntList typeList;
        private IntList affected;
        private ArrayList genotypes;

        public int SN { get { return sn; } }
        public PedigreeDataCache(int familyIndex)
        {
            // Family numbers are one-based: family index 0 becomes sn 1, which prefixes every
            // member ID.
            sn = familyIndex + 1;
            table = Pedigrees.GetPedigreeTablePrototype(5);
            typeList = new IntList();
            idList = new StringList();
            affected = new IntList();
            genotypes = new ArrayList();
        }

        public int Count { get { return table.Rows; } }

        public int GetAffectedNo(int[] types)
        {
            int index = 0;
            for (int i = 0; i < typeList.Count; i++)
            {
                if (Functions.IndexOf(types, typeList[i]) < 0)
                    continue;

                // Only the value 2 counts as affected, and Add starts each member at 0.
                if (affected[i] == 2)
                    index++;
            }

            return index;
        }

        public Node this[int index]
        {
            get
            {
                // A new Node is built on every call, so a Node taken earlier keeps its old
                // Affected value after SetAffected.
                return new Node(
                    (string)table[index, 0],
                    (string)table[index, 1],
                    (string)table[index, 2],
                    (string)table[index, 3],
                    (string)table[index, 4],
                    typeList[index],
                    affected[index],
                    (Diplotype)genotypes[index]
                    );
            }
        }

        public Node[] this[int[] indices]
        {
            get
            {
                Node[] nodes = new Node[indices.Length];
                for (int i = 0; i < indices.Length; i++)
                    nodes[i] = this[indices[i]];

                return nodes;
            }
        }

        public int IndexOf(string id) { return Functions.IndexOf(idList, id); }

        public Node this[string id] 
        { 
            get {
                int index = Functions.IndexOf(idList, id);
                // Returns null for an unknown ID instead of a Node.
                if (index < 0) return null;
                return this[index];
            } 
        }
        /// <summary>
        /// An ID is sn, an underscore, then the member count plus one. In family 1 with two members
        /// already, the next ID is 1_3.
        /// </summary>
        public string NextID() { return sn + "_" + (typeList.Count + 1).ToString(); }

        public int Add(int type, int fatherIndex, int motherIndex, int sex)
        {
            // A negative parent index means that parent is missing and gets
            // PedigreeNode.MissingValue. An index at or past Count would point to a member not yet
            // added.
            if (fatherIndex >= Count || motherIndex >= Count)
                throw new PGException("PedigreeDataCache", "Add",
                    "Invalid operation: should add parents at first.");

            string id = NextID();
            //insert in table and list
            string fid = fatherIndex < 0 ? PedigreeNode.MissingValue : idList[fatherIndex];
            string mid = motherIndex < 0 ? PedigreeNode.MissingValue : idList[motherIndex];

            affected.Add(0);
            typeList.Add(type);
            idList.Add(id);
            // The genotype slot starts null and must be filled with SetGenotypeData before Missing
            // runs, since Missing reads LocusNo from it.
            genotypes.Add(null);

            table.AddRow(new Object[]{ sn, id, fid, mid, sex.ToString()});

            // Returns the new member's row index, which later Add calls can use as a parent index.
            return Count - 1;
        }

        public void SetAffected(int index, int affected)
        {
            this.affected[index] = affected;
        }

        public void SetGenotypeData(int index, Diplotype dip)
        {
            genotypes[index] = dip;
        }

        public Diplotype GetGenotypeData(int index)
        {
            return (Diplotype)genotypes[index];
        }

        public void RemoveAt(int index)
        {
            table.RemoveRow(index);
            affected.RemoveAt(index);
            genotypes.RemoveAt(index);
            typeList.RemoveAt(index);
            idList.RemoveAt(index);
        }

        public void Clear()
        {
            table.Clear();
            affected.Clear();
            genotypes.Clear();
            idList.Clear();
            typeList.Clear();
        }

        public int FindFirst(int type) {
            for (int i = 0; i < this.Count; i++)
                if (this.typeList[i] == type)
                    return i;

            return -1;
        }

        public int[] FindAll(int type) {
            IntList il = new IntList();

            for (int i = 0; i < this.Count; i++)
                if (this.typeList[i] == type)
                    il.Add(i);

            return il.ToArray();
        }

        public Pedigree MakePedigree(string[] typeStringList)
        {
            // Each PedigreeNode is built from its table row and then given the type from the
            // parallel list.
            PedigreeNode[] pnl = new PedigreeNode[table.Rows];
            for (int i = 0; i < pnl.Length; i++)
            {
                pnl[i] = new PedigreeNode(table, i);
                pnl[i].Type = typeList[i];
            }

            Pedigree p = new Pedigree(pnl);
            p.SetTypeStringList(typeStringList);
            return p;
        }

        /// <summary>
        /// Passes null as the type string list.
        /// </summary>
        public Pedigree MakePedigree() { return MakePedigree(null); }

        public static void Missing(PedigreeDataCache pdc, PedigreeMissingModel pmm)
        {
            for (int i = 0; i < pdc.Count; i++)
            {
                int type = pdc.typeList[i];
                
                // The type indexes the model's per-type arrays, so every type used here must be
                // within the model's type count.
                double pmiss = pmm.GetPhenotypeMissingProportion(type);
                double pdmiss = pmm.GetGenotypeMissingProportion(type);

                // Phenotype and genotype masking use separate draws, so a member can lose either,
                // both or neither.
                if (NStat.NextDouble() <= pmiss)
                    pdc.affected[i] = 0; //unknown will be treated as unaffected.
                if (NStat.NextDouble() <= pdmiss)
                    pdc.genotypes[i] = Diplotype.Missing(((Diplotype)pdc.genotypes[i]).LocusNo);
            }

            // This second pass runs after the per-type pass. It applies RandomMissing with the
            // model's random proportion to every member, including those already replaced by a
            // missing diplotype.
            for (int i = 0; i < pdc.Count; i++)
                pdc.genotypes[i] = 
                    ((Diplotype)pdc.genotypes[i]).RandomMissing(pmm.RandomGenotypeMissingProportion);
        }

        /// <summary>
        /// Read-only copy of one member, built by the indexers from the five table columns and the
        /// parallel lists.
        /// </summary>
        public class Node 
        {
            public readonly string PedigreeID;
            public readonly string ID;
            public readonly int Type;
            public readonly string FatherID;
            public readonly string MotherID;
            public readonly string Sex;
            public readonly int Affected;
            public readonly Diplotype GenotypeData;

            public Node(string pid, string id, string fid, string mid,
                string sex, int type, int affected, Diplotype genotypeData)
            {
                this.PedigreeID = pid;
                this.ID=id;
                this.Sex = sex;
                this.FatherID=fid;
                this.MotherID=mid;
                this.Type = type;
                this.Affected = affected;
                this.GenotypeData=genotypeData;
            }
        }
    }
}
