/*
 * Defines storage for ad hoc case data as strings and for ad hoc entity instances keyed by Guid;
 * both save methods take an isNew flag from the caller. GetCaseData takes a long case id while
 * SaveCaseData takes an int.
 */
using Prirenor.Metadata.Process.AdHoc;
using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager.DA
{
    public interface IAdhocPersistenceManagerDA
    {
        string GetCaseData(long caseId);
        void SaveCaseData(int caseId, string data, bool isNew);
        List<AdhocEntityInstance> GetEntityInstances(Guid entityId, bool includeDisabled);
        AdhocEntityInstance GetEntityInstance(Guid instanceId);
        void SaveEntityInstance(Guid entityId, AdhocEntityInstance instance, bool isNew);
        void DeleteEntityInstance(Guid instanceId);
    }
}
