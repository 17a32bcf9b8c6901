/*
 * Four Windows Forms dialogs, each a PMAnalysisDialog, let the user pick entries in the base
 * dialog and submit one phylogeny analysis on them. Each constructor passes the base two names,
 * and the second name matches the first name of another dialog: "Dataset" to Frequency,
 * "Frequency" to Distance and Bootstrap, "Distance" to Tree. When the base asks for work through
 * GetJob, the override reads SelectedStrings, creates a fresh analysis object and a
 * DefaultProjectContext, and wraps both with Job.New. Each designer method adds that dialog's own
 * option controls to the base's first tab page, beside the inherited general group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;

namespace LorriLio.GUI
{
	/// <summary>
	/// The designer code sets many inherited controls visible and adds them to this form's Controls
	/// again. It then places four level check boxes in an "Options" group at (232, 8) on the first
	/// tab.
	/// </summary>
	public class FrequencyAnalysisDialog : PMAnalysisDialog
	{
		private System.Windows.Forms.GroupBox GB_Frequency;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private System.Windows.Forms.CheckBox KB_Level4;
		private System.Windows.Forms.CheckBox KB_Level3;
		private System.Windows.Forms.CheckBox KB_Level2;
		private System.Windows.Forms.CheckBox KB_Level1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public FrequencyAnalysisDialog() 
			: base()
		{
			// 
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The base receives "Frequency" and "Dataset". The parameterless constructor above builds
		/// only the controls and passes no project or options.
		/// </summary>
		public FrequencyAnalysisDialog(Project project, Options options)
			: base(project, options, "Frequency", "Dataset")
		{
			// 
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The context is built from the inherited analysis member, while the new FrequencyAnalysis
		/// object goes to Job.New alongside it. The selection is read once, before either object is
		/// made.
		/// </summary>
		protected override Job GetJob() {
			string[] sets = SelectedStrings;
			LorriLio.Analysis.Phylogeny.FrequencyAnalysis analysis = new LorriLio.Analysis.Phylogeny.FrequencyAnalysis();
			DefaultProjectContext context = new DefaultProjectContext(project, options, this.analysis, sets);
			return Job.New(analysis, context);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Nothing in this class assigns components, so this check keeps Dispose from
				// calling through null.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing is true, so base cleanup happens on both paths.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_Frequency = new System.Windows.Forms.GroupBox();
			this.KB_Level4 = new System.Windows.Forms.CheckBox();
			this.KB_Level3 = new System.Windows.Forms.CheckBox();
			this.KB_Level2 = new System.Windows.Forms.CheckBox();
			this.KB_Level1 = new System.Windows.Forms.CheckBox();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.GB_General.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.GB_Frequency.SuspendLayout();
			this.SuspendLayout();
			// 
			// GB_General
			// 
			this.GB_General.Visible = true;
			// 
			// label2
			// 
			this.label2.Visible = true;
			// 
			// datasetListBox
			// 
			this.datasetListBox.Visible = true;
			// 
			// viewResultCheckBox
			// 
			this.viewResultCheckBox.Visible = true;
			// 
			// tabControl
			// 
			this.tabControl.Visible = true;
			// 
			// TP_First
			// 
			this.TP_First.Controls.AddRange(new System.Windows.Forms.Control[] {
									   this.KB_OpenInExcel,
									   this.GB_Frequency});
			// 
			// loggerViewer
			// 
			this.loggerViewer.Visible = true;
			// 
			// B_Submit
			// 
			this.B_Submit.Visible = true;
			// 
			// B_Pause
			// 
			this.B_Pause.Visible = true;
			// 
			// B_Log
			// 
			this.B_Log.Text = ">> Show log";
			this.B_Log.Visible = true;
			// 
			// LL_ToolTip
			// 
			this.LL_ToolTip.Visible = true;
			// 
			// B_Close
			// 
			this.B_Close.Visible = true;
			// 
			// GB_Frequency
			// 
			this.GB_Frequency.Controls.AddRange(new System.Windows.Forms.Control[] {
										   this.KB_Level4,
										   this.KB_Level3,
										   this.KB_Level2,
										   this.KB_Level1});
			this.GB_Frequency.Location = new System.Drawing.Point(232, 8);
			this.GB_Frequency.Name = "GB_Frequency";
			this.GB_Frequency.Size = new System.Drawing.Size(224, 248);
			this.GB_Frequency.TabIndex = 3;
			this.GB_Frequency.TabStop = false;
			this.GB_Frequency.Text = "Options";
			// 
			// KB_Level4
			// 
			this.KB_Level4.Location = new System.Drawing.Point(10, 16);
			this.KB_Level4.Name = "KB_Level4";
			this.KB_Level4.Size = new System.Drawing.Size(208, 24);
			this.KB_Level4.TabIndex = 0;
			this.KB_Level4.Text = "checkBox1";
			// 
			// KB_Level3
			// 
			this.KB_Level3.Location = new System.Drawing.Point(10, 40);
			this.KB_Level3.Name = "KB_Level3";
			this.KB_Level3.Size = new System.Drawing.Size(208, 24);
			this.KB_Level3.TabIndex = 0;
			this.KB_Level3.Text = "checkBox1";
			// 
			// KB_Level2
			// 
			this.KB_Level2.Location = new System.Drawing.Point(10, 64);
			this.KB_Level2.Name = "KB_Level2";
			this.KB_Level2.Size = new System.Drawing.Size(208, 24);
			this.KB_Level2.TabIndex = 0;
			this.KB_Level2.Text = "checkBox1";
			// 
			// KB_Level1
			// 
			this.KB_Level1.Location = new System.Drawing.Point(10, 88);
			this.KB_Level1.Name = "KB_Level1";
			this.KB_Level1.Size = new System.Drawing.Size(200, 24);
			this.KB_Level1.TabIndex = 0;
			this.KB_Level1.Text = "checkBox1";
			// 
			// KB_OpenInExcel
			// 
			this.KB_OpenInExcel.Location = new System.Drawing.Point(240, 264);
			this.KB_OpenInExcel.Name = "KB_OpenInExcel";
			this.KB_OpenInExcel.Size = new System.Drawing.Size(192, 24);
			this.KB_OpenInExcel.TabIndex = 4;
			this.KB_OpenInExcel.Text = "checkBox1";
			// 
			// FrequencyAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
										  this.LL_ToolTip,
										  this.B_Submit,
										  this.loggerViewer,
										  this.tabControl,
										  this.B_Pause,
										  this.B_Log,
										  this.B_Close});
			this.Name = "FrequencyAnalysisDialog";
			this.Text = "Compute Frequency";
			this.GB_General.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.GB_Frequency.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// The designer code puts a CheckedListBox of methods, with CheckOnClick set, in a group at
	/// (232, 8). It then calls SetChildIndex(…, 0) three times on the first tab, and because
	/// GB_General is moved last, it ends at index 0, in front.
	/// </summary>
	public class DistanceAnalysisDialog : PMAnalysisDialog
	{
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private System.Windows.Forms.GroupBox GB_Distance;
		private System.Windows.Forms.CheckedListBox CLB_Methods;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public DistanceAnalysisDialog() 
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The base receives "Distance" and "Frequency".
		/// </summary>
		public DistanceAnalysisDialog(Project project, Options options)
			: base(project, options, "Distance", "Frequency")
		{			
			InitializeComponent();
		}

		/// <summary>
		/// Follows the same steps as the frequency dialog, but with a DistanceAnalysis.
		/// </summary>
		protected override Job GetJob() {
			string[] sets = SelectedStrings;
			LorriLio.Analysis.Phylogeny.DistanceAnalysis analysis = new LorriLio.Analysis.Phylogeny.DistanceAnalysis();
			DefaultProjectContext context = new DefaultProjectContext(project, options, this.analysis, sets);
			return Job.New(analysis, context);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.GB_Distance = new System.Windows.Forms.GroupBox();
			this.CLB_Methods = new System.Windows.Forms.CheckedListBox();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.TP_First.SuspendLayout();
			this.GB_Distance.SuspendLayout();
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
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.AddRange(new System.Windows.Forms.Control[] {
									   this.GB_Distance,
									   this.KB_OpenInExcel});
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.KB_OpenInExcel, 0);
			this.TP_First.Controls.SetChildIndex(this.GB_Distance, 0);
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
			// GB_Distance
			// 
			this.GB_Distance.Controls.AddRange(new System.Windows.Forms.Control[] {
										  this.CLB_Methods});
			this.GB_Distance.Location = new System.Drawing.Point(232, 8);
			this.GB_Distance.Name = "GB_Distance";
			this.GB_Distance.Size = new System.Drawing.Size(224, 248);
			this.GB_Distance.TabIndex = 3;
			this.GB_Distance.TabStop = false;
			this.GB_Distance.Text = "Choose Methods";
			// 
			// CLB_Methods
			// 
			this.CLB_Methods.CheckOnClick = true;
			this.CLB_Methods.Location = new System.Drawing.Point(8, 16);
			this.CLB_Methods.Name = "CLB_Methods";
			this.CLB_Methods.Size = new System.Drawing.Size(208, 214);
			this.CLB_Methods.TabIndex = 0;
			// 
			// KB_OpenInExcel
			// 
			this.KB_OpenInExcel.Location = new System.Drawing.Point(233, 264);
			this.KB_OpenInExcel.Name = "KB_OpenInExcel";
			this.KB_OpenInExcel.Size = new System.Drawing.Size(152, 24);
			this.KB_OpenInExcel.TabIndex = 2;
			this.KB_OpenInExcel.Text = "checkBox1";
			// 
			// DistanceAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "DistanceAnalysisDialog";
			this.Text = "Distance Analysis";
			this.TP_First.ResumeLayout(false);
			this.GB_Distance.ResumeLayout(false);

		}
		#endregion

	}

	/// <summary>
	/// The designer code adds UPGMA and NJ check boxes in an options group, plus an
	/// open-in-tree-view box at (239, 264). It also starts the base's view-result box unchecked.
	/// </summary>
	public class TreeAnalysisDialog : PMAnalysisDialog
	{
		private System.Windows.Forms.CheckBox KB_UPGMA;
		private System.Windows.Forms.CheckBox KB_NJ;
		private System.Windows.Forms.CheckBox KB_OpenInTreeView;
		private System.Windows.Forms.GroupBox GB_Tree;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public TreeAnalysisDialog() 
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The base receives "Tree" and "Distance".
		/// </summary>
		public TreeAnalysisDialog(Project project, Options options)
			: base(project, options, "Tree", "Distance")
		{			
			InitializeComponent();
		}

		/// <summary>
		/// Follows the same steps as the other dialogs, with a TreeAnalysis.
		/// </summary>
		protected override Job GetJob() {
			string[] sets = SelectedStrings;
			LorriLio.Analysis.Phylogeny.TreeAnalysis analysis = new LorriLio.Analysis.Phylogeny.TreeAnalysis();
			DefaultProjectContext context = new DefaultProjectContext(project, options, this.analysis, sets);
			return Job.New(analysis, context);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.GB_Tree = new System.Windows.Forms.GroupBox();
			this.KB_UPGMA = new System.Windows.Forms.CheckBox();
			this.KB_NJ = new System.Windows.Forms.CheckBox();
			this.KB_OpenInTreeView = new System.Windows.Forms.CheckBox();
			this.TP_First.SuspendLayout();
			this.GB_Tree.SuspendLayout();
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
			this.viewResultCheckBox.Checked = false;
			this.viewResultCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.viewResultCheckBox.Name = "viewResultCheckBox";
			// 
			// CB_Folder
			// 
			this.CB_Folder.Name = "CB_Folder";
			this.CB_Folder.Size = new System.Drawing.Size(128, 21);
			// 
			// tabControl
			// 
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.AddRange(new System.Windows.Forms.Control[] {
									   this.GB_Tree,
									   this.KB_OpenInTreeView});
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.KB_OpenInTreeView, 0);
			this.TP_First.Controls.SetChildIndex(this.GB_Tree, 0);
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
			// GB_Tree
			// 
			this.GB_Tree.Controls.AddRange(new System.Windows.Forms.Control[] {
									  this.KB_UPGMA,
									  this.KB_NJ});
			this.GB_Tree.Location = new System.Drawing.Point(232, 8);
			this.GB_Tree.Name = "GB_Tree";
			this.GB_Tree.Size = new System.Drawing.Size(224, 248);
			this.GB_Tree.TabIndex = 3;
			this.GB_Tree.TabStop = false;
			this.GB_Tree.Text = "Options";
			// 
			// KB_UPGMA
			// 
			this.KB_UPGMA.Location = new System.Drawing.Point(10, 16);
			this.KB_UPGMA.Name = "KB_UPGMA";
			this.KB_UPGMA.Size = new System.Drawing.Size(160, 24);
			this.KB_UPGMA.TabIndex = 0;
			this.KB_UPGMA.Text = "checkBox1";
			// 
			// KB_NJ
			// 
			this.KB_NJ.Location = new System.Drawing.Point(10, 40);
			this.KB_NJ.Name = "KB_NJ";
			this.KB_NJ.Size = new System.Drawing.Size(168, 24);
			this.KB_NJ.TabIndex = 0;
			this.KB_NJ.Text = "checkBox1";
			// 
			// KB_OpenInTreeView
			// 
			this.KB_OpenInTreeView.Location = new System.Drawing.Point(239, 264);
			this.KB_OpenInTreeView.Name = "KB_OpenInTreeView";
			this.KB_OpenInTreeView.Size = new System.Drawing.Size(160, 24);
			this.KB_OpenInTreeView.TabIndex = 0;
			this.KB_OpenInTreeView.Text = "checkBox1";
			// 
			// TreeAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "TreeAnalysisDialog";
			this.Text = "Tree Analysis";
			this.TP_First.ResumeLayout(false);
			this.GB_Tree.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// The designer code stacks two groups on the first tab: method combo boxes with a bootstrap
	/// count at y 8, and a seed box with an open-in-tree-view box at y 104. Both numeric boxes
	/// start with Minimum, Maximum and Value all zero, and the view-result box starts unchecked.
	/// </summary>
	public class BootstrapAnalysisDialog : PMAnalysisDialog
	{
		private ZALTERO.GUI.JComboBox CB_DistanceMethod;
		private ZALTERO.GUI.JComboBox CB_TreeMethod;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox GB_Bootstrap;
		private System.Windows.Forms.CheckBox KB_OpenInTreeView;
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.Label label6;
		private ZALTERO.GUI.JNumericBox NB_RGSeed;
		private ZALTERO.GUI.JNumericBox NB_BootstrapNo;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public BootstrapAnalysisDialog() 
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Like the distance dialog, this one passes "Frequency" as its second name, not
		/// "Distance".
		/// </summary>
		public BootstrapAnalysisDialog(Project project, Options options)
			: base(project, options, "Bootstrap", "Frequency")
		{			
			InitializeComponent();
		}

		/// <summary>
		/// Follows the same steps as the other dialogs, with a BootstrapAnalysis.
		/// </summary>
		protected override Job GetJob() {
			string[] sets = SelectedStrings;
			LorriLio.Analysis.Phylogeny.BootstrapAnalysis analysis = new LorriLio.Analysis.Phylogeny.BootstrapAnalysis();
			DefaultProjectContext context = new DefaultProjectContext(project, options, this.analysis, sets);
			return Job.New(analysis, context);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.CB_DistanceMethod = new ZALTERO.GUI.JComboBox();
			this.CB_TreeMethod = new ZALTERO.GUI.JComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.GB_Bootstrap = new System.Windows.Forms.GroupBox();
			this.NB_BootstrapNo = new ZALTERO.GUI.JNumericBox();
			this.KB_OpenInTreeView = new System.Windows.Forms.CheckBox();
			this.GB_Misc = new System.Windows.Forms.GroupBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.label6 = new System.Windows.Forms.Label();
			this.TP_First.SuspendLayout();
			this.GB_Bootstrap.SuspendLayout();
			this.GB_Misc.SuspendLayout();
			// 
			// GB_General
			// 
			this.GB_General.Name = "GB_General";
			this.GB_General.Controls.SetChildIndex(this.label2, 0);
			this.GB_General.Controls.SetChildIndex(this.viewResultCheckBox, 0);
			this.GB_General.Controls.SetChildIndex(this.datasetListBox, 0);
			this.GB_General.Controls.SetChildIndex(this.CB_Folder, 0);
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
			this.viewResultCheckBox.Checked = false;
			this.viewResultCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.viewResultCheckBox.Name = "viewResultCheckBox";
			// 
			// CB_Folder
			// 
			this.CB_Folder.Name = "CB_Folder";
			this.CB_Folder.Size = new System.Drawing.Size(128, 21);
			// 
			// tabControl
			// 
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.AddRange(new System.Windows.Forms.Control[] {
									   this.GB_Misc,
									   this.GB_Bootstrap});
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.GB_Bootstrap, 0);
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
			// CB_DistanceMethod
			// 
			this.CB_DistanceMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_DistanceMethod.DropDownWidth = 150;
			this.CB_DistanceMethod.Location = new System.Drawing.Point(152, 19);
			this.CB_DistanceMethod.MaxDropDownItems = 19;
			this.CB_DistanceMethod.Name = "CB_DistanceMethod";
			this.CB_DistanceMethod.SelectedString = null;
			this.CB_DistanceMethod.Size = new System.Drawing.Size(64, 21);
			this.CB_DistanceMethod.TabIndex = 4;
			// 
			// CB_TreeMethod
			// 
			this.CB_TreeMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_TreeMethod.Location = new System.Drawing.Point(152, 43);
			this.CB_TreeMethod.Name = "CB_TreeMethod";
			this.CB_TreeMethod.SelectedString = null;
			this.CB_TreeMethod.Size = new System.Drawing.Size(64, 21);
			this.CB_TreeMethod.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(9, 69);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Bootstrap number";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(9, 21);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 5;
			this.label4.Text = "Distance method";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(9, 45);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(80, 14);
			this.label5.TabIndex = 5;
			this.label5.Text = "Tree method";
			// 
			// GB_Bootstrap
			// 
			this.GB_Bootstrap.Controls.AddRange(new System.Windows.Forms.Control[] {
										   this.NB_BootstrapNo,
										   this.label3,
										   this.label4,
										   this.label5,
										   this.CB_DistanceMethod,
											this.CB_TreeMethod});
			this.GB_Bootstrap.Location = new System.Drawing.Point(232, 8);
			this.GB_Bootstrap.Name = "GB_Bootstrap";
			this.GB_Bootstrap.Size = new System.Drawing.Size(224, 96);
			this.GB_Bootstrap.TabIndex = 6;
			this.GB_Bootstrap.TabStop = false;
			this.GB_Bootstrap.Text = "Options";
			// 
			// NB_BootstrapNo
			// 
			this.NB_BootstrapNo.Location = new System.Drawing.Point(152, 68);
			this.NB_BootstrapNo.Maximum = 0;
			this.NB_BootstrapNo.Minimum = 0;
			this.NB_BootstrapNo.Name = "NB_BootstrapNo";
			this.NB_BootstrapNo.Precision = 0;
			this.NB_BootstrapNo.Size = new System.Drawing.Size(64, 20);
			this.NB_BootstrapNo.TabIndex = 6;
			this.NB_BootstrapNo.Text = "0";
			this.NB_BootstrapNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_BootstrapNo.Value = 0;
			// 
			// KB_OpenInTreeView
			// 
			this.KB_OpenInTreeView.Location = new System.Drawing.Point(10, 44);
			this.KB_OpenInTreeView.Name = "KB_OpenInTreeView";
			this.KB_OpenInTreeView.Size = new System.Drawing.Size(192, 24);
			this.KB_OpenInTreeView.TabIndex = 7;
			this.KB_OpenInTreeView.Text = "checkBox1";
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.AddRange(new System.Windows.Forms.Control[] {
									  this.NB_RGSeed,
									  this.label6,
									  this.KB_OpenInTreeView});
			this.GB_Misc.Location = new System.Drawing.Point(232, 104);
			this.GB_Misc.Name = "GB_Misc";
			this.GB_Misc.Size = new System.Drawing.Size(224, 184);
			this.GB_Misc.TabIndex = 10;
			this.GB_Misc.TabStop = false;
			this.GB_Misc.Text = "Misc";
			// 
			// NB_RGSeed
			// 
			this.NB_RGSeed.Location = new System.Drawing.Point(152, 18);
			this.NB_RGSeed.Maximum = 0;
			this.NB_RGSeed.Minimum = 0;
			this.NB_RGSeed.Name = "NB_RGSeed";
			this.NB_RGSeed.Precision = 0;
			this.NB_RGSeed.Size = new System.Drawing.Size(64, 20);
			this.NB_RGSeed.TabIndex = 14;
			this.NB_RGSeed.Text = "0";
			this.NB_RGSeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NB_RGSeed.Value = 0;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 21);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(127, 14);
			this.label6.TabIndex = 11;
			this.label6.Text = "Random generator seed";
			// 
			// BootstrapAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "BootstrapAnalysisDialog";
			this.Text = "Bootstrap Analysis";
			this.TP_First.ResumeLayout(false);
			this.GB_Bootstrap.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);

		}
		#endregion
	}
}
