using System;
using System.Text;
using System.Collections;

using ZALTERO;
using ZALTERO.IO;
using ZALTERO.Statistics;
using ZALTERO.Collections;

namespace LorriLio
{
  /// <summary>
  /// PGData is an aggregate that contains marker loci, phenotypic/environmental traits and grouping factor information.
  /// <para>
  /// PGData is the basis for all analysis in LorriLio.  It is also demonstrated to be useful for implementing 
  /// Genomic Selection strategies and many other applications.  A Dataset must have both 
  /// marker loci data(i.e. genotypes or haplotypes) and traits data.
  /// loci data and traits data can be partitioned into disjoint subsets according to user-defined factors,
  /// which are demonstated to be useful for implementing Genomic Selection strategies and other applications.
  /// </para>
  /// <para>
  /// For genotype data, phase information can be known or unknown. 
  /// </para>
  /// </summary>
  [Serializable]
  public class PGData : Data, ICloneable
  {
    #region Public Properties

    /// <summary>
    /// Type of data should be "Dataset".
    /// </summary>
    public override String Type { get { return "Dataset"; } }
    /// <summary>
    /// It is the summary of this Dataset in the form:
    /// "[number of assays] assays, [number of loci] loci, 
    /// [haplotype/genotype] data, phase [known/unknown]."
    /// </summary>
    public override string DefaultSummary
    {
      get {
        StringBuilder sb = new StringBuilder();
        sb.Append(grouping.AssayNo + " assays, " 
          + this.Mapping.MarkerNo + " loci, ");
        sb.Append(isHaplotypic ? "haplotype data, " : "genotype data, ");
        sb.Append("phase " + (PhaseKnown ? "known." : "unknown."));
        return sb.ToString();      
      }
    }

    ///<include file='Doc/tease.xml' path='Doc/Dataset[@name="DataSize"]/*'/> 
    public override DataSize DataSize { get { return new DataSize(AssayNo, MarkerNo); } }

    /// <summary>
    /// Yes if each marker has one column across assays.
    /// </summary>
    public bool IsHaplotypic { get { return isHaplotypic; } }

    /// <summary>
    /// True if the phase information is known for genotype data,
    /// invalid parameter for haplotype data.
    /// </summary>
    public bool PhaseKnown { get { return isHaplotypic ? true : phaseKnown; } }

    /// <summary>
    /// Loci data of this dataset.
    /// </summary>
    public Loci Loci { get { return loci; } }
    /// <summary>
    /// Names of markers in the order in which they are stored in this dataset.
    /// </summary>
    public string[] GetMarkers()
    {
      return loci.GetMarkerList();
    }

    /// <summary>
    /// Names of assays in the order in which they are stored in this dataset.
    /// </summary>
    public string[] GetAssays()
    {
      return traits.GetAssayList();
    }


    /// <summary>
    /// Grouping info of this dataset.
    /// </summary>
    public Grouping Grouping { get { return grouping; } }
    /// <summary>
    /// Mapping info of this dataset.
    /// </summary>
    public Mapping Mapping { get { return mapping; } }
    /// <summary>
    /// Traits info of this dataset.
    /// </summary>
    public Traits Traits { get { return traits; } }

    /// <summary>
    /// The number of assays available in the dataset.
    /// </summary>
    public int AssayNo { get { return grouping.AssayNo; } }
    /// <summary>
    /// The number of loci available in the dataset.
    /// </summary>
    public int MarkerNo { get { return mapping.MarkerNo; } }

    #endregion

    #region Protected Fields
    protected bool isHaplotypic, phaseKnown;
    protected Loci loci;
    protected Grouping grouping;
    protected Mapping mapping;
    protected Traits traits;
    #endregion

    #region Constructors
    /// <summary>A protected constructor that does nothing.</summary>
    protected PGData() { }
    /// <summary>
    /// Constructor that creates a dataset with genotype/haplotype data specificied by loci, phenotypic/environmental
    /// data specified by traits,  marker mapping and grouping information.  All these information is required 
    /// to be size-compatible, i.e. the numbers of markers should be consistent in loci and mapping, and the numbers 
    /// of assays should be the consistent in loci, traits, and grouping. In addition, phase information  must be 
    /// known for haplotype data, set phaseKnown to true.
    /// </summary>
    /// <param name="name">Name of dataset</param>
    /// <param name="loci">Loci data of the dataset</param>
    /// <param name="traits">Traits information of the dataset</param>
    /// <param name="mapping">Mapping information of the dataset</param>
    /// <param name="phaseKnown">
    /// True if the phase information is known for genotype data,
    /// invalid parameter for haplotype data.
    /// </param>
    public PGData(String name, Loci loci, Traits traits, Mapping mapping, Boolean phaseKnown)
    {
      // The checks run before any field is assigned, so a rejected input leaves no half-built
      // dataset behind.
      if (!loci.IsHaplotypic && !loci.IsDiplotypic) 
        throw new PGException("PGData", "(Constructor)", "Haplotype data or genotype data required.");
      if (loci.SampleSize != traits.AssayNo) 
        throw new PGException("PGData", "(Constructor)", "Size does not match for traits.");
      if (loci.LocusNo != mapping.MarkerNo) 
        throw new PGException("PGData", "(Constructor)", "Size does not match for mapping.");
      // The count check alone is not enough; marker names must also agree in order, because loci
      // and mapping are matched by position.
      if (!ZALTERO.Functions.Equals(loci.GetMarkerList(), mapping.GetMarkerList()))
        throw new PGException("PGData", "(Constructor)", "Name does not match for mapping.");   
      this.name = name;
      this.loci = loci;
      this.traits = traits;
      this.mapping = mapping;
      // Grouping is built from the trait assay list, so assay order follows traits. By the size
      // check above, that order also has loci.SampleSize entries.
      this.grouping = new Grouping(traits.GetAssayList());
      this.isHaplotypic = loci.IsHaplotypic;
      this.phaseKnown = phaseKnown;
    }
    #endregion

