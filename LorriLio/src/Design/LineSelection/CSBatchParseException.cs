/*
 * Carries the outcome of a failed batch parse in one of two forms: parallel arrays of error line
 * numbers and messages for a non-fatal failure, or a single fatal message that the base exception
 * prefixes with "Parse error:".
 */
namespace LorriLio.Design.LineSelection
{
	public class CSBatchParseException : System.Exception
	{
		private int[] errorLines;
		private string[] errorMessages;
		private bool isFatalError;
		public CSBatchParseException(int[] errorLines, string[] errorMessages)
			: base()
		{
			isFatalError = false;
			this.errorLines = errorLines;
			this.errorMessages = errorMessages;
		}

		public CSBatchParseException(string errorMessage)
			: base("Parse error:" + errorMessage)
		{
			this.isFatalError = true;
		}

		public bool IsFatalError
		{
			get { return this.isFatalError; }
		}

		public int ErrorNumber
		{
			get { return this.errorLines.Length; }
		}
		public int[] ErrorLines
		{
			get { return this.errorLines; }
		}
		public string[] ErrorMessages
		{
			get { return this.errorMessages; }
		}
	}
}
