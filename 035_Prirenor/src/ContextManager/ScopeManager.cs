using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ContextManager;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Metadata;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Creates, finds and drops the scopes (094's IScopeManager, which ScopeManagerServiceLocator hands to
    /// legacy code). Scopes are read and cached by
    /// HashScope and stored by ScopeDA (BASCOPE); a new scope's id is the next key of the key table's BASCOPE
    /// sequence, as the engine draws the ids of work items (WORKITEM), cases (WFCASE) and scope logs
    /// (BASCOPELOG). The process scopes of the current operation are kept in its operation cache
    /// ("SPE", "INUSE") until persistScopesInUse stores them.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScopeManager : IScopeManager
    {
        private static HashScope Scopes => HashScope.getHashScope();

        /// <summary>A scope id to recover, or a new one for 0.</summary>
        private static long IdOf(long idScope)
        {
            return idScope != 0 ? idScope : BAKeyGenerator.getKey("BASCOPE");
        }

        /// <summary>
        /// A new scope gets its workflow's whole definition; a recovered one only the workflow id, since
        /// ScopeDA merges the definition into it once it is read.
        /// </summary>
        private static ScopeDefinition CaseDefinition(int idWorkflow, bool recovered)
        {
            if (!recovered)
            {
                return ScopeDA.getCaseScopeDefinition(idWorkflow);
            }
            var definition = new ScopeDefinition();
            definition.setIdWorkflow(idWorkflow);
            return definition;
        }

        private static Hashtable InUse(bool create)
        {
            var scopes = (Hashtable)CCacheManager.OperationCache.GetData("SPE", "INUSE");
            if (scopes == null && create)
            {
                scopes = new Hashtable();
                CCacheManager.OperationCache.Add("SPE", "INUSE", scopes);
            }
            return scopes;
        }

        #region Finding

        public IScopeable getScope(long idScope)
        {
            return Scopes.getScope(idScope);
        }

        public bool existScope(long idScope)
        {
            return Scopes.existScope(idScope);
        }

        public IScopeable getCaseScope(int idCase)
        {
            return Scopes.getCaseScope(idCase);
        }

        public List<IScopeable> GetChildsScopesByParentId(long idParentScope)
        {
            return Scopes.GetChildsScopesByParentId(idParentScope);
        }

        #endregion

        #region Process scopes

        public void addToOperationalCache(IScopeable scope)
        {
            InUse(true)[scope.Id] = scope;
            Scopes.putScope((GenericScope)scope);
        }

        public void persistScopesInUse()
        {
            var scopes = InUse(false);
            if (scopes == null)
            {
                return;
            }
            foreach (IScopeable scope in new ArrayList(scopes.Values))
            {
                scope.Persist();
            }
        }

        public IScopeable createCaseScope(long idScope, int idCase, int idWorkflow)
        {
            return new CaseScope(IdOf(idScope), idCase, CaseDefinition(idWorkflow, idScope != 0));
        }

        public IScopeable createScope(long idScope, int idScopeMachine, IScopeable parentScope, bool recovered)
        {
            return new Scope(IdOf(idScope), CaseDefinition(idScopeMachine, recovered), parentScope);
        }

        public IScopeable createScope(int idScopeMachine, IScopeable parentScope)
        {
            return createScope(0, idScopeMachine, parentScope, false);
        }

        public IScopeable createAutomaticScope(long idScope, int idWorkflow, int idTask, IScopeable parentScope)
        {
            ScopeDefinition definition = idScope != 0 ? CaseDefinition(idWorkflow, true) : ScopeDA.getAutomaticScopeDefinition(idWorkflow, idTask);
            // A task's definition does not name its workflow; the scope keeps it (ScopeDA reloads the
            // definition by workflow and task).
            definition.setIdWorkflow(idWorkflow);
            return new AutomaticScope(IdOf(idScope), definition, parentScope, idTask);
        }

        public IScopeable createAutomaticScope(int idProcess, int idTask, IScopeable parentScope)
        {
            return createAutomaticScope(0, idProcess, idTask, parentScope);
        }

        /// <summary>
        /// The scope of a start form: the process class's workflow definition, under the scope of the
        /// parent case when there is one.
        /// </summary>
        public IScopeable createIntitialProcessScope(int idWfClass, long idScope, long idParentCase)
        {
            ScopeDefinition definition = CaseDefinition(ScopeDA.getIdWorkflowOfClass(idWfClass), idScope != 0);
            return new InitialProcessScope(BAGeneratedAssembly.GetBaseEntitiesClassFactory(),
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataRelationalFacade>.Service,
                IdOf(idScope), idWfClass, definition, (int)idParentCase);
        }

        public IScopeable CreateAdhocCaseScope(int caseNumber, Guid processGuid, long idScope)
        {
            var scope = new AdhocCaseScope(IdOf(idScope), caseNumber, processGuid);
            addToOperationalCache(scope);
            return scope;
        }

        public IScopeable CreateAdhocAutomaticScope(IScopeable parentScope, long idScope)
        {
            var scope = new AdhocAutomaticScope(IdOf(idScope), parentScope);
            addToOperationalCache(scope);
            return scope;
        }

        public IScopeable CreateAdhocAutomaticScope(IScopeable parentScope)
        {
            return CreateAdhocAutomaticScope(parentScope, 0);
        }

        /// <summary>
        /// Drops a scope whose work is done (its actions went to its parent on commit): out of the caches
        /// and, when it was stored, out of BASCOPE.
        /// </summary>
        public void removeScope(IScopeable scope)
        {
            Scopes.removeScope(scope);
            InUse(false)?.Remove(scope.Id);
            var generic = (GenericScope)scope;
            generic.Disable();
            if (generic.Persisted)
            {
                ScopeDA.persistDeleteScope(scope.Id, generic);
            }
        }

        /// <summary>
        /// Drops a scope with the changes it still holds (its history log).
        /// </summary>
        public void dropScope(IScopeable scope)
        {
            HistoryLogManager.removeHistoryLog(scope.Id);
            removeScope(scope);
        }

        #endregion

        #region Metadata and admin scopes

        public IScopeable createMetadataScope(Guid entity)
        {
            return new MetadataScope(IdOf(0), entity);
        }

        public IScopeable createAdminScope(Guid entity, long? surrogateKey)
        {
            return new AdminScope(IdOf(0), entity, surrogateKey);
        }

        /// <summary>
        /// An admin scope under a work item's scope: stored with its parent (ScopeDA keeps its case and
        /// parent scope), so it is in use until the operation persists.
        /// </summary>
        public IScopeable CreateAdminScope(Guid entity, long? surrogateKey, long idParentScope)
        {
            var scope = new AdminScope(IdOf(0), entity, surrogateKey) { ParentScope = getScope(idParentScope) };
            InUse(true)[scope.Id] = scope;
            return scope;
        }

        public IScopeable GetUserAdminScope(int idUser)
        {
            return new AdminScope(IdOf(0), CEntityManager.GetEntity("WFUSER").Id, idUser);
        }

        public IScopeable RecoverAdminScopeCommittable(long idScope, Guid entity, int? surrogateKey)
        {
            return new AdminScope(idScope, entity, surrogateKey);
        }

        public IScopeable RecoverAdminScopeCommittable(long idScope, int idEntity, int? surrogateKey)
        {
            return new AdminScope(idScope, idEntity, surrogateKey);
        }

        /// <summary>
        /// An admin scope read from BASCOPE: its entity and the key of its record, as ScopeDA wrote them.
        /// </summary>
        public IScopeable RecoverAdminScope(long idScope, Guid entity, int surrogateKey)
        {
            return new AdminScope(idScope, entity, surrogateKey) { Persisted = true };
        }

        #endregion
    }
}
