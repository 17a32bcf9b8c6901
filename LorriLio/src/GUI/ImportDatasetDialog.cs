/*
 * A dialog that lets the user pick a text file, set the parse options, preview the parsed dataset
 * in a read-only grid and then accept it. Browse stores the path, enables Reload and disables OK.
 * Reload reads the option controls, builds a PGData and shows it in the grid. The caller reads
 * Data once the dialog closes. The checkbox handlers keep the options consistent with each other,
 * and the OK and Cancel buttons come from StandardDialog and are only placed and shown here.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.GUI;

namespace LorriLio.GUI
{
    /// <summary>
    /// Summary description for ImportDatasetDialog.
    /// </summary>
    public class ImportDatasetDialog : ZALTERO.GUI.StandardDialog
    {
        /// <summary>
        /// Written only by the Reload handler, so it stays null until a load succeeds.
        /// </summary>
        private PGData data;
        public PGData Data { get { return data; } }

        private System.Windows.Forms.Button B_TextFileBrowse;
        private System.Windows.Forms.TextBox TB_TextFile;
        private System.Windows.Forms.Label L_FileName;
        private System.Windows.Forms.GroupBox GB_Option;
        private System.Windows.Forms.CheckBox KB_HaplotypicData;
        private System.Windows.Forms.CheckBox KB_HasPop;
        private System.Windows.Forms.CheckBox KB_HasTwoColumns;
        private System.Windows.Forms.CheckBox KB_PhaseKnown;
        private System.Windows.Forms.Label L_AlleleDelim;
        private System.Windows.Forms.TextBox TB_AlleleDelim;
        private ZALTERO.GUI.JTableView tableViewer;
        private System.Windows.Forms.LinkLabel LL_Reload;
        private System.Windows.Forms.CheckBox KB_GenerateID;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public ImportDatasetDialog()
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
			// Managed components are released only on an explicit Dispose; a finalizer call goes
			// straight to the base.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// OK starts disabled and Reload has no path to load yet, so Browse followed by Reload is
		/// the only way to accept. Unique labels default to on, and the allele delimiter defaults
		/// to "/".
		/// </summary>
		private void InitializeComponent() {
            this.B_TextFileBrowse = new System.Windows.Forms.Button();
            this.TB_TextFile = new System.Windows.Forms.TextBox();
            this.L_FileName = new System.Windows.Forms.Label();
            this.GB_Option = new System.Windows.Forms.GroupBox();
            this.TB_AlleleDelim = new System.Windows.Forms.TextBox();
            this.L_AlleleDelim = new System.Windows.Forms.Label();
            this.KB_PhaseKnown = new System.Windows.Forms.CheckBox();
            this.KB_HasTwoColumns = new System.Windows.Forms.CheckBox();
            this.KB_HasPop = new System.Windows.Forms.CheckBox();
            this.KB_HaplotypicData = new System.Windows.Forms.CheckBox();
            this.KB_GenerateID = new System.Windows.Forms.CheckBox();
            this.tableViewer = new ZALTERO.GUI.JTableView();
            this.LL_Reload = new System.Windows.Forms.LinkLabel();
            this.GB_Option.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.Enabled = false;
            this.B_OK.Location = new System.Drawing.Point(208, 392);
            this.B_OK.Visible = true;
            // 
            // B_Cancel
            // 
            this.B_Cancel.Location = new System.Drawing.Point(296, 392);
            this.B_Cancel.Visible = true;
            // 
            // B_TextFileBrowse
            // 
            this.B_TextFileBrowse.Location = new System.Drawing.Point(292, 5);
            this.B_TextFileBrowse.Name = "B_TextFileBrowse";
            this.B_TextFileBrowse.TabIndex = 5;
            this.B_TextFileBrowse.Text = "Browse";
            this.B_TextFileBrowse.Click += new System.EventHandler(this.B_TextFileBrowse_Click);
            // 
            // TB_TextFile
            // 
            this.TB_TextFile.Location = new System.Drawing.Point(112, 8);
            this.TB_TextFile.Name = "TB_TextFile";
            this.TB_TextFile.ReadOnly = true;
            this.TB_TextFile.Size = new System.Drawing.Size(168, 20);
            this.TB_TextFile.TabIndex = 4;
            this.TB_TextFile.Text = "";
            // 
            // L_FileName
            // 
            this.L_FileName.Location = new System.Drawing.Point(12, 10);
            this.L_FileName.Name = "L_FileName";
            this.L_FileName.Size = new System.Drawing.Size(96, 23);
            this.L_FileName.TabIndex = 6;
            this.L_FileName.Text = "Import from file:";
            // 
            // GB_Option
            // 
            this.GB_Option.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.TB_AlleleDelim,
            this.L_AlleleDelim,
            this.KB_PhaseKnown,
            this.KB_HasTwoColumns,
            this.KB_HasPop,
            this.KB_HaplotypicData,
            this.KB_GenerateID});
            this.GB_Option.Location = new System.Drawing.Point(8, 40);
            this.GB_Option.Name = "GB_Option";
            this.GB_Option.Size = new System.Drawing.Size(360, 168);
            this.GB_Option.TabIndex = 7;
            this.GB_Option.TabStop = false;
            this.GB_Option.Text = "Option";
            // 
            // TB_AlleleDelim
            // 
            this.TB_AlleleDelim.Location = new System.Drawing.Point(88, 136);
            this.TB_AlleleDelim.Name = "TB_AlleleDelim";
            this.TB_AlleleDelim.Size = new System.Drawing.Size(32, 20);
            this.TB_AlleleDelim.TabIndex = 5;
            this.TB_AlleleDelim.Text = "/";
            // 
            // L_AlleleDelim
            // 
            this.L_AlleleDelim.Location = new System.Drawing.Point(8, 139);
            this.L_AlleleDelim.Name = "L_AlleleDelim";
            this.L_AlleleDelim.TabIndex = 4;
            this.L_AlleleDelim.Text = "Allele delimiter";
            // 
            // KB_PhaseKnown
            // 
            this.KB_PhaseKnown.Location = new System.Drawing.Point(8, 112);
            this.KB_PhaseKnown.Name = "KB_PhaseKnown";
            this.KB_PhaseKnown.Size = new System.Drawing.Size(160, 24);
            this.KB_PhaseKnown.TabIndex = 3;
            this.KB_PhaseKnown.Text = "Gametic phase is known";
            // 
            // KB_HasTwoColumns
            // 
            this.KB_HasTwoColumns.Location = new System.Drawing.Point(8, 88);
            this.KB_HasTwoColumns.Name = "KB_HasTwoColumns";
            this.KB_HasTwoColumns.Size = new System.Drawing.Size(216, 24);
            this.KB_HasTwoColumns.TabIndex = 2;
            this.KB_HasTwoColumns.Text = "Each locus has two columns";
            this.KB_HasTwoColumns.CheckedChanged += new System.EventHandler(this.KB_HasTwoColumns_CheckedChanged);
            // 
            // KB_HasPop
            // 
            this.KB_HasPop.Location = new System.Drawing.Point(8, 40);
            this.KB_HasPop.Name = "KB_HasPop";
            this.KB_HasPop.Size = new System.Drawing.Size(224, 24);
            this.KB_HasPop.TabIndex = 1;
            this.KB_HasPop.Text = "First column is level-2 column";
            // 
            // KB_HaplotypicData
            // 
            this.KB_HaplotypicData.Location = new System.Drawing.Point(8, 16);
            this.KB_HaplotypicData.Name = "KB_HaplotypicData";
            this.KB_HaplotypicData.TabIndex = 0;
            this.KB_HaplotypicData.Text = "Haplotype data";
            this.KB_HaplotypicData.CheckedChanged += new System.EventHandler(this.KB_HaplotypicData_CheckedChanged);
            // 
            // KB_GenerateID
            // 
            this.KB_GenerateID.Checked = true;
            this.KB_GenerateID.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_GenerateID.Location = new System.Drawing.Point(8, 64);
            this.KB_GenerateID.Name = "KB_GenerateID";
            this.KB_GenerateID.Size = new System.Drawing.Size(312, 24);
            this.KB_GenerateID.TabIndex = 1;
            this.KB_GenerateID.Text = "Generate unique level-1 labels";
            // 
            // tableViewer
            // 
            this.tableViewer.CaptionVisible = false;
            this.tableViewer.DataMember = "";
            this.tableViewer.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.tableViewer.Location = new System.Drawing.Point(8, 240);
            this.tableViewer.Name = "tableViewer";
            this.tableViewer.ReadOnly = true;
            this.tableViewer.RowHeaderWidth = 25;
            this.tableViewer.Size = new System.Drawing.Size(360, 144);
            this.tableViewer.TabIndex = 8;
            // 
            // LL_Reload
            // 
            this.LL_Reload.Enabled = false;
            this.LL_Reload.Location = new System.Drawing.Point(16, 216);
            this.LL_Reload.Name = "LL_Reload";
            this.LL_Reload.Size = new System.Drawing.Size(48, 23);
            this.LL_Reload.TabIndex = 9;
            this.LL_Reload.TabStop = true;
            this.LL_Reload.Text = "Reload";
            this.LL_Reload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Reload_LinkClicked);
            // 
            // ImportDatasetDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(378, 423);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.B_OK,
            this.B_Cancel,
            this.LL_Reload,
            this.tableViewer,
            this.GB_Option,
            this.L_FileName,
            this.B_TextFileBrowse,
            this.TB_TextFile});
            this.Name = "ImportDatasetDialog";
            this.Text = "Import Dataset";
            this.GB_Option.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tableViewer)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Parses the chosen file with the current option states; OK is enabled only after a load
        /// succeeds, so Data is non-null when the dialog is accepted through OK.
        /// </summary>
        private void LL_Reload_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            // Reload is enabled only after a file is picked, but the path box may still be empty
            // on first open.
            if (TB_TextFile.Text == string.Empty) return;
            // Load takes its flags as hap, try2, genID, colon, gametic, delim, so genID is passed
            // ahead of colon rather than in the order read here.
            string file = TB_TextFile.Text;
            bool hap = KB_HaplotypicData.Checked;
            bool try2 = KB_HasPop.Checked;
            bool colon = KB_HasTwoColumns.Checked;
            bool gametic = KB_PhaseKnown.Checked;
            bool genID = KB_GenerateID.Checked;
            // Surrounding spaces are trimmed, so a delimiter of only spaces becomes an empty
            // string.
            string delim = TB_AlleleDelim.Text.Trim();
            try {
                // On a failed load, data and the preview keep what the previous successful load
                // left, and OK stays as it was (disabled since a new file was picked).
                this.data = PGData.Load(file, hap, try2, genID, colon, gametic, delim);
                // The population flag also decides whether the preview shows the first column as
                // the level-2 column.
                this.tableViewer.SetData(this.data.ToTableData(false, try2));
                // Set last, so OK is enabled only when both Load and SetData returned without
                // throwing.
                this.B_OK.Enabled = true;
            } catch (Exception ee) {
                // The dialog stays open after the message, so the user can change options and
                // reload.
                MessageBox.Show(ee.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Picking a file does not load it; the user must click Reload to preview and enable OK.
        /// </summary>
        private void B_TextFileBrowse_Click(object sender, System.EventArgs e) {
            // A new picker is made on each click, filtered by Constants.TextFilter and disposed
            // once closed.
            OpenFileDialog od = new OpenFileDialog();
            od.Filter = Constants.TextFilter;
            if (od.ShowDialog() == DialogResult.OK) {
                this.TB_TextFile.Text = od.FileName;
                this.LL_Reload.Enabled = true;
                // This stops OK from accepting data parsed from the previously chosen file.
                this.B_OK.Enabled = false;
            }
            od.Dispose();
        }

        /// <summary>
        /// Haplotype data rules out two columns per locus and known phase, so both are cleared and
        /// locked while it is checked.
        /// </summary>
        private void KB_HaplotypicData_CheckedChanged(object sender, System.EventArgs e) {
            if (KB_HaplotypicData.Checked) {
                // Clearing this raises its CheckedChanged, which also re-enables the delimiter
                // box.
                KB_HasTwoColumns.Checked = false;
                KB_HasTwoColumns.Enabled = false;
                KB_PhaseKnown.Checked = false;
                KB_PhaseKnown.Enabled = false;
            } else {
                // Only the locks are lifted; both boxes stay unchecked until the user sets them
                // again.
                KB_HasTwoColumns.Enabled = true;
                KB_PhaseKnown.Enabled = true;
            }
        }

        /// <summary>
        /// With two columns per locus, alleles are not split by a delimiter, so the delimiter box
        /// is disabled.
        /// </summary>
        private void KB_HasTwoColumns_CheckedChanged(object sender, System.EventArgs e) {
            // For example, checking two columns disables the delimiter box, and unchecking it
            // enables the box again with its old text kept.
            TB_AlleleDelim.Enabled = !KB_HasTwoColumns.Checked;
        }
    }
}
