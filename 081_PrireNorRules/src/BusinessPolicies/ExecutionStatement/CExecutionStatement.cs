/*
 * Turns a policy statement value object into an executable statement and defines their common
 * base. The factory maps a set or action value object to its class. Each subclass implements
 * execute against a vocabulary and a logger.
 */
using System;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DataServices.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.Rules.BusinessPolicies.ExecutionStatement
{
    public class CExecutionStatementFactory {
        public static CExecutionStatement createExecutionStatement(IExecutionStatementVO executionStatement) {
            if (executionStatement is SetExecutionStatementVO) {
                return new CSetExecutionStatement(executionStatement);
            }
            if (executionStatement is ActionExecutionStatementVO)
            {
                return new CActionExecutionStatement(executionStatement);
            }
            // Any other statement type yields null, so callers must check the result before
            // calling execute.
            return null;
        }
    }

    public abstract class CExecutionStatement {
        protected IExecutionStatementVO executionStatement;
        public abstract void execute(CVocabulary vocabulary, PolicyLogger logger);
        public CExecutionStatement (IExecutionStatementVO executionStatement) {
            this.executionStatement = executionStatement;
        }

        public String getStringValue() {
            return executionStatement.getStringValue();
        }
    }
}
