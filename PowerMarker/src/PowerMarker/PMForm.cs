/*
 * Builds the main window of a genetic marker analysis program: a menu bar, a toolbar and a tabbed
 * document area whose first tab hosts the solution explorer. Project and import commands call the
 * explorer directly, while analysis and data commands open dialogs whose results go back into the
 * active project through explorer.AddData or AddResultFolder. The explorer raises DataLoaded for
 * context-menu clicks, which HandleDataLoaded routes by data type and item ID to viewers that open
 * as new tabs. It raises DataImport, which explorer_DataImport answers by loading a file. The
 * state shared across handlers is the explorer's active project, one options object and a
 * name-keyed cache of reusable dialogs, and every tab routine assumes the explorer page stays at
 * index 0.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Net;
using System.IO;
using LorriLio;
using LorriLio.GUI;
using LorriLio.GUI.TwoD;
using VELMERIX.Controls;
using ZALTERO;
using ZALTERO.GUI;
using ZALTERO.Collections;
using ZALTERO.Microsoft;
using ZALTERO.Projects;
using ZALTERO.Util.Mail;


namespace PowerMarker
{
    /// <summary>
    /// This is the main window. The first tab always hosts the solution explorer. Every other tab
    /// is a viewer or tool opened from the menus, the toolbar or the explorer's context menus.
    /// </summary>
    public	class PMForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// One options instance is shared by every analysis and batch dialog.
        /// </summary>
        private LorriLio.GUI.PGOptions options;
        /// <summary>
        /// This caches dialogs by name so each one is built once and reused with its previous
        /// settings.
        /// </summary>
        private System.Collections.Hashtable dialogs;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.ToolBar toolBar;
        /// <summary>
        /// Created in MyInit and never replaced, so MI_Register_Click depends on MyInit having run
        /// before any menu click.
        /// </summary>
        private RegistrationDialog registrationDialog;
        /// <summary>
        /// Holds the explorer page at index 0 and every viewer page after it. The close, navigation
        /// and Window-menu code all index into TabPages on that layout.
        /// </summary>
        private VELMERIX.Controls.TabControl tabControl;
        private System.Windows.Forms.MenuItem MI_File;
        private System.Windows.Forms.MenuItem MI_Tools;
        private System.Windows.Forms.MenuItem MI_Help;
        /// <summary>
        /// Created in MyInit and placed on TP_Explorer. Its Project property is the active project
        /// that most commands read. ChooseSubset, Partition and TwoDPlot check it for null before
        /// use.
        /// </summary>
        private ZALTERO.GUI.SolutionExplorer explorer;
        /// <summary>
        /// Toolbar icons. Each button's ImageIndex picks one, but toolBar_ButtonClick dispatches on
        /// button text, so reordering these images changes only the pictures.
        /// </summary>
        private System.Windows.Forms.ImageList IL_ToolBar;
        private System.Windows.Forms.MenuItem MI_AddNewProject;
        private System.Windows.Forms.MenuItem AddExistingProject;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem MI_Import;
        private System.Windows.Forms.MenuItem MI_ImportFrequency;
        private System.Windows.Forms.MenuItem MI_ImportDistance;
        private System.Windows.Forms.MenuItem MI_ImportTree;
        private System.Windows.Forms.MenuItem MI_ImportTable;
        private System.Windows.Forms.MenuItem MI_ImportText;
        private System.Windows.Forms.MenuItem MI_Exit;
        private System.Windows.Forms.MenuItem MI_TwoDPlot;
        private System.Windows.Forms.MenuItem MI_TrianglePlot;
        private System.Windows.Forms.MenuItem MI_About;
        private System.Windows.Forms.MenuItem MI_Homepage;
        private System.Windows.Forms.MenuItem MI_HowToCite;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem MI_ExploreWindow;
        private System.Windows.Forms.MenuItem MI_CloseAllWindows;
        private System.Windows.Forms.MenuItem menuItem6;
        /// <summary>
        /// Tab icons. The viewer methods use fixed indexes into this list: 1 text, 2 table, 3
        /// dataset, 4 frequency, 5 distance, 7 2D plot and 8 core set. The Explorer tab uses 0.
        /// </summary>
        private System.Windows.Forms.ImageList IL_TabControl;
        private System.Windows.Forms.MenuItem MI_Analysis;
        private System.Windows.Forms.ToolBarButton B_NewProject;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton B_OpenProject;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton B_Explorer;
        private System.Windows.Forms.ToolBarButton B_TwoD;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton B_Data;
        private System.Windows.Forms.ToolBarButton B_Home;
        private System.Windows.Forms.MenuItem MI_ImportDataset;
        private System.Windows.Forms.MenuItem MI_CoancestryMatrix;
        private System.Windows.Forms.MenuItem MI_Distance;
        private System.Windows.Forms.MenuItem MI_Tree;
        private System.Windows.Forms.MenuItem MI_Bootstrap;
        private System.Windows.Forms.MenuItem MI_PSFStats;
        private System.Windows.Forms.MenuItem MI_ComputeFrequency;
        private System.Windows.Forms.MenuItem MI_Data;
        private System.Windows.Forms.MenuItem MI_BatchImport;
        private System.Windows.Forms.MenuItem MI_BatchExport;
        private System.Windows.Forms.ToolBarButton B_Table;
        private System.Windows.Forms.ToolBarButton B_Text;
        private System.Windows.Forms.MenuItem MI_SummaryStatistic;
        private System.Windows.Forms.MenuItem MI_Structure;
        private System.Windows.Forms.MenuItem MI_Phylogeny;
        private System.Windows.Forms.MenuItem MI_Association;
        private System.Windows.Forms.MenuItem MI_ClassicalFStats;
        private System.Windows.Forms.MenuItem MI_Partition;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem MI_ConvertRaw;
        private System.Windows.Forms.MenuItem MI_GenotypeFrequency;
        private System.Windows.Forms.MenuItem MI_ChooseLines;
        private System.Windows.Forms.MenuItem MI_Documentation;
        private System.Windows.Forms.MenuItem MI_AlleleFrequency;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem MI_SendEmail;
        private System.Windows.Forms.MenuItem MI_Register;
        /// <summary>
        /// Its first six entries are fixed. MI_Windows_Popup appends one entry per listed tab page
        /// after them each time the menu opens.
        /// </summary>
        private System.Windows.Forms.MenuItem MI_Window;
        private System.Windows.Forms.MenuItem MI_CloseExcel;
        private System.Windows.Forms.MenuItem MI_ChooseSubset;
        private System.Windows.Forms.MenuItem MI_DatasetImportWizard;
        /// <summary>
        /// The only tab page created by the designer. Its Control is set to the explorer in MyInit,
        /// and it is the page at index 0 that can't be closed.
        /// </summary>
        private VELMERIX.Controls.TabPage TP_Explorer;
        private System.Windows.Forms.MenuItem MI_PreviousWindow;
        private System.Windows.Forms.MenuItem MI_NextWindow;
        private System.Windows.Forms.MenuItem MI_CloseAll;
        private System.Windows.Forms.MenuItem MI_CloseCurrentProject;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.MenuItem MI_SNPSimulation;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.MenuItem MI_Summary;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem MI_ParsePritchard;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem MI_MantelTest;
        private System.Windows.Forms.MenuItem MI_Design;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem MI_HWE;
        private System.Windows.Forms.MenuItem MI_PairwiseLD;
        private System.Windows.Forms.MenuItem MI_MultiLocusLD;
        private System.Windows.Forms.MenuItem MI_StructureEM;
        private System.Windows.Forms.MenuItem MI_StructureTest;
        private System.Windows.Forms.MenuItem MI_SingleLocusCC;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem20;
        private System.Windows.Forms.MenuItem MI_AddExistingItems;
        private System.Windows.Forms.MenuItem menuItem22;
        private System.Windows.Forms.MenuItem MI_CheckUpdate;
        private System.Windows.Forms.MenuItem MI_UnrelatedHE;
        private System.Windows.Forms.MenuItem MI_TrioHE;
        private System.Windows.Forms.MenuItem menuItem23;
        private System.Windows.Forms.MenuItem MI_SNPIdentification;
        private System.Windows.Forms.MenuItem MI_Misc;
        private System.Windows.Forms.MenuItem MI_HaplotypeMarkerSelection;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem MI_DiplotypeMarkerSelection;
        private System.Windows.Forms.MenuItem MI_MSTrio;
        private System.Windows.Forms.MenuItem MI_AttachMarkerData;
        private System.Windows.Forms.MenuItem MI_DetachMarkerData;
        private System.Windows.Forms.MenuItem MI_SingleLocusFTest;
        private System.Windows.Forms.MenuItem MI_ContingencyTable;
        private System.Windows.Forms.MenuItem MI_HTRAssociation;
        private System.Windows.Forms.MenuItem MI_GLMAssociation;
        private System.Windows.Forms.MenuItem MI_LARAssocation;
        /// <summary>
        /// Owns the two image lists, which are created with it in InitializeComponent and released
        /// with it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Construction happens in two stages: the designer builds controls and menus, then MyInit
		/// adds the explorer, the dialog cache and the context menus.
		/// </summary>
		public PMForm()
		{
			InitializeComponent();

            // MyInit also loads the solution and selects its first project, so the form is fully
            // wired before it is first shown.
            MyInit();
		}

		protected override void Dispose(bool disposing)
		{
			// The image lists were created with the components container, so they are released
			// here along with it.
			if (disposing)
			{
				// The container is created at the very start of InitializeComponent, so this check
				// covers only a form whose construction stopped before that point.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base class is called in both the disposing and the finalizer paths, after the
			// owned components have been released.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support -do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PMForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.MI_File = new System.Windows.Forms.MenuItem();
            this.MI_AddNewProject = new System.Windows.Forms.MenuItem();
            this.AddExistingProject = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.MI_AddExistingItems = new System.Windows.Forms.MenuItem();
            this.MI_Import = new System.Windows.Forms.MenuItem();
            this.MI_DatasetImportWizard = new System.Windows.Forms.MenuItem();
            this.MI_ImportDataset = new System.Windows.Forms.MenuItem();
            this.MI_ImportFrequency = new System.Windows.Forms.MenuItem();
            this.MI_ImportDistance = new System.Windows.Forms.MenuItem();
            this.MI_ImportTree = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.MI_ImportTable = new System.Windows.Forms.MenuItem();
            this.MI_ImportText = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.MI_CloseCurrentProject = new System.Windows.Forms.MenuItem();
            this.MI_CloseAll = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.MI_Exit = new System.Windows.Forms.MenuItem();
            this.MI_Data = new System.Windows.Forms.MenuItem();
            this.MI_ChooseSubset = new System.Windows.Forms.MenuItem();
            this.MI_Partition = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.MI_AttachMarkerData = new System.Windows.Forms.MenuItem();
            this.MI_DetachMarkerData = new System.Windows.Forms.MenuItem();
            this.MI_BatchImport = new System.Windows.Forms.MenuItem();
            this.MI_BatchExport = new System.Windows.Forms.MenuItem();
            this.menuItem23 = new System.Windows.Forms.MenuItem();
            this.MI_ConvertRaw = new System.Windows.Forms.MenuItem();
            this.MI_Analysis = new System.Windows.Forms.MenuItem();
            this.MI_Summary = new System.Windows.Forms.MenuItem();
            this.MI_SummaryStatistic = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.MI_AlleleFrequency = new System.Windows.Forms.MenuItem();
            this.MI_GenotypeFrequency = new System.Windows.Forms.MenuItem();
            this.MI_UnrelatedHE = new System.Windows.Forms.MenuItem();
            this.MI_TrioHE = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.MI_HWE = new System.Windows.Forms.MenuItem();
            this.MI_PairwiseLD = new System.Windows.Forms.MenuItem();
            this.MI_MultiLocusLD = new System.Windows.Forms.MenuItem();
            this.MI_Design = new System.Windows.Forms.MenuItem();
            this.MI_ChooseLines = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.MI_HaplotypeMarkerSelection = new System.Windows.Forms.MenuItem();
            this.MI_DiplotypeMarkerSelection = new System.Windows.Forms.MenuItem();
            this.MI_MSTrio = new System.Windows.Forms.MenuItem();
            this.MI_Structure = new System.Windows.Forms.MenuItem();
            this.MI_StructureEM = new System.Windows.Forms.MenuItem();
            this.MI_StructureTest = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.MI_CoancestryMatrix = new System.Windows.Forms.MenuItem();
            this.MI_ClassicalFStats = new System.Windows.Forms.MenuItem();
            this.MI_PSFStats = new System.Windows.Forms.MenuItem();
            this.MI_Phylogeny = new System.Windows.Forms.MenuItem();
            this.MI_ComputeFrequency = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.MI_Distance = new System.Windows.Forms.MenuItem();
            this.MI_Tree = new System.Windows.Forms.MenuItem();
            this.MI_Bootstrap = new System.Windows.Forms.MenuItem();
            this.MI_Association = new System.Windows.Forms.MenuItem();
            this.MI_SingleLocusCC = new System.Windows.Forms.MenuItem();
            this.MI_SingleLocusFTest = new System.Windows.Forms.MenuItem();
            this.MI_HTRAssociation = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.MI_GLMAssociation = new System.Windows.Forms.MenuItem();
            this.MI_LARAssocation = new System.Windows.Forms.MenuItem();
            this.MI_Tools = new System.Windows.Forms.MenuItem();
            this.MI_TwoDPlot = new System.Windows.Forms.MenuItem();
            this.MI_TrianglePlot = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.MI_MantelTest = new System.Windows.Forms.MenuItem();
            this.MI_ContingencyTable = new System.Windows.Forms.MenuItem();
            this.MI_SNPIdentification = new System.Windows.Forms.MenuItem();
            this.MI_SNPSimulation = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.MI_Misc = new System.Windows.Forms.MenuItem();
            this.MI_ParsePritchard = new System.Windows.Forms.MenuItem();
            this.MI_Window = new System.Windows.Forms.MenuItem();
            this.MI_CloseAllWindows = new System.Windows.Forms.MenuItem();
            this.MI_CloseExcel = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.MI_PreviousWindow = new System.Windows.Forms.MenuItem();
            this.MI_NextWindow = new System.Windows.Forms.MenuItem();
            this.MI_ExploreWindow = new System.Windows.Forms.MenuItem();
            this.MI_Help = new System.Windows.Forms.MenuItem();
            this.MI_Homepage = new System.Windows.Forms.MenuItem();
            this.MI_Documentation = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.MI_CheckUpdate = new System.Windows.Forms.MenuItem();
            this.MI_Register = new System.Windows.Forms.MenuItem();
            this.MI_SendEmail = new System.Windows.Forms.MenuItem();
            this.MI_HowToCite = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.MI_About = new System.Windows.Forms.MenuItem();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.B_NewProject = new System.Windows.Forms.ToolBarButton();
            this.B_OpenProject = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.B_Data = new System.Windows.Forms.ToolBarButton();
            this.B_Text = new System.Windows.Forms.ToolBarButton();
            this.B_Table = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.B_TwoD = new System.Windows.Forms.ToolBarButton();
            this.B_Explorer = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.B_Home = new System.Windows.Forms.ToolBarButton();
            this.IL_ToolBar = new System.Windows.Forms.ImageList(this.components);
            this.tabControl = new VELMERIX.Controls.TabControl();
            this.IL_TabControl = new System.Windows.Forms.ImageList(this.components);
            this.TP_Explorer = new VELMERIX.Controls.TabPage();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_File,
            this.MI_Data,
            this.MI_Analysis,
            this.MI_Tools,
            this.MI_Window,
            this.MI_Help});
            // 
            // MI_File
            // 
            this.MI_File.Index = 0;
            this.MI_File.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_AddNewProject,
            this.AddExistingProject,
            this.menuItem22,
            this.MI_AddExistingItems,
            this.MI_Import,
            this.menuItem20,
            this.MI_CloseCurrentProject,
            this.MI_CloseAll,
            this.menuItem11,
            this.MI_Exit});
            this.MI_File.Text = "&File";
            // 
            // MI_AddNewProject
            // 
            this.MI_AddNewProject.Index = 0;
            this.MI_AddNewProject.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.MI_AddNewProject.Text = "New Project";
            this.MI_AddNewProject.Click += new System.EventHandler(this.MI_AddNewProject_Click);
            // 
            // AddExistingProject
            // 
            this.AddExistingProject.Index = 1;
            this.AddExistingProject.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.AddExistingProject.Text = "Open Project";
            this.AddExistingProject.Click += new System.EventHandler(this.AddExistingProject_Click);
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 2;
            this.menuItem22.Text = "-";
            // 
            // MI_AddExistingItems
            // 
            this.MI_AddExistingItems.Index = 3;
            this.MI_AddExistingItems.Text = "Add Existing Items";
            this.MI_AddExistingItems.Click += new System.EventHandler(this.MI_AddExistingItems_Click);
            // 
            // MI_Import
            // 
            this.MI_Import.Index = 4;
            this.MI_Import.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_DatasetImportWizard,
            this.MI_ImportDataset,
            this.MI_ImportFrequency,
            this.MI_ImportDistance,
            this.MI_ImportTree,
            this.menuItem9,
            this.MI_ImportTable,
            this.MI_ImportText});
            this.MI_Import.Text = "Import";
            // 
            // MI_DatasetImportWizard
            // 
            this.MI_DatasetImportWizard.Index = 0;
            this.MI_DatasetImportWizard.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
            this.MI_DatasetImportWizard.Text = "Dataset";
            this.MI_DatasetImportWizard.Click += new System.EventHandler(this.MI_DatasetImportWizard_Click);
            // 
            // MI_ImportDataset
            // 
            this.MI_ImportDataset.DefaultItem = true;
            this.MI_ImportDataset.Index = 1;
            this.MI_ImportDataset.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            this.MI_ImportDataset.Text = "Dataset";
            this.MI_ImportDataset.Visible = false;
            this.MI_ImportDataset.Click += new System.EventHandler(this.MI_ImportDataset_Click);
            // 
            // MI_ImportFrequency
            // 
            this.MI_ImportFrequency.Index = 2;
            this.MI_ImportFrequency.Text = "Frequency";
            this.MI_ImportFrequency.Click += new System.EventHandler(this.MI_ImportFrequency_Click);
            // 
            // MI_ImportDistance
            // 
            this.MI_ImportDistance.Index = 3;
            this.MI_ImportDistance.Text = "Distance";
            this.MI_ImportDistance.Click += new System.EventHandler(this.MI_ImportDistance_Click);
            // 
            // MI_ImportTree
            // 
            this.MI_ImportTree.Index = 4;
            this.MI_ImportTree.Text = "Tree";
            this.MI_ImportTree.Click += new System.EventHandler(this.MI_ImportTree_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 5;
            this.menuItem9.Text = "-";
            // 
            // MI_ImportTable
            // 
            this.MI_ImportTable.Index = 6;
            this.MI_ImportTable.Text = "Table";
            this.MI_ImportTable.Click += new System.EventHandler(this.MI_ImportTable_Click);
            // 
            // MI_ImportText
            // 
            this.MI_ImportText.Index = 7;
            this.MI_ImportText.Text = "Text";
            this.MI_ImportText.Click += new System.EventHandler(this.MI_ImportText_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 5;
            this.menuItem20.Text = "-";
            // 
            // MI_CloseCurrentProject
            // 
            this.MI_CloseCurrentProject.Index = 6;
            this.MI_CloseCurrentProject.Text = "Close Current Project";
            this.MI_CloseCurrentProject.Click += new System.EventHandler(this.MI_CloseCurrentProject_Click);
            // 
            // MI_CloseAll
            // 
            this.MI_CloseAll.Index = 7;
            this.MI_CloseAll.Text = "Close All Projects";
            this.MI_CloseAll.Click += new System.EventHandler(this.MI_CloseAll_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 8;
            this.menuItem11.Text = "-";
            // 
            // MI_Exit
            // 
            this.MI_Exit.Index = 9;
            this.MI_Exit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.MI_Exit.Text = "Exit";
            this.MI_Exit.Click += new System.EventHandler(this.MI_Exit_Click);
            // 
            // MI_Data
            // 
            this.MI_Data.Index = 1;
            this.MI_Data.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_ChooseSubset,
            this.MI_Partition,
            this.menuItem10,
            this.MI_AttachMarkerData,
            this.MI_DetachMarkerData,
            this.MI_BatchImport,
            this.MI_BatchExport,
            this.menuItem23,
            this.MI_ConvertRaw});
            this.MI_Data.Text = "&Data";
            // 
            // MI_ChooseSubset
            // 
            this.MI_ChooseSubset.Index = 0;
            this.MI_ChooseSubset.Text = "Choose Subset";
            this.MI_ChooseSubset.Click += new System.EventHandler(this.MI_ChooseSubset_Click);
            // 
            // MI_Partition
            // 
            this.MI_Partition.Index = 1;
            this.MI_Partition.Text = "Partition Dataset";
            this.MI_Partition.Click += new System.EventHandler(this.MI_Partition_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 2;
            this.menuItem10.Text = "-";
            // 
            // MI_AttachMarkerData
            // 
            this.MI_AttachMarkerData.Index = 3;
            this.MI_AttachMarkerData.Text = "Attach Marker Data";
            this.MI_AttachMarkerData.Click += new System.EventHandler(this.MI_AttachMarkerData_Click);
            // 
            // MI_DetachMarkerData
            // 
            this.MI_DetachMarkerData.Index = 4;
            this.MI_DetachMarkerData.Text = "Detach Marker Data";
            this.MI_DetachMarkerData.Click += new System.EventHandler(this.MI_DetachMarkerData_Click);
            // 
            // MI_BatchImport
            // 
            this.MI_BatchImport.Index = 5;
            this.MI_BatchImport.Text = "Batch Import";
            this.MI_BatchImport.Click += new System.EventHandler(this.MI_BatchImport_Click);
            // 
            // MI_BatchExport
            // 
            this.MI_BatchExport.Index = 6;
            this.MI_BatchExport.Text = "Batch Export";
            this.MI_BatchExport.Click += new System.EventHandler(this.MI_BatchExport_Click);
            // 
            // menuItem23
            // 
            this.menuItem23.Index = 7;
            this.menuItem23.Text = "-";
            // 
            // MI_ConvertRaw
            // 
            this.MI_ConvertRaw.Index = 8;
            this.MI_ConvertRaw.Text = "Convert Raw Data";
            this.MI_ConvertRaw.Click += new System.EventHandler(this.MI_ConvertRaw_Click);
            // 
            // MI_Analysis
            // 
            this.MI_Analysis.Index = 2;
            this.MI_Analysis.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_Summary,
            this.MI_Design,
            this.MI_Structure,
            this.MI_Phylogeny,
            this.MI_Association});
            this.MI_Analysis.Text = "&Analysis";
            // 
            // MI_Summary
            // 
            this.MI_Summary.Index = 0;
            this.MI_Summary.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_SummaryStatistic,
            this.menuItem4,
            this.MI_AlleleFrequency,
            this.MI_GenotypeFrequency,
            this.MI_UnrelatedHE,
            this.MI_TrioHE,
            this.menuItem17,
            this.MI_HWE,
            this.MI_PairwiseLD,
            this.MI_MultiLocusLD});
            this.MI_Summary.Text = "Summary";
            // 
            // MI_SummaryStatistic
            // 
            this.MI_SummaryStatistic.Index = 0;
            this.MI_SummaryStatistic.Text = "Summary Statistics";
            this.MI_SummaryStatistic.Click += new System.EventHandler(this.MI_SummaryStatistic_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            // 
            // MI_AlleleFrequency
            // 
            this.MI_AlleleFrequency.Index = 2;
            this.MI_AlleleFrequency.Text = "Allele Frequency";
            this.MI_AlleleFrequency.Click += new System.EventHandler(this.MI_AlleleFrequency_Click);
            // 
            // MI_GenotypeFrequency
            // 
            this.MI_GenotypeFrequency.Index = 3;
            this.MI_GenotypeFrequency.Text = "Genotype Frequency";
            this.MI_GenotypeFrequency.Click += new System.EventHandler(this.MI_GenotypeFrequency_Click);
            // 
            // MI_UnrelatedHE
            // 
            this.MI_UnrelatedHE.Index = 4;
            this.MI_UnrelatedHE.Text = "Haplotype Frequency For Unrelated Individuals";
            this.MI_UnrelatedHE.Click += new System.EventHandler(this.MI_UnrelatedHE_Click);
            // 
            // MI_TrioHE
            // 
            this.MI_TrioHE.Index = 5;
            this.MI_TrioHE.Text = "Haplotype Frequency for Trio Families";
            this.MI_TrioHE.Click += new System.EventHandler(this.MI_TrioHE_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 6;
            this.menuItem17.Text = "-";
            // 
            // MI_HWE
            // 
            this.MI_HWE.Index = 7;
            this.MI_HWE.Text = "Hardy-Weinberg Equilibrium";
            this.MI_HWE.Click += new System.EventHandler(this.MI_HWE_Click);
            // 
            // MI_PairwiseLD
            // 
            this.MI_PairwiseLD.Index = 8;
            this.MI_PairwiseLD.Text = "Pairwise Linkage Disequilibrium";
            this.MI_PairwiseLD.Click += new System.EventHandler(this.MI_PairwiseLD_Click);
            // 
            // MI_MultiLocusLD
            // 
            this.MI_MultiLocusLD.Index = 9;
            this.MI_MultiLocusLD.Text = "Multi-Locus Linkage Disequilibrium";
            this.MI_MultiLocusLD.Click += new System.EventHandler(this.MI_MultiLocusLD_Click);
            // 
            // MI_Design
            // 
            this.MI_Design.Index = 1;
            this.MI_Design.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_ChooseLines,
            this.menuItem3,
            this.MI_HaplotypeMarkerSelection,
            this.MI_DiplotypeMarkerSelection,
            this.MI_MSTrio});
            this.MI_Design.Text = "Design";
            // 
            // MI_ChooseLines
            // 
            this.MI_ChooseLines.Index = 0;
            this.MI_ChooseLines.Text = "Line Selection";
            this.MI_ChooseLines.Click += new System.EventHandler(this.MI_ChooseLines_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "-";
            // 
            // MI_HaplotypeMarkerSelection
            // 
            this.MI_HaplotypeMarkerSelection.Enabled = false;
            this.MI_HaplotypeMarkerSelection.Index = 2;
            this.MI_HaplotypeMarkerSelection.Text = "Marker Selection For Haplotype Data";
            this.MI_HaplotypeMarkerSelection.Click += new System.EventHandler(this.MI_MarkerSelection_Click);
            // 
            // MI_DiplotypeMarkerSelection
            // 
            this.MI_DiplotypeMarkerSelection.Enabled = false;
            this.MI_DiplotypeMarkerSelection.Index = 3;
            this.MI_DiplotypeMarkerSelection.Text = "Marker Selection For Diplotype Data";
            // 
            // MI_MSTrio
            // 
            this.MI_MSTrio.Enabled = false;
            this.MI_MSTrio.Index = 4;
            this.MI_MSTrio.Text = "Marker Selection For Trio Families";
            // 
            // MI_Structure
            // 
            this.MI_Structure.Index = 2;
            this.MI_Structure.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_StructureEM,
            this.MI_StructureTest,
            this.menuItem2,
            this.MI_CoancestryMatrix,
            this.MI_ClassicalFStats,
            this.MI_PSFStats});
            this.MI_Structure.Text = "Structure";
            // 
            // MI_StructureEM
            // 
            this.MI_StructureEM.Enabled = false;
            this.MI_StructureEM.Index = 0;
            this.MI_StructureEM.Text = "Population Structure Inference";
            this.MI_StructureEM.Click += new System.EventHandler(this.MI_StructureEM_Click);
            // 
            // MI_StructureTest
            // 
            this.MI_StructureTest.Index = 1;
            this.MI_StructureTest.Text = "Population Differentiation Test";
            this.MI_StructureTest.Click += new System.EventHandler(this.MI_StructureTest_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            // 
            // MI_CoancestryMatrix
            // 
            this.MI_CoancestryMatrix.Index = 3;
            this.MI_CoancestryMatrix.Text = "Coancestry Matrix";
            this.MI_CoancestryMatrix.Click += new System.EventHandler(this.MI_CoancestryMatrix_Click);
            // 
            // MI_ClassicalFStats
            // 
            this.MI_ClassicalFStats.Index = 4;
            this.MI_ClassicalFStats.Text = "Classical F-Statistics";
            this.MI_ClassicalFStats.Click += new System.EventHandler(this.MI_ClassicalFStats_Click);
            // 
            // MI_PSFStats
            // 
            this.MI_PSFStats.Index = 5;
            this.MI_PSFStats.Text = "Population Specific F-Statistics";
            this.MI_PSFStats.Click += new System.EventHandler(this.MI_PSFStats_Click);
            // 
            // MI_Phylogeny
            // 
            this.MI_Phylogeny.Index = 3;
            this.MI_Phylogeny.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_ComputeFrequency,
            this.menuItem12,
            this.MI_Distance,
            this.MI_Tree,
            this.MI_Bootstrap});
            this.MI_Phylogeny.Text = "Phylogeny";
            // 
            // MI_ComputeFrequency
            // 
            this.MI_ComputeFrequency.Index = 0;
            this.MI_ComputeFrequency.Text = "Compute Frequency";
            this.MI_ComputeFrequency.Click += new System.EventHandler(this.MI_ComputeFrequency_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 1;
            this.menuItem12.Text = "-";
            // 
            // MI_Distance
            // 
            this.MI_Distance.Index = 2;
            this.MI_Distance.Text = "Frequency Based Distance";
            this.MI_Distance.Click += new System.EventHandler(this.MI_Distance_Click);
            // 
            // MI_Tree
            // 
            this.MI_Tree.Index = 3;
            this.MI_Tree.Text = "UPGMA/NJ Tree";
            this.MI_Tree.Click += new System.EventHandler(this.MI_Tree_Click);
            // 
            // MI_Bootstrap
            // 
            this.MI_Bootstrap.Index = 4;
            this.MI_Bootstrap.Text = "Bootstrap";
            this.MI_Bootstrap.Click += new System.EventHandler(this.MI_Bootstrap_Click);
            // 
            // MI_Association
            // 
            this.MI_Association.Index = 4;
            this.MI_Association.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_SingleLocusCC,
            this.MI_SingleLocusFTest,
            this.MI_HTRAssociation,
            this.menuItem16,
            this.MI_GLMAssociation,
            this.MI_LARAssocation});
            this.MI_Association.Text = "Association";
            // 
            // MI_SingleLocusCC
            // 
            this.MI_SingleLocusCC.Index = 0;
            this.MI_SingleLocusCC.Text = "Single-Locus Case Control Test";
            this.MI_SingleLocusCC.Click += new System.EventHandler(this.MI_SingleLocusCC_Click);
            // 
            // MI_SingleLocusFTest
            // 
            this.MI_SingleLocusFTest.Index = 1;
            this.MI_SingleLocusFTest.Text = "Single-Locus F-Test";
            this.MI_SingleLocusFTest.Click += new System.EventHandler(this.MI_SingleLocusFTest_Click);
            // 
            // MI_HTRAssociation
            // 
            this.MI_HTRAssociation.Index = 2;
            this.MI_HTRAssociation.Text = "Haplotype Trend Regression";
            this.MI_HTRAssociation.Click += new System.EventHandler(this.MI_HTRAssociation_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 3;
            this.menuItem16.Text = "-";
            // 
            // MI_GLMAssociation
            // 
            this.MI_GLMAssociation.Enabled = false;
            this.MI_GLMAssociation.Index = 4;
            this.MI_GLMAssociation.Text = "GLM Association";
            // 
            // MI_LARAssocation
            // 
            this.MI_LARAssocation.Enabled = false;
            this.MI_LARAssocation.Index = 5;
            this.MI_LARAssocation.Text = "LAR Association";
            // 
            // MI_Tools
            // 
            this.MI_Tools.Index = 3;
            this.MI_Tools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_TwoDPlot,
            this.MI_TrianglePlot,
            this.menuItem15,
            this.MI_MantelTest,
            this.MI_ContingencyTable,
            this.MI_SNPIdentification,
            this.MI_SNPSimulation,
            this.menuItem1,
            this.MI_Misc});
            this.MI_Tools.Text = "&Tools";
            // 
            // MI_TwoDPlot
            // 
            this.MI_TwoDPlot.Index = 0;
            this.MI_TwoDPlot.Text = "2D Plot";
            this.MI_TwoDPlot.Click += new System.EventHandler(this.MI_TwoDPlot_Click);
            // 
            // MI_TrianglePlot
            // 
            this.MI_TrianglePlot.Index = 1;
            this.MI_TrianglePlot.Text = "Triangle Plot";
            this.MI_TrianglePlot.Click += new System.EventHandler(this.MI_TrianglePlot_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 2;
            this.menuItem15.Text = "-";
            // 
            // MI_MantelTest
            // 
            this.MI_MantelTest.Index = 3;
            this.MI_MantelTest.Text = "Mantel Test";
            this.MI_MantelTest.Click += new System.EventHandler(this.MI_MantelTest_Click);
            // 
            // MI_ContingencyTable
            // 
            this.MI_ContingencyTable.Index = 4;
            this.MI_ContingencyTable.Text = "Contingency Table Exact P-Value";
            this.MI_ContingencyTable.Click += new System.EventHandler(this.MI_ContingencyTable_Click);
            // 
            // MI_SNPIdentification
            // 
            this.MI_SNPIdentification.Index = 5;
            this.MI_SNPIdentification.Text = "SNP Identification";
            this.MI_SNPIdentification.Click += new System.EventHandler(this.MI_SNPIdentification_Click);
            // 
            // MI_SNPSimulation
            // 
            this.MI_SNPSimulation.Index = 6;
            this.MI_SNPSimulation.Text = "Population Data Simulator";
            this.MI_SNPSimulation.Click += new System.EventHandler(this.MI_SNPSimulation_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 7;
            this.menuItem1.Text = "-";
            // 
            // MI_Misc
            // 
            this.MI_Misc.Index = 8;
            this.MI_Misc.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_ParsePritchard});
            this.MI_Misc.Text = "Misc";
            // 
            // MI_ParsePritchard
            // 
            this.MI_ParsePritchard.Index = 0;
            this.MI_ParsePritchard.Text = "Parse Pritchard\'s Result";
            this.MI_ParsePritchard.Click += new System.EventHandler(this.MI_ParsePritchard_Click);
            // 
            // MI_Window
            // 
            this.MI_Window.Index = 4;
            this.MI_Window.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_CloseAllWindows,
            this.MI_CloseExcel,
            this.menuItem6,
            this.MI_PreviousWindow,
            this.MI_NextWindow,
            this.MI_ExploreWindow});
            this.MI_Window.Text = "&Window";
            this.MI_Window.Popup += new System.EventHandler(this.MI_Windows_Popup);
            // 
            // MI_CloseAllWindows
            // 
            this.MI_CloseAllWindows.Index = 0;
            this.MI_CloseAllWindows.Shortcut = System.Windows.Forms.Shortcut.F10;
            this.MI_CloseAllWindows.Text = "Close All Except Explorer";
            this.MI_CloseAllWindows.Click += new System.EventHandler(this.MI_CloseAllWindows_Click);
            // 
            // MI_CloseExcel
            // 
            this.MI_CloseExcel.Index = 1;
            this.MI_CloseExcel.Shortcut = System.Windows.Forms.Shortcut.F9;
            this.MI_CloseExcel.Text = "Close Excel Windows";
            this.MI_CloseExcel.Click += new System.EventHandler(this.MI_CloseExcel_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "-";
            // 
            // MI_PreviousWindow
            // 
            this.MI_PreviousWindow.Index = 3;
            this.MI_PreviousWindow.Shortcut = System.Windows.Forms.Shortcut.F7;
            this.MI_PreviousWindow.Text = "Previous Window";
            this.MI_PreviousWindow.Click += new System.EventHandler(this.MI_PreviousWindow_Click);
            // 
            // MI_NextWindow
            // 
            this.MI_NextWindow.Index = 4;
            this.MI_NextWindow.Shortcut = System.Windows.Forms.Shortcut.F6;
            this.MI_NextWindow.Text = "Next Window";
            this.MI_NextWindow.Click += new System.EventHandler(this.MI_NextWindow_Click);
            // 
            // MI_ExploreWindow
            // 
            this.MI_ExploreWindow.Index = 5;
            this.MI_ExploreWindow.Shortcut = System.Windows.Forms.Shortcut.F8;
            this.MI_ExploreWindow.Text = "Explorer Window";
            this.MI_ExploreWindow.Click += new System.EventHandler(this.MI_ExploreWindow_Click);
            // 
            // MI_Help
            // 
            this.MI_Help.Index = 5;
            this.MI_Help.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MI_Homepage,
            this.MI_Documentation,
            this.menuItem8,
            this.MI_CheckUpdate,
            this.MI_Register,
            this.MI_SendEmail,
            this.MI_HowToCite,
            this.menuItem7,
            this.MI_About});
            this.MI_Help.Text = "&Help";
            // 
            // MI_Homepage
            // 
            this.MI_Homepage.Index = 0;
            this.MI_Homepage.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.MI_Homepage.Text = "PowerMarker Homepage";
            this.MI_Homepage.Click += new System.EventHandler(this.MI_Homepage_Click);
            // 
            // MI_Documentation
            // 
            this.MI_Documentation.Index = 1;
            this.MI_Documentation.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.MI_Documentation.Text = "PowerMarker Documentation";
            this.MI_Documentation.Click += new System.EventHandler(this.MI_Documentation_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            this.menuItem8.Text = "-";
            // 
            // MI_CheckUpdate
            // 
            this.MI_CheckUpdate.Index = 3;
            this.MI_CheckUpdate.Text = "Check Update";
            this.MI_CheckUpdate.Click += new System.EventHandler(this.MI_CheckUpdate_Click);
            // 
            // MI_Register
            // 
            this.MI_Register.Index = 4;
            this.MI_Register.Text = "Register PowerMarker";
            this.MI_Register.Click += new System.EventHandler(this.MI_Register_Click);
            // 
            // MI_SendEmail
            // 
            this.MI_SendEmail.Index = 5;
            this.MI_SendEmail.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.MI_SendEmail.Text = "Send Email To PowerMarker";
            this.MI_SendEmail.Click += new System.EventHandler(this.MI_SendEmail_Click);
            // 
            // MI_HowToCite
            // 
            this.MI_HowToCite.Index = 6;
            this.MI_HowToCite.Text = "How To Cite PowerMarker?";
            this.MI_HowToCite.Click += new System.EventHandler(this.MI_HowToCite_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 7;
            this.menuItem7.Text = "-";
            // 
            // MI_About
            // 
            this.MI_About.Index = 8;
            this.MI_About.Text = "About PowerMarker";
            this.MI_About.Click += new System.EventHandler(this.MI_About_Click);
            // 
            // toolBar
            // 
            this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton1,
            this.B_NewProject,
            this.B_OpenProject,
            this.toolBarButton2,
            this.B_Data,
            this.B_Text,
            this.B_Table,
            this.toolBarButton3,
            this.B_TwoD,
            this.B_Explorer,
            this.toolBarButton4,
            this.B_Home});
            this.toolBar.ButtonSize = new System.Drawing.Size(44, 44);
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.IL_ToolBar;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(680, 36);
            this.toolBar.TabIndex = 0;
            this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBar.Wrappable = false;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // B_NewProject
            // 
            this.B_NewProject.ImageIndex = 0;
            this.B_NewProject.Text = "New";
            this.B_NewProject.ToolTipText = "New Project";
            // 
            // B_OpenProject
            // 
            this.B_OpenProject.ImageIndex = 1;
            this.B_OpenProject.Text = "Open";
            this.B_OpenProject.ToolTipText = "Open Project";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // B_Data
            // 
            this.B_Data.ImageIndex = 7;
            this.B_Data.Text = "Dataset";
            this.B_Data.ToolTipText = "Import Dataset";
            // 
            // B_Text
            // 
            this.B_Text.ImageIndex = 8;
            this.B_Text.Text = "Text";
            this.B_Text.ToolTipText = "Import Text";
            // 
            // B_Table
            // 
            this.B_Table.ImageIndex = 4;
            this.B_Table.Text = "Table";
            this.B_Table.ToolTipText = "Import Table";
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // B_TwoD
            // 
            this.B_TwoD.ImageIndex = 3;
            this.B_TwoD.Text = "2D Plot";
            this.B_TwoD.ToolTipText = "2D Plot";
            // 
            // B_Explorer
            // 
            this.B_Explorer.ImageIndex = 2;
            this.B_Explorer.Text = "Explorer";
            this.B_Explorer.ToolTipText = "Explorer";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // B_Home
            // 
            this.B_Home.ImageIndex = 6;
            this.B_Home.Text = "Home";
            this.B_Home.ToolTipText = "Go To PowerMarker Homepage";
            // 
            // IL_ToolBar
            // 
            this.IL_ToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.IL_ToolBar.ImageSize = new System.Drawing.Size(24, 24);
            this.IL_ToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL_ToolBar.ImageStream")));
            this.IL_ToolBar.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.IDEPixelArea = true;
            this.tabControl.ImageList = this.IL_TabControl;
            this.tabControl.Location = new System.Drawing.Point(0, 36);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SelectedTab = this.TP_Explorer;
            this.tabControl.Size = new System.Drawing.Size(680, 402);
            this.tabControl.TabIndex = 1;
            this.tabControl.TabPages.AddRange(new VELMERIX.Controls.TabPage[] {
            this.TP_Explorer});
            this.tabControl.ClosePressed += new System.EventHandler(this.tabControl_ClosePressed);
            // 
            // IL_TabControl
            // 
            this.IL_TabControl.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.IL_TabControl.ImageSize = new System.Drawing.Size(16, 16);
            this.IL_TabControl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL_TabControl.ImageStream")));
            this.IL_TabControl.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // TP_Explorer
            // 
            this.TP_Explorer.ImageIndex = 0;
            this.TP_Explorer.ImageList = this.IL_TabControl;
            this.TP_Explorer.Location = new System.Drawing.Point(0, 0);
            this.TP_Explorer.Name = "TP_Explorer";
            this.TP_Explorer.Size = new System.Drawing.Size(680, 377);
            this.TP_Explorer.TabIndex = 0;
            this.TP_Explorer.Title = "Explorer";
            // 
            // PMForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(680, 438);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.toolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "PMForm";
            this.Text = "PowerMarker";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PMForm_Closing);
            this.Load += new System.EventHandler(this.PMForm_Load);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region my

        /// <summary>
        /// This runs after InitializeComponent because it uses the designer-created tabControl and
        /// TP_Explorer. It also hosts the solution explorer on the first tab, which every close and
        /// navigation routine treats as fixed at index 0.
        /// </summary>
        private void MyInit()
        {
            // All three are created here, so every handler that reads options, dialogs or
            // registrationDialog relies on the constructor having called MyInit.
            registrationDialog = new RegistrationDialog();
            options = new LorriLio.GUI.PGOptions();
            dialogs = new Hashtable();

			// The close button that ShowClose adds raises ClosePressed, which
			// tabControl_ClosePressed handles. ShowArrows lets the user scroll when there are many
			// pages.
			tabControl.Appearance = VELMERIX.Controls.TabControl.VisualAppearance.MultiDocument;
			tabControl.ShowArrows = true;
			tabControl.ShowClose = true;

			// One explorer serves the form for its whole lifetime, and every handler reaches the
			// project model through this instance.
			explorer = new SolutionExplorer();
			TP_Explorer.Control = explorer;
			// The handlers are attached before SetModel and SelectFirstProject run, so any event
			// those calls raise already reaches this form.
			explorer.DataLoaded += new ZALTERO.GUI.DataLoadedEventHandler(this.explorer_DataLoaded);
            explorer.DataImport += new ZALTERO.GUI.DataImportEventHandler(this.explorer_DataImport);
            explorer.SelectionChanged += new ZALTERO.GUI.SolutionSelectionChangedEventHandler(this.explorer_SelectionChanged);
			// The type names passed here are the same strings used by SetContext,
			// HandleDataLoaded, explorer_DataImport and ViewData.
			explorer.SetModel(ZALTERO.Projects.Solution.Load(), 
				new string[]{"Dataset", "Frequency", "Distance", "Tree", "Table", "Text"},
				true);
			// Tables get a single 2D Plot entry. Its ID "TwoD" is matched in the Table branch of
			// HandleDataLoaded, which plots only the numeric columns.
			explorer.SetContext("Table", new ZALTERO.GUI.JMenuItem("TwoD", "2D Plot"));
			// The IDs given here ("View", "Copy", "SaveAsTable", and so on) are the strings that
			// HandleDataLoaded switches on for each data type. If an ID is renamed on one side
			// only, the menu item silently does nothing, because no switch has a default case.
			explorer.SetContext("Distance", new ZALTERO.GUI.JMenuItem("View", "View", true),
				new ZALTERO.GUI.JMenuItem("Copy", "Copy All"),
				new ZALTERO.GUI.JMenuItem("Save", "Save As Text"),
				new ZALTERO.GUI.JMenuItem("SaveAsTable", "Save As Table"),
				new ZALTERO.GUI.JMenuItem("-"),
				new ZALTERO.GUI.JMenuItem("OpenInEditor", "Open In Text Editor"),
				new ZALTERO.GUI.JMenuItem("OpenInExcel", "Open In Excel"),
				new ZALTERO.GUI.JMenuItem("OpenAsArrayInEditor", "Open As Array In Text Editor"),
				new ZALTERO.GUI.JMenuItem("OpenAsArrayInExcel", "Open As Array In Excel"));
			// Frequency uses the same entries as Distance. The Frequency branch of
			// HandleDataLoaded converts the data with ToTableData before almost every action.
			explorer.SetContext("Frequency", new ZALTERO.GUI.JMenuItem("View", "View", true),
				new ZALTERO.GUI.JMenuItem("Copy", "Copy All"),
				new ZALTERO.GUI.JMenuItem("Save", "Save As Text"),
				new ZALTERO.GUI.JMenuItem("SaveAsTable", "Save As Table"),
				new ZALTERO.GUI.JMenuItem("-"),
				new ZALTERO.GUI.JMenuItem("OpenInEditor", "Open In Text Editor"),
				new ZALTERO.GUI.JMenuItem("OpenInExcel", "Open In Excel"),
				new ZALTERO.GUI.JMenuItem("OpenAsArrayInEditor", "Open As Array In Text Editor"),
				new ZALTERO.GUI.JMenuItem("OpenAsArrayInExcel", "Open As Array In Excel"));
			// The one-argument JMenuItem form is used for Copy here and for Partition below, and
			// HandleDataLoaded matches those same strings as IDs.
			explorer.SetContext("Tree", new ZALTERO.GUI.JMenuItem("View", "View", true),
				new ZALTERO.GUI.JMenuItem("ViewAsText", "View As Text"),
				new ZALTERO.GUI.JMenuItem("Copy"));
			// This entry only holds a caption for the submenu. The click IDs that HandleDataLoaded
			// receives come from its children.
			ZALTERO.GUI.JMenuItem advanced = new ZALTERO.GUI.JMenuItem("Advanced");
			advanced.MenuItems.AddRange(new ZALTERO.GUI.JMenuItem[]
				{
					new ZALTERO.GUI.JMenuItem("AttachGrouping", "Attach Grouping Data"),
					new ZALTERO.GUI.JMenuItem("AttachTrait", "Attach Trait Data"),
					new ZALTERO.GUI.JMenuItem("-"),
					new ZALTERO.GUI.JMenuItem("DetachGrouping", "Detach Grouping Data"),
					new ZALTERO.GUI.JMenuItem("DetachTrait", "Detach Trait Data")
				});
			// The Dataset menu also carries the Advanced submenu. Its IDs (AttachGrouping,
			// AttachTrait, DetachGrouping, DetachTrait) are handled in the Dataset branch of
			// HandleDataLoaded.
			explorer.SetContext("Dataset", new ZALTERO.GUI.JMenuItem("View", "View", true),
				new ZALTERO.GUI.JMenuItem("ChangeHierarchy", "Change Hierarchy"),
				new ZALTERO.GUI.JMenuItem("ChooseSubset", "Choose Subset"),
                new ZALTERO.GUI.JMenuItem("Partition"),
				new ZALTERO.GUI.JMenuItem("-"), 
                new ZALTERO.GUI.JMenuItem("ToHaplotypic", "Save As Haplotype Data"),
                new ZALTERO.GUI.JMenuItem("ToBiallelic", "Save As Biallelic Data"),
				new ZALTERO.GUI.JMenuItem("Export", "Export"), 
				new ZALTERO.GUI.JMenuItem("-"),
				new ZALTERO.GUI.JMenuItem("SortByName", "Sort By Marker Name"),
				new ZALTERO.GUI.JMenuItem("SortByMapping", "Sort By Marker Property"),
				new ZALTERO.GUI.JMenuItem("AttachMarker", "Attach Marker Data"),
				new ZALTERO.GUI.JMenuItem("DetachMarker", "Detach Marker Data"),
				new ZALTERO.GUI.JMenuItem("-"),
				advanced);
            // This runs last, after every handler and context menu is in place.
            explorer.SelectFirstProject();
		}

        #region File

        /// <summary>
        /// Close raises the Closing event, so PMForm_Closing can still cancel the exit when a
        /// core-set page refuses.
        /// </summary>
        private void MI_Exit_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// This is the same call as the New toolbar button.
        /// </summary>
        private void MI_AddNewProject_Click(object sender, System.EventArgs e)
        {
            explorer.AddNewProject();
        }
        /// <summary>
        /// This is the same call as the Open toolbar button.
        /// </summary>
        private void AddExistingProject_Click(object sender, System.EventArgs e)
        {
            explorer.AddProject();
        }

        #endregion

        #region Import

        /// <summary>
        /// This route adds the dialog's data straight to the active project without going through
        /// explorer_DataImport. Its menu item is created hidden, so the visible Dataset entry uses
        /// the wizard route instead.
        /// </summary>
        private void MI_ImportDataset_Click(object sender, System.EventArgs e)
        {
            ImportDatasetDialog dialog = new ImportDatasetDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                explorer.AddData(explorer.Project, "Dataset", dialog.Data);
            // The dialog is disposed whether or not the user confirmed.
            dialog.Dispose();
        }
        /// <summary>
        /// Frequency, Distance and Tree each have a loading case in explorer_DataImport, which
        /// answers the explorer's DataImport event for those type strings.
        /// </summary>
        private void MI_ImportFrequency_Click(object sender, System.EventArgs e)
        {
            explorer.ImportData("Frequency");
        }
        private void MI_ImportDistance_Click(object sender, System.EventArgs e)
        {
            explorer.ImportData("Distance");
        }
        private void MI_ImportTree_Click(object sender, System.EventArgs e)
        {
            explorer.ImportData("Tree");
        }
        /// <summary>
        /// Table and Text have no case in explorer_DataImport, so this form supplies no loader for
        /// these two types.
        /// </summary>
        private void MI_ImportTable_Click(object sender, System.EventArgs e)
        {
            explorer.ImportData("Table");
        }
        private void MI_ImportText_Click(object sender, System.EventArgs e)
        {
            explorer.ImportData("Text");
        }

        #endregion

        #region Toolbar
        private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Dispatch is by the button's display text. Changing a button's Text in the designer
			// without changing the matching case breaks that button.
			switch(e.Button.Text)
			{
				case "New":
					explorer.AddNewProject();
					break;
				case "Open":
					explorer.AddProject();
					break;
				// The explorer always sits at index 0, so selecting that index brings it to the
				// front.
				case "Explorer":
					tabControl.SelectedIndex = 0;
					break;
				// This goes through the same explorer.ImportData call as the Import > Dataset
				// wizard entry, ending in the DatasetWizard case of explorer_DataImport.
				case "Dataset":
					explorer.ImportData("Dataset");
					break;
				case "Text":
					explorer.ImportData("Text");
					break;
				case "Table":
					explorer.ImportData("Table");
					break;
				case "2D Plot":
					this.TwoDPlot();
					break;
				case "ChooseSubset":
					this.ChooseSubset();
					break;
				case "CoreSet":
					this.CoreSet(0);
					break;
				// This is the same call the Help > Homepage item makes.
				case "Home":
					ZALTERO.Functions.Open(PMConstants.PowerMarkerHomePage);
					break;
			}
		}
        #endregion

        #region Data
        /// <summary>
        /// taskType is passed unchanged to CoreSetControl. Both callers here pass 0.
        /// </summary>
        private void CoreSet(int taskType)
		{
			VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage("CoreSet");
			page.ImageIndex = 8;
            // The control gets the whole explorer.Solution, not only the active project.
            page.Control = new LorriLio.GUI.CoreSetControl(explorer.Solution, taskType);
			// Each viewer opens as a new tab page and is selected right away. The ImageIndex
			// values pick icons from IL_TabControl.
			tabControl.SelectedTab = tabControl.TabPages.Add(page);
		}
        /// <summary>
        /// This is the menu path. It asks for a dataset by name and then continues in the overload
        /// that takes the data. The dataset's own context menu calls that overload directly.
        /// </summary>
        private void ChooseSubset()
        {
            // Every action that needs an active project shows this message and returns early when
            // none is selected.
            if (explorer.Project == null)
            {
                MessageBox.Show("No project was active. Select an existing project or create a new project.", "Choose a project", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ChoiceDialog dialog = new ChoiceDialog();
            dialog.Text = "Choose Dataset";
            dialog.LabelString = "Choose a Dataset to get subset from:";
            // The choices are the names of the project's Dataset items, and the selected name is
            // used to look the item up again. The item is cast to PGData, so only dataset items
            // may appear here.
            dialog.Choices = ZALTERO.Functions.ToStringArray(explorer.Project.Items.GetByType("Dataset"));
            if (dialog.ShowDialog() == DialogResult.OK)
                ChooseSubset((PGData)explorer.Project[dialog.SelectedString]);
            dialog.Dispose();
        }
        /// <summary>
        /// The subset comes from the two-key indexer, data[AssayList, MarkerList], and the returned
        /// data is added to the active project as another Dataset item.
        /// </summary>
        private void ChooseSubset(PGData data)
        {
            ChooseSubsetDialog dialog = new ChooseSubsetDialog(data);
            if (dialog.ShowDialog() == DialogResult.OK)
                explorer.AddData(explorer.Project, "Dataset", data[dialog.AssayList, dialog.MarkerList]);
            // The dialog is disposed after both OK and Cancel.
            dialog.Dispose();
        }

        /// <summary>
        /// This follows the same steps as ChooseSubset: check for an active project, pick a dataset
        /// by name, then hand the data to the overload.
        /// </summary>
        private void Partition()
        {
            if (explorer.Project == null)
            {
                MessageBox.Show("No project was active. Select an existing project or create a new project.", "Choose a project", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ChoiceDialog dialog = new ChoiceDialog();
            dialog.Text = "Choose Dataset";
            dialog.LabelString = "Choose a Dataset to partition:";
            dialog.Choices = ZALTERO.Functions.ToStringArray(explorer.Project.Items.GetByType("Dataset"));
            if (dialog.ShowDialog() == DialogResult.OK)
                Partition((PGData)explorer.Project[dialog.SelectedString]);
            dialog.Dispose();
        }
        /// <summary>
        /// PartitionByAssays on the dialog chooses which split runs. Both splits receive the same
        /// Partition and NameList, and whatever they return is added as Dataset data.
        /// </summary>
        private void Partition(PGData data)
        {
            PartitionDialog dialog = new PartitionDialog(data);
            if (dialog.ShowDialog() == DialogResult.OK)
                    explorer.AddData(explorer.Project, "Dataset", 
                        dialog.PartitionByAssays ? data.PartitionByAssays(dialog.Partition, dialog.NameList):
                        data.PartitionByMarkers(dialog.Partition, dialog.NameList));
            dialog.Dispose();
        }
        #endregion
        /// <summary>
        /// The tab title is the table's Name. That is why the Table branch of HandleDataLoaded
        /// copies the name onto its numeric-only table before calling here.
        /// </summary>
        private void TwoDPlot(ZALTERO.Collections.TableData td)
		{
			VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage(td.Name);
			page.ImageIndex = 7;
			LorriLio.GUI.TwoD.TwoDViewer viewer = new TwoDViewer(td);
			page.Control = viewer;
			tabControl.SelectedTab = tabControl.TabPages.Add(page);
		}
        /// <summary>
        /// This is the menu and toolbar entry point. A source dialog picks a table from the active
        /// project, and the overload opens it in a new tab.
        /// </summary>
        private void TwoDPlot()
        {
            if (explorer.Project == null)
            {
                MessageBox.Show("No project was active. Select an existing project or create a new project.", "Choose a project", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            TwoDSourceDialog dialog = new TwoDSourceDialog(explorer.Project);
            if (dialog.ShowDialog() == DialogResult.OK)
                TwoDPlot(dialog.Source);
        }
        /// <summary>
        /// The text, table, frequency and distance pages follow the same steps: a page titled with
        /// the data's name, a fixed icon, a viewer given the data, then the page is added and
        /// selected.
        /// </summary>
        private void ViewText(ZALTERO.Collections.TextData td)
        {
            VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage(td.Name);
            page.ImageIndex = 1;
            ZALTERO.GUI.JTextView viewer = new ZALTERO.GUI.JTextView();
            viewer.SetData(td);
            page.Control = viewer;
            tabControl.SelectedTab = tabControl.TabPages.Add(page);
        }
		private void ViewTable(ZALTERO.Collections.TableData td)
		{
			VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage(td.Name);
			page.ImageIndex = 2;
			ZALTERO.GUI.JTableView viewer = new ZALTERO.GUI.JTableView();
			viewer.SetData(td);
			page.Control = viewer;
			tabControl.SelectedTab = tabControl.TabPages.Add(page);
		}
		/// <summary>
		/// Frequency data has no viewer of its own. It is shown in the table viewer after
		/// conversion with ToTableData.
		/// </summary>
		private void ViewFrequency(LorriLio.FrequencyData fd)
		{
			VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage(fd.Name);
			page.ImageIndex = 4;
			ZALTERO.GUI.JTableView viewer = new ZALTERO.GUI.JTableView();
			viewer.SetData(fd.ToTableData());
			page.Control = viewer;
			tabControl.SelectedTab = tabControl.TabPages.Add(page);
		}
        /// <summary>
        /// Distance data is also shown in the table viewer through its ToTableData form, with icon
        /// 5 to tell it apart from frequency pages.
        /// </summary>
        private void ViewDistance(ZALTERO.Collections.DistanceData dd)
        {
            VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage(dd.Name);
            page.ImageIndex = 5;
            ZALTERO.GUI.JTableView viewer = new ZALTERO.GUI.JTableView();
            viewer.SetData(dd.ToTableData());
            page.Control = viewer;
            tabControl.SelectedTab = tabControl.TabPages.Add(page);
        }
        /// <summary>
        /// Unlike the other viewers, this doesn't add a tab page. The tree is handed to its own
        /// viewer.
        /// </summary>
        private void ViewTree(ZALTERO.Collections.TreeData td)
		{
            td.OpenInTreeView();
		}
		/// <summary>
		/// Unlike the table-backed viewers, PGDataViewer takes the dataset in its constructor
		/// instead of through SetData.
		/// </summary>
		private void ViewPGData(PGData pgd)
		{
			VELMERIX.Controls.TabPage page = new VELMERIX.Controls.TabPage(pgd.Name);
			page.ImageIndex = 3;
			PGDataViewer viewer = new PGDataViewer(pgd);
			page.Control = viewer;
			tabControl.SelectedTab = tabControl.TabPages.Add(page);
		}
		/// <summary>
		/// Two dialogs run in sequence: first the formats, then the target folder. Cancelling
		/// either one exports nothing.
		/// </summary>
		private void Export(PGData pgd)
		{
			ExportDatasetDialog dialog = new ExportDatasetDialog();
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				FolderBrowserDialog fbDialog = new FolderBrowserDialog();
				fbDialog.Description = "Choose a folder to store the files";
				if (fbDialog.ShowDialog() == DialogResult.OK)
				{
					// One exporter is built for the dataset and reused for every chosen format,
					// with each call writing into the same selected folder.
					LorriLio.Util.Data.PGDataExporter exporter = new LorriLio.Util.Data.PGDataExporter(pgd);
					string path = fbDialog.SelectedPath;					
					// ExportFormats holds the format names that are passed one by one to Export as
					// its type argument.
					string[] types = dialog.ExportFormats;
					// Each chosen format is exported separately. A failure shows its message and
					// the loop moves on to the next format, so one bad format doesn't stop the
					// others.
					foreach (string type in types)
					{
						try
						{
							exporter.Export(path, type);
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message);
						}
					}
				}
			}
			dialog.Dispose();
		}
		/// <summary>
		/// Routes one context-menu click. The outer switch picks a branch by the data's Type
		/// string, the inner switch by the clicked item's ID, and the data is cast to the matching
		/// class. If Type and class disagree, the cast throws, and explorer_DataLoaded catches the
		/// exception and shows it.
		/// </summary>
		private void HandleDataLoaded(ZALTERO.GUI.DataLoadedEventArgs e)
		{
			switch(e.Data.Type)
			{
                case "Dataset":
                    {
                        // The cast is done once and shared by every Dataset action below.
                        PGData pgd = (PGData)e.Data;
                        switch (e.ID)
                        {
                            case "View":
                                this.ViewPGData(pgd);
                                break;
                            case "ChooseSubset":
                                this.ChooseSubset(pgd);
                                break;
                            case "Partition":
                                this.Partition(pgd);
                                break;
                            case "Export":
                                this.Export(pgd);
                                break;
                            case "ChangeHierarchy":
                                // The dataset is re-saved only when the dialog reports that the
                                // new grouping was accepted. Otherwise, pressing OK changes
                                // nothing on disk.
                                ChangeHierarchyDialog cd = new ChangeHierarchyDialog(pgd);
                                if (cd.ShowDialog() == DialogResult.OK)
                                {
                                    if (cd.AcceptNewGrouping())
                                    {
                                        // The order matters. The changed item is written first,
                                        // then the project file, then the explorer list is
                                        // refreshed so it shows the saved state.
                                        explorer.Project.Items.ReSave(pgd);
                                        explorer.Project.Save();
                                        explorer.RefreshList();
                                    }
                                }
                                break;
                            case "AttachGrouping":
                                // The dialog receives the whole project rather than the dataset,
                                // and its Grouping result is what gets attached.
                                AttachGroupingDialog ag = new AttachGroupingDialog(explorer.Project);
                                if (ag.ShowDialog() == DialogResult.OK)
                                {
                                    // The grouping is attached to the dataset object in memory and
                                    // then persisted with the same re-save, save and refresh
                                    // sequence.
                                    pgd.AttachGroupData(ag.Grouping);
                                    explorer.Project.Items.ReSave(pgd);
                                    explorer.Project.Save();
                                    explorer.RefreshList();
                                }
                                break;
                            case "AttachTrait":
                                AttachTraitDialog at = new AttachTraitDialog(explorer.Project);
                                if (at.ShowDialog() == DialogResult.OK)
                                {
                                    // The Append flag from the dialog is passed along with the
                                    // trait data, and the same re-save, save and refresh sequence
                                    // follows.
                                    pgd.AttachTraitData(at.TraitData, at.Append);
                                    explorer.Project.Items.ReSave(pgd);
                                    explorer.Project.Save();
                                    explorer.RefreshList();
                                }
                                // The dialog is disposed after both outcomes.
                                at.Dispose();
                                break;
                            case "AttachMarker":
                                AttachMarkerDialog am = new AttachMarkerDialog(explorer.Project);
                                if (am.ShowDialog() == DialogResult.OK)
                                {
                                    // The marker data and the dialog's Append flag are passed
                                    // together, just as in the trait case.
                                    pgd.AttachMarkerData(am.MarkerData, am.Append);
                                    explorer.Project.Items.ReSave(pgd);
                                    explorer.Project.Save();
                                    explorer.RefreshList();
                                }
                                am.Dispose();
                                break;
                            case "DetachGrouping":
                                // Detach results are added to the project as new Table items. The
                                // call passes false each time.
                                explorer.AddData(explorer.Project, "Table", pgd.DetachGroupData(false));
                                break;
                            case "DetachTrait":
                                explorer.AddData(explorer.Project, "Table", pgd.DetachTraitData(false));
                                break;
                            case "DetachMarker":
                                explorer.AddData(explorer.Project, "Table", pgd.DetachMarkerData(false));
                                break;
                            case "ToHaplotypic":
                                // The returned data is added as another Dataset item beside the
                                // source, under whatever name the conversion gave it.
                                explorer.AddData(explorer.Project, "Dataset", pgd.ToHaplotypic());
                                break;
                            case "ToBiallelic":
                                explorer.AddData(explorer.Project, "Dataset", pgd.ToBiallelic());
                                break;
                            case "SortByName":
                                // Sorting works on a clone, so the source dataset is unchanged.
                                // The result is added as a new dataset with ".Sorted" appended to
                                // the name.
                                PGData sor = pgd.Clone() as PGData;
                                sor.SortByMarkerName();
                                sor.Name = pgd.Name + ".Sorted";
                                this.explorer.AddData(this.explorer.Project, "Dataset", sor);
                                break;
                            case "SortByMapping":
                                // The clone is made before the dialog opens. The dialog works on
                                // the clone's detached marker table. On cancel the clone is simply
                                // dropped.
                                PGData sor2 = pgd.Clone() as PGData;
                                SortDatasetDialog sd = new SortDatasetDialog(sor2.DetachMarkerData(false));
                                if (sd.ShowDialog() == DialogResult.OK)
                                {
                                    // The columns and sort types chosen in the dialog drive
                                    // SortByMapping on the clone. The source dataset is not
                                    // touched here.
                                    sor2.SortByMapping(sd.SortingColumns, sd.SortingTypes);
                                    sor2.Name = pgd.Name + ".Sorted";
                                    this.explorer.AddData(this.explorer.Project, "Dataset", sor2);
                                }
                                break;
                        }
                    }
                    break;
				// Text data has only a View action here, which opens it in a JTextView tab.
				case "Text":
				switch(e.ID)
				{
					case "View":
						this.ViewText((ZALTERO.Collections.TextData) e.Data);
						break;
				}
				break;
				case "Table":
				switch(e.ID)
				{
					case "View":
						this.ViewTable((ZALTERO.Collections.TableData) e.Data);
						break;
					case "TwoD":
						ZALTERO.Collections.TableData td = (ZALTERO.Collections.TableData)e.Data;
						// Only numeric columns are copied into a new table for plotting. The row
						// keys and the name are carried over so the points keep their labels. If
						// no column is numeric, the plot gets an empty table.
						ZALTERO.Collections.TableData numeric = new TableData();
						// Example: for a table with columns Name, X and Y where only X and Y are
						// numeric, the loop copies X and Y, and the new table has two columns.
						for( int i=0; i<td.Cols; i++)
							if( td[i].IsNumeric)
								numeric.AddColumn(td[i]);
						numeric.SetRowKeys(td.GetRowKeys());
						numeric.Name = td.Name;
						TwoDPlot(numeric);
						break;
				}
				break;
				// Each Frequency action except View calls ToTableData itself, so the conversion
				// happens once per click.
				case "Frequency":
				{
					LorriLio.FrequencyData fd = (LorriLio.FrequencyData)e.Data;
					switch(e.ID)
					{
						case "View":
							this.ViewFrequency(fd);
							break;
						case "Copy":
							// CopyAll and SaveAsTextFile run on the converted table, not on the
							// frequency object itself.
							fd.ToTableData().CopyAll();
							break;
						case "Save":
							fd.ToTableData().SaveAsTextFile();
							break;
						case "SaveAsTable":
                            // The table copy gets ".Table" appended to its name, which keeps it
                            // apart from the frequency item it came from.
                            TableData td = fd.ToTableData();
                            td.Name = fd.Name + ".Table";
                            explorer.AddData(explorer.Project, "Table", td);
							break;
						case "OpenInEditor":
							fd.ToTableData().OpenInEditor();
							break;
						case "OpenInExcel":
						// ExcelFile.Open receives the converted table. The two array actions apply
						// To1D to that table before it is opened.
						ZALTERO.Microsoft.ExcelFile.Open(fd.ToTableData());
							break;
						case "OpenAsArrayInEditor":
							fd.ToTableData().To1D().OpenInEditor();
							break;
						case "OpenAsArrayInExcel":
							ZALTERO.Microsoft.ExcelFile.Open(fd.ToTableData().To1D());
							break;
					}
				}
				break;
				// This mirrors the Frequency branch, except that Copy and Save call DistanceData
				// directly instead of a converted table.
				case "Distance":
				{
					ZALTERO.Collections.DistanceData dd = (ZALTERO.Collections.DistanceData)e.Data;
					switch(e.ID)
					{
						case "View":
							this.ViewDistance(dd);
							break;
						case "Copy":
							dd.CopyAll();
							break;
						case "Save":
							dd.SaveAsTextFile();
							break;
						case "SaveAsTable":
							ZALTERO.Collections.TableData td = 
                            dd.ToTableData();
                            // The table copy gets ".Table" appended to its name, which keeps it
                            // apart from the distance item it came from.
                            td.Name = dd.Name + ".Table";
                            explorer.AddData(explorer.Project, "Table", td);
							break;
						case "OpenInEditor":
							dd.ToTableData().OpenInEditor();
							break;
						case "OpenInExcel":
						ZALTERO.Microsoft.ExcelFile.Open(dd.ToTableData());
							break;
						case "OpenAsArrayInEditor":
							dd.ToTableData().To1D().OpenInEditor();
							break;
						case "OpenAsArrayInExcel":
							ZALTERO.Microsoft.ExcelFile.Open(dd.ToTableData().To1D());
							break;
					}
				}
				break;
				// View hands the tree to its own viewer, while ViewAsText and Copy go through
				// ToTextData. ViewAsText reuses the text tab built by ViewText.
				case "Tree":
				{
					ZALTERO.Collections.TreeData treeData = (ZALTERO.Collections.TreeData)e.Data;
					switch(e.ID)
					{
						case "View":
							this.ViewTree(treeData);
							break;
						case "ViewAsText":
							this.ViewText(treeData.ToTextData());
							break;
						case "Copy":
							treeData.ToTextData().CopyAll();
							break;
					}
				}
				break;
			}
		}
		#region Events
		private void explorer_DataLoaded(object sender, DataLoadedEventArgs e)
		{
			// Any exception from a context-menu action is shown as an error box. It does not leave
			// the explorer's event.
			try
			{
				this.HandleDataLoaded(e);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		private void tabControl_ClosePressed(object sender, System.EventArgs e)
		{
			// Index 0 is the Explorer page. It can't be closed.
			if (tabControl.SelectedIndex == 0)
				return;
			// A core-set page may refuse to close. When QueryClose returns false, the tab stays
			// open.
			if (tabControl.SelectedTab.Control is LorriLio.GUI.CoreSetControl)
			{
				LorriLio.GUI.CoreSetControl csc = (LorriLio.GUI.CoreSetControl)tabControl.SelectedTab.Control;
				if (!csc.QueryClose())
					return;
			}
            tabControl.TabPages.Remove(tabControl.SelectedTab);
            // After a close, the Explorer page is always the one selected.
            tabControl.SelectedIndex = 0;
		}
		private void MI_CloseAllWindows_Click(object sender, System.EventArgs e)
		{
			// The loop always removes index 1, so pages go from left to right until only the
			// Explorer remains. If a core-set page refuses to close, the loop stops with that page
			// selected, and that page and every page after it stay open.
			while (tabControl.TabPages.Count > 1)
			{
				VELMERIX.Controls.TabPage page = tabControl.TabPages[1];
				if (page.Control is LorriLio.GUI.CoreSetControl)
				{
					LorriLio.GUI.CoreSetControl csc = (LorriLio.GUI.CoreSetControl)page.Control;
					if(!csc.QueryClose())
					{
						tabControl.SelectedTab = page;
						break;
					}
				}
				// Example: with pages Explorer, A, B and C, the loop runs three times and removes
				// A, then B, then C, leaving only the Explorer.
				tabControl.TabPages.RemoveAt(1);
			}
		}
		/// <summary>
		/// This is the same action as the Explorer toolbar button.
		/// </summary>
		private void MI_ExploreWindow_Click(object sender, System.EventArgs e)
		{
			tabControl.SelectedIndex = 0;
		}
		/// <summary>
		/// The tag holds the tab index that MI_Windows_Popup stored. It is unboxed as an int, so
		/// only entries built there can use this handler.
		/// </summary>
		private void WindowItem_Click(object sender, System.EventArgs e)
		{
			ZALTERO.GUI.JMenuItem jMenuItem = (ZALTERO.GUI.JMenuItem)sender;
			tabControl.SelectedIndex = (int)jMenuItem.Tag;
		}
		/// <summary>
		/// The dialog supplies the file, a group cutoff and whether the result is also opened.
		/// ParseQMatrix returns the table and fills probs through its out parameter.
		/// </summary>
		private void MI_ParsePritchard_Click(object sender, System.EventArgs e)
        {
            PritchardDialog dialog = new PritchardDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                double[] probs;
                var output = LorriLio.Extensions.Structure.PritchardStructure.ParseQMatrix(dialog.FileName, dialog.GroupCutoff, dialog.OpenInExcel, out probs);
                // The parsed Q-matrix result is added to the active project as a Table item.
                explorer.AddData(explorer.Project, "Table", output);
            }
            dialog.Dispose();
        }
        private void explorer_SelectionChanged(object sender, ZALTERO.GUI.SolutionSelectionChangedEventArgs e)
        {
            // When the solution node itself is selected, there is no project. Everything that acts
            // on a project is disabled, and Close All stays available only if the solution holds
            // at least one project.
            if (e.Type == "Solution")
            {
                this.MI_Import.Enabled = false;
                this.MI_Data.Enabled = false;
                this.MI_Tools.Enabled = false;
                this.MI_Analysis.Enabled = false;
                this.B_Data.Enabled = false;
                this.B_Table.Enabled = false;
                this.B_Text.Enabled = false;
                this.B_TwoD.Enabled = false;
                this.MI_CloseCurrentProject.Enabled = false;
                this.MI_AddExistingItems.Enabled = false;
                if (explorer.Solution.Count > 0)
                    this.MI_CloseAll.Enabled = true;
                else this.MI_CloseAll.Enabled = false;
            }
            else
            {
                // Any other selection lies inside a project, so every project command is
                // re-enabled.
                this.MI_Import.Enabled = true;
                this.MI_Data.Enabled = true;
                this.MI_Tools.Enabled = true;
                this.MI_Analysis.Enabled = true;
                this.B_Data.Enabled = true;
                this.B_Table.Enabled = true;
                this.B_Text.Enabled = true;
                this.B_TwoD.Enabled = true;
                this.MI_CloseCurrentProject.Enabled = true;
                this.MI_CloseAll.Enabled = true;
                this.MI_AddExistingItems.Enabled = true;
            }
        }
        private void MI_Windows_Popup(object sender, System.EventArgs e)
        {
            // The Window menu has six fixed entries: two close commands, a separator, Previous,
            // Next and Explorer. Everything from index 6 onward is a page entry added by an
            // earlier popup. It is cleared here so entries don't pile up. Adding or removing a
            // fixed entry means changing the 6.
            while (MI_Window.MenuItems.Count > 6)
                MI_Window.MenuItems.RemoveAt(6);
            // Worked example: with 20 tab pages, startLast = max(1, 8) = 8 and count = min(19, 12)
            // = 12, so pages 8 to 19 are listed. With 5 pages, startLast = 1 and count = 4, so
            // pages 1 to 4 are listed. Page 0, the Explorer, is never listed because it has its
            // own menu item. At most the last 12 pages appear.
            int startLast = Math.Max(1, tabControl.TabPages.Count - 12);
            int count = Math.Min(tabControl.TabPages.Count - 1, 12);
            for (int i = startLast; i < startLast + count; i++)
            {
                // The entry caption is the page title, so pages with the same title appear as
                // identical entries that still select different indexes.
                ZALTERO.GUI.JMenuItem jMenuItem = new ZALTERO.GUI.JMenuItem(tabControl.TabPages[i].Title);
                // The tab index is stored as the tag when the menu opens. Because the list is
                // rebuilt on every popup, the index matches the pages as they stood when the menu
                // was shown.
                jMenuItem.Tag = i;
                jMenuItem.Click += new System.EventHandler(WindowItem_Click);
                MI_Window.MenuItems.Add(jMenuItem);
            }
        }
        /// <summary>
        /// e.Data is set only after the user confirms and the load succeeds. On cancel or a load
        /// error it keeps the value it arrived with, and the error is shown in a message box.
        /// </summary>
        private void explorer_DataImport(object sender, ZALTERO.GUI.DataImportEventArgs e)
        {
            // Only Dataset, Frequency, Distance and Tree are answered. Any other type leaves
            // e.Data as it arrived.
            switch (e.Type)
            {
                case "Dataset":
                    {
                        // The wizard's result is taken as it is. Unlike the file cases, no load
                        // step runs here that could fail.
                        DatasetWizard dialog = new DatasetWizard();
                        if (dialog.ShowDialog() == DialogResult.OK)
                            e.Data = dialog.Data;
                        dialog.Dispose();
                    } break;
                case "Frequency":
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        dialog.Title = "Import frequency data";
                        // TextFilter is the shared filter for text-based imports. Tree files use
                        // their own filter below.
                        dialog.Filter = ZALTERO.Constants.TextFilter;
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                // Load reads the chosen file. If it throws, for example on a file
                                // it can't parse, e.Data is not set and the message is shown.
                                LorriLio.FrequencyData fd = LorriLio.FrequencyData.Load(dialog.FileName);
                                e.Data = fd;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        // The file dialog is disposed in every outcome.
                        dialog.Dispose();
                    } break;
                case "Distance":
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        dialog.Title = "Import distance data";
                        dialog.Filter = ZALTERO.Constants.TextFilter;
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                ZALTERO.Collections.DistanceData dd = ZALTERO.Collections.DistanceData.Load(dialog.FileName);
                                e.Data = dd;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        dialog.Dispose();
                    } break;
                case "Tree":
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        dialog.Title = "Import tree data";
                        // Tree files are offered as *.tre, with all files as a fallback.
                        dialog.Filter = @"tree files(*.tre)|*.tre|All files(*.*)|*.*";
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                ZALTERO.Collections.TreeData td = ZALTERO.Collections.TreeData.Load(dialog.FileName);
                                e.Data = td;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        dialog.Dispose();
                    } break;
            }
        }
        #endregion

        /// <summary>
        /// This is the same entry point as the 2D Plot toolbar button, including the check for an
        /// active project.
        /// </summary>
        private void MI_TwoDPlot_Click(object sender, System.EventArgs e)
        {
            TwoDPlot();
        }

        /// <summary>
        /// The About dialog is modal and is disposed as soon as it closes.
        /// </summary>
        private void MI_About_Click(object sender, System.EventArgs e)
        {
            AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog();
            dialog.Dispose();
        }

        private void MI_Homepage_Click(object sender, System.EventArgs e)
        {
            ZALTERO.Functions.Open(PMConstants.PowerMarkerHomePage);
        }

        /// <summary>
        /// This shows fixed citation text in a message box. Nothing is copied or opened.
        /// </summary>
        private void MI_HowToCite_Click(object sender, System.EventArgs e)
        {
            ZALTERO.GUI.UIFunctions.ShowMessage("PowerArray Citation",
                "J. Doe and R.T.Roe. PowerMarker: Integrated analysis environment for genetic marker data. Bioinformatics 21(9): 2128-2129 (2005).");
        }

        /// <summary>
        /// Draws every three-column combination of the selected columns into one ExcelFile, with
        /// one point per table row.
        /// </summary>
        private void MI_TrianglePlot_Click(object sender, System.EventArgs e)
        {
            TrianglePlotDialog dialog = new TrianglePlotDialog(explorer.Project);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The table and the selected column positions both come from the dialog, and cols
                // indexes into that table.
                TableData data = dialog.Table;
                ExcelFile excel = new ExcelFile();
                int[] cols = dialog.SelectedColumns;
                for (int i = 0; i < cols.Length; i++)
                {
                    for (int j = i + 1; j < cols.Length; j++)
                    {
                        for (int k = j + 1; k < cols.Length; k++)
                        {
                            // Only the first triple (0,1,2) has an index sum of 3. Every later
                            // triple sums to more, so each triangle after the first gets a new
                            // sheet. Example: 4 selected columns give (0,1,2), (0,1,3), (0,2,3)
                            // and (1,2,3), which is four triangles on four sheets. With fewer than
                            // 3 columns nothing is drawn.
                            if (i + j + k > 3)
                                excel.MoveNextSheet();
                            string[] names = new string[3] { data[cols[i]].Name, data[cols[j]].Name, data[cols[k]].Name };
                            // Each row becomes one point. It holds the row's three values from the
                            // chosen columns, in the same order as names.
                            double[][] triangle = new double[data.Rows][];
                            for (int l = 0; l < triangle.Length; l++)
                            {
                                triangle[l] = new double[3];
                                triangle[l][0] = (double)data[l, cols[i]];
                                triangle[l][1] = (double)data[l, cols[j]];
                                triangle[l][2] = (double)data[l, cols[k]];
                            }
                            // DrawTriangle receives the three column names, the row names as point
                            // labels, the points, and the dialog's width, cutoffs, font and label
                            // mode.
                            excel.DrawTriangle(names, (string[])data.GetRowNames(), triangle, dialog.ShapeWidth, (double)dialog.SumCutoff, (double)dialog.LabelCutoff, dialog.LabelFont,dialog.LabelAsIndex);
                        }
                    }
                }
            }
            dialog.Dispose();
        }
        /// <summary>
        /// A data type without a case here is ignored, so nothing opens for it.
        /// </summary>
        private void ViewData(ZALTERO.Collections.Data data)
        {
            // These type strings match the ones registered in MyInit. Each case casts to its class
            // and calls the same viewer that the View action in HandleDataLoaded uses.
            switch (data.Type)
            {
                case "Table":
                    ViewTable((ZALTERO.Collections.TableData)data);
                    break;
                case "Text":
                    ViewText((ZALTERO.Collections.TextData)data);
                    break;
                case "Dataset":
                    ViewPGData((PGData)data);
                    break;
                case "Frequency":
                    ViewFrequency((LorriLio.FrequencyData)data);
                    break;
                case "Distance":
                    ViewDistance((ZALTERO.Collections.DistanceData)data);
                    break;
                case "Tree":
                    ViewTree((ZALTERO.Collections.TreeData)data);
                    break;
            }
        }
        private void ViewResults(PItem[] items)
        {
            // Each result is looked up in the currently active project before it is viewed.
            foreach (PItem item in items)
                ViewData(explorer.Project[item]);
        }
        private void MI_BatchImport_Click(object sender, System.EventArgs e)
        {
            // This uses the same reuse-by-key cache as DoAnalysis, under the key "BatchImport".
            object page = dialogs["BatchImport"];
            BatchImportDialog dialog = null;
            if (page != null)
            {
                dialog = (BatchImportDialog)page;
                dialog.Project = explorer.Project;
            }
            else
            {
                dialog = new BatchImportDialog(explorer.Project, options);
                dialogs.Add("BatchImport", dialog);
            }

            // Results are read only when the dialog also reports ResultAvailable. Batch Export
            // does not check this.
            if (dialog.ShowDialog() == DialogResult.OK && dialog.ResultAvailable)
            {
                ZALTERO.Collections.TextData log = dialog.LogData;
                if (dialog.SaveLog && log.Count > 1)
                {
                    log.Name = "BatchImport.Log";
                    explorer.Project.Items.Add(log);
                }
                // After import, the explorer switches to the imported type, selects the new items
                // and saves the project, so they persist even if the application later exits
                // abnormally.
                PItem[] items = (PItem[])dialog.Result.ToArray(typeof(PItem));
                explorer.SelectType(explorer.Project, dialog.ImportType);
                // The items are converted with ToStringArray, the same form used wherever the
                // explorer selects items.
                explorer.SelectedItems = ZALTERO.Functions.ToStringArray(items);
                explorer.Project.Save();
            }
        }
        /// <summary>
        /// This uses the same cached-dialog steps as Batch Import, under the key "BatchExport".
        /// </summary>
        private void MI_BatchExport_Click(object sender, System.EventArgs e)
        {
            object page = dialogs["BatchExport"];
            BatchExportDialog dialog = null;
            if (page != null)
            {
                dialog = (BatchExportDialog)page;
                dialog.Project = explorer.Project;
            }
            else
            {
                dialog = new BatchExportDialog(explorer.Project, options);
                dialogs.Add("BatchExport", dialog);
            }

            // The log is kept under the same rule as in DoAnalysis: only when requested and
            // holding more than one entry.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ZALTERO.Collections.TextData log = dialog.LogData;
                if (dialog.SaveLog && log.Count > 1)
                {
                    log.Name = "BatchExport.Log";
                    explorer.Project.Items.Add(log);
                }
                // The project is saved after every confirmed export, whether or not a log was
                // added.
                explorer.Project.Save();
            }
        }

        private void MI_ChooseSubset_Click(object sender, System.EventArgs e)
        {
            ChooseSubset();
        }
        private void MI_Partition_Click(object sender, System.EventArgs e)
        {
            Partition();
        }
        /// <summary>
        /// Converts a chosen raw file into a new file and offers to open it in an editor. Nothing
        /// is added to the project.
        /// </summary>
        private void MI_ConvertRaw_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = ZALTERO.Constants.TextFilter;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                try
                {
                    string newFileName;
                    // ConvertRaw reports the file it wrote through newFileName. That name is
                    // offered to the user for opening.
                    LorriLio.PGData.ConvertRaw(fileName, out newFileName);
                    if (MessageBox.Show("File converted to " + newFileName + ". Do you want to open in editor?", "File converted", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ZALTERO.Functions.Open(newFileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            dialog.Dispose();
        }
        private void DoAnalysis(string analysis)
        {
            // Analysis dialogs are created once per name and cached in dialogs, so their settings
            // persist between runs. Hashtable returns null for a missing key, which means "not
            // created yet".
            object page = dialogs[analysis];
            PMAnalysisDialog dialog = null;
            if (page != null)
            {
                dialog = (PMAnalysisDialog)page;
                // A cached dialog still points at the project that was active when it was created.
                // The current one is assigned before every showing.
                dialog.Project = explorer.Project;
            }
            else
            {
                // Each analysis name maps to one dialog class. Every class gets the active project
                // and the same options object, so changes made through options are seen by every
                // analysis.
                switch (analysis)
                {
			        case "AttachMarker":
				        dialog = new BatchAttachMarkerDialog(explorer.Project, options);
				        break;
			        case "DetachMarker":
				        dialog = new BatchDetachMarkerDialog(explorer.Project, options);
				        break;
			        case "Summary":
				        dialog = new SummaryAnalysisDialog(explorer.Project, options);
				        break;
			        case "AlleleFrequency":
				        dialog = new AlleleFrequencyAnalysisDialog(explorer.Project, options);
				        break;
			        case "GenotypeFrequency":
				        dialog = new GenotypeFrequencyAnalysisDialog(explorer.Project, options);
				        break;
			        case "HWE":
				        dialog = new HWEAnalysisDialog(explorer.Project, options);
				        break;
			        case "UnrelatedHE":
				        dialog = new UnrelatedHEAnalysisDialog(explorer.Project, options);
				        break;
			        case "TrioHE":
				        dialog = new TrioHEAnalysisDialog(explorer.Project, options);
				        break;
			        case "StructureTest":
				        dialog = new StructureTestAnalysisDialog(explorer.Project, options);
				        break;
			        case "Coancestry":
				        dialog = new CoancestryAnalysisDialog(explorer.Project, options);
				        break;
			        case "ClassicalFStats":
				        dialog = new ClassicalFStatsAnalysisDialog(explorer.Project, options);
				        break;
			        case "PSFStats":
				        dialog = new PSFStatsAnalysisDialog(explorer.Project, options);
				        break;
			        case "Distance":
				        dialog = new DistanceAnalysisDialog(explorer.Project, options);
				        break;
			        case "Frequency":
				        dialog = new FrequencyAnalysisDialog(explorer.Project, options);
				        break;
			        case "StructureEM":
				        dialog = new StructureEMAnalysisDialog(explorer.Project, options);
				        break;
			        case "Tree":
				        dialog = new TreeAnalysisDialog(explorer.Project, options);
				        break;
			        case "Bootstrap":
				        dialog = new BootstrapAnalysisDialog(explorer.Project, options);
				        break;
			        case "SingleLocusCC":
				        dialog = new SingleLocusCCAnalysisDialog(explorer.Project, options);
				        break;
			        case "SingleLocusF":
				        dialog = new SingleLocusFAnalysisDialog(explorer.Project, options);
				        break;
			        case "ContingencyTable":
				        dialog = new ContingencyTableAnalysisDialog(explorer.Project, options);
				        break;
			        case "MantelTest":
				        dialog = new MantelTestAnalysisDialog(explorer.Project, options);
				        break;
			        case "MultiLocusLD":
				        dialog = new MultiLocusLDAnalysisDialog(explorer.Project, options);
				        break;
			        case "PairwiseLD":
				        dialog = new PairwiseLDAnalysisDialog(explorer.Project, options);
                        break;
			        case "HTRAssociation":
				        dialog = new HTRAssociationAnalysisDialog(explorer.Project, options);
				        break;
                    default:
                        dialog = null;
                        break;
                }
                // This is reached only when the lookup found nothing, so Add never meets an
                // existing key.
                dialogs.Add(analysis, dialog);
            }

            // Results are taken only when the user confirmed and the dialog actually produced
            // something.
            if (dialog.ShowDialog() == DialogResult.OK && dialog.ResultAvailable)
            {
                PItem[] results = dialog.ResultItems;
                ZALTERO.Collections.TextData log = dialog.LogData;
                // A log is stored as a project item only when the user asked for it and it holds
                // more than one entry. Its name is the analysis key plus ".log".
                if (dialog.SaveLog && log.Count > 1)
                {
                    // Example: the Summary analysis stores its log as "Summary.log".
                    log.Name = analysis + ".log";
                    explorer.Project.Items.Add(log);
                }

                // The results go into the result folder named by the dialog and are then selected
                // in the explorer. When the dialog asks for it, each one is also opened.
                explorer.AddResultFolder(explorer.Project, dialog.ResultFolder, results);
                explorer.SelectedItems = ZALTERO.Functions.ToStringArray(results);
                if (dialog.ViewResult)
                    ViewResults(results);
            }
        }

        /// <summary>
        /// Each analysis menu handler passes a fixed key, and that key has to equal a case in
        /// DoAnalysis's switch for a dialog to be built.
        /// </summary>
        private void MI_Distance_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Distance");
        }

        private void MI_ComputeFrequency_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Frequency");
        }

        private void MI_Tree_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Tree");
        }

        private void MI_Bootstrap_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Bootstrap");
        }

        private void PMForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The first core-set page that refuses cancels the application close and is brought to
            // the front. The loop stops there, so later core-set pages are not asked.
            foreach (VELMERIX.Controls.TabPage page in tabControl.TabPages)
            {
                if (page.Control is LorriLio.GUI.CoreSetControl)
                {
                    LorriLio.GUI.CoreSetControl csc = (LorriLio.GUI.CoreSetControl)page.Control;
                    if (!csc.QueryClose())
                    {
                        e.Cancel = true;
                        tabControl.SelectedTab = page;
                        break;
                    }
                }
            }
        }

        private void MI_SummaryStatistic_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Summary");
        }

        private void MI_LD_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Disequilibrium");
        }

        private void MI_CoancestryMatrix_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("Coancestry");
        }

        private void MI_ClassicalFStats_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("ClassicalFStats");
        }

        private void MI_PSFStats_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("PSFStats");
        }

        private void MI_UnrelatedHE_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("UnrelatedHE");
        }

        private void MI_AlleleFrequency_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("AlleleFrequency");
        }

        private void MI_GenotypeFrequency_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("GenotypeFrequency");
        }

        private void MI_HWETest_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("HWETest");
        }

        private void MI_HWDStats_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("HWDStats");
        }

        /// <summary>
        /// Line Selection opens a core-set page with task type 0, the same as the CoreSet toolbar
        /// case.
        /// </summary>
        private void MI_ChooseLines_Click(object sender, System.EventArgs e)
        {
            CoreSet(0);
        }

        private void MI_SingleLocusCC_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("SingleLocusCC");
        }

        /// <summary>
        /// Opens the email address constant with the same Functions.Open call used for web pages.
        /// </summary>
        private void MI_SendEmail_Click(object sender, System.EventArgs e)
        {
            ZALTERO.Functions.Open(PMConstants.EmailURL);
        }

        private void MI_Register_Click(object sender, System.EventArgs e)
        {
            // The registration dialog is one instance kept for the form's lifetime, so its fields
            // keep their last values between uses.
            if (registrationDialog.ShowDialog()==DialogResult.OK)
            {
                try
                {
                    // The call receives the address the user typed, the program's address, a
                    // subject made of "New user:" and the user name, and the message text.
                    MailUtil.Send(registrationDialog.Email,
                        PMConstants.Email, "New user:" + registrationDialog.UserName, registrationDialog.Message);
                    MessageBox.Show("Registration was succesfully sent out. Thank you for choosing PowerMarker!", "Thank you!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception)
                {
                    // Any failure to send, whatever its cause, offers the manual route instead of
                    // an error.
                    if (MessageBox.Show("PowerMarker can't find a way to send email. Do you want to send a registration email to " + PMConstants.Email + " by yourself? Thank you for using PowerMarker.", "Send by yourself?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Functions.Open(PMConstants.RegisterURL);
                }
            }
        }

        /// <summary>
        /// This calls ExcelFile.CloseApplication and leaves the tab pages unchanged.
        /// </summary>
        private void MI_CloseExcel_Click(object sender, System.EventArgs e)
        {
            ExcelFile.CloseApplication();
        }

        /// <summary>
        /// This is the visible Import &gt; Dataset entry. It goes through explorer.ImportData, like
        /// the Dataset toolbar button, and the Dataset case of explorer_DataImport shows the
        /// wizard.
        /// </summary>
        private void MI_DatasetImportWizard_Click(object sender, System.EventArgs e)
        {
            explorer.ImportData("Dataset");
        }

        /// <summary>
        /// Example: with pages 0 to 3 and page 3 selected, the next index is 0. With page 1
        /// selected, it is 2.
        /// </summary>
        private void MI_NextWindow_Click(object sender, System.EventArgs e)
        {
            // With only the Explorer open there is nowhere to move.
            if (tabControl.TabPages.Count == 1)
                return;
            // Moving past the last page wraps around to the Explorer at index 0.
            if (tabControl.SelectedIndex != tabControl.TabPages.Count - 1)
                tabControl.SelectedIndex = tabControl.SelectedIndex + 1;
            else tabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Example: with pages 0 to 3 and page 0 selected, the previous index is 3. With page 2
        /// selected, it is 1.
        /// </summary>
        private void MI_PreviousWindow_Click(object sender, System.EventArgs e)
        {
            if (tabControl.TabPages.Count == 1)
                return;
            // Moving back from the Explorer wraps around to the last page.
            if (tabControl.SelectedIndex != 0)
                tabControl.SelectedIndex = tabControl.SelectedIndex - 1;
            else tabControl.SelectedIndex = tabControl.TabPages.Count - 1;
        }

        /// <summary>
        /// Closing projects is left to the explorer. Viewer tabs that are already open stay open.
        /// </summary>
        private void MI_CloseAll_Click(object sender, System.EventArgs e)
        {
            explorer.CloseAllProjects();
        }

        /// <summary>
        /// This removes the explorer's current project. Tabs showing its data are not closed here.
        /// </summary>
        private void MI_CloseCurrentProject_Click(object sender, System.EventArgs e)
        {
            explorer.RemoveProject();
        }

        private void MI_MarkerSelection_Click(object sender, System.EventArgs e)
        {
        }

        private void MI_StructureEM_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("StructureEM");
        }

        private void MI_HWE_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("HWE");
        }

        private void MI_StructureTest_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("StructureTest");
        }

        private void MI_ContingencyTable_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("ContingencyTable");
        }

        private void MI_MantelTest_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("MantelTest");
        }

        private void MI_MultiLocusLD_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("MultiLocusLD");
        }

        private void MI_PairwiseLD_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("PairwiseLD");
        }

        private void MI_Options_Click(object sender, System.EventArgs e)
        {
        }

        private void MI_SaveProjectSnapshot_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Adds existing items to the active project through the explorer. The menu entry is
        /// disabled while the solution node is selected.
        /// </summary>
        private void MI_AddExistingItems_Click(object sender, System.EventArgs e)
        {
            explorer.AddItems();
        }
        private void PMForm_Load(object sender, System.EventArgs e)
        {
            // The window title carries the running version. It is the same value the update check
            // compares against.
            this.Text = "PowerMarker V" + PMConstants.CurrentVersion;
        }

        /// <summary>
        /// The simulator receives the shared options but no project, and nothing it produces is
        /// added to the project here.
        /// </summary>
        private void MI_SNPSimulation_Click(object sender, System.EventArgs e)
        {
            PopulationSimulationDialog dialog = new PopulationSimulationDialog(options);
            dialog.ShowDialog();
        }

        private void MI_CheckUpdate_Click(object sender, System.EventArgs e)
        {
            bool update = false;
            // WebClient.OpenRead fetches the update address, and only the first line of the
            // response is read.
            WebClient client = new WebClient();
            string latestVersion = string.Empty;
            try
            {
                StreamReader sr = new StreamReader(client.OpenRead(PMConstants.UpdateURL));
                // ReadLine returns null on an empty response. The resulting exception falls into
                // the empty catch and is reported as a connection failure.
                latestVersion = sr.ReadLine().Trim();
                // This is plain string inequality, not a version ordering. Any first line that
                // differs from CurrentVersion counts as an update.
                if (latestVersion != PMConstants.CurrentVersion)
                    update = true;
            }
            catch (Exception)
            {
            }
            // latestVersion stays empty whenever the request or the read failed, because the
            // exception is swallowed. That empty value is what signals "can't connect". A first
            // line of only whitespace also trims to empty, so it is reported the same way.
            if (latestVersion == string.Empty)
                MessageBox.Show("PowerMarker can not connect to the update site.", "Fail to connect", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else if (!update)
                MessageBox.Show("You have the latest version of PowerMarker. No update is available.", "No update", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else if (MessageBox.Show("A new version of PowerMarker is available. Do you want to check the updates?", "Update?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                ZALTERO.Functions.Open(PMConstants.PowerMarkerHomePage);
        }

        private void MI_TrioHE_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("TrioHE");
        }

        private void MI_SNPExtract_Click(object sender, System.EventArgs e)
        {
        }

        private void MI_SNPIdentification_Click(object sender, System.EventArgs e)
        {
            // This uses the same reuse-by-key cache as DoAnalysis. The results are text items, so
            // the explorer switches to the "Text" type before selecting them.
            object page = dialogs["SNPIdentification"];
            SNPIdentificationDialog dialog = null;
            if (page != null)
            {
                dialog = (SNPIdentificationDialog)page;
                dialog.Project = explorer.Project;
            }
            else
            {
                dialog = new SNPIdentificationDialog(explorer.Project, options);
                dialogs.Add("SNPIdentification", dialog);
            }

            if (dialog.ShowDialog() == DialogResult.OK && dialog.ResultAvailable)
            {
                ZALTERO.Collections.TextData log = dialog.LogData;
                if (dialog.SaveLog && log.Count > 1)
                {
                    log.Name = "SNPIdentification.Log";
                    explorer.Project.Items.Add(log);
                }
                // Result is converted to a PItem array, then the explorer switches to the Text
                // type and selects those items before the project is saved.
                PItem[] items = (PItem[])dialog.Result.ToArray(typeof(PItem));
                explorer.SelectType(explorer.Project, "Text");
                explorer.SelectedItems = ZALTERO.Functions.ToStringArray(items);
                explorer.Project.Save();
            }
        }

        private void MI_AttachMarkerData_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("AttachMarker");
        }

        private void MI_DetachMarkerData_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("DetachMarker");
        }

        private void MI_SingleLocusFTest_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("SingleLocusF");
        }

        private void MI_HTRAssociation_Click(object sender, System.EventArgs e)
        {
            DoAnalysis("HTRAssociation");
        }

        /// <summary>
        /// Opens the manual address constant through the same Functions.Open call used for the
        /// homepage.
        /// </summary>
        private void MI_Documentation_Click(object sender, System.EventArgs e)
        {
            ZALTERO.Functions.Open(PMConstants.ManualURL);
        }
        #endregion
    }
}
