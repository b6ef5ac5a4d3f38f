using System;
using System.Collections;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Persistence
{
    /// <summary>
    /// Persistence manager of live (ad hoc) process cases: the common persistence manager plus the
    /// case-data reads AdhocCaseScope and GenericBaseEntity make (AdhocPersistenceManagerLog
    /// implements it).
    /// </summary>
    public interface IAdhocPersistenceManager : PersistenceManager
    {
        IBaseEntity GetCaseData(long caseId);

        ArrayList GetEntities(Guid entityGuid, string filterExpression);

        IBaseEntity GetEntityInstance(Guid entityGuid, Guid id, bool isFileUpload = false);

        IBaseEntity GetPredefinedValue(Guid processId, Guid instanceId, string property);
    }
}
