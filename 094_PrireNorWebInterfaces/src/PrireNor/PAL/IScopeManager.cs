using System;

namespace PrireNor.PAL
{
    /// <summary>
    /// Creates, finds and drops scopes; resolved through ScopeManagerServiceLocator. The members
    /// are the ones its callers use.
    /// </summary>
    public interface IScopeManager
    {
        IScopeable getScope(long idScope);

        bool existScope(long idScope);

        IScopeable getCaseScope(int idCase);

        IScopeable createMetadataScope(Guid entity);

        IScopeable createAdminScope(Guid entity, long? surrogateKey);

        void dropScope(IScopeable scope);

        void removeScope(IScopeable scope);

        void persistScopesInUse();

        // Scope creation and recovery as the entity manager's scope deserializers call them (035); an idScope
        // of 0 asks for a new scope id. The numbers are those 035's ScopeDA writes for each kind of scope:
        // a scope's workflow (scope machine), an initial scope's process class and parent case, a case
        // scope's case and workflow, an automatic scope's workflow and task, an admin scope's entity and key.
        void addToOperationalCache(IScopeable scope);

        IScopeable createScope(long idScope, int idScopeMachine, IScopeable parentScope, bool recovered);

        IScopeable createIntitialProcessScope(int idWfClass, long idScope, long idParentCase);

        IScopeable createCaseScope(long idScope, int idCase, int idWorkflow);

        IScopeable createAutomaticScope(long idScope, int idWorkflow, int idTask, IScopeable parentScope);

        IScopeable RecoverAdminScope(long idScope, Guid entity, int surrogateKey);

        IScopeable CreateAdhocCaseScope(int caseNumber, Guid processGuid, long idScope);

        IScopeable CreateAdhocAutomaticScope(IScopeable parentScope, long idScope);
        // The workflow engine's forms (017 CWorkItemManager, ProcessEngineManager): a new scope of a
        // scope machine, a new automatic scope of a task, a new live-process automatic scope, and
        // the child scopes of a scope.
        IScopeable createScope(int idScopeMachine, IScopeable parentScope);
        IScopeable createAutomaticScope(int idProcess, int idTask, IScopeable parentScope);
        IScopeable CreateAdhocAutomaticScope(IScopeable parentScope);
        System.Collections.Generic.List<IScopeable> GetChildsScopesByParentId(long idParentScope);
        // The admin scope of a user (042 CCurrentUserImage, 072 UserHandlerFacade).
        IScopeable GetUserAdminScope(int idUser);
        // The committable admin scope of an entity record, recovered by entity guid or id, and an admin scope under a
        // work item's scope (031 EntityScopeContext, EntityResponseContext, EntityScopeContextBuilder).
        IScopeable RecoverAdminScopeCommittable(long idScope, Guid entity, int? surrogateKey);
        IScopeable RecoverAdminScopeCommittable(long idScope, int idEntity, int? surrogateKey);
        IScopeable CreateAdminScope(Guid entity, long? surrogateKey, long idParentScope);
    }
}
