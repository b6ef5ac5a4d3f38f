/*
 * Creates a new ScriptingRulesInjector for each call and returns its injection result for the
 * given script.
 */
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.Injection;
using Prirenor.RulesAnalysis.Validator;

namespace Prirenor.RulesAnalysis
{
    public class RuleInjectionManager
    {
        public RuleInjectorResult InjectionScriptingRule(string jsCode)
        {
            var analyzer = new ScriptingRulesInjector();
            return analyzer.InjectCode(jsCode);
        }
    }
}
