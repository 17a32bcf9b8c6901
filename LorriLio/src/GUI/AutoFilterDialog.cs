using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO.GUI;
using ZALTERO.Collections;
using ZALTERO.If;

namespace LorriLio.GUI
{
	/// <summary>
	/// Dialog that picks the rows of a table by a condition on one column: a comparison with a
	/// number for a numeric column, equality or containment for a text column. The names (row
	/// keys) of the matching rows are then added to or removed from the selection of
	/// ChooseSubsetDialog.
	/// </summary>
	public class AutoFilterDialog : StandardDialog
	{
		private static readonly string[] numericOperators = new string[]{"<", "<=", "=", ">=", ">"};
		private static readonly string[] stringOperators = new string[]{"=", "contains"};

		private TableData data = null;
		private System.Windows.Forms.Label L_Column;
		private ZALTERO.GUI.JComboBox CB_Column;
		private System.Windows.Forms.Label L_Operator;
		private ZALTERO.GUI.JComboBox CB_Operator;
		private System.Windows.Forms.Label L_Value;
		private System.Windows.Forms.TextBox TB_Value;
		private System.Windows.Forms.RadioButton RB_Add;
		private System.Windows.Forms.RadioButton RB_Remove;
		private System.ComponentModel.IContainer components = null;

		public AutoFilterDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Lists the columns of the table; the first one is chosen.
		/// </summary>
		public void SetData(TableData data)
		{
			this.data = data;
			CB_Column.BeginUpdate();
			CB_Column.Items.Clear();
			for(int i=0; i<data.Cols; i++)
				CB_Column.Items.Add(data.GetColumnName(i));
			CB_Column.EndUpdate();
			if(CB_Column.Items.Count > 0)
				CB_Column.SelectedIndex = 0;
			CheckInput();
		}

