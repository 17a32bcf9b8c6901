using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using ZALTERO.IO;

namespace ZALTERO.GUI.Chart
{
	/// <summary>
	/// Drawing helpers of the charts.
	/// </summary>
	public class DrawingFunctions
	{
		/// <summary>
		/// Count colours of hues spread evenly around the colour wheel, starting at red: strong colours when
		/// bright, pale ones otherwise.
		/// </summary>
		public static Color[] GetAutoColors(int count, bool bright)
		{
			Color[] colors = new Color[count];
			double saturation = bright ? 1.0 : 0.4;
			double value = bright ? 0.85 : 1.0;
			for(int i = 0; i < count; i++)
				colors[i] = FromHsv(360.0 * i / count, saturation, value);
			return colors;
		}

		/// <summary>
		/// The colour of a hue (degrees), saturation and value (0 to 1).
		/// </summary>
		private static Color FromHsv(double hue, double saturation, double value)
		{
			double c = value * saturation;
			double x = c * (1 - Math.Abs(hue / 60 % 2 - 1));
			double m = value - c;
			double r = 0, g = 0, b = 0;
			switch((int)(hue / 60) % 6)
			{
				case 0: r = c; g = x; break;
				case 1: r = x; g = c; break;
				case 2: g = c; b = x; break;
				case 3: g = x; b = c; break;
				case 4: r = x; b = c; break;
				default: r = c; b = x; break;
			}
			return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
		}

		#region Output
		/// <summary>
		/// Prints the document on the printer the print dialog chooses.
		/// </summary>
		internal static void Print(PrintDocument document)
		{
			using(PrintDialog dialog = new PrintDialog())
			{
				dialog.Document = document;
				dialog.UseEXDialog = true;
				if(dialog.ShowDialog() == DialogResult.OK)
					document.Print();
			}
		}

		/// <summary>
		/// Writes the picture to a PNG file of the name in the temp folder and opens it with the desktop's
		/// program for pictures.
		/// </summary>
		internal static void OpenInEditor(Image image, string name)
		{
			foreach(char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			string file = Path.Combine(FilePath.TempPathName, name + ".png");
			image.Save(file, ImageFormat.Png);
			Functions.Open(file);
		}

		/// <summary>
		/// Records the drawing of the size in the metafile; where GDI+ can't record metafiles (Mono writes
		/// an empty file) the file gets the picture as PNG instead.
		/// </summary>
		internal static void SaveAsWMF(string file, Control reference, Size size, Action<Graphics> draw, Func<Bitmap> picture)
		{
			bool recorded = false;
			try
			{
				using(Graphics screen = reference.CreateGraphics())
				{
					IntPtr hdc = screen.GetHdc();
					try
					{
						using(Metafile metafile = new Metafile(file, hdc, new Rectangle(Point.Empty, size), MetafileFrameUnit.Pixel))
						using(Graphics g = Graphics.FromImage(metafile))
							draw(g);
					}
					finally
					{
						screen.ReleaseHdc(hdc);
					}
				}
				recorded = new FileInfo(file).Length > 0;
			}
			catch(Exception)
			{
			}
			if(!recorded)
				using(Bitmap image = picture())
					image.Save(file, ImageFormat.Png);
		}

		/// <summary>
		/// The file a save dialog with the filter chooses, or null.
		/// </summary>
		internal static string AskFile(string filter)
		{
			using(SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = filter;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
			}
		}
		#endregion
	}
}
