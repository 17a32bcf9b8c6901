/*
 * Shows a borderless, white, screen-centred panel with the program title and the current version,
 * and closes itself after 1500 ms or on the first click on the form or on either label, whichever
 * comes first.
 */
namespace PowerMarker
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// The start-up screen. Main shows it modally, so it closes itself when its timer ticks or when
	/// it is clicked.
	/// </summary>
	public class SplashScreen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label L_Title;
		private System.Windows.Forms.Label L_Version;
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		public SplashScreen()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.L_Title = new System.Windows.Forms.Label();
			this.L_Version = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// L_Title
			// 
			this.L_Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
			this.L_Title.Location = new System.Drawing.Point(16, 24);
			this.L_Title.Name = "L_Title";
			this.L_Title.Size = new System.Drawing.Size(328, 40);
			this.L_Title.TabIndex = 0;
			this.L_Title.Text = "PowerMarker";
			this.L_Title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.L_Title.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// L_Version
			// 
			this.L_Version.Location = new System.Drawing.Point(16, 72);
			this.L_Version.Name = "L_Version";
			this.L_Version.Size = new System.Drawing.Size(328, 24);
			this.L_Version.TabIndex = 1;
			this.L_Version.Text = "Version";
			this.L_Version.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.L_Version.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// timer
			// 
			this.timer.Interval = 1500;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// SplashScreen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(360, 120);
			this.Controls.Add(this.L_Title);
			this.Controls.Add(this.L_Version);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PowerMarker";
			this.Click += new System.EventHandler(this.SplashScreen_Click);
			this.Load += new System.EventHandler(this.SplashScreen_Load);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handling methods
		/// <summary>
		/// The version text is filled in here rather than in the designer code so it always reads
		/// PMConstants.CurrentVersion, and the timer starts only now, so the 1500 ms count begins
		/// once the form has loaded.
		/// </summary>
		private void SplashScreen_Load(object sender, System.EventArgs e)
		{
			this.L_Version.Text = "Version " + PMConstants.CurrentVersion;
			this.timer.Start();
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			// Stopping the timer before Close means no further tick can reach a form that is
			// already closing.
			this.timer.Stop();
			this.Close();
		}

		private void SplashScreen_Click(object sender, System.EventArgs e)
		{
			this.timer.Stop();
			this.Close();
		}
		#endregion
	}
}