    #region ICloneable
    /// <summary>
    /// Returns a deep clone of this dataset, so that any change
    /// made later will not affect this dataset.
    /// </summary>
    /// <returns>Clone of this dataset</returns>
    public 
    object Clone()
    {
      // Every component is cloned, so later sorting or Attach/Detach on either copy leaves the
      // other unchanged.
      PGData copy = new PGData();
      copy.name = this.name;
      copy.mapping = this.mapping.Clone() as Mapping;
      copy.grouping = this.grouping.Clone() as Grouping;
      copy.traits = this.traits.Clone() as Traits;
      copy.loci = this.loci.Clone() as Loci;
      copy.isHaplotypic = this.isHaplotypic;
      copy.phaseKnown = this.phaseKnown;
      return copy;
    }
    #endregion 

    #region Convenient functions
    /// <summary>
    /// Sort row, i.e. markers, in this dataset according to domain knowledge 
    /// provided in a set of types.  Common names include "Genome", "Chromosome", "CentiMorgan", etc.
    /// Sort types specifies the priority at which each name should be used, for 
    /// example, "SortByName(new String[] {"Genome", 
    /// "CentiMorgan"}, new SortingType[] {SortingType.Ascending, 
    /// SortingType.Ascending});" means the markers should be first ordered 
    /// by "Genome" in ascending order and then "CentiMorgan" in ascending 
    /// order. Note that "CentiMorgan" is an instance variable in Mapping object.
    /// </summary>
    /// <param name="names">
    /// Names of mapping variables.
    /// </param>
    /// <param name="types">
    /// Types of sorting in order of variable names.
    /// </param> 
    public
    void SortByMapping(string[] names, SortingType[] types)
    {
      // mapping.Sort reorders the mapping and returns the permutation, which is then applied to
      // loci. If loci were not permuted, markers and their genotypes would be paired wrongly.
      int[] sorted = mapping.Sort(names, types);
      loci = loci.ToMarkerPermuted(PermutationType.PositionInOriginal, sorted);
    }

    /// <summary>
    /// Sort markers information into increasing order according to marker names.
    /// </summary>
    public
    void SortByMarkerName()
    {
      // The rank must be taken from the mapping before SortByName reorders it. After the sort the
      // names are already ordered and the rank would be the identity, leaving loci unsorted.
      int[] sorted = Functions.Rank(mapping.GetMarkerList());
      loci = loci.ToMarkerPermuted(PermutationType.PositionInPermuted, sorted);
      mapping.SortByName();
    }



    /// <summary>
    /// Create a biallelic dataset coded 1, 2 from this (multi-allelic) dataset
    /// </summary>
    /// <returns>Biallelic dataset coded 1, 2</returns>
    public
    PGData ToBiallelic()
    {
      // Grouping, mapping and traits are cloned unchanged, because recoding alleles changes
      // neither the assays nor the markers.
      PGData copy = new PGData();
      copy.name = this.name + ".Biallelic";      
      copy.grouping = this.grouping.Clone() as Grouping;
      copy.mapping = this.mapping.Clone() as Mapping;
      copy.traits = this.traits.Clone() as Traits;
      copy.loci = this.loci.ToBinary();
      copy.isHaplotypic = this.isHaplotypic;
      copy.phaseKnown = this.phaseKnown;
      return copy;
    }

