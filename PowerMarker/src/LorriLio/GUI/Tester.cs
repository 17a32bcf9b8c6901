/*
 * A standalone entry point that starts and at once finishes a Debug logging job, then waits on
 * console input. It closes the Excel application on every exit path.
 */
namespace LorriLio.GUI
{
using System;
using ZALTERO.Microsoft;
using ZALTERO.IO;
using ZALTERO.Util;
using static ZALTERO.Logger;
using LorriLio.Analysis.Association;
using LorriLio.Analysis.Shared;
using LorriLio.Util.Data;
using LorriLio.Analysis.Phylogeny;

	public class Tester
	{
		public static void Main(string[] strs)
		{
			try
			{
				ZALTERO.Logger.Debug.StartJob();
				
				ZALTERO.Logger.Debug.FinishJob();
				Console.Read();
			}
			finally
			{
				// This sits in finally, so Excel is closed even when the logging calls or
				// Console.Read throw.
				ExcelFile.CloseApplication();
			}
			
		}
	}
}
