/*
 * A dialog that turns the project items picked in its list into a contingency table analysis job.
 * GetJob looks each selected name up in the project, casts it to TableData and hands the array and
 * the "ContingencyTable" options to the analysis. It then subscribes JobFinished, which stores the
 * first result in the project once the job ends without error.
 */
using System;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;
using LorriLio.Analysis.Shared;

namespace LorriLio.GUI
{
	public class ContingencyTableAnalysisDialog : PMAnalysisDialog
	{
		private ExactTestOptionControl exactTestOptionControl;
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private ZALTERO.GUI.JNumericBox NB_RGSeed;
		private System.ComponentModel.IContainer components = null;

		public ContingencyTableAnalysisDialog()
		{
			InitializeComponent();
		}
	
		public ContingencyTableAnalysisDialog( Project project, Options options ) : base( project, options, "ContingencyTable", "Table" )
		{
			InitializeComponent();
		}

		// This member function is called when the job is finished.
		// Here we will update the project items.

		void JobFinished( object sender, JobFinishedEventArgs e )
		{
			// On error nothing is added to the project, and the result slot keeps whatever the job
			// put there.
			if( e.ErrorOccured ) return;

			//	Add the result data to the project
			e.Result[0] = project.Items.Add( (Data)(TableData)e.Result[0] );
		}

		protected override Job GetJob()
		{
			string[] strArray = this.SelectedStrings;
			TableData[] s = new TableData[strArray.Length];
			// An item that is not TableData makes this cast throw, so no job is built or returned.
			for( int i=0; i<strArray.Length; i++ ) s[i] = (TableData)project[strArray[i]];

			IAnalysis analysis = new ContingencyTableAnalysis();
			analysis.SetContext( s, options.GetDictionary( "ContingencyTable" ) );
			Job job = Job.New( analysis );
			// Without this handler the dialog never adds the result to the project.
			job.Finished +=  new JobFinishedEventHandler( JobFinished );
			return job;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )  components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.exactTestOptionControl = new ExactTestOptionControl();
			this.GB_Misc = new System.Windows.Forms.GroupBox();
			this.label11 = new System.Windows.Forms.Label();
			this.KB_OpenInExcel = new System.Windows.Forms.CheckBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.TP_First.SuspendLayout();
			this.GB_Misc.SuspendLayout();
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
			this.TP_First.Controls.Add(this.GB_Misc);
			this.TP_First.Controls.Add(this.exactTestOptionControl);
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.exactTestOptionControl, 0);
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
			// exactTestOptionControl
			// 
			this.exactTestOptionControl.Location = new System.Drawing.Point(232, 8);
			this.exactTestOptionControl.Name = "exactTestOptionControl";
			this.exactTestOptionControl.Size = new System.Drawing.Size(224, 192);
			this.exactTestOptionControl.TabIndex = 3;
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.Add(this.NB_RGSeed);
			this.GB_Misc.Controls.Add(this.label11);
			this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
			this.GB_Misc.Location = new System.Drawing.Point(232, 200);
			this.GB_Misc.Name = "GB_Misc";
			this.GB_Misc.Size = new System.Drawing.Size(224, 88);
			this.GB_Misc.TabIndex = 16;
			this.GB_Misc.TabStop = false;
			this.GB_Misc.Text = "Misc";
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
			this.KB_OpenInExcel.Location = new System.Drawing.Point(10, 40);
			this.KB_OpenInExcel.Name = "KB_OpenInExcel";
			this.KB_OpenInExcel.Size = new System.Drawing.Size(208, 24);
			this.KB_OpenInExcel.TabIndex = 0;
			this.KB_OpenInExcel.Text = "checkBox1";
			// 
			// NB_RGSeed
			// 
			this.NB_RGSeed.Location = new System.Drawing.Point(128, 16);
			this.NB_RGSeed.Maximum = 0;
			this.NB_RGSeed.Minimum = 0;
			this.NB_RGSeed.Name = "NB_RGSeed";
			this.NB_RGSeed.Precision = 0;
			this.NB_RGSeed.Size = new System.Drawing.Size(80, 20);
			this.NB_RGSeed.TabIndex = 10;
			this.NB_RGSeed.Text = "jNumericBox1";
			this.NB_RGSeed.Value = 0;
			// 
			// ContingencyTableAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "ContingencyTableAnalysisDialog";
			this.Text = "Contingency Table Exact Test";
			this.TP_First.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);
		}
		#endregion
	}
}
