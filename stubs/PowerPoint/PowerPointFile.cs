// Stand-in for the PowerPoint host that ZALTERO.Microsoft.PowerPointFile drives (a COM program that can't run
// here). Each picture that would become a slide of a presentation is written as a PNG file under the temp
// folder (<temp>/powerpoint) and its path is logged; nothing is launched and nothing throws.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZALTERO.Microsoft
{
	/// <summary>
	/// A presentation whose slides are picture files named after the slides: "Chart.png", "Chart_2.png"...
	/// </summary>
	public class PowerPointFile
	{
		/// <summary>
		/// The folder the slides are written to.
		/// </summary>
		private static string Folder
		{
			get { return Path.Combine(Path.GetTempPath(), "powerpoint"); }
		}

		/// <summary>
		/// Writes the picture as a new slide file named after the slide and logs its path; returns the
		/// file, or null when it could not be written (the failure is logged).
		/// </summary>
		public static string AddSlide(Image picture, string name)
		{
			try
			{
				Directory.CreateDirectory(Folder);
				if(name == null || name.Trim() == "")
					name = "Slide";
				foreach(char c in Path.GetInvalidFileNameChars())
					name = name.Replace(c, '_');
				string file = Path.Combine(Folder, name + ".png");
				for(int i = 2; File.Exists(file); i++)
					file = Path.Combine(Folder, name + "_" + i + ".png");
				picture.Save(file, ImageFormat.Png);
				Logger.Debug.WriteLine("PowerPoint slide written: " + file);
				return file;
			}
			catch(Exception ex)
			{
				Logger.Debug.WriteLine("PowerPoint slide not written: " + ex.Message);
				return null;
			}
		}
	}
}
