/*
 * Resolves the custom column configuration for a workflow. The workflow is loaded by id or by GUID
 * from the analysis data context, and its IdWorkflowClass is passed to the custom column facade,
 * so the result depends on the process class and not on the single workflow.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using PrireNor.WFES.Query.Facade;
using Prirenor.Injection.Attributes;
using System;
using Prirenor.Metadata.Workportal.CustomColumns;
using MetadataCustomColumn = Prirenor.Metadata.Workportal.CustomColumns.CustomColumn;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class CustomizedColumnsProcess : ICustomizedColumnsProcess
	{
		private readonly ICustomColumnFacade _customColumnFacade;

        public CustomizedColumnsProcess(
            ICustomColumnFacade customColumnFacade)
        {
            _customColumnFacade = customColumnFacade;
        }


        public MetadataCustomColumn GetWorkflowCustomizedResult(int idWorkflow)
		{
            // A zero or negative id returns null without any lookup.
            if (idWorkflow <= 0)
			{
				return null;
			}
            
			Workflow workflow = DataContext.Analysis.GetObjectById<Workflow>(idWorkflow);

			return _customColumnFacade.GetProcessCustomizedResult(workflow.IdWorkflowClass);
		}

		public MetadataCustomColumn GetWorkflowCustomizedResult(Guid guidWorkflow)
		{
			// An empty GUID returns null without any lookup.
			if (guidWorkflow == Guid.Empty)
			{
				return null;
			}

			Workflow workflow = DataContext.Analysis.GetObjectByGuid<Workflow>(guidWorkflow);

			return _customColumnFacade.GetProcessCustomizedResult(workflow.IdWorkflowClass);
		}
	}
}
