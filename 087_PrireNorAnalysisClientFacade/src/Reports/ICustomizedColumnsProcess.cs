using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Reads the customized column definition of a workflow, looked up by id or by guid.
    /// </summary>
    internal interface ICustomizedColumnsProcess
    {
        /// <summary>
        /// Obtains the list of customized columns and joins for the specified workflow
        /// </summary>
        /// <param name="idWorkflow">Identification of the workflow</param>
        /// <returns>Returns an object containing all the customized columns for the specified workflow.</returns>
        Prirenor.Metadata.Workportal.CustomColumns.CustomColumn GetWorkflowCustomizedResult(int idWorkflow);

        /// <summary>
        /// Obtains the list of customized columns and joins for the specified workflow
        /// </summary>
        /// <param name="guidWorkflow">Guid of the workflow</param>
        /// <returns>Returns an object containing all the customized columns for the specified workflow.</returns>
        Prirenor.Metadata.Workportal.CustomColumns.CustomColumn GetWorkflowCustomizedResult(Guid guidWorkflow);
    }
}
