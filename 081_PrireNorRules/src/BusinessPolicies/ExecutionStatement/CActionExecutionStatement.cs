/*
 * Runs an action statement of a policy. The function is built once from the action value object by
 * the function factory. Each execute call resolves it against the vocabulary and discards its
 * result.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using Prirenor.DataServices.Rules.Policies;

namespace PrireNor.Rules.BusinessPolicies.ExecutionStatement
{
    public class CActionExecutionStatement : CExecutionStatement
    {
        private Functions.CFunction function;

        public CActionExecutionStatement(IExecutionStatementVO executionStatement): base(executionStatement) {
            ActionExecutionStatementVO action = (ActionExecutionStatementVO)executionStatement;
            function = Functions.CFunctionFactory.getFunction(action.Function);
        }
        public override void execute(CVocabulary vocabulary, PolicyLogger logger)
        {
            function.resolve(vocabulary, logger);
        }
    }
}
