/*
 * Hosts a two-dimensional view of a numeric table. Assigning TableData checks that every column is
 * numeric and places a new TwoDControl in a scrolling drawing panel. The settings panel on the
 * left forwards each option, colour and task to that TwoDControl. Clicking one of the thirty
 * colour swatches sets the cell colour, and double-clicking a swatch lets the user repaint that
 * swatch. A list of TwoDRangeItem series can be built, drawn, counted cell by cell against the
 * table, or saved to and loaded from a binary .2ds file. The twoD field stays null until TableData
 * receives a table, so every handler that uses twoD depends on that assignment happening first.
 */
namespace LorriLio.GUI.TwoD {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	/// <summary>
	/// User control with two docked areas: P_Control on the left holds four group boxes of
	/// settings, and P_Drawing fills the rest of the width and holds the TwoDControl that does the
	/// drawing.
	/// </summary>
	public class TwoDViewer : System.Windows.Forms.UserControl {
		/// <summary>
		/// Scrolling, fill-docked host for the TwoDControl. The TableData setter clears and refills
		/// it, so it holds at most the one drawing created by the last assignment.
		/// </summary>
		private System.Windows.Forms.Panel P_Drawing;
		private System.Windows.Forms.GroupBox GB_Color;
		/// <summary>
		/// Thirty swatch fields, laid out as three rows of ten. Their numbering does not follow
		/// their order in GB_Color: 21–30 are added first, then 11–20, then 1–10.
		/// </summary>
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl21;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl22;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl23;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl24;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl25;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl26;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl27;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl28;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl29;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl30;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl11;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl12;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl13;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl14;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl15;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl16;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl17;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl18;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl19;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl20;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl1;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl2;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl3;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl4;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl5;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl6;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl7;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl8;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl9;
		private LorriLio.GUI.TwoD.TwoDViewer.TwoDColorControl colorControl10;
		private System.Windows.Forms.GroupBox GB_Control;
		private System.Windows.Forms.LinkLabel LL_Open;
		private System.Windows.Forms.LinkLabel LL_SaveAs;
		private System.Windows.Forms.LinkLabel LL_Clear;
		private System.Windows.Forms.LinkLabel LL_DrawSeries;
		private System.Windows.Forms.LinkLabel LL_CountSeries;
		private System.Windows.Forms.LinkLabel LL_SaveSeries;
		private System.Windows.Forms.LinkLabel LL_LoadSeries;
		private System.Windows.Forms.LinkLabel LL_SaveAsGraphics;
		private System.Windows.Forms.GroupBox GB_Series;
		/// <summary>
		/// Holds the series items as TwoDRangeItem objects. Add, Remove, Clear all, Load series,
		/// Draw series, Count series and Save series all read or change this list.
		/// </summary>
		private LorriLio.GUI.TwoD.TwoDRangeListBox LB_Series;
		private System.Windows.Forms.Button B_Add;
		private System.Windows.Forms.Button B_Remove;
		private System.Windows.Forms.Button B_ClearAll;
		private System.Windows.Forms.GroupBox GB_Options;
		private System.Windows.Forms.Button B_Font;
		private System.Windows.Forms.CheckBox KB_ShowToolTip;
		private System.Windows.Forms.NumericUpDown NUP_Rotation;
		private System.Windows.Forms.Label L_TextDegree;
		private System.Windows.Forms.Label L_CellSize;
		private System.Windows.Forms.NumericUpDown NUP_CellSize;
		private System.Windows.Forms.Button B_LineColor;
		private System.Windows.Forms.Panel P_Control;
		private System.Windows.Forms.Splitter splitter1;

		/// <summary>
		/// Last table accepted by the TableData setter. A null assignment or a table with a
		/// non-numeric column leaves it unchanged. Count series reads its cells directly.
		/// </summary>
		private ZALTERO.Collections.TableData tableData = null;
		/// <summary>
		/// Drawing control built from tableData. It stays null until a table is assigned and is
		/// replaced by a new instance on each later assignment.
		/// </summary>
		private LorriLio.GUI.TwoD.TwoDControl twoD = null;

		/// <summary>
		/// Designer container for components. It is disposed only when Dispose runs with disposing
		/// set to true.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds the layout first, so the swatches exist when their Click events are wired.
		/// Nothing here creates twoD; that happens only through TableData.
		/// </summary>
		public TwoDViewer () {
			InitializeComponent ();

			// Collects the controls inside GB_Color so each swatch can share the single
			// Color_Click handler, instead of wiring thirty separate handlers.
			Control[] cs = ZALTERO.GUI.UIFunctions.GetAllControls (GB_Color);
			TwoDColorControl col;
			foreach ( Control c in cs ) {
				// The cast assumes every control returned for GB_Color is a TwoDColorControl.
				// Putting any other kind of control into that group box would make this cast throw
				// while the viewer is being built.
				col = (TwoDColorControl) c;
				col.Click += new EventHandler (this.Color_Click);
			}

		}
		
		/// <summary>
		/// Walks columns 0 to Cols-1 and throws at the first column whose IsNumeric is false. With
		/// zero columns the loop does not run and the table passes. Because the setter calls this
		/// before writing any field, a rejected table leaves the earlier table and drawing in
		/// place.
		/// </summary>
		private void CheckTableData (ZALTERO.Collections.TableData tableData) {
			for ( int i = 0; i < tableData.Cols; i++ )
				if ( ! tableData[i].IsNumeric )
					throw new Exception ("In order to use 2D viewer, each column must be numeric.");
		}

		/// <summary>
		/// Chains to the parameterless constructor so the layout and swatch handlers are ready
		/// before the setter adds a TwoDControl to P_Drawing.
		/// </summary>
		public TwoDViewer (ZALTERO.Collections.TableData tableData) : this () {
			TableData = tableData;
		}

		/// <summary>
		/// Setter order is check, store, rebuild. The new TwoDControl is built from the table just
		/// stored.
		/// </summary>
		public ZALTERO.Collections.TableData TableData {
			get { return tableData; }
			set {
				// A null value is ignored without error; the viewer keeps its current table and
				// drawing rather than clearing them.
				if ( value == null )
					return;
				// Throws before tableData is overwritten, so a caller that catches the exception
				// still has the previous table shown.
				CheckTableData (value);
				tableData = value;
				// Suspends layout so that removing the old drawing and adding the new one are laid
				// out in a single pass when ResumeLayout(true) runs.
				P_Drawing.SuspendLayout ();
				// Removes the TwoDControl from any earlier assignment, so P_Drawing never holds
				// two drawings side by side.
				P_Drawing.Controls.Clear ();
				// A fresh control is built on every assignment. Settings applied to the previous
				// TwoDControl through the option handlers, such as cell colour, line colour or
				// label font, are not copied to it.
				twoD = new TwoDControl (tableData);
				// Leaves a 10-pixel margin at the top left of the scrolling panel.
				twoD.Location = new System.Drawing.Point (10, 10);
				// Sized to its own preferred size rather than to the panel. A drawing larger than
				// P_Drawing makes the panel's AutoScroll show scroll bars instead of squeezing the
				// drawing.
				twoD.Size = twoD.PreferedSize;
				P_Drawing.Controls.Add (twoD);
				P_Drawing.ResumeLayout (true);
			}
		}

