using System.Text;

namespace ZALTERO
{
	/// <summary>
	/// Mail links
	/// </summary>
	public class Mail
	{
		/// <summary>
		/// A mailto: url addressed to name &lt;to&gt;, with copies to cc1 and cc2 and a blind copy to
		/// bcc (empty ones are left out). It only joins strings, so it never throws.
		/// </summary>
		public static string SendMailURL(string name, string to, string cc1, string cc2, string bcc, string subject, string body)
		{
			StringBuilder sb = new StringBuilder("mailto:");
			sb.Append(Escape(string.IsNullOrEmpty(name) ? to : name + " <" + to + ">"));
			string cc = string.IsNullOrEmpty(cc1) ? cc2 : string.IsNullOrEmpty(cc2) ? cc1 : cc1 + Constants.Comma + cc2;
			char sep = '?';
			foreach (string[] field in new string[][] { new string[] { "cc", cc }, new string[] { "bcc", bcc }, new string[] { "subject", subject }, new string[] { "body", body } })
				if (!string.IsNullOrEmpty(field[1]))
				{
					sb.Append(sep).Append(field[0]).Append('=').Append(Escape(field[1]));
					sep = '&';
				}
			return sb.ToString();
		}

		/// <summary>
		/// Percent-encodes every character outside letters, digits and "@.-_~,"
		/// </summary>
		private static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
				if (char.IsLetterOrDigit((char)b) && b < 128 || "@.-_~,".IndexOf((char)b) >= 0)
					sb.Append((char)b);
				else
					sb.Append('%').Append(b.ToString("X2"));
			return sb.ToString();
		}
	}
}
