/*
 * One aliased table in a query, with the columns QueryParser adds as xpaths resolve to it;
 * SelectQueryFromEK can hold subquery text.
 */
using Prirenor.Interfaces.Entities;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Contains configuration for the table
    /// </summary>
    internal class TableMetadata
    {
        public string TableName;
        public string SelectQueryFromEK;
        public string Alias;
        public List<ColumnMetadata> Columns;
        public string Filter;
        public EntityType Type;
        public int IdEntity;
    }
}