    /// <summary>
    /// Create a haplotypic dataset from this dataset.
    /// </summary>
    /// <returns>Haplotypic dataset from this dataset</returns>
    public
    PGData ToHaplotypic()
    {
      // Each diploid assay splits into two haplotype rows, so every per-assay array here has
      // length 2*AssayNo. For example, 3 assays give rows 0..5, and assay j fills rows 2j and
      // 2j+1.
      PGData copy = new PGData();
      copy.name = this.name + ".Haplotypic";
      copy.loci = this.loci.ToHaplotypic();
      copy.mapping = this.mapping.Clone() as Mapping;

       // generate grouping and traits
      string[] assays = new string[AssayNo*2];
      string[] pops = new string[AssayNo*2];
      string[] groups = new string[AssayNo*2];
      for(int j=0;j<AssayNo;j++)
      {
        // Both halves keep the parent's level-3 and level-2 names, so OTU summaries still pool
        // them under the original assay.
        assays[2*j] = Grouping.GetOtuNameForAssay(OtuLevelType.Level3, j);
        assays[2*j+1] = assays[2*j];
        
        pops[2*j] = Grouping.GetOtuNameForAssay(OtuLevelType.Level2, j);
        pops[2*j+1] = pops[2*j];

        // The finest level gets unique names with the suffixes _1 and _2. For example, assay "A"
        // becomes "A_1" and "A_2", which are the keys of the new Traits.
        String jAssay = Grouping[j];
        groups[2*j] = jAssay+"_1";
        groups[2*j+1] = jAssay+"_2";   
      }
      copy.grouping = new Grouping(assays, pops, groups);
      // The new Traits has no trait columns, only the new assay names. Traits of the source
      // dataset are not carried over.
      copy.traits = new Traits(groups);
      // After the split each row holds one phased allele per marker, so the result is haplotypic
      // with phase known by definition.
      copy.isHaplotypic = true;
      copy.phaseKnown = true;
      return copy;
    }

    /// <summary>
    /// Subtable on rows/cols (sub assays/loci selected according to subtable type) 
    /// of this dataset according to indices.
    /// </summary>
    /// <param name="type">
    /// Selecting assays as rows or loci as rows. 
    /// </param>
    /// <param name="indices">
    /// The indices of the sub assays/loci.
    /// </param>
    public 
    PGData this[SubTableType type, int[] indices]
    {
      get
      {
        PGData ret = new PGData();
        switch(type)
        {
          case(SubTableType.SubRows):
            ret.name = this.name + ".Subassays";
            ret.mapping = this.mapping.Clone() as Mapping;
            // Grouping, traits and loci rows are all taken with the same index array, so they stay
            // aligned. Order and duplicates in indices are passed to each of them as given.
            ret.grouping = this.grouping[indices];
            ret.traits = this.traits[indices];
            // After dropping assays the row subset is compressed. Only the row branch does this;
            // the column branch below does not.
            ret.loci = loci[SubTableType.SubRows, indices].ToCompressed();
            ret.isHaplotypic = this.isHaplotypic;
            ret.phaseKnown = this.phaseKnown;
            break;
          case(SubTableType.SubColumns):
            ret.name = this.name + ".Subloci";
            // Mapping and loci columns are cut with the same indices, which keeps the marker-name
            // agreement the constructor checks.
            ret.mapping = mapping[indices];
            ret.grouping = this.grouping.Clone() as Grouping;
            ret.traits = traits.Clone() as Traits;
            ret.loci = loci[SubTableType.SubColumns, indices];
            ret.isHaplotypic = this.isHaplotypic;
            ret.phaseKnown = this.phaseKnown;
            break;
        }
        return ret;
      }

    }

    /// <summary>
    /// Subdataset of this dataset with given index lists for assays and markers.
    /// </summary>
    /// <param name="assays">Indices of assays</param>
    /// <param name="markers">Indices of markers</param>
    public 
    PGData this[int[] assays, int[] markers]
    {
      get
      {
        // Markers are cut first and assays second. Each step returns a new PGData, so this dataset
        // is not modified.
        PGData retDataset = (this[SubTableType.SubColumns, markers])[SubTableType.SubRows, assays];
        retDataset.name = this.name + ".Subdata";
        return retDataset;
      }

    }

    /// <summary>
    /// Partition this dataset into subdataset according to the marker lists.
    /// </summary> 
    /// <param name="markerLists">
    /// A list of marker lists that specify the partition. Note that
    /// the markers are not necessarily disjoint.
    /// </param>
    /// <param name="nameList">
    /// list of names of the subdatasets.
    /// </param>
    /// <returns>
    /// subdatasets resulting from the partition.
    /// </returns>
    public PGData[] PartitionByMarkers(int[][] markerLists, string[] nameList)
    {    
      // Each part is cut independently, so a marker may appear in several parts. nameList must
      // have at least as many entries as markerLists.
      PGData[] ret = new PGData[markerLists.Length];
      for (int j=0;j<ret.Length;j++)
      {
        ret[j] = this[SubTableType.SubColumns, markerLists[j]];
        ret[j].name = nameList[j];
      }
      return ret;
    }

