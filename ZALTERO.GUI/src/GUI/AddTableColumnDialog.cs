/*
 * Lets the user build a list of table columns, choose an operator that fits that selection, name
 * the result and pick where to insert it. Every add, remove or clear goes through SetOperators,
 * which refills the operator list from the chosen columns' types and then recomputes whether OK is
 * enabled. Once the dialog closes, the caller reads NewColumn, which computes the derived column
 * from data, along with InsertPosition, RemoveOriginalColumns and OriginalColumns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO.Collections;
using FO = ZALTERO.FO;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Dialog for deriving one new column from the selected columns of the TableData passed to
	/// SetData.
	/// </summary>
	public class AddTableColumnDialog : StandardDialog
	{
		TableData data;
		/// <summary>
		/// Table indices of the chosen columns, kept parallel to LB_Columns: entry i is the column
		/// shown at item i. The same column may be added more than once.
		/// </summary>
		private IntList indicesList = new IntList();
		
		#region Auto-generated code
		private System.Windows.Forms.ListBox LB_Columns;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox GB_Options;
		private System.Windows.Forms.ListBox LB_Operators;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox KB_RemoveOriginalColumns;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox CB_InsertPosition;
		private System.Windows.Forms.Button B_Add;
		private System.Windows.Forms.Button B_Remove;
		private System.Windows.Forms.Button B_Clear;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox TB_ColumnName;
		private System.Windows.Forms.ListBox LB_AllColumns;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AddTableColumnDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.LB_Columns = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.GB_Options = new System.Windows.Forms.GroupBox();
			this.TB_ColumnName = new System.Windows.Forms.TextBox();
			this.CB_InsertPosition = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.KB_RemoveOriginalColumns = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.LB_Operators = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.B_Add = new System.Windows.Forms.Button();
			this.B_Remove = new System.Windows.Forms.Button();
			this.B_Clear = new System.Windows.Forms.Button();
			this.LB_AllColumns = new System.Windows.Forms.ListBox();
			this.GB_Options.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(106, 360);
			this.B_OK.Name = "B_OK";
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(202, 360);
			this.B_Cancel.Name = "B_Cancel";
			// 
			// LB_Columns
			// 
			this.LB_Columns.HorizontalScrollbar = true;
			this.LB_Columns.Location = new System.Drawing.Point(8, 141);
			this.LB_Columns.Name = "LB_Columns";
			this.LB_Columns.Size = new System.Drawing.Size(176, 69);
			this.LB_Columns.TabIndex = 1;
			this.LB_Columns.SelectedIndexChanged += new System.EventHandler(this.LB_Columns_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Choose a column";
			// 
			// GB_Options
			// 
			this.GB_Options.Controls.Add(this.TB_ColumnName);
			this.GB_Options.Controls.Add(this.CB_InsertPosition);
			this.GB_Options.Controls.Add(this.label4);
			this.GB_Options.Controls.Add(this.KB_RemoveOriginalColumns);
			this.GB_Options.Controls.Add(this.label3);
			this.GB_Options.Location = new System.Drawing.Point(8, 248);
			this.GB_Options.Name = "GB_Options";
			this.GB_Options.Size = new System.Drawing.Size(360, 104);
			this.GB_Options.TabIndex = 3;
			this.GB_Options.TabStop = false;
			this.GB_Options.Text = "Options";
			// 
			// TB_ColumnName
			// 
			this.TB_ColumnName.Location = new System.Drawing.Point(184, 48);
			this.TB_ColumnName.Name = "TB_ColumnName";
			this.TB_ColumnName.Size = new System.Drawing.Size(168, 20);
			this.TB_ColumnName.TabIndex = 3;
			this.TB_ColumnName.Text = "";
			// 
			// CB_InsertPosition
			// 
			this.CB_InsertPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_InsertPosition.Location = new System.Drawing.Point(184, 72);
			this.CB_InsertPosition.Name = "CB_InsertPosition";
			this.CB_InsertPosition.Size = new System.Drawing.Size(168, 21);
			this.CB_InsertPosition.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 76);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(144, 23);
			this.label4.TabIndex = 1;
			this.label4.Text = "Insert before column:";
			// 
			// KB_RemoveOriginalColumns
			// 
			this.KB_RemoveOriginalColumns.Location = new System.Drawing.Point(8, 16);
			this.KB_RemoveOriginalColumns.Name = "KB_RemoveOriginalColumns";
			this.KB_RemoveOriginalColumns.Size = new System.Drawing.Size(320, 24);
			this.KB_RemoveOriginalColumns.TabIndex = 0;
			this.KB_RemoveOriginalColumns.Text = "Remove original columns";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 49);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 23);
			this.label3.TabIndex = 1;
			this.label3.Text = "Preferred column name:";
			// 
			// LB_Operators
			// 
			this.LB_Operators.Location = new System.Drawing.Point(192, 31);
			this.LB_Operators.Name = "LB_Operators";
			this.LB_Operators.Size = new System.Drawing.Size(176, 212);
			this.LB_Operators.TabIndex = 5;
			this.LB_Operators.SelectedIndexChanged += new System.EventHandler(this.LB_Operators_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(192, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(144, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Choose an operator";
			// 
			// B_Add
			// 
			this.B_Add.Enabled = false;
			this.B_Add.Location = new System.Drawing.Point(55, 109);
			this.B_Add.Name = "B_Add";
			this.B_Add.TabIndex = 6;
			this.B_Add.Text = "Add";
			this.B_Add.Click += new System.EventHandler(this.B_Add_Click);
			// 
			// B_Remove
			// 
			this.B_Remove.Enabled = false;
			this.B_Remove.Location = new System.Drawing.Point(16, 220);
			this.B_Remove.Name = "B_Remove";
			this.B_Remove.TabIndex = 7;
			this.B_Remove.Text = "Remove";
			this.B_Remove.Click += new System.EventHandler(this.B_Remove_Click);
			// 
			// B_Clear
			// 
			this.B_Clear.Enabled = false;
			this.B_Clear.Location = new System.Drawing.Point(99, 220);
			this.B_Clear.Name = "B_Clear";
			this.B_Clear.TabIndex = 7;
			this.B_Clear.Text = "Clear";
			this.B_Clear.Click += new System.EventHandler(this.B_Clear_Click);
			// 
			// LB_AllColumns
			// 
			this.LB_AllColumns.HorizontalScrollbar = true;
			this.LB_AllColumns.Location = new System.Drawing.Point(8, 32);
			this.LB_AllColumns.Name = "LB_AllColumns";
			this.LB_AllColumns.Size = new System.Drawing.Size(176, 69);
			this.LB_AllColumns.TabIndex = 8;
			this.LB_AllColumns.SelectedIndexChanged += new System.EventHandler(this.LB_AllColumns_SelectedIndexChanged_1);
			// 
			// AddTableColumnDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 392);
			this.Controls.Add(this.LB_AllColumns);
			this.Controls.Add(this.B_Remove);
			this.Controls.Add(this.B_Add);
			this.Controls.Add(this.GB_Options);
			this.Controls.Add(this.LB_Columns);
			this.Controls.Add(this.LB_Operators);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.B_Clear);
			this.Name = "AddTableColumnDialog";
			this.Text = "Add New Column";
			this.Controls.SetChildIndex(this.B_Clear, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.LB_Operators, 0);
			this.Controls.SetChildIndex(this.LB_Columns, 0);
			this.Controls.SetChildIndex(this.GB_Options, 0);
			this.Controls.SetChildIndex(this.B_Add, 0);
			this.Controls.SetChildIndex(this.B_Remove, 0);
			this.Controls.SetChildIndex(this.LB_AllColumns, 0);
			this.Controls.SetChildIndex(this.B_Cancel, 0);
			this.Controls.SetChildIndex(this.B_OK, 0);
			this.GB_Options.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		string[] GetSingleNumericOperators()
		{
			// These strings are the case labels that NewColumn switches on. A name changed here
			// but not there would fall into NewColumn's default branch and be treated as a
			// statistic name.
			return new string[] {"log", "log2", "log10", "-log10", "Negate"};
		}

		string[] GetSingleStringOperators()
		{
			return new string[] {"ToUpper", "ToLower"};
		}

		string[] GetMultipleOperators()
		{
			return new string[] {"Combine"};
		}

		string[] GetMultipleNumericOperators()
		{
			// Statistic names from Sample. NewColumn passes the selected one to
			// Sample.GetStatistic once for each row.
			return Sample.StatisticsList;
		}

		/// <summary>
		/// Rebuilds the operator list whenever the chosen columns change. This drops any operator
		/// selection and overwrites the typed name, e.g. columns "a" and "b" give "a.b".
		/// </summary>
		private void SetOperators()
		{
			int count = LB_Columns.Items.Count;

			B_Clear.Enabled = count > 0;

			// set preferred name
			TB_ColumnName.Text = Functions.ToString(LB_Columns.Items, ".");

			// set Operators
			LB_Operators.Items.Clear();
			// Single-column operators are offered only for one numeric or nominal column. Any
			// other column type gets no operators, so OK stays disabled.
			if (count == 1)
			{
				int i = indicesList[0];
				ITDColumn col = data.Col(i);
				switch(data.GetColumnType(i))
				{
					case TableColumnType.Numeric:
						UIFunctions.SetItems(LB_Operators, GetSingleNumericOperators());
					break;
					case TableColumnType.String:
						UIFunctions.SetItems(LB_Operators, GetSingleStringOperators());
					break;
				}
			}
			else if (count > 1)
			{
				// Combine is offered for any two or more chosen columns, whatever their types.
				LB_Operators.Items.AddRange(GetMultipleOperators());

				bool numeric = true;
				// One non-numeric column anywhere in the list, even one added twice, is enough to
				// remove all the statistics.
				foreach(int i in indicesList)
				{
					if (!data[i].IsNumeric)
					{
						numeric = false;
						break;
					}
				}
				// Row statistics are offered only when every chosen column is numeric.
				if (numeric) LB_Operators.Items.AddRange(GetMultipleNumericOperators());
			}
			
			SetOKStatus();
		}

		private void SetOKStatus()
		{
			// preferredName only means at least one column is chosen. The name text itself is not
			// checked, so an empty name still allows OK.
			bool preferredName = LB_Columns.Items.Count > 0;
			bool opsSelected = LB_Operators.SelectedIndex >= 0;
			// NewColumn reads LB_Operators.SelectedItem, so OK must stay disabled until an
			// operator is chosen.
			B_OK.Enabled = preferredName && opsSelected;
		}

		/// <summary>
		/// Must be called before the dialog is used, since every other member reads data.
		/// </summary>
		public void SetData(TableData td)
		{
			data = td;
			string[] array = (string[])td.GetColumnNames();
			// Positions in LB_AllColumns equal table column indices, and B_Add_Click relies on
			// this when it stores SelectedIndex.
			UIFunctions.SetItems(LB_AllColumns, array);
			// The extra last entry means "append". With 3 columns, InsertPosition 3 is the end.
			array = Functions.Append(array, "(move to end)");
			UIFunctions.SetItems(CB_InsertPosition, array);
			// Starts at the first entry, so by default the new column is inserted before column 0.
			CB_InsertPosition.SelectedIndex = 0;
		}
		
		public int InsertPosition
		{
			get { return CB_InsertPosition.SelectedIndex; }
		}

		public ITDColumn NewColumn
		{
			get 
			{
				// Every branch except Combine uses the trimmed name; the Combine column takes
				// whatever name GetCombinedColumn gives it.
				string op = LB_Operators.SelectedItem.ToString();
				string name = TB_ColumnName.Text.Trim();
				ITDColumn newCol = null;
				switch(op)
				{
					case "Combine":
						
						// All chosen indices are passed in list order, repeats included.
						newCol = data.GetCombinedColumn(indicesList.ToArray());
						break;

					case "log":
						
						double[] ln = GetDoubleArray();
						Functions.Apply(ln, new FO.Log());
						newCol = new TDNumericColumn(name, ln);
						break;

					case "log2":

						double[] ld = GetDoubleArray();
						Functions.Apply(ld, new FO.Log(2));
						newCol = new TDNumericColumn(name, ld);
						break;

					case "log10":
						
						double[] l10 = GetDoubleArray();
						Functions.Apply(l10, new FO.Log(10));
						newCol = new TDNumericColumn(name, l10);
						break;

					case "-log10":
						
						// Applies log10, then negates, e.g. 0.01 gives -2, then 2.
						double[] nl10 = GetDoubleArray();
						Functions.Apply(nl10, new FO.Log(10));
						Functions.Apply(nl10, new FO.Negative());
						newCol = new TDNumericColumn(name, nl10);
						break;

					case "Negate":
						
						double[] neg = GetDoubleArray();
						Functions.Apply(neg, new FO.Negative());
						newCol = new TDNumericColumn(name, neg);
						break;

					case "ToUpper":
						
						string[] up = GetStringArray();
						Functions.Apply(up, new FO.ToUpper());
						newCol = new TDStringColumn(name, up);
						break;

					case "ToLower":
						
						string[] low = GetStringArray();
						Functions.Apply(low, new FO.ToLower());
						newCol = new TDStringColumn(name, low);
						break;
		
					default:
						
						// Any operator not matched above is a statistic name. mtx is [chosen
						// column][row], so with 3 chosen columns each row's Sample holds 3 values.
						double[][] mtx = GetDoubleMatrix();
						double[] arr = new double[data.Rows];
						string stat = LB_Operators.SelectedItem.ToString();  
						for(int r = 0; r < data.Rows; r++)
							arr[r] = new Sample(Functions.Col(mtx, r)).GetStatistic(stat);
						newCol = new TDNumericColumn(name, arr);
						break;
				}
				return newCol;
			}
		}

		public bool RemoveOriginalColumns
		{
			get { return KB_RemoveOriginalColumns.Checked; }
		}

		public int[] OriginalColumns
		{
			get { return indicesList.ToArray(); }
		}

		private void LB_Columns_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Remove stays enabled only while an item in the chosen list is selected; Clear also
			// disables it.
			B_Remove.Enabled = LB_Columns.SelectedIndices.Count > 0;
		}

		private void LB_Operators_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetOKStatus();
		}

		private void B_Add_Click(object sender, EventArgs e)
		{
			// The item and its index are added together so indicesList stays parallel to
			// LB_Columns. Add is enabled only while LB_AllColumns has a selection, so
			// SelectedIndex is not -1 here.
			LB_Columns.Items.Add(LB_AllColumns.SelectedItem);
			indicesList.Add(LB_AllColumns.SelectedIndex);
			SetOperators();
		}

		private void B_Remove_Click(object sender, EventArgs e)
		{
			B_Remove.Enabled = LB_Columns.SelectedIndices.Count > 0;
			// Removing from indicesList first matters: after the list box item is removed,
			// SelectedIndex no longer points at it.
			indicesList.RemoveAt(LB_Columns.SelectedIndex);
			LB_Columns.Items.RemoveAt(LB_Columns.SelectedIndex);
			SetOperators();
		}

		private void B_Clear_Click(object sender, EventArgs e)
		{
			// Both lists are emptied together to keep them parallel. SetOperators then finds no
			// columns, leaves the operator list empty and disables OK and Clear.
			LB_Columns.Items.Clear();
			indicesList.Clear();
			B_Remove.Enabled = false;
			SetOperators();
		}

		private double[] GetDoubleArray()
		{
			// Uses only the first chosen column; single-column operators are offered only when
			// exactly one is chosen.
			return data.GetDoubleArray(indicesList[0]);
		}

		private double[][] GetDoubleMatrix()
		{
			// One array per chosen column, in chosen order, each holding that column's values for
			// every row as doubles.
			double[][] arr = new double[indicesList.Count][];
			for(int i = 0; i < arr.Length; i++)
				arr[i] = data.GetDoubleArray(indicesList[i]);
			return arr;
		}

		private string[] GetStringArray()
		{
			// Reads only the first chosen column, just as GetDoubleArray does.
			return data.GetStringArray(indicesList[0]);
		}

		private void LB_AllColumns_SelectedIndexChanged_1(object sender, System.EventArgs e)
		{
			B_Add.Enabled = LB_AllColumns.SelectedIndex >= 0;
		}
	}
}
