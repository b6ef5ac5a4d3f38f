/*
 * Holds the settings shared by one parser and the operators and literals it creates. These are an
 * alias provider, defaulting to DefaultAliasProvider, and a culture, taken from the current
 * thread's UI culture when the context is constructed.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util;
using System.Globalization;
using System.Threading;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator
{
	public class ExpressionParserContext
	{
        private IAliasProvider aliasProvider = new DefaultAliasProvider();
        public IAliasProvider AliasProvider { get => aliasProvider; set {
                aliasProvider = value;
            } }
        private CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        public CultureInfo Culture
        {
            get => culture; set
            {
                culture = value;
            }
        }
    }
}
