/*
 * Shows one matrix dataset in three tabs: the Data tab through arrayVariableControl, the Design
 * tab from the dataset's column-info table and the Annotation tab from its row-info table. The
 * project and dataset stay null until SetData stores them, so SetData must come before the
 * settings and refresh actions. Design and Annotation load only when their tab is selected,
 * tracked by two flags that SetData resets. Saving collects each viewer's settings into attributes
 * on the dataset and its row and column tables and resaves the dataset through the project.
 * Clearing removes those same attributes and resaves.
 */
#region using

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using VELMERIX.Controls;

using ZALTERO;
using ZALTERO.Statistics;
using ZALTERO.Collections;

#endregion

namespace ZALTERO.GUI
{
	/// <summary>
	///		Summary description for ArrayVariableViewer.
	/// </summary>
	public class ArrayVariableViewer : System.Windows.Forms.UserControl
	{
		#region private fields

		//General fields
		private Projects.Project project = null;
		//Data fields
		private MatrixData data = null;

		#endregion
		#region Component fields

		/// <summary>
		/// The designer makes the Annotation tab (index 2) the starting selection. The first
		/// SetData therefore loads the Annotation viewer at once through
		/// tabControl_SelectionChanged, while Design waits until it is clicked.
		/// </summary>
		private VELMERIX.Controls.TabControl tabControl;
		private VELMERIX.Controls.TabPage TP_Data;
		private ArrayVariableControl arrayVariableControl;
		private VELMERIX.Controls.TabPage TP_Design;
		private TableControl designViewer;
		private VELMERIX.Controls.TabPage TP_Annotation;
		private TableControl annotationViewer;
		private MenuItem menuItem2;
		private MenuItem MI_SaveCurrentSetting;
		private MenuItem MI_RecoverDefaultSetting;
		private MenuItem MI_RefreshProject;
		private LinkLabel LL_Options;
		private ContextMenu CM_Options;
		private MenuItem MI_ShowQueryDevice;
		private Label L_StartInfo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Methods
		/// <summary>
		/// Forwards to all three viewers, whether or not their tab has been loaded yet.
		/// </summary>
		public void RefreshProject()
		{
			arrayVariableControl.RefreshProject();
			designViewer.RefreshProject();
			annotationViewer.RefreshProject();
		}

		/// <summary>
		/// Uses the data and project stored by SetData, so it must run after that call.
		/// </summary>
		public void ClearSettings()
		{
			// The dataset key is "Dataset.CurrentSettings", while the row and column tables use
			// "CurrentSettings".
			data.Attributes.Remove("Dataset.CurrentSettings");
			data.RowInfo.ToTableData().Attributes.Remove("CurrentSettings");
			data.ColumnInfo.ToTableData().Attributes.Remove("CurrentSettings");

			// The finally block restores the cursor even if ReSave throws.
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// ReSave persists the whole dataset, so the three attribute removals above reach
				// storage only through this call.
				project.Items.ReSave(data);//Save project
				UIFunctions.ShowMessage("Settings", "Default visualization setting has been recovered and will take effect after restart.");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}			
		}

