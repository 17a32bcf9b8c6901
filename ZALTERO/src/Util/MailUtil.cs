using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;

namespace ZALTERO.Util.Mail
{
	/// <summary>
	/// Sends mail with the SMTP settings of the program's config file (system.net/mailSettings).
	/// </summary>
	public static class MailUtil
	{
		/// <summary>
		/// Sends one message.
		/// </summary>
		public static void Send(string from, string to, string subject, string body)
		{
			using (SmtpClient client = NewClient())
				client.Send(new MailMessage(from, to, subject, body));
		}

		/// <summary>
		/// Sends the body of bodyFile to each address listed in userListFile (one message per
		/// address; addresses are separated by line ends, blanks, commas or semicolons).
		/// </summary>
		public static void Send(ILogger logger, string from, string userListFile, string subject, string bodyFile)
		{
			string[] users = Functions.Split(File.ReadAllText(userListFile), " \t\r\n,;");
			string body = File.ReadAllText(bodyFile);
			logger.StartJob();
			using (SmtpClient client = NewClient())
				for (int i = 0; i < users.Length && !logger.Stopped; i++)
				{
					logger.SetTask(i + 1, users.Length);
					logger.WriteLine("Sending to " + users[i]);
					client.Send(new MailMessage(from, users[i], subject, body));
				}
			logger.FinishJob();
		}

		/// <summary>
		/// A client of the configured settings. A pickup folder of the config file is applied here
		/// (Mono's client reads only the network settings) and created when missing.
		/// </summary>
		private static SmtpClient NewClient()
		{
			SmtpClient client = new SmtpClient();
			SmtpSection section = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
			if (section != null && section.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
			{
				client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
				client.PickupDirectoryLocation = section.SpecifiedPickupDirectory.PickupDirectoryLocation;
				Directory.CreateDirectory(client.PickupDirectoryLocation);
			}
			return client;
		}
	}
}
