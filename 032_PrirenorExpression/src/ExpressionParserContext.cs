using System.Threading;
using System.Globalization;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Util;

namespace Prirenor.Expression
{
	/// <summary>
	/// Carries settings shared by the literals and operators the parser creates.
	/// </summary>
	public class ExpressionParserContext
	{
		/// <summary>
		/// Gets the current literal alias provider
		/// </summary>
		public IAliasProvider AliasProvider
		{
			get
			{ return aliasProvider; }
			set
			{ aliasProvider = value; }
		}

		/// <summary>
		/// Gets or sets the cultural context of the expression (ex. en-US, en-GB, en-IL)
		/// </summary>
		public CultureInfo Culture
		{
			get
			{ return culture; }
			set
			{ culture = value; }
		}

		IAliasProvider aliasProvider = new DefaultAliasProvider();
		/// <summary>
		/// Captured once when the context is created, from the UI culture of the thread that
		/// created it, not the one that parses later.
		/// </summary>
		CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
	}
}
