/*
 * The application entry point. Main first calls CheckDate, which returns false once the current
 * time reaches PMConstants.ExpiredDate. In that case it offers to open the homepage or shows an
 * uninstall notice, and Main then exits. Otherwise Main shows the splash screen and then runs
 * PMForm as the main message loop. Excel is closed in a finally block, however the form exits.
 */
namespace PowerMarker
{
	using System;
	using System.Resources;
	using ZALTERO.GUI;
	using ZALTERO.IO;
	using static ZALTERO.Logger;
	using ZALTERO.Microsoft;
	using System.Windows.Forms;
	using LorriLio.GUI;
	
#region PowerMarker class
/// <summary>
/// The main class of the application.
/// </summary>
public class PowerMarker
{
	#region private static bool CheckDate()
	private static bool CheckDate()
	{
		// CompareTo returns zero or more on or after ExpiredDate, so the expiry day itself already
		// counts as expired.
		if(DateTime.Now.CompareTo(PMConstants.ExpiredDate) >= 0)
		{
			if(MessageBox.Show("Your copy of PowerMarker has expired. Do you want to check the updates?", "Update?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				ZALTERO.Functions.Open(PMConstants.PowerMarkerHomePage);	
			}
			else
			{
				MessageBox.Show("This version of PowerMarker should no longer be used. Please uninstall it from the control panel.", "Uninstall PowerMarker please", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		
			// Both answers return false, so an expired copy never starts.
			return false;
		}
		
		return true;
	}
	#endregion

	#region static void Main(string[] args)
	/// <summary>
	/// WinForms needs a single-threaded apartment on the UI thread.
	/// </summary>
	[STAThread]
	public static void Main()
		{
			if(CheckDate() == false)
			{
				return ;
			}

			try
			{
				//show the splash screen
				SplashScreen splash = new SplashScreen();
				// ShowDialog is modal, so the next two lines run only after the splash has closed.
				splash.ShowDialog();
				splash.TopMost = true;
				splash.Refresh();
			
				//start the main form

				Application.Run(new PMForm());
			}
			finally
			{
				// This runs even if PMForm throws.
				ExcelFile.CloseApplication();
			}
		}
	#endregion
}
#endregion
	
}
