/*
 * A Windows Forms dialog that gathers settings for a trio haplotype analysis and turns them into a
 * job. On load it restores the family-order choice and the order-versus-name layout from options.
 * Handlers on the layout radio button, the bootstrap check box and the initialization method combo
 * keep dependent inputs enabled or disabled in step. GetJob saves the two layout choices back to
 * options and wraps a new TrioHEAnalysis with a project context built from the selected inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LorriLio.Analysis.Summary;

using ZALTERO;
using ZALTERO.Projects;
using ZALTERO.GUI;

namespace LorriLio.GUI
{
	public class TrioHEAnalysisDialog : PMAnalysisDialog
	{
		#region Instances
		private GroupBox GB_Trio;
		private TextBox TB_PedigreeID;
		private Label label13;
		private ComboBox CB_FamilyOrder;
		private RadioButton RB_ByOrder;
		private RadioButton RB_ByName;
		private Label label14;
		private Label label15;
		private Label label16;
		private TextBox TB_MotherID;
		private TextBox TB_FatherID;
		private TextBox TB_ID;
		private GroupBox GB_Misc;
		private Label label11;
		private CheckBox KB_OpenInExcel;
		private TabPage TP_Advanced;
		private GroupBox GB_Bootstrap;
		private Label label10;
		private CheckBox KB_Bootstrap;
		private Label label12;
		private GroupBox GB_EM;
		private Label label9;
		private ComboBox CB_InitMethod;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private CheckBox KB_EstimateParent;
		private JNumericBox NB_RGSeed;
		private JNumericBox NB_BootstrapNo;
		private JNumericBox NB_Range;
		private JNumericBox NB_MaxIterationNo;
		private JNumericBox NB_ReportCutoff;
		private JNumericBox NB_ConvergenceBound;
		private JNumericBox NB_ReplicateNo;
		private CheckBox KB_GenerateMarkerSelectionData;
		private IContainer components = null;
		#endregion

		public TrioHEAnalysisDialog() : base()
		{
			InitializeComponent();
		}
		public TrioHEAnalysisDialog(Project project, Options options) : base (project, options, "TrioHE", "Dataset")
		{
			InitializeComponent();
		}

		protected override Job GetJob()
		//  Getting input from the form, create and return a new job
		{
			// SelectedStrings comes from the base dialog and holds the inputs the user picked; it
			// is passed unchanged into the context.
			string[] inputSTs = SelectedStrings;

			IAnalysis a_TrioHE = new TrioHEAnalysis ();
			// These choices are written back to options so that Load restores them the next time
			// the dialog opens.
			options["TrioHE.TrioOrder"].Value = CB_FamilyOrder.SelectedIndex;
			options["TrioHE.ByName"].Value = RB_ByName.Checked;

			// The context receives the base class's analysis field, not the newly created
			// a_TrioHE; the new analysis object goes to Job.New separately.
			DefaultProjectContext context = new DefaultProjectContext (project, options, analysis, inputSTs);
			return Job.New(a_TrioHE, context); 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}
		/// <summary>
		/// In the starting state RB_ByOrder is checked, and the pedigree text boxes, seed,
		/// bootstrap number and range boxes are disabled. This matches the state the handlers would
		/// produce for order layout with bootstrap off.
		/// </summary>
		private void InitializeComponent() {
            this.GB_Trio = new System.Windows.Forms.GroupBox();
            this.KB_EstimateParent = new System.Windows.Forms.CheckBox();
            this.TB_PedigreeID = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.CB_FamilyOrder = new System.Windows.Forms.ComboBox();
            this.RB_ByOrder = new System.Windows.Forms.RadioButton();
            this.RB_ByName = new System.Windows.Forms.RadioButton();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.TB_MotherID = new System.Windows.Forms.TextBox();
            this.TB_FatherID = new System.Windows.Forms.TextBox();
            this.TB_ID = new System.Windows.Forms.TextBox();
            this.GB_Misc = new System.Windows.Forms.GroupBox();
            this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
            this.label11 = new System.Windows.Forms.Label();
            this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
            this.TP_Advanced = new System.Windows.Forms.TabPage();
            this.KB_GenerateMarkerSelectionData = new System.Windows.Forms.CheckBox();
            this.GB_EM = new System.Windows.Forms.GroupBox();
            this.NB_MaxIterationNo = new ZALTERO.GUI.JNumericBox();
            this.NB_ReportCutoff = new ZALTERO.GUI.JNumericBox();
            this.NB_ConvergenceBound = new ZALTERO.GUI.JNumericBox();
            this.NB_ReplicateNo = new ZALTERO.GUI.JNumericBox();
            this.label9 = new System.Windows.Forms.Label();
            this.CB_InitMethod = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.GB_Bootstrap = new System.Windows.Forms.GroupBox();
            this.NB_Range = new ZALTERO.GUI.JNumericBox();
            this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
            this.label10 = new System.Windows.Forms.Label();
            this.KB_Bootstrap = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.TP_First.SuspendLayout();
            this.GB_Trio.SuspendLayout();
            this.GB_Misc.SuspendLayout();
            this.TP_Advanced.SuspendLayout();
            this.GB_EM.SuspendLayout();
            this.GB_Bootstrap.SuspendLayout();
            // 
            // GB_General
            // 
            this.GB_General.Name = "GB_General";
            // 
            // label2
            // 
            this.label2.Name = "label2";
            // 
            // datasetListBox
            // 
            this.datasetListBox.Name = "datasetListBox";
            // 
            // viewResultCheckBox
            // 
            this.viewResultCheckBox.Name = "viewResultCheckBox";
            // 
            // CB_Folder
            // 
            this.CB_Folder.Name = "CB_Folder";
            this.CB_Folder.Size = new System.Drawing.Size(128, 21);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.TP_Advanced);
            this.tabControl.Name = "tabControl";
            this.tabControl.Controls.SetChildIndex(this.TP_Advanced, 0);
            this.tabControl.Controls.SetChildIndex(this.TP_First, 0);
            // 
            // TP_First
            // 
            this.TP_First.Controls.Add(this.GB_Misc);
            this.TP_First.Controls.Add(this.GB_Trio);
            this.TP_First.Name = "TP_First";
            this.TP_First.Controls.SetChildIndex(this.GB_Trio, 0);
            this.TP_First.Controls.SetChildIndex(this.GB_Misc, 0);
            this.TP_First.Controls.SetChildIndex(this.GB_General, 0);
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
            // GB_Trio
            // 
            this.GB_Trio.Controls.Add(this.KB_EstimateParent);
            this.GB_Trio.Controls.Add(this.TB_PedigreeID);
            this.GB_Trio.Controls.Add(this.label13);
            this.GB_Trio.Controls.Add(this.CB_FamilyOrder);
            this.GB_Trio.Controls.Add(this.RB_ByOrder);
            this.GB_Trio.Controls.Add(this.RB_ByName);
            this.GB_Trio.Controls.Add(this.label14);
            this.GB_Trio.Controls.Add(this.label15);
            this.GB_Trio.Controls.Add(this.label16);
            this.GB_Trio.Controls.Add(this.TB_MotherID);
            this.GB_Trio.Controls.Add(this.TB_FatherID);
            this.GB_Trio.Controls.Add(this.TB_ID);
            this.GB_Trio.Location = new System.Drawing.Point(232, 8);
            this.GB_Trio.Name = "GB_Trio";
            this.GB_Trio.Size = new System.Drawing.Size(224, 208);
            this.GB_Trio.TabIndex = 3;
            this.GB_Trio.TabStop = false;
            this.GB_Trio.Text = "Trio EM";
            // 
            // KB_EstimateParent
            // 
            this.KB_EstimateParent.Location = new System.Drawing.Point(11, 13);
            this.KB_EstimateParent.Name = "KB_EstimateParent";
            this.KB_EstimateParent.Size = new System.Drawing.Size(197, 24);
            this.KB_EstimateParent.TabIndex = 7;
            this.KB_EstimateParent.Text = "checkBox1";
            // 
            // TB_PedigreeID
            // 
            this.TB_PedigreeID.Enabled = false;
            this.TB_PedigreeID.Location = new System.Drawing.Point(104, 106);
            this.TB_PedigreeID.Name = "TB_PedigreeID";
            this.TB_PedigreeID.Size = new System.Drawing.Size(112, 20);
            this.TB_PedigreeID.TabIndex = 6;
            this.TB_PedigreeID.Text = "";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(23, 110);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(72, 23);
            this.label13.TabIndex = 5;
            this.label13.Text = "Pedigee";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // CB_FamilyOrder
            // 
            this.CB_FamilyOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_FamilyOrder.Items.AddRange(new object[] {
                                                                "Child, Parent 1, Parent 2",
                                                                "Parent 1, Child, Parent 2",
                                                                "Parent 1, Parent 2, Child"});
            this.CB_FamilyOrder.Location = new System.Drawing.Point(26, 59);
            this.CB_FamilyOrder.Name = "CB_FamilyOrder";
            this.CB_FamilyOrder.Size = new System.Drawing.Size(190, 21);
            this.CB_FamilyOrder.TabIndex = 4;
            // 
            // RB_ByOrder
            // 
            this.RB_ByOrder.Checked = true;
            this.RB_ByOrder.Location = new System.Drawing.Point(11, 34);
            this.RB_ByOrder.Name = "RB_ByOrder";
            this.RB_ByOrder.Size = new System.Drawing.Size(192, 24);
            this.RB_ByOrder.TabIndex = 3;
            this.RB_ByOrder.TabStop = true;
            this.RB_ByOrder.Text = "Each family is ordered as:";
            this.RB_ByOrder.CheckedChanged += new System.EventHandler(this.RB_ByOrder_CheckedChanged);
            // 
            // RB_ByName
            // 
            this.RB_ByName.Location = new System.Drawing.Point(11, 80);
            this.RB_ByName.Name = "RB_ByName";
            this.RB_ByName.Size = new System.Drawing.Size(200, 24);
            this.RB_ByName.TabIndex = 3;
            this.RB_ByName.Text = "Pedigree columns are mapped as:";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(31, 158);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(64, 23);
            this.label14.TabIndex = 5;
            this.label14.Text = "Mother";
            this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(31, 182);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(64, 16);
            this.label15.TabIndex = 5;
            this.label15.Text = "Father";
            this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(23, 134);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(72, 23);
            this.label16.TabIndex = 5;
            this.label16.Text = "Individual";
            this.label16.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TB_MotherID
            // 
            this.TB_MotherID.Enabled = false;
            this.TB_MotherID.Location = new System.Drawing.Point(104, 154);
            this.TB_MotherID.Name = "TB_MotherID";
            this.TB_MotherID.Size = new System.Drawing.Size(112, 20);
            this.TB_MotherID.TabIndex = 6;
            this.TB_MotherID.Text = "";
            // 
            // TB_FatherID
            // 
            this.TB_FatherID.Enabled = false;
            this.TB_FatherID.Location = new System.Drawing.Point(104, 178);
            this.TB_FatherID.Name = "TB_FatherID";
            this.TB_FatherID.Size = new System.Drawing.Size(112, 20);
            this.TB_FatherID.TabIndex = 6;
            this.TB_FatherID.Text = "";
            // 
            // TB_ID
            // 
            this.TB_ID.Enabled = false;
            this.TB_ID.Location = new System.Drawing.Point(104, 130);
            this.TB_ID.Name = "TB_ID";
            this.TB_ID.Size = new System.Drawing.Size(112, 20);
            this.TB_ID.TabIndex = 6;
            this.TB_ID.Text = "";
            // 
            // GB_Misc
            // 
            this.GB_Misc.Controls.Add(this.NB_RGSeed);
            this.GB_Misc.Controls.Add(this.label11);
            this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
            this.GB_Misc.Location = new System.Drawing.Point(232, 216);
            this.GB_Misc.Name = "GB_Misc";
            this.GB_Misc.Size = new System.Drawing.Size(224, 72);
            this.GB_Misc.TabIndex = 15;
            this.GB_Misc.TabStop = false;
            this.GB_Misc.Text = "Misc";
            // 
            // NB_RGSeed
            // 
            this.NB_RGSeed.Enabled = false;
            this.NB_RGSeed.Location = new System.Drawing.Point(160, 16);
            this.NB_RGSeed.Maximum = 0;
            this.NB_RGSeed.Minimum = 0;
            this.NB_RGSeed.Name = "NB_RGSeed";
            this.NB_RGSeed.Precision = 0;
            this.NB_RGSeed.Size = new System.Drawing.Size(56, 20);
            this.NB_RGSeed.TabIndex = 11;
            this.NB_RGSeed.Text = "0";
            this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_RGSeed.Value = 0;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 19);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(127, 14);
            this.label11.TabIndex = 9;
            this.label11.Text = "Random generator seed";
            // 
            // KB_OpenInExcel
            // 
            this.KB_OpenInExcel.Location = new System.Drawing.Point(8, 40);
            this.KB_OpenInExcel.Name = "KB_OpenInExcel";
            this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
            this.KB_OpenInExcel.TabIndex = 0;
            this.KB_OpenInExcel.Text = "checkBox1";
            // 
            // TP_Advanced
            // 
            this.TP_Advanced.Controls.Add(this.KB_GenerateMarkerSelectionData);
            this.TP_Advanced.Controls.Add(this.GB_EM);
            this.TP_Advanced.Controls.Add(this.GB_Bootstrap);
            this.TP_Advanced.Location = new System.Drawing.Point(4, 22);
            this.TP_Advanced.Name = "TP_Advanced";
            this.TP_Advanced.Size = new System.Drawing.Size(464, 294);
            this.TP_Advanced.TabIndex = 1;
            this.TP_Advanced.Text = "Advanced";
            // 
            // KB_GenerateMarkerSelectionData
            // 
            this.KB_GenerateMarkerSelectionData.Location = new System.Drawing.Point(232, 8);
            this.KB_GenerateMarkerSelectionData.Name = "KB_GenerateMarkerSelectionData";
            this.KB_GenerateMarkerSelectionData.Size = new System.Drawing.Size(224, 24);
            this.KB_GenerateMarkerSelectionData.TabIndex = 10;
            this.KB_GenerateMarkerSelectionData.Text = "checkBox1";
            // 
            // GB_EM
            // 
            this.GB_EM.Controls.Add(this.NB_MaxIterationNo);
            this.GB_EM.Controls.Add(this.NB_ReportCutoff);
            this.GB_EM.Controls.Add(this.NB_ConvergenceBound);
            this.GB_EM.Controls.Add(this.NB_ReplicateNo);
            this.GB_EM.Controls.Add(this.label9);
            this.GB_EM.Controls.Add(this.CB_InitMethod);
            this.GB_EM.Controls.Add(this.label4);
            this.GB_EM.Controls.Add(this.label5);
            this.GB_EM.Controls.Add(this.label6);
            this.GB_EM.Controls.Add(this.label7);
            this.GB_EM.Location = new System.Drawing.Point(8, 8);
            this.GB_EM.Name = "GB_EM";
            this.GB_EM.Size = new System.Drawing.Size(216, 144);
            this.GB_EM.TabIndex = 9;
            this.GB_EM.TabStop = false;
            this.GB_EM.Text = "EM Options";
            // 
            // NB_MaxIterationNo
            // 
            this.NB_MaxIterationNo.Location = new System.Drawing.Point(120, 112);
            this.NB_MaxIterationNo.Maximum = 0;
            this.NB_MaxIterationNo.Minimum = 0;
            this.NB_MaxIterationNo.Name = "NB_MaxIterationNo";
            this.NB_MaxIterationNo.Precision = 0;
            this.NB_MaxIterationNo.Size = new System.Drawing.Size(88, 20);
            this.NB_MaxIterationNo.TabIndex = 18;
            this.NB_MaxIterationNo.Text = "0";
            this.NB_MaxIterationNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_MaxIterationNo.Value = 0;
            // 
            // NB_ReportCutoff
            // 
            this.NB_ReportCutoff.Location = new System.Drawing.Point(120, 88);
            this.NB_ReportCutoff.Maximum = 0;
            this.NB_ReportCutoff.Minimum = 0;
            this.NB_ReportCutoff.Name = "NB_ReportCutoff";
            this.NB_ReportCutoff.Precision = 0;
            this.NB_ReportCutoff.Size = new System.Drawing.Size(88, 20);
            this.NB_ReportCutoff.TabIndex = 19;
            this.NB_ReportCutoff.Text = "0";
            this.NB_ReportCutoff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_ReportCutoff.Value = 0;
            // 
            // NB_ConvergenceBound
            // 
            this.NB_ConvergenceBound.Location = new System.Drawing.Point(120, 64);
            this.NB_ConvergenceBound.Maximum = 0;
            this.NB_ConvergenceBound.Minimum = 0;
            this.NB_ConvergenceBound.Name = "NB_ConvergenceBound";
            this.NB_ConvergenceBound.Precision = 0;
            this.NB_ConvergenceBound.Size = new System.Drawing.Size(88, 20);
            this.NB_ConvergenceBound.TabIndex = 16;
            this.NB_ConvergenceBound.Text = "0";
            this.NB_ConvergenceBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_ConvergenceBound.Value = 0;
            // 
            // NB_ReplicateNo
            // 
            this.NB_ReplicateNo.Location = new System.Drawing.Point(120, 40);
            this.NB_ReplicateNo.Maximum = 0;
            this.NB_ReplicateNo.Minimum = 0;
            this.NB_ReplicateNo.Name = "NB_ReplicateNo";
            this.NB_ReplicateNo.Precision = 0;
            this.NB_ReplicateNo.Size = new System.Drawing.Size(88, 20);
            this.NB_ReplicateNo.TabIndex = 17;
            this.NB_ReplicateNo.Text = "0";
            this.NB_ReplicateNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_ReplicateNo.Value = 0;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(7, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(104, 23);
            this.label9.TabIndex = 13;
            this.label9.Text = "Replicate Number";
            // 
            // CB_InitMethod
            // 
            this.CB_InitMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_InitMethod.Location = new System.Drawing.Point(120, 16);
            this.CB_InitMethod.Name = "CB_InitMethod";
            this.CB_InitMethod.Size = new System.Drawing.Size(88, 21);
            this.CB_InitMethod.TabIndex = 8;
            this.CB_InitMethod.SelectedIndexChanged += new System.EventHandler(this.CB_InitMethod_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(7, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 23);
            this.label4.TabIndex = 7;
            this.label4.Text = "Initialization method";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(7, 67);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(104, 23);
            this.label5.TabIndex = 6;
            this.label5.Text = "Converge bound";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(7, 91);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(104, 23);
            this.label6.TabIndex = 3;
            this.label6.Text = "Frequency cutoff";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(7, 115);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 23);
            this.label7.TabIndex = 4;
            this.label7.Text = "Maximal iterations";
            // 
            // GB_Bootstrap
            // 
            this.GB_Bootstrap.Controls.Add(this.NB_Range);
            this.GB_Bootstrap.Controls.Add(this.NB_BootstrapNo);
            this.GB_Bootstrap.Controls.Add(this.label10);
            this.GB_Bootstrap.Controls.Add(this.KB_Bootstrap);
            this.GB_Bootstrap.Controls.Add(this.label12);
            this.GB_Bootstrap.Location = new System.Drawing.Point(8, 152);
            this.GB_Bootstrap.Name = "GB_Bootstrap";
            this.GB_Bootstrap.Size = new System.Drawing.Size(216, 136);
            this.GB_Bootstrap.TabIndex = 4;
            this.GB_Bootstrap.TabStop = false;
            this.GB_Bootstrap.Text = "Bootstrap";
            // 
            // NB_Range
            // 
            this.NB_Range.Enabled = false;
            this.NB_Range.Location = new System.Drawing.Point(120, 64);
            this.NB_Range.Maximum = 0;
            this.NB_Range.Minimum = 0;
            this.NB_Range.Name = "NB_Range";
            this.NB_Range.Precision = 0;
            this.NB_Range.Size = new System.Drawing.Size(88, 20);
            this.NB_Range.TabIndex = 9;
            this.NB_Range.Text = "0";
            this.NB_Range.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_Range.Value = 0;
            // 
            // NB_BootstrapNo
            // 
            this.NB_BootstrapNo.Enabled = false;
            this.NB_BootstrapNo.Location = new System.Drawing.Point(120, 40);
            this.NB_BootstrapNo.Maximum = 0;
            this.NB_BootstrapNo.Minimum = 0;
            this.NB_BootstrapNo.Name = "NB_BootstrapNo";
            this.NB_BootstrapNo.Precision = 0;
            this.NB_BootstrapNo.Size = new System.Drawing.Size(88, 20);
            this.NB_BootstrapNo.TabIndex = 8;
            this.NB_BootstrapNo.Text = "0";
            this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.NB_BootstrapNo.Value = 0;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 40);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(96, 16);
            this.label10.TabIndex = 4;
            this.label10.Text = "Bootstrap number";
            // 
            // KB_Bootstrap
            // 
            this.KB_Bootstrap.Location = new System.Drawing.Point(11, 16);
            this.KB_Bootstrap.Name = "KB_Bootstrap";
            this.KB_Bootstrap.Size = new System.Drawing.Size(192, 24);
            this.KB_Bootstrap.TabIndex = 6;
            this.KB_Bootstrap.Text = "checkBox1";
            this.KB_Bootstrap.CheckStateChanged += new System.EventHandler(this.KB_Bootstrap_CheckedChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 64);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(104, 16);
            this.label12.TabIndex = 5;
            this.label12.Text = "Confidence interval";
            // 
            // TrioHEAnalysisDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(486, 366);
            this.Name = "TrioHEAnalysisDialog";
            this.Text = "Haplotype Frequency Analysis (Trio)";
            this.Load += new System.EventHandler(this.TrioHEAnalysisDialog_Load);
            this.tabControl.ResumeLayout(false);
            this.TP_First.ResumeLayout(false);
            this.GB_Trio.ResumeLayout(false);
            this.GB_Misc.ResumeLayout(false);
            this.TP_Advanced.ResumeLayout(false);
            this.GB_EM.ResumeLayout(false);
            this.GB_Bootstrap.ResumeLayout(false);
		}
		/// <summary>
		/// Both radio buttons sit in GB_Trio, so checking one unchecks the other. Reading
		/// RB_ByOrder alone is therefore enough to decide every field here.
		/// </summary>
		private void SetFieldsEnabled()
		{
			// Only one layout's inputs are editable at a time, either the order combo or the
			// pedigree column boxes.
			this.CB_FamilyOrder.Enabled = this.RB_ByOrder.Checked; 
			this.TB_PedigreeID.Enabled = !this.RB_ByOrder.Checked; 
			this.TB_FatherID.Enabled = !this.RB_ByOrder.Checked; 
			this.TB_MotherID.Enabled = !this.RB_ByOrder.Checked; 
			this.TB_ID.Enabled = !this.RB_ByOrder.Checked; 
		}
		/// <summary>
		/// Only RB_ByOrder's event is wired. It fires on both checking and unchecking, so it also
		/// covers a click on RB_ByName.
		/// </summary>
		private void RB_ByOrder_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetFieldsEnabled ();
		}

		private void TrioHEAnalysisDialog_Load(object sender, System.EventArgs e)
		{
			int index_tOrder = options.GetInt ("TrioHE.TrioOrder");
			// The combo has three items, so a stored value outside -1..2 makes SelectedIndex
			// throw.
			this.CB_FamilyOrder.SelectedIndex = index_tOrder;
			this.RB_ByName.Checked = options.GetBool ("TrioHE.ByName");
			// Setting both buttons explicitly keeps them opposite. It also fires RB_ByOrder's
			// CheckedChanged whenever the state differs from the designer default, which syncs the
			// field enables.
			this.RB_ByOrder.Checked = !this.RB_ByName.Checked;
		}

		/// <summary>
		/// This handler is attached to CheckStateChanged, so it also runs when code sets Checked,
		/// as CB_InitMethod_SelectedIndexChanged does.
		/// </summary>
		private void KB_Bootstrap_CheckedChanged(object sender, System.EventArgs e)
		{
			NB_BootstrapNo.Enabled = KB_Bootstrap.Checked;
			// The seed is needed by bootstrap or by init method index 2, so it stays enabled while
			// either is active.
			NB_RGSeed.Enabled = KB_Bootstrap.Checked || CB_InitMethod.SelectedIndex == 2;
			NB_Range.Enabled = KB_Bootstrap.Checked;
			if (KB_Bootstrap.Checked)
			{
				// Bootstrap runs with a single replicate. The count is forced to 1 and locked
				// until bootstrap is turned off.
				NB_ReplicateNo.Value = 1;
				NB_ReplicateNo.Enabled = false;
			}
			else
				NB_ReplicateNo.Enabled = CB_InitMethod.SelectedIndex == 2;
		}

		private void NB_ReplicateNo_ValueChanged(object sender, System.EventArgs e)
		{
			this.GB_Bootstrap.Enabled = NB_ReplicateNo.Value <= 1;
		}

		private void CB_InitMethod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This is set directly because assigning Checked its current value raises no event.
			// For example, switching to index 2 with bootstrap already off leaves the bootstrap
			// handler silent.
			NB_ReplicateNo.Enabled = CB_InitMethod.SelectedIndex == 2;
			// Setting Checked fires the bootstrap handler, which recomputes the replicate and seed
			// enables. So this step runs before KB_Bootstrap is disabled, and bootstrap can never
			// stay on with method index 2.
			KB_Bootstrap.Checked = KB_Bootstrap.Checked && (CB_InitMethod.SelectedIndex != 2);
			KB_Bootstrap.Enabled = CB_InitMethod.SelectedIndex != 2;
			// This repeats the bootstrap handler's rule for the case where Checked did not change
			// and that handler did not run.
			NB_RGSeed.Enabled = KB_Bootstrap.Checked || CB_InitMethod.SelectedIndex == 2;
			// Only init method index 2 allows more than one replicate. Any other method resets the
			// count to 1.
			if (CB_InitMethod.SelectedIndex != 2)
				NB_ReplicateNo.Value = 1;
		}
	}
}
