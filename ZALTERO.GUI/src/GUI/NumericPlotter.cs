using System;
using System.Drawing;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	/// <summary>
	/// Draws a MatrixData: each value as a number (Default), as the darkness of its cell
	/// (Brightness), as the size of a square (Size), or both; the smallest value of the data is
	/// light and small, the largest dark and full.
	/// </summary>
	public class NumericPlotter : MatrixPlotter
	{
		public enum Style
		{
			Default,
			Brightness,
			Size,
			SizeBrightness
		}

		private Style drawStyle = Style.Default;
		private double min, max;

		public Style DrawStyle
		{
			get { return drawStyle; }
			set { drawStyle = value; matrixView.Invalidate(); }
		}

		public override void SetData(BlockData bd)
		{
			min = double.MaxValue;
			max = double.MinValue;
			for(int r = 0; bd != null && r < bd.Rows; r++)
				for(int c = 0; c < bd.Cols; c++)
				{
					double v = Convert.ToDouble(bd.GetValue(r, c));
					if(double.IsNaN(v))
						continue;
					min = Math.Min(min, v);
					max = Math.Max(max, v);
				}
			base.SetData(bd);
		}

		public override void DrawCell(Graphics g, Rectangle bounds, int row, int col)
		{
			g.FillRectangle(new SolidBrush(cellBackColor), bounds);
			double v = Convert.ToDouble(data.GetValue(row, col));
			if(!double.IsNaN(v))
			{
				// The share of the value in the data's range; a constant matrix is all full.
				double f = max > min ? (v - min) / (max - min) : 1;
				int level = (int)(255 * (1 - f));
				Brush brush = drawStyle == Style.Brightness || drawStyle == Style.SizeBrightness
					? new SolidBrush(Color.FromArgb(level, level, level)) : new SolidBrush(cellForeColor);
				switch(drawStyle)
				{
					case Style.Default:
						DrawText(g, bounds, GetCellText(row, col));
						break;
					case Style.Brightness:
						g.FillRectangle(brush, bounds);
						break;
					case Style.Size:
					case Style.SizeBrightness:
						int w = (int)(bounds.Width * f), h = (int)(bounds.Height * f);
						g.FillRectangle(brush, bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h);
						break;
				}
			}
			DrawSelection(g, bounds, row, col);
		}
	}
}
