using System;
using System.Windows.Forms;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Chooses one item of the given types among the projects of a solution; FullName is "Project.Item".
	/// </summary>
	public class ChooseObjectDialog : StandardDialog
	{
		private ListBox LB_Objects;

		public ChooseObjectDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.LB_Objects = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// LB_Objects
			// 
			this.LB_Objects.HorizontalScrollbar = true;
			this.LB_Objects.Location = new System.Drawing.Point(8, 8);
			this.LB_Objects.Name = "LB_Objects";
			this.LB_Objects.Size = new System.Drawing.Size(354, 238);
			this.LB_Objects.TabIndex = 0;
			this.LB_Objects.SelectedIndexChanged += new System.EventHandler(this.LB_Objects_SelectedIndexChanged);
			this.LB_Objects.DoubleClick += new System.EventHandler(this.LB_Objects_DoubleClick);
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Location = new System.Drawing.Point(192, 256);
			// 
			// B_Cancel
			// 
			this.B_Cancel.Location = new System.Drawing.Point(282, 256);
			// 
			// ChooseObjectDialog
			// 
			this.ClientSize = new System.Drawing.Size(370, 288);
			this.Controls.Add(this.LB_Objects);
			this.Name = "ChooseObjectDialog";
			this.Text = "Choose an object";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Lists the items of these types of every project of the solution.
		/// </summary>
		public void SetData(Solution solution, string[] types)
		{
			LB_Objects.BeginUpdate();
			LB_Objects.Items.Clear();
			foreach(Project project in solution)
				foreach(PItem item in project.Items.GetByType(types))
					LB_Objects.Items.Add(project.Name + "." + item.Name);
			LB_Objects.EndUpdate();
		}

		/// <summary>
		/// The chosen item as "Project.Item", or null.
		/// </summary>
		public string FullName
		{
			get { return LB_Objects.SelectedItem == null ? null : LB_Objects.SelectedItem.ToString(); }
		}

		private void LB_Objects_SelectedIndexChanged(object sender, EventArgs e)
		{
			B_OK.Enabled = LB_Objects.SelectedIndex >= 0;
		}

		private void LB_Objects_DoubleClick(object sender, EventArgs e)
		{
			if(LB_Objects.SelectedIndex >= 0)
				DialogResult = DialogResult.OK;
		}
	}
}