		/// <summary>
		/// Each viewer's settings go beside the data it shows. The Data control's go on the
		/// dataset, Design's on the column-info table and Annotation's on the row-info table. These
		/// are the same tables tabControl_SelectionChanged passes to those viewers.
		/// </summary>
		public void SaveSettings()
		{
			Dictionary settings = new Dictionary();
			arrayVariableControl.FetchCurrentSettings(settings);
			// Removed first so that Add does not meet an existing key. The key names must match
			// those cleared in ClearSettings.
			data.Attributes.Remove("Dataset.CurrentSettings");
			data.Attributes.Add("Dataset.CurrentSettings", settings);

			// A fresh Dictionary for each viewer keeps every attribute holding its own instance
			// rather than one shared, overwritten object.
			settings = new Dictionary();
			designViewer.FetchCurrentSettings(settings);
			data.ColumnInfo.ToTableData().Attributes.Remove("CurrentSettings");
			data.ColumnInfo.ToTableData().Attributes.Add("CurrentSettings", settings);
			
			settings = new Dictionary();
			annotationViewer.FetchCurrentSettings(settings);
			data.RowInfo.ToTableData().Attributes.Remove("CurrentSettings");
			data.RowInfo.ToTableData().Attributes.Add("CurrentSettings", settings);
			
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				project.Items.ReSave(data);//Save project
				UIFunctions.ShowMessage("Settings", "Current visualization setting has been saved permanantly.");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Reads and writes only the Data tab's control. The menu handler instead acts on whichever
		/// tab is selected.
		/// </summary>
		public bool ShowQueryDevice
		{
			get
			{
				return arrayVariableControl.ShowQueryDevice;
			}
			set
			{
				arrayVariableControl.ShowQueryDevice = value;
			}
		}
		#endregion
		#region Data Operation
		/// <summary>
		/// The non-preview overload, which leaves the query devices and option menu items
		/// unchanged.
		/// </summary>
		public void SetData(Projects.Project project, MatrixData md)
		{
			SetData(project, md, false);
		}
		
		/// <summary>
		/// Shows the wait label, loads the Data tab and restores the tabs. Design and Annotation
		/// load on first selection, or at once if already selected. Requires a project and a dataset before the settings and
		/// refresh actions are used.
		/// </summary>
		public void SetData(Projects.Project project, MatrixData md, bool previewMode)
		{
			//SUPPRESS ALL
			tabControl.Visible = false;
			LL_Options.Visible = false;

			L_StartInfo.Visible = true;
			L_StartInfo.Show();
			// The tab control is docked to fill and sits above the label, so hiding it uncovers
			// the label. Refresh paints it now, before the load below holds the UI thread.
			L_StartInfo.Refresh();

			this.project = project;
			data = md;
			// Clearing both flags makes the next selection of Design or Annotation load from the
			// new dataset instead of keeping the previous one.
			designLoaded = false;
			annotationLoaded = false;

			arrayVariableControl.SetData(project, md);

			//RESTORE ALL
			tabControl.Visible = true;
			LL_Options.Visible = true;
			// Called directly so that a Design or Annotation tab that is already selected loads
			// now. Otherwise it would wait for a selection change.
			tabControl_SelectionChanged(this, EventArgs.Empty);

			// Preview mode only ever turns these off here. A later call without preview does not
			// turn them back on.
			if (previewMode)
			{
				arrayVariableControl.ShowQueryDevice = false;
				designViewer.ShowQueryDevice = false;
				annotationViewer.ShowQueryDevice = false;

				MI_RecoverDefaultSetting.Enabled = false;
				MI_SaveCurrentSetting.Enabled = false;
				MI_RefreshProject.Enabled = false;
			}
	}
		#endregion

		#region lazy load
		/// <summary>
		/// Each is set on the first selection of its tab, and SetData clears them. A
		/// later SetData reloads tabs already loaded.
		/// </summary>
		private bool designLoaded = false;
		private bool annotationLoaded = false;
		#endregion

		/// <summary>
		/// These appearance settings come after InitializeComponent, so they override whatever the
		/// designer code sets on the tab control.
		/// </summary>
		public ArrayVariableViewer()
		{
			InitializeComponent();
			#region New 2005/12/20 appearance

			tabControl.Appearance = VELMERIX.Controls.TabControl.VisualAppearance.IDE;
			tabControl.ShowArrows = false;
			tabControl.ShowClose = false;

			#endregion
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit Dispose, not on the
			// finalizer path. The base class runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new VELMERIX.Controls.TabControl();
			this.TP_Data = new VELMERIX.Controls.TabPage();
			this.arrayVariableControl = new ZALTERO.GUI.ArrayVariableControl();
			this.TP_Design = new VELMERIX.Controls.TabPage();
			this.designViewer = new ZALTERO.GUI.TableControl();
			this.TP_Annotation = new VELMERIX.Controls.TabPage();
			this.annotationViewer = new ZALTERO.GUI.TableControl();
			this.CM_Options = new System.Windows.Forms.ContextMenu();
			this.MI_SaveCurrentSetting = new System.Windows.Forms.MenuItem();
			this.MI_RecoverDefaultSetting = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.MI_RefreshProject = new System.Windows.Forms.MenuItem();
			this.MI_ShowQueryDevice = new System.Windows.Forms.MenuItem();
			this.LL_Options = new System.Windows.Forms.LinkLabel();
			this.L_StartInfo = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.TP_Data.SuspendLayout();
			this.TP_Design.SuspendLayout();
			this.TP_Annotation.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.IDEPixelArea = true;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.PositionTop = true;
			this.tabControl.SelectedIndex = 2;
			this.tabControl.SelectedTab = this.TP_Annotation;
			this.tabControl.Size = new System.Drawing.Size(608, 464);
			this.tabControl.TabIndex = 0;
			this.tabControl.TabPages.AddRange(new VELMERIX.Controls.TabPage[] {
																			 this.TP_Data,
																			 this.TP_Design,
																			 this.TP_Annotation});
			this.tabControl.SelectionChanged += new System.EventHandler(this.tabControl_SelectionChanged);
			// 
			// TP_Data
			// 
			this.TP_Data.Controls.Add(this.arrayVariableControl);
			this.TP_Data.Location = new System.Drawing.Point(0, 25);
			this.TP_Data.Name = "TP_Data";
			this.TP_Data.Selected = false;
			this.TP_Data.Size = new System.Drawing.Size(608, 439);
			this.TP_Data.TabIndex = 3;
			this.TP_Data.Title = "Data";
			// 
			// arrayVariableControl
			// 
			this.arrayVariableControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.arrayVariableControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.arrayVariableControl.Location = new System.Drawing.Point(0, 0);
			this.arrayVariableControl.Name = "arrayVariableControl";
			this.arrayVariableControl.Size = new System.Drawing.Size(608, 439);
			this.arrayVariableControl.TabIndex = 0;
			// 
			// TP_Design
			// 
			this.TP_Design.Controls.Add(this.designViewer);
			this.TP_Design.Location = new System.Drawing.Point(0, 25);
			this.TP_Design.Name = "TP_Design";
			this.TP_Design.Selected = false;
			this.TP_Design.Size = new System.Drawing.Size(608, 439);
			this.TP_Design.TabIndex = 4;
			this.TP_Design.Title = "Design";
			// 
			// designViewer
			// 
			this.designViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.designViewer.Enabled = false;
			this.designViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.designViewer.Location = new System.Drawing.Point(0, 0);
			this.designViewer.Name = "designViewer";
			this.designViewer.Size = new System.Drawing.Size(608, 439);
			this.designViewer.TabIndex = 0;
			// 
			// TP_Annotation
			// 
			this.TP_Annotation.Controls.Add(this.annotationViewer);
			this.TP_Annotation.Location = new System.Drawing.Point(0, 25);
			this.TP_Annotation.Name = "TP_Annotation";
			this.TP_Annotation.Size = new System.Drawing.Size(608, 439);
			this.TP_Annotation.TabIndex = 5;
			this.TP_Annotation.Title = "Annotation";
			// 
			// annotationViewer
			// 
			this.annotationViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.annotationViewer.Enabled = false;
			this.annotationViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.annotationViewer.Location = new System.Drawing.Point(0, 0);
			this.annotationViewer.Name = "annotationViewer";
			this.annotationViewer.Size = new System.Drawing.Size(608, 439);
			this.annotationViewer.TabIndex = 0;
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
			this.MI_SaveCurrentSetting.Click += new System.EventHandler(this.MI_SaveCurrentSettings_Click);
			// 
			// MI_RecoverDefaultSetting
			// 
			this.MI_RecoverDefaultSetting.Index = 1;
			this.MI_RecoverDefaultSetting.Text = "Recover Default Settings";
			this.MI_RecoverDefaultSetting.Click += new System.EventHandler(this.MI_RecoverDefaultSettings_Click);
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
			// LL_Options
			// 
			this.LL_Options.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.LL_Options.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(251)), ((System.Byte)(233)));
			this.LL_Options.Location = new System.Drawing.Point(464, 5);
			this.LL_Options.Name = "LL_Options";
			this.LL_Options.Size = new System.Drawing.Size(136, 17);
			this.LL_Options.TabIndex = 6;
			this.LL_Options.TabStop = true;
			this.LL_Options.Text = "Click here for options";
			this.LL_Options.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.LL_Options.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Options_LinkClicked);
			// 
			// L_StartInfo
			// 
			this.L_StartInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.L_StartInfo.Location = new System.Drawing.Point(40, 0);
			this.L_StartInfo.Name = "L_StartInfo";
			this.L_StartInfo.Size = new System.Drawing.Size(400, 32);
			this.L_StartInfo.TabIndex = 7;
			this.L_StartInfo.Text = "Initializing visualizations, please wait...";
			this.L_StartInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ArrayVariableViewer
			// 
			this.Controls.Add(this.LL_Options);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.L_StartInfo);
			this.Name = "ArrayVariableViewer";
			this.Size = new System.Drawing.Size(608, 464);
			this.tabControl.ResumeLayout(false);
			this.TP_Data.ResumeLayout(false);
			this.TP_Design.ResumeLayout(false);
			this.TP_Annotation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region event handler

		private void LL_Options_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Opens the menu at the link's bottom-right corner, one pixel below it.
			CM_Options.Show(this, new Point(LL_Options.Right, LL_Options.Bottom + 1));
		}

		private void MI_SaveCurrentSettings_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}

		private void MI_RecoverDefaultSettings_Click(object sender, System.EventArgs e)
		{
			ClearSettings();
		}

		private void MI_RefreshProject_Click(object sender, System.EventArgs e)
		{
			RefreshProject();
		}

		private void tabControl_SelectionChanged(object sender, System.EventArgs e)
		{
			// Example: after SetData with Annotation selected, the row-info table loads and
			// annotationLoaded becomes true. Picking Design then loads the column-info table.
			// Returning to Annotation does nothing until the next SetData clears the flags.
			if(tabControl.SelectedTab == TP_Annotation)
			{
				if(!annotationLoaded)
				{
					annotationViewer.SetData(project, data.RowInfo.ToTableData());
					annotationLoaded = true;
				}
			}
			else if(tabControl.SelectedTab == TP_Design)
			{
				if(!designLoaded)
				{
					// The flag is set only after SetData returns, so if the load throws, the next
					// selection of this tab tries again.
					designViewer.SetData(project, data.ColumnInfo.ToTableData());
					designLoaded = true;
				}
			}
		}

		private void MI_ShowQueryDevice_Click(object sender, System.EventArgs e)
		{
			// Only the viewer on the selected tab is changed.
			if(tabControl.SelectedTab == TP_Data)
				arrayVariableControl.ShowQueryDevice = true;
			else if(tabControl.SelectedTab == TP_Design)
				designViewer.ShowQueryDevice = true;
			else if(tabControl.SelectedTab == TP_Annotation)
				annotationViewer.ShowQueryDevice = true;
		}
		#endregion
	}
}
