using System;
using System.Collections.Generic;
using Prirenor.Metadata.ProcessEngine.Assignations;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
	public interface ILiveProcessAssignationRepository
	{
		void CreateOrUpdateAdhocAssignation(Guid taskId, List<Precondition> preconditions, PerformersType? selectedPerformerType);

		Assignations GetByParentId(Guid guidParent);

		void Delete(Guid taskId, Guid objectId);
	}
}
