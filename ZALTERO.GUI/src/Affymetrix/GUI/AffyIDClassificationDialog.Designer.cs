namespace ZALTERO.Affymetrix.GUI
{
	public class AffyIDClassificationDialog : ZALTERO.GUI.AnalysisDialog
	{
        private System.Windows.Forms.GroupBox GB_General;
        private ZALTERO.GUI.JListBox LB_ChipTypes;
        private System.Windows.Forms.GroupBox GB_ChipTypes;
        private System.Windows.Forms.RadioButton RB_ClassifyList;
        private System.Windows.Forms.RadioButton RB_ClassifyChip;
        private System.Windows.Forms.ComboBox CB_AffyList;
        private System.Windows.Forms.RadioButton RB_Level1;
        private System.Windows.Forms.RadioButton RB_Level2;
        private System.Windows.Forms.RadioButton RB_Level3;
        private System.Windows.Forms.RadioButton RB_Level4;
        private System.Windows.Forms.RadioButton RB_TerminalLevel;
        private System.Windows.Forms.RadioButton RB_Level5;
        private System.Windows.Forms.CheckBox KB_Process;
        private System.Windows.Forms.CheckBox KB_Function;
        private System.Windows.Forms.CheckBox KB_Component;
        protected ZALTERO.GUI.JComboBox CB_Folder;
		protected System.Windows.Forms.CheckBox KB_ViewResult;
		protected System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox GB_GO;
		private System.Windows.Forms.GroupBox GB_GOLevel;
		private System.Windows.Forms.GroupBox GB_Option;
		private System.Windows.Forms.RadioButton RB_ByGO;
		private System.Windows.Forms.RadioButton RB_ByPathway;
		private System.Windows.Forms.LinkLabel LL_UpdateGO;


		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AffyIDClassificationDialog()
		{
			InitializeComponent();
		}

		public AffyIDClassificationDialog(ZALTERO.Projects.Project project, ZALTERO.GUI.Options options)
			: base(project, options, "AffyIDClassification", false)
		{
			InitializeComponent();
		}

		public override bool ViewResult
		{
			get { return this.KB_ViewResult.Checked; }
		}

		protected override ZALTERO.Projects.Job GetJob()
		{
			ZALTERO.Collections.Dictionary dic = this.options.GetDictionary("AffyIDClassification");
			dic.Add("ClassifyList", this.RB_ClassifyList.Checked);
			dic.Add("ByGO", this.RB_ByGO.Checked);
			dic.Add("Process", this.KB_Process.Checked);
			dic.Add("Function", this.KB_Function.Checked);
			dic.Add("Component", this.KB_Component.Checked);
			if (this.RB_Level1.Checked)
				dic.Add("Level", 1);
			else if (this.RB_Level2.Checked)
				dic.Add("Level", 2);
			else if (this.RB_Level3.Checked)
				dic.Add("Level", 3);
			else if (this.RB_Level4.Checked)
				dic.Add("Level", 4);
			else if (this.RB_Level5.Checked)
				dic.Add("Level", 5);
			else if (this.RB_TerminalLevel.Checked)
				dic.Add("Level", -1);
			dic.Add("ChipType", this.LB_ChipTypes.SelectedItem.ToString());
			ZALTERO.Projects.IAnalysis ia = new AffyIDClassification();
			ia.SetContext(this.RB_ClassifyList.Checked ? this.project[this.CB_AffyList.SelectedItem.ToString()] : null, dic);
			return ZALTERO.Projects.Job.New(ia);
		}

		private void MyInit()
		{
			if (this.project == null)
				return;

			CB_Folder.BeginUpdate();
			CB_Folder.Items.Clear();
			foreach (ZALTERO.Projects.PFolder f in this.project.Folders)
				CB_Folder.Items.Add(f.Name);
			CB_Folder.SelectedIndex = -1;
			CB_Folder.EndUpdate();

			string[] annotations = Cdf.GetAllAnnotations();
			ZALTERO.GUI.UIFunctions.SetItems(this.LB_ChipTypes, annotations);

			ZALTERO.Projects.PItem[] items = this.project.Items.GetByType("List");
			ZALTERO.GUI.UIFunctions.SetItems(this.CB_AffyList, Functions.ToStringArray(items));
			if (items.Length > 0) this.CB_AffyList.SelectedIndex = 0;
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.GB_General = new System.Windows.Forms.GroupBox();
			this.CB_AffyList = new System.Windows.Forms.ComboBox();
			this.RB_ClassifyList = new System.Windows.Forms.RadioButton();
			this.RB_ClassifyChip = new System.Windows.Forms.RadioButton();
			this.LB_ChipTypes = new ZALTERO.GUI.JListBox();
			this.GB_ChipTypes = new System.Windows.Forms.GroupBox();
			this.GB_GO = new System.Windows.Forms.GroupBox();
			this.KB_Process = new System.Windows.Forms.CheckBox();
			this.KB_Function = new System.Windows.Forms.CheckBox();
			this.KB_Component = new System.Windows.Forms.CheckBox();
			this.GB_GOLevel = new System.Windows.Forms.GroupBox();
			this.RB_Level1 = new System.Windows.Forms.RadioButton();
			this.RB_Level2 = new System.Windows.Forms.RadioButton();
			this.RB_Level3 = new System.Windows.Forms.RadioButton();
			this.RB_Level4 = new System.Windows.Forms.RadioButton();
			this.RB_TerminalLevel = new System.Windows.Forms.RadioButton();
			this.RB_Level5 = new System.Windows.Forms.RadioButton();
			this.CB_Folder = new ZALTERO.GUI.JComboBox();
			this.KB_ViewResult = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.GB_Option = new System.Windows.Forms.GroupBox();
			this.LL_UpdateGO = new System.Windows.Forms.LinkLabel();
			this.RB_ByGO = new System.Windows.Forms.RadioButton();
			this.RB_ByPathway = new System.Windows.Forms.RadioButton();
			this.TP_First.SuspendLayout();
			this.GB_General.SuspendLayout();
			this.GB_ChipTypes.SuspendLayout();
			this.GB_GO.SuspendLayout();
			this.GB_GOLevel.SuspendLayout();
			this.GB_Option.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Name = "tabControl";
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.GB_Option);
			this.TP_First.Controls.Add(this.CB_Folder);
			this.TP_First.Controls.Add(this.KB_ViewResult);
			this.TP_First.Controls.Add(this.label2);
			this.TP_First.Controls.Add(this.GB_GO);
			this.TP_First.Controls.Add(this.GB_ChipTypes);
			this.TP_First.Controls.Add(this.GB_General);
			this.TP_First.Controls.Add(this.GB_GOLevel);
			this.TP_First.Name = "TP_First";
			this.TP_First.Text = "General";
			// 
			// loggerViewer
			// 
			this.loggerViewer.Name = "loggerViewer";
			// 
			// B_Submit
			// 
			this.B_Submit.Enabled = false;
			this.B_Submit.Name = "B_Submit";
			// 
			// B_Pause
			//
			this.B_Pause.Name = "B_Pause";
			// 
			// B_Log
			// 
			this.B_Log.Name = "B_Log";
			this.B_Log.Text = ">> Show log";
			// 
			// LL_ToolTip
			// 
			this.LL_ToolTip.Name = "LL_ToolTip";
			// 
			// B_Close
			// 
			this.B_Close.Name = "B_Close";
			// 
			// GB_General
			// 
			this.GB_General.Controls.Add(this.CB_AffyList);
            this.GB_General.Controls.Add(this.RB_ClassifyList);
            this.GB_General.Controls.Add(this.RB_ClassifyChip);
			this.GB_General.Location = new System.Drawing.Point(8, 8);
			this.GB_General.Name = "GB_General";
			this.GB_General.Size = new System.Drawing.Size(216, 104);
			this.GB_General.TabIndex = 0;
			this.GB_General.TabStop = false;
			this.GB_General.Text = "Type";
			// 
			// CB_AffyList
			// 
			this.CB_AffyList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_AffyList.Location = new System.Drawing.Point(24, 48);
			this.CB_AffyList.Name = "CB_AffyList";
			this.CB_AffyList.Size = new System.Drawing.Size(184, 21);
			this.CB_AffyList.TabIndex = 1;
			this.CB_AffyList.SelectedIndexChanged += new System.EventHandler(this.CB_AffyList_SelectedIndexChanged);
			// 
			// RB_ClassifyList
			// 
			this.RB_ClassifyList.Checked = true;
			this.RB_ClassifyList.Location = new System.Drawing.Point(11, 17);
			this.RB_ClassifyList.Name = "RB_ClassifyList";
			this.RB_ClassifyList.Size = new System.Drawing.Size(197, 24);
			this.RB_ClassifyList.TabIndex = 0;
			this.RB_ClassifyList.TabStop = true;
			this.RB_ClassifyList.Text = "Classify an Affy ID list";
			this.RB_ClassifyList.CheckedChanged += new System.EventHandler(this.RB_ClassifyList_CheckedChanged);
			// 
			// RB_ClassifyChip
			// 
			this.RB_ClassifyChip.Location = new System.Drawing.Point(12, 72);
			this.RB_ClassifyChip.Name = "RB_ClassifyChip";
			this.RB_ClassifyChip.Size = new System.Drawing.Size(196, 24);
			this.RB_ClassifyChip.TabIndex = 0;
			this.RB_ClassifyChip.Text = "Classify an Affy chip type";
			this.RB_ClassifyChip.CheckedChanged += new System.EventHandler(this.RB_ClassifyChip_CheckedChanged);
            // 
            // LB_ChipTypes
            // 
            this.LB_ChipTypes.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.LB_ChipTypes.Cursor = System.Windows.Forms.Cursors.Default;
            this.LB_ChipTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_ChipTypes.Location = new System.Drawing.Point(3, 16);
            this.LB_ChipTypes.Name = "LB_ChipTypes";
            this.LB_ChipTypes.Size = new System.Drawing.Size(210, 95);
            this.LB_ChipTypes.TabIndex = 1;
            this.LB_ChipTypes.SelectedIndexChanged += new System.EventHandler(this.LB_ChipTypes_SelectedIndexChanged);
            // 
            // GB_ChipTypes
            // 
            this.GB_ChipTypes.Controls.Add(this.LB_ChipTypes);
			this.GB_ChipTypes.Location = new System.Drawing.Point(8, 112);
			this.GB_ChipTypes.Name = "GB_ChipTypes";
			this.GB_ChipTypes.Size = new System.Drawing.Size(216, 120);
			this.GB_ChipTypes.TabIndex = 2;
			this.GB_ChipTypes.TabStop = false;
			this.GB_ChipTypes.Text = "Chip Types";
			// 
			// GB_GO
			// 
			this.GB_GO.Controls.Add(this.KB_Process);
			this.GB_GO.Controls.Add(this.KB_Function);
            this.GB_GO.Controls.Add(this.KB_Component);
			this.GB_GO.Location = new System.Drawing.Point(232, 99);
			this.GB_GO.Name = "GB_GO";
			this.GB_GO.Size = new System.Drawing.Size(224, 93);
			this.GB_GO.TabIndex = 3;
			this.GB_GO.TabStop = false;
			this.GB_GO.Text = "Gene Ontology";
			// 
			// KB_Process
			// 
			this.KB_Process.Checked = true;
			this.KB_Process.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Process.Location = new System.Drawing.Point(10, 18);
			this.KB_Process.Name = "KB_Process";
			this.KB_Process.Size = new System.Drawing.Size(200, 24);
			this.KB_Process.TabIndex = 0;
			this.KB_Process.Text = "Biological Process";
			// 
			// KB_Function
			// 
			this.KB_Function.Checked = true;
			this.KB_Function.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Function.Location = new System.Drawing.Point(10, 40);
			this.KB_Function.Name = "KB_Function";
			this.KB_Function.Size = new System.Drawing.Size(200, 24);
			this.KB_Function.TabIndex = 0;
			this.KB_Function.Text = "Molecular Function";
			// 
			// KB_Component
			// 
			this.KB_Component.Checked = true;
			this.KB_Component.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_Component.Location = new System.Drawing.Point(10, 64);
			this.KB_Component.Name = "KB_Component";
			this.KB_Component.Size = new System.Drawing.Size(200, 24);
			this.KB_Component.TabIndex = 0;
			this.KB_Component.Text = "Cellular Component";
			// 
			// GB_GOLevel
			// 
			this.GB_GOLevel.Controls.Add(this.RB_Level1);
			this.GB_GOLevel.Controls.Add(this.RB_Level2);
			this.GB_GOLevel.Controls.Add(this.RB_Level3);
			this.GB_GOLevel.Controls.Add(this.RB_Level4);
            this.GB_GOLevel.Controls.Add(this.RB_TerminalLevel);
			this.GB_GOLevel.Controls.Add(this.RB_Level5);
			this.GB_GOLevel.Location = new System.Drawing.Point(232, 194);
			this.GB_GOLevel.Name = "GB_GOLevel";
			this.GB_GOLevel.Size = new System.Drawing.Size(224, 96);
			this.GB_GOLevel.TabIndex = 3;
			this.GB_GOLevel.TabStop = false;
			this.GB_GOLevel.Text = "Level";
			// 
			// RB_Level1
			// 
			this.RB_Level1.Location = new System.Drawing.Point(10, 17);
			this.RB_Level1.Name = "RB_Level1";
			this.RB_Level1.Size = new System.Drawing.Size(94, 24);
			this.RB_Level1.TabIndex = 0;
			this.RB_Level1.Text = "Level 1";
			// 
			// RB_Level2
			// 
			this.RB_Level2.Location = new System.Drawing.Point(112, 16);
			this.RB_Level2.Name = "RB_Level2";
			this.RB_Level2.Size = new System.Drawing.Size(88, 24);
			this.RB_Level2.TabIndex = 0;
			this.RB_Level2.Text = "Level 2";
			// 
			// RB_Level3
			// 
			this.RB_Level3.Checked = true;
			this.RB_Level3.Location = new System.Drawing.Point(10, 40);
			this.RB_Level3.Name = "RB_Level3";
			this.RB_Level3.Size = new System.Drawing.Size(62, 24);
			this.RB_Level3.TabIndex = 0;
			this.RB_Level3.TabStop = true;
			this.RB_Level3.Text = "Level 3";
			// 
			// RB_Level4
			// 
			this.RB_Level4.Location = new System.Drawing.Point(112, 40);
			this.RB_Level4.Name = "RB_Level4";
			this.RB_Level4.Size = new System.Drawing.Size(78, 24);
			this.RB_Level4.TabIndex = 0;
			this.RB_Level4.Text = "Level 4";
			// 
			// RB_TerminalLevel
			// 
			this.RB_TerminalLevel.Location = new System.Drawing.Point(112, 64);
			this.RB_TerminalLevel.Name = "RB_TerminalLevel";
			this.RB_TerminalLevel.Size = new System.Drawing.Size(96, 24);
			this.RB_TerminalLevel.TabIndex = 0;
			this.RB_TerminalLevel.Text = "Terminal node";
			// 
			// RB_Level5
			// 
			this.RB_Level5.Location = new System.Drawing.Point(10, 64);
			this.RB_Level5.Name = "RB_Level5";
			this.RB_Level5.Size = new System.Drawing.Size(70, 24);
			this.RB_Level5.TabIndex = 0;
			this.RB_Level5.Text = "Level 5";
			// 
			// CB_Folder
			// 
			this.CB_Folder.Location = new System.Drawing.Point(111, 242);
            this.CB_Folder.Name = "CB_Folder";
            this.CB_Folder.SelectedString = null;
            this.CB_Folder.Size = new System.Drawing.Size(112, 21);
			this.CB_Folder.TabIndex = 10;
			// 
			// KB_ViewResult
			// 
			this.KB_ViewResult.Checked = true;
			this.KB_ViewResult.CheckState = System.Windows.Forms.CheckState.Checked;
			this.KB_ViewResult.Location = new System.Drawing.Point(16, 264);
			this.KB_ViewResult.Name = "KB_ViewResult";
			this.KB_ViewResult.Size = new System.Drawing.Size(198, 24);
			this.KB_ViewResult.TabIndex = 9;
			this.KB_ViewResult.Text = "View results";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(15, 244);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 23);
			this.label2.TabIndex = 8;
			this.label2.Text = "Result folder";
			// 
			// GB_Option
			// 
			this.GB_Option.Controls.Add(this.LL_UpdateGO);
			this.GB_Option.Controls.Add(this.RB_ByGO);
			this.GB_Option.Controls.Add(this.RB_ByPathway);
			this.GB_Option.Location = new System.Drawing.Point(232, 8);
			this.GB_Option.Name = "GB_Option";
			this.GB_Option.Size = new System.Drawing.Size(224, 88);
			this.GB_Option.TabIndex = 11;
			this.GB_Option.TabStop = false;
			this.GB_Option.Text = "General";
			// 
			// LL_UpdateGO
			// 
			this.LL_UpdateGO.Location = new System.Drawing.Point(27, 63);
			this.LL_UpdateGO.Name = "LL_UpdateGO";
			this.LL_UpdateGO.Size = new System.Drawing.Size(182, 16);
			this.LL_UpdateGO.TabIndex = 1;
			this.LL_UpdateGO.TabStop = true;
			this.LL_UpdateGO.Text = "Update gene ontology from online";
			this.LL_UpdateGO.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_UpdateGO_LinkClicked);
			// 
			// RB_ByGO
			// 
			this.RB_ByGO.Checked = true;
			this.RB_ByGO.Location = new System.Drawing.Point(11, 39);
			this.RB_ByGO.Name = "RB_ByGO";
			this.RB_ByGO.Size = new System.Drawing.Size(160, 24);
			this.RB_ByGO.TabIndex = 0;
			this.RB_ByGO.TabStop = true;
			this.RB_ByGO.Text = "Classify by gene ontology";
			this.RB_ByGO.CheckedChanged += new System.EventHandler(this.RB_ByGO_CheckedChanged);
			// 
			// RB_ByPathway
			// 
			this.RB_ByPathway.Location = new System.Drawing.Point(11, 16);
			this.RB_ByPathway.Name = "RB_ByPathway";
			this.RB_ByPathway.Size = new System.Drawing.Size(176, 24);
			this.RB_ByPathway.TabIndex = 0;
			this.RB_ByPathway.Text = "Classify by pathway";
			this.RB_ByPathway.CheckedChanged += new System.EventHandler(this.RB_ByPathway_CheckedChanged);
			// 
			// AffyIDClassificationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 366);
			this.Name = "AffyIDClassificationDialog";
			this.Text = "Affymetrix Classification";
			this.Load += new System.EventHandler(this.AffyIDClassificationDialog_Load);
			this.TP_First.ResumeLayout(false);
			this.GB_General.ResumeLayout(false);
			this.GB_ChipTypes.ResumeLayout(false);
			this.GB_GO.ResumeLayout(false);
			this.GB_GOLevel.ResumeLayout(false);
			this.GB_Option.ResumeLayout(false);
		}
		#endregion

		private void AffyIDClassificationDialog_Load(object sender, System.EventArgs e)
		{
			this.MyInit();
		}

		private void RB_ClassifyList_CheckedChanged(object sender, System.EventArgs e)
		{			
			this.SetSubmitEnabled();
		}

		private void RB_ClassifyChip_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetSubmitEnabled();
		}

		private void SetSubmitEnabled()
		{
			bool tmp = this.KB_Component.Checked || this.KB_Process.Checked || this.KB_Function.Checked;
			tmp = tmp && this.LB_ChipTypes.SelectedIndices.Count > 0;
			tmp = tmp && (this.CB_AffyList.SelectedIndex >= 0 || this.RB_ClassifyChip.Checked);

			this.B_Submit.Enabled = tmp;
		}

		private void LB_ChipTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetSubmitEnabled();
		}

		private void CB_AffyList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetSubmitEnabled();
		}

		private void SetStatus()
		{
			this.GB_GO.Enabled = this.RB_ByGO.Checked;
			this.GB_GOLevel.Enabled = this.RB_ByGO.Checked;
		}

		private void RB_ByPathway_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetStatus();
		}

		private void RB_ByGO_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SetStatus();
		}

		private void LL_UpdateGO_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ZALTERO.Util.Annotation.GO.GOData.UpdateGO();
		}
	}
}
