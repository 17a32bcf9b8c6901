/*
 * Shows a small print dialog that tiles the cells of an IGridPrintable across pages, with the user
 * choosing rows and columns per page and the orientation. SetGrid must be called before Print or
 * Preview, because both read gp through the shared printDocument. BeginPrint counts the pages and
 * resets the page counter, then PrintPage draws one page per call and advances that counter until
 * HasMorePages is false. The orientation radio buttons write straight into printDocument's default
 * page settings, so the choice holds for both printing and preview.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Printing;

namespace ZALTERO.GUI.Printing
{
	/// <summary>
	/// IGridPrintable 의 구현내용을 화면 출력시 사용합니다.
	/// </summary>
	public class PrintGridDialog : System.Windows.Forms.Form
	{
		private IGridPrintable gp;
		/// <summary>
		/// The setters below push these values into the spin boxes. Printing reads the spin boxes,
		/// not these fields.
		/// </summary>
		private int defaultRowsPerPage=4, defaultColsPerPage=4;
		/// <summary>
		/// Shared between printDocument_BeginPrint, which sets them, and printDocument_PrintPage,
		/// which advances currentPage.
		/// </summary>
		private int totalPage=0, currentPage=0;
		private Font font = new Font("Tahoma",8);
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown NUD_RowsPerPage;
		private System.Windows.Forms.NumericUpDown NUD_ColsPerPage;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button B_Print;
		private System.Windows.Forms.Button B_Preview;
		private System.Windows.Forms.Button B_Close;
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
		private System.Windows.Forms.PrintDialog printDialog;
		private System.Windows.Forms.Panel P_Orientation;
		private System.Windows.Forms.RadioButton RB_Portrait;
		private System.Windows.Forms.RadioButton RB_Landscape;

		/// <summary>
		/// 출력할 GridPage를 설정합니다.  
		/// </summary>
		public void SetGrid(IGridPrintable gp) { this.gp = gp; }


		public int DefaultRowsPerPage
		{
			get { return defaultRowsPerPage; }
			// NumericUpDown throws if value lies outside its Minimum..Maximum, which is 1..10 as
			// designed.
			set { defaultRowsPerPage=value; NUD_RowsPerPage.Value=value; }
		}

		public int DefaultColsPerPage
		{
			get { return defaultColsPerPage; }
			set { defaultColsPerPage=value; NUD_ColsPerPage.Value=value; }
		}

		public int MaxRowsPerPage
		{
			get { return (int)NUD_RowsPerPage.Maximum; }
			set { NUD_RowsPerPage.Maximum = value; }
		}

		public int MaxColsPerPage
		{
			get { return (int)NUD_ColsPerPage.Maximum; }
			set { NUD_ColsPerPage.Maximum = value; }
		}
	
		/// <summary>
		/// 생성자
		/// </summary>
		public PrintGridDialog()
		{
			InitializeComponent();
			printPreviewDialog.SetDesktopBounds( 0,0, 1024, 768);
			// Matches RB_Landscape being checked by default in InitializeComponent.
			printDocument.DefaultPageSettings.Landscape=true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintGridDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.NUD_RowsPerPage = new System.Windows.Forms.NumericUpDown();
			this.NUD_ColsPerPage = new System.Windows.Forms.NumericUpDown();
			this.B_Print = new System.Windows.Forms.Button();
			this.B_Preview = new System.Windows.Forms.Button();
			this.B_Close = new System.Windows.Forms.Button();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.P_Orientation = new System.Windows.Forms.Panel();
			this.RB_Portrait = new System.Windows.Forms.RadioButton();
			this.RB_Landscape = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.NUD_RowsPerPage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_ColsPerPage)).BeginInit();
			this.P_Orientation.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 18);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "Rows per page";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 50);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "Columns per page";
			// 
			// NUD_RowsPerPage
			// 
			this.NUD_RowsPerPage.Location = new System.Drawing.Point(128, 16);
			this.NUD_RowsPerPage.Maximum = new System.Decimal(new int[] {
			10,
			0,
			0,
			0});
			this.NUD_RowsPerPage.Minimum = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.NUD_RowsPerPage.Name = "NUD_RowsPerPage";
			this.NUD_RowsPerPage.Size = new System.Drawing.Size(80, 20);
			this.NUD_RowsPerPage.TabIndex = 1;
			this.NUD_RowsPerPage.Value = new System.Decimal(new int[] {
			4,
			0,
			0,
			0});
			// 
			// NUD_ColsPerPage
			// 
			this.NUD_ColsPerPage.Location = new System.Drawing.Point(128, 48);
			this.NUD_ColsPerPage.Maximum = new System.Decimal(new int[] {
			10,
			0,
			0,
			0});
			this.NUD_ColsPerPage.Minimum = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.NUD_ColsPerPage.Name = "NUD_ColsPerPage";
			this.NUD_ColsPerPage.Size = new System.Drawing.Size(80, 20);
			this.NUD_ColsPerPage.TabIndex = 1;
			this.NUD_ColsPerPage.Value = new System.Decimal(new int[] {
			4,
			0,
			0,
			0});
			// 
			// B_Print
			// 
			this.B_Print.Location = new System.Drawing.Point(240, 17);
			this.B_Print.Name = "B_Print";
			this.B_Print.TabIndex = 2;
			this.B_Print.Text = "Print";
			this.B_Print.Click += new System.EventHandler(this.B_Print_Click);
			// 
			// B_Preview
			// 
			this.B_Preview.Location = new System.Drawing.Point(240, 49);
			this.B_Preview.Name = "B_Preview";
			this.B_Preview.TabIndex = 2;
			this.B_Preview.Text = "Preview";
			this.B_Preview.Click += new System.EventHandler(this.B_Preview_Click);
			// 
			// B_Close
			// 
			this.B_Close.Location = new System.Drawing.Point(240, 81);
			this.B_Close.Name = "B_Close";
			this.B_Close.TabIndex = 2;
			this.B_Close.Text = "Close";
			this.B_Close.Click += new System.EventHandler(this.B_Close_Click);
			// 
			// printDocument
			// 
			this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			// 
			// printPreviewDialog
			// 
			this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
			this.printPreviewDialog.Document = this.printDocument;
			this.printPreviewDialog.Enabled = true;
			this.printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog.Icon")));
			this.printPreviewDialog.Location = new System.Drawing.Point(136, 22);
			this.printPreviewDialog.MinimumSize = new System.Drawing.Size(375, 250);
			this.printPreviewDialog.Name = "printPreviewDialog";
			this.printPreviewDialog.TransparencyKey = System.Drawing.Color.Empty;
			this.printPreviewDialog.Visible = false;
			// 
			// printDialog
			// 
			this.printDialog.AllowPrintToFile = false;
			this.printDialog.Document = this.printDocument;
			// 
			// P_Orientation
			// 
			this.P_Orientation.Controls.Add(this.RB_Portrait);
			this.P_Orientation.Controls.Add(this.RB_Landscape);
			this.P_Orientation.Location = new System.Drawing.Point(10, 71);
			this.P_Orientation.Name = "P_Orientation";
			this.P_Orientation.Size = new System.Drawing.Size(198, 40);
			this.P_Orientation.TabIndex = 3;
			// 
			// RB_Portrait
			// 
			this.RB_Portrait.Location = new System.Drawing.Point(8, 8);
			this.RB_Portrait.Name = "RB_Portrait";
			this.RB_Portrait.Size = new System.Drawing.Size(80, 24);
			this.RB_Portrait.TabIndex = 0;
			this.RB_Portrait.Text = "Portrait";
			this.RB_Portrait.CheckedChanged += new System.EventHandler(this.RB_Portrait_CheckedChanged);
			// 
			// RB_Landscape
			// 
			this.RB_Landscape.Checked = true;
			this.RB_Landscape.Location = new System.Drawing.Point(104, 9);
			this.RB_Landscape.Name = "RB_Landscape";
			this.RB_Landscape.Size = new System.Drawing.Size(88, 24);
			this.RB_Landscape.TabIndex = 0;
			this.RB_Landscape.TabStop = true;
			this.RB_Landscape.Text = "Landscape";
			this.RB_Landscape.CheckedChanged += new System.EventHandler(this.RB_Landscape_CheckedChanged);
			// 
			// PrintGridDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(330, 120);
			this.ControlBox = false;
			this.Controls.Add(this.P_Orientation);
			this.Controls.Add(this.B_Print);
			this.Controls.Add(this.NUD_RowsPerPage);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.NUD_ColsPerPage);
			this.Controls.Add(this.B_Preview);
			this.Controls.Add(this.B_Close);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Name = "PrintGridDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Print";
			((System.ComponentModel.ISupportInitialize)(this.NUD_RowsPerPage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUD_ColsPerPage)).EndInit();
			this.P_Orientation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void B_Close_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void B_Preview_Click(object sender, System.EventArgs e)
		{
			printPreviewDialog.ShowDialog();
		}

		// 출력 page 그리기
		private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			int rowsPerPage = (int)NUD_RowsPerPage.Value;
			int colsPerPage = (int)NUD_ColsPerPage.Value;
			// Cells are numbered row by row across pages; with 4×4 cells, the second page
			// (currentPage 1) starts at cell 16.
			int firstIndexOfPage = currentPage*rowsPerPage*colsPerPage;
			int lastIndex = gp.CellNo;
			// Integer division, so any leftover margin width or height is left blank at the right
			// or bottom.
			int cellHeight = e.MarginBounds.Height/rowsPerPage;
			int cellWidth = e.MarginBounds.Width/colsPerPage;

			for(int i=0; i<rowsPerPage; i++)
			{
				for(int j=0; j<colsPerPage; j++)
				{
					int n = firstIndexOfPage + i*colsPerPage+j;
					Rectangle rect = new Rectangle(new Point(e.MarginBounds.Left + j*cellWidth, e.MarginBounds.Top + i*cellHeight), new Size(cellWidth, cellHeight));
					// Slots after the last cell on the final page are filled white instead of
					// calling DrawCell.
					if(n>=lastIndex)
						g.FillRectangle(Brushes.White, rect);
					else
						gp.DrawCell(g, rect, n);
				}
			}

			Pen pen = new Pen(new SolidBrush(Color.Silver));
			// Draws only the inner grid lines, colsPerPage-1 vertical and rowsPerPage-1
			// horizontal, so the margin edges get no border.
			for(int j=0; j<colsPerPage-1; j++)
			{	g.DrawLine(pen, new Point(e.MarginBounds.Left+(j+1)*cellWidth, e.MarginBounds.Top), new Point(e.MarginBounds.Left+(j+1)*cellWidth, e.MarginBounds.Bottom)); }
			for(int i=0; i<rowsPerPage-1; i++)
			{	g.DrawLine(pen, new Point(e.MarginBounds.Left, e.MarginBounds.Top+(i+1)*cellHeight), new Point(e.MarginBounds.Right, e.MarginBounds.Top+(i+1)*cellHeight)); }

			string pageNoInfo = "Page "+(currentPage+1)+" of "+totalPage;
			SizeF pageNoInfoSize = g.MeasureString(pageNoInfo, font);
			// Centres the label horizontally and sets it 20 units above the page's bottom edge.
			g.DrawString(pageNoInfo, font, Brushes.Black, new PointF((e.PageBounds.Right - (int)(pageNoInfoSize.Width))/2, e.PageBounds.Bottom-20 - (int)(pageNoInfoSize.Height)));

			currentPage++;
			// Returning true makes the print controller call this handler again for the next page.
			e.HasMorePages = (currentPage < totalPage);
		}

		private void B_Print_Click(object sender, System.EventArgs e)
		{
			if(printDialog.ShowDialog() == DialogResult.OK)
				printDocument.Print();
		}

		private void printDocument_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			int rowsPerPage = (int)NUD_RowsPerPage.Value;
			int colsPerPage = (int)NUD_ColsPerPage.Value;
			// Rounds up so a partial last page counts: 37 cells at 4×4 gives ceil(37/16) = 3
			// pages.
			totalPage = (int)Math.Ceiling((double)gp.CellNo/(double)(rowsPerPage*colsPerPage));
			// Resetting here lets a preview followed by a print, or repeated previews, start again
			// from page one.
			currentPage = 0;
		}

		private void SetOrientation()
		{
			// Both radio handlers call this, and each fires on checking and unchecking, so the
			// setting follows whichever button ends checked.
			if(RB_Landscape.Checked)
				printDocument.DefaultPageSettings.Landscape=true;
			else
				printDocument.DefaultPageSettings.Landscape=false;
		}
		
		private void RB_Landscape_CheckedChanged(object sender, System.EventArgs e)
		{
			SetOrientation();
		}

		private void RB_Portrait_CheckedChanged(object sender, System.EventArgs e)
		{
			SetOrientation();
		}
	}
}
