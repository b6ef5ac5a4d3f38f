/*
 * Writes relational changes for a batch of adapter actions to the database in one query.
 * UpdateRelational collects one script per action, each chosen by GetScript, into a single buffer
 * with one script per line. RunQueryToUpdateRelational sends the buffer only if it has content. On
 * Oracle, the batch is wrapped in the provider's begin and end statement block before it runs.
 */
#region

using System;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.Catalog;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;

#endregion

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class PersisterAdapter : IPersisterAdapter
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        private readonly IScriptBuilderFactory _scriptBuilderFactory;
        private readonly IUpdateRelationalFactory _updateRelationalFactory;
        private readonly Regex _wordRegex;

        public PersisterAdapter(IDataProviderFactory dataProviderFactory,
            IScriptBuilderFactory scriptBuilderFactory,
            IUpdateRelationalFactory updateRelationalFactory)
        {
            _dataProviderFactory = dataProviderFactory;
            _scriptBuilderFactory = scriptBuilderFactory;
            _updateRelationalFactory = updateRelationalFactory;
            // Matches any word character, which tells a batch with real statements apart from one
            // made of blank lines only.
            _wordRegex = new Regex("\\w");
        }

        public void UpdateRelational(System.Collections.Generic.List<AdapterAction> adapterActions)
        {
            StringBuilder queryUpdateRelational = new StringBuilder();

            foreach (AdapterAction adapterAction in adapterActions)
            {
                queryUpdateRelational.AppendLine(GetScript(adapterAction));
            }

            RunQueryToUpdateRelational(queryUpdateRelational);
        }

        private String GetScript(AdapterAction adapterAction)
        {
            IUpdateRelational update;

            // Each action picks its own script source, so one batch can mix scripts from both
            // implementations. A new instance is made for every action.
            if (UpdateRelationalByScriptAdapter.IsForNewImplementation(adapterAction))
            {
                update = new UpdateRelationalByScriptAdapter(_dataProviderFactory, _updateRelationalFactory);
            }
            else
            {
                update = new UpdateRelationalByScriptBuilders(_dataProviderFactory, _scriptBuilderFactory);
            }

            return update.GetScript(adapterAction);
        }

        private void RunQueryToUpdateRelational(StringBuilder queryUpdateRelational)
        {
            // When every script is empty, the buffer holds only line breaks, which this test
            // rejects, so nothing runs.
            if (_wordRegex.IsMatch(queryUpdateRelational.ToString()))
            {
                AddBeginEndForOracleScript(queryUpdateRelational);
                _dataProviderFactory.GetDataProvider().RunQuery(queryUpdateRelational.ToString());
            }
        }

        private void AddBeginEndForOracleScript(StringBuilder queryUpdateRelational)
        {
            if (_dataProviderFactory.GetDataProvider().ProviderType == EProviderType.Oracle)
            {
                // The begin block is inserted at the front and the end block appended after the
                // last script, so the whole batch runs as one block.
                queryUpdateRelational.Insert(0,
                    _dataProviderFactory.GetDataProvider().DatabaseProperties.BeginStatementBlock.ToString());
                queryUpdateRelational.AppendLine(_dataProviderFactory.GetDataProvider().DatabaseProperties.
                    EndStatementBlock.ToString());
            }
        }
    }
}
