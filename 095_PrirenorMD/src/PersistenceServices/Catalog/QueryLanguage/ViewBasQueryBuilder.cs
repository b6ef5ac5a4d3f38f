/*
 * Overrides the three table-name properties of QueryBuilder, so the inherited query-building code
 * targets the fixed catalog and references names below and the tag-values name held by the base
 * class.
 */
using Prirenor.Catalog.Interfaces;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Util;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    internal class ViewBasQueryBuilder : QueryBuilder
    {
        private IEnvironmentServices _environmentServices;
        /// <summary>
        /// Only this catalog name differs from ViewQueryBuilder's constant; the references name is
        /// identical in both builders.
        /// </summary>
        internal const string VIEWCATALOG_TABLENAME = "vwBA_Catalog_BASBIZAGICATALOG";
        internal const string VIEWREFERENCES_TABLENAME = "vwBA_Catalog_BAREFERENCE";

        public ViewBasQueryBuilder(IQueryUtil queryUtil, IExpressionParser expressionParser, IEnvironmentServices environmentServices)
            : base(queryUtil, expressionParser, environmentServices)
        {
            _environmentServices = environmentServices;
        }

        public override string CatalogTableName
        {
            get { return VIEWCATALOG_TABLENAME; }
        }

        public override string ReferencesTableName
        {
            get { return VIEWREFERENCES_TABLENAME; }
        }

        public override string TagValuesTableName
        {
            // Reads the base class's _tagsViewName rather than a constant.
            get { return this._tagsViewName.Value; }
        }
    }
}