    /// <summary>
    /// Partition this dataset into subdataset according to the assay lists.
    /// </summary> 
    /// <param name="assayLists">
    /// A list of assay lists that specify the partition. Note that
    /// the assays are not necessarily disjoint.
    /// </param>
    /// <param name="nameList">
    /// list of names of the subdatasets.
    /// </param>
    /// <returns>
    /// subdatasets resulting from the partition.
    /// </returns> 
    public PGData[] PartitionByAssays(int[][] assayLists, string[] nameList)
    {    
      PGData[] ret = new PGData[assayLists.Length];
      for (int j=0;j<ret.Length;j++)
      {
        // Each assay list goes through Subset before indexing; the integer array cast from it is
        // what selects the rows.
        Subset index = new Subset(assayLists[j]);
        ret[j] = this[SubTableType.SubRows, (int[])index];
        ret[j].name = nameList[j];
      }
      return ret;
    }


    /// <summary>
    /// Subdataset of this dataset with given assay list and marker list.
    /// </summary>
    /// <param name="assays">A list of names of assays</param>
    /// <param name="markers">A list of names of markers</param>
    /// <returns>Subdataset containing given assays and markers</returns>
    public 
    PGData this[string[] assays, string[] markers]
    {
      get
      {
        // Names are turned into positions and then sorted, so the result keeps this dataset's
        // stored order whatever order the names were given in.
        int[] index0 = traits.IndicesOfAssays(assays);
        int[] index1 = mapping.IndicesOfMarkers(markers);
        Array.Sort(index0);
        Array.Sort(index1);
        return this[index0, index1];
      }

    }

    /// <summary>
    /// Eliminate assays with missing data proportion greater than cutoff,
    ///  and return a subdataset.
    /// </summary>
    ///  <param name="missingCutoff">
    /// Cutoff of missing data proportion for elimination
    /// </param>
    public 
    PGData RemoveMissing(double missingCutoff)
    {
      // The cutoff is inclusive. With a cutoff of 0.2, an assay missing exactly 20% of its markers
      // is kept.
      IntList sub = new IntList();
      for (int index=0;index<this.AssayNo;index++)
      {
        Assay assay = this.loci.GetAssay(index);
        if (assay.MissingProportion() <= missingCutoff)
          sub.Add(index);
      }
      return this[SubTableType.SubRows, sub.ToArray()];
    }

    /// <summary>
    /// Eliminate assays with completely missing marker data,
    ///  return a subdataset.
    /// </summary>
    public 
    PGData RemoveMissing()
    {
      // Only assays missing every marker (proportion 1) are dropped. An assay with a single
      // observed marker is kept.
      IntList sub = new IntList();
      for (int index=0;index<this.AssayNo;index++)
      {
        Assay assay = this.loci.GetAssay(index);
        if (assay.MissingProportion() < 1)
          sub.Add(index);
      }
      return this[SubTableType.SubRows, sub.ToArray()];
    }

    /// <summary>
    /// Return a frequency dataset based on this PGData.
    /// </summary>
    /// <param name="logger">Logger to report progress of conversion.</param>
    /// <param name="otuLevel">Level of OTU using Grouping info.</param>
    /// <returns>Return a FrequencyData.</returns>
    public 
    FrequencyData ToFrequencyData(ILogger logger, OtuLevelType otuLevel)
    {
      // generate table
      TableData table = new TableData();
      // Frequency table layout: Marker, Allele, then one numeric column per OTU at otuLevel, in
      // the grouping enumerator's order.
      table.AddColumn(new TDStringColumn("Marker"));      
      table.AddColumn(new TDStringColumn("Allele"));           
      
      IMapEnumerator  it = this.grouping.GetEnumerator(otuLevel);
      while(it.MoveNext())
        table.AddColumn(new TDNumericColumn(((SetEntry)it.MapEntry).Key.ToString()));         

      // generate frequency list for each grouping factor
      int groupsNo = grouping.GetOtuNo(otuLevel);
      // Loci are split once per OTU, so all[h] lines up with the h-th OTU column added above.
      Loci[] all = new Loci[groupsNo];
      for(int j=0;j < all.Length;j++)
        all[j] = loci[SubTableType.SubRows, grouping.GetIndices(otuLevel, j)];
      
      for(int j=0;j<this.loci.LocusNo;j++)
      {
        LocusInfo info = this.loci[j].Info;
        for(int k=0;k<info.AlleleNo;k++)
        {
          // One row is written per allele of each locus. For a locus with 3 alleles and 2 OTUs,
          // that gives 3 rows of 4 cells each.
          object[] row = new object[table.Cols];
          row[0] = info.Name;
          row[1] = info[k];
          for(int h=0;h<all.Length;h++)
            row[2+h] = all[h][j].Alleles[k];
          table.AddRow(row);
          // Progress is counted per locus: it reaches (j+1)*100/LocusNo once locus j is finished,
          // and is reported again for each of its alleles.
          logger.SetProgress((j+1)*100/this.loci.LocusNo);
        }
      }
      return new FrequencyData(Name+".Frequency", table);
    }

