#region Using directives
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using System;
using LorriLio.Util.SNPSimulation;
using System.Windows.Forms;
#endregion
namespace LorriLio.GUI {
  public class PopulationSimulationDialog : AnalysisDialog {
    RadioButton RB_DemographyPeriods;
    GroupBox GB_Misc;
    TextBox TB_SavePath;
    JNumericBox NB_RGSeed;
    ComboBox CB_RGType;
    Label label11;
    Label label9;
    LinkLabel LL_Browse;
    Label label12;
    GroupBox GB_Output;
    GroupBox GB_Model;
    JNumericBox NB_ReplicateNo;
    TextBox TB_JobName;
    Label label10;
    Label label4;
    Label label5;
    Label label6;
    Label label7;
    Label label8;
    JNumericBox NB_GameteNo;
    JNumericBox NB_SiteNo;
    JNumericBox NB_EffectivePopulationSize;
    JNumericBox NB_RecombinationRate;
    GroupBox GB_Demography;
    RadioButton RB_ConstantDemography;
    RadioButton RB_ExponentialDemography;
    Label label2;
    TextBox TB_DemographyPeriods;
    JNumericBox NB_GrowthRate;
    CheckBox KB_SaveTrees;
    CheckBox KB_SaveNodes;
    CheckBox KB_SaveGenotypes;
    CheckBox KB_SaveHaplotypes;
    TabPage tabPage1;
    GroupBox GB_Recombination;
    GroupBox GB_Mutation;
    Label label1;
    CheckBox KB_HotspotModel;
    Label label3;
    Label label13;
    Label label14;
    Label label15;
    Label label16;
    Label label17;
    Label label18;
    Label label19;
    JNumericBox NB_FixedHotspotNo;
    JNumericBox NB_HotspotInterference;
    JNumericBox NB_HotspotHeterogeneity;
    JNumericBox NB_HotspotImprecision;
    JNumericBox NB_ExpectedHotspotNo;
    JNumericBox NB_HotspotRecombinationRate;
    JNumericBox NB_HotspotWidth;
    JNumericBox NB_MutationRate;
    RadioButton RB_ISM;
    RadioButton RB_ConstrainedSNPModel;
    RadioButton RB_SMM;
    JNumericBox NB_FrequencyCutoff;
    JNumericBox NB_FixedSNPNo;
    CheckBox KB_FixSNPNo;
        
    private System.ComponentModel.IContainer components = null;

    public PopulationSimulationDialog(Options options) : base(null, options, "PopulationSimulation", true) {
      InitializeComponent();
    }

