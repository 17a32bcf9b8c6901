/*
 * A dialog that builds a Mantel test job from the distance items picked in its list and only lets
 * it be submitted once two or more are selected. GetJob looks each selected name up in the
 * project, casts it to DistanceData, and passes the array with the "MantelTest" options to the
 * analysis. JobFinished then adds the first result, read as TableData, to the project and puts the
 * returned item back into the result array.
 */
using System;
using ZALTERO.GUI;
using ZALTERO.Projects;
using ZALTERO.Collections;
using LorriLio.Analysis.Shared;

namespace LorriLio.GUI
{
	public class MantelTestAnalysisDialog : PMAnalysisDialog
	{
		private MantelTestOptionControl mantelTestOptionControl1;
		private System.Windows.Forms.GroupBox GB_Misc;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox KB_OpenInExcel;
		private ZALTERO.GUI.JNumericBox NB_RGSeed;
		private System.ComponentModel.IContainer components = null;

		public MantelTestAnalysisDialog()
		{
			InitializeComponent();
		}
	
		public MantelTestAnalysisDialog( Project project, Options options ) : base( project, options, "MantelTest", "Distance" )
		{
			InitializeComponent();
		}

		// This member function is called when the job is finished.
		// Here we will update the project items.

		void JobFinished( object sender, JobFinishedEventArgs e )
		{
			// Failed jobs leave the project unchanged.
			if( e.ErrorOccured ) return;

			//	Add the result data to the project
			e.Result[0] = project.Items.Add( (Data)(TableData)e.Result[0] );
		}

		protected override Job GetJob()
		{
			string[] strArray = this.SelectedStrings;
			DistanceData[] s = new DistanceData[strArray.Length];
			// A selected item that is not DistanceData makes this cast throw before any job
			// exists.
			for( int i=0; i<strArray.Length; i++ ) s[i] = (DistanceData)project[strArray[i]];

			IAnalysis analysis = new MantelTestAnalysis();
			analysis.SetContext( s, options.GetDictionary( "MantelTest" ) );
			Job job = Job.New( analysis );
			// This subscription is the only path by which the result is added to the project.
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
			this.mantelTestOptionControl1 = new MantelTestOptionControl();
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
			this.datasetListBox.SelectedIndexChanged += new System.EventHandler(this.datasetListBox_SelectedIndexChanged);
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
			this.TP_First.Controls.Add(this.mantelTestOptionControl1);
			this.TP_First.Name = "TP_First";
			this.TP_First.Controls.SetChildIndex(this.mantelTestOptionControl1, 0);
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
			// mantelTestOptionControl1
			// 
			this.mantelTestOptionControl1.Location = new System.Drawing.Point(232, 8);
			this.mantelTestOptionControl1.Name = "mantelTestOptionControl1";
			this.mantelTestOptionControl1.Size = new System.Drawing.Size(224, 120);
			this.mantelTestOptionControl1.TabIndex = 3;
			// 
			// GB_Misc
			// 
			this.GB_Misc.Controls.Add(this.NB_RGSeed);
			this.GB_Misc.Controls.Add(this.label11);
			this.GB_Misc.Controls.Add(this.KB_OpenInExcel);
			this.GB_Misc.Location = new System.Drawing.Point(232, 128);
			this.GB_Misc.Name = "GB_Misc";
			this.GB_Misc.Size = new System.Drawing.Size(224, 160);
			this.GB_Misc.TabIndex = 17;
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
			this.NB_RGSeed.TabIndex = 11;
			this.NB_RGSeed.Text = "0";
			this.NB_RGSeed.Value = 0;
			// 
			// MantelTestAnalysisDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(486, 366);
			this.Name = "MantelTestAnalysisDialog";
			this.Text = "Mantel Test";
			this.TP_First.ResumeLayout(false);
			this.GB_Misc.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Runs on every selection change, so the submit button always tracks the current selection
		/// count.
		/// </summary>
		private void datasetListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// One selected dataset leaves submit disabled, and two or more enable it.
			this.B_Submit.Enabled = ( this.datasetListBox.SelectedIndices.Count >= 2 );
		}
	}
}
