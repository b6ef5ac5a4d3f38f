using System;
using PrireNor.BusinessEntities.Rules.Policies.Interfaces;

namespace PrireNor.BusinessEntities.Rules.Policies
{
    /// <summary>
    /// Factory class to create Information Layer statement
    /// </summary>
    public class ExecutionStatementFactory
    {
        /// <summary>
        /// Method for creating the statement 
        /// </summary>
        /// <param name="executionStatementType">Type of statement to create</param>
        /// <returns>Statement child type for the IL</returns>
        public static IExecutionStatementVO createExecutionStatement(EExecutionStatementType executionStatementType)
        {
            // Only Set produces a SetExecutionStatementVO. Every other value, including undefined
            // enum values, falls through to an action statement.
            switch (executionStatementType)
            {
                case EExecutionStatementType.Set:
                    return new SetExecutionStatementVO();
                case EExecutionStatementType.Action:
                default:
                    return new ActionExecutionStatementVO();
            }
        }
    }
}
