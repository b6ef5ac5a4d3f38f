using PrireNor.PAL;
using Prirenor.Metadata.Process.AdHoc;
using System;

namespace PrireNor.EntityManager.ContextManager
{
    /// <summary>
    /// A nested scope with no case data of its own. Case values are read from the nearest enclosing
    /// AdhocCaseScope.
    /// </summary>
    internal class AdhocAutomaticScope : AdhocCaseScope
    {
        /// <summary>
        /// Gets the identifier for the currently adhoc process in execution.
        /// </summary>
        public override int IdCase
        {
            get
            {
                // This walks up the scope chain on every read; nothing is cached.
                var persistenceLog = getAdhocCaseScope();
                return persistenceLog.IdCase;
            }
        }

        public override Guid GuidAdhocProcess
        {
            get
            {
                var persistenceLog = getAdhocCaseScope();
                return persistenceLog.GuidAdhocProcess;
            }
        }

        /// <inheritdoc />
        public override AdhocDataSchema Schema => getAdhocCaseScope().Schema;

        /// <summary>
        /// Gets the type of this scope.
        /// </summary>
        public override EScopeType ScopeType
        {
            get { return EScopeType.AdhocAutomatic; }
        }

        /// <summary>
        /// Initializes a new instance of the scope.
        /// </summary>
        /// <param name="id">Identifier for new scope.</param>
        /// <param name="parentScope">Parent scope.</param>
        public AdhocAutomaticScope(long id, IScopeable parentScope)
            : base(id)
        {
            this.ParentScope = parentScope;
        }

        /// <summary>
        /// Commits this scope.
        /// </summary>
        public override void commit()
        {
            try
            {
                var parentScope = this.ParentScope;
                // A root automatic scope has no parent, so commit does nothing and its actions
                // stay in this scope.
                if (this.ParentScope == null)
                    return;

                // Actions are moved up before the parent commits, so the parent commits them
                // together with its own.
                this.MoveAllActionsToParentScope();
                parentScope.commit();
            }
            catch (PrireNor.PAL.historylog.CommitException e)
            {
                throw new PrireNor.Util.PrireNorRuntimeException(e);
            }
        }

        private AdhocCaseScope getAdhocCaseScope()
        {
            IScopeable parentScope = this;

            // This matches the exact AdhocCaseScope type only; subclasses such as this scope are
            // skipped. If there is no such ancestor, ParentScope becomes null and the loop throws.
            while (parentScope.GetType() != typeof(AdhocCaseScope))
            {
                parentScope = parentScope.ParentScope;
            }

            return (AdhocCaseScope)parentScope;
        }
    }
}
