/*
 * Builds one colouring rule for the 2D plot from the dialog's controls. The colour is held only in
 * the swatch panel's BackColor, which RangeColor reads and writes and the Choose button updates
 * through a ColorDialog. RangeItem is recomputed on every read: it joins the checked grid parts
 * into a letter string, picks a comparison object from the operator list, and returns null when
 * the input is incomplete. The constructor selects the first operator only after
 * InitializeComponent has filled the list.
 */
namespace LorriLio.GUI.TwoD {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO.If;

	/// <summary>
	/// Dialog for one colouring rule of the 2D plot: a comparison of the cell value with a number,
	/// the colour of the cells that meet it, and the parts of the grid it applies to (upper
	/// triangle, lower triangle, diagonal).
	/// </summary>
	public class TwoDRangeDialog : ZALTERO.GUI.StandardDialog {
		private System.Windows.Forms.Label L_Condition;
		private ZALTERO.GUI.JComboBox CB_Operator;
		private ZALTERO.GUI.JNumericBox NB_Value;
		private System.Windows.Forms.Label L_Color;
		private System.Windows.Forms.Panel P_Color;
		private System.Windows.Forms.Button B_Color;
		private System.Windows.Forms.GroupBox GB_Range;
		private System.Windows.Forms.CheckBox KB_Upper;
		private System.Windows.Forms.CheckBox KB_Lower;
		private System.Windows.Forms.CheckBox KB_Diagonal;
		private System.ComponentModel.Container components = null;

		public TwoDRangeDialog () {
			InitializeComponent ();
			// Makes "<" the starting operator; the list's items exist only after
			// InitializeComponent, so this line must follow it.
			CB_Operator.SelectedIndex = 0;
		}

		/// <summary>
		/// The colour given to the cells that meet the condition.
		/// </summary>
		public Color RangeColor {
			// The colour has no field of its own: the panel's background is the stored value, so
			// the colour shown is always the colour RangeItem passes on.
			get { return P_Color.BackColor; }
			set { P_Color.BackColor = value; }
		}

		/// <summary>
		/// The rule made of the choices; null when the value is not a number or no part of the
		/// grid is chosen.
		/// </summary>
		public TwoDRangeItem RangeItem {
			get {
				double d = NB_Value.Value;
				// The letters are always in the order u, l, d; for example, upper and diagonal
				// checked gives "ud", and the dialog's starting state (upper and lower checked)
				// gives "ul".
				string range = (KB_Upper.Checked ? "u" : "") + (KB_Lower.Checked ? "l" : "") + (KB_Diagonal.Checked ? "d" : "");
				// Both checks must pass before a rule is built, so a caller must treat null as "no
				// rule" rather than as an error.
				if ( double.IsNaN (d) || range == "" )
					return null;
				DoublePredicator predicate;
				// The cases match the exact strings added to CB_Operator in InitializeComponent;
				// ">" has no case and is reached through default, as is any other string. Choosing
				// "<=" with 2.5 builds LTOrEq(2.5).
				switch ( CB_Operator.SelectedString ) {
					case "<":	predicate = new LT (d); break;
					case "<=":	predicate = new LTOrEq (d); break;
					case "=":	predicate = new Eq (d); break;
					case ">=":	predicate = new GTOrEq (d); break;
					default:	predicate = new GT (d); break;
				}
				// The colour is taken at the moment of reading, so a later colour change needs
				// another read of RangeItem to take effect.
				return new TwoDRangeItem (predicate, RangeColor, range);
			}
		}

