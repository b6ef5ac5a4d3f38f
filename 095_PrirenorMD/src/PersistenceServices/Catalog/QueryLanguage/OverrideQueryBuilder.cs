namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    using Prirenor.Catalog.Entities;
    using Prirenor.Catalog.Interfaces;
    using Prirenor.MD.Catalog.QueryLanguage;
    using Prirenor.MD.Deployment;
    using Prirenor.MD.Persistence;
    using Prirenor.MD.PersistenceServices.Util;

    /// <summary>
    /// Query builder that reads from the override tables instead of the catalog ones.
    /// </summary>
    internal class OverrideQueryBuilder : QueryBuilder
    {
        /// <summary>
        /// Table names are repeated in OverrideScriptGenerator; both sets must stay in step or
        /// queries and scripts target different tables.
        /// </summary>
        internal const string OVERRIDECATALOG_TABLENAME = "BAOVERRIDE";
        internal const string OVERRIDETAGVALUES_TABLENAME = "BAOVERRIDETAGVALUE";
        internal const string OVERRIDEREFERENCES_TABLENAME = "BAOVERRIDEREFERENCE";

        public OverrideQueryBuilder(IQueryUtil queryUtil, IExpressionParser expressionParser, IEnvironmentServices environmentServices)
            : base(queryUtil, expressionParser, environmentServices)
        {
        }

        /// <summary>
        /// Gets the name of the catalog table.
        /// </summary>
        /// <value>The name of the catalog table.</value>
        public override string CatalogTableName
        {
            get
            {
                return OVERRIDECATALOG_TABLENAME;
            }
        }

        /// <summary>
        /// Gets the name of the references table.
        /// </summary>
        /// <value>The name of the references table.</value>
        public override string ReferencesTableName
        {
            get
            {
                return OVERRIDEREFERENCES_TABLENAME;
            }
        }

        /// <summary>
        /// Gets the name of the tag values table.
        /// </summary>
        /// <value>The name of the tag values table.</value>
        public override string TagValuesTableName
        {
            get
            {
                return OVERRIDETAGVALUES_TABLENAME;
            }
        }
    }

    /// <summary>
    /// Generates scripts for the Override Tables
    /// </summary>
    internal class OverrideScriptGenerator : ScriptGenerator
    {
        internal const string OVERRIDECATALOG_TABLENAME = "BAOVERRIDE";
        internal const string OVERRIDETAGVALUES_TABLENAME = "BAOVERRIDETAGVALUE";
        internal const string OVERRIDEREFERENCES_TABLENAME = "BAOVERRIDEREFERENCE";

        public OverrideScriptGenerator(IQueryUtil queryUtil, IDataProviderFactory dataProviderFactory)
            : base(queryUtil, dataProviderFactory)
        {
        }
        protected override string CatalogTableName
        {
            get
            {
                return OVERRIDECATALOG_TABLENAME;
            }
        }

        protected override string ReferencesTableName
        {
            get
            {
                return OVERRIDEREFERENCES_TABLENAME;
            }
        }

        protected override string TagValuesTableName
        {
            get
            {
                return OVERRIDETAGVALUES_TABLENAME;
            }
        }
    }
}
