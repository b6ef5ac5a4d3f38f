/*
 * When executed, resolves the statement's single argument against the vocabulary and stores the
 * result under the key formed from the target definition's Guid.
 */
using System;
using PrireNor.Rules.ExceptionManagement;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using PrireNor.Rules.BusinessPolicies.ExecutionStatement;
using Prirenor.DataServices.Rules.Policies;

namespace PrireNor.Rules.BusinessPolicies
{
    public class CSetExecutionStatement : CExecutionStatement
    {
        CArgument argument;

        public CSetExecutionStatement(IExecutionStatementVO executionStatement)
            : base(executionStatement)
        {
            // The value object must be a SetExecutionStatementVO; any other implementation fails
            // this cast when the statement is built.
            SetExecutionStatementVO executionStatementSet = (SetExecutionStatementVO)executionStatement;
            argument = new CArgument(executionStatementSet.Argument);
        }

        public override void execute(CVocabulary vocabulary,PolicyLogger logger)
        {
            SetExecutionStatementVO executionStatementSet = (SetExecutionStatementVO)executionStatement;
            logger.startChrono("Setting definition");
            // setValue throws when the Guid string is not a vocabulary key. It ignores the value
            // unless the entry is a Set-use XPath definition.
            vocabulary.setValue(executionStatementSet.Definition.Guid.ToString(), argument.resolve(vocabulary, logger));
            logger.endChrono("Setting definition");
        }
    }
}
