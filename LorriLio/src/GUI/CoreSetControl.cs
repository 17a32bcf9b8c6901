/*
 * A batch-job panel for core-set analysis. Its wizard turns the chosen dataset, search method,
 * sample size, criteria, constraints and options into script text and appends it to the inherited
 * input box. On submit, GetJob parses the whole script into a CoreSetContext. That context gives
 * each parsed job to CoreSetBatchAnalysis and saves each result into the dataset's project. The
 * wizard is disabled while a job runs, and parse errors go to the logger instead of producing a
 * job.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Data;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;
using LorriLio.Design.LineSelection;
using ZALTERO.IO;

namespace LorriLio.GUI {
	public partial class CoreSetControl : BatchJobControl {
		#region common
		/// <summary>
		/// Criteria for task index 0, in order. CB_Major's selected index becomes the script's
		/// Criterion number, and SetInitialTemp treats index 0 specially, so reordering changes
		/// both.
		/// </summary>
		private static string[] task1CriteriaList = new string[] {
			"Allele number",
			"Gene entropy",
			"Gene diversity"
		};

		#endregion common
		#region local variables for options
		/// <summary>
		/// Incremented before each script block is written, so the first generated block is named
		/// job1.
		/// </summary>
		private int jobIndex = 0;
		private int taskType = 0;
		/// <summary>
		/// Filled only by the constraint builder dialog and emptied whenever the dataset name
		/// changes.
		/// </summary>
		private string[] constraints = new string[0];
		/// <summary>
		/// Loaded from CoreSetBatchAnalysis at construction; SetInitialTemp writes T0 here, and
		/// GetOptionString emits every entry into the script.
		/// </summary>
		private ZALTERO.GUI.Options options;
		/// <summary>
		/// Created on the first Options click and reused afterwards; GenerateScript also reads its
		/// non-null state as "Options has been opened".
		/// </summary>
		private CoreSetOptionDialog cod = null;
		/// <summary>
		/// Created on the first constraint build, then pointed at the current dataset through
		/// SetData on later builds.
		/// </summary>
		private CSConstraintBuilderDialog ccbd = null;
		#endregion local variables for options
		#region components
		private ZALTERO.Projects.Solution solution;
		private System.Windows.Forms.GroupBox GB_Wizard;
		private LinkLabel LL_Browse;
		private Label label1;
		private TextBox TB_SampleSize;
		private Label label4;
		private TextBox TB_DatasetName;
		private GroupBox groupBox2;
		private RadioButton RB_RandomSearch;
		private RadioButton RB_SimulatedAnnealing;
		private RadioButton RB_ExhaustiveSearch;
		private GroupBox groupBox3;
		private Label label2;
		private Label label3;
		private Button B_Options;
		private Button B_Generate;
		private JListBox LB_Report;
		private JComboBox CB_Major;
		private LinkLabel LL_BuildConstraints;
		private Label L_Constraints;
		private JComboBox CB_Task;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion components
		#region other method
		public CoreSetControl(ZALTERO.Projects.Solution solution) {
			this.solution = solution;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.options = CoreSetBatchAnalysis.GetOptions();
		}

		/// <summary>
		/// The stored task index is applied to CB_Task in the Load handler, after
		/// InitializeComponent has added the task items.
		/// </summary>
		public CoreSetControl(ZALTERO.Projects.Solution solution, int taskType)
			: this(solution) {
			this.taskType = taskType;
		}

		/// <summary>
		/// Parses the script once in the constructor and copies the jobs into an array so Count and
		/// GetInput can index them. A CSBatchParseException thrown here leaves the constructor and
		/// is caught in GetJob.
		/// </summary>
		private class CoreSetContext : IAnalysisContext {
			ZALTERO.Projects.Solution solution = null;
			CSBatchInfo[] cbis;
			private ILogger logger;

			public CoreSetContext(ILogger logger, ZALTERO.Projects.Solution solution, string script) {
				this.logger = logger;
				this.solution = solution;
				CSBatchParser parser = CSBatchParser.FromString(script);
				this.cbis = new CSBatchInfo[parser.Count];
				int index = 0;
				foreach (CSBatchInfo cbi in parser)
					cbis[index++] = cbi;
			}

			#region IAnalysisContext 메버

			public int Count {
				get { return this.cbis.Length; }
			}

			/// <summary>
			/// No per-job parameters are supplied; each job's settings travel inside its
			/// CSBatchInfo input.
			/// </summary>
			public ZALTERO.Collections.Dictionary GetParameters(int index) {
				return null;
			}

			public object GetInput(int index) {
				return cbis[index];
			}

			/// <summary>
			/// The project is found from the project part of the job's data name through ParseName,
			/// and a missing project throws. The saved items are logged in the order summary,
			/// report, core set, so SaveResult must return at least three.
			/// </summary>
			public void ProcessResult(ZALTERO.Projects.AnalysisResult result, int index) {
				string pathName = (new FilePath(cbis[index].General.DataName)).PathName;
				CSResult csResult = (CSResult)result[0];
				StringPair sp = this.solution.ParseName(cbis[index].General.DataName);
				Project project = this.solution.GetProject(sp.First);
				if (project == null)
					throw new Exception("Project:" + sp.First + " does not exist in the solution!");

				PItem[] pis = csResult.SaveResult(project, cbis[index].General.JobName);
				this.logger.WriteLine("Summary saved to Table:" + pis[0].Name);
				this.logger.WriteLine("Report saved to Table:" + pis[1].Name);
				this.logger.WriteLine("CoreSet saved to Table:" + pis[2].Name);
			}
			#endregion
		}

		private void Job_Started(object sender, JobStartedEventArgs e) {
			this.GB_Wizard.Enabled = false;
		}

		private void Job_Finished(object sender, JobFinishedEventArgs e) {
			this.GB_Wizard.Enabled = true;
		}


		/// <summary>
		/// Builds a job from the current script text. The Started and Finished handlers lock and
		/// unlock the wizard so its settings cannot change mid-run.
		/// </summary>
		protected override Job GetJob() {
			IAnalysis analysis = new CoreSetBatchAnalysis(this.solution);
			try {
				CoreSetContext data = new CoreSetContext(base.logger, this.solution, TB_Input.Text);
				Job job = Job.New(analysis, data);
				job.Started += new JobStartedEventHandler(Job_Started);
				job.Finished += new JobFinishedEventHandler(Job_Finished);

				return job;
			}
			catch (CSBatchParseException ex) {
				base.logger.Reset();
				if (ex.IsFatalError) {
					base.logger.WriteLine(ex.Message);
				}
				else {
					string[] errorMessages = ex.ErrorMessages;
					int[] errorLines = ex.ErrorLines;
					for (int i = 0; i < ex.ErrorNumber; i++) {
						base.logger.WriteLine("Error occured at line " + errorLines[i] + ": " + errorMessages[i]);
					}
				}
			}
			catch (Exception ex) {
				base.logger.Reset();
				base.logger.WriteLine(ex.Message);
			}

			// Reached only after an exception; null means no job was built.
			return null;
		}

		protected override string GetFilter() {
			return "CoreSet Batch files(*.csb)|*.csb|Text files(*.txt)|*.txt|All files(*.*)|*.*";
		}
		#endregion
		#region Windows Forms Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.GB_Wizard = new System.Windows.Forms.GroupBox();
			this.TB_SampleSize = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.LL_Browse = new System.Windows.Forms.LinkLabel();
			this.B_Options = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.LB_Report = new JListBox();
			this.CB_Major = new JComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.CB_Task = new JComboBox();
			this.TB_DatasetName = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.RB_RandomSearch = new System.Windows.Forms.RadioButton();
			this.RB_SimulatedAnnealing = new System.Windows.Forms.RadioButton();
			this.RB_ExhaustiveSearch = new System.Windows.Forms.RadioButton();
			this.B_Generate = new System.Windows.Forms.Button();
			this.LL_BuildConstraints = new System.Windows.Forms.LinkLabel();
			this.L_Constraints = new System.Windows.Forms.Label();
			this.P_Control.SuspendLayout();
			this.GB_Wizard.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			// 
			// TB_Input
			// 
			this.TB_Input.Name = "TB_Input";
			this.TB_Input.Size = new System.Drawing.Size(452, 433);
			// 
			// P_Control
			// 
			this.P_Control.Controls.Add(this.GB_Wizard);
			this.P_Control.Name = "P_Control";
			this.P_Control.Size = new System.Drawing.Size(224, 648);
			this.P_Control.Controls.SetChildIndex(this.GB_Wizard, 0);
			this.P_Control.Controls.SetChildIndex(this.B_Pause, 0);
			this.P_Control.Controls.SetChildIndex(this.B_Submit, 0);
			this.P_Control.Controls.SetChildIndex(this.GB_Script, 0);
			// 
			// GB_Script
			// 
			this.GB_Script.Location = new System.Drawing.Point(7, 8);
			this.GB_Script.Name = "GB_Script";
			this.GB_Script.Size = new System.Drawing.Size(209, 64);
			// 
			// LL_NewScript
			// 
			this.LL_NewScript.Location = new System.Drawing.Point(16, 16);
			this.LL_NewScript.Name = "LL_NewScript";
			this.LL_NewScript.Size = new System.Drawing.Size(88, 15);
			// 
			// LL_OpenScript
			// 
			this.LL_OpenScript.Location = new System.Drawing.Point(120, 16);
			this.LL_OpenScript.Name = "LL_OpenScript";
			this.LL_OpenScript.Size = new System.Drawing.Size(80, 15);
			// 
			// LL_SaveScript
			// 
			this.LL_SaveScript.Location = new System.Drawing.Point(16, 40);
			this.LL_SaveScript.Name = "LL_SaveScript";
			// 
			// LL_ClearScript
			// 
			this.LL_ClearScript.Location = new System.Drawing.Point(120, 40);
			this.LL_ClearScript.Name = "LL_ClearScript";
			this.LL_ClearScript.Size = new System.Drawing.Size(80, 15);
			// 
			// B_Submit
			// 
			this.B_Submit.Location = new System.Drawing.Point(27, 80);
			this.B_Submit.Name = "B_Submit";
			// 
			// B_Pause
			// 
			this.B_Pause.Location = new System.Drawing.Point(128, 80);
			this.B_Pause.Name = "B_Pause";
			// 
			// GB_Wizard
			// 
			this.GB_Wizard.Controls.Add(this.TB_SampleSize);
			this.GB_Wizard.Controls.Add(this.label1);
			this.GB_Wizard.Controls.Add(this.LL_Browse);
			this.GB_Wizard.Controls.Add(this.B_Options);
			this.GB_Wizard.Controls.Add(this.groupBox3);
			this.GB_Wizard.Controls.Add(this.TB_DatasetName);
			this.GB_Wizard.Controls.Add(this.groupBox2);
			this.GB_Wizard.Controls.Add(this.B_Generate);
			this.GB_Wizard.Controls.Add(this.LL_BuildConstraints);
			this.GB_Wizard.Controls.Add(this.L_Constraints);
			this.GB_Wizard.Location = new System.Drawing.Point(4, 108);
			this.GB_Wizard.Name = "GB_Wizard";
			this.GB_Wizard.Size = new System.Drawing.Size(212, 484);
			this.GB_Wizard.TabIndex = 1;
			this.GB_Wizard.TabStop = false;
			this.GB_Wizard.Text = "Wizard";
			// 
			// TB_SampleSize
			// 
			this.TB_SampleSize.Location = new System.Drawing.Point(8, 112);
			this.TB_SampleSize.Name = "TB_SampleSize";
			this.TB_SampleSize.Size = new System.Drawing.Size(192, 22);
			this.TB_SampleSize.TabIndex = 7;
			this.TB_SampleSize.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 89);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 16);
			this.label1.TabIndex = 6;
			this.label1.Text = "Sample size(2; 2,3; 2..4)";
			// 
			// LL_Browse
			// 
			this.LL_Browse.Location = new System.Drawing.Point(8, 16);
			this.LL_Browse.Name = "LL_Browse";
			this.LL_Browse.Size = new System.Drawing.Size(128, 16);
			this.LL_Browse.TabIndex = 5;
			this.LL_Browse.TabStop = true;
			this.LL_Browse.Text = "Choose Dataset";
			this.LL_Browse.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Browse_LinkClicked);
			// 
			// B_Options
			// 
			this.B_Options.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.B_Options.Location = new System.Drawing.Point(16, 452);
			this.B_Options.Name = "B_Options";
			this.B_Options.TabIndex = 4;
			this.B_Options.Text = "Options";
			this.B_Options.Click += new System.EventHandler(this.B_Options_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.LB_Report);
			this.groupBox3.Controls.Add(this.CB_Major);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.CB_Task);
			this.groupBox3.Location = new System.Drawing.Point(8, 232);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(192, 216);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Task and Criterion";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 21);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "Task";
			// 
			// LB_Report
			// 
			this.LB_Report.ItemHeight = 16;
			this.LB_Report.Location = new System.Drawing.Point(13, 136);
			this.LB_Report.Name = "LB_Report";
			this.LB_Report.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.LB_Report.Size = new System.Drawing.Size(171, 68);
			this.LB_Report.TabIndex = 2;
			// 
			// CB_Major
			// 
			this.CB_Major.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Major.ItemHeight = 16;
			this.CB_Major.Location = new System.Drawing.Point(15, 88);
			this.CB_Major.Name = "CB_Major";
			this.CB_Major.SelectedString = null;
			this.CB_Major.Size = new System.Drawing.Size(169, 24);
			this.CB_Major.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 67);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(124, 23);
			this.label2.TabIndex = 0;
			this.label2.Text = "Major criterion";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(13, 116);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 23);
			this.label3.TabIndex = 0;
			this.label3.Text = "Report";
			// 
			// CB_Task
			// 
			this.CB_Task.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Task.ItemHeight = 16;
			this.CB_Task.Items.AddRange(new object[] {
														 "Choose Lines"});
			this.CB_Task.Location = new System.Drawing.Point(15, 39);
			this.CB_Task.Name = "CB_Task";
			this.CB_Task.SelectedString = null;
			this.CB_Task.Size = new System.Drawing.Size(169, 24);
			this.CB_Task.TabIndex = 1;
			// 
			// TB_DatasetName
			// 
			this.TB_DatasetName.Location = new System.Drawing.Point(8, 40);
			this.TB_DatasetName.Name = "TB_DatasetName";
			this.TB_DatasetName.Size = new System.Drawing.Size(192, 22);
			this.TB_DatasetName.TabIndex = 1;
			this.TB_DatasetName.Text = "";
			this.TB_DatasetName.TextChanged += new System.EventHandler(this.TB_DatasetName_TextChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.RB_RandomSearch);
			this.groupBox2.Controls.Add(this.RB_SimulatedAnnealing);
			this.groupBox2.Controls.Add(this.RB_ExhaustiveSearch);
			this.groupBox2.Location = new System.Drawing.Point(8, 136);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(192, 88);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Method";
			// 
			// RB_RandomSearch
			// 
			this.RB_RandomSearch.Location = new System.Drawing.Point(16, 41);
			this.RB_RandomSearch.Name = "RB_RandomSearch";
			this.RB_RandomSearch.Size = new System.Drawing.Size(160, 16);
			this.RB_RandomSearch.TabIndex = 0;
			this.RB_RandomSearch.Text = "Random search";
			// 
			// RB_SimulatedAnnealing
			// 
			this.RB_SimulatedAnnealing.Checked = true;
			this.RB_SimulatedAnnealing.Location = new System.Drawing.Point(16, 16);
			this.RB_SimulatedAnnealing.Name = "RB_SimulatedAnnealing";
			this.RB_SimulatedAnnealing.Size = new System.Drawing.Size(160, 24);
			this.RB_SimulatedAnnealing.TabIndex = 0;
			this.RB_SimulatedAnnealing.TabStop = true;
			this.RB_SimulatedAnnealing.Text = "Simulated annealing";
			// 
			// RB_ExhaustiveSearch
			// 
			this.RB_ExhaustiveSearch.Location = new System.Drawing.Point(16, 64);
			this.RB_ExhaustiveSearch.Name = "RB_ExhaustiveSearch";
			this.RB_ExhaustiveSearch.Size = new System.Drawing.Size(160, 16);
			this.RB_ExhaustiveSearch.TabIndex = 0;
			this.RB_ExhaustiveSearch.Text = "Exhaustive search";
			// 
			// B_Generate
			// 
			this.B_Generate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.B_Generate.Location = new System.Drawing.Point(112, 452);
			this.B_Generate.Name = "B_Generate";
			this.B_Generate.TabIndex = 4;
			this.B_Generate.Text = "Generate";
			this.B_Generate.Click += new System.EventHandler(this.B_Generate_Click);
			// 
			// LL_BuildConstraints
			// 
			this.LL_BuildConstraints.Enabled = false;
			this.LL_BuildConstraints.Location = new System.Drawing.Point(8, 64);
			this.LL_BuildConstraints.Name = "LL_BuildConstraints";
			this.LL_BuildConstraints.Size = new System.Drawing.Size(104, 16);
			this.LL_BuildConstraints.TabIndex = 5;
			this.LL_BuildConstraints.TabStop = true;
			this.LL_BuildConstraints.Text = "Build constraints";
			this.LL_BuildConstraints.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_BuildConstraints_LinkClicked);
			// 
			// L_Constraints
			// 
			this.L_Constraints.Location = new System.Drawing.Point(120, 65);
			this.L_Constraints.Name = "L_Constraints";
			this.L_Constraints.Size = new System.Drawing.Size(80, 16);
			this.L_Constraints.TabIndex = 6;
			this.L_Constraints.Text = "0 constraints";
			// 
			// CoreSetControl
			// 
			this.Name = "CoreSetControl";
			this.Size = new System.Drawing.Size(680, 648);
			this.Load += new System.EventHandler(this.CoreSetControl_Load);
			this.P_Control.ResumeLayout(false);
			this.GB_Wizard.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);

		}
		#endregion



		/// <summary>
		/// Both criterion lists are filled only for task 0, but the first criterion and first
		/// report item are selected for any task index.
		/// </summary>
		private void SetCriteria() {
			int index = this.CB_Task.SelectedIndex;
			if (index == 0) {
				CB_Major.SetItems(CoreSetControl.task1CriteriaList);
				LB_Report.SetItems(CoreSetControl.task1CriteriaList);
			}
			CB_Major.SelectedIndex = 0;
			LB_Report.SetSelected(0, true);
		}

		private void RB_ChooseMarkers_CheckedChanged(object sender, System.EventArgs e) {
			SetCriteria();
		}

		private void RB_ChooseLines_CheckedChanged(object sender, System.EventArgs e) {
			this.SetCriteria();
		}

		#endregion

		/// <summary>
		/// The task must be selected before SetCriteria, which reads CB_Task.SelectedIndex.
		/// </summary>
		private void CoreSetControl_Load(object sender, System.EventArgs e) {
			CB_Task.SelectedIndex = taskType;

			SetCriteria();
		}

		/// <summary>
		/// Only objects of type Dataset can be chosen. Setting the text fires
		/// TB_DatasetName_TextChanged, which clears any constraints.
		/// </summary>
		private void LL_Browse_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			ChooseObjectDialog cod = new ChooseObjectDialog();
			cod.SetData(solution, new string[] { "Dataset" });
			if (cod.ShowDialog() == DialogResult.OK)
				this.TB_DatasetName.Text = cod.FullName;
			cod.Dispose();
		}

		/// <summary>
		/// T0 depends on the criterion: index 0 (allele number) gets 1.0 and the others 0.01. It is
		/// rewritten on every Options click, and on Generate only while the Options dialog has
		/// never been opened.
		/// </summary>
		private void SetInitialTemp() {
			int index = this.CB_Task.SelectedIndex;
			if (index == 0) {
				if (this.CB_Major.SelectedIndex == 0)
					this.options["CoreSet.T0"].Value = 1.0;
				else this.options["CoreSet.T0"].Value = 0.01;
			}
		}


		/// <summary>
		/// T0 is set before the dialog is created or shown, so the dialog starts from the value
		/// matching the current criterion.
		/// </summary>
		private void B_Options_Click(object sender, System.EventArgs e) {
			SetInitialTemp();
			if (cod == null) cod = new CoreSetOptionDialog(this.options);

			cod.ShowDialog();
		}

		/// <summary>
		/// Method codes written to the script: 0 for simulated annealing (the default), 1 for
		/// random search and 2 for exhaustive search.
		/// </summary>
		private PondInt GetMethod() {
			if (RB_RandomSearch.Checked)
				return new PondInt(1);
			else if (RB_ExhaustiveSearch.Checked)
				return new PondInt(2);
			else return new PondInt(0);
		}

		private PondInt GetCriteron() {
			return new PondInt(CB_Major.SelectedIndex);
		}

		private string GetOptionString() {
			StringBuilder sb = new StringBuilder();
			foreach (DictionaryEntry de in options) {
				// Drops the prefix and the following separator, e.g. "CoreSet.T0" becomes "T0".
				// Every key must be longer than "CoreSet." or Substring throws.
				string name = de.Key.ToString().Substring("CoreSet".Length + 1);
				sb.Append("#option " + name + " ");
				OptionItem oi = (OptionItem)de.Value;
				// Type options are written as their selected index number; all other options are
				// written as their value.
				if (oi is TypeOption)
					sb.Append(new PondInt(((TypeOption)oi).SelectedIndex));
				else sb.Append(oi.Value);

				sb.Append(";\r\n");
			}

			return sb.ToString();
		}

		private PondInt GetTask() {
			return new PondInt(CB_Task.SelectedIndex);
		}

		/// <summary>
		/// Appends one block such as "#beginjob job1", then #define lines for Data, Task, Method,
		/// SampleSize, Criterion and Report, then any constraints, the #option lines and "#endjob".
		/// Each statement ends with ";" and CRLF.
		/// </summary>
		private void GenerateScript() {
			if (cod == null) SetInitialTemp();
			this.jobIndex++;
			StringBuilder sb = new StringBuilder();
			sb.Append("#beginjob job" + jobIndex + "\r\n");
			sb.Append("#define Data " + this.TB_DatasetName.Text.Trim() + ";\r\n");
			sb.Append("#define Task " + GetTask() + ";\r\n");
			sb.Append("#define Method " + GetMethod() + ";\r\n");
			sb.Append("#define SampleSize " + this.TB_SampleSize.Text.Trim() + ";\r\n");
			sb.Append("#define Criterion " + GetCriteron() + ";\r\n");
			sb.Append("#define Report " + Functions.ToString(GetReport(), Constants.Comma) + ";\r\n\r\n");

			// Constraint lines from the builder dialog are inserted verbatim, one per line.
			if (this.constraints.Length > 0)
				sb.Append(Functions.ToString(this.constraints, "\r\n") + "\r\n\r\n");

			sb.Append(GetOptionString());
			sb.Append("#endjob\r\n\r\n");

			// Appended, not replaced, so repeated Generate clicks add further jobs to the same
			// script.
			this.TB_Input.AppendText(sb.ToString());
		}

		private void B_Generate_Click(object sender, System.EventArgs e) {
			// Only emptiness is checked here; the sample size is passed through as typed, e.g.
			// "2,3" or "2..4", and is checked only when the script is parsed.
			if (this.TB_DatasetName.Text.Trim() == "")
				MessageBox.Show("You need to choose a Dataset at first.", "Dataset required", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else if (this.TB_SampleSize.Text.Trim() == "")
				MessageBox.Show("You need to set sample size at first.", "Sample size required", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else GenerateScript();
		}

		/// <summary>
		/// Constraints need the dataset loaded from the solution as PGData; anything else is
		/// reported and no dialog opens.
		/// </summary>
		private void LL_BuildConstraints_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			string datasetName = this.TB_DatasetName.Text.Trim();
			Data data = this.solution.GetData(datasetName);
			if (data == null)
				MessageBox.Show("Fail to load the Dataset:" + datasetName + " from the solution.", "Dataset unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
			else if (!(data is PGData))
				MessageBox.Show("Not a valid Dataset:" + datasetName + ".", "Dataset unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
			else {
				if (this.ccbd == null)
					this.ccbd = new CSConstraintBuilderDialog((PGData)data);
				else this.ccbd.SetData((PGData)data);

				// Constraints are replaced only on OK; cancelling keeps the previous set.
				if (this.ccbd.ShowDialog() == DialogResult.OK) {
					this.constraints = this.ccbd.Constraints;
					this.L_Constraints.Text = this.constraints.Length + " constraints";
				}
			}
		}

		private void TB_DatasetName_TextChanged(object sender, System.EventArgs e) {
			// Enabled only when a dot appears after the first character, e.g. "proj.data" enables
			// it but "data" or ".data" does not. Constraints are dropped because they were built
			// for the previous dataset.
			this.LL_BuildConstraints.Enabled = (this.TB_DatasetName.Text.Trim().IndexOf(".") > 0);
			this.constraints = new string[0];
			this.L_Constraints.Text = "0 constraints";
		}
	}
}
