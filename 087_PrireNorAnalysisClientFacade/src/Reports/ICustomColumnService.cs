using System.Collections.Generic;
using Prirenor.Metadata.Workportal.CustomColumns;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Turns customized column results into custom columns and builds their SQL joins.
    /// </summary>
    internal interface ICustomColumnService
    {
        /// <summary>
        /// Transforms the CustomizedColumnResult object into a CustomColumn
        /// </summary>
        /// <param name="idWorkflow">Id of the Workflow</param>
        /// <param name="row">CustomizedColumnResult object</param>
        /// <param name="index">Index of the CustomColumn</param>
        /// <param name="addition">
        /// The value to add to the index of the CustomColumn
        /// </param>
        /// <returns>Returns a new CustomColumn object</returns>
        CustomColumn SetRowValues(
            int idWorkflow, 
            CustomizedColumnResult row,
            int index, 
            int idWfClass, 
            int addition = 0);

        /// <summary>
        /// The usedAlias map is shared across calls, so join aliases stay unique within one query.
        /// </summary>
        List<string> GetSqlJoinList(CustomColumn customColumn, CasesType casesType, EInstanceType instanceType, Dictionary<string, string> usedAlias);
    }
}
