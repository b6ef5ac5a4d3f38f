/*
 * Answers per-entity questions about where data lives: quoted source names, business and primary
 * keys, filters and disabled filters, key attributes, database properties and the query runner. It
 * also maps surrogate key values back to primary keys and post-processes query results with the
 * query parameters.
 */
using System.Collections.Generic;
using PrireNor.EntityManager;
using Prirenor.DA;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IEntityDestinationResolver
    {
        string GetQuotedSource(CAttribute attribute);
        string[] GetFKBusinessKey(CAttribute attribute);
        string[] GetPKBusinessKey(CEntity entity);
        string GetQuotedSource(CEntity entity);
        string GetFilter(CEntity entity);
        string GetDisabledFilter(CEntity entity);
        List<ColumnData> GetBusinessKeyData(CEntity entity);
        List<ColumnMetadata> GetKeyAttributes(CEntity entity);
        IDatabaseConstants GetDatabaseProperties(CEntity entity);
        List<BusinessKeyData> GetPrimaryKeyFromSurrogateKeyValues(int idEntity, object[] values);
        IQueryRunner GetQueryRunner();
        void PostProcessResults(QueryResult result, List<QueryMDParameter> parameters);
    }
}
