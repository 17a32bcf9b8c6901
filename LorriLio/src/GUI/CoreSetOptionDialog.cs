/*
 * Dialog for editing the "CoreSet" option group, with a General box and a Simulated Annealing box
 * of numeric fields and check boxes. On each Load, MyInit gathers every control on the form and,
 * on the first load only, binds them to the Options object under the "CoreSet" key; later loads
 * call Fetch instead. OK calls Update on the same Options object.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO;
using ZALTERO.GUI;

namespace LorriLio.GUI
{
	public class CoreSetOptionDialog : ZALTERO.GUI.StandardDialog
	{
		Options options;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.Label label2;
		System.Windows.Forms.Label label3;
		System.Windows.Forms.Label label4;
		System.Windows.Forms.Label label5;
		System.Windows.Forms.Label label9;
		System.Windows.Forms.Label label10;
		System.Windows.Forms.Label label11;
		System.Windows.Forms.Label label12;
		System.Windows.Forms.GroupBox GB_Annealing;
		System.Windows.Forms.Label label14;
		System.Windows.Forms.CheckBox KB_Verbose;
		System.Windows.Forms.CheckBox KB_UseWeight;
		System.Windows.Forms.GroupBox GB_General;
		ZALTERO.GUI.JNumericBox NB_CacheSize;
		ZALTERO.GUI.JNumericBox NB_ReplicateNo;
		ZALTERO.GUI.JNumericBox NB_LearningSize;
		ZALTERO.GUI.JNumericBox NB_RGSeed;
		ZALTERO.GUI.JNumericBox NB_UpdateFreq;
		ZALTERO.GUI.JNumericBox NB_N;
		ZALTERO.GUI.JNumericBox NB_P;
		ZALTERO.GUI.JNumericBox NB_T0;
		ZALTERO.GUI.JNumericBox NB_MinSch;
		ZALTERO.GUI.JNumericBox NB_MaxSch;
		/// <summary>
		/// Stays true until the first Load, so Bind runs once per dialog instance and reopening it
		/// only calls Fetch.
		/// </summary>
		private bool firstTime=true;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CoreSetOptionDialog()
		{
			InitializeComponent();
		}
		/// <summary>
		/// MyInit and B_OK_Click both dereference this field, so the dialog must be built through
		/// this constructor before it is shown.
		/// </summary>
		public CoreSetOptionDialog(Options options)
		{
			this.options=options;
			InitializeComponent();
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
					components = null;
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
			this.GB_General = new System.Windows.Forms.GroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.KB_Verbose = new System.Windows.Forms.CheckBox();
			this.GB_Annealing = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.KB_UseWeight = new System.Windows.Forms.CheckBox();
			this.NB_CacheSize = new ZALTERO.GUI.JNumericBox();
			this.NB_ReplicateNo = new ZALTERO.GUI.JNumericBox();
			this.NB_LearningSize = new ZALTERO.GUI.JNumericBox();
			this.NB_RGSeed = new ZALTERO.GUI.JNumericBox();
			this.NB_UpdateFreq = new ZALTERO.GUI.JNumericBox();
			this.NB_N = new ZALTERO.GUI.JNumericBox();
			this.NB_P = new ZALTERO.GUI.JNumericBox();
			this.NB_T0 = new ZALTERO.GUI.JNumericBox();
			this.NB_MinSch = new ZALTERO.GUI.JNumericBox();
			this.NB_MaxSch = new ZALTERO.GUI.JNumericBox();
			this.GB_General.SuspendLayout();
			this.GB_Annealing.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(312, 196);
			this.B_OK.Name = "B_OK";
			this.B_OK.Click += new System.EventHandler(this.B_OK_Click);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(400, 196);
			this.B_Cancel.Name = "B_Cancel";
			// 
			// GB_General
			// 
			this.GB_General.Controls.Add(this.NB_CacheSize);
			this.GB_General.Controls.Add(this.label9);
			this.GB_General.Controls.Add(this.label10);
			this.GB_General.Controls.Add(this.label11);
			this.GB_General.Controls.Add(this.label12);
			this.GB_General.Controls.Add(this.label14);
			this.GB_General.Controls.Add(this.KB_Verbose);
			this.GB_General.Controls.Add(this.NB_ReplicateNo);
			this.GB_General.Controls.Add(this.NB_LearningSize);
			this.GB_General.Controls.Add(this.NB_RGSeed);
			this.GB_General.Controls.Add(this.NB_UpdateFreq);
			this.GB_General.Location = new System.Drawing.Point(8, 8);
			this.GB_General.Name = "GB_General";
			this.GB_General.Size = new System.Drawing.Size(232, 176);
			this.GB_General.TabIndex = 1;
			this.GB_General.TabStop = false;
			this.GB_General.Text = "General";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 24);
			this.label9.Name = "label9";
			this.label9.TabIndex = 0;
			this.label9.Text = "Cache size";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 48);
			this.label10.Name = "label10";
			this.label10.TabIndex = 0;
			this.label10.Text = "Replicate number";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 73);
			this.label11.Name = "label11";
			this.label11.TabIndex = 0;
			this.label11.Text = "Learning size";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(8, 98);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(128, 23);
			this.label12.TabIndex = 0;
			this.label12.Text = "Random generator seed";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(8, 123);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(128, 23);
			this.label14.TabIndex = 0;
			this.label14.Text = "Update frequency";
			// 
			// KB_Verbose
			// 
			this.KB_Verbose.Location = new System.Drawing.Point(8, 144);
			this.KB_Verbose.Name = "KB_Verbose";
			this.KB_Verbose.Size = new System.Drawing.Size(184, 24);
			this.KB_Verbose.TabIndex = 2;
			this.KB_Verbose.Text = "checkBox1";
			// 
			// GB_Annealing
			// 
			this.GB_Annealing.Controls.Add(this.NB_N);
			this.GB_Annealing.Controls.Add(this.label1);
			this.GB_Annealing.Controls.Add(this.label2);
			this.GB_Annealing.Controls.Add(this.label3);
			this.GB_Annealing.Controls.Add(this.label4);
			this.GB_Annealing.Controls.Add(this.label5);
			this.GB_Annealing.Controls.Add(this.KB_UseWeight);
			this.GB_Annealing.Controls.Add(this.NB_P);
			this.GB_Annealing.Controls.Add(this.NB_T0);
			this.GB_Annealing.Controls.Add(this.NB_MinSch);
			this.GB_Annealing.Controls.Add(this.NB_MaxSch);
			this.GB_Annealing.Location = new System.Drawing.Point(248, 8);
			this.GB_Annealing.Name = "GB_Annealing";
			this.GB_Annealing.Size = new System.Drawing.Size(232, 176);
			this.GB_Annealing.TabIndex = 1;
			this.GB_Annealing.TabStop = false;
			this.GB_Annealing.Text = "Simulated Annealing";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Number for each schedule";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "Cooling coefficient";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 72);
			this.label3.Name = "label3";
			this.label3.TabIndex = 0;
			this.label3.Text = "Initial temperature";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 97);
			this.label4.Name = "label4";
			this.label4.TabIndex = 0;
			this.label4.Text = "Minimal schedule";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 121);
			this.label5.Name = "label5";
			this.label5.TabIndex = 0;
			this.label5.Text = "Maximal schedule";
			// 
			// KB_UseWeight
			// 
			this.KB_UseWeight.Location = new System.Drawing.Point(8, 144);
			this.KB_UseWeight.Name = "KB_UseWeight";
			this.KB_UseWeight.Size = new System.Drawing.Size(208, 24);
			this.KB_UseWeight.TabIndex = 2;
			this.KB_UseWeight.Text = "checkBox1";
			// 
			// NB_CacheSize
			// 
			this.NB_CacheSize.Location = new System.Drawing.Point(144, 22);
			this.NB_CacheSize.Maximum = 0;
			this.NB_CacheSize.Minimum = 0;
			this.NB_CacheSize.Name = "NB_CacheSize";
			this.NB_CacheSize.Precision = 0;
			this.NB_CacheSize.Size = new System.Drawing.Size(80, 20);
			this.NB_CacheSize.TabIndex = 3;
			this.NB_CacheSize.Text = "jNumericBox1";
			this.NB_CacheSize.Value = 0;
			// 
			// NB_ReplicateNo
			// 
			this.NB_ReplicateNo.Location = new System.Drawing.Point(144, 48);
			this.NB_ReplicateNo.Maximum = 0;
			this.NB_ReplicateNo.Minimum = 0;
			this.NB_ReplicateNo.Name = "NB_ReplicateNo";
			this.NB_ReplicateNo.Precision = 0;
			this.NB_ReplicateNo.Size = new System.Drawing.Size(80, 20);
			this.NB_ReplicateNo.TabIndex = 3;
			this.NB_ReplicateNo.Text = "0";
			this.NB_ReplicateNo.Value = 0;
			// 
			// NB_LearningSize
			// 
			this.NB_LearningSize.Location = new System.Drawing.Point(144, 72);
			this.NB_LearningSize.Maximum = 0;
			this.NB_LearningSize.Minimum = 0;
			this.NB_LearningSize.Name = "NB_LearningSize";
			this.NB_LearningSize.Precision = 0;
			this.NB_LearningSize.Size = new System.Drawing.Size(80, 20);
			this.NB_LearningSize.TabIndex = 3;
			this.NB_LearningSize.Text = "0";
			this.NB_LearningSize.Value = 0;
			// 
			// NB_RGSeed
			// 
			this.NB_RGSeed.Location = new System.Drawing.Point(144, 96);
			this.NB_RGSeed.Maximum = 0;
			this.NB_RGSeed.Minimum = 0;
			this.NB_RGSeed.Name = "NB_RGSeed";
			this.NB_RGSeed.Precision = 0;
			this.NB_RGSeed.Size = new System.Drawing.Size(80, 20);
			this.NB_RGSeed.TabIndex = 3;
			this.NB_RGSeed.Text = "0";
			this.NB_RGSeed.Value = 0;
			// 
			// NB_UpdateFreq
			// 
			this.NB_UpdateFreq.Location = new System.Drawing.Point(144, 120);
			this.NB_UpdateFreq.Maximum = 0;
			this.NB_UpdateFreq.Minimum = 0;
			this.NB_UpdateFreq.Name = "NB_UpdateFreq";
			this.NB_UpdateFreq.Precision = 0;
			this.NB_UpdateFreq.Size = new System.Drawing.Size(80, 20);
			this.NB_UpdateFreq.TabIndex = 3;
			this.NB_UpdateFreq.Text = "0";
			this.NB_UpdateFreq.Value = 0;
			// 
			// NB_N
			// 
			this.NB_N.Location = new System.Drawing.Point(144, 24);
			this.NB_N.Maximum = 0;
			this.NB_N.Minimum = 0;
			this.NB_N.Name = "NB_N";
			this.NB_N.Precision = 0;
			this.NB_N.Size = new System.Drawing.Size(80, 20);
			this.NB_N.TabIndex = 3;
			this.NB_N.Text = "0";
			this.NB_N.Value = 0;
			// 
			// NB_P
			// 
			this.NB_P.Location = new System.Drawing.Point(144, 48);
			this.NB_P.Maximum = 0;
			this.NB_P.Minimum = 0;
			this.NB_P.Name = "NB_P";
			this.NB_P.Precision = 0;
			this.NB_P.Size = new System.Drawing.Size(80, 20);
			this.NB_P.TabIndex = 3;
			this.NB_P.Text = "0";
			this.NB_P.Value = 0;
			// 
			// NB_T0
			// 
			this.NB_T0.Location = new System.Drawing.Point(144, 72);
			this.NB_T0.Maximum = 0;
			this.NB_T0.Minimum = 0;
			this.NB_T0.Name = "NB_T0";
			this.NB_T0.Precision = 0;
			this.NB_T0.Size = new System.Drawing.Size(80, 20);
			this.NB_T0.TabIndex = 3;
			this.NB_T0.Text = "0";
			this.NB_T0.Value = 0;
			// 
			// NB_MinSch
			// 
			this.NB_MinSch.Location = new System.Drawing.Point(144, 96);
			this.NB_MinSch.Maximum = 0;
			this.NB_MinSch.Minimum = 0;
			this.NB_MinSch.Name = "NB_MinSch";
			this.NB_MinSch.Precision = 0;
			this.NB_MinSch.Size = new System.Drawing.Size(80, 20);
			this.NB_MinSch.TabIndex = 3;
			this.NB_MinSch.Text = "0";
			this.NB_MinSch.Value = 0;
			// 
			// NB_MaxSch
			// 
			this.NB_MaxSch.Location = new System.Drawing.Point(144, 120);
			this.NB_MaxSch.Maximum = 0;
			this.NB_MaxSch.Minimum = 0;
			this.NB_MaxSch.Name = "NB_MaxSch";
			this.NB_MaxSch.Precision = 0;
			this.NB_MaxSch.Size = new System.Drawing.Size(80, 20);
			this.NB_MaxSch.TabIndex = 3;
			this.NB_MaxSch.Text = "0";
			this.NB_MaxSch.Value = 0;
			// 
			// CoreSetOptionDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(490, 231);
			this.Controls.Add(this.GB_General);
			this.Controls.Add(this.GB_Annealing);
			this.Name = "CoreSetOptionDialog";
			this.Text = "CoreSet Options";
			this.Load += new System.EventHandler(this.CoreSetOptionDialog_Load);
			this.Controls.SetChildIndex(this.GB_Annealing, 0);
			this.Controls.SetChildIndex(this.GB_General, 0);
			this.Controls.SetChildIndex(this.B_Cancel, 0);
			this.Controls.SetChildIndex(this.B_OK, 0);
			this.GB_General.ResumeLayout(false);
			this.GB_Annealing.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void MyInit()
		{
			// The list is taken from the whole form, so controls inside both group boxes are
			// passed to Bind.
			Control[] cs=UIFunctions.GetAllControls(this);
			if(firstTime)options.Bind("CoreSet",cs);
			else options.Fetch();
			firstTime=false;
		}

		private void CoreSetOptionDialog_Load(object sender, System.EventArgs  e)
		{
			MyInit();
		}

		private void B_OK_Click(object sender, System.EventArgs  e)
		{
			// Only OK has a handler here, so Update does not run when the dialog is closed with
			// Cancel.
			options.Update();
		}
	}
}
