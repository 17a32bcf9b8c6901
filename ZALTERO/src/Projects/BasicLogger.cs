/*
 * Three Logger subclasses give the base class different places to send text. TextLogger keeps the
 * text in memory and can open it in an editor, FileLogger streams it to a file, and MultiLogger
 * passes every call on to several ILogger instances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ZALTERO.Projects
{
	public class TextLogger: Logger
	{
		private StringBuilder sb;

		private static int maxChars = 10000000;   //10MegsChar (20Megs..)

		public TextLogger()
		{
			this.sb = new StringBuilder();
		}

		protected override void Write(string log)
		{
			// Once the buffer has grown past maxChars, all earlier text is dropped before the new
			// message is appended, so the buffer stays near maxChars plus one message.
			if(this.sb.Length > maxChars)
				this.sb.Remove(0, this.sb.Length);

			this.sb.Append(log);	
		}

		public void OpenInEditor()
		{
			string[] lines=Functions.Split(this.sb.ToString(),"\n");

			new ZALTERO.Collections.TextData(lines).OpenInEditor();
		}
	}


	public class FileLogger: Logger
	{
		private StreamWriter file = null;

		public FileLogger(string fileName)
		{
			// FileMode.Create truncates an existing file. Write and Flush need this writer, so
			// they only work until Close sets it to null.
			this.file = new StreamWriter(new FileStream(fileName, FileMode.Create));
		}

		public void Flush()
		{
			this.file.Flush();
		}

		public void Close()
		{
			this.file.Close();
			this.file = null;
		}

		protected override void Write(string log)
		{
			this.file.Write(log);
		}
	}

	public class MultiLogger: Logger
	{
		private ILogger[] loggers;

		public MultiLogger(ILogger[] loggers)
		{
			this.loggers=loggers;	
		}

		protected override void Write(string log)
		{
			foreach(ILogger logger in loggers)
				logger.Write(log,false);
		}

		public override void SetProgress(int percent)
		{
			foreach(ILogger logger in loggers)
				logger.SetProgress(percent);
		}

		public override void Reset()
		{
			foreach(ILogger logger in loggers)
				logger.Reset();
		}

		/// <summary>
		/// This is true as soon as any wrapped logger reports stopped, and false for an empty
		/// array. Enabled below is true only if every logger is enabled.
		/// </summary>
		public override bool Stopped
		{
			get
			{
				foreach(ILogger logger in loggers)
					if(logger.Stopped)
						return true;

				return false;
			}
		}

		public override bool Enabled
		{
			get
			{
				foreach(ILogger logger in loggers)
					if(!logger.Enabled)
						return false;

				return true;
				
			}

			set
			{
				foreach(ILogger logger in loggers)
					logger.Enabled=value;
			}
		}

		public override void FinishJob()
		{
			foreach(ILogger logger in loggers)
				logger.FinishJob();
		}

		public override void StartJob()
		{
			foreach(ILogger logger in loggers)
				logger.StartJob();
		}


	}
}
