/*
 * Turns a column's abstract DBType into a SQL Server or Oracle type string by looking it up in the
 * SColumnDbType definitions. The size is appended when that definition is size-dependent. Both
 * public methods share one lookup and differ only in the provider passed.
 */
using Prirenor.DA.Defs;
using System;
using PrireNor.Commons.DataBase.Model.SchemaScriptGenerator;
using PrireNor.Commons.DataBase.SchemaScriptGenerator;

namespace PrireNor.Commons.DataBase
{
    public static class ColumnFilter
    {
        public static string Getsqlserverdbtype(SColumn input)
        {
            return Getdbtype(input, EProviderType.SqlServer);
        }
        public static string Getoracledbtype(SColumn input)
        {
            return Getdbtype(input, EProviderType.Oracle);
        }
        private static string Getdbtype(SColumn input, EProviderType providerType)
        {
            var dic = SColumnDbType.GetDefinitions();
            // An unknown DBType throws instead of returning null.
            if (!dic.ContainsKey(input.DBType))
            {
                throw new Exception(string.Format("scolumn dbType {0} has not in sColumnDefintions!", input.DBType));
            }

            var rst = dic[input.DBType];
            string rstStr=null;
            // Any provider other than Oracle gets the SqlServer name.
            var dataDbType = providerType == EProviderType.Oracle ? rst.Oracle : rst.SqlServer;
            if (rst.HasDynamicSize)
            {
                // For example, a provider type nvarchar with Size 50 gives nvarchar(50).
                rstStr = string.Format("{0}({1})", dataDbType,input.Size);
            }
            else
            {
                rstStr = dataDbType;
            }
            return rstStr;
        }
    }
}
