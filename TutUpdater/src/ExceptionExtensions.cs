/*
 * Formats an exception's message, source, stack trace and throwing method, plus a short summary of
 * its inner exception, into one block between dashed rules, and appends that block to the
 * application log through the Log singleton.
 */
using System;
using System.Text;

namespace Tut_Updater
{
    public static class ExceptionExtensions
    {
        public static void WriteDetails2Log(this Exception exception)
        {
            StringBuilder sb = new StringBuilder();

            // The blank first line and the dashed rules set this entry apart from the log text
            // around it.
            sb.AppendLine("");
            sb.AppendLine("-----------------------------------");
            sb.AppendLine("e.Message = " + exception.Message);
            sb.AppendLine("e.Source = " + exception.Source);
            sb.AppendLine("e.StackTrace = " + exception.StackTrace);
            sb.AppendLine("e.TargetSite = " + exception.TargetSite.ToString());
            sb.AppendLine("e.TargetSite.Name = " + exception.TargetSite.Name);
            sb.AppendLine("e.TargetSite.Module.Name = " + exception.TargetSite.Module.Name);
            // Only one level of inner exception is written, and only its message and source; each
            // is replaced by a fixed marker text when it is null.
            if (exception.InnerException != null)
            {
                string firstLine = (exception.InnerException.Message != null) ? exception.InnerException.Message : "e.Innerexceptionception.Message NULL";
                string secondLine = (exception.InnerException.Source != null) ? exception.InnerException.Source : "e.Innerexceptionception.Source NULL";
                sb.AppendLine(firstLine);
                sb.AppendLine(secondLine);
            }
            else
            {
                sb.AppendLine("e.Innerexceptionception = NULL");
            }
            sb.AppendLine("-----------------------------------");

            Log.GetInstance().Write2Log(sb.ToString());
        }
    }
}
