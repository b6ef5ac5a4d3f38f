using System;
using PrireNor.Defs;
using PrireNor.Rules;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the rule engine: hands each call on to 081's <see cref="CRuleEngine"/>.
    /// </summary>
    public class CBLRule : IBLRule
    {
        public object evalRule(Guid idRule, int idEnt, object oSurrogateKey, object Credential)
        {
            return CRuleEngine.evalRule(idRule, idEnt, oSurrogateKey, Credential);
        }

        public object evalRule(string sFormula, int idEnt, object oSurrogateKey, object Credential)
        {
            return CRuleEngine.evalRule(sFormula, idEnt, oSurrogateKey, Credential);
        }

        public void createRuleAssembly()
        {
            CRuleEngine.createRuleAssembly();
        }
    }
}
