/*
 * Two tabbed views let the user choose a subset of assays and markers from a PGData. The PGData
 * constructor detaches the trait and marker tables and binds each to a sortable view; the
 * parameterless constructor only builds controls. Select-all and select-none buttons act on a view
 * directly, while the typed name list and the AutoFilter both go through ChangeSelection. "Compute
 * property" appends a numeric column and drops that choice from its combo box. Each selection
 * change refreshes the counters and enables OK only when both views have selected rows; callers
 * then read AssayList and MarkerList.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALTERO.Collections;
using ZALTERO.GUI;
using LorriLio.Analysis.Summary;

namespace LorriLio.GUI
{
	/// <summary>
	/// Dialog for choosing a subset of assays and markers.
	/// </summary>
	public class ChooseSubsetDialog : TabDialog
	{
		//////////////////////////////////////
		//Constructors And Destructor
		//////////////////////////////////////

		#region Constructors
		public ChooseSubsetDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public ChooseSubsetDialog( PGData data )
		{
			InitializeComponent();

			pgd = data;
			// MyInit uses the views and combo boxes, so it has to run after InitializeComponent
			// has created them.
			MyInit();
		}

		#endregion

		#region Dispose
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
		#endregion
		//////////////////////////////////////
		//Fields
		//////////////////////////////////////

		#region Fields
		PGData pgd;
		/// <summary>
		/// Computed columns are appended to this table, and the same table is handed to the
		/// AutoFilter dialog, so filters can use those columns.
		/// </summary>
		TableData assayTable;
		TableData markerTable;
		#endregion

		//////////////////////////////////////
		//Properties
		//////////////////////////////////////

		#region Properties

		public string[] AssayList
		{
			get
			{
				// The selection is read from the view each time the property is called, not stored
				// when the dialog closes.
				return TV_Assays.SelectedRowKeys;
			}
		}

		public string[] MarkerList
		{
			get
			{
				return TV_Markers.SelectedRowKeys;
			}
		}

		public PGData Data
		{
			get
			{
				return pgd;
			}
		}
		#endregion

		//////////////////////////////////////
		//Methods
		//////////////////////////////////////

		#region Methods
		void MyInit()
		{
			TV_Assays.AllowSorting = true;
			TV_Markers.AllowSorting = true;

			// First page: Assays
			assayTable = pgd.DetachTraitData( false );
			TV_Assays.RowHeadersVisible = true;
			TV_Assays.SetData( assayTable );
			// Preselecting the first entry gives SelectedItem a value before the first "Compute
			// property" click.
			CB_AssayProperty.SelectedIndex = 0;

			// Second page: markers
			markerTable = pgd.DetachMarkerData( false );
			TV_Markers.RowHeadersVisible = true;
			TV_Markers.SetData( markerTable );
			CB_MarkerProperty.SelectedIndex = 0;

			// This runs after index 0 is selected; index 0 is "Missing proportion" in both lists,
			// so the selection survives the removal.
			if( pgd.IsHaplotypic )
			{
				this.CB_AssayProperty.Items.Remove( "Heterozygosity" );
				this.CB_MarkerProperty.Items.Remove( "Heterozygosity" );
			}
		}

		#endregion

		//////////////////////////////////////
		//Eventhandlers
		//////////////////////////////////////

		#region Eventhandlers

		#region Initialization Code

		#region Windows Form Designer generated code

		private TabPage TP_Second;
		private Button B_AssaySelectAll;
		private Button B_AssaySelectNone;
		private Button B_MarkerSelectNone;
		private Button B_MarkerSelectAll;
		private Button B_MarkerCustomize;
		private Button B_MarkerAutoFilter;
		private LinkLabel LL_Assay;
		private LinkLabel LL_Marker;
		private JComboBox CB_MarkerProperty;
		private Button B_AssayCustomize;
		private JTableView TV_Assays;
		private JTableView TV_Markers;
		private Button B_AssayAutoFilter;
		private Button B_AddMarkerColumn;
		private JComboBox CB_AssayProperty;
		private Button B_AddAssayColumn;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.TP_Second = new System.Windows.Forms.TabPage();
			this.TV_Markers = new ZALTERO.GUI.JTableView();
			this.B_MarkerAutoFilter = new System.Windows.Forms.Button();
			this.CB_MarkerProperty = new ZALTERO.GUI.JComboBox();
			this.B_AddMarkerColumn = new System.Windows.Forms.Button();
			this.B_MarkerSelectNone = new System.Windows.Forms.Button();
			this.B_MarkerSelectAll = new System.Windows.Forms.Button();
			this.B_MarkerCustomize = new System.Windows.Forms.Button();
			this.B_AssaySelectAll = new System.Windows.Forms.Button();
			this.B_AssaySelectNone = new System.Windows.Forms.Button();
			this.B_AssayCustomize = new System.Windows.Forms.Button();
			this.B_AssayAutoFilter = new System.Windows.Forms.Button();
			this.LL_Assay = new System.Windows.Forms.LinkLabel();
			this.LL_Marker = new System.Windows.Forms.LinkLabel();
			this.TV_Assays = new ZALTERO.GUI.JTableView();
			this.CB_AssayProperty = new ZALTERO.GUI.JComboBox();
			this.B_AddAssayColumn = new System.Windows.Forms.Button();
			this.TC_Dialog.SuspendLayout();
			this.TP_First.SuspendLayout();
			this.TP_Second.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TV_Markers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TV_Assays)).BeginInit();
			this.SuspendLayout();
			// 
			// TC_Dialog
			// 
			this.TC_Dialog.Controls.Add(this.TP_Second);
			this.TC_Dialog.ItemSize = new System.Drawing.Size(42, 18);
			this.TC_Dialog.Name = "TC_Dialog";
			this.TC_Dialog.Controls.SetChildIndex(this.TP_Second, 0);
			this.TC_Dialog.Controls.SetChildIndex(this.TP_First, 0);
			// 
			// TP_First
			// 
			this.TP_First.Controls.Add(this.CB_AssayProperty);
			this.TP_First.Controls.Add(this.B_AddAssayColumn);
			this.TP_First.Controls.Add(this.TV_Assays);
			this.TP_First.Controls.Add(this.B_AssaySelectNone);
			this.TP_First.Controls.Add(this.B_AssaySelectAll);
			this.TP_First.Controls.Add(this.B_AssayCustomize);
			this.TP_First.Controls.Add(this.B_AssayAutoFilter);
			this.TP_First.Name = "TP_First";
			this.TP_First.Text = "Choose assays";
			// 
			// B_OK
			// 
			this.B_OK.Enabled = false;
			this.B_OK.Name = "B_OK";
			// 
			// B_Cancel
			// 
			this.B_Cancel.Name = "B_Cancel";
			// 
			// TP_Second
			// 
			this.TP_Second.Controls.Add(this.TV_Markers);
			this.TP_Second.Controls.Add(this.B_MarkerAutoFilter);
			this.TP_Second.Controls.Add(this.CB_MarkerProperty);
			this.TP_Second.Controls.Add(this.B_AddMarkerColumn);
			this.TP_Second.Controls.Add(this.B_MarkerSelectNone);
			this.TP_Second.Controls.Add(this.B_MarkerSelectAll);
			this.TP_Second.Controls.Add(this.B_MarkerCustomize);
			this.TP_Second.Location = new System.Drawing.Point(4, 22);
			this.TP_Second.Name = "TP_Second";
			this.TP_Second.Size = new System.Drawing.Size(348, 318);
			this.TP_Second.TabIndex = 1;
			this.TP_Second.Text = "Choose markers";
			// 
			// TV_Markers
			// 
			this.TV_Markers.BackgroundColor = System.Drawing.Color.White;
			this.TV_Markers.CaptionVisible = false;
			this.TV_Markers.DataMember = "";
			this.TV_Markers.GridLineColor = System.Drawing.Color.DarkGray;
			this.TV_Markers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.TV_Markers.Location = new System.Drawing.Point(9, 40);
			this.TV_Markers.Name = "TV_Markers";
			this.TV_Markers.ReadOnly = true;
			this.TV_Markers.RowHeadersVisible = false;
			this.TV_Markers.Size = new System.Drawing.Size(328, 240);
			this.TV_Markers.TabIndex = 10;
			this.TV_Markers.CursorChanged += new System.EventHandler(this.TV_Markers_CursorChanged);
			// 
			// B_MarkerAutoFilter
			// 
			this.B_MarkerAutoFilter.Location = new System.Drawing.Point(178, 288);
			this.B_MarkerAutoFilter.Name = "B_MarkerAutoFilter";
			this.B_MarkerAutoFilter.TabIndex = 9;
			this.B_MarkerAutoFilter.Text = "AutoFilter";
			this.B_MarkerAutoFilter.Click += new System.EventHandler(this.B_MarkerAutoFilter_Click);
			// 
			// CB_MarkerProperty
			// 
			this.CB_MarkerProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_MarkerProperty.Items.AddRange(new object[] {
            "Missing proportion",
            "Allele number",
            "Heterozygosity",
            "Gene diversity"});
			this.CB_MarkerProperty.Location = new System.Drawing.Point(137, 8);
			this.CB_MarkerProperty.Name = "CB_MarkerProperty";
			this.CB_MarkerProperty.SelectedString = null;
			this.CB_MarkerProperty.Size = new System.Drawing.Size(200, 21);
			this.CB_MarkerProperty.TabIndex = 8;
			// 
			// B_AddMarkerColumn
			// 
			this.B_AddMarkerColumn.Location = new System.Drawing.Point(9, 8);
			this.B_AddMarkerColumn.Name = "B_AddMarkerColumn";
			this.B_AddMarkerColumn.Size = new System.Drawing.Size(104, 23);
			this.B_AddMarkerColumn.TabIndex = 7;
			this.B_AddMarkerColumn.Text = "Compute property";
			this.B_AddMarkerColumn.Click += new System.EventHandler(this.B_AddMarkerColumn_Click);
			// 
			// B_MarkerSelectNone
			// 
			this.B_MarkerSelectNone.Location = new System.Drawing.Point(93, 288);
			this.B_MarkerSelectNone.Name = "B_MarkerSelectNone";
			this.B_MarkerSelectNone.TabIndex = 5;
			this.B_MarkerSelectNone.Text = "Select none";
			this.B_MarkerSelectNone.Click += new System.EventHandler(this.B_MarkerSelectNone_Click);
			// 
			// B_MarkerSelectAll
			// 
			this.B_MarkerSelectAll.Location = new System.Drawing.Point(8, 288);
			this.B_MarkerSelectAll.Name = "B_MarkerSelectAll";
			this.B_MarkerSelectAll.TabIndex = 3;
			this.B_MarkerSelectAll.Text = "Select all";
			this.B_MarkerSelectAll.Click += new System.EventHandler(this.B_MarkerSelectAll_Click);
			// 
			// B_MarkerCustomize
			// 
			this.B_MarkerCustomize.Location = new System.Drawing.Point(263, 288);
			this.B_MarkerCustomize.Name = "B_MarkerCustomize";
			this.B_MarkerCustomize.TabIndex = 4;
			this.B_MarkerCustomize.Text = "Customize";
			this.B_MarkerCustomize.Click += new System.EventHandler(this.B_MarkerCustomize_Click);
			// 
			// B_AssaySelectAll
			// 
			this.B_AssaySelectAll.Location = new System.Drawing.Point(8, 288);
			this.B_AssaySelectAll.Name = "B_AssaySelectAll";
			this.B_AssaySelectAll.TabIndex = 1;
			this.B_AssaySelectAll.Text = "Select all";
			this.B_AssaySelectAll.Click += new System.EventHandler(this.B_AssaySelectAll_Click);
			// 
			// B_AssaySelectNone
			// 
			this.B_AssaySelectNone.Location = new System.Drawing.Point(93, 288);
			this.B_AssaySelectNone.Name = "B_AssaySelectNone";
			this.B_AssaySelectNone.TabIndex = 2;
			this.B_AssaySelectNone.Text = "Select none";
			this.B_AssaySelectNone.Click += new System.EventHandler(this.B_AssaySelectNone_Click);
			// 
			// B_AssayCustomize
			// 
			this.B_AssayCustomize.Location = new System.Drawing.Point(263, 288);
			this.B_AssayCustomize.Name = "B_AssayCustomize";
			this.B_AssayCustomize.TabIndex = 2;
			this.B_AssayCustomize.Text = "Customize";
			this.B_AssayCustomize.Click += new System.EventHandler(this.B_AssayCustomize_Click);
			// 
			// B_AssayAutoFilter
			// 
			this.B_AssayAutoFilter.Location = new System.Drawing.Point(178, 288);
			this.B_AssayAutoFilter.Name = "B_AssayAutoFilter";
			this.B_AssayAutoFilter.TabIndex = 2;
			this.B_AssayAutoFilter.Text = "AutoFilter";
			this.B_AssayAutoFilter.Click += new System.EventHandler(this.B_AssayAutoFilter_Click);
			// 
			// LL_Assay
			// 
			this.LL_Assay.Enabled = false;
			this.LL_Assay.Location = new System.Drawing.Point(16, 363);
			this.LL_Assay.Name = "LL_Assay";
			this.LL_Assay.Size = new System.Drawing.Size(72, 16);
			this.LL_Assay.TabIndex = 2;
			this.LL_Assay.TabStop = true;
			this.LL_Assay.Text = "0 assays";
			this.LL_Assay.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Assay_LinkClicked);
			// 
			// LL_Marker
			// 
			this.LL_Marker.Enabled = false;
			this.LL_Marker.Location = new System.Drawing.Point(95, 363);
			this.LL_Marker.Name = "LL_Marker";
			this.LL_Marker.Size = new System.Drawing.Size(72, 16);
			this.LL_Marker.TabIndex = 2;
			this.LL_Marker.TabStop = true;
			this.LL_Marker.Text = "0 markers";
			this.LL_Marker.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Marker_LinkClicked);
			// 
			// TV_Assays
			// 
			this.TV_Assays.BackgroundColor = System.Drawing.Color.White;
			this.TV_Assays.CaptionVisible = false;
			this.TV_Assays.DataMember = "";
			this.TV_Assays.GridLineColor = System.Drawing.Color.DarkGray;
			this.TV_Assays.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.TV_Assays.Location = new System.Drawing.Point(9, 40);
			this.TV_Assays.Name = "TV_Assays";
			this.TV_Assays.ReadOnly = true;
			this.TV_Assays.RowHeadersVisible = false;
			this.TV_Assays.Size = new System.Drawing.Size(328, 240);
			this.TV_Assays.TabIndex = 3;
			this.TV_Assays.CursorChanged += new System.EventHandler(this.TV_Assays_CursorChanged);
			// 
			// CB_AssayProperty
			// 
			this.CB_AssayProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_AssayProperty.Items.AddRange(new object[] {
            "Missing proportion",
            "Heterozygosity"});
			this.CB_AssayProperty.Location = new System.Drawing.Point(137, 8);
			this.CB_AssayProperty.Name = "CB_AssayProperty";
			this.CB_AssayProperty.SelectedString = null;
			this.CB_AssayProperty.Size = new System.Drawing.Size(200, 21);
			this.CB_AssayProperty.TabIndex = 10;
			// 
			// B_AddAssayColumn
			// 
			this.B_AddAssayColumn.Location = new System.Drawing.Point(9, 8);
			this.B_AddAssayColumn.Name = "B_AddAssayColumn";
			this.B_AddAssayColumn.Size = new System.Drawing.Size(104, 23);
			this.B_AddAssayColumn.TabIndex = 9;
			this.B_AddAssayColumn.Text = "Compute property";
			this.B_AddAssayColumn.Click += new System.EventHandler(this.B_AddAssayColumn_Click);
			// 
			// ChooseSubsetDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(370, 392);
			this.Controls.Add(this.LL_Assay);
			this.Controls.Add(this.LL_Marker);
			this.Name = "ChooseSubsetDialog";
			this.Text = "Choose Subset";
			this.Controls.SetChildIndex(this.TC_Dialog, 0);
			this.Controls.SetChildIndex(this.B_Cancel, 0);
			this.Controls.SetChildIndex(this.B_OK, 0);
			this.Controls.SetChildIndex(this.LL_Marker, 0);
			this.Controls.SetChildIndex(this.LL_Assay, 0);
			this.TC_Dialog.ResumeLayout(false);
			this.TP_First.ResumeLayout(false);
			this.TP_Second.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TV_Markers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TV_Assays)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers

		private void B_AssaySelectAll_Click( object sender, System.EventArgs e )
		{
			TV_Assays.SelectAll();
		}

		private void B_AssaySelectNone_Click( object sender, System.EventArgs e )
		{
			TV_Assays.UnSelectAll();
		}

		private void B_MarkerSelectAll_Click( object sender, System.EventArgs e )
		{
			TV_Markers.SelectAll();
		}

		private void B_MarkerSelectNone_Click( object sender, System.EventArgs e )
		{
			TV_Markers.UnSelectAll();
		}

		private void LL_Assay_LinkClicked( object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
		{
			// The selected row keys are opened as text in an editor, so the user can see or copy
			// the chosen names.
			TextData text = new TextData( TV_Assays.SelectedRowKeys );
			text.OpenInEditor();
		}

		private void LL_Marker_LinkClicked( object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
		{
			TextData text = new TextData( TV_Markers.SelectedRowKeys );
			text.OpenInEditor();
		}


		private void B_AssayCustomize_Click( object sender, System.EventArgs e )
		{
			ChooseSubsetCustomizeDialog dialog = new ChooseSubsetCustomizeDialog();
			dialog.Text = "Input assays";

			if( dialog.ShowDialog() == DialogResult.OK )
			{
				string[] userNames = dialog.NameList;
				ChangeSelection( TV_Assays, userNames, dialog.AddToSelection );
			}
			// The dialog is disposed whether the user pressed OK or not.
			dialog.Dispose();
		}

		/// <summary>
		/// Matches the names in list against the text in column 0 of each row. When addTo is true,
		/// matched rows are selected; otherwise matched rows are unselected. Rows that do not match
		/// are left as they are. Example: rows a, b, c and list {a, c} with addTo false: a and c
		/// are unselected and b keeps its state. Duplicate names in list collapse in the hash set.
		/// </summary>
		void ChangeSelection( JTableView tv, string[] list, bool addTo )
		{
			Set set = new Set( list, SetType.HashSet );
			for( int i = 0; i < tv.Rows; i++ )
			{
				string str = tv[i, 0].ToString();
				bool contains = set.Contains( str );
				if( contains && addTo != false )
					tv.Select( i );

				else if( contains && addTo == false )
					tv.UnSelect( i );
			}
		}

		private void B_MarkerCustomize_Click( object sender, System.EventArgs e )
		{
			ChooseSubsetCustomizeDialog dialog = new ChooseSubsetCustomizeDialog();
			dialog.Text = "Input markers";

			if( dialog.ShowDialog() == DialogResult.OK )
			{
				string[] userNames = dialog.NameList;
				ChangeSelection( TV_Markers, userNames, dialog.AddToSelection );
			}
			dialog.Dispose();
		}

		private void B_AddAssayColumn_Click(object sender, System.EventArgs e)
		{
			// There is one value per assay, taken by position i, so row order must follow
			// pgd.Loci.GetAssay(i).
			double[] values = new double[ pgd.AssayNo ];
			string columnName = this.CB_AssayProperty.SelectedItem.ToString();

			for( int i = 0; i < values.Length; i++ )
			{
				Assay assay = pgd.Loci.GetAssay( i );
				// A name that matches no case leaves its value at 0; the combo box only offers the
				// two names handled here.
				switch( columnName )
				{
					case "Missing proportion":
						values[i] = assay.MissingProportion();
						break;
					case "Heterozygosity":
						values[i] = assay.Heterozygosity();
						break;
				}
			}
			TDNumericColumn newColumn = new TDNumericColumn( columnName, values );
			assayTable.AddColumn( newColumn );
			// The table is rebound so the view shows the new column.
			TV_Assays.SetData( assayTable );
			// Removing the name keeps the same column from being added twice. Once the list is
			// empty the button is disabled, because SelectedItem would then have nothing to read.
			this.CB_AssayProperty.Items.Remove( columnName );

			if( this.CB_AssayProperty.Items.Count == 0 )
				B_AddAssayColumn.Enabled = false;
			else
				this.CB_AssayProperty.SelectedIndex = 0;
		}


		private void B_AddMarkerColumn_Click(object sender, System.EventArgs e)
		{
			double[] values = new double[ pgd.Loci.LocusNo ];
			string columnName = this.CB_MarkerProperty.SelectedItem.ToString();

			for( int i = 0; i < values.Length; i++ )
			{
				// A LocusSummary is built for every locus on each click, and only one of its
				// statistics is used.
				LocusSummary stat = new LocusSummary( pgd.Loci[i] );
				switch( columnName )
				{
					case "Missing proportion":
						// Availability 0.9 gives a missing proportion of 0.1.
						values[i] = 1 - stat.Availability();
						break;
					case "Allele number":
						// The allele count is stored as a double so it can go in the numeric
						// column.
						values[i] = stat.AlleleNo;
						break;
					case "Heterozygosity":
						values[i] = stat.Heterozygosity();
						break;
					case "Gene diversity":
						values[i] = stat.Diversity();
						break;
				}
			}
			TDNumericColumn newColumn = new TDNumericColumn( columnName, values );
			markerTable.AddColumn( newColumn );
			TV_Markers.SetData( markerTable );
			this.CB_MarkerProperty.Items.Remove( columnName );

			if( this.CB_MarkerProperty.Items.Count == 0 )
				B_AddMarkerColumn.Enabled = false;
			else
				this.CB_MarkerProperty.SelectedIndex = 0;

		}

		private void B_AssayAutoFilter_Click(object sender, System.EventArgs e)
		{
			AutoFilterDialog autoFilter = new AutoFilterDialog();
			// The filter sees every column in the table, including any computed so far.
			autoFilter.SetData( assayTable );

			if( autoFilter.ShowDialog() == DialogResult.OK )
			{
				// The filtered names go through the same column-0 matching as the typed list, with
				// select or unselect chosen by AddToSelection.
				string[] list = autoFilter.SelectedStrings;
				ChangeSelection( TV_Assays, list, autoFilter.AddToSelection );
			}
			autoFilter.Dispose();
		}

		private void B_MarkerAutoFilter_Click(object sender, System.EventArgs e)
		{
			AutoFilterDialog autoFilter = new AutoFilterDialog();
			autoFilter.SetData( markerTable );

			if( autoFilter.ShowDialog() == DialogResult.OK )
			{
				string[] list = autoFilter.SelectedStrings;
				ChangeSelection( TV_Markers, list, autoFilter.AddToSelection );
			}
			autoFilter.Dispose();
		}

		private void TV_Markers_CursorChanged(object sender, System.EventArgs e)
		{
			// Both handlers repeat this test because a change in either view can empty or fill one
			// side. OK needs at least one assay and at least one marker.
			if( TV_Assays.SelectedIndices.Count == 0 || TV_Markers.SelectedIndices.Count == 0 )
				B_OK.Enabled = false;
			else 
				B_OK.Enabled = true;

			// For example, 3 selected rows gives "3 markers".
			LL_Marker.Text = TV_Markers.SelectedIndices.Count + " markers";

			// The link is disabled at zero, so an empty list is never opened.
			if( TV_Markers.SelectedIndices.Count == 0 )
				LL_Marker.Enabled = false;
			else 
				LL_Marker.Enabled = true;
		}

		private void TV_Assays_CursorChanged(object sender, System.EventArgs e)
		{
			if( TV_Assays.SelectedIndices.Count == 0 || TV_Markers.SelectedIndices.Count == 0 )
				B_OK.Enabled = false;
			else 
				B_OK.Enabled = true;

			// The text updates on each cursor change, replacing the designer's initial "0 assays".
			LL_Assay.Text = TV_Assays.SelectedIndices.Count + " assays";

			if( TV_Assays.SelectedIndices.Count == 0 )
				LL_Assay.Enabled = false; 
			else 
				LL_Assay.Enabled = true;
		}

		#endregion

		#endregion
	}
}
