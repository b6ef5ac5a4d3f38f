/*
 * Creates a temporal table when needed, fills it from a parameterized subquery, indexes it, and
 * checks for or deletes it by name.
 */
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.DA
{
    internal interface ITemporalTableBuilder
    {
        string CreateTableWhenNecessary(string tableName, IEnumerable<ITemporalColumn> columns);
        void InsertDataFromSubquery(string tableName, IEnumerable<ITemporalColumn> columns, string subquery, IList<SQLQueryParam> parameters);
        bool ExistsTemporalTable(string tableName);
        void DeleteTemporalTable(string tableName);
        void CreateIndex(string casesTableName, IEnumerable<ITemporalColumn> casesColumns);
    }
}
