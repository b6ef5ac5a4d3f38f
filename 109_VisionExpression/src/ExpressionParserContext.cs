/*
 * Settings shared by a parser's elements: the alias provider, which defaults to
 * DefaultAliasProvider, and the culture used for date parsing, taken from the creating thread's UI
 * culture.
 */
using System.Globalization;
using System.Threading;
using Vision.Expression.Interface;
using Vision.Expression.Util;

namespace Vision.Expression
{
	public class ExpressionParserContext
	{
		private IAliasProvider aliasProvider = new DefaultAliasProvider();

		public IAliasProvider AliasProvider
		{
			get { return aliasProvider; }
			set { aliasProvider = value; }
		}

		private CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
		public CultureInfo Culture
		{
			get { return culture; }
			set { culture = value; }
		}
	}
}
