using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{
    /// <summary>
    /// Load object data from relational data table
    /// </summary>
    internal class WorkflowLoader : ISpecificRelationalDataLoader
    {
        private readonly IDataRowRelationalObjectMapper _mapper;

        /// <summary>
        ///  Initializes a new instance of the
        /// <see cref="WorkflowLoader"/> class.
        /// </summary>
        /// <param name="mapper">Data mapper instance</param>
        public WorkflowLoader(IDataRowRelationalObjectMapper mapper)
        {
            _mapper = mapper;
        }

        /// <summary>
        /// Load object data from relational data table
        /// </summary>
        /// <param name="relationalData">Relational data table</param> 
        /// <returns>A dictionary with the objects loaded from the relational data table</returns>
        public Dictionary<Guid, IRelationalObject> Load(DataTable relationalData)
        {
            // Keyed by guidWorkflow; a workflow has no child rows here, so repeated rows are
            // ignored.
            var workflowRelational = new Dictionary<Guid, IRelationalObject>();

            foreach (DataRow drWorkflow in relationalData.Rows)
            {
                FillDictionary(workflowRelational, drWorkflow);
            }

            return workflowRelational;
        }

        /// <summary>
        /// Fill dictionary workflows
        /// </summary>
        /// <param name="workflows">Dictionary to fill</param>
        /// <param name="drWorkflow">Data row workflow</param>
        private void FillDictionary(Dictionary<Guid, IRelationalObject> workflows, DataRow drWorkflow)
        {
            // A null guidWorkflow becomes a shared key, so only the first row with a null GUID is
            // kept.
            Guid id = UtilCommons.NullToGuid(drWorkflow["guidWorkflow"]);
            // The first row wins; later rows with the same GUID do not update the workflow.
            if (!workflows.ContainsKey(id))
            {
                WorkflowRelational workflow = FillWorkflowProperties(drWorkflow);
                workflows.Add(id, workflow);
            }
        }

        /// <summary>
        /// Create a WorkflowRelational object, with properties set from datarow
        /// </summary>
        /// <param name="drWorkflow">a DataRow with one workflowRelational</param> 
        /// <returns>  a WorkflowRelational object </returns>
        private WorkflowRelational FillWorkflowProperties(DataRow drWorkflow)
        {
            var workflow = new WorkflowRelational();
            _mapper.Map(drWorkflow, workflow);

            return workflow;
        }
    }
}
