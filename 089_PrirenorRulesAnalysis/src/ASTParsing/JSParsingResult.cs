/*
 * Outcome of one JSParser.Parse call: a success flag and, on success, the root JSNode.
 */
namespace Prirenor.RulesAnalysis.ASTParsing
{
    public class JSParsingResult
    {
        public JSParsingResult()
        {
            Succeed = false;
        }

        public bool Succeed { get; set; }
        public JSNode Code { get; set; }
    }
}
