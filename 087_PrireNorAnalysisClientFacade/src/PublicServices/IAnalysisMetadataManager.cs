/*
 * Contract for reading workflow metadata: active workflow classes for a process type, an
 * application by id, a case's workflow, working hours with schema, an entity id from a source
 * table, and a case access check for a credential.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    public interface IAnalysisMetadataManager
    {
        WfClassModel[] GetActiveWfClasses(EProcessType processType);

        ApplicationModel GetApplication(int idApplication);

        int GetCaseWorkflow(int idCase);

        double GetDayWorkingHoursWithSchema();

        int GetEntityIdFromSourceTable(string entSource);

        bool CheckCaseAccess(int idCase, ICredential credential);
    }
}