		protected override void Dispose (bool disposing) {
			if ( disposing && components != null )
				components.Dispose ();
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// B_OK and B_Cancel belong to the base dialog and are only moved here; every other control
		/// is created and laid out in this method.
		/// </summary>
		private void InitializeComponent () {
			this.L_Condition = new System.Windows.Forms.Label();
			this.CB_Operator = new ZALTERO.GUI.JComboBox();
			this.NB_Value = new ZALTERO.GUI.JNumericBox();
			this.L_Color = new System.Windows.Forms.Label();
			this.P_Color = new System.Windows.Forms.Panel();
			this.B_Color = new System.Windows.Forms.Button();
			this.GB_Range = new System.Windows.Forms.GroupBox();
			this.KB_Upper = new System.Windows.Forms.CheckBox();
			this.KB_Lower = new System.Windows.Forms.CheckBox();
			this.KB_Diagonal = new System.Windows.Forms.CheckBox();
			this.GB_Range.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(96, 176);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(184, 176);
			// 
			// L_Condition
			// 
			this.L_Condition.Location = new System.Drawing.Point(8, 11);
			this.L_Condition.Name = "L_Condition";
			this.L_Condition.Size = new System.Drawing.Size(72, 23);
			this.L_Condition.TabIndex = 0;
			this.L_Condition.Text = "Cell value";
			// 
			// CB_Operator
			// 
			this.CB_Operator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// RangeItem's switch depends on this order and text; renaming or adding an item here
			// needs a matching case there.
			this.CB_Operator.Items.AddRange(new object[] {
															 "<",
															 "<=",
															 "=",
															 ">=",
															 ">"});
			this.CB_Operator.Location = new System.Drawing.Point(88, 8);
			this.CB_Operator.Name = "CB_Operator";
			this.CB_Operator.SelectedString = null;
			this.CB_Operator.Size = new System.Drawing.Size(64, 21);
			this.CB_Operator.TabIndex = 1;
			// 
			// NB_Value
			// 
			this.NB_Value.Location = new System.Drawing.Point(160, 8);
			this.NB_Value.Name = "NB_Value";
			this.NB_Value.Precision = 0;
			this.NB_Value.Size = new System.Drawing.Size(104, 20);
			this.NB_Value.TabIndex = 2;
			this.NB_Value.Text = "0";
			this.NB_Value.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// L_Color
			// 
			this.L_Color.Location = new System.Drawing.Point(8, 43);
			this.L_Color.Name = "L_Color";
			this.L_Color.Size = new System.Drawing.Size(72, 23);
			this.L_Color.TabIndex = 3;
			this.L_Color.Text = "Color";
			// 
			// P_Color
			// 
			this.P_Color.BackColor = System.Drawing.Color.White;
			this.P_Color.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.P_Color.Location = new System.Drawing.Point(88, 40);
			this.P_Color.Name = "P_Color";
			this.P_Color.Size = new System.Drawing.Size(64, 21);
			this.P_Color.TabIndex = 4;
			// 
			// B_Color
			// 
			this.B_Color.Location = new System.Drawing.Point(160, 39);
			this.B_Color.Name = "B_Color";
			this.B_Color.Size = new System.Drawing.Size(104, 23);
			this.B_Color.TabIndex = 5;
			this.B_Color.Text = "Choose...";
			// The colour button's only behaviour comes from this handler; the swatch panel itself
			// takes no input.
			this.B_Color.Click += new System.EventHandler(this.B_Color_Click);
			// 
			// GB_Range
			// 
			this.GB_Range.Controls.Add(this.KB_Upper);
			this.GB_Range.Controls.Add(this.KB_Lower);
			this.GB_Range.Controls.Add(this.KB_Diagonal);
			this.GB_Range.Location = new System.Drawing.Point(8, 72);
			this.GB_Range.Name = "GB_Range";
			this.GB_Range.Size = new System.Drawing.Size(256, 96);
			this.GB_Range.TabIndex = 6;
			this.GB_Range.TabStop = false;
			this.GB_Range.Text = "Apply to";
			// 
			// KB_Upper
			// 
			this.KB_Upper.Checked = true;
			this.KB_Upper.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Upper.Location = new System.Drawing.Point(8, 16);
			this.KB_Upper.Name = "KB_Upper";
			this.KB_Upper.Size = new System.Drawing.Size(240, 24);
			this.KB_Upper.TabIndex = 0;
			this.KB_Upper.Text = "Upper triangle";
			// 
			// KB_Lower
			// 
			this.KB_Lower.Checked = true;
			this.KB_Lower.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Lower.Location = new System.Drawing.Point(8, 40);
			this.KB_Lower.Name = "KB_Lower";
			this.KB_Lower.Size = new System.Drawing.Size(240, 24);
			this.KB_Lower.TabIndex = 1;
			this.KB_Lower.Text = "Lower triangle";
			// 
			// KB_Diagonal
			// 
			this.KB_Diagonal.Location = new System.Drawing.Point(8, 64);
			this.KB_Diagonal.Name = "KB_Diagonal";
			this.KB_Diagonal.Size = new System.Drawing.Size(240, 24);
			this.KB_Diagonal.TabIndex = 2;
			this.KB_Diagonal.Text = "Diagonal";
			// 
			// TwoDRangeDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 208);
			this.Controls.Add(this.L_Condition);
			this.Controls.Add(this.CB_Operator);
			this.Controls.Add(this.NB_Value);
			this.Controls.Add(this.L_Color);
			this.Controls.Add(this.P_Color);
			this.Controls.Add(this.B_Color);
			this.Controls.Add(this.GB_Range);
			this.Name = "TwoDRangeDialog";
			this.Text = "Color Range";
			this.GB_Range.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void B_Color_Click (object sender, System.EventArgs e) {
			// The picker opens on the current colour, and only OK writes back, so cancelling
			// leaves RangeColor unchanged; the picker is disposed on both paths.
			ColorDialog cd = new ColorDialog ();
			cd.Color = RangeColor;
			if ( cd.ShowDialog () == DialogResult.OK )
				RangeColor = cd.Color;
			cd.Dispose ();
		}
	}
}
