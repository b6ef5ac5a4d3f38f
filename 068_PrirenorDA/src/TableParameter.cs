/*
 * Wraps a DataTable passed as a table-valued parameter. The constructor renames the table to a
 * generated temporary name and rewrites the creation script so the parameter name points to that
 * table. Static helpers pick provider-specific column, type and filter names from the default
 * configuration's provider type, build a one-column table of integers, and rewrite queries so an
 * integer-list parameter reference becomes a SELECT over that list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace Prirenor.DA
{
    public class TableParameter
    {
        private DataTable _dataTable;
        private string _paramName;
        private string _creationScript;
        private const string prefixTemporalTable = "tempTable";
        private const int maxLengthNameTable = 30;

        private const string SQL_INTEGER_ID_COLUMN = "idValue";
        private const string ORACLE_INTEGER_ID_COLUMN = "BAlistNumber";

        private const string ORACLE_INTEGER_LIST_TYPE_NAME = "BALISTTABLE";
        private const string SQL_INTEGER_LIST_TYPE_NAME = "BAIntegerListType";

        private const string SQL_INTEGER_QUERY_FILTER = "SELECT idValue from {0}";
        private const string ORACLE_INTEGER_QUERY_FILTER = "SELECT BAlistNumber from TABLE({0})";

        public DataTable DataTable
        {
            get
            {
                return _dataTable;
            }
        }

        public string CreationScript
        {
            get
            {
                return _creationScript;
            }
        }

        public string ParamName
        {
            get
            {
                return _paramName;
            }
        }

        public TableParameter(DataTable dataTable, string paramName, string creationScript)
        {
            _dataTable = dataTable;
            _paramName = paramName;

            // Renames the caller's DataTable in place. This has to happen before the script is
            // rewritten, because the replacement text is read from TableName.
            _dataTable.TableName = GetNewTemporalDataTableName();
            _creationScript = ReplaceTableParameters(creationScript, this);
        }

        internal static string ReplaceTableParameters(string command, params TableParameter[] tableParameters)
        {
            foreach (TableParameter tableParameter in tableParameters)
            {
                // Plain substring replacement of every occurrence of the parameter name; the query
                // path uses a whole-word regex instead.
                command = command.Replace(tableParameter._paramName, tableParameter._dataTable.TableName);
            }
            return command;
        }

        public static string GetNewTemporalDataTableName()
        {
            // The prefix has 9 characters and the "N" GUID format has 32 hex digits, 41 in all;
            // cutting to 30 keeps the prefix plus 21 hex digits.
            return (prefixTemporalTable + Guid.NewGuid().ToString("N")).Substring(0, maxLengthNameTable);
        }

        public static string GetTableValuedIntegerIDColumn()
        {
            if (CConfiguration.DefaultConfiguration.ProviderType == Defs.EProviderType.Oracle)
                return ORACLE_INTEGER_ID_COLUMN;
            return SQL_INTEGER_ID_COLUMN;
        }

        public static string GetTableValuedIntegerQueryFilter()
        {
            if (CConfiguration.DefaultConfiguration.ProviderType == Defs.EProviderType.Oracle)
                return ORACLE_INTEGER_QUERY_FILTER;
            return SQL_INTEGER_QUERY_FILTER;
        }
        public static string GetTableValuedIntegerListTypeName()
        {
            if (CConfiguration.DefaultConfiguration.ProviderType == Defs.EProviderType.Oracle)
                return ORACLE_INTEGER_LIST_TYPE_NAME;
            return SQL_INTEGER_LIST_TYPE_NAME;
        }

        public static DataTable CreateTableFromListParameterInt<T>(List<T> parameterList)
        {
            DataTable dt = new DataTable();
            string columnID = GetTableValuedIntegerIDColumn();
            // A column added by name alone gets the default string type, so the integers are
            // stored as their text.
            dt.Columns.Add(columnID);

            foreach(T o in parameterList)
            {
                // Unboxing through object requires each element to be exactly an int; a List of
                // long, for example, throws InvalidCastException here.
                int val = (int)(object)o;
                dt.Rows.Add(new object[] { val });
            }
            return dt;
        }

        public static string ReplaceTableParameterName(string query, List<IParameter> paramList)
        {
            foreach (IParameter param in paramList)
            {
                // Only table parameters whose type name matches the integer list type for the
                // active provider are rewritten.
                if(param.Type == Defs.EDataType.Table && param.TypeName == TableParameter.GetTableValuedIntegerListTypeName())
                {
                    // For Oracle and a parameter "ids" this builds "SELECT BAlistNumber from
                    // TABLE(@ids)"; if the query already contains that text, it is left alone so
                    // it is not wrapped twice.
                    string replace = string.Format(GetTableValuedIntegerQueryFilter(), GetNameWithAt(param));
                    if (!query.Contains(replace))
                    {
                        // Whole-word matching means "@ids" is rewritten but "@ids2" is not,
                        // because no word boundary falls between "s" and "2".
                        query = ReplaceMatchWholeWordOnly(query, GetNameWithAt(param), replace);
                    }
                }
            }

            return query;
        }

        private static string GetNameWithAt(IParameter param)
        {
            // "@" is prepended only when the name contains none anywhere, so "ids" becomes "@ids"
            // while "@ids" is returned unchanged.
            if(!param.ParameterName.Contains("@"))
            {
                return "@" + param.ParameterName;
            }
            else
            {
                return param.ParameterName;
            }
        }

        private static string ReplaceMatchWholeWordOnly(string query, string param, string replace)
        {
            // The trailing \b stops the match from running into a longer name that starts with the
            // same characters.
            string pattern = param + @"\b";
            return Regex.Replace(query, pattern, replace);
        }
    }
}
