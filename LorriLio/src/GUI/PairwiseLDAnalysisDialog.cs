/*
 * A Windows Forms dialog for pairwise linkage disequilibrium, built on the shared analysis dialog
 * that supplies the tab control, first page, dataset list and buttons. InitializeComponent adds
 * three tab pages to the inherited tab control and fills the first page with an options group and
 * a misc group. Event handlers enable each dependent group or field only while its controlling
 * check box is checked. The designer starts all of these dependent controls disabled, to match the
 * unchecked boxes. GetJob pairs a new PairwiseLDAnalysis with a context built from the project,
 * the options and the selected datasets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO.Projects;
using ZALTERO.GUI;
using LorriLio.Analysis.Summary;

namespace LorriLio.GUI
{
	/// <summary>
	/// Dialog for pairwise linkage disequilibrium; the base class is given the "PairwiseLD" and
	/// "Dataset" keys. The statistics to report sit on the Statistics tab, the LD matrix and plot on
	/// the LD Matrix tab, and the exact-test settings on the Advanced tab.
	/// </summary>
	public class PairwiseLDAnalysisDialog : PMAnalysisDialog
	{
		#region Components
		private System.Windows.Forms.GroupBox GB_Options;
		private System.Windows.Forms.CheckBox KB_LocusPairStatistic;
		private System.Windows.Forms.CheckBox KB_AllelePairStatistic;
		private System.Windows.Forms.CheckBox KB_ChiSquareTest;
		private System.Windows.Forms.CheckBox KB_AssumeHWE;
		private System.Windows.Forms.CheckBox KB_ExactTest;
		private System.Windows.Forms.Label label3;
		private ZALTERO.GUI.JNumericBox NB_WindowSize;
		private System.Windows.Forms.GroupBox GB_Misc;
		private ZALTERO.GUI.JNumericBox NB_RGSeed;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private System.Windows.Forms.TabPage TP_Statistics;
		private System.Windows.Forms.GroupBox GB_AllelePair;
		private System.Windows.Forms.CheckBox KB_P;
		private System.Windows.Forms.CheckBox KB_D;
		private System.Windows.Forms.CheckBox KB_DPrime;
		private System.Windows.Forms.CheckBox KB_R;
		private System.Windows.Forms.CheckBox KB_RSquare;
		private System.Windows.Forms.CheckBox KB_Delta;
		private System.Windows.Forms.CheckBox KB_PD;
		private System.Windows.Forms.CheckBox KB_Q;
		private System.Windows.Forms.GroupBox GB_LocusPair;
		private System.Windows.Forms.CheckBox KB_MutualInfo;
		private System.Windows.Forms.CheckBox KB_MultiAllelicD;
		private System.Windows.Forms.CheckBox KB_MultiAllelicDPrime;
		private System.Windows.Forms.CheckBox KB_MultiAllelicR;
		private System.Windows.Forms.CheckBox KB_MultiAllelicRSquare;
		private System.Windows.Forms.TabPage TP_Matrix;
		private System.Windows.Forms.GroupBox GB_LDMatrix;
		private System.Windows.Forms.CheckBox KB_LDMatrix;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox CB_UpperStatistic;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox CB_LowerStatistic;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox CB_DiagonalStatistic;
		private System.Windows.Forms.GroupBox GB_LDPlot;
		private System.Windows.Forms.CheckBox KB_LDPlot;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox CB_LDPlotStatistic;
		private System.Windows.Forms.CheckBox KB_PhysicalDistance;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox TB_PhysicalDistanceColumnName;
		private System.Windows.Forms.TabPage TP_Advanced;
		/// <summary>
		/// This is an ExactTestOptionControl rather than a group box, despite the GB_ prefix, and
		/// it sits alone on the Advanced tab.
		/// </summary>
		private LorriLio.GUI.ExactTestOptionControl GB_ExactTest;
		#endregion

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Needed by the Windows Form Designer
		/// </summary>
		public PairwiseLDAnalysisDialog()
		{
			InitializeComponent();
		}

		public PairwiseLDAnalysisDialog(Project project, Options options)
			: base(project, options, "PairwiseLD", "Dataset")
		{
			// The base constructor runs first with the analysis key and list kind, then the
			// controls are built.
			InitializeComponent();
		}

		/// <summary>
		/// Builds the job from the datasets currently selected in the list.
		/// </summary>
		protected override Job GetJob()
		{
			// The selection is read at submit time, not when the dialog opens.
			string[] dataNames = this.SelectedStrings;
			IAnalysis analysis = new PairwiseLDAnalysis();
			// The context carries the base dialog's analysis value along with the project, options
			// and names, and Job.New keeps it together with the analysis instance.
			DefaultProjectContext context = new DefaultProjectContext(this.project, this.options, this.analysis, dataNames);
			return Job.New(analysis, context);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose, while the base call runs
			// in every case.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_Options = new System.Windows.Forms.GroupBox();
			this.KB_LocusPairStatistic = new System.Windows.Forms.CheckBox();
			this.KB_AllelePairStatistic = new System.Windows.Forms.CheckBox();
			this.KB_ChiSquareTest = new System.Windows.Forms.CheckBox();
			this.KB_AssumeHWE = new System.Windows.Forms.CheckBox();
			this.KB_ExactTest = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.NB_WindowSize = new ZALTERO.GUI.JNumericBox();
			this.GB_Misc = new System.Windows.Forms.GroupBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.label11 = new System.Windows.Forms.Label();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.TP_Statistics = new System.Windows.Forms.TabPage();
			this.GB_AllelePair = new System.Windows.Forms.GroupBox();
			this.KB_P = new System.Windows.Forms.CheckBox();
			this.KB_D = new System.Windows.Forms.CheckBox();
			this.KB_DPrime = new System.Windows.Forms.CheckBox();
			this.KB_R = new System.Windows.Forms.CheckBox();
			this.KB_RSquare = new System.Windows.Forms.CheckBox();
			this.KB_Delta = new System.Windows.Forms.CheckBox();
			this.KB_PD = new System.Windows.Forms.CheckBox();
			this.KB_Q = new System.Windows.Forms.CheckBox();
			this.GB_LocusPair = new System.Windows.Forms.GroupBox();
			this.KB_MutualInfo = new System.Windows.Forms.CheckBox();
			this.KB_MultiAllelicD = new System.Windows.Forms.CheckBox();
			this.KB_MultiAllelicDPrime = new System.Windows.Forms.CheckBox();
			this.KB_MultiAllelicR = new System.Windows.Forms.CheckBox();
			this.KB_MultiAllelicRSquare = new System.Windows.Forms.CheckBox();
			this.TP_Matrix = new System.Windows.Forms.TabPage();
			this.GB_LDMatrix = new System.Windows.Forms.GroupBox();
			this.KB_LDMatrix = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.CB_UpperStatistic = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.CB_LowerStatistic = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.CB_DiagonalStatistic = new System.Windows.Forms.ComboBox();
			this.GB_LDPlot = new System.Windows.Forms.GroupBox();
			this.KB_LDPlot = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.CB_LDPlotStatistic = new System.Windows.Forms.ComboBox();
			this.KB_PhysicalDistance = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.TB_PhysicalDistanceColumnName = new System.Windows.Forms.TextBox();
			this.TP_Advanced = new System.Windows.Forms.TabPage();
			this.GB_ExactTest = new LorriLio.GUI.ExactTestOptionControl();
			this.tabControl.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.GB_Options.SuspendLayout();
			this.GB_Misc.SuspendLayout();
			this.TP_Statistics.SuspendLayout();
			this.GB_AllelePair.SuspendLayout();
			this.GB_LocusPair.SuspendLayout();
			this.TP_Matrix.SuspendLayout();
			this.GB_LDMatrix.SuspendLayout();
			this.GB_LDPlot.SuspendLayout();
			this.TP_Advanced.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.TP_Statistics);
			this.tabControl.Controls.Add(this.TP_Matrix);
			this.tabControl.Controls.Add(this.TP_Advanced);
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_Misc);
			this.TP_First.Controls.Add(this.GB_Options);
			this.TP_First.Name = "TP_First";
			// 
			// B_Log
			// 
			this.B_Log.Name = "B_Log";
			this.B_Log.Text = ">> Show log";
			// 
			// GB_Options
			// 
			this.GB_Options.Controls.Add(this.KB_LocusPairStatistic);
			this.GB_Options.Controls.Add(this.KB_AllelePairStatistic);
			this.GB_Options.Controls.Add(this.KB_ChiSquareTest);
			this.GB_Options.Controls.Add(this.KB_AssumeHWE);
			this.GB_Options.Controls.Add(this.KB_ExactTest);
			this.GB_Options.Controls.Add(this.label3);
			this.GB_Options.Controls.Add(this.NB_WindowSize);
			this.GB_Options.Location = new System.Drawing.Point(232, 8);
			this.GB_Options.Name = "GB_Options";
			this.GB_Options.Size = new System.Drawing.Size(224, 168);
			this.GB_Options.TabIndex = 3;
			this.GB_Options.TabStop = false;
			this.GB_Options.Text = "Options";
			// 
			// KB_LocusPairStatistic
			// 
			this.KB_LocusPairStatistic.Location = new System.Drawing.Point(11, 16);
			this.KB_LocusPairStatistic.Name = "KB_LocusPairStatistic";
			this.KB_LocusPairStatistic.Size = new System.Drawing.Size(200, 24);
			this.KB_LocusPairStatistic.TabIndex = 0;
			this.KB_LocusPairStatistic.Text = "checkBox1";
			this.KB_LocusPairStatistic.CheckedChanged += new System.EventHandler(this.KB_LocusPairStatistic_CheckedChanged);
			// 
			// KB_AllelePairStatistic
			// 
			this.KB_AllelePairStatistic.Location = new System.Drawing.Point(11, 40);
			this.KB_AllelePairStatistic.Name = "KB_AllelePairStatistic";
			this.KB_AllelePairStatistic.Size = new System.Drawing.Size(200, 24);
			this.KB_AllelePairStatistic.TabIndex = 1;
			this.KB_AllelePairStatistic.Text = "checkBox1";
			this.KB_AllelePairStatistic.CheckedChanged += new System.EventHandler(this.KB_AllelePairStatistic_CheckedChanged);
			// 
			// KB_ChiSquareTest
			// 
			this.KB_ChiSquareTest.Location = new System.Drawing.Point(11, 64);
			this.KB_ChiSquareTest.Name = "KB_ChiSquareTest";
			this.KB_ChiSquareTest.Size = new System.Drawing.Size(200, 24);
			this.KB_ChiSquareTest.TabIndex = 2;
			this.KB_ChiSquareTest.Text = "checkBox1";
			// 
			// KB_AssumeHWE
			// 
			this.KB_AssumeHWE.Location = new System.Drawing.Point(11, 88);
			this.KB_AssumeHWE.Name = "KB_AssumeHWE";
			this.KB_AssumeHWE.Size = new System.Drawing.Size(200, 24);
			this.KB_AssumeHWE.TabIndex = 3;
			this.KB_AssumeHWE.Text = "checkBox1";
			// 
			// KB_ExactTest
			// 
			this.KB_ExactTest.Location = new System.Drawing.Point(11, 112);
			this.KB_ExactTest.Name = "KB_ExactTest";
			this.KB_ExactTest.Size = new System.Drawing.Size(200, 24);
			this.KB_ExactTest.TabIndex = 4;
			this.KB_ExactTest.Text = "checkBox1";
			this.KB_ExactTest.CheckedChanged += new System.EventHandler(this.KB_ExactTest_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(11, 141);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Window size";
			// 
			// NB_WindowSize
			// 
			this.NB_WindowSize.Location = new System.Drawing.Point(152, 138);
			this.NB_WindowSize.Maximum = 0;
			this.NB_WindowSize.Minimum = 0;
			this.NB_WindowSize.Name = "NB_WindowSize";
			this.NB_WindowSize.Precision = 0;
			this.NB_WindowSize.Size = new System.Drawing.Size(64, 20);
			this.NB_WindowSize.TabIndex = 6;
			this.NB_WindowSize.Text = "0";
			this.NB_WindowSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_WindowSize.Value = 0;
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.Add(this.NB_RGSeed);
			this.GB_Misc.Controls.Add(this.label11);
			this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
			this.GB_Misc.Location = new System.Drawing.Point(232, 184);
			this.GB_Misc.Name = "GB_Misc";
			this.GB_Misc.Size = new System.Drawing.Size(224, 104);
			this.GB_Misc.TabIndex = 4;
			this.GB_Misc.TabStop = false;
			this.GB_Misc.Text = "Misc";
			// 
			// NB_RGSeed
			// 
			this.NB_RGSeed.Enabled = false;
			this.NB_RGSeed.Location = new System.Drawing.Point(152, 16);
			this.NB_RGSeed.Maximum = 0;
			this.NB_RGSeed.Minimum = 0;
			this.NB_RGSeed.Name = "NB_RGSeed";
			this.NB_RGSeed.Precision = 0;
			this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
			this.NB_RGSeed.TabIndex = 1;
			this.NB_RGSeed.Text = "0";
			this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.NB_RGSeed.Value = 0;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 19);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(127, 16);
			this.label11.TabIndex = 0;
			this.label11.Text = "Random generator seed";
			// 
			// KB_OpenInExcel
			// 
			this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 40);
			this.KB_OpenInExcel.Name = "KB_OpenInExcel";
			this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
			this.KB_OpenInExcel.TabIndex = 2;
			this.KB_OpenInExcel.Text = "checkBox1";
			// 
			// TP_Statistics
			// 
			this.TP_Statistics.Controls.Add(this.GB_AllelePair);
			this.TP_Statistics.Controls.Add(this.GB_LocusPair);
			this.TP_Statistics.Location = new System.Drawing.Point(4, 22);
			this.TP_Statistics.Name = "TP_Statistics";
			this.TP_Statistics.Size = new System.Drawing.Size(464, 294);
			this.TP_Statistics.TabIndex = 1;
			this.TP_Statistics.Text = "Statistics";
			// 
			// GB_AllelePair
			// 
			this.GB_AllelePair.Controls.Add(this.KB_P);
			this.GB_AllelePair.Controls.Add(this.KB_D);
			this.GB_AllelePair.Controls.Add(this.KB_DPrime);
			this.GB_AllelePair.Controls.Add(this.KB_R);
			this.GB_AllelePair.Controls.Add(this.KB_RSquare);
			this.GB_AllelePair.Controls.Add(this.KB_Delta);
			this.GB_AllelePair.Controls.Add(this.KB_PD);
			this.GB_AllelePair.Controls.Add(this.KB_Q);
			this.GB_AllelePair.Enabled = false;
			this.GB_AllelePair.Location = new System.Drawing.Point(8, 8);
			this.GB_AllelePair.Name = "GB_AllelePair";
			this.GB_AllelePair.Size = new System.Drawing.Size(224, 216);
			this.GB_AllelePair.TabIndex = 0;
			this.GB_AllelePair.TabStop = false;
			this.GB_AllelePair.Text = "Allele-pair statistics";
			// 
			// KB_P
			// 
			this.KB_P.Location = new System.Drawing.Point(11, 16);
			this.KB_P.Name = "KB_P";
			this.KB_P.Size = new System.Drawing.Size(200, 24);
			this.KB_P.TabIndex = 0;
			this.KB_P.Text = "checkBox1";
			// 
			// KB_D
			// 
			this.KB_D.Location = new System.Drawing.Point(11, 40);
			this.KB_D.Name = "KB_D";
			this.KB_D.Size = new System.Drawing.Size(200, 24);
			this.KB_D.TabIndex = 1;
			this.KB_D.Text = "checkBox1";
			// 
			// KB_DPrime
			// 
			this.KB_DPrime.Location = new System.Drawing.Point(11, 64);
			this.KB_DPrime.Name = "KB_DPrime";
			this.KB_DPrime.Size = new System.Drawing.Size(200, 24);
			this.KB_DPrime.TabIndex = 2;
			this.KB_DPrime.Text = "checkBox1";
			// 
			// KB_R
			// 
			this.KB_R.Location = new System.Drawing.Point(11, 88);
			this.KB_R.Name = "KB_R";
			this.KB_R.Size = new System.Drawing.Size(200, 24);
			this.KB_R.TabIndex = 3;
			this.KB_R.Text = "checkBox1";
			// 
			// KB_RSquare
			// 
			this.KB_RSquare.Location = new System.Drawing.Point(11, 112);
			this.KB_RSquare.Name = "KB_RSquare";
			this.KB_RSquare.Size = new System.Drawing.Size(200, 24);
			this.KB_RSquare.TabIndex = 4;
			this.KB_RSquare.Text = "checkBox1";
			// 
			// KB_Delta
			// 
			this.KB_Delta.Location = new System.Drawing.Point(11, 136);
			this.KB_Delta.Name = "KB_Delta";
			this.KB_Delta.Size = new System.Drawing.Size(200, 24);
			this.KB_Delta.TabIndex = 5;
			this.KB_Delta.Text = "checkBox1";
			// 
			// KB_PD
			// 
			this.KB_PD.Location = new System.Drawing.Point(11, 160);
			this.KB_PD.Name = "KB_PD";
			this.KB_PD.Size = new System.Drawing.Size(200, 24);
			this.KB_PD.TabIndex = 6;
			this.KB_PD.Text = "checkBox1";
			// 
			// KB_Q
			// 
			this.KB_Q.Location = new System.Drawing.Point(11, 184);
			this.KB_Q.Name = "KB_Q";
			this.KB_Q.Size = new System.Drawing.Size(200, 24);
			this.KB_Q.TabIndex = 7;
			this.KB_Q.Text = "checkBox1";
			// 
			// GB_LocusPair
			// 
			this.GB_LocusPair.Controls.Add(this.KB_MutualInfo);
			this.GB_LocusPair.Controls.Add(this.KB_MultiAllelicD);
			this.GB_LocusPair.Controls.Add(this.KB_MultiAllelicDPrime);
			this.GB_LocusPair.Controls.Add(this.KB_MultiAllelicR);
			this.GB_LocusPair.Controls.Add(this.KB_MultiAllelicRSquare);
			this.GB_LocusPair.Enabled = false;
			this.GB_LocusPair.Location = new System.Drawing.Point(232, 8);
			this.GB_LocusPair.Name = "GB_LocusPair";
			this.GB_LocusPair.Size = new System.Drawing.Size(224, 144);
			this.GB_LocusPair.TabIndex = 1;
			this.GB_LocusPair.TabStop = false;
			this.GB_LocusPair.Text = "Locus-pair statistics";
			// 
			// KB_MutualInfo
			// 
			this.KB_MutualInfo.Location = new System.Drawing.Point(11, 16);
			this.KB_MutualInfo.Name = "KB_MutualInfo";
			this.KB_MutualInfo.Size = new System.Drawing.Size(200, 24);
			this.KB_MutualInfo.TabIndex = 0;
			this.KB_MutualInfo.Text = "checkBox1";
			// 
			// KB_MultiAllelicD
			// 
			this.KB_MultiAllelicD.Location = new System.Drawing.Point(11, 40);
			this.KB_MultiAllelicD.Name = "KB_MultiAllelicD";
			this.KB_MultiAllelicD.Size = new System.Drawing.Size(200, 24);
			this.KB_MultiAllelicD.TabIndex = 1;
			this.KB_MultiAllelicD.Text = "checkBox1";
			// 
			// KB_MultiAllelicDPrime
			// 
			this.KB_MultiAllelicDPrime.Location = new System.Drawing.Point(11, 64);
			this.KB_MultiAllelicDPrime.Name = "KB_MultiAllelicDPrime";
			this.KB_MultiAllelicDPrime.Size = new System.Drawing.Size(200, 24);
			this.KB_MultiAllelicDPrime.TabIndex = 2;
			this.KB_MultiAllelicDPrime.Text = "checkBox1";
			// 
			// KB_MultiAllelicR
			// 
			this.KB_MultiAllelicR.Location = new System.Drawing.Point(11, 88);
			this.KB_MultiAllelicR.Name = "KB_MultiAllelicR";
			this.KB_MultiAllelicR.Size = new System.Drawing.Size(200, 24);
			this.KB_MultiAllelicR.TabIndex = 3;
			this.KB_MultiAllelicR.Text = "checkBox1";
			// 
			// KB_MultiAllelicRSquare
			// 
			this.KB_MultiAllelicRSquare.Location = new System.Drawing.Point(11, 112);
			this.KB_MultiAllelicRSquare.Name = "KB_MultiAllelicRSquare";
			this.KB_MultiAllelicRSquare.Size = new System.Drawing.Size(200, 24);
			this.KB_MultiAllelicRSquare.TabIndex = 4;
			this.KB_MultiAllelicRSquare.Text = "checkBox1";
			// 
			// TP_Matrix
			// 
			this.TP_Matrix.Controls.Add(this.GB_LDMatrix);
			this.TP_Matrix.Controls.Add(this.GB_LDPlot);
			this.TP_Matrix.Location = new System.Drawing.Point(4, 22);
			this.TP_Matrix.Name = "TP_Matrix";
			this.TP_Matrix.Size = new System.Drawing.Size(464, 294);
			this.TP_Matrix.TabIndex = 2;
			this.TP_Matrix.Text = "LD Matrix";
			// 
			// GB_LDMatrix
			// 
			this.GB_LDMatrix.Controls.Add(this.KB_LDMatrix);
			this.GB_LDMatrix.Controls.Add(this.label4);
			this.GB_LDMatrix.Controls.Add(this.CB_UpperStatistic);
			this.GB_LDMatrix.Controls.Add(this.label5);
			this.GB_LDMatrix.Controls.Add(this.CB_LowerStatistic);
			this.GB_LDMatrix.Controls.Add(this.label6);
			this.GB_LDMatrix.Controls.Add(this.CB_DiagonalStatistic);
			this.GB_LDMatrix.Location = new System.Drawing.Point(8, 8);
			this.GB_LDMatrix.Name = "GB_LDMatrix";
			this.GB_LDMatrix.Size = new System.Drawing.Size(224, 128);
			this.GB_LDMatrix.TabIndex = 0;
			this.GB_LDMatrix.TabStop = false;
			this.GB_LDMatrix.Text = "LD matrix";
			// 
			// KB_LDMatrix
			// 
			this.KB_LDMatrix.Location = new System.Drawing.Point(11, 16);
			this.KB_LDMatrix.Name = "KB_LDMatrix";
			this.KB_LDMatrix.Size = new System.Drawing.Size(200, 24);
			this.KB_LDMatrix.TabIndex = 0;
			this.KB_LDMatrix.Text = "checkBox1";
			this.KB_LDMatrix.CheckedChanged += new System.EventHandler(this.KB_LDMatrix_CheckedChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(11, 46);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(88, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "Upper triangle";
			// 
			// CB_UpperStatistic
			// 
			this.CB_UpperStatistic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_UpperStatistic.Enabled = false;
			this.CB_UpperStatistic.Location = new System.Drawing.Point(104, 43);
			this.CB_UpperStatistic.Name = "CB_UpperStatistic";
			this.CB_UpperStatistic.Size = new System.Drawing.Size(112, 21);
			this.CB_UpperStatistic.TabIndex = 2;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(11, 73);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 16);
			this.label5.TabIndex = 3;
			this.label5.Text = "Lower triangle";
			// 
			// CB_LowerStatistic
			// 
			this.CB_LowerStatistic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_LowerStatistic.Enabled = false;
			this.CB_LowerStatistic.Location = new System.Drawing.Point(104, 70);
			this.CB_LowerStatistic.Name = "CB_LowerStatistic";
			this.CB_LowerStatistic.Size = new System.Drawing.Size(112, 21);
			this.CB_LowerStatistic.TabIndex = 4;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(11, 100);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 16);
			this.label6.TabIndex = 5;
			this.label6.Text = "Diagonal";
			// 
			// CB_DiagonalStatistic
			// 
			this.CB_DiagonalStatistic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_DiagonalStatistic.Enabled = false;
			this.CB_DiagonalStatistic.Location = new System.Drawing.Point(104, 97);
			this.CB_DiagonalStatistic.Name = "CB_DiagonalStatistic";
			this.CB_DiagonalStatistic.Size = new System.Drawing.Size(112, 21);
			this.CB_DiagonalStatistic.TabIndex = 6;
			// 
			// GB_LDPlot
			// 
			this.GB_LDPlot.Controls.Add(this.KB_LDPlot);
			this.GB_LDPlot.Controls.Add(this.label7);
			this.GB_LDPlot.Controls.Add(this.CB_LDPlotStatistic);
			this.GB_LDPlot.Controls.Add(this.KB_PhysicalDistance);
			this.GB_LDPlot.Controls.Add(this.label8);
			this.GB_LDPlot.Controls.Add(this.TB_PhysicalDistanceColumnName);
			this.GB_LDPlot.Location = new System.Drawing.Point(232, 8);
			this.GB_LDPlot.Name = "GB_LDPlot";
			this.GB_LDPlot.Size = new System.Drawing.Size(224, 128);
			this.GB_LDPlot.TabIndex = 1;
			this.GB_LDPlot.TabStop = false;
			this.GB_LDPlot.Text = "LD plot";
			// 
			// KB_LDPlot
			// 
			this.KB_LDPlot.Location = new System.Drawing.Point(11, 16);
			this.KB_LDPlot.Name = "KB_LDPlot";
			this.KB_LDPlot.Size = new System.Drawing.Size(200, 24);
			this.KB_LDPlot.TabIndex = 0;
			this.KB_LDPlot.Text = "checkBox1";
			this.KB_LDPlot.CheckedChanged += new System.EventHandler(this.KB_LDPlot_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(11, 46);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(88, 16);
			this.label7.TabIndex = 1;
			this.label7.Text = "Statistic";
			// 
			// CB_LDPlotStatistic
			// 
			this.CB_LDPlotStatistic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_LDPlotStatistic.Enabled = false;
			this.CB_LDPlotStatistic.Location = new System.Drawing.Point(104, 43);
			this.CB_LDPlotStatistic.Name = "CB_LDPlotStatistic";
			this.CB_LDPlotStatistic.Size = new System.Drawing.Size(112, 21);
			this.CB_LDPlotStatistic.TabIndex = 2;
			// 
			// KB_PhysicalDistance
			// 
			this.KB_PhysicalDistance.Enabled = false;
			this.KB_PhysicalDistance.Location = new System.Drawing.Point(11, 70);
			this.KB_PhysicalDistance.Name = "KB_PhysicalDistance";
			this.KB_PhysicalDistance.Size = new System.Drawing.Size(200, 24);
			this.KB_PhysicalDistance.TabIndex = 3;
			this.KB_PhysicalDistance.Text = "checkBox1";
			this.KB_PhysicalDistance.CheckedChanged += new System.EventHandler(this.KB_PhysicalDistance_CheckedChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(11, 100);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(88, 16);
			this.label8.TabIndex = 4;
			this.label8.Text = "Position column";

			// 
			// TB_PhysicalDistanceColumnName
			// 
			this.TB_PhysicalDistanceColumnName.Enabled = false;
			this.TB_PhysicalDistanceColumnName.Location = new System.Drawing.Point(104, 97);
			this.TB_PhysicalDistanceColumnName.Name = "TB_PhysicalDistanceColumnName";
			this.TB_PhysicalDistanceColumnName.Size = new System.Drawing.Size(112, 20);
			this.TB_PhysicalDistanceColumnName.TabIndex = 5;
			this.TB_PhysicalDistanceColumnName.Text = "";
			// 
			// TP_Advanced
			// 
			this.TP_Advanced.Controls.Add(this.GB_ExactTest);
			this.TP_Advanced.Location = new System.Drawing.Point(4, 22);
			this.TP_Advanced.Name = "TP_Advanced";
			this.TP_Advanced.Size = new System.Drawing.Size(464, 294);
			this.TP_Advanced.TabIndex = 3;
			this.TP_Advanced.Text = "Advanced";
			// 
			// GB_ExactTest
			// 
			this.GB_ExactTest.Enabled = false;
			this.GB_ExactTest.Location = new System.Drawing.Point(8, 5);
			this.GB_ExactTest.Name = "GB_ExactTest";
			this.GB_ExactTest.Size = new System.Drawing.Size(224, 192);
			this.GB_ExactTest.TabIndex = 0;
			// 
			// PairwiseLDAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "PairwiseLDAnalysisDialog";
			this.Text = "Pairwise Linkage Disequilibrium";
			this.tabControl.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.GB_Options.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);
			this.TP_Statistics.ResumeLayout(false);
			this.GB_AllelePair.ResumeLayout(false);
			this.GB_LocusPair.ResumeLayout(false);
			this.TP_Matrix.ResumeLayout(false);
			this.GB_LDMatrix.ResumeLayout(false);
			this.GB_LDPlot.ResumeLayout(false);
			this.TP_Advanced.ResumeLayout(false);
		}
		#endregion

		#region Event handling methods
		/// <summary>
		/// The exact-test settings and the seed are editable only while the exact test is chosen.
		/// </summary>
		private void KB_ExactTest_CheckedChanged(object sender, System.EventArgs e)
		{
			// The seed box on the first tab is tied to the exact test here, not to the chi-square
			// test.
			this.GB_ExactTest.Enabled = this.KB_ExactTest.Checked;
			this.NB_RGSeed.Enabled = this.KB_ExactTest.Checked;
		}

		private void KB_AllelePairStatistic_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disabling the group box also disables every statistic box inside it, but their
			// checked states stay as they were.
			this.GB_AllelePair.Enabled = this.KB_AllelePairStatistic.Checked;
		}

		private void KB_LocusPairStatistic_CheckedChanged(object sender, System.EventArgs e)
		{
			this.GB_LocusPair.Enabled = this.KB_LocusPairStatistic.Checked;
		}

		private void KB_LDMatrix_CheckedChanged(object sender, System.EventArgs e)
		{
			// The three combo boxes pick the statistic for each part of the matrix and are enabled
			// together with the matrix box.
			this.CB_UpperStatistic.Enabled = this.KB_LDMatrix.Checked;
			this.CB_LowerStatistic.Enabled = this.KB_LDMatrix.Checked;
			this.CB_DiagonalStatistic.Enabled = this.KB_LDMatrix.Checked;
		}

		/// <summary>
		/// The position column is used only for a plot against physical distance.
		/// </summary>
		private void KB_LDPlot_CheckedChanged(object sender, System.EventArgs e)
		{
			this.CB_LDPlotStatistic.Enabled = this.KB_LDPlot.Checked;
			// Turning the plot off disables the distance box but leaves it checked, so the text
			// box below has to test both boxes.
			this.KB_PhysicalDistance.Enabled = this.KB_LDPlot.Checked;
			// Example: with the plot off and distance still checked, this gives false and the
			// column name cannot be edited; turning the plot back on re-enables the name without
			// touching the distance box.
			this.TB_PhysicalDistanceColumnName.Enabled = this.KB_LDPlot.Checked && this.KB_PhysicalDistance.Checked;
		}

		private void KB_PhysicalDistance_CheckedChanged(object sender, System.EventArgs e)
		{
			// This uses the same rule as the plot handler, so the text box ends up in the right
			// state whichever of the two boxes changes last.
			this.TB_PhysicalDistanceColumnName.Enabled = this.KB_LDPlot.Checked && this.KB_PhysicalDistance.Checked;
		}
		#endregion
	}
}
