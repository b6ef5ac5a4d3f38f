/*
 * Builds SQL condition fragments that limit a query to allowed workflow classes, either by numeric
 * id or by guids obtained from the metadata helper. The table alias defaults to "wfc". Values are
 * joined into the text rather than passed as parameters.
 */
#region

using System.Collections.Generic;
using PrireNor.WFES.Query;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    using Prirenor.Injection.Attributes;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class WorkflowHelper : IWorkflowHelper
    {
        private readonly IMetadataHelper _metadataHelper;

        public WorkflowHelper(IMetadataHelper metadataHelper)
        {
            _metadataHelper = metadataHelper;
        }

        /// <summary>
        ///     Gets the workflows clause.
        /// </summary>
        /// <param name="allowedProcess">The allowed process.</param>
        /// <returns></returns>
        public string GetWorkflowsClause(List<int> allowedProcess)
        {
            return GetWorkflowsClause(allowedProcess, "wfc");
        }

        public string GetWorkflowsClause(List<int> allowedProcess, string tableAlias)
        {
            // An empty list gives a condition that matches no row rather than an empty IN list.
            // A null list throws here.
            if (allowedProcess.Count == 0)
            {
                return " AND 1 = 0 ";
            }

            // For example, ids [3, 5] with alias "wfc" give " AND wfc.idWfClass in (3, 5) ".
            return string.Format(" AND {0}.idWfClass in ({1}) ", tableAlias, string.Join(", ", allowedProcess));
        }


        public string GetAuthorizedWorkflowGuidClause(List<int> allowedProcess)
        {
            return GetAuthorizedWorkflowGuidClause(allowedProcess, "wfc");
        }

        public string GetAuthorizedWorkflowGuidClause(List<int> allowedProcess, string tableAlias)
        {
            // The guids are written with string.Join in the order the metadata helper returns
            // them. The empty test below looks at the ids passed in.
            var guids = _metadataHelper.GetGuidsFromAuthorizedWorkflows(allowedProcess);
            if (allowedProcess.Count == 0)
            {
                return " AND 1 = 0 ";
            }

            return string.Format(" AND {0}.guidWfClass in ({1}) ", tableAlias, string.Join(", ", guids));
        }
    }
}
