using System;
using System.IO;
using System.Reflection;
using ZALTERO.Projects;

namespace PowerMarker.Tests.LorriLio
{
	/// <summary>
	/// A temp folder for a test class's own input files (deleted after), and the contexts the dialogs build.
	/// </summary>
	public abstract class TestData : IDisposable
	{
		protected readonly string dir = Path.Combine(Path.GetTempPath(), "lorrilio-" + Guid.NewGuid().ToString("N"));

		protected TestData() { Directory.CreateDirectory(dir); }
		public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

		protected string Write(string name, string text)
		{
			string file = Path.Combine(dir, name);
			File.WriteAllText(file, text);
			return file;
		}

		/// <summary>The context a dialog builds for its analysis (a private class of the dialog), from the dialog's arguments.</summary>
		protected static IAnalysisContext DialogContext(Type dialog, string name, params object[] args)
		{
			return (IAnalysisContext)Activator.CreateInstance(dialog.GetNestedType(name, BindingFlags.NonPublic), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
		}
	}
}
