/*
 * Holds one static, process-wide IsUpgrading flag that any caller can read or set.
 */
namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    public class XPathEvaluatorUpgraderContext
    {
        public static bool IsUpgrading { get; set; }
    }
}
