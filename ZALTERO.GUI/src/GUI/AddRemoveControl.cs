/*
 * Provides a two-list picker: a source and a destination list box, each allowing multiple
 * selections, with four buttons that move either the selected items or all items from one side to
 * the other. Every move, and every selection change in either list, ends by calling ControlLogic,
 * which enables each button only when it has something to act on. Callers fill or read each side
 * as a string array through SourceList and DestinationList, and can relabel both sides.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALTERO.GUI {
	public class AddRemoveControl : System.Windows.Forms.UserControl {
		protected System.Windows.Forms.Button B_AddAll;
		protected System.Windows.Forms.Button B_Remove;
		protected System.Windows.Forms.Button B_RemoveAll;
		protected System.Windows.Forms.Button B_Add;
		protected JListBox LB_Destination;
		protected JListBox LB_Source;
		protected System.Windows.Forms.Label L_Destination;
		protected System.Windows.Forms.Label L_Source;
		protected System.Windows.Forms.GroupBox GB_AddRemove;

		public void ClearSelections() {
			LB_Source.ClearSelected();
			LB_Destination.ClearSelected();
		}

		#region Properties
		public string	SourceLabel {
			get { return L_Source.Text; }
			set { L_Source.Text = value; }
		}
		public string	DestinationLabel {
			get { return L_Destination.Text; }
			set { L_Destination.Text = value; }
		}

		[System.ComponentModel.Category("Data")]
		[System.ComponentModel.Description("Get/Set the source data")]
		public string[]	SourceList {
			get	{ return ZALTERO.Functions.ToStringArray(LB_Source.Items); }
			// Replaces the whole list rather than merging into it, and BeginUpdate and EndUpdate
			// keep the box from redrawing after each added item. Button states are not recomputed
			// here, so they catch up at the next click or selection change.
			set {
				LB_Source.BeginUpdate();
				LB_Source.Items.Clear();
				LB_Source.Items.AddRange(value);
				LB_Source.EndUpdate();
			}
		}

		[System.ComponentModel.Category("Data")]
		[System.ComponentModel.Description("Destination list data")]
		public string[] DestinationList {
			get { return ZALTERO.Functions.ToStringArray(LB_Destination.Items); }
			set {
				LB_Destination.BeginUpdate();
				LB_Destination.Items.Clear();
				LB_Destination.Items.AddRange(value);
				LB_Destination.EndUpdate();
			}
		}
		#endregion Properties

		public AddRemoveControl() {
			InitializeComponent();
		}


		protected override void Dispose( bool disposing ) {
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.L_Destination = new System.Windows.Forms.Label();
			this.B_Add = new System.Windows.Forms.Button();
			this.B_RemoveAll = new System.Windows.Forms.Button();
			this.B_AddAll = new System.Windows.Forms.Button();
			this.L_Source = new System.Windows.Forms.Label();
			this.LB_Source = new ZALTERO.GUI.JListBox();
			this.LB_Destination = new ZALTERO.GUI.JListBox();
			this.GB_AddRemove = new System.Windows.Forms.GroupBox();
			this.B_Remove = new System.Windows.Forms.Button();
			this.GB_AddRemove.SuspendLayout();
			this.SuspendLayout();
			// 
			// L_Destination
			// 
			this.L_Destination.Location = new System.Drawing.Point(228, 13);
			this.L_Destination.Name = "L_Destination";
			this.L_Destination.Size = new System.Drawing.Size(148, 16);
			this.L_Destination.TabIndex = 1;
			this.L_Destination.Text = "Destination";
			// 
			// B_Add
			// 
			this.B_Add.Location = new System.Drawing.Point(175, 62);
			this.B_Add.Name = "B_Add";
			this.B_Add.Size = new System.Drawing.Size(38, 24);
			this.B_Add.TabIndex = 3;
			this.B_Add.Text = "->";
			this.B_Add.Click += new System.EventHandler(this.B_Add_Click);
			// 
			// B_RemoveAll
			// 
			this.B_RemoveAll.Location = new System.Drawing.Point(175, 158);
			this.B_RemoveAll.Name = "B_RemoveAll";
			this.B_RemoveAll.Size = new System.Drawing.Size(38, 24);
			this.B_RemoveAll.TabIndex = 3;
			this.B_RemoveAll.Text = "<<-";
			this.B_RemoveAll.Click += new System.EventHandler(this.B_RemoveAll_Click);
			// 
			// B_AddAll
			// 
			this.B_AddAll.Location = new System.Drawing.Point(175, 94);
			this.B_AddAll.Name = "B_AddAll";
			this.B_AddAll.Size = new System.Drawing.Size(38, 24);
			this.B_AddAll.TabIndex = 1;
			this.B_AddAll.Text = "->>";
			this.B_AddAll.Click += new System.EventHandler(this.B_AddAll_Click);
			// 
			// L_Source
			// 
			this.L_Source.Location = new System.Drawing.Point(8, 14);
			this.L_Source.Name = "L_Source";
			this.L_Source.Size = new System.Drawing.Size(152, 16);
			this.L_Source.TabIndex = 0;
			this.L_Source.Text = "Source";
			// 
			// LB_Source
			// 
			this.LB_Source.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.LB_Source.HorizontalScrollbar = true;
			this.LB_Source.Location = new System.Drawing.Point(8, 32);
			this.LB_Source.Name = "LB_Source";
			this.LB_Source.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.LB_Source.Size = new System.Drawing.Size(152, 173);
			this.LB_Source.TabIndex = 2;
			this.LB_Source.SelectedIndexChanged += new System.EventHandler(this.LB_Source_SelectedIndexChanged);
			// 
			// LB_Destination
			// 
			this.LB_Destination.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.LB_Destination.HorizontalScrollbar = true;
			this.LB_Destination.Location = new System.Drawing.Point(227, 32);
			this.LB_Destination.Name = "LB_Destination";
			this.LB_Destination.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.LB_Destination.Size = new System.Drawing.Size(152, 173);
			this.LB_Destination.TabIndex = 1;
			this.LB_Destination.SelectedIndexChanged += new System.EventHandler(this.LB_Destination_SelectedIndexChanged);
			// 
			// GB_AddRemove
			// 
			this.GB_AddRemove.Controls.Add(this.B_AddAll);
			this.GB_AddRemove.Controls.Add(this.B_Remove);
			this.GB_AddRemove.Controls.Add(this.B_RemoveAll);
			this.GB_AddRemove.Controls.Add(this.B_Add);
			this.GB_AddRemove.Controls.Add(this.LB_Destination);
			this.GB_AddRemove.Controls.Add(this.LB_Source);
			this.GB_AddRemove.Controls.Add(this.L_Destination);
			this.GB_AddRemove.Controls.Add(this.L_Source);
			this.GB_AddRemove.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GB_AddRemove.Location = new System.Drawing.Point(5, 5);
			this.GB_AddRemove.Name = "GB_AddRemove";
			this.GB_AddRemove.Size = new System.Drawing.Size(390, 214);
			this.GB_AddRemove.TabIndex = 0;
			this.GB_AddRemove.TabStop = false;
			// 
			// B_Remove
			// 
			this.B_Remove.Location = new System.Drawing.Point(175, 126);
			this.B_Remove.Name = "B_Remove";
			this.B_Remove.Size = new System.Drawing.Size(38, 24);
			this.B_Remove.TabIndex = 2;
			this.B_Remove.Text = "<-";
			this.B_Remove.Click += new System.EventHandler(this.B_Remove_Click);
			// 
			// AddRemoveControl
			// 
			this.Controls.Add(this.GB_AddRemove);
			this.DockPadding.All = 5;
			this.Name = "AddRemoveControl";
			this.Size = new System.Drawing.Size(400, 224);
			this.GB_AddRemove.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void B_RemoveAll_Click(object sender, System.EventArgs e) {
			// Move all of the items over.
			LB_Source.Items.AddRange(LB_Destination.Items);
			LB_Destination.Items.Clear();
			ControlLogic();
		}

		private void LB_Destination_SelectedIndexChanged(object sender, System.EventArgs e) {
			ControlLogic();
		}

		private void B_AddAll_Click(object sender, System.EventArgs e) {
			LB_Destination.Items.AddRange(LB_Source.Items);
			LB_Source.Items.Clear();
			ControlLogic();
		}

		private void LB_Source_SelectedIndexChanged(object sender, System.EventArgs e) {
			ControlLogic();
		}

		private void B_Remove_Click(object sender, System.EventArgs e) {
			// Get the selected items.
			string[] items = Functions.ToStringArray(LB_Destination.SelectedItems);

			// Remove the destination items, add the source.
			LB_Source.Items.AddRange(items);
			foreach(string item in items)
				LB_Destination.Items.Remove(item);

			ControlLogic();
		}

		private void B_Add_Click(object sender, System.EventArgs e) {
			// Get the selected items.
			string[] items = Functions.ToStringArray(LB_Source.SelectedItems);

			// Add the destination items, remove them from the source.
			LB_Destination.Items.AddRange(items);
			foreach(string item in items)
				LB_Source.Items.Remove(item);

			ControlLogic();
		}

		/// <summary>
		/// Sets each button from the current counts and selections. For example, with three source
		/// items and none selected, Add All is enabled but Add stays disabled until an item is
		/// picked.
		/// </summary>
		private void ControlLogic() {
			// Adding All button is only enabled with source items.
			if (LB_Source.Items.Count > 0)
				B_AddAll.Enabled = true;
			else
				B_AddAll.Enabled = false;

			// Same goes with Removing All
			if (LB_Destination.Items.Count > 0)
				B_RemoveAll.Enabled = true;
			else
				B_RemoveAll.Enabled = false;

			// Only enabled Add if source items are selected.
			if(LB_Source.SelectedIndices.Count > 0)
				B_Add.Enabled = true;
			else
				B_Add.Enabled = false;

			// Same for remove.
			if(LB_Destination.SelectedIndices.Count > 0)
				B_Remove.Enabled = true;
			else
				B_Remove.Enabled = false;
		}
	}
}
