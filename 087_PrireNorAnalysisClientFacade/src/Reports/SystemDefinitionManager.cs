/*
 * Resolves a lowercased dimension GUID to its fixed dimension definition through the injected
 * factory. GetQuery fills a query template with that definition's columns, table and optional
 * WHERE clause. GetModel maps a DataTable to DimensionItemValue items through the same definition.
 * The factory call is repeated on each use, and no definition is kept between calls.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SystemDefinitionManager : ISystemDefinitionManager
    {
        private readonly ISystemDefinitionFactory _factory;

        public SystemDefinitionManager(ISystemDefinitionFactory factory)
        {
            _factory = factory;
        }

        public string GetQuery(string dimensionGuid, int userId, string query)
        {
            // The key is lowercased before lookup here, as it is in GetModel.
            IFixedDimensionDefinition fixedDefinition = _factory.GetInstance(dimensionGuid.ToLowerInvariant());
            var d = (DimensionDefinitionBase)fixedDefinition;
            // For example, the team definition with userId 7 turns "SELECT {0} FROM {1}{2}" into
            // "SELECT idUser, userName, fullName FROM WFUSER WHERE idBossUser=7". A definition
            // that is not a DimensionDefinitionBase throws InvalidCastException on the cast above.
            query = query.Replace("{0}", String.Join(", ", d.Columns));
            query = query.Replace("{1}", d.TableName);
            query = query.Replace("{2}", (!String.IsNullOrEmpty(d.Condition) ? condition(fixedDefinition, userId) : String.Empty));

            return query;
        }

        public List<DimensionItemValue> GetModel(string dimensionGuid, DataTable data)
        {
            return _factory.GetInstance(dimensionGuid.ToLowerInvariant()).GetModel(data);
        }

        /// <summary>
        /// The clause begins with a space so it can follow the table name directly. Only an exact
        /// UserDefinitionBase, and not a subclass of it, gets the inequality against Guid.Empty.
        /// Every other definition is filtered to rows whose Condition column equals userId.
        /// </summary>
        private string condition(IFixedDimensionDefinition fixedDefinition, int userId)
        {
            var d = (DimensionDefinitionBase)fixedDefinition;
            if (fixedDefinition.GetType() == typeof(UserDefinitionBase))
            {
                return String.Format(" WHERE {0}!='{1}'", d.Condition, Guid.Empty);
            }

            return String.Format(" WHERE {0}={1}", d.Condition, userId);
        }
    }
}
