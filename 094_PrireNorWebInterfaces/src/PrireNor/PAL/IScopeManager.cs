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

        // Scope creation and recovery as the entity manager's scope deserializers call them (035).
        void addToOperationalCache(IScopeable scope);

        IScopeable createScope(long idScope, int idScopeMachine, IScopeable parentScope, bool recovered);

        IScopeable createIntitialProcessScope(int idProcess, long idScope, long idParentScope);

        IScopeable createCaseScope(long idScope, int idTask, int caseNumber);

        IScopeable createAutomaticScope(long idScope, int idTask, int caseNumber, IScopeable parentScope);

        IScopeable RecoverAdminScope(long idScope, Guid entity, int treeNode);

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
