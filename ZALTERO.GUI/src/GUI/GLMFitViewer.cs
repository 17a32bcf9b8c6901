/*
 * Shows the results of a GLM fit as a set of tabbed viewers, one tab per part of the fit data that
 * is present. SetData stores the project and fit, clears the per-tab loaded flags and rebuilds the
 * tab list. Each viewer is then filled the first time its tab is selected. The volcano tab builds
 * a new table each time a contrast is picked. An options link opens a menu that can save viewer
 * settings into the fit's Attributes, remove them, refresh the viewers, or open a viewer's query
 * device. Saving and removing are made lasting by re-saving the item through the project.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CSHC = global::ZALTERO.Collections;
using IO = System.IO;

namespace ZALTERO.GUI
{
	//
	// class GLMFitViewer
	//

	public class GLMFitViewer : UserControl
	{
		#region Components

		/// <summary>
		/// Both are null until SetData runs, and the menu handlers and RefreshProject dereference
		/// them.
		/// </summary>
		private ZALTERO.Projects.Project project;
		/// <summary>
		/// Each non-null part of this fit gets a tab. Its Attributes dictionary carries the saved
		/// viewer settings, which ReSave writes back through the project.
		/// </summary>
		private ZALTERO.Statistics.Inference.GLMFitData data;

		/// <summary>
		/// Hidden while SetData rebuilds the tabs. A click drops CM_Options just below it.
		/// </summary>
		private System.Windows.Forms.LinkLabel LL_Options;
		private System.Windows.Forms.ContextMenu CM_Options;
		private System.Windows.Forms.MenuItem MI_SaveCurrentSetting;
		private System.Windows.Forms.MenuItem MI_RecoverDefaultSetting;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem MI_RefreshProject;
		private System.Windows.Forms.MenuItem MI_ShowQueryDevice;
		/// <summary>
		/// Added to Controls after tabControl, so it sits behind the docked tabs and is covered
		/// once SetData shows them again. SetData itself never hides it.
		/// </summary>
		private System.Windows.Forms.Label L_StartInfo;
		private VELMERIX.Controls.TabPage TP_LSMean;
		private ZALTERO.GUI.ArrayVariableControl lsMeansViewer;
		private VELMERIX.Controls.TabPage TP_Estimate;
		private ZALTERO.GUI.ArrayVariableControl estimatesViewer;
		private VELMERIX.Controls.TabPage TP_TriState;
		/// <summary>
		/// Unlike the table viewers, the two helper viewers take their saved settings dictionary
		/// directly in SetData.
		/// </summary>
		private ZALTERO.GUI.GLMFitViewerHelper.TriStateViewer triStateViewer;
		private VELMERIX.Controls.TabPage TP_PathState;
		private ZALTERO.GUI.GLMFitViewerHelper.PathStateViewer pathStateViewer;
		private VELMERIX.Controls.TabPage TP_Volcano;
		private System.Windows.Forms.Panel toolBarPanel;
		private System.Windows.Forms.CheckBox KB_AttachVolcanoAnnotation;
		/// <summary>
		/// Its items are the Estimates column names, so the selected index doubles as the contrast
		/// column passed to GetVolcanoData.
		/// </summary>
		private System.Windows.Forms.ComboBox CB_Contrast;
		private System.Windows.Forms.Label label1;
		private ZALTERO.GUI.TableControl volcanoViewer;
		private VELMERIX.Controls.TabPage TP_Report;
		private ZALTERO.GUI.TableControl reportViewer;
		private VELMERIX.Controls.TabPage TP_Log;
		private ZALTERO.GUI.JTextView logViewer;
		private VELMERIX.Controls.TabPage TP_Annotation;
		private ZALTERO.GUI.TableControl annotationViewer;
		/// <summary>
		/// The designer adds all eight pages. SetData clears them and adds back only those with
		/// data.
		/// </summary>
		private VELMERIX.Controls.TabControl tabControl;

		#endregion
		
		//-------------------------------------------------

		#region Methods

		public void RefreshProject()
		{
			// Refreshes only viewers whose data exists, using the same volcano condition as
			// SetData.
			if ( data.LSMeans != null ) lsMeansViewer.RefreshProject();
			if ( data.Estimates != null ) estimatesViewer.RefreshProject();
			if ( data.Report != null ) reportViewer.RefreshProject();
			if ( data.PValues != null && data.Estimates != null )  volcanoViewer.RefreshProject();
		}

		/// <summary>
		/// Removes every saved settings key and re-saves the item. Viewers that are already open
		/// keep their current state, which is why the message defers the effect to a restart.
		/// </summary>
		public void ClearSettings()
		{
			// These names must match the keys SaveSettings writes, or a saved setting survives the
			// reset.
			this.data.Attributes.Remove("LSMeans.CurrentSettings");
			this.data.Attributes.Remove("Estimates.CurrentSettings");
			this.data.Attributes.Remove("PValues.CurrentSettings");
			this.data.Attributes.Remove("Volcano.CurrentSettings");
			this.data.Attributes.Remove("Annotation.CurrentSettings");
			this.data.Attributes.Remove("Report.CurrentSettings");
			this.data.Attributes.Remove("TriState.CurrentSettings");
			this.data.Attributes.Remove("PathState.CurrentSettings");
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// The keys are removed from the in-memory Attributes first, so the re-saved item
				// no longer contains them.
				this.project.Items.ReSave( this.data );
				UIFunctions.ShowMessage( "Settings", "Default visualization setting has been recovered and will take effect after restart." );
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Collects settings from all seven viewers, including tabs that are hidden or never
		/// loaded, and stores them on the fit data under fixed keys. The TriState, PathState and
		/// Volcano keys are read back in this class, so their names must stay in step.
		/// </summary>
		public void SaveSettings( )
		{
			// FetchCurrentSettings writes the viewer's state into the dictionary it is given, and
			// the filled dictionary is then stored as the attribute value.
			CSHC.Dictionary config = new CSHC.Dictionary();
			this.lsMeansViewer.FetchCurrentSettings( config );
			this.data.Attributes[ "LSMeans.CurrentSettings" ] = config;

			// Each viewer gets a fresh dictionary, so one viewer's entries never end up in
			// another's saved settings.
			config = new CSHC.Dictionary();
			this.estimatesViewer.FetchCurrentSettings( config );
			this.data.Attributes[ "Estimates.CurrentSettings" ] = config;
			
			config = new CSHC.Dictionary();
			this.annotationViewer.FetchCurrentSettings( config );
			this.data.Attributes[ "Annotation.CurrentSettings" ] = config;
			
			config = new CSHC.Dictionary();
			this.reportViewer.FetchCurrentSettings( config );
			this.data.Attributes[ "Report.CurrentSettings" ] = config;

			config = new CSHC.Dictionary();
			// This key is copied onto every volcano table that CB_Contrast_SelectedIndexChanged
			// builds.
			this.volcanoViewer.FetchCurrentSettings( config );
			this.data.Attributes[ "Volcano.CurrentSettings" ] = config;
			
			config = new CSHC.Dictionary();
			// Read back with an "as" cast when the TriState tab first loads, so the stored value
			// must stay a CSHC.Dictionary.
			this.triStateViewer.FetchCurrentSettings( config );
			this.data.Attributes[ "TriState.CurrentSettings" ] = config;
			
			config = new CSHC.Dictionary();
			this.pathStateViewer.FetchCurrentSettings( config );	
			this.data.Attributes[ "PathState.CurrentSettings" ] = config;
			
			// The confirmation is shown only if ReSave returns, and the cursor is restored even if
			// it throws.
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Writes the whole item, including the seven dictionaries just stored, through the
				// project's item list.
				this.project.Items.ReSave( this.data );
				UIFunctions.ShowMessage( "Settings", "Current visualization setting has been saved permanantly.");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Hides the tabs and options link and paints the wait label before rebuilding the pages.
		/// Refresh forces that paint now, because the UI thread stays busy until this method
		/// returns. Tabs are added only for the data present, and the order of the Add calls sets
		/// the tab order.
		/// </summary>
		public void SetData( ZALTERO.Projects.Project project, ZALTERO.Statistics.Inference.GLMFitData data )
		{
			this.tabControl.Visible = false;
			this.LL_Options.Visible = false;
			this.L_StartInfo.Visible = true;
			this.L_StartInfo.Show();
			this.L_StartInfo.Refresh();

			// The fields are replaced while the viewers still show the previous fit. The flags
			// reset below make each tab reload from the new data on its next selection.
			this.data = data;
			this.project = project;

			// All eight flags go back to false, so no viewer keeps content from an earlier fit
			// once its tab is selected again.
			this.lsMeansLoaded = false;
			this.estimatesLoaded = false;
			this.triStateLoaded = false;
			this.pathStateLoaded = false;
			this.volcanoLoaded = false;
			this.annotationLoaded = false;
			this.reportLoaded = false;
			this.logLoaded = false;

			// Clear only detaches the pages. The page objects and their viewers stay in fields, so
			// the same instances are re-added below.
			this.tabControl.TabPages.Clear();
			
			// The Add order matches the designer's order. For example, a fit with only Estimates
			// and Log yields two tabs, Estimate then Log.
			if ( data.LSMeans != null ) this.tabControl.TabPages.Add( this.TP_LSMean );
			if ( data.Estimates != null ) this.tabControl.TabPages.Add( this.TP_Estimate );

			if ( data.TriState != null ) this.tabControl.TabPages.Add( this.TP_TriState );
			if ( data.PathState != null ) this.tabControl.TabPages.Add( this.TP_PathState );

			// The volcano tab needs both Estimates and PValues. Without them the contrast list is
			// emptied, so an earlier model's contrasts are not left behind.
			if ( data.Estimates != null && data.PValues != null )
				this.tabControl.TabPages.Add( this.TP_Volcano );
			else
				this.CB_Contrast.Items.Clear();
			
			if ( data.Report != null ) this.tabControl.TabPages.Add( this.TP_Report );
			if ( data.Log != null ) this.tabControl.TabPages.Add( this.TP_Log );
			if ( data.Annotation != null ) this.tabControl.TabPages.Add( this.TP_Annotation );
			
			this.tabControl.Visible = true;
			this.LL_Options.Visible = true;
		}

		#endregion

		//-------------------------------------------------

		#region Fields
		
		private bool lsMeansLoaded = false;
		/// <summary>
		/// One flag per tab, cleared by SetData and set by tabControl_SelectionChanged after a
		/// successful load.
		/// </summary>
		private bool estimatesLoaded = false;
		private bool triStateLoaded = false;
		private bool pathStateLoaded = false;
		private bool volcanoLoaded = false;
		private bool annotationLoaded = false;
		private bool reportLoaded = false;
		private bool logLoaded = false;
		
		#endregion
		
		//----------------------------------------------------------------------

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The control has no data until SetData is called.
		/// </summary>
		public GLMFitViewer()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();

			// Set after InitializeComponent so these values override the designer's.
			this.tabControl.Appearance = VELMERIX.Controls.TabControl.VisualAppearance.MultiDocument;
			this.tabControl.ShowArrows = false;
			this.tabControl.ShowClose = false;
		}

		//----------------------------------------------------------------------

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Builds every page and viewer once. Later calls to SetData only remove and re-add these
		/// same instances.
		/// </summary>
		private void InitializeComponent()
		{
			this.LL_Options = new System.Windows.Forms.LinkLabel();
			this.CM_Options = new System.Windows.Forms.ContextMenu();
			this.MI_SaveCurrentSetting = new System.Windows.Forms.MenuItem();
			this.MI_RecoverDefaultSetting = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.MI_RefreshProject = new System.Windows.Forms.MenuItem();
			this.MI_ShowQueryDevice = new System.Windows.Forms.MenuItem();
			this.L_StartInfo = new System.Windows.Forms.Label();
			this.TP_LSMean = new VELMERIX.Controls.TabPage();
			this.lsMeansViewer = new ZALTERO.GUI.ArrayVariableControl();
			this.TP_Estimate = new VELMERIX.Controls.TabPage();
			this.estimatesViewer = new ZALTERO.GUI.ArrayVariableControl();
			this.TP_TriState = new VELMERIX.Controls.TabPage();
			this.triStateViewer = new ZALTERO.GUI.GLMFitViewerHelper.TriStateViewer();
			this.TP_PathState = new VELMERIX.Controls.TabPage();
			this.pathStateViewer = new ZALTERO.GUI.GLMFitViewerHelper.PathStateViewer();
			this.TP_Volcano = new VELMERIX.Controls.TabPage();
			this.toolBarPanel = new System.Windows.Forms.Panel();
			this.KB_AttachVolcanoAnnotation = new System.Windows.Forms.CheckBox();
			this.CB_Contrast = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.volcanoViewer = new ZALTERO.GUI.TableControl();
			this.TP_Report = new VELMERIX.Controls.TabPage();
			this.reportViewer = new ZALTERO.GUI.TableControl();
			this.TP_Log = new VELMERIX.Controls.TabPage();
			this.logViewer = new ZALTERO.GUI.JTextView();
			this.TP_Annotation = new VELMERIX.Controls.TabPage();
			this.annotationViewer = new ZALTERO.GUI.TableControl();
			this.tabControl = new VELMERIX.Controls.TabControl();
			this.TP_LSMean.SuspendLayout();
			this.TP_Estimate.SuspendLayout();
			this.TP_TriState.SuspendLayout();
			this.TP_PathState.SuspendLayout();
			this.TP_Volcano.SuspendLayout();
			this.toolBarPanel.SuspendLayout();
			this.TP_Report.SuspendLayout();
			this.TP_Log.SuspendLayout();
			this.TP_Annotation.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// LL_Options
			// 
			this.LL_Options.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.LL_Options.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(251)), ((System.Byte)(233)));
			this.LL_Options.Location = new System.Drawing.Point(608, 5);
			this.LL_Options.Name = "LL_Options";
			this.LL_Options.Size = new System.Drawing.Size(128, 17);
			this.LL_Options.TabIndex = 10;
			this.LL_Options.TabStop = true;
			this.LL_Options.Text = "Click here for options";
			this.LL_Options.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.LL_Options.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Options_LinkClicked);
			// 
			// CM_Options
			// 
			this.CM_Options.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MI_SaveCurrentSetting,
			this.MI_RecoverDefaultSetting,
			this.menuItem2,
			this.MI_RefreshProject,
			this.MI_ShowQueryDevice});
			// 
			// MI_SaveCurrentSetting
			// 
			this.MI_SaveCurrentSetting.Index = 0;
			this.MI_SaveCurrentSetting.Text = "Save Current Settings";
			this.MI_SaveCurrentSetting.Click += new System.EventHandler(this.MI_SaveCurrentSetting_Click);
			// 
			// MI_RecoverDefaultSetting
			// 
			this.MI_RecoverDefaultSetting.Index = 1;
			this.MI_RecoverDefaultSetting.Text = "Recover Default Settings";
			this.MI_RecoverDefaultSetting.Click += new System.EventHandler(this.MI_RecoverDefaultSetting_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// MI_RefreshProject
			// 
			this.MI_RefreshProject.Index = 3;
			this.MI_RefreshProject.Text = "Refresh Project";
			this.MI_RefreshProject.Click += new System.EventHandler(this.MI_RefreshProject_Click);
			// 
			// MI_ShowQueryDevice
			// 
			this.MI_ShowQueryDevice.Index = 4;
			this.MI_ShowQueryDevice.Text = "Show Query Device";
			this.MI_ShowQueryDevice.Click += new System.EventHandler(this.MI_ShowQueryDevice_Click);
			// 
			// L_StartInfo
			// 
			this.L_StartInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.L_StartInfo.Location = new System.Drawing.Point(40, 0);
			this.L_StartInfo.Name = "L_StartInfo";
			this.L_StartInfo.Size = new System.Drawing.Size(400, 32);
			this.L_StartInfo.TabIndex = 11;
			this.L_StartInfo.Text = "Initializing visualizations, please wait...";
			// 
			// TP_LSMean
			// 
			this.TP_LSMean.Controls.Add(this.lsMeansViewer);
			this.TP_LSMean.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_LSMean.Location = new System.Drawing.Point(0, 25);
			this.TP_LSMean.Name = "TP_LSMean";
			this.TP_LSMean.Selected = false;
			this.TP_LSMean.Size = new System.Drawing.Size(746, 471);
			this.TP_LSMean.TabIndex = 0;
			this.TP_LSMean.Text = "LSMean";
			this.TP_LSMean.Title = "LSMean";
			// 
			// lsMeansViewer
			// 
			this.lsMeansViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lsMeansViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lsMeansViewer.Location = new System.Drawing.Point(0, 0);
			this.lsMeansViewer.Name = "lsMeansViewer";
			this.lsMeansViewer.ShowQueryDevice = false;
			this.lsMeansViewer.Size = new System.Drawing.Size(746, 471);
			this.lsMeansViewer.TabIndex = 0;
			// 
			// TP_Estimate
			// 
			this.TP_Estimate.Controls.Add(this.estimatesViewer);
			this.TP_Estimate.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_Estimate.Location = new System.Drawing.Point(0, 25);
			this.TP_Estimate.Name = "TP_Estimate";
			this.TP_Estimate.Selected = false;
			this.TP_Estimate.Size = new System.Drawing.Size(746, 471);
			this.TP_Estimate.TabIndex = 1;
			this.TP_Estimate.Text = "Estimate";
			this.TP_Estimate.Title = "Estimate";
			// 
			// estimatesViewer
			// 
			this.estimatesViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.estimatesViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.estimatesViewer.Location = new System.Drawing.Point(0, 0);
			this.estimatesViewer.Name = "estimatesViewer";
			this.estimatesViewer.ShowQueryDevice = false;
			this.estimatesViewer.Size = new System.Drawing.Size(746, 471);
			this.estimatesViewer.TabIndex = 0;
			// 
			// TP_TriState
			// 
			this.TP_TriState.Controls.Add(this.triStateViewer);
			this.TP_TriState.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_TriState.Location = new System.Drawing.Point(0, 25);
			this.TP_TriState.Name = "TP_TriState";
			this.TP_TriState.Selected = false;
			this.TP_TriState.Size = new System.Drawing.Size(746, 471);
			this.TP_TriState.TabIndex = 3;
			this.TP_TriState.Text = "TriState";
			this.TP_TriState.Title = "TriState";
			// 
			// triStateViewer
			// 
			this.triStateViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.triStateViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.triStateViewer.Location = new System.Drawing.Point(0, 0);
			this.triStateViewer.Name = "triStateViewer";
			this.triStateViewer.Size = new System.Drawing.Size(746, 471);
			this.triStateViewer.TabIndex = 0;
			// 
			// TP_PathState
			// 
			this.TP_PathState.Controls.Add(this.pathStateViewer);
			this.TP_PathState.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_PathState.Location = new System.Drawing.Point(0, 25);
			this.TP_PathState.Name = "TP_PathState";
			this.TP_PathState.Selected = false;
			this.TP_PathState.Size = new System.Drawing.Size(746, 471);
			this.TP_PathState.TabIndex = 10;
			this.TP_PathState.Title = "PathState";
			// 
			// pathStateViewer
			// 
			this.pathStateViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pathStateViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.pathStateViewer.Location = new System.Drawing.Point(0, 0);
			this.pathStateViewer.Name = "pathStateViewer";
			this.pathStateViewer.Size = new System.Drawing.Size(746, 471);
			this.pathStateViewer.TabIndex = 0;
			// 
			// TP_Volcano
			// 
			this.TP_Volcano.Controls.Add(this.toolBarPanel);
			this.TP_Volcano.Controls.Add(this.volcanoViewer);
			this.TP_Volcano.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_Volcano.Location = new System.Drawing.Point(0, 25);
			this.TP_Volcano.Name = "TP_Volcano";
			this.TP_Volcano.Selected = false;
			this.TP_Volcano.Size = new System.Drawing.Size(746, 471);
			this.TP_Volcano.TabIndex = 4;
			this.TP_Volcano.Text = "Volcano";
			this.TP_Volcano.Title = "Volcano";
			// 
			// toolBarPanel
			// 
			this.toolBarPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toolBarPanel.Controls.Add(this.KB_AttachVolcanoAnnotation);
			this.toolBarPanel.Controls.Add(this.CB_Contrast);
			this.toolBarPanel.Controls.Add(this.label1);
			this.toolBarPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.toolBarPanel.Location = new System.Drawing.Point(424, 0);
			this.toolBarPanel.Name = "toolBarPanel";
			this.toolBarPanel.Size = new System.Drawing.Size(320, 20);
			this.toolBarPanel.TabIndex = 0;
			// 
			// KB_AttachVolcanoAnnotation
			// 
			this.KB_AttachVolcanoAnnotation.Location = new System.Drawing.Point(198, -1);
			this.KB_AttachVolcanoAnnotation.Name = "KB_AttachVolcanoAnnotation";
			this.KB_AttachVolcanoAnnotation.Size = new System.Drawing.Size(112, 24);
			this.KB_AttachVolcanoAnnotation.TabIndex = 2;
			this.KB_AttachVolcanoAnnotation.Text = "Attach annotation";
			// 
			// CB_Contrast
			// 
			this.CB_Contrast.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CB_Contrast.Location = new System.Drawing.Point(65, 0);
			this.CB_Contrast.Name = "CB_Contrast";
			this.CB_Contrast.Size = new System.Drawing.Size(120, 21);
			this.CB_Contrast.TabIndex = 1;
			this.CB_Contrast.SelectedIndexChanged += new System.EventHandler(this.CB_Contrast_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(57, 18);
			this.label1.TabIndex = 0;
			this.label1.Text = "Contrast";
			// 
			// volcanoViewer
			// 
			this.volcanoViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.volcanoViewer.Enabled = false;
			this.volcanoViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.volcanoViewer.Location = new System.Drawing.Point(0, 0);
			this.volcanoViewer.Name = "volcanoViewer";
			this.volcanoViewer.ShowQueryDevice = false;
			this.volcanoViewer.Size = new System.Drawing.Size(746, 471);
			this.volcanoViewer.TabIndex = 1;
			// 
			// TP_Report
			// 
			this.TP_Report.Controls.Add(this.reportViewer);
			this.TP_Report.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_Report.Location = new System.Drawing.Point(0, 25);
			this.TP_Report.Name = "TP_Report";
			this.TP_Report.Size = new System.Drawing.Size(746, 471);
			this.TP_Report.TabIndex = 5;
			this.TP_Report.Text = "Report";
			this.TP_Report.Title = "Report";
			// 
			// reportViewer
			// 
			this.reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportViewer.Enabled = false;
			this.reportViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.reportViewer.Location = new System.Drawing.Point(0, 0);
			this.reportViewer.Name = "reportViewer";
			this.reportViewer.ShowQueryDevice = false;
			this.reportViewer.Size = new System.Drawing.Size(746, 471);
			this.reportViewer.TabIndex = 0;
			// 
			// TP_Log
			// 
			this.TP_Log.Controls.Add(this.logViewer);
			this.TP_Log.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_Log.Location = new System.Drawing.Point(0, 25);
			this.TP_Log.Name = "TP_Log";
			this.TP_Log.Selected = false;
			this.TP_Log.Size = new System.Drawing.Size(746, 471);
			this.TP_Log.TabIndex = 6;
			this.TP_Log.Text = "Log";
			this.TP_Log.Title = "Log";
			// 
			// logViewer
			// 
			this.logViewer.DetectUrls = false;
			this.logViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logViewer.Location = new System.Drawing.Point(0, 0);
			this.logViewer.Name = "logViewer";
			this.logViewer.ReadOnly = true;
			this.logViewer.Size = new System.Drawing.Size(746, 471);
			this.logViewer.TabIndex = 0;
			this.logViewer.Text = "";
			this.logViewer.WordWrap = false;
			// 
			// TP_Annotation
			// 
			this.TP_Annotation.Controls.Add(this.annotationViewer);
			this.TP_Annotation.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.TP_Annotation.Location = new System.Drawing.Point(0, 25);
			this.TP_Annotation.Name = "TP_Annotation";
			this.TP_Annotation.Selected = false;
			this.TP_Annotation.Size = new System.Drawing.Size(746, 471);
			this.TP_Annotation.TabIndex = 9;
			this.TP_Annotation.Title = "Annotation";
			// 
			// annotationViewer
			// 
			this.annotationViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.annotationViewer.Enabled = false;
			this.annotationViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.annotationViewer.Location = new System.Drawing.Point(0, 0);
			this.annotationViewer.Name = "annotationViewer";
			this.annotationViewer.ShowQueryDevice = false;
			this.annotationViewer.Size = new System.Drawing.Size(746, 471);
			this.annotationViewer.TabIndex = 0;
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.IDEPixelArea = true;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.PositionTop = true;
			this.tabControl.SelectedIndex = 5;
			this.tabControl.SelectedTab = this.TP_Report;
			this.tabControl.Size = new System.Drawing.Size(746, 496);
			this.tabControl.TabIndex = 0;
			this.tabControl.TabPages.AddRange(new VELMERIX.Controls.TabPage[] {
			this.TP_LSMean,
			this.TP_Estimate,
			this.TP_TriState,
			this.TP_PathState,
			this.TP_Volcano,
			this.TP_Report,
			this.TP_Log,
			this.TP_Annotation});
			this.tabControl.SelectionChanged += new System.EventHandler(this.tabControl_SelectionChanged);
			// 
			// GLMFitViewer
			// 
			this.Controls.Add(this.LL_Options);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.L_StartInfo);
			this.Name = "GLMFitViewer";
			this.Size = new System.Drawing.Size(746, 496);
			this.TP_LSMean.ResumeLayout(false);
			this.TP_Estimate.ResumeLayout(false);
			this.TP_TriState.ResumeLayout(false);
			this.TP_PathState.ResumeLayout(false);
			this.TP_Volcano.ResumeLayout(false);
			this.toolBarPanel.ResumeLayout(false);
			this.TP_Report.ResumeLayout(false);
			this.TP_Log.ResumeLayout(false);
			this.TP_Annotation.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region EventHandler

		//------------------------------------------------------------------

		private void CB_Contrast_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The index is -1 after the item list is cleared, and that is not a valid contrast.
			if ( this.CB_Contrast.SelectedIndex < 0 ) return;
			
			// The annotation checkbox is read only here, so a change to it applies when a contrast
			// is next selected.
			ZALTERO.Collections.TableData data = this.data.GetVolcanoData( this.CB_Contrast.SelectedIndex, this.KB_AttachVolcanoAnnotation.Checked );
			// Every contrast change builds a new table, so the saved volcano settings are attached
			// to each one under the key the table viewer reads.
			data.Attributes["CurrentSettings"] = this.data.Attributes["Volcano.CurrentSettings"];
			// The table is new on every call, so the viewer is reset with it rather than updated.
			this.volcanoViewer.SetData( this.project, data );
		}

		/// <summary>
		/// Each tab fills its viewer only the first time it is selected. The matching flag is set
		/// only after SetData returns, so a load that throws is tried again on the next selection.
		/// </summary>
		private void tabControl_SelectionChanged(object sender, EventArgs e)
		{
			// Pages are matched by reference against the page fields, so a tab's identity does not
			// depend on its title.
			if ( this.tabControl.SelectedTab == this.TP_LSMean )
			{
				if (  lsMeansLoaded == false )
				{
					ZALTERO.Statistics.MatrixData data = this.data.LSMeans;
					lsMeansViewer.SetData( this.project, data);
					lsMeansLoaded = true;
				}
			}
			else if  ( this.tabControl.SelectedTab == this.TP_Estimate )
			{
				if (  estimatesLoaded == false )
				{
					ZALTERO.Statistics.MatrixData data = this.data.Estimates;
					estimatesViewer.SetData( this.project, data);
					estimatesLoaded = true;
				}
			}
			else if  ( this.tabControl.SelectedTab == this.TP_Volcano )
			{
				if (  volcanoLoaded == false )
				{
					// Contrasts are the Estimates column names, so a combo index is also the
					// column index passed to GetVolcanoData.
					ZALTERO.Statistics.MatrixData data = this.data.Estimates;
					// If ColumnNames has another runtime type, this cast throws before
					// volcanoLoaded is set, so the load is tried again on the next selection.
					string[] columnNames = (string[])data.ColumnNames;
					UIFunctions.SetItems( this.CB_Contrast, columnNames );
					// Setting the index raises SelectedIndexChanged, and that handler fills the
					// volcano viewer with the first contrast.
					this.CB_Contrast.SelectedIndex = 0;
					
					volcanoLoaded = true;
				}
			}
			else if  ( this.tabControl.SelectedTab == this.TP_TriState )
			{
				if (  triStateLoaded == false )
				{
					// The "as" cast gives null when no settings were saved or the value has
					// another type, and that null is passed on to the viewer.
					ZALTERO.Collections.Dictionary config = this.data.Attributes["TriState.CurrentSettings"] as ZALTERO.Collections.Dictionary;
					triStateViewer.SetData( this.project, this.data.TriState, config );
					triStateLoaded = true;
				}
			}
			else if ( this.tabControl.SelectedTab == this.TP_PathState )
			{
				if (  pathStateLoaded == false )
				{
					ZALTERO.Collections.Dictionary config = this.data.Attributes["PathState.CurrentSettings"] as ZALTERO.Collections.Dictionary;
					// The annotation table is passed even when the fit has none, because this tab
					// depends only on PathState being present.
					pathStateViewer.SetData( this.project, this.data.PathState, this.data.Annotation, config );	
					pathStateLoaded = true;
				}
			}
			else if ( this.tabControl.SelectedTab == this.TP_Annotation )
			{
				if (  annotationLoaded == false )
				{
					ZALTERO.Collections.TableData data = this.data.Annotation;
					annotationViewer.SetData( this.project, data );
					annotationLoaded = true;
				}
			}
			else if ( this.tabControl.SelectedTab == this.TP_Report )
			{
				if (  reportLoaded == false )
				{
					ZALTERO.Collections.TableData data = this.data.Report;
					reportViewer.SetData( this.project, data );
					reportLoaded = true;
				}
			}
			else if ( this.tabControl.SelectedTab == this.TP_Log )
			{
				if (  logLoaded == false )
				{
					// The log viewer takes only the log content and no project.
					logViewer.SetData( this.data.Log );
					logLoaded = true;
				}
			}
		}

		private void LL_Options_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The point is in this control's coordinates. With the designer layout (x 608, width
			// 128, y 5, height 17), the menu opens at (736, 23). Because the link is anchored
			// right, x follows it when the control is resized.
			this.CM_Options.Show( this, new Point( this.LL_Options.Right, this.LL_Options.Bottom + 1 ) );
		}

		private void MI_RefreshProject_Click(object sender, System.EventArgs e)
		{
			this.RefreshProject();
		}

		private void MI_SaveCurrentSetting_Click(object sender, System.EventArgs e)
		{
			this.SaveSettings();
		}

		private void MI_RecoverDefaultSetting_Click(object sender, System.EventArgs e)
		{
			this.ClearSettings();
		}

		/// <summary>
		/// Each branch only sets ShowQueryDevice to true. Nothing in this class sets it back to
		/// false.
		/// </summary>
		private void MI_ShowQueryDevice_Click(object sender, System.EventArgs e)
		{
			// Only the four table viewers have a query device. The menu item does nothing on the
			// other tabs.
			if ( this.tabControl.SelectedTab == this.TP_LSMean )
				this.lsMeansViewer.ShowQueryDevice = true;
			else if ( this.tabControl.SelectedTab == this.TP_Estimate )
				this.estimatesViewer.ShowQueryDevice = true;
			else if ( this.tabControl.SelectedTab == this.TP_Volcano )
				this.volcanoViewer.ShowQueryDevice = true;
			else if ( this.tabControl.SelectedTab == this.TP_Annotation )
				this.annotationViewer.ShowQueryDevice = true;
		}

		#endregion
	}
}