    protected override Job GetJob() {
      IAnalysis analysis = new PopulationSimulationAnalysis();
      options["PopulationSimulation.DemographyType"].Value = "Constant";
      if(RB_ExponentialDemography.Checked) options["PopulationSimulation.DemographyType"].Value = "Exponential";
      else if(RB_DemographyPeriods.Checked) options["PopulationSimulation.DemographyType"].Value = "DemographyPeriods";
      options["PopulationSimulation.MutationType"].Value = "ISM";
      if((RB_ConstrainedSNPModel.Checked)) options["PopulationSimulation.MutationType"].Value = "ConstrainedSNPModel";
      analysis.SetContext(null, options.GetDictionary("PopulationSimulation"));
      Job job = Job.New(analysis);
      return job;
    }
    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) components.Dispose();
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
      this.GB_Misc = new System.Windows.Forms.GroupBox();
      this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
      this.TB_SavePath = new System.Windows.Forms.TextBox();
      this.LL_Browse = new System.Windows.Forms.LinkLabel();
      this.CB_RGType = new System.Windows.Forms.ComboBox();
      this.label11 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.label12 = new System.Windows.Forms.Label();
      this.GB_Model = new System.Windows.Forms.GroupBox();
      this.NB_ReplicateNo = new ZALTERO.GUI.JNumericBox();
      this.TB_JobName = new System.Windows.Forms.TextBox();
      this.label10 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.NB_GameteNo = new ZALTERO.GUI.JNumericBox();
      this.NB_SiteNo = new ZALTERO.GUI.JNumericBox();
      this.NB_EffectivePopulationSize = new ZALTERO.GUI.JNumericBox();
      this.NB_RecombinationRate = new ZALTERO.GUI.JNumericBox();
      this.GB_Demography = new System.Windows.Forms.GroupBox();
      this.RB_ConstantDemography = new System.Windows.Forms.RadioButton();
      this.RB_ExponentialDemography = new System.Windows.Forms.RadioButton();
      this.label2 = new System.Windows.Forms.Label();
      this.TB_DemographyPeriods = new System.Windows.Forms.TextBox();
      this.NB_GrowthRate = new ZALTERO.GUI.JNumericBox();
      this.RB_DemographyPeriods = new System.Windows.Forms.RadioButton();
      this.GB_Output = new System.Windows.Forms.GroupBox();
      this.KB_SaveTrees = new System.Windows.Forms.CheckBox();
      this.KB_SaveNodes = new System.Windows.Forms.CheckBox();
      this.KB_SaveGenotypes = new System.Windows.Forms.CheckBox();
      this.KB_SaveHaplotypes = new System.Windows.Forms.CheckBox();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.GB_Recombination = new System.Windows.Forms.GroupBox();
      this.NB_HotspotInterference = new ZALTERO.GUI.JNumericBox();
      this.NB_HotspotHeterogeneity = new ZALTERO.GUI.JNumericBox();
      this.NB_HotspotImprecision = new ZALTERO.GUI.JNumericBox();
      this.NB_ExpectedHotspotNo = new ZALTERO.GUI.JNumericBox();
      this.NB_HotspotRecombinationRate = new ZALTERO.GUI.JNumericBox();
      this.label1 = new System.Windows.Forms.Label();
      this.KB_HotspotModel = new System.Windows.Forms.CheckBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label13 = new System.Windows.Forms.Label();
      this.label14 = new System.Windows.Forms.Label();
      this.label15 = new System.Windows.Forms.Label();
      this.label16 = new System.Windows.Forms.Label();
      this.label17 = new System.Windows.Forms.Label();
      this.NB_FixedHotspotNo = new ZALTERO.GUI.JNumericBox();
      this.NB_HotspotWidth = new ZALTERO.GUI.JNumericBox();
      this.GB_Mutation = new System.Windows.Forms.GroupBox();
      this.NB_FrequencyCutoff = new ZALTERO.GUI.JNumericBox();
      this.NB_MutationRate = new ZALTERO.GUI.JNumericBox();
      this.RB_ISM = new System.Windows.Forms.RadioButton();
      this.RB_ConstrainedSNPModel = new System.Windows.Forms.RadioButton();
      this.RB_SMM = new System.Windows.Forms.RadioButton();
      this.KB_FixSNPNo = new System.Windows.Forms.CheckBox();
      this.label19 = new System.Windows.Forms.Label();
      this.label18 = new System.Windows.Forms.Label();
      this.NB_FixedSNPNo = new ZALTERO.GUI.JNumericBox();
      this.tabControl.SuspendLayout();
      this.TP_First.SuspendLayout();
      this.GB_Misc.SuspendLayout();
      this.GB_Model.SuspendLayout();
      this.GB_Demography.SuspendLayout();
      this.GB_Output.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.GB_Recombination.SuspendLayout();
      this.GB_Mutation.SuspendLayout();
      // 
      // tabControl
      // 
      this.tabControl.Controls.Add(this.tabPage1);
      this.tabControl.ItemSize = new System.Drawing.Size(49, 18);
      this.tabControl.Name = "tabControl";
      this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
      this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
      // 
      // TP_First
      // 
      this.TP_First.Controls.Add(this.GB_Output);
      this.TP_First.Controls.Add(this.GB_Demography);
      this.TP_First.Controls.Add(this.GB_Model);
      this.TP_First.Controls.Add(this.GB_Misc);
      this.TP_First.Name = "TP_First";
      this.TP_First.Text = "General";
      // 
      // loggerViewer
      // 
      this.loggerViewer.Name = "loggerViewer";
      // 
      // B_Submit
      // 
      this.B_Submit.Name = "B_Submit";
      // 
      // B_Pause
      // 
      this.B_Pause.Name = "B_Pause";
      // 
      // B_Log
      // 
      this.B_Log.Name = "B_Log";
      this.B_Log.Text = ">> Show log";
      // 
      // LL_ToolTip
      // 
      this.LL_ToolTip.Name = "LL_ToolTip";
      // 
      // B_Close
      // 
      this.B_Close.Name = "B_Close";
      // 
      // GB_Misc
      // 
      this.GB_Misc.Controls.Add(this.NB_RGSeed);
      this.GB_Misc.Controls.Add(this.TB_SavePath);
      this.GB_Misc.Controls.Add(this.LL_Browse);
      this.GB_Misc.Controls.Add(this.CB_RGType);
      this.GB_Misc.Controls.Add(this.label11);
      this.GB_Misc.Controls.Add(this.label9);
      this.GB_Misc.Controls.Add(this.label12);
      this.GB_Misc.Location = new System.Drawing.Point(8, 176);
      this.GB_Misc.Name = "GB_Misc";
      this.GB_Misc.Size = new System.Drawing.Size(224, 112);
      this.GB_Misc.TabIndex = 20;
      this.GB_Misc.TabStop = false;
      this.GB_Misc.Text = "Misc";
      // 
      // NB_RGSeed
      // 
      this.NB_RGSeed.Location = new System.Drawing.Point(144, 42);
      this.NB_RGSeed.Maximum = 0;
      this.NB_RGSeed.Minimum = 0;
      this.NB_RGSeed.Name = "NB_RGSeed";
      this.NB_RGSeed.Precision = 0;
      this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
      this.NB_RGSeed.TabIndex = 13;
      this.NB_RGSeed.Text = "0";
      this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_RGSeed.Value = 0;
      // 
      // TB_SavePath
      // 
      this.TB_SavePath.Location = new System.Drawing.Point(10, 80);
      this.TB_SavePath.Name = "TB_SavePath";
      this.TB_SavePath.ReadOnly = true;
      this.TB_SavePath.Size = new System.Drawing.Size(198, 20);
      this.TB_SavePath.TabIndex = 11;
      this.TB_SavePath.Text = "textBox1";
      // 
      // LL_Browse
      // 
      this.LL_Browse.Location = new System.Drawing.Point(128, 64);
      this.LL_Browse.Name = "LL_Browse";
      this.LL_Browse.Size = new System.Drawing.Size(48, 23);
      this.LL_Browse.TabIndex = 12;
      this.LL_Browse.TabStop = true;
      this.LL_Browse.Text = "Browse";
      this.LL_Browse.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Browse_LinkClicked);
      // 
      // CB_RGType
      // 
      this.CB_RGType.DropDownStyle = ComboBoxStyle.DropDownList;
      this.CB_RGType.Location = new System.Drawing.Point(144, 16);
      this.CB_RGType.Name = "CB_RGType";
      this.CB_RGType.Size = new System.Drawing.Size(64, 21);
      this.CB_RGType.TabIndex = 10;
      // 
      // label11
      // 
      this.label11.Location = new System.Drawing.Point(8, 43);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(127, 14);
      this.label11.TabIndex = 9;
      this.label11.Text = "Random generator seed";
      // 
      // label9
      // 
      this.label9.Location = new System.Drawing.Point(8, 19);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(127, 14);
      this.label9.TabIndex = 9;
      this.label9.Text = "Random generator type";
      // 
      // label12
      // 
      this.label12.Location = new System.Drawing.Point(8, 64);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(127, 14);
      this.label12.TabIndex = 9;
      this.label12.Text = "Save results in path";
      // 
      // GB_Model
      // 
      this.GB_Model.Controls.Add(this.NB_ReplicateNo);
      this.GB_Model.Controls.Add(this.TB_JobName);
      this.GB_Model.Controls.Add(this.label10);
      this.GB_Model.Controls.Add(this.label4);
      this.GB_Model.Controls.Add(this.label5);
      this.GB_Model.Controls.Add(this.label6);
      this.GB_Model.Controls.Add(this.label7);
      this.GB_Model.Controls.Add(this.label8);
      this.GB_Model.Controls.Add(this.NB_GameteNo);
      this.GB_Model.Controls.Add(this.NB_SiteNo);
      this.GB_Model.Controls.Add(this.NB_EffectivePopulationSize);
      this.GB_Model.Controls.Add(this.NB_RecombinationRate);
      this.GB_Model.Location = new System.Drawing.Point(8, 8);
      this.GB_Model.Name = "GB_Model";
      this.GB_Model.Size = new System.Drawing.Size(224, 168);
      this.GB_Model.TabIndex = 19;
      this.GB_Model.TabStop = false;
      this.GB_Model.Text = "Model";
      // 
      // NB_ReplicateNo
      // 
      this.NB_ReplicateNo.Location = new System.Drawing.Point(144, 44);
      this.NB_ReplicateNo.Maximum = 0;
      this.NB_ReplicateNo.Minimum = 0;
      this.NB_ReplicateNo.Name = "NB_ReplicateNo";
      this.NB_ReplicateNo.Precision = 0;
      this.NB_ReplicateNo.Size = new System.Drawing.Size(64, 20);
      this.NB_ReplicateNo.TabIndex = 16;
      this.NB_ReplicateNo.Text = "0";
      this.NB_ReplicateNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_ReplicateNo.Value = 0;
      // 
      // TB_JobName
      // 
      this.TB_JobName.Location = new System.Drawing.Point(144, 19);
      this.TB_JobName.Name = "TB_JobName";
      this.TB_JobName.Size = new System.Drawing.Size(64, 20);
      this.TB_JobName.TabIndex = 15;
      this.TB_JobName.Text = "textBox1";
      // 
      // label10
      // 
      this.label10.Location = new System.Drawing.Point(8, 22);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(127, 14);
      this.label10.TabIndex = 14;
      this.label10.Text = "Job name";
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(8, 46);
      this.label4.Name = "label4";
      this.label4.TabIndex = 0;
      this.label4.Text = "Replicate No.";
      // 
      // label5
      // 
      this.label5.Location = new System.Drawing.Point(7, 68);
      this.label5.Name = "label5";
      this.label5.TabIndex = 0;
      this.label5.Text = "Gamete No.";
      // 
      // label6
      // 
      this.label6.Location = new System.Drawing.Point(7, 92);
      this.label6.Name = "label6";
      this.label6.TabIndex = 0;
      this.label6.Text = "Site No.";
      // 
      // label7
      // 
      this.label7.Location = new System.Drawing.Point(7, 116);
      this.label7.Name = "label7";
      this.label7.TabIndex = 0;
      this.label7.Text = "Effective Pop. Size";
      // 
      // label8
      // 
      this.label8.Location = new System.Drawing.Point(7, 140);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(112, 23);
      this.label8.TabIndex = 0;
      this.label8.Text = "Recombination rate";
      // 
      // NB_GameteNo
      // 
      this.NB_GameteNo.Location = new System.Drawing.Point(144, 64);
      this.NB_GameteNo.Maximum = 0;
      this.NB_GameteNo.Minimum = 0;
      this.NB_GameteNo.Name = "NB_GameteNo";
      this.NB_GameteNo.Precision = 0;
      this.NB_GameteNo.Size = new System.Drawing.Size(64, 20);
      this.NB_GameteNo.TabIndex = 16;
      this.NB_GameteNo.Text = "0";
      this.NB_GameteNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_GameteNo.Value = 0;
      // 
      // NB_SiteNo
      // 
      this.NB_SiteNo.Location = new System.Drawing.Point(144, 88);
      this.NB_SiteNo.Maximum = 0;
      this.NB_SiteNo.Minimum = 0;
      this.NB_SiteNo.Name = "NB_SiteNo";
      this.NB_SiteNo.Precision = 0;
      this.NB_SiteNo.Size = new System.Drawing.Size(64, 20);
      this.NB_SiteNo.TabIndex = 16;
      this.NB_SiteNo.Text = "0";
      this.NB_SiteNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_SiteNo.Value = 0;
      // 
      // NB_EffectivePopulationSize
      // 
      this.NB_EffectivePopulationSize.Location = new System.Drawing.Point(144, 112);
      this.NB_EffectivePopulationSize.Maximum = 0;
      this.NB_EffectivePopulationSize.Minimum = 0;
      this.NB_EffectivePopulationSize.Name = "NB_EffectivePopulationSize";
      this.NB_EffectivePopulationSize.Precision = 0;
      this.NB_EffectivePopulationSize.Size = new System.Drawing.Size(64, 20);
      this.NB_EffectivePopulationSize.TabIndex = 16;
      this.NB_EffectivePopulationSize.Text = "0";
      this.NB_EffectivePopulationSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_EffectivePopulationSize.Value = 0;
      // 
      // NB_RecombinationRate
      // 
      this.NB_RecombinationRate.Location = new System.Drawing.Point(144, 136);
      this.NB_RecombinationRate.Maximum = 0;
      this.NB_RecombinationRate.Minimum = 0;
      this.NB_RecombinationRate.Name = "NB_RecombinationRate";
      this.NB_RecombinationRate.Precision = 0;
      this.NB_RecombinationRate.Size = new System.Drawing.Size(64, 20);
      this.NB_RecombinationRate.TabIndex = 16;
      this.NB_RecombinationRate.Text = "0";
      this.NB_RecombinationRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_RecombinationRate.Value = 0;
      // 
      // GB_Demography
      // 
      this.GB_Demography.Controls.Add(this.RB_ConstantDemography);
      this.GB_Demography.Controls.Add(this.RB_ExponentialDemography);
      this.GB_Demography.Controls.Add(this.label2);
      this.GB_Demography.Controls.Add(this.TB_DemographyPeriods);
      this.GB_Demography.Controls.Add(this.NB_GrowthRate);
      this.GB_Demography.Controls.Add(this.RB_DemographyPeriods);
      this.GB_Demography.Location = new System.Drawing.Point(240, 8);
      this.GB_Demography.Name = "GB_Demography";
      this.GB_Demography.Size = new System.Drawing.Size(216, 168);
      this.GB_Demography.TabIndex = 0;
      this.GB_Demography.TabStop = false;
      this.GB_Demography.Text = "Demography";
      // 
      // RB_ConstantDemography
      // 
      this.RB_ConstantDemography.Checked = true;
      this.RB_ConstantDemography.Location = new System.Drawing.Point(10, 16);
      this.RB_ConstantDemography.Name = "RB_ConstantDemography";
      this.RB_ConstantDemography.Size = new System.Drawing.Size(198, 24);
      this.RB_ConstantDemography.TabIndex = 0;
      this.RB_ConstantDemography.TabStop = true;
      this.RB_ConstantDemography.Text = "Constant population size";
      // 
      // RB_ExponentialDemography
      // 
      this.RB_ExponentialDemography.Location = new System.Drawing.Point(10, 40);
      this.RB_ExponentialDemography.Name = "RB_ExponentialDemography";
      this.RB_ExponentialDemography.Size = new System.Drawing.Size(198, 24);
      this.RB_ExponentialDemography.TabIndex = 0;
      this.RB_ExponentialDemography.Text = "Exponential growth";
      this.RB_ExponentialDemography.CheckedChanged += new System.EventHandler(this.RB_ExponentialDemography_CheckedChanged);
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(24, 66);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(80, 16);
      this.label2.TabIndex = 1;
      this.label2.Text = "Growth rate";
      // 
      // TB_DemographyPeriods
      // 
      this.TB_DemographyPeriods.Enabled = false;
      this.TB_DemographyPeriods.Location = new System.Drawing.Point(24, 104);
      this.TB_DemographyPeriods.Multiline = true;
      this.TB_DemographyPeriods.Name = "TB_DemographyPeriods";
      this.TB_DemographyPeriods.Size = new System.Drawing.Size(184, 56);
      this.TB_DemographyPeriods.TabIndex = 15;
      this.TB_DemographyPeriods.Text = "textBox1";
      // 
      // NB_GrowthRate
      // 
      this.NB_GrowthRate.Enabled = false;
      this.NB_GrowthRate.Location = new System.Drawing.Point(144, 64);
      this.NB_GrowthRate.Maximum = 0;
      this.NB_GrowthRate.Minimum = 0;
      this.NB_GrowthRate.Name = "NB_GrowthRate";
      this.NB_GrowthRate.Precision = 0;
      this.NB_GrowthRate.Size = new System.Drawing.Size(56, 20);
      this.NB_GrowthRate.TabIndex = 13;
      this.NB_GrowthRate.Text = "0";
      this.NB_GrowthRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_GrowthRate.Value = 0;
      // 
      // RB_DemographyPeriods
      // 
      this.RB_DemographyPeriods.Location = new System.Drawing.Point(9, 80);
      this.RB_DemographyPeriods.Name = "RB_DemographyPeriods";
      this.RB_DemographyPeriods.Size = new System.Drawing.Size(198, 24);
      this.RB_DemographyPeriods.TabIndex = 0;
      this.RB_DemographyPeriods.Text = "Demography periods";
      this.RB_DemographyPeriods.CheckedChanged += new System.EventHandler(this.RB_DemographyPeriods_CheckedChanged);
      // 
      // GB_Output
      // 
      this.GB_Output.Controls.Add(this.KB_SaveTrees);
      this.GB_Output.Controls.Add(this.KB_SaveNodes);
      this.GB_Output.Controls.Add(this.KB_SaveGenotypes);
      this.GB_Output.Controls.Add(this.KB_SaveHaplotypes);
      this.GB_Output.Location = new System.Drawing.Point(240, 176);
      this.GB_Output.Name = "GB_Output";
      this.GB_Output.Size = new System.Drawing.Size(216, 112);
      this.GB_Output.TabIndex = 1;
      this.GB_Output.TabStop = false;
      this.GB_Output.Text = "Output";
      // 
      // KB_SaveTrees
      // 
      this.KB_SaveTrees.Location = new System.Drawing.Point(10, 14);
      this.KB_SaveTrees.Name = "KB_SaveTrees";
      this.KB_SaveTrees.Size = new System.Drawing.Size(168, 24);
      this.KB_SaveTrees.TabIndex = 0;
      this.KB_SaveTrees.Text = "checkBox1";
      // 
      // KB_SaveNodes
      // 
      this.KB_SaveNodes.Location = new System.Drawing.Point(10, 38);
      this.KB_SaveNodes.Name = "KB_SaveNodes";
      this.KB_SaveNodes.Size = new System.Drawing.Size(168, 24);
      this.KB_SaveNodes.TabIndex = 0;
      this.KB_SaveNodes.Text = "checkBox1";
      // 
      // KB_SaveGenotypes
      // 
      this.KB_SaveGenotypes.Location = new System.Drawing.Point(10, 62);
      this.KB_SaveGenotypes.Name = "KB_SaveGenotypes";
      this.KB_SaveGenotypes.Size = new System.Drawing.Size(168, 24);
      this.KB_SaveGenotypes.TabIndex = 0;
      this.KB_SaveGenotypes.Text = "checkBox1";
      // 
      // KB_SaveHaplotypes
      // 
      this.KB_SaveHaplotypes.Location = new System.Drawing.Point(10, 89);
      this.KB_SaveHaplotypes.Name = "KB_SaveHaplotypes";
      this.KB_SaveHaplotypes.Size = new System.Drawing.Size(168, 16);
      this.KB_SaveHaplotypes.TabIndex = 0;
      this.KB_SaveHaplotypes.Text = "checkBox1";
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.GB_Recombination);
      this.tabPage1.Controls.Add(this.GB_Mutation);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size(464, 294);
      this.tabPage1.TabIndex = 1;
      this.tabPage1.Text = "Recombination/Mutation";
      // 
      // GB_Recombination
      // 
      this.GB_Recombination.Controls.Add(this.NB_HotspotInterference);
      this.GB_Recombination.Controls.Add(this.NB_HotspotHeterogeneity);
      this.GB_Recombination.Controls.Add(this.NB_HotspotImprecision);
      this.GB_Recombination.Controls.Add(this.NB_ExpectedHotspotNo);
      this.GB_Recombination.Controls.Add(this.NB_HotspotRecombinationRate);
      this.GB_Recombination.Controls.Add(this.label1);
      this.GB_Recombination.Controls.Add(this.KB_HotspotModel);
      this.GB_Recombination.Controls.Add(this.label3);
      this.GB_Recombination.Controls.Add(this.label13);
      this.GB_Recombination.Controls.Add(this.label14);
      this.GB_Recombination.Controls.Add(this.label15);
      this.GB_Recombination.Controls.Add(this.label16);
      this.GB_Recombination.Controls.Add(this.label17);
      this.GB_Recombination.Controls.Add(this.NB_FixedHotspotNo);
      this.GB_Recombination.Controls.Add(this.NB_HotspotWidth);
      this.GB_Recombination.Location = new System.Drawing.Point(8, 8);
      this.GB_Recombination.Name = "GB_Recombination";
      this.GB_Recombination.Size = new System.Drawing.Size(216, 280);
      this.GB_Recombination.TabIndex = 0;
      this.GB_Recombination.TabStop = false;
      this.GB_Recombination.Text = "Recombination";
      // 
      // NB_HotspotInterference
      // 
      this.NB_HotspotInterference.Enabled = false;
      this.NB_HotspotInterference.Location = new System.Drawing.Point(144, 192);
      this.NB_HotspotInterference.Maximum = 0;
      this.NB_HotspotInterference.Minimum = 0;
      this.NB_HotspotInterference.Name = "NB_HotspotInterference";
      this.NB_HotspotInterference.Precision = 0;
      this.NB_HotspotInterference.Size = new System.Drawing.Size(64, 20);
      this.NB_HotspotInterference.TabIndex = 3;
      this.NB_HotspotInterference.Text = "0";
      this.NB_HotspotInterference.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_HotspotInterference.Value = 0;
      // 
      // NB_HotspotHeterogeneity
      // 
      this.NB_HotspotHeterogeneity.Enabled = false;
      this.NB_HotspotHeterogeneity.Location = new System.Drawing.Point(144, 168);
      this.NB_HotspotHeterogeneity.Maximum = 0;
      this.NB_HotspotHeterogeneity.Minimum = 0;
      this.NB_HotspotHeterogeneity.Name = "NB_HotspotHeterogeneity";
      this.NB_HotspotHeterogeneity.Precision = 0;
      this.NB_HotspotHeterogeneity.Size = new System.Drawing.Size(64, 20);
      this.NB_HotspotHeterogeneity.TabIndex = 3;
      this.NB_HotspotHeterogeneity.Text = "0";
      this.NB_HotspotHeterogeneity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_HotspotHeterogeneity.Value = 0;
      // 
      // NB_HotspotImprecision
      // 
      this.NB_HotspotImprecision.Enabled = false;
      this.NB_HotspotImprecision.Location = new System.Drawing.Point(144, 120);
      this.NB_HotspotImprecision.Maximum = 0;
      this.NB_HotspotImprecision.Minimum = 0;
      this.NB_HotspotImprecision.Name = "NB_HotspotImprecision";
      this.NB_HotspotImprecision.Precision = 0;
      this.NB_HotspotImprecision.Size = new System.Drawing.Size(64, 20);
      this.NB_HotspotImprecision.TabIndex = 3;
      this.NB_HotspotImprecision.Text = "0";
      this.NB_HotspotImprecision.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_HotspotImprecision.Value = 0;
      // 
      // NB_ExpectedHotspotNo
      // 
      this.NB_ExpectedHotspotNo.Enabled = false;
      this.NB_ExpectedHotspotNo.Location = new System.Drawing.Point(144, 96);
      this.NB_ExpectedHotspotNo.Maximum = 0;
      this.NB_ExpectedHotspotNo.Minimum = 0;
      this.NB_ExpectedHotspotNo.Name = "NB_ExpectedHotspotNo";
      this.NB_ExpectedHotspotNo.Precision = 0;
      this.NB_ExpectedHotspotNo.Size = new System.Drawing.Size(64, 20);
      this.NB_ExpectedHotspotNo.TabIndex = 3;
      this.NB_ExpectedHotspotNo.Text = "0";
      this.NB_ExpectedHotspotNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_ExpectedHotspotNo.Value = 0;
      // 
      // NB_HotspotRecombinationRate
      // 
      this.NB_HotspotRecombinationRate.Enabled = false;
      this.NB_HotspotRecombinationRate.Location = new System.Drawing.Point(144, 48);
      this.NB_HotspotRecombinationRate.Maximum = 0;
      this.NB_HotspotRecombinationRate.Minimum = 0;
      this.NB_HotspotRecombinationRate.Name = "NB_HotspotRecombinationRate";
      this.NB_HotspotRecombinationRate.Precision = 0;
      this.NB_HotspotRecombinationRate.Size = new System.Drawing.Size(64, 20);
      this.NB_HotspotRecombinationRate.TabIndex = 3;
      this.NB_HotspotRecombinationRate.Text = "0";
      this.NB_HotspotRecombinationRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_HotspotRecombinationRate.Value = 0;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 48);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(88, 23);
      this.label1.TabIndex = 1;
      this.label1.Text = "Hotspot rec. rate";
      // 
      // KB_HotspotModel
      // 
      this.KB_HotspotModel.Location = new System.Drawing.Point(10, 17);
      this.KB_HotspotModel.Name = "KB_HotspotModel";
      this.KB_HotspotModel.Size = new System.Drawing.Size(190, 24);
      this.KB_HotspotModel.TabIndex = 0;
      this.KB_HotspotModel.Text = "checkBox1";
      this.KB_HotspotModel.CheckedChanged += new System.EventHandler(this.KB_HotspotModel_CheckedChanged);
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(8, 74);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(104, 23);
      this.label3.TabIndex = 1;
      this.label3.Text = "Hotspot No. (Fixed)";
      // 
      // label13
      // 
      this.label13.Location = new System.Drawing.Point(8, 98);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(128, 23);
      this.label13.TabIndex = 1;
      this.label13.Text = "Hotspot No. (Mean)";
      // 
      // label14
      // 
      this.label14.Location = new System.Drawing.Point(8, 122);
      this.label14.Name = "label14";
      this.label14.Size = new System.Drawing.Size(112, 23);
      this.label14.TabIndex = 1;
      this.label14.Text = "Hotspot imprecision";
      // 
      // label15
      // 
      this.label15.Location = new System.Drawing.Point(8, 146);
      this.label15.Name = "label15";
      this.label15.Size = new System.Drawing.Size(88, 23);
      this.label15.TabIndex = 1;
      this.label15.Text = "Hotspot width";
      // 
      // label16
      // 
      this.label16.Location = new System.Drawing.Point(8, 170);
      this.label16.Name = "label16";
      this.label16.Size = new System.Drawing.Size(120, 23);
      this.label16.TabIndex = 1;
      this.label16.Text = "Hotspot heterogeneity";
      // 
      // label17
      // 
      this.label17.Location = new System.Drawing.Point(8, 195);
      this.label17.Name = "label17";
      this.label17.Size = new System.Drawing.Size(120, 23);
      this.label17.TabIndex = 1;
      this.label17.Text = "Hotspot interference";
      // 
      // NB_FixedHotspotNo
      // 
      this.NB_FixedHotspotNo.Enabled = false;
      this.NB_FixedHotspotNo.Location = new System.Drawing.Point(144, 72);
      this.NB_FixedHotspotNo.Maximum = 0;
      this.NB_FixedHotspotNo.Minimum = 0;
      this.NB_FixedHotspotNo.Name = "NB_FixedHotspotNo";
      this.NB_FixedHotspotNo.Precision = 0;
      this.NB_FixedHotspotNo.Size = new System.Drawing.Size(64, 20);
      this.NB_FixedHotspotNo.TabIndex = 3;
      this.NB_FixedHotspotNo.Text = "0";
      this.NB_FixedHotspotNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_FixedHotspotNo.Value = 0;
      // 
      // NB_HotspotWidth
      // 
      this.NB_HotspotWidth.Enabled = false;
      this.NB_HotspotWidth.Location = new System.Drawing.Point(144, 144);
      this.NB_HotspotWidth.Maximum = 0;
      this.NB_HotspotWidth.Minimum = 0;
      this.NB_HotspotWidth.Name = "NB_HotspotWidth";
      this.NB_HotspotWidth.Precision = 0;
      this.NB_HotspotWidth.Size = new System.Drawing.Size(64, 20);
      this.NB_HotspotWidth.TabIndex = 3;
      this.NB_HotspotWidth.Text = "0";
      this.NB_HotspotWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_HotspotWidth.Value = 0;
      // 
      // GB_Mutation
      // 
      this.GB_Mutation.Controls.Add(this.NB_FrequencyCutoff);
      this.GB_Mutation.Controls.Add(this.NB_MutationRate);
      this.GB_Mutation.Controls.Add(this.RB_ISM);
      this.GB_Mutation.Controls.Add(this.RB_ConstrainedSNPModel);
      this.GB_Mutation.Controls.Add(this.RB_SMM);
      this.GB_Mutation.Controls.Add(this.KB_FixSNPNo);
      this.GB_Mutation.Controls.Add(this.label19);
      this.GB_Mutation.Controls.Add(this.label18);
      this.GB_Mutation.Controls.Add(this.NB_FixedSNPNo);
      this.GB_Mutation.Location = new System.Drawing.Point(232, 8);
      this.GB_Mutation.Name = "GB_Mutation";
      this.GB_Mutation.Size = new System.Drawing.Size(224, 280);
      this.GB_Mutation.TabIndex = 0;
      this.GB_Mutation.TabStop = false;
      this.GB_Mutation.Text = "Mutation";
      // 
      // NB_FrequencyCutoff
      // 
      this.NB_FrequencyCutoff.Enabled = false;
      this.NB_FrequencyCutoff.Location = new System.Drawing.Point(152, 112);
      this.NB_FrequencyCutoff.Maximum = 0;
      this.NB_FrequencyCutoff.Minimum = 0;
      this.NB_FrequencyCutoff.Name = "NB_FrequencyCutoff";
      this.NB_FrequencyCutoff.Precision = 0;
      this.NB_FrequencyCutoff.Size = new System.Drawing.Size(64, 20);
      this.NB_FrequencyCutoff.TabIndex = 5;
      this.NB_FrequencyCutoff.Text = "0";
      this.NB_FrequencyCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_FrequencyCutoff.Value = 0;
      // 
      // NB_MutationRate
      // 
      this.NB_MutationRate.Location = new System.Drawing.Point(152, 19);
      this.NB_MutationRate.Maximum = 0;
      this.NB_MutationRate.Minimum = 0;
      this.NB_MutationRate.Name = "NB_MutationRate";
      this.NB_MutationRate.Precision = 0;
      this.NB_MutationRate.Size = new System.Drawing.Size(64, 20);
      this.NB_MutationRate.TabIndex = 5;
      this.NB_MutationRate.Text = "0";
      this.NB_MutationRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_MutationRate.Value = 0;
      // 
      // RB_ISM
      // 
      this.RB_ISM.Checked = true;
      this.RB_ISM.Location = new System.Drawing.Point(10, 40);
      this.RB_ISM.Name = "RB_ISM";
      this.RB_ISM.Size = new System.Drawing.Size(184, 24);
      this.RB_ISM.TabIndex = 0;
      this.RB_ISM.TabStop = true;
      this.RB_ISM.Text = "Infinite site model (SNP)";
      this.RB_ISM.CheckedChanged += new System.EventHandler(this.RB_ISM_CheckedChanged);
      // 
      // RB_ConstrainedSNPModel
      // 
      this.RB_ConstrainedSNPModel.Location = new System.Drawing.Point(10, 88);
      this.RB_ConstrainedSNPModel.Name = "RB_ConstrainedSNPModel";
      this.RB_ConstrainedSNPModel.Size = new System.Drawing.Size(200, 24);
      this.RB_ConstrainedSNPModel.TabIndex = 0;
      this.RB_ConstrainedSNPModel.Text = "Constrained SNP model (SNP)";
      this.RB_ConstrainedSNPModel.CheckedChanged += new System.EventHandler(this.RB_ConstrainedSNPModel_CheckedChanged);
      // 
      // RB_SMM
      // 
      this.RB_SMM.Enabled = false;
      this.RB_SMM.Location = new System.Drawing.Point(8, 136);
      this.RB_SMM.Name = "RB_SMM";
      this.RB_SMM.Size = new System.Drawing.Size(200, 24);
      this.RB_SMM.TabIndex = 0;
      this.RB_SMM.Text = "Stepwise mutation model (SSR)";
      // 
      // KB_FixSNPNo
      // 
      this.KB_FixSNPNo.Location = new System.Drawing.Point(27, 64);
      this.KB_FixSNPNo.Name = "KB_FixSNPNo";
      this.KB_FixSNPNo.Size = new System.Drawing.Size(117, 24);
      this.KB_FixSNPNo.TabIndex = 0;
      this.KB_FixSNPNo.Text = "checkBox1";
      this.KB_FixSNPNo.CheckedChanged += new System.EventHandler(this.KB_FixSNPNo_CheckedChanged);
      // 
      // label19
      // 
      this.label19.Location = new System.Drawing.Point(25, 114);
      this.label19.Name = "label19";
      this.label19.Size = new System.Drawing.Size(128, 23);
      this.label19.TabIndex = 3;
      this.label19.Text = "Minor allele freq. \u003e";
      // 
      // label18
      // 
      this.label18.Location = new System.Drawing.Point(24, 22);
      this.label18.Name = "label18";
      this.label18.Size = new System.Drawing.Size(79, 23);
      this.label18.TabIndex = 3;
      this.label18.Text = "Mutation rate";
      // 
      // NB_FixedSNPNo
      // 
      this.NB_FixedSNPNo.Enabled = false;
      this.NB_FixedSNPNo.Location = new System.Drawing.Point(152, 65);
      this.NB_FixedSNPNo.Maximum = 0;
      this.NB_FixedSNPNo.Minimum = 0;
      this.NB_FixedSNPNo.Name = "NB_FixedSNPNo";
      this.NB_FixedSNPNo.Precision = 0;
      this.NB_FixedSNPNo.Size = new System.Drawing.Size(64, 20);
      this.NB_FixedSNPNo.TabIndex = 5;
      this.NB_FixedSNPNo.Text = "0";
      this.NB_FixedSNPNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.NB_FixedSNPNo.Value = 0;
      // 
      // PopulationSimulationDialog
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(490, 366);
      this.Name = "PopulationSimulationDialog";
      this.Text = "Population Data Simulator";
      this.Load += new System.EventHandler(this.PopulationSimulationDialog_Load);
      this.tabControl.ResumeLayout(false);
      this.TP_First.ResumeLayout(false);
      this.GB_Misc.ResumeLayout(false);
      this.GB_Model.ResumeLayout(false);
      this.GB_Demography.ResumeLayout(false);
      this.GB_Output.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.GB_Recombination.ResumeLayout(false);
      this.GB_Mutation.ResumeLayout(false);

    }

    private void RB_DemographyPeriods_CheckedChanged(object sender, System.EventArgs e) {
      this.TB_DemographyPeriods.Enabled = this.RB_DemographyPeriods.Checked;
    }

    private void RB_ExponentialDemography_CheckedChanged(object sender, System.EventArgs e) { 
      this.NB_GrowthRate.Enabled = this.RB_ExponentialDemography.Checked;
    }

    private void KB_HotspotModel_CheckedChanged(object sender, System.EventArgs e) {
      this.NB_HotspotHeterogeneity.Enabled = this.KB_HotspotModel.Checked;
      this.NB_HotspotImprecision.Enabled = this.KB_HotspotModel.Checked;
      this.NB_HotspotInterference.Enabled = this.KB_HotspotModel.Checked;
      this.NB_HotspotRecombinationRate.Enabled = this.KB_HotspotModel.Checked;
      this.NB_HotspotWidth.Enabled = this.KB_HotspotModel.Checked;
      this.NB_FixedHotspotNo.Enabled = this.KB_HotspotModel.Checked;
      this.NB_ExpectedHotspotNo.Enabled = this.KB_HotspotModel.Checked;
    }

    private void LL_Browse_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
      FolderBrowserDialog dlg = new FolderBrowserDialog();
      if(dlg.ShowDialog()==DialogResult.OK) this.TB_SavePath.Text = dlg.SelectedPath;
    }

    private void KB_FixSNPNo_CheckedChanged(object sender, System.EventArgs e) {
      this.NB_FixedSNPNo.Enabled = RB_ISM.Checked && KB_FixSNPNo.Checked;
    }

    private void RB_ISM_CheckedChanged(object sender, System.EventArgs e) {
      this.KB_FixSNPNo.Enabled = RB_ISM.Checked;
      this.NB_FixedSNPNo.Enabled = RB_ISM.Checked && KB_FixSNPNo.Checked;
    }

    private void RB_ConstrainedSNPModel_CheckedChanged(object sender, System.EventArgs e) {
      this.NB_FrequencyCutoff.Enabled = RB_ConstrainedSNPModel.Checked;
    }

    private void PopulationSimulationDialog_Load(object sender, System.EventArgs e) {
      switch(this.options.GetString("PopulationSimulation.DemographyType")) {
        case "Constant": this.RB_ConstantDemography.Checked = true; this.RB_ExponentialDemography.Checked = false; this.RB_DemographyPeriods.Checked = false; break;
        case "Exponential": this.RB_ConstantDemography.Checked = false; this.RB_ExponentialDemography.Checked = true; this.RB_DemographyPeriods.Checked = false; break;
        case "DemographyPeriods": this.RB_ConstantDemography.Checked = false; this.RB_ExponentialDemography.Checked = false; this.RB_DemographyPeriods.Checked = true; break;
      }
      switch(this.options.GetString("PopulationSimulation.MutationType")) {
        case "ISM": this.RB_ISM.Checked = true; this.RB_ConstrainedSNPModel.Checked = false; break;
        case "ConstrainedSNPModel": this.RB_ISM.Checked = false; this.RB_ConstrainedSNPModel.Checked = true; break;
      }
    }
  }
}