    /// <summary>
    /// Attach grouping factors to the dataset with grouping factors taken 
    /// from the first column of a TableData.
    /// </summary>
    /// <param name="groupData">
    /// TableData containing grouping factors information.
    /// </param>
    public
    void AttachGroupData(TableData groupData)
    {
      // The grouping is cleared before the new one is set, so grouping from earlier calls does not
      // carry over.
      grouping.Clear();
      grouping.SetGrouping(groupData.GetColumnDictionary(0));
    }

    
    /// <summary>
    /// Set grouping info with two arrays.
    /// </summary>
    /// <param name="pops">
    /// Array of population names of assays.
    /// </param>
    /// <param name="groups">
    /// Array of group names of assays.
    /// </param>
    public
    void SetGrouping(string[] pops, string[] groups)
    { 
      // Both arrays must have exactly one entry per assay, in assay order.
      if (pops.Length != AssayNo)
        throw new PGException("PGData", "SetGrouping", "Invalid population column.");        
      if (groups.Length != AssayNo)
        throw new PGException("PGData", "SetGrouping", "Invalid group column.");        
      // The argument order is groups, pops, assays, which is the reverse of this method's
      // parameter order. The current assay names are kept.
      grouping = new Grouping(groups, pops, grouping.GetAssayList());
    }
    

    /// <summary>
    /// Detach grouping information from the dataset. 
    /// </summary>
    /// <param name="clear">Clear grouping information if true</param>
    /// <returns>TableData of grouping factors information</returns>
    public 
    TableData DetachGroupData(bool clear)
    {
      TableData groupData = grouping.ToTableData();
      groupData.Name = name + ".Grouping";
      if (clear) grouping.Clear();
      return groupData.Clone() as TableData;
    }

    /// <summary>
    /// Attach mapping information to the dataset with mapping information stored in a TableData. 
    /// </summary>
    /// <param name="markerData">
    /// markerData containing mapping information.
    /// </param>
    /// <param name="append">
    /// Append markerData.
    /// </param>
    public 
    void AttachMarkerData(TableData markerData, bool append)
    {
      // When append is false, existing mapping variables are removed first. Each column is then
      // added as numeric or categorical according to its own type.
      if (!append)
        mapping.Clear();
      for (int j=0;j<markerData.Cols;j++)
      {
        if (markerData[j].IsNumeric)
          mapping.AddNumericInfo(
            markerData[j].Name, markerData.GetColumnDictionary(j));
        else
          mapping.AddCategoricalInfo(markerData[j].Name, markerData.GetColumnDictionary(j));          
      } 

    }

    /// <summary>
    /// Detach mapping information from the Data. 
    /// </summary>
    /// <param name="clear">clear mapping information if true</param>
    /// <returns>detached mapping object</returns>
    public 
    TableData DetachMarkerData(bool clear)
    {
      // The mapping is copied before clear is applied, so the returned table still holds the data
      // after the mapping is cleared.
      TableData markerData = ((TableData)mapping).Clone() as TableData;
      markerData.Name = this.name + ".Markers";
      if (clear) mapping.Clear();
      return markerData;
    }

    /// <summary>
    /// Attach traits data to the Data. 
    /// </summary>
    /// <param name="traitData">
    /// Traits must be stored in columns with column name indicating the time of measurement
    /// </param>
    /// <param name="append">
    /// Append traitData
    /// </param> 
    public 
    void AttachTraitData(TableData traitData, bool append)
    {
      // When append is false, all current traits are replaced. Numeric and categorical columns are
      // added through their own methods.
      if (!append)
        traits.Clear();
      for (int j=0;j<traitData.Cols;j++)
      {
        if (traitData[j].IsNumeric)
          traits.AddNumericTrait(traitData[j].Name, traitData.GetColumnDictionary(j));
        else
          traits.AddCategoricalTrait(traitData[j].Name, traitData.GetColumnDictionary(j));          
      }
    }
    /// <summary>
    /// Detach traits from Data.
    /// </summary>
    /// <param name="clear">
    /// clear traits if true
    /// </param>
    /// <returns>
    /// detached traits data
    /// </returns>
    public 
    TableData DetachTraitData(bool clear)
    {
      // The traits are copied before any clear, so clear=true does not empty the returned table.
      TableData traitData = ((TableData)traits).Clone() as TableData;
      traitData.Name = this.name + ".Traits";
      if (clear) traits.Clear();
      return traitData.Clone() as TableData;
    }


    /// <summary>
    /// Return a TableData suitable for multimap.
    /// </summary>
    /// <param name="hasGroup">True to include level-3 grouping information</param>
    /// <param name="hasPop">True to include level-2 grouping information</param>
    public 
    TableData ToTableData(bool hasGroup, bool hasPop)
    {
      // Column order is level-3 (optional), level-2 (optional), level-1, then the marker columns
      // from loci.
      TableData data = new TableData();
      data.RowHeader = "#";
      if (hasGroup) data.AddColumn(grouping.GetLevel3Column());
      if (hasPop)   data.AddColumn(grouping.GetLevel2Column());      
      data.AddColumn(grouping.GetLevel1Column());
      data.AddColumns(loci.ToTableData());      
      return data;
    }

