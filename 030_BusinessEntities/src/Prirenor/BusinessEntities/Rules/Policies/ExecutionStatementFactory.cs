/*
 * Maps an EExecutionStatementType value to a new, empty execution statement value object and
 * returns it through the IExecutionStatementVO interface, so callers never pick the concrete class
 * themselves.
 */
namespace Prirenor.BusinessEntities.Rules.Policies
{
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.BusinessEntities.Rules.Policies.Interfaces;

    /// <summary>
    /// Creates ExecutionStatement based on ExecutionStatementType
    /// </summary>
    public class ExecutionStatementFactory
    {
        /// <summary>
        /// Creates ExecutionStatementVO instance based on the ExecutionStatementType
        /// </summary>
        /// <param name="executionStatementType">Enum with ExecutionStatementType values</param>
        /// <returns>ExecutionStatementVO instance</returns>
        public static IExecutionStatementVO createExecutionStatement(Prirenor.BusinessEntities.Rules.Policies.EExecutionStatementType executionStatementType)
        {
            // Action yields ActionExecutionStatementVO and Set yields SetExecutionStatementVO. Any
            // other value also yields an ActionExecutionStatementVO, so this method never returns
            // null or throws for an unexpected value.
            switch (executionStatementType)
            {
                case EExecutionStatementType.Action:
                    return new Prirenor.BusinessEntities.Rules.Policies.ActionExecutionStatementVO();
                case EExecutionStatementType.Set:
                    return new Prirenor.BusinessEntities.Rules.Policies.SetExecutionStatementVO();
                default:
                    return new Prirenor.BusinessEntities.Rules.Policies.ActionExecutionStatementVO();
            }
        }
    }
}
