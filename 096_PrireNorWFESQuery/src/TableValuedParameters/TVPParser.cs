/*
 * Picks the type name, column name and select text used for an integer list passed as a
 * table-valued parameter. Oracle names are chosen when the default configuration's provider is
 * Oracle, and SQL Server names otherwise. Each method reads the provider on every call, so its
 * result follows the current configuration.
 */
using System;
using System.Data.SqlClient;

using System.Data.Common;



namespace PrireNor.WFES.Query.TableValuedParameters
{
    /// <summary>
    /// Provides methods for generating and populating parameters based on Table Value Type
    /// </summary>
    public class TVPParser
    {

        //Integer
        const string SQL_INTEGER_ID_COLUMN = "idValue";
        const string ORACLE_INTEGER_ID_COLUMN = "BAlistNumber";

        const string ORACLE_INTEGER_LIST_TYPE_NAME = "BALISTTABLE";
        const string SQL_INTEGER_LIST_TYPE_NAME = "BAIntegerListType";

        /// <summary>
        /// {0} receives the list's name. Each filter selects the column named by the matching ID
        /// constant above, so the two must be changed together.
        /// </summary>
        const string SQL_INTEGER_QUERY_FILTER = "SELECT idValue from {0}";
        const string ORACLE_INTEGER_QUERY_FILTER = "SELECT BAlistNumber from TABLE({0})";



        public static string GetTableValuedIntegerIDColumn()
        {
            // Any provider other than Oracle falls through to the SQL Server name.
            if (Prirenor.DA.CConfiguration.DefaultConfiguration.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle)
            {
                return ORACLE_INTEGER_ID_COLUMN;
            }

            return SQL_INTEGER_ID_COLUMN;
        }

        public static string GetTableValuedIntegerQueryFilter()
        {
            if (Prirenor.DA.CConfiguration.DefaultConfiguration.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle)
            {
                return ORACLE_INTEGER_QUERY_FILTER;
            }

            return SQL_INTEGER_QUERY_FILTER;
        }

        public static string GetTableValuedIntegerListTypeName()
        {
            if (Prirenor.DA.CConfiguration.DefaultConfiguration.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle)
            {
                return ORACLE_INTEGER_LIST_TYPE_NAME;
            }

            return SQL_INTEGER_LIST_TYPE_NAME;
        }


    }
}
