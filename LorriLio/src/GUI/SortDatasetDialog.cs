/*
 * Fills three drop-down lists with "(none)" followed by every column name of an assigned table,
 * and pairs each list with an ascending/descending choice. Assigning MarkerData rebuilds all three
 * lists. SortingColumns and SortingTypes read the current selections each time they are called and
 * return parallel arrays holding only the boxes set to a column.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;

namespace LorriLio.GUI {
	/// <summary>
	/// Dialog for choosing up to three columns to sort a dataset by.
	/// </summary>
	public class SortDatasetDialog : StandardDialog {
		/// <summary>
		/// Holds the last table assigned through MarkerData; the setter reads its column names from
		/// here.
		/// </summary>
		private TableData markerData;
		private JComboBox CB_Column1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton RB_Ascending1;
		private System.Windows.Forms.RadioButton RB_Desending1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton RB_Ascending2;
		private JComboBox CB_Column2;
		private System.Windows.Forms.RadioButton RB_Desending2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton RB_Ascending3;
		private JComboBox CB_Column3;
		private System.Windows.Forms.RadioButton RB_Desending3;

		/// <summary>
		/// Dispose releases this container only when it is non-null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Leaves the column boxes empty; MarkerData must be set before SortingColumns or
		/// SortingTypes is read.
		/// </summary>
		public SortDatasetDialog() {
			InitializeComponent();
		}
		
		/// <summary>
		/// InitializeComponent must run first, because the MarkerData setter fills combo boxes that
		/// it creates.
		/// </summary>
		public SortDatasetDialog(TableData markerData) {
			InitializeComponent();
			this.MarkerData = markerData;
		}

		/// <summary>
		/// Boxes left at "(none)" are skipped and the rest close up in box order: none, "A", "B"
		/// gives {"A", "B"}; all three at "(none)" gives an empty array.
		/// </summary>
		public string[] SortingColumns {
			get {
				// Nothing stops two boxes from naming the same column; that name then appears
				// twice in the result.
				StringList names = new StringList();
				if (this.CB_Column1.SelectedIndex != 0)
					names.Add(CB_Column1.SelectedItem.ToString());
				if (this.CB_Column2.SelectedIndex != 0)
					names.Add(CB_Column2.SelectedItem.ToString());
				if (this.CB_Column3.SelectedIndex != 0)
					names.Add(CB_Column3.SelectedItem.ToString());
				return names.ToArray();
			}
		}

		/// <summary>
		/// Uses the same tests in the same order as SortingColumns, so entry i here is the
		/// direction for column i there; change both together.
		/// </summary>
		public SortingType[] SortingTypes {
			get {
				ArrayList types = new ArrayList();
				if (this.CB_Column1.SelectedIndex != 0)
					types.Add(this.RB_Ascending1.Checked ? SortingType.Ascending : SortingType.Descending);
				if (this.CB_Column2.SelectedIndex != 0)
					types.Add(this.RB_Ascending2.Checked ? SortingType.Ascending : SortingType.Descending);
				if (this.CB_Column3.SelectedIndex != 0)
					types.Add(this.RB_Ascending3.Checked ? SortingType.Ascending : SortingType.Descending);
				// The typed overload of ToArray is needed for the cast to SortingType[]; for
				// example, boxes "A" descending, "(none)", "B" ascending give {Descending,
				// Ascending}.
				return (SortingType[])types.ToArray(typeof(SortingType));
			}
		}

		public TableData MarkerData {
			get { return markerData; }
			// A table with zero columns leaves each box holding only "(none)", so both getters
			// return empty arrays.
			set {
				markerData = value;
				// BeginUpdate and EndUpdate stop the box from repainting while its items are
				// rebuilt.
				this.CB_Column1.BeginUpdate();
				this.CB_Column1.Items.Clear();
				// "(none)" must stay at index 0, since both getters treat SelectedIndex 0 as no
				// column.
				this.CB_Column1.Items.Add("(none)");
				// Column i of the table becomes item i+1, after "(none)"; for columns "A" and "B"
				// the items are "(none)", "A", "B".
				for(int i=0; i<markerData.Cols; i++)
					this.CB_Column1.Items.Add(markerData[i].Name);
				// Each assignment of a table resets the box to "(none)", so earlier choices are
				// dropped.
				this.CB_Column1.SelectedIndex = 0;
				this.CB_Column1.EndUpdate();
				
				this.CB_Column2.BeginUpdate();
				this.CB_Column2.Items.Clear();
				this.CB_Column2.Items.Add("(none)");
				for(int i=0; i<markerData.Cols; i++)
					this.CB_Column2.Items.Add(markerData[i].Name);
				this.CB_Column2.SelectedIndex = 0;
				this.CB_Column2.EndUpdate();
				
				this.CB_Column3.BeginUpdate();
				this.CB_Column3.Items.Clear();
				this.CB_Column3.Items.Add("(none)");
				for(int i=0; i<markerData.Cols; i++)
					this.CB_Column3.Items.Add(markerData[i].Name);
				this.CB_Column3.SelectedIndex = 0;
				this.CB_Column3.EndUpdate();
			}
		}
		/// <summary>
		/// Releases the designer container before the base dialog disposes its own controls.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.CB_Column1 = new ZALTERO.GUI.JComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.RB_Ascending1 = new System.Windows.Forms.RadioButton();
			this.RB_Desending1 = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.RB_Ascending2 = new System.Windows.Forms.RadioButton();
			this.CB_Column2 = new ZALTERO.GUI.JComboBox();
			this.RB_Desending2 = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.RB_Ascending3 = new System.Windows.Forms.RadioButton();
			this.CB_Column3 = new ZALTERO.GUI.JComboBox();
			this.RB_Desending3 = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(64, 272);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(160, 272);
			this.B_Cancel.Visible = true;
			// 
			// CB_Column1
			// 
			this.CB_Column1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Column1.Location = new System.Drawing.Point(8, 27);
			this.CB_Column1.Name = "CB_Column1";
			this.CB_Column1.Size = new System.Drawing.Size(121, 21);
			this.CB_Column1.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.RB_Ascending1,
																					this.CB_Column1,
																					this.RB_Desending1});
			this.groupBox1.Location = new System.Drawing.Point(13, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(264, 72);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "First sort by";
			// 
			// RB_Ascending1
			// 
			this.RB_Ascending1.Checked = true;
			this.RB_Ascending1.Location = new System.Drawing.Point(168, 16);
			this.RB_Ascending1.Name = "RB_Ascending1";
			this.RB_Ascending1.Size = new System.Drawing.Size(88, 24);
			this.RB_Ascending1.TabIndex = 3;
			this.RB_Ascending1.TabStop = true;
			this.RB_Ascending1.Text = "Ascending";
			// 
			// RB_Desending1
			// 
			this.RB_Desending1.Location = new System.Drawing.Point(168, 40);
			this.RB_Desending1.Name = "RB_Desending1";
			this.RB_Desending1.Size = new System.Drawing.Size(88, 24);
			this.RB_Desending1.TabIndex = 3;
			this.RB_Desending1.Text = "Descending";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.RB_Ascending2,
																					this.CB_Column2,
																					this.RB_Desending2});
			this.groupBox2.Location = new System.Drawing.Point(13, 96);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(264, 72);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Then sort by";
			// 
			// RB_Ascending2
			// 
			this.RB_Ascending2.Checked = true;
			this.RB_Ascending2.Location = new System.Drawing.Point(168, 16);
			this.RB_Ascending2.Name = "RB_Ascending2";
			this.RB_Ascending2.Size = new System.Drawing.Size(80, 24);
			this.RB_Ascending2.TabIndex = 3;
			this.RB_Ascending2.TabStop = true;
			this.RB_Ascending2.Text = "Ascending";
			// 
			// CB_Column2
			// 
			this.CB_Column2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Column2.Location = new System.Drawing.Point(8, 27);
			this.CB_Column2.Name = "CB_Column2";
			this.CB_Column2.Size = new System.Drawing.Size(121, 21);
			this.CB_Column2.TabIndex = 2;
			// 
			// RB_Desending2
			// 
			this.RB_Desending2.Location = new System.Drawing.Point(168, 40);
			this.RB_Desending2.Name = "RB_Desending2";
			this.RB_Desending2.Size = new System.Drawing.Size(88, 24);
			this.RB_Desending2.TabIndex = 3;
			this.RB_Desending2.Text = "Descending";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.RB_Ascending3,
																					this.CB_Column3,
																					this.RB_Desending3});
			this.groupBox3.Location = new System.Drawing.Point(13, 184);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(264, 72);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Then sort by";
			// 
			// RB_Ascending3
			// 
			this.RB_Ascending3.Checked = true;
			this.RB_Ascending3.Location = new System.Drawing.Point(168, 16);
			this.RB_Ascending3.Name = "RB_Ascending3";
			this.RB_Ascending3.Size = new System.Drawing.Size(80, 24);
			this.RB_Ascending3.TabIndex = 3;
			this.RB_Ascending3.TabStop = true;
			this.RB_Ascending3.Text = "Ascending";
			// 
			// CB_Column3
			// 
			this.CB_Column3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Column3.Location = new System.Drawing.Point(8, 27);
			this.CB_Column3.Name = "CB_Column3";
			this.CB_Column3.Size = new System.Drawing.Size(121, 21);
			this.CB_Column3.TabIndex = 2;
			// 
			// RB_Desending3
			// 
			this.RB_Desending3.Location = new System.Drawing.Point(168, 40);
			this.RB_Desending3.Name = "RB_Desending3";
			this.RB_Desending3.Size = new System.Drawing.Size(88, 24);
			this.RB_Desending3.TabIndex = 3;
			this.RB_Desending3.Text = "Descending";
			// 
			// SortDatasetDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 303);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.B_OK,
																		  this.B_Cancel,
																		  this.groupBox1,
																		  this.groupBox2,
																		  this.groupBox3});
			this.Name = "SortDatasetDialog";
			this.Text = "Sort";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
