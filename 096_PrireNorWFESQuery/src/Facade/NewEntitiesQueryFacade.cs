/*
 * Runs entity and basic queries through the query engine runner. A definition is first turned into
 * EntityQueryParameters by the parameters builder, which takes either the entity definition or the
 * name-value pairs a basic definition resolves. Culture, paging, the all-results flag, the
 * query-form flag and a diacritics setting are then applied before the runner executes with the
 * caller's credential. The engine's QueryResult becomes a results handler. Entity queries get
 * metadata from NewQueryResultMetadataAssembler; other queries get their DataTable wrapped in a
 * DataSet with an EntityQueryOutput.
 */
using System;
using System.Collections.Generic;

using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using PrireNor.Authentication;

using PrireNor.WFES.Query.Engine;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query.Facade
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class NewEntitiesQueryFacade : IInternalQueryFacade
    {
        private readonly IQueryEngineRunner _engineRunner;
        private readonly IEntityParametersBuilder _parametersBuilder;
        /// <summary>
        /// This is read once, when the type is initialised, from the OracleTranslateQuery setting.
        /// Only the exact string "1" turns it on, and later changes to the setting are not picked
        /// up by this field.
        /// </summary>
        public static bool TranslateDiacriticsOnQueries = Prirenor.Settings.CSettingsFactory.Settings["OracleTranslateQuery"] == "1";

        public NewEntitiesQueryFacade(IQueryEngineRunner engineRunner, IEntityParametersBuilder parametersBuilder)
        {
            _engineRunner = engineRunner;
            _parametersBuilder = parametersBuilder;
        }

        /// <summary>
        /// This is the only public entry point. It forwards every argument to the private
        /// implementation.
        /// </summary>
        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            return this.InternalExecuteQuery(credential, def, culture, cultureIn);
        }


        private QueryResultsHandler InternalExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            EntityQueryParameters parameters = null;
            QueryResult result;

            // Entity definitions also get a row limit from QueryMaxRowsAllowedConfigUtil. Basic
            // definitions get none from this method. Any other IQueryDefinition type throws before
            // the engine is called.
            if (def is EntityQueryDefinition)
            {
                parameters = _parametersBuilder.BuildParameters((EntityQueryDefinition)def);

                parameters.MaxRowsAllowed = QueryMaxRowsAllowedConfigUtil.GetMaxRowsNewEntitiesQuery((QueryDefinition)def);
            }
            else if (def is BasicQueryDefinition)
            {
                parameters = _parametersBuilder.BuildParameters(def.ResolveParameters(null));
                // Sort info replaces whatever the builder set only when the basic definition lists
                // at least one sort. With an empty list, the builder's sorting stays.
                if (((BasicQueryDefinition)def).SortInfo.Count > 0)
                {
                    parameters.SortedXPaths = ((BasicQueryDefinition)def).SortInfo;
                }
            }
            else
            {
                throw new Exception("Invalid QueryDefinition");
            }

            parameters.CultureInformation = culture;

            // When no input culture is given, the output culture is used for both.
            parameters.CultureInformationIn = cultureIn ?? culture;

            parameters.TranslateDiacriticsOnQuery = TranslateDiacriticsOnQueries;

            parameters.CurrentPage = def.Configuration.Page;

            parameters.AllowAllResults = def.Configuration.AllResults;

            parameters.IsQueryForm = def.Configuration.IsQueryForm;

            result = _engineRunner.Query(parameters, credential);

            // RootEntity is passed along from the built parameters, but BuildQueryResultsHandler
            // does not use it in its body.
            return BuildQueryResultsHandler(def, parameters.RootEntity, result);
        }

        private static QueryResultsHandler BuildQueryResultsHandler(IQueryDefinition queryDefinition, int idRootEntity, QueryResult result)
        {
            QueryResultsHandler qrh;
            // Entity results get typed metadata, which includes primary key and column data, plus
            // the too-many-results flag. Every other result falls to the basic handler.
            if (queryDefinition is EntityQueryDefinition)
            {
                var metadataAssembler = new NewQueryResultMetadataAssembler((EntityQueryDefinition)queryDefinition, result.Data);
                var resultMetadata = (NewEntityQueryResultMetadata)metadataAssembler.GetQueryResultMetadata();
                qrh = new NewEntityQueryResultsHandler(result.Data, queryDefinition.Configuration.PageSize, resultMetadata, result.TooMuchResults);
            }
            else
            {
                // EntityQueryOutput carries TooMuchResults here. Its ShowGraphicQueryColumn is
                // always false.
                var output = new EntityQueryOutput() { TooMuchResults = result.TooMuchResults };
                qrh = new QueryResultsHandler(new System.Data.DataSet() { Tables = { result.Data } }, output, queryDefinition.Configuration.PageSize);
            }

            return qrh;
        }
    }

    internal class EntityQueryOutput : IQueryOutputResults
    {
        public bool OnlyClosedOrAbortedCases { get { throw new NotImplementedException(); } }
        public bool ShowGraphicQueryColumn
        {
            get
            {
                return false;
            }
        }

        public string TaskColumnName { get { throw new NotImplementedException(); } }
        public CustomizedDataResults CustomizedDataResults { get { throw new NotImplementedException(); } }
        public List<string> EntityParamColumns { get { throw new NotImplementedException(); } }

        /// <summary>
        /// The setter is internal, so only code in this assembly, such as BuildQueryResultsHandler,
        /// sets the too-many-results flag.
        /// </summary>
        public bool TooMuchResults { get; internal set; }

        public bool AllowAllResults => throw new NotImplementedException();

        public bool AllowAllResultsSearch => throw new NotImplementedException();
    }
}