		/// <summary>
		/// The row keys of the rows whose value in the chosen column meets the condition.
		/// </summary>
		public string[] SelectedStrings
		{
			get
			{
				StringList list = new StringList();
				int col = CB_Column.SelectedIndex;
				DoublePredicator predicate = data[col].IsNumeric ? GetPredicator() : null;
				string text = TB_Value.Text.Trim();
				for(int r=0; r<data.Rows; r++)
				{
					bool match;
					if(predicate != null)
						match = predicate.Predicate(Convert.ToDouble(data[r, col]));
					else
					{
						string cell = Convert.ToString(data[r, col]);
						match = CB_Operator.SelectedString == "=" ? cell == text : cell.IndexOf(text) >= 0;
					}
					if(match)
						list.Add(data.GetRowName(r));
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// True to select the matching rows, false to unselect them.
		/// </summary>
		public bool AddToSelection
		{
			get { return RB_Add.Checked; }
		}

		private DoublePredicator GetPredicator()
		{
			double d = double.Parse(TB_Value.Text.Trim());
			switch(CB_Operator.SelectedString)
			{
				case "<":	return new LT(d);
				case "<=":	return new LTOrEq(d);
				case "=":	return new Eq(d);
				case ">=":	return new GTOrEq(d);
				default:	return new GT(d);
			}
		}

		/// <summary>
		/// OK is enabled only with a column, an operator and, for a numeric column, a number.
		/// </summary>
		private void CheckInput()
		{
			double d;
			int col = CB_Column.SelectedIndex;
			B_OK.Enabled = col >= 0 && CB_Operator.SelectedIndex >= 0 &&
				(!data[col].IsNumeric || double.TryParse(TB_Value.Text.Trim(), out d));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			this.data = null;
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.L_Column = new System.Windows.Forms.Label();
			this.CB_Column = new ZALTERO.GUI.JComboBox();
			this.L_Operator = new System.Windows.Forms.Label();
			this.CB_Operator = new ZALTERO.GUI.JComboBox();
			this.L_Value = new System.Windows.Forms.Label();
			this.TB_Value = new System.Windows.Forms.TextBox();
			this.RB_Add = new System.Windows.Forms.RadioButton();
			this.RB_Remove = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(96, 160);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(184, 160);
			// 
			// L_Column
			// 
			this.L_Column.Location = new System.Drawing.Point(8, 11);
			this.L_Column.Name = "L_Column";
			this.L_Column.Size = new System.Drawing.Size(64, 23);
			this.L_Column.TabIndex = 0;
			this.L_Column.Text = "Column";
			// 
			// CB_Column
			// 
			this.CB_Column.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Column.Location = new System.Drawing.Point(80, 8);
			this.CB_Column.Name = "CB_Column";
			this.CB_Column.SelectedString = null;
			this.CB_Column.Size = new System.Drawing.Size(184, 21);
			this.CB_Column.TabIndex = 1;
			this.CB_Column.SelectedIndexChanged += new System.EventHandler(this.CB_Column_SelectedIndexChanged);
			// 
			// L_Operator
			// 
			this.L_Operator.Location = new System.Drawing.Point(8, 43);
			this.L_Operator.Name = "L_Operator";
			this.L_Operator.Size = new System.Drawing.Size(64, 23);
			this.L_Operator.TabIndex = 2;
			this.L_Operator.Text = "Condition";
			// 
			// CB_Operator
			// 
			this.CB_Operator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Operator.Location = new System.Drawing.Point(80, 40);
			this.CB_Operator.Name = "CB_Operator";
			this.CB_Operator.SelectedString = null;
			this.CB_Operator.Size = new System.Drawing.Size(184, 21);
			this.CB_Operator.TabIndex = 3;
			this.CB_Operator.SelectedIndexChanged += new System.EventHandler(this.Input_Changed);
			// 
			// L_Value
			// 
			this.L_Value.Location = new System.Drawing.Point(8, 75);
			this.L_Value.Name = "L_Value";
			this.L_Value.Size = new System.Drawing.Size(64, 23);
			this.L_Value.TabIndex = 4;
			this.L_Value.Text = "Value";
			// 
			// TB_Value
			// 
			this.TB_Value.Location = new System.Drawing.Point(80, 72);
			this.TB_Value.Name = "TB_Value";
			this.TB_Value.Size = new System.Drawing.Size(184, 20);
			this.TB_Value.TabIndex = 5;
			this.TB_Value.Text = "";
			this.TB_Value.TextChanged += new System.EventHandler(this.Input_Changed);
			// 
			// RB_Add
			// 
			this.RB_Add.Checked = true;
			this.RB_Add.Location = new System.Drawing.Point(8, 104);
			this.RB_Add.Name = "RB_Add";
			this.RB_Add.Size = new System.Drawing.Size(256, 24);
			this.RB_Add.TabIndex = 6;
			this.RB_Add.Text = "Add matching rows to selection";
			// 
			// RB_Remove
			// 
			this.RB_Remove.Location = new System.Drawing.Point(8, 128);
			this.RB_Remove.Name = "RB_Remove";
			this.RB_Remove.Size = new System.Drawing.Size(256, 24);
			this.RB_Remove.TabIndex = 7;
			this.RB_Remove.Text = "Remove matching rows from selection";
			// 
			// AutoFilterDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 192);
			this.Controls.Add(this.L_Column);
			this.Controls.Add(this.CB_Column);
			this.Controls.Add(this.L_Operator);
			this.Controls.Add(this.CB_Operator);
			this.Controls.Add(this.L_Value);
			this.Controls.Add(this.TB_Value);
			this.Controls.Add(this.RB_Add);
			this.Controls.Add(this.RB_Remove);
			this.Name = "AutoFilterDialog";
			this.Text = "Auto Filter";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// A numeric column is compared with a number, a text column with a text.
		/// </summary>
		private void CB_Column_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CB_Operator.SetItems(data[CB_Column.SelectedIndex].IsNumeric ? numericOperators : stringOperators);
			CB_Operator.SelectedIndex = 0;
			CheckInput();
		}

		private void Input_Changed(object sender, System.EventArgs e)
		{
			if(data != null && CB_Column.SelectedIndex >= 0)
				CheckInput();
		}
	}
}
