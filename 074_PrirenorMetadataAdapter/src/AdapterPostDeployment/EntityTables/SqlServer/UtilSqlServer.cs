/*
 * Helpers that turn entity and attribute metadata into SQL Server text: the clustered primary key
 * statement and the column type string used in DDL.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using System;
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    static class UtilSqlServer
    {
        internal static string BuildPrimaryKeysScript(Entity entity, string tablename, string nameBusinessKeys = null) 
        {
            string displayPk = string.Empty;
            // The key columns are the business keys when given, otherwise the surrogate key.
            // displayPk is empty, so the statement ends with a space. For example, table dbo.T
            // with no business keys gives ALTER TABLE dbo.T WITH NOCHECK ADD CONSTRAINT, then
            // entity.PrimaryKey, PRIMARY KEY CLUSTERED and the surrogate key in brackets.
            return string.Format("ALTER TABLE {0} WITH NOCHECK ADD CONSTRAINT {1} PRIMARY KEY  CLUSTERED ({2}) {3}", tablename, entity.PrimaryKey, string.IsNullOrEmpty(nameBusinessKeys) ? entity.SurrogateKey : nameBusinessKeys, displayPk);
        }

        internal static string GetDbTypeAsString(Attrib attrib) 
        {
            // The type comes from the attribute's resolved data type and is compared in lower
            // case.
            var dataType = Util.FindAttributeDataType(attrib, new AdapterAttributeDataTypeResolver(), EProviderType.SqlServer);
            string returnValue = null;
            string ldbcType = dataType.DataType.ToLower();
            int lspe = attrib.Column.Size;

            if ((ldbcType == "binary") || (ldbcType == "varbinary") || (ldbcType == "char") || (ldbcType == "nchar") || (ldbcType == "varchar") || (ldbcType == "nvarchar")) 
            {
                string strSize = Convert.ToString(lspe);

                // A size of -1 means MAX, so nvarchar with -1 gives NVARCHAR(MAX) and with 50
                // gives NVARCHAR(50).
                if (lspe == -1) 
                {
                    strSize = "MAX";
                }
                else 
                {
                    strSize = Convert.ToString(lspe);
                }

                returnValue = string.Format("{0}({1})", ldbcType, strSize);
            }
            else if ((ldbcType == "int") || (ldbcType == "uniqueidentifier") || (ldbcType == "bit") || (ldbcType == "datetime") || (ldbcType == "decimal") || (ldbcType == "bigint") || (ldbcType == "float") || (ldbcType == "image") || (ldbcType == "money") || (ldbcType == "real") || (ldbcType == "smallint") || (ldbcType == "sql_variant") || (ldbcType == "tinyint") || (ldbcType == "smallmoney") || (ldbcType == "smalldatetime") || (ldbcType == "timestamp") || (ldbcType == "text") || (ldbcType == "ntext")) 
            {
                returnValue = ldbcType;
            }
            else if (ldbcType == "numeric") 
            {
                // Precision and scale are written only when both are set. Numeric with 18 and 2
                // gives NUMERIC(18,2), and -1 in either gives plain NUMERIC.
                if (attrib.Column.NumericPrecision == -1 || attrib.Column.NumericScale == -1) 
                {
                    returnValue = ldbcType;
                }
                else 
                {
                    returnValue = string.Format("{0}({1},{2})", ldbcType, attrib.Column.NumericPrecision, attrib.Column.NumericScale);
                }
            }
            else 
            {
                // Any type not in the lists above throws an exception instead of being passed
                // through.
                throw (new Exception("Unable to find database Datatype " + ldbcType + "."));
            }

            return returnValue.ToUpper();
        }        
    }
}
