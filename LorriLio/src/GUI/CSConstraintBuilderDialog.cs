/*
 * Builds a list of "#constrain" directive strings for assays chosen from a dataset. SetData loads
 * the dataset's traits into the assay list. Selecting assays enables Add, which calls
 * GetConstraint to combine the checked rule, spinner values, subset name and selected assays into
 * one directive and appends it to the list box. Remove and Clear edit that list, and Constraints
 * hands its entries to the caller. The counter field supplies the suggested subset name shown
 * after each add.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALTERO.GUI;
using ZALTERO.Collections;
using System.Collections.Generic;

namespace LorriLio.GUI {
	public class CSConstraintBuilderDialog : StandardDialog {
		/// <summary>
		/// Null until the first SetData call; after that its Name decides whether a later SetData
		/// call resets the dialog.
		/// </summary>
		private PGData pgd=null;
		private System.Windows.Forms.GroupBox GB_Constrain;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton RB_Conserve;
		private System.Windows.Forms.RadioButton RB_Exclude;
		private System.Windows.Forms.RadioButton RB_MoreThan;
		private System.Windows.Forms.RadioButton RB_LessThan;
		private System.Windows.Forms.RadioButton RB_Between;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.LinkLabel LL_Add;
		private System.Windows.Forms.LinkLabel LL_Clear;
		private System.Windows.Forms.ListBox LB_Constraints;
		private ZALTERO.GUI.JListView LV_Assays;
		private NumericUpDown NUD_MT;
		private NumericUpDown NUD_From;
		private NumericUpDown NUD_To;
		private NumericUpDown NUD_LT;
		private LinkLabel LL_Remove;
		private Label label5;
		private TextBox TB_SubsetName;

		public void SetData(PGData data){
			// Passing the same dataset again, matched by Name, keeps the existing assay list and
			// constraints; a different dataset resets both.
			if(pgd!=null && data.Name==pgd.Name){
				return;
			}
			pgd=data;
			// The assay selection that GetConstraint reads later comes from this list.
			LV_Assays.SetItems((TableData)pgd.Traits,true);
			this.LB_Constraints.Items.Clear();
			// Restarts numbering so the next suggested name after an add is "Subset2".
			counter=1;
		}

		/// <summary>
		/// Chaining to the parameterless constructor runs InitializeComponent first, so the list
		/// controls exist before SetData fills them.
		/// </summary>
		public CSConstraintBuilderDialog(PGData data):this() => 
			SetData(data);

		/// <summary>
		/// One directive string per list entry, in the order they were added.
		/// </summary>
		public string[] Constraints{
			get{
				// Read from the list box on every get, so the result reflects any Remove or Clear
				// done before the call.
				return ZALTERO.Functions.ToStringArray(this.LB_Constraints.Items);
			}
		}

		/// <summary>
		/// Number in the current suggested name; it starts at 1 to match the designer's "Subset1"
		/// text.
		/// </summary>
		private int counter=1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		public CSConstraintBuilderDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The designer leaves Conserve checked, More than at 2, Less than at 5 and Between at 2 to
		/// 5. Add and Remove start disabled until the selection handlers enable them.
		/// </summary>
		private void InitializeComponent() {
			this.LV_Assays = new ZALTERO.GUI.JListView();
			this.GB_Constrain = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.NUD_MT = new System.Windows.Forms.NumericUpDown();
			this.RB_Conserve = new System.Windows.Forms.RadioButton();
			this.RB_Exclude = new System.Windows.Forms.RadioButton();
			this.RB_MoreThan = new System.Windows.Forms.RadioButton();
			this.RB_LessThan = new System.Windows.Forms.RadioButton();
			this.RB_Between = new System.Windows.Forms.RadioButton();
			this.NUD_From = new System.Windows.Forms.NumericUpDown();
			this.NUD_To = new System.Windows.Forms.NumericUpDown();
			this.NUD_LT = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.LB_Constraints = new System.Windows.Forms.ListBox();
			this.LL_Add = new System.Windows.Forms.LinkLabel();
			this.LL_Remove = new System.Windows.Forms.LinkLabel();
			this.LL_Clear = new System.Windows.Forms.LinkLabel();
			this.label5 = new System.Windows.Forms.Label();
			this.TB_SubsetName = new System.Windows.Forms.TextBox();
			this.GB_Constrain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUD_MT)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_From)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_To)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_LT)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(288, 408);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(376, 408);
			this.B_Cancel.Visible = true;
			// 
			// LV_Assays
			// 
			this.LV_Assays.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LV_Assays.GridLines = true;
			this.LV_Assays.HideSelection = false;
			this.LV_Assays.Location = new System.Drawing.Point(3, 16);
			this.LV_Assays.Name = "LV_Assays";
			this.LV_Assays.SelectedStrings = new string[0];
			this.LV_Assays.Size = new System.Drawing.Size(218, 341);
			this.LV_Assays.TabIndex = 2;
			this.LV_Assays.View = System.Windows.Forms.View.Details;
			this.LV_Assays.SelectedIndexChanged += new System.EventHandler(this.LV_Assays_SelectedIndexChanged);
			// 
			// GB_Constrain
			// 
			this.GB_Constrain.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label1,
            this.NUD_MT,
            this.RB_Conserve,
            this.RB_Exclude,
            this.RB_MoreThan,
            this.RB_LessThan,
            this.RB_Between,
            this.NUD_From,
            this.NUD_To,
            this.NUD_LT,
            this.label2,
            this.label3,
            this.label4});
			this.GB_Constrain.Location = new System.Drawing.Point(240, 8);
			this.GB_Constrain.Name = "GB_Constrain";
			this.GB_Constrain.Size = new System.Drawing.Size(216, 168);
			this.GB_Constrain.TabIndex = 3;
			this.GB_Constrain.TabStop = false;
			this.GB_Constrain.Text = "Step 2: Constrain selected assays as";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(87, 138);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "and";
			// 
			// NUD_MT
			// 
			this.NUD_MT.Location = new System.Drawing.Point(120, 68);
			this.NUD_MT.Name = "NUD_MT";
			this.NUD_MT.Size = new System.Drawing.Size(48, 20);
			this.NUD_MT.TabIndex = 1;
			this.NUD_MT.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// RB_Conserve
			// 
			this.RB_Conserve.Checked = true;
			this.RB_Conserve.Location = new System.Drawing.Point(16, 16);
			this.RB_Conserve.Name = "RB_Conserve";
			this.RB_Conserve.TabIndex = 0;
			this.RB_Conserve.TabStop = true;
			this.RB_Conserve.Text = "Conserve all";
			// 
			// RB_Exclude
			// 
			this.RB_Exclude.Location = new System.Drawing.Point(16, 40);
			this.RB_Exclude.Name = "RB_Exclude";
			this.RB_Exclude.TabIndex = 0;
			this.RB_Exclude.Text = "Exclude all";
			// 
			// RB_MoreThan
			// 
			this.RB_MoreThan.Location = new System.Drawing.Point(16, 64);
			this.RB_MoreThan.Name = "RB_MoreThan";
			this.RB_MoreThan.Size = new System.Drawing.Size(120, 24);
			this.RB_MoreThan.TabIndex = 0;
			this.RB_MoreThan.Text = "Select more than";
			// 
			// RB_LessThan
			// 
			this.RB_LessThan.Location = new System.Drawing.Point(16, 88);
			this.RB_LessThan.Name = "RB_LessThan";
			this.RB_LessThan.TabIndex = 0;
			this.RB_LessThan.Text = "Select less than";
			// 
			// RB_Between
			// 
			this.RB_Between.Location = new System.Drawing.Point(16, 112);
			this.RB_Between.Name = "RB_Between";
			this.RB_Between.TabIndex = 0;
			this.RB_Between.Text = "Select between";
			// 
			// NUD_From
			// 
			this.NUD_From.Location = new System.Drawing.Point(32, 136);
			this.NUD_From.Name = "NUD_From";
			this.NUD_From.Size = new System.Drawing.Size(48, 20);
			this.NUD_From.TabIndex = 1;
			this.NUD_From.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// NUD_To
			// 
			this.NUD_To.Location = new System.Drawing.Point(120, 136);
			this.NUD_To.Name = "NUD_To";
			this.NUD_To.Size = new System.Drawing.Size(48, 20);
			this.NUD_To.TabIndex = 1;
			this.NUD_To.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// NUD_LT
			// 
			this.NUD_LT.Location = new System.Drawing.Point(120, 92);
			this.NUD_LT.Name = "NUD_LT";
			this.NUD_LT.Size = new System.Drawing.Size(48, 20);
			this.NUD_LT.TabIndex = 1;
			this.NUD_LT.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(168, 68);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "assays";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(168, 93);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 23);
			this.label3.TabIndex = 2;
			this.label3.Text = "assays";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(168, 136);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 23);
			this.label4.TabIndex = 2;
			this.label4.Text = "assays";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.LV_Assays});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(224, 360);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Step 1: Select assays from available list";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.LB_Constraints,
            this.LL_Add,
            this.LL_Remove,
            this.LL_Clear});
			this.groupBox2.Location = new System.Drawing.Point(240, 184);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(216, 216);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Tag = "s";
			this.groupBox2.Text = "Step 3: Manage your constraints";
			// 
			// LB_Constraints
			// 
			this.LB_Constraints.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.LB_Constraints.HorizontalScrollbar = true;
			this.LB_Constraints.Location = new System.Drawing.Point(3, 92);
			this.LB_Constraints.Name = "LB_Constraints";
			this.LB_Constraints.Size = new System.Drawing.Size(210, 121);
			this.LB_Constraints.TabIndex = 1;
			this.LB_Constraints.SelectedIndexChanged += new System.EventHandler(this.LB_Constraints_SelectedIndexChanged);
			// 
			// LL_Add
			// 
			this.LL_Add.Enabled = false;
			this.LL_Add.Location = new System.Drawing.Point(16, 19);
			this.LL_Add.Name = "LL_Add";
			this.LL_Add.Size = new System.Drawing.Size(152, 23);
			this.LL_Add.TabIndex = 0;
			this.LL_Add.TabStop = true;
			this.LL_Add.Text = "Add defined constraint";
			this.LL_Add.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Add_LinkClicked);
			// 
			// LL_Remove
			// 
			this.LL_Remove.Enabled = false;
			this.LL_Remove.Location = new System.Drawing.Point(16, 43);
			this.LL_Remove.Name = "LL_Remove";
			this.LL_Remove.Size = new System.Drawing.Size(152, 23);
			this.LL_Remove.TabIndex = 0;
			this.LL_Remove.TabStop = true;
			this.LL_Remove.Text = "Remove selected constraint";
			this.LL_Remove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Remove_LinkClicked);
			// 
			// LL_Clear
			// 
			this.LL_Clear.Location = new System.Drawing.Point(16, 67);
			this.LL_Clear.Name = "LL_Clear";
			this.LL_Clear.Size = new System.Drawing.Size(152, 23);
			this.LL_Clear.TabIndex = 0;
			this.LL_Clear.TabStop = true;
			this.LL_Clear.Text = "Clear all constraints";
			this.LL_Clear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Clear_LinkClicked);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 379);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 14);
			this.label5.TabIndex = 2;
			this.label5.Text = "Name the subset:";
			// 
			// TB_SubsetName
			// 
			this.TB_SubsetName.Location = new System.Drawing.Point(104, 376);
			this.TB_SubsetName.Name = "TB_SubsetName";
			this.TB_SubsetName.Size = new System.Drawing.Size(128, 20);
			this.TB_SubsetName.TabIndex = 6;
			this.TB_SubsetName.Text = "Subset1";
			// 
			// CSConstraintBuilderDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(466, 440);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.B_OK,
            this.B_Cancel,
            this.TB_SubsetName,
            this.groupBox2,
            this.groupBox1,
            this.GB_Constrain,
            this.label5});
			this.Name = "CSConstraintBuilderDialog";
			this.Text = "CoreSet Constraint Builder";
			this.GB_Constrain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NUD_MT)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_From)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_To)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_LT)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds one directive as "#constrain &lt;rule&gt; &lt;name&gt;(&lt;assays&gt;);", e.g.
		/// with More than 2 assays A and B in "Subset1": "#constrain &gt;2 Subset1(A,B);". The
		/// spinner values are truncated to int.
		/// </summary>
		private string GetConstraint(){
			System.Text.StringBuilder Sb=new System.Text.StringBuilder();
			Sb.Append("#constrain ");
			// The rules share one group box, so at most one is checked. For example, Exclude with
			// assay A in "S" gives "#constrain - S(A);".
			if(RB_Conserve.Checked)
				Sb.Append("+");
			else if(RB_Exclude.Checked)
				Sb.Append("-");
			else if(RB_MoreThan.Checked){
				Sb.Append(">");
				Sb.Append((int)NUD_MT.Value);
			}
			else if(RB_LessThan.Checked){
				Sb.Append("<");
				Sb.Append((int)NUD_LT.Value);
			}
			else if(RB_Between.Checked){
				// A between rule has no leading symbol, just "From-To" such as "2-5", so the lower
				// bound is written first; From is not checked against To.
				Sb.Append((int)NUD_From.Value);
				Sb.Append("-");
				Sb.Append((int)NUD_To.Value);
			}
			Sb.Append(" ");
			// The name is not checked, so an empty box gives a directive such as "#constrain +
			// (A);".
			Sb.Append(TB_SubsetName.Text.Trim());
			Sb.Append("(");
			string[] Selected=LV_Assays.SelectedStrings;
			Sb.Append(ZALTERO.Functions.ToString(Selected,","));
			Sb.Append(");");
			return Sb.ToString();
		}

		#region Events
		private void LL_Add_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			LB_Constraints.Items.Add(GetConstraint());
			// The suggested name advances after every add, even if the user typed a custom name.
			counter++;
			TB_SubsetName.Text="Subset"+counter;
		}

		/// <summary>
		/// The counter is not reset here, so names keep climbing after a clear.
		/// </summary>
		private void LL_Clear_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			LB_Constraints.Items.Clear();
		}

		private void LL_Remove_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Items.Remove deletes the first entry equal to the selection, so with two identical
			// directives the earlier one goes even if the later one was selected.
			LB_Constraints.Items.Remove(LB_Constraints.SelectedItem);
		}

		#endregion


		#region enable buttons
		private void LV_Assays_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Add is enabled only while at least one assay is selected, so an added directive
			// never has an empty assay list.
			LL_Add.Enabled=(LV_Assays.SelectedIndices.Count>0);
		}


		private void LB_Constraints_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Remove is enabled only while an entry is selected.
			LL_Remove.Enabled=(LB_Constraints.SelectedIndices.Count>0);
		}
		#endregion





	}
}
