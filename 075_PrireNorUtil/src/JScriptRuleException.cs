/*
 * Exception that adds a line number and the code text of that line to its message and inner
 * exception.
 */
using System;

namespace PrireNor.Util
{
	/// <summary>
	/// Summary description for JScriptRuleException.
	/// </summary>
	public class JScriptRuleException : Exception
	{
		public int Line = 0;
		public string LineCode = "";

		public JScriptRuleException(int line, string lineCode, string message, Exception inner) : base(message, inner)
		{
			this.Line = line;
			this.LineCode = lineCode;
		}
	}
}
