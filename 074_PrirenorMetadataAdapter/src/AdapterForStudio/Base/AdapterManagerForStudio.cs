/*
 * Hooks the catalog client's pre-changeset event and turns each catalog change set into relational
 * adapter actions that are then persisted. Execute(ChangeSet) completes the change set's types,
 * filters it to the relevant actions and converts it into adapter actions. It then orders them
 * merges first and deletes last, and hands them to the persister. Whether the event is hooked, and
 * whether ExecuteInTransactionWithDataContext opens a transaction, both depend on the
 * configuration's SupportRelationalProcess flag. The relation-guid and functional-area helpers
 * hold state between calls, so Execute resets them after each change set it processes.
 */
using System;
using System.Linq;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process;
using Prirenor.MD.Persistence;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    /// <summary>
    /// Registered as a singleton, so the injected helpers and their accumulated state are shared by
    /// every caller of this manager.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AdapterManagerForStudio : IAdapterManagerForStudio
    {
        private readonly ICompleteTypes _completeTypes;
        private readonly IChangeSetFilter _changeSetFilter;
        private readonly IChangeSetProcessor _changeSetProcessor;
        private readonly IPersisterAdapter _persisterAdapter;
        private readonly ICatalogQLClientServices _catalogQlClientServices;
        private readonly IRelationGuidId _relationGuidId;
        private readonly ISortDeleteAdapterActions _sortDeleteAdapterActions;
        private readonly IAdapterManagerForStudioConfiguration _adapterManagerForStudioConfiguration;
        private readonly IRelationFunctionalArea _relationFunctionalArea;
        private readonly IDataProviderFactory _dataProviderFactory;

        public AdapterManagerForStudio(ICompleteTypes completeTypes, IChangeSetFilter changeSetFilter,
            IChangeSetProcessor changeSetProcessor, IPersisterAdapter persisterAdapter,
            ICatalogQLClientServices catalogQlClientServices,IRelationGuidId relationGuidId,
            ISortDeleteAdapterActions sortDeleteAdapterActions,
            IAdapterManagerForStudioConfiguration adapterManagerForStudioConfiguration,
            IRelationFunctionalArea relationFunctionalArea, IDataProviderFactory dataProviderFactory)
        {
            _completeTypes = completeTypes;
            _changeSetFilter = changeSetFilter;
            _changeSetProcessor = changeSetProcessor;
            _persisterAdapter = persisterAdapter;
            _catalogQlClientServices = catalogQlClientServices;
            _relationGuidId = relationGuidId;
            _sortDeleteAdapterActions = sortDeleteAdapterActions;
            _adapterManagerForStudioConfiguration = adapterManagerForStudioConfiguration;
            _relationFunctionalArea = relationFunctionalArea;
            _dataProviderFactory = dataProviderFactory;
        }

        #region Methods

        public void UnRegisterAdapter()
        {
            if (_adapterManagerForStudioConfiguration.SupportRelationalProcess())
            {
                _catalogQlClientServices.PreChangeset -= CatalogEventsOnPreChangeset;
            }
        }

        public void RegisterAdapter()
        {
            // Detaching first means a second RegisterAdapter call does not attach the handler
            // twice, which would run Execute twice for each change set.
            UnRegisterAdapter();
            if (_adapterManagerForStudioConfiguration.SupportRelationalProcess())
            {
                _catalogQlClientServices.PreChangeset += CatalogEventsOnPreChangeset;
            }
        }

        /// <summary>
        /// Executes the action inside a transaction when the relational process is supported
        /// </summary>
        /// <param name="action">The action to be executed.</param>
        public void ExecuteInTransactionWithDataContext(Action action)
        {
            // With the relational process off, the action simply runs inline with no data provider
            // or transaction.
            if (_adapterManagerForStudioConfiguration.SupportRelationalProcess())
            {
                ExecuteActionWithRelationAdapter(action);
            }
            else
            {
                ExecuteActionWithOutRelationalAdapter(action);
            }
        }

        public void Execute(ChangeSet changeSet)
        {
            // Completion runs before filtering, so the filter sees the completed types.
            var completeChangeSet = _completeTypes.Complete(changeSet);
            var adapterChangeSet = _changeSetFilter.Filter(completeChangeSet);
            // When filtering leaves no actions, nothing is processed or persisted and the two
            // resets below are skipped as well.
            if (adapterChangeSet.Actions.Any())
            {
                try
                {
                    var adapterActions = _changeSetProcessor.Process(adapterChangeSet);
                    var sortedAdapterActions = SortAdapterActions(adapterActions);
                    _persisterAdapter.UpdateRelational(sortedAdapterActions);
                }
                finally
                {
                    // The resets sit in finally so that cached relation state is cleared even when
                    // processing or persistence throws, and the next change set starts empty.
                    _relationGuidId.Reset();
                    _relationFunctionalArea.Reset();
                }
            }
        }

        /// <summary>
        /// Takes already-built actions, so it skips completion, filtering, processing and the
        /// resets; only the ordering and persistence steps are shared with the other overload.
        /// </summary>
        public void Execute(List<AdapterAction> adapterActions)
        {
            if (adapterActions.Any())
            {
                var sortedAdapterActions = SortAdapterActions(adapterActions);
                _persisterAdapter.UpdateRelational(sortedAdapterActions);
            }
        }

        /// <summary>
        /// Builds the persist order in three groups: merges of non-scope types, then
        /// ScopeDefinitionRelational merges, then deletes in the order the delete sorter returns.
        /// For example, [Delete A, Merge ScopeDef B, Merge C] becomes [C, B, A]. Actions whose
        /// ScriptActionType is neither Merge nor Delete are left out of the result.
        /// </summary>
        private List<AdapterAction> SortAdapterActions(List<AdapterAction> adapterActions)
        {
            var sortedActions = new List<AdapterAction>();
            var scopeDefinitionType = typeof (ScopeDefinitionRelational);
            sortedActions.AddRange(adapterActions.FindAll(adapterAction => adapterAction.ScriptActionType == ScriptActionType.Merge && adapterAction.RelationalType != scopeDefinitionType));
            sortedActions.AddRange(adapterActions.FindAll(adapterAction => adapterAction.ScriptActionType == ScriptActionType.Merge && adapterAction.RelationalType == scopeDefinitionType));
            sortedActions.AddRange(_sortDeleteAdapterActions.Process(adapterActions.FindAll(adapterAction => adapterAction.ScriptActionType == ScriptActionType.Delete)));
            return sortedActions;
        }

        #endregion

        #region Helpers
		/// <summary>
		/// Event handler attached by RegisterAdapter; it runs the full change-set pipeline on the
		/// change set carried by the event arguments.
		/// </summary>
		void CatalogEventsOnPreChangeset(object sender, CatalogEventArgs adapterForStudioEventArgs)
        {
            Execute(adapterForStudioEventArgs._changeSet);
        }

	    private void ExecuteActionWithOutRelationalAdapter(Action action)
        {
            action();
        }

	    private void ExecuteActionWithRelationAdapter(Action action)
        {
            // The provider is disposed when the block ends, whether the action succeeds or throws.
            using (IDataProvider dataProvider = _dataProviderFactory.GetDataProvider())
            {
                // Captured before anything starts, so only a transaction opened here is committed
                // or rolled back; when a caller already holds one, the action joins it and the
                // caller keeps control of it.
                bool inTransaction = dataProvider.InTransaction;
                try
                {
                    if (!inTransaction)
                    {
                        dataProvider.BeginTransaction();
                    }

                    action();

                    if (!inTransaction)
                    {
                        dataProvider.Commit();
                    }
                }
                catch (Exception)
                {
                    // On failure only a transaction begun here is rolled back, and the bare throw
                    // rethrows the original exception with its stack intact.
                    if (!inTransaction)
                    {
                        dataProvider.Rollback(true);
                    }

                    throw;
                }
            }
        }
        #endregion
    }
}