    /// <summary>
    /// Raw data of this dataset in the form recognized by the
    /// function PGData.Load();
    /// </summary>
    public
    TableData ToRawData(bool hasLevel2)
    {
      TableData table = new TableData();
      // The output is the long format that ConvertRaw reads back: one row per (assay, marker)
      // pair. Assays form the outer loop, so the row count is AssayNo * MarkerNo.
      if (hasLevel2) table.AddColumn(new TDStringColumn("Level-2"));
      table.AddColumn(new TDStringColumn("Assay"));
      table.AddColumn(new TDStringColumn("Marker"));

      if (isHaplotypic)
        table.AddColumn(new TDStringColumn("Allele"));
      else
      {
        table.AddColumn(new TDStringColumn("Allele1"));
        table.AddColumn(new TDStringColumn("Allele2"));
      }
      
      for (int i=0;i<grouping.AssayNo;i++)
      {
        for (int j=0;j<mapping.MarkerNo;j++)
        {
          StringList row = new StringList();
          if (hasLevel2) 
            row.Add(grouping.GetOtuNameForAssay(OtuLevelType.Level2, i));
          row.Add(grouping[i]);
          row.Add(mapping[j]);
          // loci[j][i] is jth locus of ith assay 
          if(isHaplotypic)
            row.Add(loci[j][i].ToString());
          else
          {
            // Genotype cells are written as two separate allele columns, which matches the
            // 4-column raw layout.
            PGCell cell = loci[j][i];
            StringPair pair = cell.StringPair;
            row.Add(pair.First);
            row.Add(pair.Second);            
          }
          table.AddRow(row);
        }
      }

      return table;
    }



    /// <summary>
    /// Convert a raw table into a table suitable for PGData Load.
    /// </summary>
    /// <param name="table">
    /// Input PGData data read in raw format, with 3 columns if data are haplotypic 
    /// and 4 columns otherwise.
    /// </param>
    /// <returns>
    /// Return a table for PGData.Load
    /// </returns>
    public static Table ConvertRaw(Table table)
    {
      bool isHaplotypic;
      // The column count alone tells the layout: 3 columns means assay, marker, allele; 4 columns
      // means assay, marker, allele1, allele2.
      if (table.Cols == 3) isHaplotypic = true;
      else if (table.Cols == 4) isHaplotypic = false;
      else throw new PGException("PGData", "ConvertRaw", "Invalid raw table: 3 columns expected for haplotype data, "
        + " and 4 columns expected for genotype data.");

      // check to make sure the range of the grid is the cross product of all row and col values                
      Set set = new Set(SetType.SortedSet);
      for(int j=0;j<table.Rows;j++)
      {
        string assay = table[j, 0].ToString();
        string marker = table[j, 1].ToString();
        // Each (assay, marker) pair may occur only once. A repeated pair stops the conversion
        // instead of being silently overwritten.
        if (set.Add(new StringPair(assay, marker)) != 1)
          throw new PGException("PGData", "ConvertRaw", 
            "Invalid raw table: assay " + assay + "  and marker " + marker + " occured more than once.");        
      }    
      // filter the assays and markers
      string[] tmp1 = Functions.Unique(table.GetStringColumn(1));
      string[] tmp0 = Functions.Unique(table.GetStringColumn(0));
      
      // reconstruct the matrix of data
      SortedList idx1 = Dictionary.Index(tmp1);
      SortedList idx0 = Dictionary.Index(tmp0);
      
      // Pairs that are not listed stay at the missing value. For genotype data, that value is two
      // missing alleles joined by the genotype delimiter.
      string missingValue = (isHaplotypic) ? Allele.MissingString :  Allele.MissingString 
        + Genotype.AlleleDelim + Allele.MissingString;
      // The grid is one larger in each direction for the header row and header column. For
      // example, 5 assays and 10 markers give a 6 by 11 table.
      Table ret = new Table(tmp0.Length+1, tmp1.Length+1, missingValue);
      ret[0, 0] = "Assay";
      for(int j=1;j<ret.Cols;j++)
        ret[0, j] = tmp1[j-1];
      for(int j=1;j<ret.Rows;j++)
        ret[j, 0] = tmp0[j-1];

      for(int j=0;j<table.Rows;j++)
      {
        // idx0 and idx1 give 0-based positions among the unique names. The +1 skips the header row
        // and header column.
        int r = (int)idx0[table[j, 0]];
        int c = (int)idx1[table[j, 1]];
        if (isHaplotypic)
          ret[r+1, c+1] = (string)table[j, 2];
        else
        {
          string s1 = (string)table[j, 2];
          string s2 = (string)table[j, 3];
          // The two alleles are joined with Genotype.AlleleDelim, the same delimiter used for the
          // missing value above.
          ret[r+1, c+1] = (s1 + Genotype.AlleleDelim + s2);
        }
      }
      
      return ret;
    }

