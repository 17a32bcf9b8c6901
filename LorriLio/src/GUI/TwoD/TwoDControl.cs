/*
 * Draws a grid with one coloured cell per table value, row names on the left and rotated column
 * headers above. Cell colours are kept in an array indexed [row, column]. Assigning Series
 * recolours the cells whose values pass each range item's predicate, limited to the upper
 * triangle, the lower triangle or the diagonal. Layout comes from ComputeXs, which runs each time
 * PreferedSize is read. Clicking a cell resets it to CellColor, and the grid can be saved as a
 * bitmap or a metafile. TwoDRangeListBox draws range items with a colour swatch.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

using ZALTERO;
using ZALTERO.IO;
using ZALTERO.Projects;
using ZALTERO.Collections;
using ZALTERO.If;


namespace LorriLio.GUI.TwoD
{
	/// <summary>
	/// Pairs a predicate and a colour with a range string whose letters choose the parts of the
	/// grid it applies to.
	/// </summary>
	[Serializable]
	public class TwoDRangeItem
	{
		private DoublePredicator	predicate;
		private Color							foreColor;
		private string						range = null;

		public TwoDRangeItem(DoublePredicator predicate, Color foreColor, string range)
		{
			this.predicate = predicate;
			this.ForeColor = foreColor;
			this.range = range;
		}

		public Color	ForeColor
		{
			get{return foreColor;}
			set{foreColor = value;}
		}

		public bool		ApplyUpper
		{
			// Letters are matched anywhere in the string, so "ul" applies to both triangles but
			// not the diagonal.
			get{return range.IndexOf("u")>=0;}
		}
		public bool		ApplyLower
		{
			get{return range.IndexOf("l")>=0;}
		}
		public bool		ApplyDiagonal
		{
			get{return range.IndexOf("d")>=0;}
		}

		public DoublePredicator Predicate
		{
			get{return this.predicate;}
			set{this.predicate = value;}
		}

		public override string ToString()
		{
			return this.predicate + "   " + range;
		}
	}

	/// <summary>
	/// Items are added through the untyped ArrayList methods, so the indexer's cast throws
	/// InvalidCastException on anything that is not a TwoDRangeItem.
	/// </summary>
	public class TwoDRangeItemCollection : System.Collections.ArrayList
	{
		public TwoDRangeItem this[int index]
		{
			get{return (TwoDRangeItem)base[index];}
		}
	}

	public class TwoDControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// Margin is the extra space to the right of and below the grid.
		/// </summary>
		private int					margin = 50;
		private ToolTip			toolTip = null;
		
		private Color[,]					colors = null;
		private TableData					tableData = null;
		private TwoDRangeItemCollection		series = new TwoDRangeItemCollection();
		private int							cellSize = 24;
		private Color						cellColor = Color.White;
		private Color						lineColor = Color.LightGray;
		private int							textRotation = 45;
		private bool				showToolTip = false;
		private Font				labelFont = null;
		/// <summary>
		/// x1 and x2 are the grid's width and height, and x3 and x4 are the width of the row-label
		/// column and the height of the header band, which together give the grid's top-left
		/// corner.
		/// </summary>
		private int					x1=0, x2=0, x3=0, x4=0;

		public TwoDControl(TableData tableData): base()
		{
			this.tableData = tableData;
			// Sized once from the table's shape. All colour indexing assumes [row, column].
			this.colors = new Color[tableData.Rows,tableData.Cols];
			for(int r=0; r<this.colors.GetLength(0); r++)
				for(int c=0; c<this.colors.GetLength(1); c++)
					this.colors[r,c] = cellColor;
			// Starts from the control's Font so the LabelFont setter's Equals call has a non-null
			// font.
			this.labelFont = base.Font;
			
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			this.toolTip = new ToolTip();

			MouseMove += new MouseEventHandler(This_MouseMove);
			MouseDown += new MouseEventHandler(This_Click);
		}

		public bool	ShowToolTip
		{
			get{return this.showToolTip;}
			set{
				this.showToolTip = value;
			}
		}

		public int TextRotation
		{
			get{return this.textRotation;}
			set{
				if(this.textRotation == value) return;
				this.textRotation = value;
				// Repaints only the header band, using the layout cached by the last ComputeXs.
				Invalidate(new Rectangle(0,0,x1+x3+this.margin,x4+10));
			}
		}
		public Color	LineColor
		{
			get{return this.lineColor;}
			set
			{
				if(value!=this.lineColor)
				{
					this.lineColor = value;
					Invalidate();
				}
			}
		}

		public int		CellSize
		{
			get{return this.cellSize;}
			set
			{
				if(this.cellSize == value) return;
				this.cellSize = value;
				// The margin follows the cell size but never drops below 50: 30 gives 60, and 20
				// gives 50.
				this.margin = Math.Max(this.cellSize*2,50);
				Size = PreferedSize;
				Invalidate();
			}
		}

		public TwoDRangeItemCollection	Series
		{
			get{return this.series;}
			set
			{
				this.series = value;
				// Series items are applied in order, so a cell that matches several ends with the
				// last matching colour. Cells that match none keep their old colour. Column
				// greater than row is the upper triangle.
				for(int c=0; c<tableData.Cols; c++)
					for(int r=0; r<tableData.Rows; r++)
					{
						double d = (double)this.tableData[r,c];
						for(int i=0; i<series.Count; i++)
						{
							if((series[i].ApplyUpper) && (c>r) && (series[i].Predicate.Predicate(d)))
								this.colors[r,c] = series[i].ForeColor;
							if((series[i].ApplyDiagonal) && (c==r) && (series[i].Predicate.Predicate(d)))
								this.colors[r,c] = series[i].ForeColor;
							if((series[i].ApplyLower) && (c<r) && (series[i].Predicate.Predicate(d)))
								this.colors[r,c] = series[i].ForeColor;
						}
					}
				Invalidate(new Rectangle(x3,x4,x3+x1,x4+x2));
			}
		}

		public Font		LabelFont
		{
			get{return this.labelFont;}
			set{
				if(this.labelFont.Equals(value)) return;
				this.labelFont = value;
				Size = PreferedSize;
				Invalidate();
			}
		}

		public Color					CellColor
		{
			get{return this.cellColor;}
			set
			{
				if(this.cellColor.Equals(value)) return;
				this.cellColor = value;
				// Only the top-left area is repainted, because the only thing there that uses
				// cellColor is the corner swatch.
				Invalidate(new Rectangle(0,0,x3,x4));
			}
		}

		public Size PreferedSize
		{
			get
			{
				ComputeXs();
				return new Size(x1+x3+this.margin,x2+x4+this.margin);
			}
		}

		public	Color GetCellColor(int row, int column)
		{
			return this.colors[row,column];
		}
		public	void	SetCellColor(int row, int column, Color c)
		{
			this.colors[row,column] = c;
		}
		private string	QString(int length)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i=0; i<length; i++)
				sb.Append("Q");
			return sb.ToString();
		}
		private void ComputeXs()
		{
			this.x1 = this.cellSize*this.tableData.Cols;
			this.x2 = this.cellSize*this.tableData.Rows;
			
			Graphics g = CreateGraphics();
			// Widths are measured on a run of 'Q's five characters longer than the value
			// Functions.MaxLength returns, not on the real names. A result of 6 measures 11 Q's.
			SizeF sz1 = g.MeasureString(QString(Functions.MaxLength((string[])this.tableData.GetRowNames()) + 5), this.labelFont);
			SizeF sz2 = g.MeasureString(QString(Functions.MaxLength(this.tableData.GetColumnHeader()) + 5), this.labelFont);
			g.Dispose();
			
			// Both label bands are at least 20 pixels.
			this.x3 = (int)Math.Max(sz1.Width,20.0F);
			this.x4 = (int)Math.Max(sz2.Width,20.0F);
		}

		private void DrawCorner(Graphics g)
		{
			Brush b = new SolidBrush(this.cellColor);
			g.DrawRectangle(Pens.LightGray,4,4,16,16);
			g.FillRectangle(b,5,5,15,15);
		}
		
		private void DrawLabel(Graphics g)
		{
			int y = this.x4;
			for(int r=0; r<this.tableData.Rows; r++)
			{
				SizeF size = g.MeasureString(tableData.GetRowName(r), this.labelFont);
				// Right-aligns each row name 2 pixels short of the grid's left edge.
				g.DrawString(tableData.GetRowName(r),this.labelFont,Brushes.Black,this.x3-size.Width-2, y+1);
				y += this.cellSize;
			}
		}
		private void DrawHeader(Graphics g)
		{
			for(int c=0; c<this.tableData.Cols; c++)
			{
				// Each header starts at its column's left edge, one font height plus 2 pixels
				// above the grid. Rotating by the negative angle tilts the text upward to the
				// right, and ResetTransform also clears any transform the caller had set on g.
				g.TranslateTransform((float)(this.x3+c*this.cellSize+1),(float)(this.x4-this.labelFont.Height-2));
				g.RotateTransform((float)(-1*textRotation));
				g.DrawString(this.tableData[c].Name,this.labelFont,Brushes.Black, 0,0);
				g.ResetTransform();
			}
		}
		private Rectangle CellRec(int row, int column)
		{
			// The cell is inset by one pixel and is one pixel smaller, so the grid lines stay
			// visible. With x3=100, x4=80 and size 24, cell (1,2) is at (149,105) and 23×23.
			return new Rectangle(this.x3+column*this.cellSize+1,this.x4+row*this.cellSize+1,this.cellSize-1,this.cellSize-1);
		}
		
		/// <summary>
		/// Returns (row, column) using integer division. A point exactly on the right or bottom
		/// edge passes the bounds test and gives an index equal to Cols or Rows, which is why the
		/// callers also check the upper bounds.
		/// </summary>
		private IntPair HitTest(int x, int y)
		{
			if(y<this.x4 || x<this.x3)
				return new IntPair(-1,-1,false);
			else if(y>this.x4+x2 || x>this.x3+x1)
				return new IntPair(-1,-1,false);
			else
				return new IntPair((y-this.x4)/this.cellSize, (x-this.x3)/this.cellSize, false);
		}
		private void DrawCell(int row, int column, Graphics g)
		{
			Brush b = new SolidBrush(this.colors[row,column]);
			g.FillRectangle(b,CellRec(row,column));
			b.Dispose();
		}
		private void DrawCells(Graphics g)
		{
			for(int c=0; c<this.tableData.Cols; c++)
				for(int r=0; r<this.tableData.Rows; r++)
					DrawCell(r,c,g);
		}

		private void DrawLines(Graphics g)
		{
			Pen p = new Pen(this.lineColor);
			int y = this.x4;
			// Using <= draws Rows+1 lines, which closes the bottom edge, and the same holds for
			// columns below.
			for(int r=0; r<=tableData.Rows; r++)
			{
				g.DrawLine(p,this.x3,y,this.x3+x1,y);
				y += this.cellSize;
			}
			int x = this.x3;
			for(int c=0; c<=tableData.Cols; c++)
			{
				g.DrawLine(p,x,this.x4,x,this.x4+x2);
				x += this.cellSize;
			}
		}

		/// <summary>
		/// Cells are drawn last but inset, so they never cover the grid lines.
		/// </summary>
		private void DrawAll(Graphics g, bool drawBackground, bool drawCorner)
		{
			if(drawBackground)
			{
				// Reading PreferedSize here also recomputes the layout before anything is drawn.
				Size sz = PreferedSize;
				g.FillRectangle(Brushes.White,0,0,sz.Width,sz.Height);
			}
			if(drawCorner)
				DrawCorner(g);
			DrawLabel(g);
			DrawHeader(g);
			DrawLines(g);
			DrawCells(g);
		}
		
		protected override void OnPaint(PaintEventArgs pe)
		{
			if(this.tableData==null) { base.OnPaint(pe); return;}

			Graphics g = pe.Graphics;
			DrawAll(g,true,true);
			System.Windows.Forms.ControlPaint.DrawBorder(g,ClientRectangle,Color.LightGray,ButtonBorderStyle.Outset);
			
			base.OnPaint(pe);
		}

		private void This_MouseMove(object sender, MouseEventArgs args)
		{
			IntPair ip = HitTest(args.X,args.Y);
			if(ip.First<0 || ip.Second<0 || ip.First>=tableData.Rows || ip.Second>=tableData.Cols)
			{
				this.toolTip.Active = false;
				Cursor = Cursors.Default;
			}
			else
			{
				Cursor = Cursors.Cross;
				if(this.showToolTip)
				{
					toolTip.SetToolTip(this,this.tableData.GetRowName(ip.First)+":"+this.tableData[ip.Second].Name+" Value="+this.tableData[ip.First,ip.Second]);
					this.toolTip.Active = true;
				}
			}
		}
		
		private void This_Click(object sender, MouseEventArgs args)
		{
			IntPair ip = HitTest(args.X,args.Y);
			if(ip.First<0 || ip.Second<0 || ip.First>=tableData.Rows || ip.Second>=tableData.Cols) return;
			// Resets the cell to cellColor, whereas Clear always uses White.
			SetCellColor(ip.First, ip.Second, this.cellColor);
			Invalidate(CellRec(ip.First,ip.Second));
		}
		
		public void Clear()
		{
			for(int r=0; r<this.tableData.Rows; r++)
				for(int c=0; c<this.tableData.Cols; c++)
					this.colors[r,c] = Color.White;
			Invalidate();
		}

		public void SaveAsBmp(string fileName)
		{
			Size sz = PreferedSize;
			Bitmap b = new Bitmap(sz.Width,sz.Height);
			Graphics g = Graphics.FromImage(b);
			// Fills the background but leaves out the corner swatch.
			DrawAll(g,true,false);
			b.Save(fileName,ImageFormat.Bmp);
		}
		public void SaveAsGraphics(string fileName)
		{
			Graphics gr = this.CreateGraphics();
			IntPtr hdc = gr.GetHdc();
			// The screen HDC is only a reference for the metafile. No background is filled, and
			// the HDC is released after the metafile is disposed.
			Metafile mf = new Metafile(fileName,hdc);
			Graphics mg = Graphics.FromImage(mf);
			DrawAll(mg,false,false);
			mg.Dispose();
			mf.Dispose();
			gr.ReleaseHdc(hdc);
			gr.Dispose();
		}

		public void	OpenInEditor()
		{
			// Uses a fixed temp file name, so each call overwrites the previous image.
			string temp = FilePath.TempPathName + Constants.FileSep + "2DViewer.bmp";
			SaveAsBmp(temp);
			Functions.Open(temp);
		}
	}

	public class TwoDRangeListBox : ZALTERO.GUI.JListBox
	{
		public TwoDRangeListBox()
		{
			this.DrawMode = DrawMode.OwnerDrawFixed;
			DrawItem += new DrawItemEventHandler(This_DrawItem);
		}
		private void This_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Owner drawing can be asked to paint with no valid item, and this guard skips that
			// case.
			if(e.Index<0 || Items.Count==0) return;
			e.DrawBackground();
			bool selected = ((e.State & DrawItemState.Selected)==DrawItemState.Selected);
			TwoDRangeItem item = Items[e.Index] as TwoDRangeItem;
			Brush b = new SolidBrush(item.ForeColor);
			e.Graphics.FillRectangle(b,e.Bounds.Left+1,e.Bounds.Top+1,10,10);
			// White text stays readable on the selection highlight.
			if(!selected)
				e.Graphics.DrawString(item.ToString(), this.Font, Brushes.Black, e.Bounds.Left+14, e.Bounds.Top);
			else
				e.Graphics.DrawString(item.ToString(), this.Font, Brushes.White, e.Bounds.Left+14, e.Bounds.Top);
			b.Dispose();
		}
		public TwoDRangeItemCollection RangeItems
		{
			get
			{
				// Each read builds a new collection from the current items, so later edits to the
				// list do not change collections already returned.
				TwoDRangeItemCollection c = new TwoDRangeItemCollection();
				c.AddRange(Items);
				return c;
			}
		}
	}
}
