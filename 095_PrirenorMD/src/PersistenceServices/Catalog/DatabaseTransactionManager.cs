using System;
using Prirenor.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.Catalog.BackwardCompatibility;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// Implementation for the transaction manager of the morphology data
    /// </summary>
    [DefaultInterfaceImplementation(Type = typeof(ITransactionManager), LifetimeScope = LifetimeScopeType.Transient)]
    internal class DatabaseTransactionManager : AbstractTransactionManager, ITransactionManager
    {
        private ITransactionPersister _tmpPersister;
        private CConfiguration _configuration;
        private IWorkSpaceManager _scriptGenerator;
            
        /// <summary>
        /// Constructor for the mr persistence transaction manager
        /// </summary>
        public DatabaseTransactionManager(CConfiguration configuration, ITransactionPersister tmpPersister, IWorkSpaceManager scriptGenerator)
        {
            _configuration = configuration;
            _tmpPersister = tmpPersister;
            _scriptGenerator = scriptGenerator;
        }

        /// <summary>
        /// Executes the apply action.
        /// </summary>
        protected override void DoCommit()
        {
            // On commit, the workspace manager accepts the changes held by the transaction
            // persister under the given configuration.
            _scriptGenerator.AcceptChanges(_configuration, _tmpPersister);            
        }

        /// <summary>
        /// Executes the undo action
        /// </summary>
        protected override void DoRollback()
        {
            // Rollback only resets the transaction persister, dropping its held changes, and
            // writes nothing to the database.
            _tmpPersister.Reset(); ;
        }
    }
}
