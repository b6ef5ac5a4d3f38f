/*
 * Loads a process from relational storage by workflow GUID and turns the stored workflow into a
 * Process entity. It also attaches the policies and vocabularies kept under the workflow's class.
 * OverrideLoad(Guid) reads the workflow and resolves its workflow class by IdWorkflowClass. It
 * then builds the Process with GetProcessVersion and fills Policies and Vocabularies from the
 * injected policy and vocabulary services, keyed by the class GUID. ExistsById and ExistsByName
 * look the workflow up by GUID or by name and report whether one was found.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Relational;
using PrireNor.DataServices;
using Prirenor.MD.Services.Policies;
using Process = Prirenor.MD.BusinessEntities.Processes.Process;
using Operator = Prirenor.MD.Catalog.Operator;

namespace Prirenor.MD.Services.Processes
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	internal class ProcessSource : RelationalSourceBase<Process>, IProcessSource
	{
		private IPolicyServices _policyServices;
		private IVocabularyServices _vocabularyServices;

		public ProcessSource(IPolicyServices policyServices, IVocabularyServices vocabularyServices)
		{
			this._policyServices = policyServices;
			this._vocabularyServices = vocabularyServices;
		}

		protected override System.Collections.Generic.List<Process> OverrideLoad()
		{
			throw new NotImplementedException();
		}

		protected override Process OverrideLoad(System.Guid id)
		{
			// Guid.Empty is rejected before any lookup, with "id" as the ArgumentException
			// message.
			if (id == System.Guid.Empty)
				throw new System.ArgumentException("id");

			// The workflow class is read from the workflow's IdWorkflowClass; a workflow not found
			// yields null.
			var workflow = DataContext.Processes.GetObjectByGuid<PrireNor.BusinessEntities.Processes.Workflow>(id);
			if (workflow == null)
				return null;
			// The class is fetched by its integer key, but it is its Guid that keys the policy and
			// vocabulary lookups below.
			var workflowClass = DataContext.Processes.GetObjectById<PrireNor.BusinessEntities.Processes.WorkflowClass>(workflow.IdWorkflowClass);

			var result = GetProcessVersion(workflow);

			// Policies and vocabularies come from the workflow class, not the workflow itself, so
			// every workflow of the same class gets the same set. AddRange appends them to the
			// lists of the freshly built Process.
			result.Policies.AddRange(_policyServices.GetByParentId(workflowClass.Guid));
			result.Vocabularies.AddRange(_vocabularyServices.GetByParentId(workflowClass.Guid));
			return result;
		}

		protected override System.Collections.Generic.List<Process> OverrideQuery(string defName, Operator oper, object value)
		{
			throw new NotImplementedException();
		}

		public override bool ExistsById(System.Guid id)
		{
			var workflow = DataContext.Processes.GetObjectByGuid<PrireNor.BusinessEntities.Processes.Workflow>(id);
			return workflow != null;
		}

		public override bool ExistsByName(string name)
		{
			var parametricEntity = DataContext.Processes.GetObjectByName<PrireNor.BusinessEntities.Processes.Workflow>(name);
			return parametricEntity != null;
		}

		public override bool ExistsByName(string name, Guid? parentId)
		{
			throw new System.NotImplementedException();
		}
		

		/// <summary>
		/// Builds the processes version with default values.
		/// </summary>
		/// <param name="workflow">The workflow</param>
		/// <returns>Returns the process version</returns>
		private Process GetProcessVersion(PrireNor.BusinessEntities.Processes.Workflow workflow)
		{
			// Version is passed to the constructor and set again in the initializer, so the
			// property ends up equal to workflow.Version.
			var result = new Process(workflow.Guid, workflow.Version)
			{
				Version = workflow.Version
			};
			
			// IdScopeDefinition is nullable; only when it has a value is the scope definition row
			// loaded, to turn its integer id into the GUID stored on the Process.
			if (workflow.IdScopeDefinition != null)
			{
				var scopeDefinition = DataContext.Processes.GetObjectById<PrireNor.BusinessEntities.Scopes.ScopeDefinition>(workflow.IdScopeDefinition.Value);
				result.IdScopeDefinition = scopeDefinition.Guid;
			}

			return result;
		}
	}
}
