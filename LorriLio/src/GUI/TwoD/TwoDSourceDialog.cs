/*
 * Lets the user pick one Table or Distance item of a project and turns it into a TableData that
 * holds only numeric columns. The constructor stores the project before MyInit, which reads it to
 * fill the list. Each change of selection rebuilds the result from scratch and enables OK only
 * when the result has at least one column. Source is null until a selection succeeds and again
 * after disposal.
 */
namespace LorriLio.GUI.TwoD {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO.Collections;
	using ZALTERO.Projects;

	/// <summary>
	/// Dialog for choosing what the 2D plot shows: a Table item of the project (its numeric
	/// columns) or a Distance item (as its matrix).
	/// </summary>
	public class TwoDSourceDialog : ZALTERO.GUI.StandardDialog {
		private Project project;
		/// <summary>
		/// Reset at the start of every selection change and on dispose, so it never holds the
		/// result of an earlier pick.
		/// </summary>
		private TableData source = null;
		private System.Windows.Forms.Label L_Source;
		private ZALTERO.GUI.JComboBox CB_Source;
		private System.Windows.Forms.Label L_Columns;
		private System.ComponentModel.Container components = null;

		public TwoDSourceDialog (Project project) {
			InitializeComponent ();
			this.project = project;
			// MyInit reads project, so it must run after the field is set.
			MyInit ();
		}

		/// <summary>
		/// The numeric columns of the chosen item, with its row keys and name.
		/// </summary>
		public TableData Source {
			get { return source; }
		}

		protected override void Dispose (bool disposing) {
			if ( disposing && components != null )
				components.Dispose ();
			// After disposal Source reads null, so a caller must take the result before disposing
			// the dialog.
			this.source = null;
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent () {
			this.L_Source = new System.Windows.Forms.Label();
			this.CB_Source = new ZALTERO.GUI.JComboBox();
			this.L_Columns = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(96, 88);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(184, 88);
			// 
			// L_Source
			// 
			this.L_Source.Location = new System.Drawing.Point(8, 8);
			this.L_Source.Name = "L_Source";
			this.L_Source.Size = new System.Drawing.Size(256, 23);
			this.L_Source.TabIndex = 0;
			this.L_Source.Text = "Choose a table or a distance matrix";
			// 
			// CB_Source
			// 
			this.CB_Source.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Source.Location = new System.Drawing.Point(8, 32);
			this.CB_Source.Name = "CB_Source";
			this.CB_Source.SelectedString = null;
			this.CB_Source.Size = new System.Drawing.Size(256, 21);
			this.CB_Source.TabIndex = 1;
			this.CB_Source.SelectedIndexChanged += new System.EventHandler(this.CB_Source_SelectedIndexChanged);
			// 
			// L_Columns
			// 
			this.L_Columns.Location = new System.Drawing.Point(8, 60);
			this.L_Columns.Name = "L_Columns";
			this.L_Columns.Size = new System.Drawing.Size(256, 23);
			this.L_Columns.TabIndex = 2;
			// 
			// TwoDSourceDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 120);
			this.Controls.Add(this.L_Source);
			this.Controls.Add(this.CB_Source);
			this.Controls.Add(this.L_Columns);
			this.Name = "TwoDSourceDialog";
			this.Text = "2D Plot";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Lists the Table items, then the Distance items, by name.
		/// </summary>
		private void MyInit () {
			CB_Source.BeginUpdate ();
			// Table names come first, then Distance names; the selection handler later finds the
			// item again by this name alone.
			foreach ( PItem pitem in project.Items.GetByType ("Table") )
				CB_Source.Items.Add (pitem.Name);
			foreach ( PItem pitem in project.Items.GetByType ("Distance") )
				CB_Source.Items.Add (pitem.Name);
			CB_Source.EndUpdate ();
		}

		/// <summary>
		/// OK is enabled only when the chosen item has numeric columns.
		/// </summary>
		private void CB_Source_SelectedIndexChanged (object sender, System.EventArgs e) {
			source = null;
			try {
				Data data = project[CB_Source.SelectedString];
				// Distance items are converted whole by ToTableData; any other item is cast to
				// TableData, and a failed cast lands in the catch below.
				if ( data is DistanceData )
					source = ((DistanceData) data).ToTableData ();
				else {
					TableData td = (TableData) data;
					source = new TableData ();
					// Only numeric columns are copied; for a table with a text column at index 0
					// and numbers at 1 and 2, source gets 2 columns.
					for ( int i = 0 ; i < td.Cols ; i++ )
						if ( td[i].IsNumeric )
							source.AddColumn (td[i]);
					// Row keys and name are carried over so the rows stay labelled in the plot.
					source.SetRowKeys (td.GetRowKeys ());
					source.Name = td.Name;
				}
			} catch ( Exception ex ) {
				// Any failure is shown to the user and leaves source null, which keeps OK disabled
				// below.
				MessageBox.Show (ex.Message, "Error");
				source = null;
			}
			// A table with only text columns gives Cols 0, so OK stays off; with 3 numeric columns
			// the label reads "3 numeric column(s)", and it is blank when nothing was built.
			B_OK.Enabled = source != null && source.Cols > 0;
			L_Columns.Text = source == null ? "" : source.Cols + " numeric column(s)";
		}
	}
}
