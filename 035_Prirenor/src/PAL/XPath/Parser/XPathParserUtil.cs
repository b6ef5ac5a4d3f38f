using System;
using System.Linq;
using Antlr.Runtime;
using PrireNor.Defs;
using PrireNor.EntityManager.PAL.XPath.Evaluator;
using Prirenor.Expression.XPath;

namespace PrireNor.PAL.XPath.Parser
{
	/// <summary>
	/// Utility class for using XPath parser
	/// </summary>
	public class XPathParserUtil
	{
		/// <summary>
		/// Placeholder that stands in for a single quote so quoted text can pass through an
		/// expression unharmed; the two Replace helpers below must use the same token to
		/// round-trip.
		/// </summary>
		private static string SINGLEQUOTETOKEN = "<BASCToken>";

		private static readonly char[] fixedopenbraces = new[] { '(', '{' };

		/// <summary>
		/// Left null when the old parser is enabled; every use is guarded by oldXpathParserEnabled.
		/// </summary>
		private static readonly XPathParser parser;

		private static readonly bool oldXpathParserEnabled;

		/// <summary>
		/// Reads whether the old xpath parser is enabled and creates the parser otherwise
		/// </summary>
		static XPathParserUtil()
		{
			// Evaluates if the old xpath parser is enabled
			try
			{
				var enableOldXpath = System.Configuration.ConfigurationManager.AppSettings["EnableOldXpathParser"];

				// A missing key keeps the new parser; a value that is not "true"/"false" makes
				// Convert.ToBoolean throw, which the catch turns into a type initializer failure.
				if (enableOldXpath != null && Convert.ToBoolean(enableOldXpath))
				{
					oldXpathParserEnabled = true;
				}
			}
			catch (Exception)
			{
				// Throwing here fails the static constructor, so every later use of this class
				// throws TypeInitializationException.
				throw new Exception("Cannot read configuration key 'EnableOldXpathParser'");
			}

			if (!oldXpathParserEnabled)
			{
				parser = new XPathParser();
			}
		}

		/// <summary>
		/// Executes an xpath (with or without extended functions)
		/// </summary>
		/// <param name="objBase"> Object base</param>
		/// <param name="expression">Expression</param>
		/// <param name="xpathContext">Xpath context</param>
		/// <param name="factory">Object factory to create instances of an object</param>
		/// <returns></returns>
		public static object evaluateXPath(IXPathable objBase, string expression, string xpathContext, IExpressionFactory factory)
		{
			return evaluateXPath(objBase, expression, xpathContext, factory, null);
		}

		/// <summary>
		/// Executes an xpath (with or without extended functions)
		/// </summary>
		/// <param name="objBase"> Object base</param>
		/// <param name="expression">Expression</param>
		/// <param name="xpathContext">Xpath context</param>
		/// <param name="factory">Object factory to create instances of an object</param>
		/// <param name="credential">Credential of user</param>
		/// <returns></returns>
		public static object evaluateXPath(IXPathable objBase, string expression, string xpathContext, IExpressionFactory factory, object credential)
		{
			return evaluateXPath(objBase, expression, xpathContext, !oldXpathParserEnabled, factory, credential);
		}

		/// <summary>
		/// Executes an xpath choosing the parser for the expressions with extended functions: the
		/// new one when useNewParser, else the old ANTLR parser (the one that uses the factory).
		/// </summary>
		public static object evaluateXPath(IXPathable objBase, string expression, string xpathContext, bool useNewParser, IExpressionFactory factory, object credential)
		{

			//Check if it is a dynamic xpath (if contains xpath extended functions)
			if (expression.IndexOfAny(fixedopenbraces) > -1)
			{
				// Only expressions containing '(' or '{' reach either parser; plain paths always
				// go through XpathExpression below, whatever the setting.
				if (useNewParser)
				{
					var extraArguments = new XPathEvaluatorExtraParameters();
					// The cast throws InvalidCastException when a non-null credential is not an
					// ICredential.
					extraArguments.Credential = (ICredential) credential;
					extraArguments.XPathContext = xpathContext;

					return parser.ParseAndEval(objBase, expression, extraArguments);
				}

				// Old parser
				return EvaluateWithOldANTLRParser(objBase, expression, xpathContext, factory, credential);
			}

			// It is not a dynamic xpath, evaluates a normal xpath
			var fullXpath = XPathUtil.ConcatXPath(xpathContext, expression);

			// The concatenated path above is not used; the expression and context are passed
			// separately.
			return new PrireNor.PAL.XPath.XpathExpression(objBase, expression, xpathContext).eval();
		}

		/// <summary>
		/// Evaluates an Xpath expression using the old ANTLR parser
		/// </summary>
		/// <param name="objBase"> Object base to evaluate</param>
		/// <param name="expression">Expression</param>
		/// <param name="xpathContext">Xpath context</param>
		/// <param name="factory">Object factory to create instances of an object</param>
		/// <param name="credential">Credential of user</param>
		/// <returns></returns>
		private static object EvaluateWithOldANTLRParser(IXPathable objBase, string expression, string xpathContext, IExpressionFactory factory, object credential)
		{
			// A new lexer, token stream and parser are built for every call.
			var xp = new xpathParser(new CommonTokenStream
					(new xpathLexer(new ANTLRStringStream(expression))));
			try
			{
				return xp.eval(objBase, xpathContext, factory, credential);
			}
			catch (RecognitionException exception)
			{
				// Parse errors are wrapped so callers only need to handle XpathException.
				throw new XpathException(exception.Message, exception);
			}
		}

		/// <summary>
		/// Replaces single quotations to tokens
		/// </summary>
		/// <param name="value">Original value</param>
		/// <returns>Converted value</returns>
		public static string ReplaceSingleQuotesToTokens(string value)
		{
			// Throws on a null value, as does the reverse helper below.
			value = value.Replace("'", SINGLEQUOTETOKEN);
			return value;
		}

		/// <summary>
		/// Replaces single quotations from tokens
		/// </summary>
		/// <param name="value">Original value</param>
		/// <returns>Converted value</returns>
		public static string ReplaceSingleQuotesFromTokens(string value)
		{
			value = value.Replace(SINGLEQUOTETOKEN, "'");
			return value;
		}
	}
}