    /// <summary>
    /// Read a raw data file and convert to a table for PGData.Load()
    /// The ConvertRaw also saves the converted table to file.
    ///  </summary>
    ///
    /// <param name="rawFile">
    /// Data file in raw format.
    /// </param>
    ///
    /// <param name="tableFile">
    /// out parameter to store location for table file.
    /// </param>
    ///
    /// <returns>
    /// Return a table for PGData.Load.
    /// </returns>
    public static 
    Table ConvertRaw(String rawFile, out String tableFile)
    {
      Table table = Table.Load(rawFile, Constants.DefaultDelim);
      Table ret = ConvertRaw(table);
      FilePath fpath = new FilePath(rawFile);
      // The converted table is saved next to the raw file, with ".Table.txt" replacing the
      // extension. An existing file of that name is written over.
      tableFile = fpath.PathName + Constants.FileSep + fpath.FileNameNoExt + ".Table.txt";
      ret.Save(Logger.Empty, tableFile, Constants.Tab);
      return ret;
    }
 

    /// <summary>
    /// Construct a PGData from a table with the given settings.  The table should contain data according to
    /// the given settings.  For example, if isHaplotypic is false, the table
    /// would have base1 and base2 in alternate columns for the same marker.
    /// </summary>
    /// <param name="name">Name of Dataset</param>
    /// <param name="table">Data to construct PGData.</param>
    /// <param name="isHaplotypic">True for haplotypic data.</param>
    /// <param name="hasLevel2">True for Level2 grouping factors available.</param>
    /// <param name="generateID"> 
    /// True if there is no unique ID column (regardless of OTU column) in the input data file.
    /// ID is a trait, which uniquely identifies each row.  
    /// It should be the first column if there is an ID column.
    /// Example of data file below has an ID column with 
    /// the first column being id (the file actually has a tab-delimited format 
    /// instead of the one shown here that is delimited by spaces). 
    /// <code>
    /// id  Level1     Level2 Marker1 Marker2
    /// 1   Accession1 Rice   MM MM   NN NN
    /// 2   Accession2 Rice   MN NM   NM NN
    /// 3   Accession3 Rice   MM NM   NM NN
    /// 4   Accession4 Maize  NN NN   NM NN
    /// 5   Accession5 Maize  NM NM   MM NN
    /// </code> 
    /// If there is no id column, a single id column is generated from an indexing counter. 
    /// <code>
    /// 1  Accession1 Rice   MM MM   NN NN
    /// 2  Accession2 Rice   MN NM   NM NN
    /// 3  Accession3 Rice   MM NM   NM NN
    /// 4  Accession1 Maize  NN NN   NM NN
    /// 5  Accession5 Maize  NM NM   MM NN
    /// </code>
    /// </param>
    /// <param name="hasTwoColumns">
    /// True if two columns are dedicated per marker.
    /// In the unique ID example, each character is indicated in separated columns 
    /// with two columns dedicated for a single marker.  
    /// Marker1 is stored in the two columns Marker1 and Marker1.1.
    /// </param>
    /// <param name="phaseKnown">Haplotypic data or diploid data with pahse known</param> 
    /// <param name="alleleDelim">
    /// Delimiter between two alleles in an allele table.  It is not needed if hasTwoColumns is true.
    /// </param>
    /// <returns>PGData created</returns>
    public 
    static PGData Load(String name, Table table, bool isHaplotypic, 
      bool hasLevel2, bool generateID, bool hasTwoColumns, bool phaseKnown, String alleleDelim)
    {
      // When there is no level-2 column, one filled with "default" is appended to the table.
      if (!hasLevel2)
        table.Add(DirectionType.Left,Functions.New(table.Rows, "default"));
      // A generated ID is the row index as a string, inserted at column 1.
      if(generateID)
        table.InsertAt(DirectionType.MiddleColumn, 1, 
          Functions.ToStringArray(Functions.Index(table.Rows)));

      // This parity check on all columns holds for the marker columns too, because the two leading
      // grouping columns do not change parity.
      if (hasTwoColumns && (table.Cols % 2 == 1))
        throw new PGException("PGData", "Load",
          "Invalid table: at least one marker has only one column.");

      // Columns 0 and 1 are grouping; every column from 2 onward is marker data.
      Table loci = table.SubTable(SubTableType.SubColumns, Functions.Index(2, table.Cols-2));
      PGData ret = new PGData();
      // The 1 skips the header cell of each grouping column.
      ret.grouping = new Grouping(Functions.ToStringArray(1, table.Col(0)),
        Functions.ToStringArray(1, table.Col(1)));
      // The header row is removed from the loci table and used as the marker names, so only data
      // rows reach Loci.Parse.
      string[] markerList = Functions.ToStringArray(loci.Remove(DirectionType.Top));

      ret.name = name;           
      ret.loci = Loci.Parse((string[][])loci, markerList, !isHaplotypic, 
        hasTwoColumns, alleleDelim);
      // Marker names must be unique, because mapping and subsetting by name rely on them.
      if (!Functions.IsUnique(ret.loci.GetMarkerList()))
        throw new PGException("PGData", "Load",
          "Invalid table: marker names are not unqiue!");
      
      ret.mapping = new Mapping(ret.loci.GetMarkerList());

      ret.traits = new Traits(ret.grouping.GetAssayList());
      ret.isHaplotypic = isHaplotypic;
      ret.phaseKnown = phaseKnown;

      return ret;
    }

    
    /// <summary>
    /// Load a dataset with given loci table and grouping table.  The assumption of the format 
    /// of the loci file is the same as in Load(Table table, bool isHaplotypic, 
    /// bool hasLevel2, bool generateID, bool hasTwoColumns).
    /// </summary>
    public static PGData Load(String fileName, bool isHaplotypic, 
      bool hasLevel2, bool generateID, bool hasTwoColumns, bool phaseKnown, String alleleDelim)
    {
      Table table = Table.Load(fileName, " \t");
      FilePath fpath = new FilePath(fileName);
      return Load(fpath.FileNameNoExt, table, isHaplotypic, hasLevel2, generateID, hasTwoColumns,
        phaseKnown, alleleDelim);
    }

   
    /// <summary>
    /// Load a flatfile to PGData.
    /// </summary>
    /// 
    /// <param name="dataName">
    /// Name of dataset.
    /// </param>
    /// <param name="columns">
    /// First three columns must be "Level1", "Level2", "Level3" 
    /// that are coarsest, 2nd coarsest, finest levels of annotation. The allele
    /// pairs for different individuals goes into consecutive columns, and use the 
    /// delimeter Genotype.AlleleDelim between alleles in the pair to show that they are unordered. 
    /// </param>
    /// <param name="isHaplotypic">
    /// Data are haplotypic.
    /// </param> 
    /// <param name="phaseKnown">
    /// Phase known.
    /// </param> 
    /// <param name="cNumber">
    /// Number of listed categorical assay traits.
    /// </param> 
    /// <param name="qNumber">
    /// Number of listed numerical assay traits.
    /// </param> 
    /// <param name="twoColumnPerLocus">
    /// Each allele takes one column but two columns to represent each genotype. 
    /// </param>
    public static 
    PGData Load(string dataName, string[][] columns, bool isHaplotypic, bool phaseKnown,
      int cNumber, int qNumber, bool twoColumnPerLocus)
    {            
      // first load grouping factors
      PGData ret = new PGData();
      ret.name = dataName;
      ret.isHaplotypic = isHaplotypic;
      ret.phaseKnown = phaseKnown;

      // Columns are copied before TrimFront removes the header cell, so the caller's arrays are
      // left unchanged.
      string[] tmp0 = Functions.Copy(columns[0]);
      Functions.TrimFront(ref tmp0);
      string[] tmp1 = Functions.Copy(columns[1]);
      Functions.TrimFront(ref tmp1);
      string[] tmp2 = Functions.Copy(columns[2]);
      Functions.TrimFront(ref tmp2);

      ret.grouping = new Grouping(tmp0, tmp1, tmp2);      
      ret.traits = new Traits(ret.grouping.GetAssayList());

      // categorical assay traits column
      int j;      
      for (j=0;j<cNumber;j++)
      {
        string[] traitj = Functions.Copy(columns[3+j]);
        // TrimFront returns the removed header, which becomes the trait name.
        string traitName = Functions.TrimFront(ref traitj);
        ret.traits.AddCategoricalTrait(traitName, traitj);
      }
      
      // numerical assay traits column
      for (j=0;j<qNumber;j++)
      {
        string[] traitj = Functions.Copy(columns[3+cNumber+j]);
        string traitName = Functions.TrimFront(ref traitj);
        ret.traits.AddNumericTrait(traitName, 
          Functions.SafeToDoubleArray(traitj));
      }
      
      // loci columns
      string[][] loci = new string[columns.Length-3-cNumber-qNumber][];
      for(j=0;j<loci.Length;j++)
        loci[j] = columns[j+3+cNumber+qNumber];
      // The importers join the two alleles of a cell with Genotype.AlleleDelim.
      ret.loci = Loci.Parse(loci, !isHaplotypic, twoColumnPerLocus, Genotype.AlleleDelim);

      if (!Functions.IsUnique(ret.loci.GetMarkerList()))
        throw new PGException("PGData", "Load",
          "Invalid table: marker names are not unqiue!");
      ret.mapping = new Mapping(ret.loci.GetMarkerList());
      return ret;
    }
    #endregion
  }
}
