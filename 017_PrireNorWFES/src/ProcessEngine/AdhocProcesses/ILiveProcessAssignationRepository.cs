/*
 * Stores assignations of ad-hoc tasks: creates or updates a task's preconditions and performer
 * type, reads them by parent id, and deletes them by task and object id.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.ProcessEngine.Assignations;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
	public interface ILiveProcessAssignationRepository
	{
		void CreateOrUpdateAdhocAssignation(Guid taskId, List<Precondition> preconditions, PerformersType? selectedPerformerType);

		Assignations GetByParentId(Guid guidParent);

		void Delete(Guid taskId, Guid objectId);
	}
}
