using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Builds SQL where clauses that keep only the allowed processes, by id or by guid, with an
    /// optional table alias.
    /// </summary>
    internal interface IWorkflowHelper
    {
        /// <summary>
        /// Gets the workflows clause.
        /// </summary>
        /// <param name="allowedProcess">
        /// Process List
        /// </param>
        /// <returns>
        /// Clause with the where condition to filter the processes
        /// </returns>
        string GetWorkflowsClause(List<int> allowedProcess);

        /// <summary>
        /// Gets the workflows clause.
        /// </summary>
        /// <param name="allowedProcess">
        /// Process List
        /// </param>
        /// <param name="tableAlias">
        /// The table Alias
        /// </param>
        /// <returns>
        /// Clause with the where condition to filter the processes
        /// </returns>
        string GetWorkflowsClause(List<int> allowedProcess, string tableAlias);

        /// <summary>
        /// Gets the authorized workflow guid clause.
        /// </summary>
        /// <param name="allowedProcess">
        /// The List of allowed process
        /// </param>
        /// <returns>
        /// Clause with the where condition to filter the processes
        /// </returns>
        string GetAuthorizedWorkflowGuidClause(List<int> allowedProcess);

        /// <summary>
        /// Gets the authorized workflow guid clause.
        /// </summary>
        /// <param name="allowedProcess">
        /// The List of allowed process
        /// </param>
        /// <param name="tableAlias">
        /// Process table alias
        /// </param>
        /// <returns>
        /// Clause with the where condition to filter the processes
        /// </returns>
        string GetAuthorizedWorkflowGuidClause(List<int> allowedProcess, string tableAlias);
    }
}
