/*
 * A registration form built on StandardDialog. It collects a name, email, company, title and
 * free-text comment. The inherited OK button is relabelled "Send", and both inherited buttons are
 * made visible. The name box is pre-filled with the logged-in account name. Callers read the
 * entries after the dialog closes. UserName and Email trim surrounding spaces. Message joins all
 * fields into one text block, ready to send.
 */
namespace PowerMarker
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO.GUI;

	public class RegistrationDialog : StandardDialog
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TB_Name;
		private System.Windows.Forms.TextBox TB_Email;
		private System.Windows.Forms.TextBox TB_Message;
		private System.Windows.Forms.TextBox TB_Company;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox TB_Title;

		/// <summary>
		/// This returns the name box text with leading and trailing whitespace removed. For
		/// example, "  Ann " becomes "Ann".
		/// </summary>
		public string UserName
		{
			get
			{
				return this.TB_Name.Text.Trim();
			}
		}

		/// <summary>
		/// This is trimmed like UserName, so an input of only spaces yields an empty string.
		/// </summary>
		public string Email
		{
			get
			{
				return this.TB_Email.Text.Trim();
			}
		}

		public string Message
		{
			get
			{
				// One "key=value" line per field, each ended by ZALTERO.Constants.NewLine, then the
				// comment text. Company and Title are not trimmed. If the comment box is left
				// untouched, its placeholder text is sent as well.
				return "Name=" + this.UserName + ZALTERO.Constants.NewLine + "Email=" + this.Email + ZALTERO.Constants.NewLine + "Company=" + this.TB_Company.Text + ZALTERO.Constants.NewLine + "Title=" + this.TB_Title.Text + ZALTERO.Constants.NewLine + this.TB_Message.Text;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RegistrationDialog()
		{
			InitializeComponent();

			// This must come after InitializeComponent. Before it, TB_Name is still null, and the
			// designer code would also reset the text to an empty string.
			this.TB_Name.Text = System.Environment.UserName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit dispose. Base cleanup always
			// runs afterwards.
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.TB_Name = new System.Windows.Forms.TextBox();
			this.TB_Email = new System.Windows.Forms.TextBox();
			this.TB_Message = new System.Windows.Forms.TextBox();
			this.TB_Company = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.TB_Title = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(128, 296);
			this.B_OK.TabIndex = 5;
			this.B_OK.Text = "Send";
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(216, 296);
			this.B_Cancel.TabIndex = 6;
			this.B_Cancel.Visible = true;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 9);
			this.label1.Name = "label1";
			this.label1.TabIndex = 1;
			this.label1.Text = "Registration name";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 33);
			this.label2.Name = "label2";
			this.label2.TabIndex = 1;
			this.label2.Text = "Email address";
			// 
			// TB_Name
			// 
			this.TB_Name.Location = new System.Drawing.Point(112, 8);
			this.TB_Name.Name = "TB_Name";
			this.TB_Name.Size = new System.Drawing.Size(184, 20);
			this.TB_Name.TabIndex = 0;
			this.TB_Name.Text = "";
			// 
			// TB_Email
			// 
			this.TB_Email.Location = new System.Drawing.Point(112, 32);
			this.TB_Email.Name = "TB_Email";
			this.TB_Email.Size = new System.Drawing.Size(184, 20);
			this.TB_Email.TabIndex = 1;
			this.TB_Email.Text = "";
			// 
			// TB_Message
			// 
			this.TB_Message.Location = new System.Drawing.Point(8, 112);
			this.TB_Message.Multiline = true;
			this.TB_Message.Name = "TB_Message";
			this.TB_Message.Size = new System.Drawing.Size(288, 176);
			this.TB_Message.TabIndex = 4;
			this.TB_Message.Text = "<<Enter your comments here>>";
			// 
			// TB_Company
			// 
			this.TB_Company.Location = new System.Drawing.Point(112, 56);
			this.TB_Company.Name = "TB_Company";
			this.TB_Company.Size = new System.Drawing.Size(184, 20);
			this.TB_Company.TabIndex = 2;
			this.TB_Company.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 57);
			this.label3.Name = "label3";
			this.label3.TabIndex = 1;
			this.label3.Text = "Your company";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 81);
			this.label4.Name = "label4";
			this.label4.TabIndex = 1;
			this.label4.Text = "Your title";
			// 
			// TB_Title
			// 
			this.TB_Title.Location = new System.Drawing.Point(112, 80);
			this.TB_Title.Name = "TB_Title";
			this.TB_Title.Size = new System.Drawing.Size(184, 20);
			this.TB_Title.TabIndex = 3;
			this.TB_Title.Text = "";
			// 
			// RegistrationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(306, 327);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.B_OK,
																																	this.B_Cancel,
																																	this.TB_Name,
																																	this.label1,
																																	this.label2,
																																	this.TB_Email,
																																	this.TB_Message,
																																	this.TB_Company,
																																	this.label3,
																																	this.label4,
																																	this.TB_Title});
			this.Name = "RegistrationDialog";
			this.Text = "Registration";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
