namespace PowerMarker
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO.GUI;
	using LorriLio.GUI;

	public class AboutDialog : StandardDialog
	{
		private System.Windows.Forms.Label L_Version;
		private System.Windows.Forms.PictureBox PB_PowerMarker;
		private System.Windows.Forms.Label L_Adviser;
		private System.Windows.Forms.Label L_Author;
		private System.Windows.Forms.TextBox TB_Acknowlegement;
		private System.Windows.Forms.Label L_Acknowlegement;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.IContainer components = null;

		public AboutDialog()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then lets StandardDialog
		/// release its own controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Loads the picture from the resources of this type and hooks the Load event.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutDialog));
			this.L_Version = new System.Windows.Forms.Label();
			this.PB_PowerMarker = new System.Windows.Forms.PictureBox();
			this.L_Adviser = new System.Windows.Forms.Label();
			this.L_Author = new System.Windows.Forms.Label();
			this.TB_Acknowlegement = new System.Windows.Forms.TextBox();
			this.L_Acknowlegement = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(154, 369);
			this.B_OK.Name = "B_OK";
			this.B_OK.Size = new System.Drawing.Size(90, 27);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(336, 108);
			this.B_Cancel.Name = "B_Cancel";
			this.B_Cancel.Size = new System.Drawing.Size(0, 0);
			// 
			// L_Version
			// 
			this.L_Version.Location = new System.Drawing.Point(77, 9);
			this.L_Version.Name = "L_Version";
			this.L_Version.Size = new System.Drawing.Size(134, 19);
			this.L_Version.TabIndex = 1;
			this.L_Version.Text = "Version";
			// 
			// PB_PowerMarker
			// 
			this.PB_PowerMarker.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PB_PowerMarker.Image = ((System.Drawing.Image)(resources.GetObject("PB_PowerMarker.Image")));
			this.PB_PowerMarker.Location = new System.Drawing.Point(10, 9);
			this.PB_PowerMarker.Name = "PB_PowerMarker";
			this.PB_PowerMarker.Size = new System.Drawing.Size(35, 122);
			this.PB_PowerMarker.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PB_PowerMarker.TabIndex = 6;
			this.PB_PowerMarker.TabStop = false;
			// 
			// L_Adviser
			// 
			this.L_Adviser.Location = new System.Drawing.Point(77, 92);
			this.L_Adviser.Name = "L_Adviser";
			this.L_Adviser.Size = new System.Drawing.Size(221, 20);
			this.L_Adviser.TabIndex = 7;
			this.L_Adviser.Text = "Advisor: Alex Morgan, Sam Carter";
			// 
			// L_Author
			// 
			this.L_Author.Location = new System.Drawing.Point(77, 65);
			this.L_Author.Name = "L_Author";
			this.L_Author.Size = new System.Drawing.Size(192, 18);
			this.L_Author.TabIndex = 7;
			this.L_Author.Text = "Author: Chris Taylor";
			// 
			// TB_Acknowlegement
			// 
			this.TB_Acknowlegement.Location = new System.Drawing.Point(10, 286);
			this.TB_Acknowlegement.Multiline = true;
			this.TB_Acknowlegement.Name = "TB_Acknowlegement";
			this.TB_Acknowlegement.ReadOnly = true;
			this.TB_Acknowlegement.Size = new System.Drawing.Size(364, 74);
			this.TB_Acknowlegement.TabIndex = 9;
			this.TB_Acknowlegement.Text = "The development of PowerMarker was partly supported by NSF grant DBI-0096033 and D" +
				"EB-9996118.\r\nWe thank Jordan Reed lab and Casey Brooks lab for their significant" +
				" and continuing support.";
			// 
			// L_Acknowlegement
			// 
			this.L_Acknowlegement.Location = new System.Drawing.Point(10, 265);
			this.L_Acknowlegement.Name = "L_Acknowlegement";
			this.L_Acknowlegement.Size = new System.Drawing.Size(120, 27);
			this.L_Acknowlegement.TabIndex = 10;
			this.L_Acknowlegement.Text = "Acknowledgements";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 157);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 26);
			this.label1.TabIndex = 12;
			this.label1.Text = "Contributions";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(10, 181);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(364, 74);
			this.textBox1.TabIndex = 11;
			this.textBox1.Text = "Pat Lee: CoreSet script parsing, CoreSet exhaustive search\r\nRobin Hale: SNPSim" +
				" source code for SNP simulation";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(77, 37);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(278, 18);
			this.label2.TabIndex = 1;
			this.label2.Text = "Copyright 2001-2004 By Chris Taylor";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(77, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(259, 20);
			this.label3.TabIndex = 7;
			this.label3.Text = "Homepage: http://www.marker-analysis.example";
			// 
			// AboutDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(386, 404);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.TB_Acknowlegement);
			this.Controls.Add(this.L_Adviser);
			this.Controls.Add(this.PB_PowerMarker);
			this.Controls.Add(this.L_Version);
			this.Controls.Add(this.L_Author);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.L_Acknowlegement);
			this.Controls.Add(this.label3);
			this.Name = "AboutDialog";
			this.Text = "About PowerMarker";
			this.Load += new System.EventHandler(this.AboutDialog_Load);
			// 
			// AboutDialog overrides
			// 
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.L_Acknowlegement, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.L_Author, 0);
			this.Controls.SetChildIndex(this.L_Version, 0);
			this.Controls.SetChildIndex(this.PB_PowerMarker, 0);
			this.Controls.SetChildIndex(this.L_Adviser, 0);
			this.Controls.SetChildIndex(this.TB_Acknowlegement, 0);
			this.Controls.SetChildIndex(this.textBox1, 0);
			this.Controls.SetChildIndex(this.B_Cancel, 0);
			this.Controls.SetChildIndex(this.B_OK, 0);
			this.ResumeLayout(false);

		}

		#region Event handling methods
		private void AboutDialog_Load(object sender, System.EventArgs e)
			{
			// This runs at Load, so the label always shows PMConstants.CurrentVersion and not its
			// design-time text.
			this.L_Version.Text = "Version: " + PMConstants.CurrentVersion;
			}
		#endregion

	}
}
