/*
 * Builds the pieces for passing a list of GUIDs to a query as a temporary table: the create
 * statement and rows, chosen per provider, and a rewrite that turns the parameter name into a
 * subselect over that table. Other helpers create or drop a table with one GUID column, and the
 * extension class at the end combines the steps for a provider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Commons.DataBase.Extensions
{
    public class TableParameterHelper
    {
        public const string ListGuidParamName = "@GuidObjects";
        /// <summary>
        /// The enum member's name, shared by the create statement, the data table column and the
        /// rewritten query.
        /// </summary>
        private static string idColumnName = Columns.BABIZAGICATALOG.guidObject.ToString();

        public static string FormatQueryWithIdsParam(string query, string idsParamName)
        {
            // Every occurrence is replaced, e.g. 'where id in (@GuidObjects)' becomes 'where id in
            // (select guidObject from @GuidObjects)'.
            return query.Replace(idsParamName, "select " + idColumnName + " from " + idsParamName);
        }

        public static TableParameter BuildTableParameter(IEnumerable<Guid> idList, string idsParamName, CConfiguration configuration)
        {
            // Oracle stores GUIDs as 36-character text; other providers use uniqueidentifier.
            string lbDataType = configuration.ProviderType == EProviderType.Oracle ? "varchar(36)" : "uniqueidentifier";
            return new TableParameter(GuidListToDataTable(idList, configuration.ProviderType), idsParamName, "Create table " + idsParamName + "(" + idColumnName + " " + lbDataType + ")");
        }

        public static string BuildQueryToCreateTableWithGuidColumn(CConfiguration configuration, string tableName, string guidColumnName)
        {
            string lbDataType = configuration.ProviderType == EProviderType.Oracle ? "varchar(36)" : "uniqueidentifier";
            return "Create table " + tableName + "(" + guidColumnName + " " + lbDataType + ")";
        }

        public static string BuildQueryToDeleteTAbleWithGuidColumn(CConfiguration configuration, string tableName)
        {
            // Single quotes are doubled so the name fits inside the SQL string literals; on Oracle
            // the PL/SQL block drops the table only when user_tables lists it, and elsewhere
            // OBJECT_ID checks for a user table first.
            string literalTableName = (tableName ?? string.Empty).Replace("'", "''");
            if (configuration.ProviderType == EProviderType.Oracle)
                return @"DECLARE tbl_exist  PLS_INTEGER; BEGIN select count(*) into tbl_exist from user_tables where table_name = '" + literalTableName + "'; if tbl_exist = 1 then execute immediate 'drop table " + literalTableName + "'; end if; END; ";
            else
                return @"IF OBJECT_ID('dbo." + literalTableName + "', 'U') IS NOT NULL drop table " + tableName;
        }

        private static DataTable GuidListToDataTable(IEnumerable<Guid> objectGuidList, EProviderType providerType)
        {
            bool isOrcale = providerType == EProviderType.Oracle;
            // Oracle gets a string column to match varchar(36).
            Type columnType = isOrcale ? typeof(string) : typeof(Guid);
            DataTable dt = new DataTable();
            dt.Columns.Add(idColumnName, columnType);
            foreach (Guid guid in objectGuidList)
            {
                if (isOrcale)
                    guid.ToString().ToLower();
                dt.Rows.Add(new object[] { guid });
            }
            return dt;
        }
    }

    public static class TableParameterExtention
    {
        public static DataTable RunQueryWithTableParameter(this IDataProvider provider, string query, string idsParamName, IEnumerable<Guid> idList)
        {
            var tableParameter = TableParameterHelper.BuildTableParameter(idList, idsParamName, provider.DatabaseConfiguration);
            query = TableParameterHelper.FormatQueryWithIdsParam(query, idsParamName);

            return provider.RunQueryWithTableParameters(query, new TableParameter[] { tableParameter });
        }
    }
}