		/// <summary>
		/// Disposes the designer components only on an explicit dispose. It drops the table
		/// reference on both the explicit and the finalizer path before the base class cleans up.
		/// </summary>
		protected override void Dispose (bool disposing) {
			if ( disposing && components != null )
				components.Dispose ();
			// Releases the reference to the caller's table so the viewer no longer keeps it alive.
			// The table object itself is not disposed here.
			tableData = null;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Designer-style layout code. It creates every control, suspends layout on each container,
		/// sets positions, sizes and handlers, then resumes layout in the closing lines.
		/// </summary>
		private void InitializeComponent () {
			this.P_Drawing = new System.Windows.Forms.Panel();
			this.GB_Color = new System.Windows.Forms.GroupBox();
			this.colorControl21 = new TwoDViewer.TwoDColorControl();
			this.colorControl22 = new TwoDViewer.TwoDColorControl();
			this.colorControl23 = new TwoDViewer.TwoDColorControl();
			this.colorControl24 = new TwoDViewer.TwoDColorControl();
			this.colorControl25 = new TwoDViewer.TwoDColorControl();
			this.colorControl26 = new TwoDViewer.TwoDColorControl();
			this.colorControl27 = new TwoDViewer.TwoDColorControl();
			this.colorControl28 = new TwoDViewer.TwoDColorControl();
			this.colorControl29 = new TwoDViewer.TwoDColorControl();
			this.colorControl30 = new TwoDViewer.TwoDColorControl();
			this.colorControl11 = new TwoDViewer.TwoDColorControl();
			this.colorControl12 = new TwoDViewer.TwoDColorControl();
			this.colorControl13 = new TwoDViewer.TwoDColorControl();
			this.colorControl14 = new TwoDViewer.TwoDColorControl();
			this.colorControl15 = new TwoDViewer.TwoDColorControl();
			this.colorControl16 = new TwoDViewer.TwoDColorControl();
			this.colorControl17 = new TwoDViewer.TwoDColorControl();
			this.colorControl18 = new TwoDViewer.TwoDColorControl();
			this.colorControl19 = new TwoDViewer.TwoDColorControl();
			this.colorControl20 = new TwoDViewer.TwoDColorControl();
			this.colorControl1 = new TwoDViewer.TwoDColorControl();
			this.colorControl2 = new TwoDViewer.TwoDColorControl();
			this.colorControl3 = new TwoDViewer.TwoDColorControl();
			this.colorControl4 = new TwoDViewer.TwoDColorControl();
			this.colorControl5 = new TwoDViewer.TwoDColorControl();
			this.colorControl6 = new TwoDViewer.TwoDColorControl();
			this.colorControl7 = new TwoDViewer.TwoDColorControl();
			this.colorControl8 = new TwoDViewer.TwoDColorControl();
			this.colorControl9 = new TwoDViewer.TwoDColorControl();
			this.colorControl10 = new TwoDViewer.TwoDColorControl();
			this.GB_Control = new System.Windows.Forms.GroupBox();
			this.LL_Open = new System.Windows.Forms.LinkLabel();
			this.LL_SaveAs = new System.Windows.Forms.LinkLabel();
			this.LL_Clear = new System.Windows.Forms.LinkLabel();
			this.LL_DrawSeries = new System.Windows.Forms.LinkLabel();
			this.LL_CountSeries = new System.Windows.Forms.LinkLabel();
			this.LL_SaveSeries = new System.Windows.Forms.LinkLabel();
			this.LL_LoadSeries = new System.Windows.Forms.LinkLabel();
			this.LL_SaveAsGraphics = new System.Windows.Forms.LinkLabel();
			this.GB_Series = new System.Windows.Forms.GroupBox();
			this.LB_Series = new TwoDRangeListBox();
			this.B_Add = new System.Windows.Forms.Button();
			this.B_Remove = new System.Windows.Forms.Button();
			this.B_ClearAll = new System.Windows.Forms.Button();
			this.GB_Options = new System.Windows.Forms.GroupBox();
			this.B_Font = new System.Windows.Forms.Button();
			this.KB_ShowToolTip = new System.Windows.Forms.CheckBox();
			this.NUP_Rotation = new System.Windows.Forms.NumericUpDown();
			this.L_TextDegree = new System.Windows.Forms.Label();
			this.L_CellSize = new System.Windows.Forms.Label();
			this.NUP_CellSize = new System.Windows.Forms.NumericUpDown();
			this.B_LineColor = new System.Windows.Forms.Button();
			this.P_Control = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			// Each SuspendLayout here is paired with a ResumeLayout(false) at the end, so the many
			// property changes below do not each trigger a relayout.
			this.GB_Color.SuspendLayout();
			this.GB_Control.SuspendLayout();
			this.GB_Series.SuspendLayout();
			this.GB_Options.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NUP_Rotation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_CellSize)).BeginInit();
			this.P_Control.SuspendLayout();
			this.SuspendLayout();
			// 
			// P_Drawing
			// 
			this.P_Drawing.AutoScroll = true;
			this.P_Drawing.BackColor = System.Drawing.SystemColors.ControlDark;
			this.P_Drawing.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			// Fill docking takes whatever width is left after the left-docked P_Control. The
			// Location and Size given here are overwritten by docking; their 208 x offset matches
			// P_Control's width.
			this.P_Drawing.Dock = System.Windows.Forms.DockStyle.Fill;
			this.P_Drawing.Location = new System.Drawing.Point(208, 0);
			this.P_Drawing.Name = "P_Drawing";
			this.P_Drawing.Size = new System.Drawing.Size(512, 600);
			this.P_Drawing.TabIndex = 1;
			// 
			// GB_Color
			// 
			this.GB_Color.BackColor = System.Drawing.Color.White;
			// Thirty swatches go into the group box. The constructor later walks this group to
			// attach Color_Click to each one.
			this.GB_Color.Controls.Add(this.colorControl21);
			this.GB_Color.Controls.Add(this.colorControl22);
			this.GB_Color.Controls.Add(this.colorControl23);
			this.GB_Color.Controls.Add(this.colorControl24);
			this.GB_Color.Controls.Add(this.colorControl25);
			this.GB_Color.Controls.Add(this.colorControl26);
			this.GB_Color.Controls.Add(this.colorControl27);
			this.GB_Color.Controls.Add(this.colorControl28);
			this.GB_Color.Controls.Add(this.colorControl29);
			this.GB_Color.Controls.Add(this.colorControl30);
			this.GB_Color.Controls.Add(this.colorControl11);
			this.GB_Color.Controls.Add(this.colorControl12);
			this.GB_Color.Controls.Add(this.colorControl13);
			this.GB_Color.Controls.Add(this.colorControl14);
			this.GB_Color.Controls.Add(this.colorControl15);
			this.GB_Color.Controls.Add(this.colorControl16);
			this.GB_Color.Controls.Add(this.colorControl17);
			this.GB_Color.Controls.Add(this.colorControl18);
			this.GB_Color.Controls.Add(this.colorControl19);
			this.GB_Color.Controls.Add(this.colorControl20);
			this.GB_Color.Controls.Add(this.colorControl1);
			this.GB_Color.Controls.Add(this.colorControl2);
			this.GB_Color.Controls.Add(this.colorControl3);
			this.GB_Color.Controls.Add(this.colorControl4);
			this.GB_Color.Controls.Add(this.colorControl5);
			this.GB_Color.Controls.Add(this.colorControl6);
			this.GB_Color.Controls.Add(this.colorControl7);
			this.GB_Color.Controls.Add(this.colorControl8);
			this.GB_Color.Controls.Add(this.colorControl9);
			this.GB_Color.Controls.Add(this.colorControl10);
			// At 192 by 72 pixels, the group holds three rows of 16-pixel swatches at y = 16, 32
			// and 48. The last row ends at 48 + 16 = 64, inside the 72-pixel height.
			this.GB_Color.Location = new System.Drawing.Point(8, 8);
			this.GB_Color.Name = "GB_Color";
			this.GB_Color.Size = new System.Drawing.Size(192, 72);
			this.GB_Color.TabIndex = 3;
			this.GB_Color.TabStop = false;
			this.GB_Color.Text = "Color";
			// 
			// colorControl21
			// 
			this.colorControl21.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			// The Color setter writes BackColor too, so BackColor ends up equal to Color for every
			// swatch. OnPaint fills with the Color value.
			this.colorControl21.Color = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			// The third row starts at x = 16 and steps by 16. The tenth swatch sits at x = 160 and
			// ends at 176, inside the 192-pixel group box.
			this.colorControl21.Location = new System.Drawing.Point(16, 48);
			this.colorControl21.Name = "colorControl21";
			this.colorControl21.Size = new System.Drawing.Size(16, 16);
			this.colorControl21.TabIndex = 17;
			this.colorControl21.Text = "colorControl21";
			// 
			// colorControl22
			// 
			this.colorControl22.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.colorControl22.Color = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.colorControl22.Location = new System.Drawing.Point(32, 48);
			this.colorControl22.Name = "colorControl22";
			this.colorControl22.Size = new System.Drawing.Size(16, 16);
			this.colorControl22.TabIndex = 16;
			// Most swatches carry the text "colorControl1". Their OnPaint draws only a filled
			// square and a border, never Text, so the label does not show.
			this.colorControl22.Text = "colorControl1";
			// 
			// colorControl23
			// 
			this.colorControl23.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.colorControl23.Color = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.colorControl23.Location = new System.Drawing.Point(48, 48);
			this.colorControl23.Name = "colorControl23";
			this.colorControl23.Size = new System.Drawing.Size(16, 16);
			this.colorControl23.TabIndex = 18;
			this.colorControl23.Text = "colorControl1";
			// 
			// colorControl24
			// 
			this.colorControl24.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.colorControl24.Color = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.colorControl24.Location = new System.Drawing.Point(64, 48);
			this.colorControl24.Name = "colorControl24";
			this.colorControl24.Size = new System.Drawing.Size(16, 16);
			this.colorControl24.TabIndex = 20;
			this.colorControl24.Text = "colorControl1";
			// 
			// colorControl25
			// 
			this.colorControl25.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl25.Color = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl25.Location = new System.Drawing.Point(80, 48);
			this.colorControl25.Name = "colorControl25";
			this.colorControl25.Size = new System.Drawing.Size(16, 16);
			this.colorControl25.TabIndex = 19;
			this.colorControl25.Text = "colorControl1";
			// 
			// colorControl26
			// 
			this.colorControl26.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.colorControl26.Color = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.colorControl26.Location = new System.Drawing.Point(96, 48);
			this.colorControl26.Name = "colorControl26";
			this.colorControl26.Size = new System.Drawing.Size(16, 16);
			this.colorControl26.TabIndex = 12;
			this.colorControl26.Text = "colorControl1";
			// 
			// colorControl27
			// 
			this.colorControl27.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.colorControl27.Color = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.colorControl27.Location = new System.Drawing.Point(112, 48);
			this.colorControl27.Name = "colorControl27";
			this.colorControl27.Size = new System.Drawing.Size(16, 16);
			this.colorControl27.TabIndex = 11;
			this.colorControl27.Text = "colorControl1";
			// 
			// colorControl28
			// 
			this.colorControl28.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.colorControl28.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.colorControl28.Location = new System.Drawing.Point(128, 48);
			this.colorControl28.Name = "colorControl28";
			this.colorControl28.Size = new System.Drawing.Size(16, 16);
			this.colorControl28.TabIndex = 13;
			this.colorControl28.Text = "colorControl1";
			// 
			// colorControl29
			// 
			this.colorControl29.BackColor = System.Drawing.Color.Purple;
			this.colorControl29.Color = System.Drawing.Color.Purple;
			this.colorControl29.Location = new System.Drawing.Point(144, 48);
			this.colorControl29.Name = "colorControl29";
			this.colorControl29.Size = new System.Drawing.Size(16, 16);
			this.colorControl29.TabIndex = 15;
			this.colorControl29.Text = "colorControl1";
			// 
			// colorControl30
			// 
			this.colorControl30.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.colorControl30.Color = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.colorControl30.Location = new System.Drawing.Point(160, 48);
			this.colorControl30.Name = "colorControl30";
			this.colorControl30.Size = new System.Drawing.Size(16, 16);
			this.colorControl30.TabIndex = 14;
			this.colorControl30.Text = "colorControl1";
			// 
			// colorControl11
			// 
			this.colorControl11.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(224)), ((System.Byte)(192)));
			this.colorControl11.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(224)), ((System.Byte)(192)));
			// Second row of swatches, at y = 32, using the same 16-pixel steps across as the other
			// rows.
			this.colorControl11.Location = new System.Drawing.Point(16, 32);
			this.colorControl11.Name = "colorControl11";
			this.colorControl11.Size = new System.Drawing.Size(16, 16);
			this.colorControl11.TabIndex = 7;
			this.colorControl11.Text = "colorControl11";
			// 
			// colorControl12
			// 
			this.colorControl12.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
			this.colorControl12.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
			this.colorControl12.Location = new System.Drawing.Point(32, 32);
			this.colorControl12.Name = "colorControl12";
			this.colorControl12.Size = new System.Drawing.Size(16, 16);
			this.colorControl12.TabIndex = 6;
			this.colorControl12.Text = "colorControl1";
			// 
			// colorControl13
			// 
			this.colorControl13.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.colorControl13.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.colorControl13.Location = new System.Drawing.Point(48, 32);
			this.colorControl13.Name = "colorControl13";
			this.colorControl13.Size = new System.Drawing.Size(16, 16);
			this.colorControl13.TabIndex = 8;
			this.colorControl13.Text = "colorControl1";
			// 
			// colorControl14
			// 
			this.colorControl14.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl14.Color = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl14.Location = new System.Drawing.Point(64, 32);
			this.colorControl14.Name = "colorControl14";
			this.colorControl14.Size = new System.Drawing.Size(16, 16);
			this.colorControl14.TabIndex = 10;
			this.colorControl14.Text = "colorControl1";
			// 
			// colorControl15
			// 
			this.colorControl15.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl15.Color = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl15.Location = new System.Drawing.Point(80, 32);
			this.colorControl15.Name = "colorControl15";
			this.colorControl15.Size = new System.Drawing.Size(16, 16);
			this.colorControl15.TabIndex = 9;
			this.colorControl15.Text = "colorControl1";
			// 
			// colorControl16
			// 
			this.colorControl16.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.colorControl16.Color = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.colorControl16.Location = new System.Drawing.Point(96, 32);
			this.colorControl16.Name = "colorControl16";
			this.colorControl16.Size = new System.Drawing.Size(16, 16);
			this.colorControl16.TabIndex = 2;
			this.colorControl16.Text = "colorControl1";
			// 
			// colorControl17
			// 
			this.colorControl17.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.colorControl17.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.colorControl17.Location = new System.Drawing.Point(112, 32);
			this.colorControl17.Name = "colorControl17";
			this.colorControl17.Size = new System.Drawing.Size(16, 16);
			this.colorControl17.TabIndex = 1;
			this.colorControl17.Text = "colorControl1";
			// 
			// colorControl18
			// 
			this.colorControl18.BackColor = System.Drawing.Color.Yellow;
			this.colorControl18.Color = System.Drawing.Color.Yellow;
			this.colorControl18.Location = new System.Drawing.Point(128, 32);
			this.colorControl18.Name = "colorControl18";
			this.colorControl18.Size = new System.Drawing.Size(16, 16);
			this.colorControl18.TabIndex = 3;
			this.colorControl18.Text = "colorControl1";
			// 
			// colorControl19
			// 
			this.colorControl19.BackColor = System.Drawing.Color.Olive;
			this.colorControl19.Color = System.Drawing.Color.Olive;
			this.colorControl19.Location = new System.Drawing.Point(144, 32);
			this.colorControl19.Name = "colorControl19";
			this.colorControl19.Size = new System.Drawing.Size(16, 16);
			this.colorControl19.TabIndex = 5;
			this.colorControl19.Text = "colorControl1";
			// 
			// colorControl20
			// 
			this.colorControl20.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl20.Color = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(0)));
			this.colorControl20.Location = new System.Drawing.Point(160, 32);
			this.colorControl20.Name = "colorControl20";
			this.colorControl20.Size = new System.Drawing.Size(16, 16);
			this.colorControl20.TabIndex = 4;
			this.colorControl20.Text = "colorControl1";
			// 
			// colorControl1
			// 
			this.colorControl1.BackColor = System.Drawing.Color.White;
			this.colorControl1.Color = System.Drawing.Color.White;
			// First row of swatches, at y = 16, directly below the group box caption.
			this.colorControl1.Location = new System.Drawing.Point(16, 16);
			this.colorControl1.Name = "colorControl1";
			this.colorControl1.Size = new System.Drawing.Size(16, 16);
			this.colorControl1.TabIndex = 0;
			this.colorControl1.Text = "colorControl1";
			// 
			// colorControl2
			// 
			this.colorControl2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.colorControl2.Color = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.colorControl2.Location = new System.Drawing.Point(32, 16);
			this.colorControl2.Name = "colorControl2";
			this.colorControl2.Size = new System.Drawing.Size(16, 16);
			this.colorControl2.TabIndex = 0;
			this.colorControl2.Text = "colorControl1";
			// 
			// colorControl3
			// 
			this.colorControl3.BackColor = System.Drawing.Color.Silver;
			this.colorControl3.Color = System.Drawing.Color.Silver;
			this.colorControl3.Location = new System.Drawing.Point(48, 16);
			this.colorControl3.Name = "colorControl3";
			this.colorControl3.Size = new System.Drawing.Size(16, 16);
			this.colorControl3.TabIndex = 0;
			this.colorControl3.Text = "colorControl1";
			// 
			// colorControl4
			// 
			this.colorControl4.BackColor = System.Drawing.Color.Gray;
			this.colorControl4.Color = System.Drawing.Color.Gray;
			this.colorControl4.Location = new System.Drawing.Point(64, 16);
			this.colorControl4.Name = "colorControl4";
			this.colorControl4.Size = new System.Drawing.Size(16, 16);
			this.colorControl4.TabIndex = 0;
			this.colorControl4.Text = "colorControl1";
			// 
			// colorControl5
			// 
			this.colorControl5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.colorControl5.Color = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.colorControl5.Location = new System.Drawing.Point(80, 16);
			this.colorControl5.Name = "colorControl5";
			this.colorControl5.Size = new System.Drawing.Size(16, 16);
			this.colorControl5.TabIndex = 0;
			this.colorControl5.Text = "colorControl1";
			// 
			// colorControl6
			// 
			this.colorControl6.BackColor = System.Drawing.Color.Black;
			this.colorControl6.Color = System.Drawing.Color.Black;
			this.colorControl6.Location = new System.Drawing.Point(96, 16);
			this.colorControl6.Name = "colorControl6";
			this.colorControl6.Size = new System.Drawing.Size(16, 16);
			this.colorControl6.TabIndex = 0;
			this.colorControl6.Text = "colorControl1";
			// 
			// colorControl7
			// 
			this.colorControl7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.colorControl7.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.colorControl7.Location = new System.Drawing.Point(112, 16);
			this.colorControl7.Name = "colorControl7";
			this.colorControl7.Size = new System.Drawing.Size(16, 16);
			this.colorControl7.TabIndex = 0;
			this.colorControl7.Text = "colorControl1";
			// 
			// colorControl8
			// 
			this.colorControl8.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.colorControl8.Color = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.colorControl8.Location = new System.Drawing.Point(128, 16);
			this.colorControl8.Name = "colorControl8";
			this.colorControl8.Size = new System.Drawing.Size(16, 16);
			this.colorControl8.TabIndex = 0;
			this.colorControl8.Text = "colorControl1";
			// 
			// colorControl9
			// 
			this.colorControl9.BackColor = System.Drawing.Color.Red;
			this.colorControl9.Color = System.Drawing.Color.Red;
			this.colorControl9.Location = new System.Drawing.Point(144, 16);
			this.colorControl9.Name = "colorControl9";
			this.colorControl9.Size = new System.Drawing.Size(16, 16);
			this.colorControl9.TabIndex = 0;
			this.colorControl9.Text = "colorControl1";
			// 
			// colorControl10
			// 
			this.colorControl10.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.colorControl10.Color = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.colorControl10.Location = new System.Drawing.Point(160, 16);
			this.colorControl10.Name = "colorControl10";
			this.colorControl10.Size = new System.Drawing.Size(16, 16);
			this.colorControl10.TabIndex = 0;
			this.colorControl10.Text = "colorControl1";
			// 
			// GB_Control
			// 
			this.GB_Control.BackColor = System.Drawing.Color.White;
			this.GB_Control.Controls.Add(this.LL_Open);
			this.GB_Control.Controls.Add(this.LL_SaveAs);
			this.GB_Control.Controls.Add(this.LL_Clear);
			this.GB_Control.Controls.Add(this.LL_DrawSeries);
			this.GB_Control.Controls.Add(this.LL_CountSeries);
			this.GB_Control.Controls.Add(this.LL_SaveSeries);
			this.GB_Control.Controls.Add(this.LL_LoadSeries);
			this.GB_Control.Controls.Add(this.LL_SaveAsGraphics);
			// Placed at y = 376, which is 8 pixels below GB_Series, whose bottom is 216 + 152 =
			// 368. Its own bottom is at 376 + 208 = 584.
			this.GB_Control.Location = new System.Drawing.Point(8, 376);
			this.GB_Control.Name = "GB_Control";
			this.GB_Control.Size = new System.Drawing.Size(192, 208);
			this.GB_Control.TabIndex = 2;
			this.GB_Control.TabStop = false;
			this.GB_Control.Text = "Task";
			// 
			// LL_Open
			// 
			this.LL_Open.Location = new System.Drawing.Point(16, 136);
			this.LL_Open.Name = "LL_Open";
			this.LL_Open.Size = new System.Drawing.Size(144, 23);
			this.LL_Open.TabIndex = 0;
			this.LL_Open.TabStop = true;
			this.LL_Open.Text = "Open in image editor";
			this.LL_Open.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Open_LinkClicked);
			// 
			// LL_SaveAs
			// 
			this.LL_SaveAs.Location = new System.Drawing.Point(16, 160);
			this.LL_SaveAs.Name = "LL_SaveAs";
			this.LL_SaveAs.Size = new System.Drawing.Size(144, 16);
			this.LL_SaveAs.TabIndex = 0;
			this.LL_SaveAs.TabStop = true;
			this.LL_SaveAs.Text = "Save as bitmap";
			this.LL_SaveAs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAs_LinkClicked);
			// 
			// LL_Clear
			// 
			this.LL_Clear.Location = new System.Drawing.Point(16, 112);
			this.LL_Clear.Name = "LL_Clear";
			this.LL_Clear.Size = new System.Drawing.Size(96, 16);
			this.LL_Clear.TabIndex = 0;
			this.LL_Clear.TabStop = true;
			this.LL_Clear.Text = "Clear";
			this.LL_Clear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_Clear_LinkClicked);
			// 
			// LL_DrawSeries
			// 
			this.LL_DrawSeries.Location = new System.Drawing.Point(16, 88);
			this.LL_DrawSeries.Name = "LL_DrawSeries";
			this.LL_DrawSeries.Size = new System.Drawing.Size(96, 16);
			this.LL_DrawSeries.TabIndex = 0;
			this.LL_DrawSeries.TabStop = true;
			this.LL_DrawSeries.Text = "Draw series";
			this.LL_DrawSeries.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_DrawSeries_LinkClicked);
			// 
			// LL_CountSeries
			// 
			this.LL_CountSeries.Location = new System.Drawing.Point(16, 64);
			this.LL_CountSeries.Name = "LL_CountSeries";
			this.LL_CountSeries.Size = new System.Drawing.Size(96, 16);
			this.LL_CountSeries.TabIndex = 0;
			this.LL_CountSeries.TabStop = true;
			this.LL_CountSeries.Text = "Count series";
			this.LL_CountSeries.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_CountSeries_LinkClicked);
			// 
			// LL_SaveSeries
			// 
			this.LL_SaveSeries.Location = new System.Drawing.Point(16, 40);
			this.LL_SaveSeries.Name = "LL_SaveSeries";
			this.LL_SaveSeries.Size = new System.Drawing.Size(96, 16);
			this.LL_SaveSeries.TabIndex = 0;
			this.LL_SaveSeries.TabStop = true;
			this.LL_SaveSeries.Text = "Save series";
			this.LL_SaveSeries.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveSeries_LinkClicked);
			// 
			// LL_LoadSeries
			// 
			this.LL_LoadSeries.Location = new System.Drawing.Point(16, 16);
			this.LL_LoadSeries.Name = "LL_LoadSeries";
			this.LL_LoadSeries.Size = new System.Drawing.Size(96, 16);
			this.LL_LoadSeries.TabIndex = 0;
			this.LL_LoadSeries.TabStop = true;
			this.LL_LoadSeries.Text = "Load series";
			this.LL_LoadSeries.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_LoadSeries_LinkClicked);
			// 
			// LL_SaveAsGraphics
			// 
			this.LL_SaveAsGraphics.Location = new System.Drawing.Point(16, 184);
			this.LL_SaveAsGraphics.Name = "LL_SaveAsGraphics";
			this.LL_SaveAsGraphics.Size = new System.Drawing.Size(136, 16);
			this.LL_SaveAsGraphics.TabIndex = 0;
			this.LL_SaveAsGraphics.TabStop = true;
			this.LL_SaveAsGraphics.Text = "Save as graphics";
			this.LL_SaveAsGraphics.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LL_SaveAsGraphics_LinkClicked);
			// 
			// GB_Series
			// 
			this.GB_Series.BackColor = System.Drawing.Color.White;
			this.GB_Series.Controls.Add(this.LB_Series);
			this.GB_Series.Controls.Add(this.B_Add);
			this.GB_Series.Controls.Add(this.B_Remove);
			this.GB_Series.Controls.Add(this.B_ClearAll);
			// Starts exactly where GB_Options ends: 88 + 128 = 216. GB_Options itself starts 8
			// pixels below GB_Color's bottom at 8 + 72 = 80.
			this.GB_Series.Location = new System.Drawing.Point(8, 216);
			this.GB_Series.Name = "GB_Series";
			this.GB_Series.Size = new System.Drawing.Size(192, 152);
			this.GB_Series.TabIndex = 1;
			this.GB_Series.TabStop = false;
			this.GB_Series.Text = "Series";
			// 
			// LB_Series
			// 
			this.LB_Series.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.LB_Series.Location = new System.Drawing.Point(8, 16);
			this.LB_Series.Name = "LB_Series";
			this.LB_Series.Size = new System.Drawing.Size(176, 95);
			this.LB_Series.TabIndex = 2;
			// 
			// B_Add
			// 
			this.B_Add.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			// Add, Remove and Clear all share one row at y = 120, just below the list box, which
			// ends at 16 + 95 = 111.
			this.B_Add.Location = new System.Drawing.Point(11, 120);
			this.B_Add.Name = "B_Add";
			this.B_Add.Size = new System.Drawing.Size(40, 23);
			this.B_Add.TabIndex = 1;
			this.B_Add.Text = "Add";
			this.B_Add.Click += new System.EventHandler(this.B_Add_Click);
			// 
			// B_Remove
			// 
			this.B_Remove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.B_Remove.Location = new System.Drawing.Point(55, 120);
			this.B_Remove.Name = "B_Remove";
			this.B_Remove.Size = new System.Drawing.Size(69, 23);
			this.B_Remove.TabIndex = 1;
			this.B_Remove.Text = "Remove";
			this.B_Remove.Click += new System.EventHandler(this.B_Remove_Click);
			// 
			// B_ClearAll
			// 
			this.B_ClearAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.B_ClearAll.Location = new System.Drawing.Point(128, 120);
			this.B_ClearAll.Name = "B_ClearAll";
			this.B_ClearAll.Size = new System.Drawing.Size(56, 23);
			this.B_ClearAll.TabIndex = 1;
			this.B_ClearAll.Text = "Clear all";
			this.B_ClearAll.Click += new System.EventHandler(this.B_ClearAll_Click);
			// 
			// GB_Options
			// 
			this.GB_Options.BackColor = System.Drawing.Color.White;
			this.GB_Options.Controls.Add(this.B_Font);
			this.GB_Options.Controls.Add(this.KB_ShowToolTip);
			this.GB_Options.Controls.Add(this.NUP_Rotation);
			this.GB_Options.Controls.Add(this.L_TextDegree);
			this.GB_Options.Controls.Add(this.L_CellSize);
			this.GB_Options.Controls.Add(this.NUP_CellSize);
			this.GB_Options.Controls.Add(this.B_LineColor);
			this.GB_Options.Location = new System.Drawing.Point(8, 88);
			this.GB_Options.Name = "GB_Options";
			this.GB_Options.Size = new System.Drawing.Size(192, 128);
			this.GB_Options.TabIndex = 0;
			this.GB_Options.TabStop = false;
			this.GB_Options.Text = "Option";
			// 
			// B_Font
			// 
			this.B_Font.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.B_Font.Location = new System.Drawing.Point(104, 96);
			this.B_Font.Name = "B_Font";
			this.B_Font.Size = new System.Drawing.Size(80, 24);
			this.B_Font.TabIndex = 4;
			this.B_Font.Text = "Label font";
			this.B_Font.Click += new System.EventHandler(this.B_Font_Click);
			// 
			// KB_ShowToolTip
			// 
			this.KB_ShowToolTip.Location = new System.Drawing.Point(19, 19);
			this.KB_ShowToolTip.Name = "KB_ShowToolTip";
			this.KB_ShowToolTip.Size = new System.Drawing.Size(160, 16);
			this.KB_ShowToolTip.TabIndex = 5;
			this.KB_ShowToolTip.Text = "Show tooltip for cells";
			this.KB_ShowToolTip.CheckedChanged += new System.EventHandler(this.KB_ShowToolTip_CheckedChanged);
			// 
			// NUP_Rotation
			// 
			this.NUP_Rotation.Location = new System.Drawing.Point(144, 66);
			// The int array holds a decimal's low, middle and high bits plus flags, so this is 90
			// with no scale. Minimum keeps the NumericUpDown default of 0, so rotation runs from 0
			// to 90.
			this.NUP_Rotation.Maximum = new System.Decimal(new int[] {
																		 90,
																		 0,
																		 0,
																		 0});
			this.NUP_Rotation.Name = "NUP_Rotation";
			this.NUP_Rotation.Size = new System.Drawing.Size(40, 22);
			this.NUP_Rotation.TabIndex = 2;
			// Starting text rotation of 45. The value is only passed to twoD once a change raises
			// TextChanged.
			this.NUP_Rotation.Value = new System.Decimal(new int[] {
																	   45,
																	   0,
																	   0,
																	   0});
			// The handler reads Value rather than the typed text, so the number sent is the one
			// the control holds after clamping to 0–90.
			this.NUP_Rotation.TextChanged += new System.EventHandler(this.NUP_Rotation_TextChanged);
			// 
			// L_TextDegree
			// 
			this.L_TextDegree.Location = new System.Drawing.Point(16, 67);
			this.L_TextDegree.Name = "L_TextDegree";
			this.L_TextDegree.Size = new System.Drawing.Size(120, 16);
			this.L_TextDegree.TabIndex = 0;
			this.L_TextDegree.Text = "Text rotation";
			// 
			// L_CellSize
			// 
			this.L_CellSize.Location = new System.Drawing.Point(16, 40);
			this.L_CellSize.Name = "L_CellSize";
			this.L_CellSize.Size = new System.Drawing.Size(96, 16);
			this.L_CellSize.TabIndex = 0;
			this.L_CellSize.Text = "Cell size";
			// 
			// NUP_CellSize
			// 
			this.NUP_CellSize.Location = new System.Drawing.Point(144, 40);
			// Minimum of 2. Maximum keeps the NumericUpDown default of 100, so cell size ranges
			// from 2 to 100.
			this.NUP_CellSize.Minimum = new System.Decimal(new int[] {
																		 2,
																		 0,
																		 0,
																		 0});
			this.NUP_CellSize.Name = "NUP_CellSize";
			this.NUP_CellSize.Size = new System.Drawing.Size(40, 22);
			this.NUP_CellSize.TabIndex = 2;
			// Starting cell size of 24. Like the rotation, it reaches twoD only through the
			// TextChanged handler.
			this.NUP_CellSize.Value = new System.Decimal(new int[] {
																	   24,
																	   0,
																	   0,
																	   0});
			this.NUP_CellSize.TextChanged += new System.EventHandler(this.NUP_CellSize_TextChanged);
			// 
			// B_LineColor
			// 
			this.B_LineColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.B_LineColor.Location = new System.Drawing.Point(16, 96);
			this.B_LineColor.Name = "B_LineColor";
			this.B_LineColor.Size = new System.Drawing.Size(80, 24);
			this.B_LineColor.TabIndex = 4;
			this.B_LineColor.Text = "Line color";
			this.B_LineColor.Click += new System.EventHandler(this.B_LineColor_Click);
			// 
			// P_Control
			// 
			this.P_Control.AutoScroll = true;
			this.P_Control.BackColor = System.Drawing.Color.White;
			this.P_Control.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.P_Control.Controls.Add(this.GB_Color);
			this.P_Control.Controls.Add(this.GB_Control);
			this.P_Control.Controls.Add(this.GB_Series);
			this.P_Control.Controls.Add(this.GB_Options);
			// Docked left at 208 pixels wide. That leaves 720 − 208 = 512 pixels for P_Drawing at
			// the control's default width.
			this.P_Control.Dock = System.Windows.Forms.DockStyle.Left;
			this.P_Control.Location = new System.Drawing.Point(0, 0);
			this.P_Control.Name = "P_Control";
			this.P_Control.Size = new System.Drawing.Size(208, 600);
			this.P_Control.TabIndex = 0;
			// 
			// splitter1
			// 
			this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitter1.Location = new System.Drawing.Point(208, 0);
			// MinExtra asks the splitter to keep 800 pixels for the area beside the docked panel.
			// MinSize of 0 lets the user shrink the left panel completely.
			this.splitter1.MinExtra = 800;
			this.splitter1.MinSize = 0;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 600);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// TwoDViewer
			// 
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.P_Drawing);
			this.Controls.Add(this.P_Control);
			this.Name = "TwoDViewer";
			this.Size = new System.Drawing.Size(720, 600);
			this.GB_Color.ResumeLayout(false);
			this.GB_Control.ResumeLayout(false);
			this.GB_Series.ResumeLayout(false);
			this.GB_Options.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NUP_Rotation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NUP_CellSize)).EndInit();
			this.P_Control.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
		#region 색상선택 클릭시

		/// <summary>
		/// sender is the swatch that was clicked. Its current Color, including any colour chosen
		/// earlier by double-click, becomes the cell colour of the drawing.
		/// </summary>
		private void Color_Click (object sender, EventArgs e) {
			TwoDColorControl tdc = (TwoDColorControl) sender;
			twoD.CellColor = tdc.Color;
		}

		#endregion

		//--------------------------------------------------------
		//그리기 옵션 설정 Section
		//--------------------------------------------------------
		#region 글꼴 선택 버튼 클릭시

		private void B_Font_Click(object sender, System.EventArgs e) {
			// The dialog opens with the drawing's current label font. The font is replaced only
			// when the user confirms with OK; cancelling leaves it unchanged.
			FontDialog fad = new FontDialog ();
			fad.Font = twoD.LabelFont;
			if ( fad.ShowDialog () == DialogResult.OK )
				twoD.LabelFont = fad.Font;
			fad.Dispose ();
		}

		#endregion

		#region 편차각 조정시
		
		/// <summary>
		/// Passes the rotation to twoD as an int, using the value held by the up-down control.
		/// </summary>
		private void NUP_Rotation_TextChanged(object sender, System.EventArgs e) {
			try {
				// twoD is null until TableData is assigned. A rotation change before that raises
				// NullReferenceException, which the catch below absorbs so the up-down can still
				// be used.
				twoD.TextRotation = (int) NUP_Rotation.Value;
			}catch ( NullReferenceException ) {
				//nothing to do;
			}
		}

		#endregion

		#region 셀 크기 바꿀시

		private void NUP_CellSize_TextChanged(object sender, System.EventArgs e) {
			try {
				// Same guard as the rotation handler: until a table is assigned there is no twoD,
				// and the resulting NullReferenceException is caught and ignored.
				twoD.CellSize = (int) NUP_CellSize.Value;
			} catch ( NullReferenceException ) {
				//nothing to do
			}
		}

		#endregion

		#region 2D 리스트 Section

		#region 2D 추가 버튼 클릭시
		
		/// <summary>
		/// Opens the range dialog preset to the drawing's current cell colour, so a new series
		/// starts in the colour last picked from the swatches.
		/// </summary>
		private void B_Add_Click(object sender, System.EventArgs e) {
			TwoDRangeDialog trd = new TwoDRangeDialog();
			trd.RangeColor = twoD.CellColor;
			if ( trd.ShowDialog () == DialogResult.OK ) {
				// A dialog that returns OK without an item adds nothing. Only a non-null
				// TwoDRangeItem enters the list.
				TwoDRangeItem tri = trd.RangeItem;
				if ( tri != null )
					LB_Series.Items.Add (tri);
			}
			trd.Dispose ();
		}

		#endregion

		#region 2D 제거 버튼 클릭시

		private void B_Remove_Click(object sender, System.EventArgs e) {
			// SelectedIndex is −1 when nothing is selected. In that case the click does nothing
			// instead of calling RemoveAt with an invalid index.
			if ( LB_Series.SelectedIndex >= 0 )
				LB_Series.Items.RemoveAt (LB_Series.SelectedIndex);
		}

		#endregion

		#region 2D 전부 제거 버튼 클릭시

		private void B_ClearAll_Click(object sender, System.EventArgs e) {
			// Empties the series list only. Anything already drawn from it stays until Clear or
			// the next Draw series.
			LB_Series.Items.Clear ();
		}

		#endregion

		#endregion

		#region 도움말 표시 버튼 체크시

		private void KB_ShowToolTip_CheckedChanged(object sender, System.EventArgs e) {
			// Passes the checkbox state straight to twoD on every change, both on and off.
			twoD.ShowToolTip = KB_ShowToolTip.Checked;
		}

		#endregion

		#region 확률행렬 새로 그리기 링크 클릭시

		private void LL_Clear_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Clears the drawing. The series list and the table stay as they are.
			twoD.Clear ();
		}
		#endregion

		#region 2D 리스트로 그리기 링크 클릭시

		private void LL_DrawSeries_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Hands over the list's range items as they are at the moment of the click. Later
			// edits to the list are not drawn until this link is clicked again.
			twoD.Series = LB_Series.RangeItems;
		}

		#endregion

		#region 이미지 보정창으로 열기 링크 클릭시

		private void LL_Open_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Passes the current drawing to twoD's editor routine. No file dialog is involved on
			// this path.
			twoD.OpenInEditor ();
		}

		#endregion

		#region 원본파일로 저장 링크 클릭시

		private void LL_SaveAs_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Asks for a .bmp path and passes the chosen name unchanged to twoD.SaveAsBmp.
			// Cancelling writes nothing.
			SaveFileDialog savefile = new SaveFileDialog ();
			savefile.Filter = "bmp files(*.bmp)|*.bmp";
			if ( savefile.ShowDialog () == DialogResult.OK )
				twoD.SaveAsBmp (savefile.FileName);
			savefile.Dispose ();
		}

		#endregion

		#region 2D 개수 표시 버튼 클릭시

		private void LL_CountSeries_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Builds a two-column results table, with a string Range column and a numeric Count
			// column, holding one row per series item in list order.
			ZALTERO.Collections.TableData td = new ZALTERO.Collections.TableData ();
			td.AddColumn (new ZALTERO.Collections.TDStringColumn ("Range"));
			td.AddColumn (new ZALTERO.Collections.TDNumericColumn ("Count"));
			TwoDRangeItem tdri;
			int		result;
			int		rows;
			double	val;
			int		i, j;
			// Each series item is counted against the whole of tableData, whether or not it has
			// been drawn.
			for ( i = 0 ; i < LB_Series.Items.Count ; i++ ) {
				tdri = LB_Series.Items[i] as TwoDRangeItem;
				// Reset for each item, so each row holds that item's count alone and not a running
				// total.
				result = 0;
				// The variable named rows runs over 0 to Cols-1 and j over 0 to Rows-1. Each cell
				// is read as tableData[j, rows].
				for ( rows = 0 ; rows < tableData.Cols ; rows++ ) {
					for ( j = 0 ; j < tableData.Rows ; j++ ) {
						// Boxing and then unboxing to double succeeds only when the cell holds a
						// double. A cell of any other numeric type would throw
						// InvalidCastException here.
						val =(double) (object) tableData[j,rows];
						// The upper, diagonal and lower tests compare rows with j and cannot both
						// hold, so a cell counts at most once per item. In a 3×3 table, the upper
						// part (rows > j) is the three cells (j, rows) = (0,1), (0,2), (1,2); the
						// diagonal is three cells and the lower part the other three.
						if ( tdri.ApplyUpper && rows > j )
							if ( tdri.Predicate.Predicate (val) )
								result++;
						if ( tdri.ApplyDiagonal && rows == j )
							if ( tdri.Predicate.Predicate (val) )
								result++;
						if ( tdri.ApplyLower && rows < j )
							if ( tdri.Predicate.Predicate (val) )
								result++;
					}
				}
				// Adds the item's text and its count as one row. A count of 0 still produces a
				// row.
				td.AddRow (new object[]{tdri.ToString (),result});
			}
			// Hands the finished results table to ZALTERO.Microsoft.ExcelFile.Open. No file dialog
			// is involved on this path.
			ZALTERO.Microsoft.ExcelFile.Open (td);
		}

		#endregion

		#region 2D 목록 저장 링크 클릭시

		private void LL_SaveSeries_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Copies the list items into an array before the dialog opens. The file holds the list
			// as it was at the click, in list order.
			object[] arr = new object[LB_Series.Items.Count];
			LB_Series.Items.CopyTo (arr, 0);

			SaveFileDialog file = new SaveFileDialog ();
			file.Filter = "2D series(.2ds)|*.2ds";
			if ( file.ShowDialog () == DialogResult.OK ) {
				// BinaryFormatter writes the whole object array. Every item in the list must
				// therefore be of a serializable type, or Serialize throws.
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				// FileMode.Create replaces any existing file at the chosen path rather than
				// appending to it.
				System.IO.Stream stream = System.IO.File.Open (file.FileName, System.IO.FileMode.Create);
				bf.Serialize (stream, arr);
				stream.Close ();
			}
			file.Dispose ();
		}

		#endregion

		#region 2D 목록 불러오기 링크 클릭시

		private void LL_LoadSeries_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			object[] arr;
			OpenFileDialog file = new OpenFileDialog ();
			file.Filter = "2D series(.2ds)|*.2ds";
			if ( file.ShowDialog () == DialogResult.OK ) {
				// The binder is set before Deserialize runs, so every type read from the file
				// passes through ZALTERO.IO.KnownTypesBinder while the array is rebuilt.
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new ZALTERO.IO.KnownTypesBinder () };
				System.IO.Stream stream = System.IO.File.Open (file.FileName, System.IO.FileMode.Open);
				arr = bf.Deserialize (stream) as object[];
				stream.Close ();
				// The list is cleared only after the file has been read. If opening or
				// deserializing throws, the current series stay as they were.
				LB_Series.Items.Clear ();
				// Loaded items replace the list in the order they were saved. They are not merged
				// with the items already present.
				LB_Series.Items.AddRange (arr);
			}
			file.Dispose ();
		}

		#endregion

		#region 2D 파일로 저장 링크 클릭시

		private void LL_SaveAsGraphics_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			SaveFileDialog save = new SaveFileDialog ();
			// Asks for an .emf path and passes the chosen name unchanged to twoD.SaveAsGraphics.
			// Cancelling writes nothing.
			save.Filter = "Enhanced windows meta files(*.emf)|*.emf";
			if ( save.ShowDialog () == DialogResult.OK )
				twoD.SaveAsGraphics (save.FileName);
			save.Dispose ();
		}

		#endregion

		#region 선 색상 설정 버튼 클릭시

		private void B_LineColor_Click(object sender, System.EventArgs e) {
			// The dialog opens with the drawing's current line colour. The colour changes only
			// when the user confirms with OK.
			ColorDialog cd = new ColorDialog ();
			cd.Color = twoD.LineColor;
			if ( cd.ShowDialog () == DialogResult.OK )
				twoD.LineColor = cd.Color;
			cd.Dispose ();
		}

		#endregion

		/// <summary>
		/// Colour swatch used only inside this viewer. It stores one colour, paints itself as a
		/// bordered square of that colour, and lets the user change the colour with a double-click.
		/// </summary>
		private class TwoDColorControl : Control {

			/// <summary>
			/// Default until a colour is assigned. The swatches built in InitializeComponent all
			/// get their own colour through the Color property.
			/// </summary>
			private System.Drawing.Color color = System.Drawing.SystemColors.Control;

			public TwoDColorControl () {
				// Only double-click is handled inside the swatch. Single clicks are left to
				// whoever subscribes to Click, which the viewer does through Color_Click.
				this.DoubleClick += new EventHandler (this.This_OnDoubleClick);
			}

			/// <summary>
			/// Chains to the default constructor so the double-click handler is attached before the
			/// colour is set.
			/// </summary>
			public TwoDColorControl (System.Drawing.Color color) : this () {
				Color = color;
			}

			/// <summary>
			/// Setter keeps BackColor in step with the stored colour. Code elsewhere can read
			/// either one and see the same value.
			/// </summary>
			public System.Drawing.Color Color {
				get { return color; }
				set {
					color = value;
					this.BackColor = color;
				}
			}

			/// <summary>
			/// Opens a colour dialog preset to the swatch's colour and stores the chosen colour
			/// only on OK. This changes the swatch, not the drawing; a later single click passes
			/// the new colour on.
			/// </summary>
			private void This_OnDoubleClick (object sender, EventArgs args) {
				ColorDialog cd = new ColorDialog ();
				cd.Color = color;
				if ( cd.ShowDialog () == DialogResult.OK )
					Color = cd.Color;
				cd.Dispose ();
			}

			/// <summary>
			/// Fills the client area with the stored colour and outlines it in light gray.
			/// </summary>
			protected override void OnPaint (PaintEventArgs pe) {
				Graphics	g = pe.Graphics;
				Brush		brush = new SolidBrush (color);
				Pen			pen = new Pen (System.Drawing.Color.LightGray, 1.0f);
				// Width − 1 and Height − 1 keep the 1-pixel outline inside the control. For a
				// 16×16 swatch the rectangle spans 15×15, so the border covers pixels 0 through
				// 15.
				Rectangle	rect = new Rectangle (0, 0, this.Width - 1, this.Height - 1);
					
				g.FillRectangle (brush, rect);
				g.DrawRectangle (pen, rect);
					
				// Brush and pen are created on each paint and disposed here, so no GDI object
				// outlives the paint call.
				brush.Dispose ();
				pen.Dispose ();
					
				// Calls the base class last, so any Paint event subscribers draw on top of the
				// filled square.
				base.OnPaint (pe);
			}

		}
	}
}
