using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// Filter Rule for CEL Entity
    /// </summary>
    public class FilterRuleExpression : AbstractXPathExpression
    {
        private IScopeable _scope;
        private string _xpathContext;
        private string _xpath;
        private string _ruleFilter;

        /// <summary>
        /// Filter Rule for get CEL Entity
        /// </summary>
        /// <param name="scope">Scope</param>
        /// <param name="xpathContext">Base xpath</param>
        /// <param name="xpath">XPath</param>
        /// <param name="ruleFilter">RuleFilter</param>
        public FilterRuleExpression(object scope, string xpathContext, string xpath, string ruleFilter)
        {
            _scope = scope as IScopeable;
            _xpathContext = xpathContext;
            _xpath = xpath;
            _ruleFilter = ruleFilter;
        }

        /// <summary>
        /// Get the CEL Entity
        /// </summary>
        /// <returns>CEL Entity</returns>
        public override object eval()
        {
            // Example: context "Case", path "Items", rule "Id=3" gives "Case.Items[Id=3]"; an
            // empty context drops the leading "Case.".
            var stringXPath = string.IsNullOrEmpty(_xpathContext) ? "" : _xpathContext + ".";
            stringXPath = stringXPath + _xpath + "[" + _ruleFilter + "]";

            return _scope.getXPath(stringXPath);
        }
    }
}
