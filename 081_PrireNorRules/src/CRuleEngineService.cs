using PrireNor.ComponentLibrary;

namespace PrireNor.Rules
{
    /// <summary>
    /// Rule Engine Service
    /// </summary>
    public class CRuleEngineService : IRuleEngineService
    {
        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name="sCode">Rule or code</param>
        /// <returns>Execution results</returns>
        public object processCode(string sCode)
        {
            // Delegates straight to the shared rule context, so the code is run the same way
            // CRuleEngine.processCode(string) runs it.
            return CRuleContext.processRule(sCode);
        }
    }
}
