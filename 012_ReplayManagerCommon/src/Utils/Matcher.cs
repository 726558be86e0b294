using System;
using System.Text.RegularExpressions;

namespace ReplayManagerCommon.Utils
{
	/// <summary>
	/// A subclass of the <see cref="System.Text.RegularExpressions.Regex"/> object that deals in strings with wildcards ('*') and escapable characters ('\')
	/// </summary>
  [Obsolete("This strategy has some holes when looknig for escapable characters")]
  public class Matcher : Regex
  {
		/// <summary>
		/// Constructs a wildcard and escape aware Regex
		/// </summary>
		/// <param name="pattern">The wildcard pattern to match again</param>
    public Matcher(string pattern) : base(ConvertToRegex( pattern), RegexOptions.IgnoreCase)
    {}

		/// <summary>
		/// Constructs a wildcard and escape aware Regex
		/// </summary>
		/// <param name="pattern">The wildcard pattern to match again</param>
		/// <param name="caseSensitive">Should the ultimate match be done case sensitive</param>
    public Matcher(string pattern, bool caseSensitive) : base(ConvertToRegex( pattern), caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase)
    {}

		private static string ConvertToRegex(string pattern) 
		{
			// Only '*' and '?' are translated, and '?' also matches no character. Every other
			// character keeps its regex meaning, so "a.b*" becomes "^a.b.*$" and its '.' matches
			// any character.
			return "^"+ pattern.Replace("*", ".*").Replace("?", ".?") +"$";
		}
	}
}
