using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace PowerMarker.Tests.Updater
{
	/// <summary>
	/// TutUpdater.exe run as the application runs it: the stand-in application (Mountbatten2.exe) installed in MBTutor
	/// under the working folder puts its prompts on the clipboard (Xvfb) and starts the updater with a zip the test makes.
	/// </summary>
	public class UpdaterTests : IDisposable
	{
		readonly string root = Path.Combine(Path.GetTempPath(), "tutupdater-" + Guid.NewGuid().ToString("N"));
		readonly string bin = AppDomain.CurrentDomain.BaseDirectory;

		string Main(string name) => Path.Combine(root, "MBTutor", name);
		string Ad(string name) => Path.Combine(root, "config", "Calvania", name);

		public UpdaterTests()
		{
			Write(Main("version.txt"), "old");
			Write(Main("configs/user.cfg"), "user-setting");
			Write(Ad("Settings/s.txt"), "s");
			Install(Path.Combine(root, "MBTutor"));
			Directory.CreateDirectory(Path.Combine(root, "tmp"));
		}

		public void Dispose() => Directory.Delete(root, true);

		static void Write(string path, string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		/// <summary>The stand-in application and, as its COM library, a copy of it (the updater loads it as an assembly).</summary>
		void Install(string folder)
		{
			File.Copy(Path.Combine(bin, "Mountbatten2.exe"), Path.Combine(folder, "Mountbatten2.exe"));
			File.Copy(Path.Combine(bin, "Mountbatten2.exe"), Path.Combine(folder, "ZALTERO.dll"));
		}

		/// <summary>Zips the folder src, runs the update with it and returns the exit code (the updater's, mod 256).</summary>
		int Update(string src)
		{
			string zip = Path.Combine(root, "update.zip");
			ZipFile.CreateFromDirectory(src, zip);
			ProcessStartInfo info = new ProcessStartInfo("mono", $"MBTutor/Mountbatten2.exe update \"{Path.Combine(bin, "TutUpdater.exe")}\" \"{zip}\"") { UseShellExecute = false, WorkingDirectory = root };
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(root, "config");
			info.EnvironmentVariables["TMPDIR"] = Path.Combine(root, "tmp");
			using (Process p = Process.Start(info))
			{
				if (!p.WaitForExit(120000))
				{
					p.Kill();
					throw new TimeoutException("the update did not end");
				}
				return p.ExitCode;
			}
		}

		[Fact]
		public void UpdateReplacesTheFilesKeepsTheConfigsAndRestartsTheApplication()
		{
			string src = Path.Combine(root, "src");
			Write(Path.Combine(src, "main/version.txt"), "new");
			Write(Path.Combine(src, "main/configs/user.cfg"), "shipped-default");
			Write(Path.Combine(src, "ad/Languages/pl.txt"), "pl");
			Install(Path.Combine(src, "main"));
			Assert.Equal(0, Update(src));	// 0 comes only with the restarted application's "mb-upok"
			Assert.Equal("new", File.ReadAllText(Main("version.txt")));
			Assert.Equal("user-setting", File.ReadAllText(Main("configs/user.cfg")));
			Assert.True(File.Exists(Ad("Languages/pl.txt")) && File.Exists(Ad("Settings/s.txt")));
		}

		[Fact]
		public void UpdateFromAZipWithoutMainAndAdRestoresThePreviousVersion()
		{
			string src = Path.Combine(root, "src");
			Write(Path.Combine(src, "readme.txt"), "no folders");
			Directory.Delete(Ad("Settings"), true);	// an empty Calvania is backed up and put back too
			Assert.Equal(251, Update(src));	// -5: unpacking failed
			Assert.Equal("old", File.ReadAllText(Main("version.txt")));
			Assert.True(Directory.Exists(Ad("")));
			Assert.Contains("end from restoring", File.ReadAllText(Directory.GetFiles(Path.Combine(root, "config", "Tutor_up_logs"))[0]));
		}

		[Fact]
		public void FailureBeforeTheBackupLeavesTheInstallAsItWas()
		{
			string src = Path.Combine(root, "src");
			Write(Path.Combine(src, "main/version.txt"), "new");
			Write(Path.Combine(src, "ad/a.txt"), "a");
			File.Delete(Main("ZALTERO.dll"));
			Assert.Equal(254, Update(src));	// -2: no library, before any backup (and with none of an earlier run)
			Assert.Equal("old", File.ReadAllText(Main("version.txt")));
			Assert.True(File.Exists(Ad("Settings/s.txt")));
		}
	}
}
