/*
 * Holds the shared read-only values for the application. These are the expiry date that
 * PowerMarker.CheckDate tests at startup and the web and mail addresses. It also holds the version
 * string that the About dialog displays.
 */
namespace PowerMarker
{
	using System;

	public class PMConstants
	{
		/// <summary>
		/// From this date on, CheckDate stops the application from starting.
		/// </summary>
		public static readonly DateTime ExpiredDate = new DateTime(2006, 12, 30);
		public static readonly string PowerMarkerHomePage = @"http://www.marker-analysis.example";
		/// <summary>
		/// Static initializers run in the order they are written. PowerMarkerHomePage must
		/// therefore stay above this line, or it would still be null here.
		/// </summary>
		public static readonly string HowToCiteURL = PowerMarkerHomePage + @"/3.0/about.html";
		/// <summary>
		/// This is built once by ZALTERO.Mail.SendMailURL when the class is first used.
		/// </summary>
		public static readonly string EmailURL = ZALTERO.Mail.SendMailURL("Alex Morgan", "advisor@university.example", "coadvisor@university.example", "colleague@mail.example", "", "PowerMarker V3.0 Registration", "Enter your feedback here");
		public static readonly string RegisterURL = "http://www.marker-analysis.example/3.1/register.html";
		public static readonly string Email = @"support@marker-analysis.example";
		public static readonly string UpdateURL = "http://www.marker-analysis.example";
		public static readonly string ManualURL = "http://www.marker-analysis.example/3.1/userguide.html";
		public static readonly string CurrentVersion = @"3.1";
	}
}
