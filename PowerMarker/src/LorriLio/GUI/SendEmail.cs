/*
 * A standalone entry point that sends one mail through MailUtil.Send, passing the Debug logger, a
 * sender address, two fixed local file paths and a subject line.
 */
namespace LorriLio.GUI
{
using ZALTERO.Util.Mail;
using static ZALTERO.Logger;

	public class SendEmail
	{
		public static void Main()
		{
			MailUtil.Send(Debug, "support@marker-analysis.example", @"F:\ProjectCenter\Software\PowerMarker\PowerMarker_UserList.txt", @"PowerMarker update - V3.0 released with full documentation", @"F:\ProjectCenter\Software\PowerMarker\PowerMarker_3.0release.txt");
		}
	}
}
