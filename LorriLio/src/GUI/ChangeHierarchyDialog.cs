/*
 * Lets the user replace the level-2 and level-3 grouping columns of a PGData with the current
 * column, a non-numeric trait, or a generated "default" column. MyInit fills the level-2 list.
 * Each level-2 choice rebuilds the level-3 list so that it offers only columns that pass
 * Grouping.IsHierarchical against the level-2 column. AcceptNewGrouping then turns both choices
 * into string arrays and passes them to SetGrouping.
 */
namespace LorriLio.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZALTERO.GUI;
	using ZALTERO.Collections;

	public class ChangeHierarchyDialog : StandardDialog
	{
		PGData pgd;
		private ZALTERO.GUI.JComboBox CB_Level2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private ZALTERO.GUI.JComboBox CB_Level3;

		/// <summary>
		/// Encodes the level-2 choice. Item 0 gives -1 for the current column, the last item gives
		/// -2 for generate, and anything else gives the trait index found by name. The name lookup
		/// is needed because numeric traits are left out of the list, so list positions do not
		/// match trait indices.
		/// </summary>
		int Level2Index
		{
			get
			{
				int index=CB_Level2.SelectedIndex;
				if(index==0)
					return -1;
				else if(index==CB_Level2.Items.Count-1)
					return -2;
				else
					return pgd.Traits.IndexOfTrait(CB_Level2.SelectedString);
			}
		}
		/// <summary>
		/// The last item is checked first. If the list holds only "(generate)", index 0 is also the
		/// last item and maps to -2. Item 0 means -1 only when its text is "(current)", because
		/// that entry is added only when the current level-3 column passes the check.
		/// </summary>
		int Level3Index
		{
			get
			{
				int index=CB_Level3.SelectedIndex;
				if(index==CB_Level3.Items.Count-1)
					return -2;
				else if (index==0 && CB_Level3.SelectedString=="(current)")
					return -1;
				else
					return pgd.Traits.IndexOfTrait(CB_Level3.SelectedString);
			}
		}
		

		/// <summary>
		/// Returns false and changes nothing when both levels stay current. Otherwise it builds
		/// each level's column, with -2 producing AssayNo "default" values, applies both columns
		/// with SetGrouping and returns true.
		/// </summary>
		public bool AcceptNewGrouping()
		{
			if(Level2Index==-1 && Level3Index==-1)
				return false;
			else
			{
				string[] c2,c3;
				int i2=Level2Index;
				int i3=Level3Index;
				if(i2==-1)
					c2 = pgd.Grouping.GetLevel2Column().ToStringArray();
				else if(i2==-2)
					c2 = ZALTERO.Functions.New(pgd.AssayNo, "default");
				else
					c2 = pgd.Traits.GetTraitStringArray(i2);

				if(i3==-1)
					c3 = pgd.Grouping.GetLevel3Column().ToStringArray();
				else if(i3==-2)
					c3 = ZALTERO.Functions.New(pgd.AssayNo, "default");
				else
					c3 = pgd.Traits.GetTraitStringArray(i3);
				
				pgd.SetGrouping(c2,c3);
				return true;
			}
		}

		private System.ComponentModel.IContainer components = null;

		public ChangeHierarchyDialog(PGData pgd)
		{
			InitializeComponent();
			this.pgd=pgd;
			MyInit();
		}
		public ChangeHierarchyDialog()
		{
			InitializeComponent();
			
		}
		/// <summary>
		/// Needs pgd to be set already. Setting SelectedIndex to 0 raises
		/// CB_Level2_SelectedIndexChanged, which reads pgd to fill CB_Level3.
		/// </summary>
		private void MyInit()
		{
			StringList list = new StringList();
			list.Add("(current)");
			int n = pgd.Traits.TraitNo;
			for(int i=0;i<n;i++)
			{
				if(pgd.Traits.IsNumeric(i))
					continue;
				else
					list.Add(pgd.Traits.GetTraitName(i));
			}
			list.Add("(generate)");
			CB_Level2.SetItems(list.ToArray());
			CB_Level2.SelectedIndex=0;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.CB_Level2 = new ZALTERO.GUI.JComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.CB_Level3 = new ZALTERO.GUI.JComboBox();
			this.SuspendLayout();
			// 
			// B_OK
			// 
			this.B_OK.Location = new System.Drawing.Point(16, 128);
			this.B_OK.Visible = true;
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(104, 128);
			this.B_Cancel.Visible = true;
			// 
			// CB_Level2
			// 
			this.CB_Level2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Level2.Items.AddRange(new object[] {
														   "(generate)"});
			this.CB_Level2.Location = new System.Drawing.Point(32, 32);
			this.CB_Level2.Name = "CB_Level2";
			this.CB_Level2.SelectedString = null;
			this.CB_Level2.Size = new System.Drawing.Size(121, 21);
			this.CB_Level2.TabIndex = 5;
			this.CB_Level2.SelectedIndexChanged += new System.EventHandler(this.CB_Level2_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 23);
			this.label3.TabIndex = 3;
			this.label3.Text = "Choose Level-2 column ";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(32, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(144, 23);
			this.label4.TabIndex = 2;
			this.label4.Text = "Choose Level-3 column ";
			// 
			// CB_Level3
			// 
			this.CB_Level3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Level3.Items.AddRange(new object[] {
														   "(generate)"});
			this.CB_Level3.Location = new System.Drawing.Point(32, 88);
			this.CB_Level3.Name = "CB_Level3";
			this.CB_Level3.SelectedString = null;
			this.CB_Level3.Size = new System.Drawing.Size(121, 21);
			this.CB_Level3.TabIndex = 4;
			// 
			// ChangeHierarchyDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(194, 159);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.CB_Level2,
																		  this.label3,
																		  this.label4,
																		  this.CB_Level3,
																		  this.B_OK,
																		  this.B_Cancel});
			this.Name = "ChangeHierarchyDialog";
			this.Text = "Change Hierarchy";
			this.ResumeLayout(false);

		}
		#endregion

		private void CB_Level2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			StringList list = new StringList();
			
			string[] s3, s2;
			s3=pgd.Grouping.GetLevel3Column().ToStringArray();
			int index=Level2Index;
			if(index==-1)
				s2=pgd.Grouping.GetLevel2Column().ToStringArray();
			else if(index==-2)
				s2=ZALTERO.Functions.New(pgd.AssayNo, "default");
			else
			{
				index = pgd.Traits.IndexOfTrait(CB_Level2.SelectedString);
				s2=pgd.Traits.GetTraitStringArray(index);
			}

			if(Grouping.IsHierarchical(s3,s2))
				list.Add("(current)");

			int n = pgd.Traits.TraitNo;
			for(int i=0;i<n;i++)
			{
				// Numeric traits are skipped, and so is the trait already used for level 2. When
				// index is -1 or -2, no trait is skipped on that account.
				if(pgd.Traits.IsNumeric(i) || i==index)
					continue;

				s3=pgd.Traits.GetTraitStringArray(i);
								
				if(Grouping.IsHierarchical(s3,s2))
					list.Add(pgd.Traits.GetTraitName(i));
			}
			list.Add("(generate)");
			CB_Level3.SetItems(list.ToArray());
			CB_Level3.SelectedIndex=0;
		}
	}
}
