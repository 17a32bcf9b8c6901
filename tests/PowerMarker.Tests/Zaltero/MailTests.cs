using System;
using System.IO;
using System.Linq;
using ZALTERO;
using ZALTERO.Util.Mail;
using Xunit;

namespace PowerMarker.Tests.Zaltero
{
	public class MailTests
	{
		/// <summary>
		/// Runs in a domain with the program's config file (PowerMarker.exe.config)
		/// </summary>
		static void SendList()
		{
			// The callback runs in the other domain, so the folder arrives through domain data.
			string dir = (string)AppDomain.CurrentDomain.GetData("dir");
			MailUtil.Send(Logger.Empty, "support@marker-analysis.example", Path.Combine(dir, "users.txt"), "Update", Path.Combine(dir, "body.txt"));
		}

		[Fact]
		public void ListMailingLeavesOneMessagePerAddressInThePickupFolder()
		{
			string dir = ProjectTests.TempDir();
			// One address is on a line by itself and two share a line split by "; ", and each must
			// still get its own message.
			File.WriteAllText(Path.Combine(dir, "users.txt"), "a@one.example\r\nb@two.example; c@three.example\r\n");
			File.WriteAllText(Path.Combine(dir, "body.txt"), "Version 3.0 is out.");
			string pickup = "/tmp/PowerMarker.Mail";
			// The pickup folder is fixed, so files already there are excluded and only this run's
			// messages are counted.
			string[] before = Directory.Exists(pickup) ? Directory.GetFiles(pickup) : new string[0];

			AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PowerMarker.exe.config") };
			// A separate domain is what lets the given config file take effect. It is unloaded
			// once the mail is written.
			AppDomain domain = AppDomain.CreateDomain("Mail", null, setup);
			domain.SetData("dir", dir);
			domain.DoCallBack(SendList);
			AppDomain.Unload(domain);

			string[] sent = Directory.GetFiles(pickup).Except(before).Select(File.ReadAllText).ToArray();
			Assert.Equal(3, sent.Length);
			foreach (string to in new[] { "a@one.example", "b@two.example", "c@three.example" })
				Assert.Single(sent, m => m.Contains("To: " + to) && m.Contains("Version 3.0 is out."));
		}
	}
}
