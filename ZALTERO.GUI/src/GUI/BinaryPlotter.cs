using System.Drawing;
using ZALTERO.Statistics;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Draws a BinaryMatrixData: a filled square for each true cell (Default), + and - (Sign), 1 and
	/// 0 (Number), or red and blue cells (Color).
	/// </summary>
	public class BinaryPlotter : MatrixPlotter
	{
		public enum Style
		{
			Default,
			Sign,
			Number,
			Color
		}

		private Style drawStyle = Style.Default;

		public Style DrawStyle
		{
			get { return drawStyle; }
			set { drawStyle = value; matrixView.Invalidate(); }
		}

		public override void DrawCell(Graphics g, Rectangle bounds, int row, int col)
		{
			bool value = ((BinaryMatrixData)data)[row, col];
			g.FillRectangle(new SolidBrush(cellBackColor), bounds);
			switch(drawStyle)
			{
				case Style.Default:
					if(value)
					{
						Rectangle inner = bounds;
						inner.Inflate(-2, -2);
						g.FillRectangle(new SolidBrush(cellForeColor), inner);
					}
					break;
				case Style.Sign:
					DrawText(g, bounds, value ? "+" : "-");
					break;
				case Style.Number:
					DrawText(g, bounds, value ? "1" : "0");
					break;
				case Style.Color:
					g.FillRectangle(value ? Brushes.Red : Brushes.RoyalBlue, bounds);
					break;
			}
			DrawSelection(g, bounds, row, col);
		}
	}
}
