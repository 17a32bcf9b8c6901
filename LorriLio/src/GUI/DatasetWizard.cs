/*
 * A four-step import dialog turns delimited text into a PGData dataset. Step 1 reads text from a
 * file or the clipboard into rawTable and merges columns that share a header name. Step 2 records
 * a type for each merged column in columnTypes and offers up to three hierarchy columns. Step 3
 * collects the data type, allele delimiter and missing-value codes. Step 4 shows the result.
 * OnNextClick runs LoadTable when leaving step 1 and LoadData when leaving step 3, and a false
 * result cancels the move, so later steps always work from a table that loaded.
 */
using System;
using VELMERIX;
using VELMERIX.Forms;
using VELMERIX.Controls;
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.GUI;
using LorriLio.Util.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorriLio.GUI
{
    /// <summary>
    /// Step by step guide to import dataset
    /// </summary>
    public class DatasetWizard : WizardDialog
    {
        // data related to raw file
        Table rawTable = null;
        /// <summary>
        /// One row per merged column, keyed by its header, with a single column holding "Marker",
        /// "Categorical", "Numeric" or "Exclude". SetDataGrid builds it and SetType edits it; the
        /// Get...Columns methods and LoadData read it.
        /// </summary>
        TableData columnTypes = null;
        /// <summary>
        /// Header row of rawTable after merging. SetDataGrid uses it as the row keys of
        /// columnTypes.
        /// </summary>
        string[] rawColumns = null;
        /// <summary>
        /// LoadTable sets this to true on success and to false on failure. SetDataGrid clears it
        /// once it has built the grid.
        /// </summary>
        bool textReloaded = false;

        // data related to loaded file
        PGData pgd = null;
        /// <summary>
        /// Name passed to PGData.Load. LoadTable sets it, using the file name without extension or
        /// "dataset" for the clipboard.
        /// </summary>
        string dataName = null;

        #region Designer components etc.
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pages are added in this order, so SelectedIndex 0 to 3 in OnNextClick and
        /// wizardControl_WizardPageEnter means load, columns, settings and preview.
        /// </summary>
        private VELMERIX.Controls.WizardPage WP_LoadFile;
        private VELMERIX.Controls.WizardPage WP_SetColumns;
        private VELMERIX.Controls.WizardPage WP_Settings;
        private VELMERIX.Controls.WizardPage WP_Preview;
        private System.Windows.Forms.GroupBox GB_Source;
        private System.Windows.Forms.Button B_TextFileBrowse;
        private System.Windows.Forms.TextBox TB_TextFile;
        private System.Windows.Forms.RadioButton RB_FromFile;
        private System.Windows.Forms.RadioButton RB_FromClipboard;
        private System.Windows.Forms.GroupBox GB_Delim;
        private System.Windows.Forms.TextBox TB_Other;
        private System.Windows.Forms.CheckBox KB_Space;
        private System.Windows.Forms.CheckBox KB_Tab;
        private System.Windows.Forms.CheckBox KB_Comma;
        private System.Windows.Forms.CheckBox KB_Other;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private JComboBox CB_Level1;
        private JComboBox CB_Level2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private JComboBox CB_Level3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox KB_OtherAlleleDelim;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.RadioButton RB_Haplotypic;
        private System.Windows.Forms.RadioButton RB_PhaseKnown;
        private System.Windows.Forms.RadioButton RB_PhaseUnknown;
        private System.Windows.Forms.CheckBox KB_Slash;
        private System.Windows.Forms.TextBox TB_OtherAlleleDelim;
        private System.Windows.Forms.TextBox TB_MissingAllele;
        private JListView LV_Columns;
        private System.Windows.Forms.LinkLabel LL_Marker;
        private System.Windows.Forms.LinkLabel LL_Categorical;
        private System.Windows.Forms.LinkLabel LL_Numeric;
        private System.Windows.Forms.LinkLabel LL_Exclude;
        private System.Windows.Forms.TextBox TB_MissingCategory;
        private System.Windows.Forms.TextBox TB_MissingNumeric;
        private PGDataViewer pgDataViewer;
        private System.Windows.Forms.GroupBox GB_Format;
        private System.Windows.Forms.RadioButton RB_LinkageFormat;
        private System.Windows.Forms.RadioButton RB_SimpleCCFormat;
        private System.Windows.Forms.RadioButton RB_CustomizedFormat;
        /// <summary>
        /// The chosen item serves two purposes: it is appended to "Linkage" for
        /// PGDataImporter.ReviseTable, and SetDataGrid converts it to the number of leading
        /// categorical columns.
        /// </summary>
        private System.Windows.Forms.ComboBox CB_LinkageColumnNo;
        private System.Windows.Forms.Label label8;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DatasetWizard"/> class
        /// </summary>
        public DatasetWizard()
        {
            InitializeComponent();
            
            // Next stays disabled until a file is browsed or the clipboard source is toggled.
            // Finish stays disabled until a preview exists.
            wizardControl.EnableFinishButton = WizardControl.Status.Disabled;
            wizardControl.EnableNextButton = WizardControl.Status.Disabled;  
        }

        /// <summary>
        /// Gets the <see cref="PGData"/> object which is imported by user.
        /// </summary>
        public PGData Data
        {
            // Null until LoadData has succeeded at least once.
            get
            {
                return pgd;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released here, and only when called from Dispose rather
            // than from a finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code (modified not into separate file)
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DatasetWizard));
            this.WP_LoadFile = new VELMERIX.Controls.WizardPage();
            this.GB_Format = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.CB_LinkageColumnNo = new System.Windows.Forms.ComboBox();
            this.RB_LinkageFormat = new System.Windows.Forms.RadioButton();
            this.RB_SimpleCCFormat = new System.Windows.Forms.RadioButton();
            this.RB_CustomizedFormat = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.GB_Delim = new System.Windows.Forms.GroupBox();
            this.TB_Other = new System.Windows.Forms.TextBox();
            this.KB_Space = new System.Windows.Forms.CheckBox();
            this.KB_Tab = new System.Windows.Forms.CheckBox();
            this.KB_Comma = new System.Windows.Forms.CheckBox();
            this.KB_Other = new System.Windows.Forms.CheckBox();
            this.GB_Source = new System.Windows.Forms.GroupBox();
            this.B_TextFileBrowse = new System.Windows.Forms.Button();
            this.TB_TextFile = new System.Windows.Forms.TextBox();
            this.RB_FromFile = new System.Windows.Forms.RadioButton();
            this.RB_FromClipboard = new System.Windows.Forms.RadioButton();
            this.WP_SetColumns = new VELMERIX.Controls.WizardPage();
            this.LL_Marker = new System.Windows.Forms.LinkLabel();
            this.LV_Columns = new JListView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CB_Level1 = new JComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CB_Level2 = new JComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.CB_Level3 = new JComboBox();
            this.LL_Categorical = new System.Windows.Forms.LinkLabel();
            this.LL_Numeric = new System.Windows.Forms.LinkLabel();
            this.LL_Exclude = new System.Windows.Forms.LinkLabel();
            this.WP_Settings = new VELMERIX.Controls.WizardPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.TB_MissingAllele = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.TB_MissingCategory = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.TB_MissingNumeric = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.TB_OtherAlleleDelim = new System.Windows.Forms.TextBox();
            this.KB_OtherAlleleDelim = new System.Windows.Forms.CheckBox();
            this.KB_Slash = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.RB_Haplotypic = new System.Windows.Forms.RadioButton();
            this.RB_PhaseKnown = new System.Windows.Forms.RadioButton();
            this.RB_PhaseUnknown = new System.Windows.Forms.RadioButton();
            this.WP_Preview = new VELMERIX.Controls.WizardPage();
            this.pgDataViewer = new LorriLio.GUI.PGDataViewer();
            this.WP_LoadFile.SuspendLayout();
            this.GB_Format.SuspendLayout();
            this.GB_Delim.SuspendLayout();
            this.GB_Source.SuspendLayout();
            this.WP_SetColumns.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.WP_Settings.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.WP_Preview.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.SelectedIndex = 1;
            this.wizardControl.Size = new System.Drawing.Size(518, 378);
            this.wizardControl.Title = "Dataset Import Wizard";
            this.wizardControl.WizardPages.AddRange(new VELMERIX.Controls.WizardPage[] {
            this.WP_LoadFile,
            this.WP_SetColumns,
            this.WP_Settings,
            this.WP_Preview});
            this.wizardControl.WizardPageEnter += new VELMERIX.Controls.WizardControl.WizardPageHandler(this.wizardControl_WizardPageEnter);
            this.wizardControl.WizardPageLeave += new VELMERIX.Controls.WizardControl.WizardPageHandler(this.wizardControl_WizardPageLeave);
            // 
            // WP_LoadFile
            // 
            this.WP_LoadFile.CaptionTitle = "Load Table";
            this.WP_LoadFile.Controls.Add(this.GB_Format);
            this.WP_LoadFile.Controls.Add(this.label1);
            this.WP_LoadFile.Controls.Add(this.GB_Delim);
            this.WP_LoadFile.Controls.Add(this.GB_Source);
            this.WP_LoadFile.FullPage = false;
            this.WP_LoadFile.Location = new System.Drawing.Point(0, 0);
            this.WP_LoadFile.Name = "WP_LoadFile";
            this.WP_LoadFile.Selected = false;
            this.WP_LoadFile.Size = new System.Drawing.Size(518, 249);
            this.WP_LoadFile.SubTitle = "Step 1 - Load table from file or clipboard. Each row should have same number of w" +
                "ords. You can specify the delimeters of the columns";
            this.WP_LoadFile.TabIndex = 0;
            // 
            // GB_Format
            // 
            this.GB_Format.Controls.Add(this.label8);
            this.GB_Format.Controls.Add(this.CB_LinkageColumnNo);
            this.GB_Format.Controls.Add(this.RB_LinkageFormat);
            this.GB_Format.Controls.Add(this.RB_SimpleCCFormat);
            this.GB_Format.Controls.Add(this.RB_CustomizedFormat);
            this.GB_Format.Location = new System.Drawing.Point(181, 80);
            this.GB_Format.Name = "GB_Format";
            this.GB_Format.Size = new System.Drawing.Size(330, 114);
            this.GB_Format.TabIndex = 13;
            this.GB_Format.TabStop = false;
            this.GB_Format.Text = "Table Format";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(196, 28);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(132, 15);
            this.label8.TabIndex = 2;
            this.label8.Text = "categorical columns";
            // 
            // CB_LinkageColumnNo
            // 
            this.CB_LinkageColumnNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_LinkageColumnNo.Enabled = false;
            this.CB_LinkageColumnNo.Items.AddRange(new object[] {
            "7",
            "6",
            "5",
            "4"});
            this.CB_LinkageColumnNo.Location = new System.Drawing.Point(152, 24);
            this.CB_LinkageColumnNo.Name = "CB_LinkageColumnNo";
            this.CB_LinkageColumnNo.Size = new System.Drawing.Size(43, 25);
            this.CB_LinkageColumnNo.TabIndex = 1;
            // 
            // RB_LinkageFormat
            // 
            this.RB_LinkageFormat.Location = new System.Drawing.Point(10, 24);
            this.RB_LinkageFormat.Name = "RB_LinkageFormat";
            this.RB_LinkageFormat.Size = new System.Drawing.Size(153, 28);
            this.RB_LinkageFormat.TabIndex = 0;
            this.RB_LinkageFormat.Text = "Linkage format with";
            this.RB_LinkageFormat.CheckedChanged += new System.EventHandler(this.RB_LinkageFormat_CheckedChanged);
            // 
            // RB_SimpleCCFormat
            // 
            this.RB_SimpleCCFormat.Location = new System.Drawing.Point(10, 52);
            this.RB_SimpleCCFormat.Name = "RB_SimpleCCFormat";
            this.RB_SimpleCCFormat.Size = new System.Drawing.Size(201, 28);
            this.RB_SimpleCCFormat.TabIndex = 0;
            this.RB_SimpleCCFormat.Text = "Simple case control format";
            // 
            // RB_CustomizedFormat
            // 
            this.RB_CustomizedFormat.Checked = true;
            this.RB_CustomizedFormat.Location = new System.Drawing.Point(10, 80);
            this.RB_CustomizedFormat.Name = "RB_CustomizedFormat";
            this.RB_CustomizedFormat.Size = new System.Drawing.Size(172, 27);
            this.RB_CustomizedFormat.TabIndex = 0;
            this.RB_CustomizedFormat.TabStop = true;
            this.RB_CustomizedFormat.Text = "Customized format";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 203);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(496, 37);
            this.label1.TabIndex = 12;
            this.label1.Text = "Columns with same names will be combined. For example, two columns of alleles for" +
                " a single marker will be combined to one column of gentoypes";
            // 
            // GB_Delim
            // 
            this.GB_Delim.Controls.Add(this.TB_Other);
            this.GB_Delim.Controls.Add(this.KB_Space);
            this.GB_Delim.Controls.Add(this.KB_Tab);
            this.GB_Delim.Controls.Add(this.KB_Comma);
            this.GB_Delim.Controls.Add(this.KB_Other);
            this.GB_Delim.Location = new System.Drawing.Point(10, 80);
            this.GB_Delim.Name = "GB_Delim";
            this.GB_Delim.Size = new System.Drawing.Size(163, 114);
            this.GB_Delim.TabIndex = 11;
            this.GB_Delim.TabStop = false;
            this.GB_Delim.Text = "Column Delimeters";
            // 
            // TB_Other
            // 
            this.TB_Other.Enabled = false;
            this.TB_Other.Location = new System.Drawing.Point(11, 83);
            this.TB_Other.Name = "TB_Other";
            this.TB_Other.Size = new System.Drawing.Size(134, 24);
            this.TB_Other.TabIndex = 1;
            this.TB_Other.Text = "";
            // 
            // KB_Space
            // 
            this.KB_Space.Location = new System.Drawing.Point(10, 55);
            this.KB_Space.Name = "KB_Space";
            this.KB_Space.Size = new System.Drawing.Size(66, 19);
            this.KB_Space.TabIndex = 0;
            this.KB_Space.Text = "Space";
            // 
            // KB_Tab
            // 
            this.KB_Tab.Checked = true;
            this.KB_Tab.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_Tab.Location = new System.Drawing.Point(11, 28);
            this.KB_Tab.Name = "KB_Tab";
            this.KB_Tab.Size = new System.Drawing.Size(66, 18);
            this.KB_Tab.TabIndex = 0;
            this.KB_Tab.Text = "Tab";
            // 
            // KB_Comma
            // 
            this.KB_Comma.Location = new System.Drawing.Point(82, 28);
            this.KB_Comma.Name = "KB_Comma";
            this.KB_Comma.Size = new System.Drawing.Size(76, 18);
            this.KB_Comma.TabIndex = 0;
            this.KB_Comma.Text = "Comma";
            // 
            // KB_Other
            // 
            this.KB_Other.Location = new System.Drawing.Point(82, 53);
            this.KB_Other.Name = "KB_Other";
            this.KB_Other.Size = new System.Drawing.Size(67, 23);
            this.KB_Other.TabIndex = 2;
            this.KB_Other.Text = "Other";
            this.KB_Other.CheckedChanged += new System.EventHandler(this.KB_Other_CheckedChanged);
            // 
            // GB_Source
            // 
            this.GB_Source.Controls.Add(this.B_TextFileBrowse);
            this.GB_Source.Controls.Add(this.TB_TextFile);
            this.GB_Source.Controls.Add(this.RB_FromFile);
            this.GB_Source.Controls.Add(this.RB_FromClipboard);
            this.GB_Source.Location = new System.Drawing.Point(10, 1);
            this.GB_Source.Name = "GB_Source";
            this.GB_Source.Size = new System.Drawing.Size(499, 74);
            this.GB_Source.TabIndex = 4;
            this.GB_Source.TabStop = false;
            this.GB_Source.Text = "Load Table";
            // 
            // B_TextFileBrowse
            // 
            this.B_TextFileBrowse.Location = new System.Drawing.Point(394, 17);
            this.B_TextFileBrowse.Name = "B_TextFileBrowse";
            this.B_TextFileBrowse.Size = new System.Drawing.Size(90, 27);
            this.B_TextFileBrowse.TabIndex = 2;
            this.B_TextFileBrowse.Text = "Browse";
            this.B_TextFileBrowse.Click += new System.EventHandler(this.B_TextFileBrowse_Click);
            // 
            // TB_TextFile
            // 
            this.TB_TextFile.Location = new System.Drawing.Point(136, 18);
            this.TB_TextFile.Name = "TB_TextFile";
            this.TB_TextFile.ReadOnly = true;
            this.TB_TextFile.Size = new System.Drawing.Size(248, 24);
            this.TB_TextFile.TabIndex = 1;
            this.TB_TextFile.Text = "";
            // 
            // RB_FromFile
            // 
            this.RB_FromFile.Checked = true;
            this.RB_FromFile.Location = new System.Drawing.Point(11, 18);
            this.RB_FromFile.Name = "RB_FromFile";
            this.RB_FromFile.Size = new System.Drawing.Size(125, 28);
            this.RB_FromFile.TabIndex = 0;
            this.RB_FromFile.TabStop = true;
            this.RB_FromFile.Text = "From text file";
            // 
            // RB_FromClipboard
            // 
            this.RB_FromClipboard.Location = new System.Drawing.Point(11, 46);
            this.RB_FromClipboard.Name = "RB_FromClipboard";
            this.RB_FromClipboard.Size = new System.Drawing.Size(125, 19);
            this.RB_FromClipboard.TabIndex = 0;
            this.RB_FromClipboard.Text = "From clipboard";
            this.RB_FromClipboard.CheckedChanged += new System.EventHandler(this.RB_FromClipboard_CheckedChanged);
            // 
            // WP_SetColumns
            // 
            this.WP_SetColumns.CaptionTitle = "Set Column Types";
            this.WP_SetColumns.Controls.Add(this.LL_Marker);
            this.WP_SetColumns.Controls.Add(this.LV_Columns);
            this.WP_SetColumns.Controls.Add(this.groupBox1);
            this.WP_SetColumns.Controls.Add(this.LL_Categorical);
            this.WP_SetColumns.Controls.Add(this.LL_Numeric);
            this.WP_SetColumns.Controls.Add(this.LL_Exclude);
            this.WP_SetColumns.FullPage = false;
            this.WP_SetColumns.Location = new System.Drawing.Point(0, 0);
            this.WP_SetColumns.Name = "WP_SetColumns";
            this.WP_SetColumns.Size = new System.Drawing.Size(518, 249);
            this.WP_SetColumns.SubTitle = "Step 2 - Set column types as one of the following: Marker, Categorical, Numeric" +
                ", Exclude. Hierarchical columns must be categorical ";
            this.WP_SetColumns.TabIndex = 1;
            // 
            // LL_Marker
            // 
            this.LL_Marker.Location = new System.Drawing.Point(10, 224);
            this.LL_Marker.Name = "LL_Marker";
            this.LL_Marker.Size = new System.Drawing.Size(62, 24);
            this.LL_Marker.TabIndex = 6;
            this.LL_Marker.TabStop = true;
            this.LL_Marker.Text = "Marker";
            this.LL_Marker.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Marker_LinkClicked);
            // 
            // LV_Columns
            // 
            this.LV_Columns.GridLines = true;
            this.LV_Columns.HideSelection = false;
            this.LV_Columns.HoverSelection = true;
            this.LV_Columns.Location = new System.Drawing.Point(10, 9);
            this.LV_Columns.Name = "LV_Columns";
            this.LV_Columns.SelectedStrings = new string[0];
            this.LV_Columns.Size = new System.Drawing.Size(297, 203);
            this.LV_Columns.TabIndex = 5;
            this.LV_Columns.View = System.Windows.Forms.View.Details;
            this.LV_Columns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LV_Columns_KeyDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CB_Level1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.CB_Level2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.CB_Level3);
            this.groupBox1.Location = new System.Drawing.Point(317, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(192, 240);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Hierarchy";
            // 
            // CB_Level1
            // 
            this.CB_Level1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Level1.Items.AddRange(new object[] {
            "(generate)"});
            this.CB_Level1.Location = new System.Drawing.Point(19, 62);
            this.CB_Level1.Name = "CB_Level1";
            this.CB_Level1.SelectedString = null;
            this.CB_Level1.Size = new System.Drawing.Size(145, 25);
            this.CB_Level1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(19, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(154, 32);
            this.label2.TabIndex = 0;
            this.label2.Text = "Level-1 column (e.g. individual id)";
            // 
            // CB_Level2
            // 
            this.CB_Level2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Level2.Items.AddRange(new object[] {
            "(generate)"});
            this.CB_Level2.Location = new System.Drawing.Point(19, 132);
            this.CB_Level2.Name = "CB_Level2";
            this.CB_Level2.SelectedString = null;
            this.CB_Level2.Size = new System.Drawing.Size(145, 25);
            this.CB_Level2.TabIndex = 1;
            this.CB_Level2.SelectedIndexChanged += new System.EventHandler(CB_Level2_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(19, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(154, 34);
            this.label3.TabIndex = 0;
            this.label3.Text = "Level-2 column (e.g population)";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(19, 164);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(165, 36);
            this.label4.TabIndex = 0;
            this.label4.Text = "Level-3 column (e.g group)";
            // 
            // CB_Level3
            // 
            this.CB_Level3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Level3.Items.AddRange(new object[] {
            "(generate)"});
            this.CB_Level3.Location = new System.Drawing.Point(19, 204);
            this.CB_Level3.Name = "CB_Level3";
            this.CB_Level3.SelectedString = null;
            this.CB_Level3.Size = new System.Drawing.Size(145, 25);
            this.CB_Level3.TabIndex = 1;
            // 
            // LL_Categorical
            // 
            this.LL_Categorical.Location = new System.Drawing.Point(76, 224);
            this.LL_Categorical.Name = "LL_Categorical";
            this.LL_Categorical.Size = new System.Drawing.Size(84, 24);
            this.LL_Categorical.TabIndex = 6;
            this.LL_Categorical.TabStop = true;
            this.LL_Categorical.Text = "Categorical";
            this.LL_Categorical.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Categorical_LinkClicked);
            // 
            // LL_Numeric
            // 
            this.LL_Numeric.Location = new System.Drawing.Point(172, 224);
            this.LL_Numeric.Name = "LL_Numeric";
            this.LL_Numeric.Size = new System.Drawing.Size(76, 24);
            this.LL_Numeric.TabIndex = 6;
            this.LL_Numeric.TabStop = true;
            this.LL_Numeric.Text = "Numeric";
            this.LL_Numeric.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Numeric_LinkClicked);
            // 
            // LL_Exclude
            // 
            this.LL_Exclude.Location = new System.Drawing.Point(250, 224);
            this.LL_Exclude.Name = "LL_Exclude";
            this.LL_Exclude.Size = new System.Drawing.Size(62, 26);
            this.LL_Exclude.TabIndex = 6;
            this.LL_Exclude.TabStop = true;
            this.LL_Exclude.Text = "Exclude";
            this.LL_Exclude.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Exclude_LinkClicked);
            // 
            // WP_Settings
            // 
            this.WP_Settings.CaptionTitle = "Settings";
            this.WP_Settings.Controls.Add(this.groupBox4);
            this.WP_Settings.Controls.Add(this.groupBox3);
            this.WP_Settings.Controls.Add(this.groupBox2);
            this.WP_Settings.FullPage = false;
            this.WP_Settings.Location = new System.Drawing.Point(0, 0);
            this.WP_Settings.Name = "WP_Settings";
            this.WP_Settings.Selected = false;
            this.WP_Settings.Size = new System.Drawing.Size(518, 249);
            this.WP_Settings.SubTitle = "Step 3 - Data type settings. You should specify the data types and missing value" +
                "s for different types of columns";
            this.WP_Settings.TabIndex = 2;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.TB_MissingAllele);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.TB_MissingCategory);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.TB_MissingNumeric);
            this.groupBox4.Location = new System.Drawing.Point(269, 120);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(240, 115);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Missing Values";
            // 
            // TB_MissingAllele
            // 
            this.TB_MissingAllele.Location = new System.Drawing.Point(163, 24);
            this.TB_MissingAllele.Name = "TB_MissingAllele";
            this.TB_MissingAllele.Size = new System.Drawing.Size(67, 24);
            this.TB_MissingAllele.TabIndex = 1;
            this.TB_MissingAllele.Text = "?";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(19, 28);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 26);
            this.label5.TabIndex = 0;
            this.label5.Text = "Missing allele";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(19, 58);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(135, 26);
            this.label6.TabIndex = 0;
            this.label6.Text = "Missing category";
            // 
            // TB_MissingCategory
            // 
            this.TB_MissingCategory.Location = new System.Drawing.Point(163, 55);
            this.TB_MissingCategory.Name = "TB_MissingCategory";
            this.TB_MissingCategory.Size = new System.Drawing.Size(67, 24);
            this.TB_MissingCategory.TabIndex = 1;
            this.TB_MissingCategory.Text = "?";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(19, 87);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(144, 26);
            this.label7.TabIndex = 0;
            this.label7.Text = "Missing numeric";
            // 
            // TB_MissingNumeric
            // 
            this.TB_MissingNumeric.Location = new System.Drawing.Point(163, 83);
            this.TB_MissingNumeric.Name = "TB_MissingNumeric";
            this.TB_MissingNumeric.Size = new System.Drawing.Size(67, 24);
            this.TB_MissingNumeric.TabIndex = 1;
            this.TB_MissingNumeric.Text = "NaN";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.TB_OtherAlleleDelim);
            this.groupBox3.Controls.Add(this.KB_OtherAlleleDelim);
            this.groupBox3.Controls.Add(this.KB_Slash);
            this.groupBox3.Location = new System.Drawing.Point(10, 120);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(249, 115);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Allele Delimiter";
            // 
            // TB_OtherAlleleDelim
            // 
            this.TB_OtherAlleleDelim.Location = new System.Drawing.Point(38, 74);
            this.TB_OtherAlleleDelim.Name = "TB_OtherAlleleDelim";
            this.TB_OtherAlleleDelim.Size = new System.Drawing.Size(173, 24);
            this.TB_OtherAlleleDelim.TabIndex = 2;
            this.TB_OtherAlleleDelim.Text = "";
            // 
            // KB_OtherAlleleDelim
            // 
            this.KB_OtherAlleleDelim.Location = new System.Drawing.Point(19, 46);
            this.KB_OtherAlleleDelim.Name = "KB_OtherAlleleDelim";
            this.KB_OtherAlleleDelim.Size = new System.Drawing.Size(221, 28);
            this.KB_OtherAlleleDelim.TabIndex = 1;
            this.KB_OtherAlleleDelim.Text = "Any char";
            // 
            // KB_Slash
            // 
            this.KB_Slash.Checked = true;
            this.KB_Slash.CheckState = System.Windows.Forms.CheckState.Checked;
            this.KB_Slash.Enabled = false;
            this.KB_Slash.Location = new System.Drawing.Point(19, 18);
            this.KB_Slash.Name = "KB_Slash";
            this.KB_Slash.Size = new System.Drawing.Size(213, 28);
            this.KB_Slash.TabIndex = 0;
            this.KB_Slash.Text = "Slash(/), always a delimiter";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.RB_Haplotypic);
            this.groupBox2.Controls.Add(this.RB_PhaseKnown);
            this.groupBox2.Controls.Add(this.RB_PhaseUnknown);
            this.groupBox2.Location = new System.Drawing.Point(10, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(499, 111);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Data Type";
            // 
            // RB_Haplotypic
            // 
            this.RB_Haplotypic.Location = new System.Drawing.Point(19, 18);
            this.RB_Haplotypic.Name = "RB_Haplotypic";
            this.RB_Haplotypic.Size = new System.Drawing.Size(288, 28);
            this.RB_Haplotypic.TabIndex = 0;
            this.RB_Haplotypic.Text = "This dataset is haplotype data";
            // 
            // RB_PhaseKnown
            // 
            this.RB_PhaseKnown.Location = new System.Drawing.Point(19, 46);
            this.RB_PhaseKnown.Name = "RB_PhaseKnown";
            this.RB_PhaseKnown.Size = new System.Drawing.Size(461, 28);
            this.RB_PhaseKnown.TabIndex = 0;
            this.RB_PhaseKnown.Text = "This dataset is genotype data and gametic phase is known";
            // 
            // RB_PhaseUnknown
            // 
            this.RB_PhaseUnknown.Checked = true;
            this.RB_PhaseUnknown.Location = new System.Drawing.Point(19, 74);
            this.RB_PhaseUnknown.Name = "RB_PhaseUnknown";
            this.RB_PhaseUnknown.Size = new System.Drawing.Size(471, 28);
            this.RB_PhaseUnknown.TabIndex = 0;
            this.RB_PhaseUnknown.TabStop = true;
            this.RB_PhaseUnknown.Text = "This dataset is genotype data and gametic phase is unknown";
            // 
            // WP_Preview
            // 
            this.WP_Preview.CaptionTitle = "Dataset Preview";
            this.WP_Preview.Controls.Add(this.pgDataViewer);
            this.WP_Preview.FullPage = false;
            this.WP_Preview.Location = new System.Drawing.Point(0, 0);
            this.WP_Preview.Name = "WP_Preview";
            this.WP_Preview.Selected = false;
            this.WP_Preview.Size = new System.Drawing.Size(518, 249);
            this.WP_Preview.SubTitle = "Step 4 - Your Dataset is ready to be imported. Click \"Finish\" button to import i" +
                "t into the project. If you think it is incorrect, click \"back\" button to chan" +
                "ge your settings";
            this.WP_Preview.TabIndex = 3;
            // 
            // pgDataViewer
            // 
            this.pgDataViewer.Location = new System.Drawing.Point(8, 9);
            this.pgDataViewer.Name = "pgDataViewer";
            this.pgDataViewer.Size = new System.Drawing.Size(500, 231);
            this.pgDataViewer.TabIndex = 0;
            // 
            // DatasetWizard
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(518, 378);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DatasetWizard";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dataset Import Wizard";
            this.Load += new System.EventHandler(this.DatasetWizard_Load);
            this.WP_LoadFile.ResumeLayout(false);
            this.GB_Format.ResumeLayout(false);
            this.GB_Delim.ResumeLayout(false);
            this.GB_Source.ResumeLayout(false);
            this.WP_SetColumns.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.WP_Settings.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.WP_Preview.ResumeLayout(false);
        
        }
        #endregion

        #region Processing
        /// <summary>
        /// Import the raw table.
        /// </summary>
        private bool LoadTable()
        {
            // Any exception from the steps below is caught at the end, shown to the user, and
            // turned into a false result.
            try
            {
                // set the column delimeters
                string delim = "";
                // Checked delimiters are concatenated in a fixed order: space, comma, tab, then
                // the Other text. For example, Tab and Comma give Comma followed by Tab. The Other
                // text is trimmed, so spaces typed into that box are lost.
                if (KB_Space.Checked) delim += " ";
                if (KB_Comma.Checked) delim += Constants.Comma;
                if (KB_Tab.Checked) delim += Constants.Tab;
                if (KB_Other.Checked) delim += TB_Other.Text.Trim();
                // When no delimiter is checked, Constants.DefaultDelim is used so the table can
                // still be split.
                if (delim == string.Empty) delim = Constants.DefaultDelim;

                // load the file content
                // get the file content
                string content = null;
                // The clipboard takes priority when selected. Otherwise a file is read only if a
                // path was browsed, and with neither, content stays null and the check below
                // fails.
                if (RB_FromClipboard.Checked)
                {
                    // The name becomes the dataset name passed to PGData.Load. File imports use
                    // the file name without its extension.
                    dataName = "dataset";
                    content = Functions.GetClipboard();
                }
                else if (TB_TextFile.Text != string.Empty)
                {
                    ZALTERO.IO.FilePath file = new ZALTERO.IO.FilePath(TB_TextFile.Text);
                    dataName = file.FileNameNoExt;
                    content = file.Content();
                }
                // The catch block below shows this message and keeps the wizard on step 1.
                if (string.IsNullOrEmpty(content)) throw new Exception("No text is available to import.");

                // import the file into table
                Table tab = new Table(Functions.Split(content, "\n"), delim);
                // preprocess data if it is linkage or simple case control format
                if (RB_LinkageFormat.Checked) PGDataImporter.ReviseTable(tab, "Linkage"+CB_LinkageColumnNo.SelectedItem);
                else if (RB_SimpleCCFormat.Checked) PGDataImporter.ReviseTable(tab, "SimpleCC");
              
                // process the columns
                string[] rawCols = Functions.ToStringArray(tab.Row(0)); // header is here
                // Each header name maps to the column indices where it appears. For headers id,
                // D1, D1, D2, the name D1 maps to [1, 2].
                Map rawMap = new Map(rawCols, MapType.HashMap);
                // One output column per distinct header name, the same count the merge loop below
                // fills.
                rawTable = new Table(tab.Rows, rawMap.Count);
                // Index of the next output column. It advances only for columns that are emitted.
                int newC = 0;
                int[] ci;
                string colName;

                // For headers id, D1, D1, D2, column 0 becomes output 0. Column 1 becomes output
                // 1, holding a + AlleleDelim + b from columns 1 and 2. Column 2 is skipped, and
                // column 3 becomes output 2, which matches rawMap.Count = 3.
                for (int c = 0; c < tab.Cols; c++)
                {
                    colName = (string)tab[0, c];
                    ci = rawMap[colName];
                    // A name seen more than once is emitted only at its first index; later
                    // duplicates are skipped because the first pass already merged them, so output
                    // columns keep the order of first appearance.
                    if (ci.Length > 1 && ci[0] != c)
                    {
                        continue;
                    }
                    
                    // rawTable was created with tab.Rows rows, so each source row, including
                    // header row 0, is copied.
                    for (int r = 0; r < rawTable.Rows; r++)
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        for (int i = 0; i < ci.Length; i++)
                        {
                            sb.Append(tab[r, ci[i]]);
                            // The header row keeps a single copy of the name, so merged columns
                            // can still be found by name.
                            if (r == 0) break;
                            // Alleles are joined by Genotype.AlleleDelim with no trailing
                            // delimiter, e.g. two "D1" columns holding a and b give a +
                            // AlleleDelim + b.
                            if (i != ci.Length - 1) sb.Append(Genotype.AlleleDelim);
                        }
                        // The output cell is written even for a single-column name, where the
                        // builder holds just that one cell.
                        rawTable[r, newC] = sb.ToString();
                    }
                    newC++;
                }
                // Taken after merging, so it holds each distinct name once, in order of first
                // appearance.
                rawColumns = Functions.ToStringArray(rawTable.Row(0));
                textReloaded = true;
                return true;
            }
            catch (Exception ex)
            {
                // After a failed load the type grid is not rebuilt from stale data.
                textReloaded = false;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        #endregion

        #region Get info from GUI etc.
        // haplotype or genotype
        private bool IsHaplotypic
        {
            // When both IsHaplotypic and PhaseKnown are false, the phase-unknown genotype option
            // is selected.
            get
            {
                return RB_Haplotypic.Checked;
            }
        }
        // phase is known
        private bool PhaseKnown
        {
            get
            {
                return RB_PhaseKnown.Checked;
            }
        }
        // string for missing allele
        private string MissingAllele
        {
            get
            {
                // Only the setting is trimmed. An empty box makes empty alleles count as missing,
                // because the comparison in LoadData is exact.
                return TB_MissingAllele.Text.Trim();
            }
        }
        // string for missing category
        private string MissingCategorical
        {
            get
            {
                // Compared exactly against each categorical cell from row 1 on.
                return TB_MissingCategory.Text.Trim();
            }
        }
        // string for missing numeric
        private string MissingNumeric
        {
            get
            {
                // Compared exactly against each numeric cell from row 1 on.
                return TB_MissingNumeric.Text.Trim();
            }
        }
        // allele delimeter
        private string AlleleDelim
        {
            get
            {
                // A slash is always part of the allele delimiter, whatever the checkbox shows. Any
                // text typed in the box is appended after it.
                return "/"+TB_OtherAlleleDelim.Text.Trim();
            }
        }
        /// <summary>
        /// Gets the categorical columns.
        /// </summary>
        /// <returns></returns>
        private int[] GetCategoricalColumns()
        {
            // Returns indices in ascending order and an empty array when none match. The type
            // strings must be spelled exactly as SetType writes them.
            IntList il = new IntList();
            // Row i of columnTypes is column i of rawTable, because its keys were set from
            // rawColumns in that order.
            for(int i=0; i<columnTypes.Rows; i++)
                if ((string)columnTypes[i, 0] == "Categorical") il.Add(i);
            return il.ToArray();
        }
        /// <summary>
        /// Gets the numeric columns.
        /// </summary>
        /// <returns></returns>
        private int[] GetNumericColumns()
        {
           // Same scan as GetCategoricalColumns, matching "Numeric".
           IntList il = new IntList();
            for(int i=0; i<columnTypes.Rows; i++)
                if ((string)columnTypes[i, 0] == "Numeric") il.Add(i);
            return il.ToArray();
        }
        /// <summary>
        /// Gets the exluded columns.
        /// </summary>
        /// <returns></returns>
        private int[] GetExcludedColumns()
        {
           // Same scan, matching "Exclude". LoadData uses only the count to size its output.
           IntList il = new IntList();
            for(int i=0; i<columnTypes.Rows; i++)
                if ((string)columnTypes[i, 0] == "Exclude") il.Add(i);
            return il.ToArray();
        }
        /// <summary>
        /// Gets the marker columns.
        /// </summary>
        /// <returns></returns>
        private int[] GetMarkerColumns()
        {
           // Same scan, matching "Marker". This is the default type, so untouched columns land
           // here.
           IntList il = new IntList();
            for(int i=0; i<columnTypes.Rows; i++)
                if ((string)columnTypes[i, 0] == "Marker") il.Add(i);
            return il.ToArray();
        }
        /// <summary>
        /// Sets level-1 and level-2 hierverchical names
        /// </summary>
        private void SetLevel12()
        {
            // find categorical columns
            int[] categories = GetCategoricalColumns();
            // Both lists start with "(generate)" at index 0. LoadData and
            // CB_Level2_SelectedIndexChanged read index 0 as "no column chosen".
            StringList sl1nostr = new StringList();
            StringList sl2nostr = new StringList();
            sl1nostr.Add("(generate)");
            sl2nostr.Add("(generate)");
            foreach (int colInd in categories)
            {
                string  [] levelData = Functions.ToStringArray(rawTable.Col(colInd));
                Functions.TrimFront(ref levelData);
                string levelName = (string)columnTypes.GetRowName(colInd);
                // Columns whose values are all distinct can identify individuals and become
                // level-1 candidates. All other categorical columns are offered for level 2.
                if (Functions.IsUnique(levelData)) sl1nostr.Add(levelName);
                else sl2nostr.Add(levelName);
            }
            // The lists are rebuilt from the current types, so a column changed away from
            // Categorical disappears from both combos.
            CB_Level1.SetItems(sl1nostr.ToArray());
            CB_Level2.SetItems(sl2nostr.ToArray());

            // Linkage presets both level 1 and level 2, simple case control presets only level 2,
            // and the customized format presets neither. In every branch CB_Level3 returns to
            // "(generate)".
            if (RB_LinkageFormat.Checked)
            {
                // Index 0 is "(generate)", so index 1 picks the first real candidate.
                if (sl1nostr.Count > 1) CB_Level1.SelectedIndex = 1;
                else CB_Level1.SelectedIndex = 0;
                if (sl2nostr.Count > 1) CB_Level2.SelectedIndex = 1;
                else CB_Level2.SelectedIndex = 0;
                CB_Level3.SelectedIndex = 0;
            }
            else if (RB_SimpleCCFormat.Checked)
            {
                if (sl2nostr.Count > 1) CB_Level2.SelectedIndex = 1;
                else CB_Level2.SelectedIndex = 0;
                CB_Level1.SelectedIndex = 0;
                CB_Level3.SelectedIndex = 0;
            }
            else
            {
                CB_Level1.SelectedIndex = 0;
                CB_Level2.SelectedIndex = 0;
                CB_Level3.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Resets the hierarchical levels.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Data.DataRowChangeEventArgs"/> instance containing the event data.</param>
        private void DataRowChangeHandler(object sender, System.Data.DataRowChangeEventArgs e)
        {
            // Recomputes the level-1 and level-2 candidates from the current column types.
            SetLevel12();	
        }
        #endregion
     
        #region Event handlers for one wizard page

        /// <summary>
        /// Builds the type grid from rawColumns and shows it in LV_Columns. It runs on each entry
        /// to step 2 but acts only after a fresh load.
        /// </summary>
        private void SetDataGrid()
        {
            // The type grid is rebuilt only after a fresh LoadTable, so going back from step 3
            // keeps the user's column types.
            if (!textReloaded) return;
             
            // set the data in the data grid
            columnTypes = new TableData();	// set the columnName column
            columnTypes.RowHeader = "Column     ";
            // These row keys are the names that IndexOfRow resolves in SetType, LoadData and
            // CB_Level2_SelectedIndexChanged.
            columnTypes.SetRowKeys(rawColumns);

            //  set the type column
            columnTypes.AddColumn(new TDStringColumn("Type        ", Functions.New(rawColumns.Length, "Marker")));

            //  set the types if format 
            if (RB_LinkageFormat.Checked)
            {
                // The first N columns become categorical, N being the chosen linkage column count.
                for (int i = 0; i < Convert.ToInt32(CB_LinkageColumnNo.SelectedItem); i++) columnTypes[i, 0] = "Categorical";
            }
            else if (RB_SimpleCCFormat.Checked) columnTypes[0, 0] = "Categorical";

            // The list view is filled from columnTypes, so the two start out in agreement.
            LV_Columns.SetItems(columnTypes,true);	
            // Cleared so that later visits to this page keep the current types until the table is
            // loaded again.
            textReloaded = false;
        }
        // when "Browse" is clicked
        private void B_TextFileBrowse_Click(object sender, System.EventArgs e)
        {
      
            // Next is activated even when the dialog is cancelled. With no path chosen, LoadTable
            // then reports that no text is available and stays on step 1.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Constants.TextFilter;
            if (openFileDialog.ShowDialog() == DialogResult.OK) TB_TextFile.Text = openFileDialog.FileName;
            openFileDialog.Dispose();
            wizardControl.EnableNextButton = WizardControl.Status.Active;
        }
        // when "FromClipboard" checked changed
        private void RB_FromClipboard_CheckedChanged(object sender, System.EventArgs e)
        {
            // The handler runs on both check and uncheck, so switching back to the file source
            // also leaves Next active.
            wizardControl.EnableNextButton = WizardControl.Status.Active;
        }
        /// <summary>
        /// Applies the type to every selected row of LV_Columns. With nothing selected, only the
        /// level lists are refreshed.
        /// </summary>
        private void SetType(string type)
        {
            string colName;
            foreach (JListViewItem lvi in LV_Columns.Items)
                if (lvi.Selected) 
                {
                    colName = lvi.Text;
                    // The lookup is by name, which is unique because duplicate names were merged
                    // in LoadTable.
                    columnTypes[columnTypes.IndexOfRow(colName), 0] = type;
                    // The list view and columnTypes are updated together so the shown type matches
                    // the one used by LoadData.
                    lvi.SubItems[1].Text = type;
                }
            // The level lists are rebuilt after each change because the set of categorical columns
            // may have changed.
            SetLevel12();
        }
        private void LV_Columns_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Shortcuts work only with Ctrl held: Ctrl+M, Ctrl+C, Ctrl+N and Ctrl+E match the four
            // link labels.
            if (!e.Control) return;
            switch (e.KeyCode)
            {
                case Keys.M:
                    SetType("Marker");
                    break;
                case Keys.C:
                    SetType("Categorical");
                    break;					
                case Keys.N:
                    SetType("Numeric");
                    break;	
                case Keys.E:
                    SetType("Exclude");
                    break;	
                // Ctrl+D is caught but does nothing.
                case Keys.D:
                    break;	
            }
        }

        private void LL_Marker_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            SetType("Marker");
        }

        private void LL_Categorical_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            SetType("Categorical");
        }

        private void LL_Numeric_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            SetType("Numeric");
        }

        private void LL_Exclude_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            SetType("Exclude");
        }
        #endregion

        /// <summary>
        /// Rebuilds the level-3 candidates whenever level 2 changes. A level-3 selection is always
        /// reset to "(generate)".
        /// </summary>
        private void CB_Level2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Level 3 can only be chosen when level 2 comes from a column.
            if (CB_Level2.SelectedIndex == 0)
            {
                CB_Level3.SetItems(new string[] {"(generate)"});
                CB_Level3.SelectedIndex = 0;
            }
            else
            {
                string level2name = CB_Level2.SelectedString;
                // The row index in columnTypes equals the column index in rawTable, so it can be
                // passed to rawTable.Col.
                int level2Ind = columnTypes.IndexOfRow(level2name);
                int[] categorical = GetCategoricalColumns();
                StringList sl3 = new StringList();
                
                sl3.Add("(generate)");
                // Every categorical column is tested against the chosen level-2 column, and
                // passing columns are listed after "(generate)".
                foreach (int colInd in categorical)
                {
                    string  [] levelData1 = Functions.ToStringArray(rawTable.Col(level2Ind));
                    Functions.TrimFront(ref levelData1);
                    string  [] levelData2 = Functions.ToStringArray(rawTable.Col(colInd));
                    Functions.TrimFront(ref levelData2);
                    // The candidate column is passed first and the level-2 column second. The
                    // level-2 column itself is never offered as level 3.
                    if (Grouping.IsHierarchical(levelData2, levelData1) && colInd!=level2Ind)
                        sl3.Add((string)columnTypes.GetRowName(colInd));
                }
                // set items for combo box 3
                CB_Level3.SetItems(sl3.ToArray());
                CB_Level3.SelectedIndex = 0;
            }
        }

        #region implement
        /// <summary>
        /// Runs when Next is pressed, with SelectedIndex still pointing at the page being left.
        /// </summary>
        protected override void OnNextClick(object sender, System.ComponentModel.CancelEventArgs e)
        {
            switch(wizardControl.SelectedIndex)
            {
                // Returning false from a loader cancels the move, so the user stays on the page
                // that failed.
                case 0: e.Cancel = !LoadTable(); break;
                // Step 2 needs no processing here, because SetType has already stored the choices
                // in columnTypes.
                case 1: break;
                case 2: e.Cancel = !LoadData(); break;
            }
        }

        #endregion

        #region Processing2
        /// <summary>
        /// Assembles the columns, header row included, into the layout PGData.Load expects,
        /// replacing the user's missing codes with Constants.Missing along the way.
        /// </summary>
        private bool LoadData()
        {
            try
            {
                // The finally block below restores the cursor.
                Cursor = Cursors.WaitCursor;
                int [] excludedColumns = GetExcludedColumns();
                // Three hierarchy columns are prepended and excluded ones dropped, e.g. 10 raw
                // columns with 2 excluded give 11 arrays, or 10 when level 1 comes from a column.
                int numOfCols = rawTable.Cols + 3 - excludedColumns.Length;

                // Holds the rawTable index of the level-1 column, or -1 when level 1 is generated.
                int level1 = -1;
                if (CB_Level1.SelectedIndex!=0)
                {
                    numOfCols--;
                    level1 = columnTypes.IndexOfRow(CB_Level1.SelectedString);
                }
                int rows = rawTable.Rows;
                // Column-major: data[k] is one whole column, with row 0 as its header.
                string[][] data = new string[numOfCols][];
                // Blocks go in a fixed order: level 3, level 2, level 1, categorical, numeric,
                // markers. The category and numeric counts passed to PGData.Load mark where each
                // block ends, so the order must not change.
                int n = 0;

                // put the hierchical data into first three columns
                if (CB_Level3.SelectedIndex == 0) data[n] = Functions.New(rows, "default");
                else data[n] = Functions.ToStringArray(rawTable.Col(columnTypes.IndexOfRow(CB_Level3.SelectedString)));
                n++;

                if (CB_Level2.SelectedIndex == 0) data[n] = Functions.New(rows, "default");
                else data[n] = Functions.ToStringArray(rawTable.Col(columnTypes.IndexOfRow(CB_Level2.SelectedString)));
                n++;
        
                // When generated, level 1 is built from Functions.Index(rows) rather than a
                // column.
                if (CB_Level1.SelectedIndex == 0) data[n] = Functions.ToStringArray(Functions.Index(rows));
                else data[n]= Functions.ToStringArray(rawTable.Col(columnTypes.IndexOfRow(CB_Level1.SelectedString)));
                n++;

                // assgin the categorical
                int[] categoricalColumns = GetCategoricalColumns();
                // CB_Level1 lists only categorical columns, so a chosen level-1 index is one of
                // these and is skipped once. That keeps the fill count equal to numOfCols.
                foreach(int colInd in categoricalColumns)
                {
                    // The level-1 column already sits in the hierarchy block, so it is skipped
                    // here and the categorical count passed to PGData.Load is reduced by one.
                    // Level-2 and level-3 columns are not skipped.
                    if (level1==colInd) continue;
                    
                    data[n] = Functions.ToStringArray(rawTable.Col(colInd));
                    // Row 0 is the header, so missing-value replacement starts at 1. A match must
                    // be exact, and only the setting is trimmed, not the cell.
                    for (int i = 1; i < data[n].Length; i++)
                        if (data[n][i] == MissingCategorical) data[n][i] = Constants.Missing;
                    n++;
                }

                // assgin the numeric
                int[] numericColumns = GetNumericColumns();
                // Numeric columns come after all categorical ones. With 3 categorical columns, one
                // of them used as level 1, they start at data[5].
                foreach(int colInd in numericColumns)
                {
                    data[n] = Functions.ToStringArray(rawTable.Col(colInd));
                    for (int i = 1; i < data[n].Length; i++)
                        if (data[n][i] == MissingNumeric) data[n][i] = Constants.Missing;
                    n++;
                }

                // assgin the genotypic
                int[] genoColumns = GetMarkerColumns();
                // Markers fill the remaining slots up to numOfCols.
                foreach(int colInd in genoColumns)
                {
                    data[n] = Functions.ToStringArray(rawTable.Col(colInd));
                    for (int i = 1; i < data[n].Length; i++)
                    {
                        // A genotype written with any accepted allele delimiter, or joined from two
                        // columns with Genotype.AlleleDelim, is split, its missing alleles are
                        // replaced, and it is rejoined with Genotype.AlleleDelim.
                        string[] genotype = Functions.Split(data[n][i], AlleleDelim + Genotype.AlleleDelim);
                        for (int j = 0; j < genotype.Length; j++)
                            if(genotype[j] == MissingAllele) genotype[j] = Constants.Missing;
                        data[n][i] = Functions.ToString(genotype, Genotype.AlleleDelim);
                    }
                    n++;
                }
                
                // import the data to PGData
                pgd = PGData.Load(this.dataName, data, IsHaplotypic, PhaseKnown, 
                    categoricalColumns.Length-(level1<0?0:1), numericColumns.Length, false);
                return true;
            }
            catch (System.Exception exp)
            {
                // Returning false keeps the wizard on step 3, and pgd keeps whatever it held
                // before.
                System.Windows.Forms.MessageBox.Show(exp.Message, "Error",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // The cursor is restored whether the load succeeds or fails.
                Cursor = Cursors.Default;
            }
        }
        #endregion

        #region Managing the view

        /// <summary>
        /// With no dataset, Finish stays disabled, as step 3 left it.
        /// </summary>
        private void ShowData()
        {
            if (pgd!=null)
            {
                pgDataViewer.SetData(pgd);
                wizardControl.EnableFinishButton = WizardControl.Status.Active;
            }
        }
        #endregion

        private void wizardControl_WizardPageLeave(VELMERIX.Controls.WizardPage wp, VELMERIX.Controls.WizardControl wc)
        {

        }
        private void SetMissing()
        {
            // The customized format keeps whatever missing codes the boxes already hold.
            if (RB_LinkageFormat.Checked || RB_SimpleCCFormat.Checked)
            {
                // Linkage and simple case control tables are given 0 as the missing allele and
                // category code.
                TB_MissingAllele.Text = "0";
                TB_MissingCategory.Text = "0";
            }
        }
        private void wizardControl_WizardPageEnter(VELMERIX.Controls.WizardPage wp, VELMERIX.Controls.WizardControl wc)
        {
            // Switches on the page being entered. Entering step 1 needs no action.
            switch(wizardControl.SelectedIndex)
            {
                // SetLevel12 reads columnTypes, so SetDataGrid must run first. Level choices are
                // recomputed on every visit.
                case 1: SetDataGrid(); SetLevel12(); break;
                // Entering this page rewrites the missing codes for linkage and simple case
                // control formats, replacing any edits made earlier.
                case 2: SetMissing(); wizardControl.EnableNextButton = WizardControl.Status.Active;
                    wizardControl.EnableFinishButton = WizardControl.Status.Disabled; break;
                // Finish becomes active only if LoadData produced a dataset.
                case 3: ShowData(); wizardControl.EnableNextButton = WizardControl.Status.Disabled; break;
            }
        }

        private void RB_LinkageFormat_CheckedChanged(object sender, System.EventArgs e)
        {
            // The combo is enabled only for the linkage format, but its selection is kept while it
            // is disabled.
            CB_LinkageColumnNo.Enabled = RB_LinkageFormat.Checked;
        }

        /// <summary>
        /// Runs once when the form loads, so the combo has a selection before LoadTable or
        /// SetDataGrid reads it.
        /// </summary>
        private void DatasetWizard_Load(object sender, System.EventArgs e)
        {
            // Index 0 is "7", the default linkage column count.
            CB_LinkageColumnNo.SelectedIndex = 0;
        }

        private void KB_Other_CheckedChanged(object sender, System.EventArgs e)
        {
            // LoadTable reads TB_Other only while KB_Other is checked.
            TB_Other.Enabled = KB_Other.Checked;
        }
    }
}
