/*
 * Decides whether a form opens read-only for a work item. That needs a credential, the
 * EnableReadOnlyModeForAssignationTypeEveryone business parameter turned on, and a precondition
 * using the Everyone assignation method on the work item's task. Case and work item ids come from
 * the context values h_idcase and h_idworkitem, each 0 when absent.
 */
using PrireNor.Render.JQuery.Services;
using PrireNor.WFES.ProcessEngine.Assignations;
using Prirenor.Injection;
using Prirenor.Metadata.ProcessEngine.Assignations;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Util
{
	public class EnabledReadOnlyForAssignationValidations
	{
		public EnabledReadOnlyForAssignationValidations()
		{
		}

		public bool IsEnabledReadOnlyMode(PrireNor.Authentication.CCredential credential, Dictionary<string, object> contextValues)
		{
			if (credential != null)
			{
				bool enableReadOnlyModeForAssignationTypeEveryone = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Configuration.IConfigurationManager>.Service.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone;

				long idWorkItem = contextValues.ContainsKey("h_idworkitem") ? Convert.ToInt64(contextValues["h_idworkitem"]) : 0;
				int idCase = contextValues.ContainsKey("h_idcase") ? Convert.ToInt32(contextValues["h_idcase"]) : 0;
				var process = PrireNor.WFES.CProcessManager.getProcessInstance(credential, idCase);

				// The assignation check runs first, loading the work item and its rules even when
				// the parameter is off.
				return IsMethodAssignationEveryOne(idWorkItem, process) && enableReadOnlyModeForAssignationTypeEveryone;
			}
			return false;
		}

		public bool IsMethodAssignationEveryOne(long idWorkItem, PrireNor.WFES.CProcess process)
		{
			var assignationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service;
			PrireNor.WFES.CWorkItem workItem = process.getWorkItemById(idWorkItem);

			if (workItem != null)
			{
				Assignations assignation = assignationManager.GetAssignationRules(workItem.Task.Guid);
				return HasItAssignationMethodEveryone(assignation);
			}

			return false;
		}

		private bool HasItAssignationMethodEveryone(Assignations assignation)
		{
			bool result = false;

			// A task with no assignation rules, or rules without preconditions, counts as not
			// Everyone.
			if (assignation?.Preconditions != null)
			{
				result = assignation.Preconditions.Any(precondition => precondition.Method == AssignationMethod.Everyone);
			}

			return result;
		}
	}
}
