/*
 * Generates a T-SQL upsert script for one relational object: if no row with the given guid exists
 * it inserts every mapped column, otherwise it updates the non-identity columns. Property names,
 * column names and identity columns come from the ITableColumnsMapping that the factory returns
 * for T. Mapping keys are read as property names and mapping values as column names. The insert
 * column list, the value list and the update set all walk the same dictionary, so the n-th value
 * lines up with the n-th column. Values are written inline as literals chosen by their runtime
 * type.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping;
using System.Linq;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeSql
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GenerecSqlMerge : IGenericSqlMerge
    {
        private readonly ITableColumnsMappingFactory _tableColumnsMappingFactory;

        public GenerecSqlMerge(ITableColumnsMappingFactory tableColumnsMappingFactory)
        {
            _tableColumnsMappingFactory = tableColumnsMappingFactory;
        }

        public string GetMergeScript<T>(T objectRelational, Guid objectGuid, string tableName, string guidName) where T : IRelationalObject
        {
            List<string> identityColumns;
            Dictionary<string, string> columns = GetColumns(typeof(T), out identityColumns);
            List<object> valuesList = GetValuesList(objectRelational, columns);
            StringBuilder stringBuilder = new StringBuilder();
            // Identity columns are part of the INSERT, so when the mapping names any,
            // IDENTITY_INSERT is switched on before the block and off after it; the UPDATE branch
            // leaves them out.
            if (identityColumns.Any())
            {
                stringBuilder.AppendFormat("SET IDENTITY_INSERT {0} ON ", tableName);
            }
            stringBuilder.Append("BEGIN ");
            stringBuilder.AppendFormat("IF NOT EXISTS (SELECT * FROM {0} WHERE {1} = '{2}') ", tableName, guidName, objectGuid);
            stringBuilder.AppendFormat("INSERT INTO {0}({1}) ", tableName, GetInsertColumns(columns));
            stringBuilder.AppendFormat("VALUES({0}) ", GetValues(valuesList));
            stringBuilder.Append("ELSE ");
            stringBuilder.AppendFormat("UPDATE {0} ", tableName);
            stringBuilder.AppendFormat("SET {0} ", GetUpdateSet(columns, valuesList, identityColumns));
            stringBuilder.AppendFormat("WHERE {0} = '{1}' ", guidName, objectGuid);
            stringBuilder.Append("END");
            if (identityColumns.Any())
            {
                stringBuilder.AppendFormat(" SET IDENTITY_INSERT {0} OFF ", tableName);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Takes the property-to-column mapping and, through the out parameter, the identity column
        /// names, both from one mapping instance for the type.
        /// </summary>
        private Dictionary<string, string> GetColumns(Type relationalObjectType, out List<string> identityColumns)
        {
            ITableColumnsMapping instance = _tableColumnsMappingFactory.GetInstance(relationalObjectType);
            identityColumns = instance.GetIdentityColumns();
            return instance.GetMapping();
        }

        /// <summary>
        /// Builds the comma-separated SET list. num indexes values in step with maps.Values and
        /// advances for every column, identity columns included, because values was built from all
        /// keys; without that increment, each later value would land on the wrong column.
        /// </summary>
        private string GetUpdateSet(Dictionary<string, string> maps, List<object> values, List<string> identityColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            int num = 0;
            foreach (string value in maps.Values)
            {
                if (!identityColumns.Contains(value))
                {
                    if (values[num] != null)
                    {
                        object obj = values[num];
                        Type type = obj.GetType();
                        if (type == typeof(Guid) || type == typeof(Guid?))
                        {
                            stringBuilder.AppendFormat("{0} = '{1}',", value, obj.ToString().ToLower());
                        }
                        else if (type == typeof(string))
                        {
                            // Strings become Unicode N'' literals with each single quote doubled,
                            // so O'Brien is written as N'O''Brien'.
                            stringBuilder.AppendFormat("{0} = N'{1}',", value, obj.ToString().Replace("'", "''"));
                        }
                        else if (type == typeof(DateTime) || type == typeof(DateTime?))
                        {
                            // Style 120 reads the yyyy-mm-dd hh:mi:ss form that the invariant
                            // format string produces; fractional seconds are dropped, so
                            // 10:15:30.750 is written as 10:15:30.
                            stringBuilder.AppendFormat("{0} = CONVERT(datetime,'{1}',120),", value, ((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                        }
                        else if (type == typeof(bool) || type == typeof(bool?))
                        {
                            // Booleans are written as the integers 1 and 0.
                            stringBuilder.AppendFormat("{0} = {1},", value, ((bool)obj) ? 1 : 0);
                        }
                        else if (type == typeof(decimal) || type == typeof(decimal?))
                        {
                            // Decimals are fixed to two places with a dot and no grouping, so
                            // 3.456 becomes 3.46 and 1234 becomes 1234.00.
                            stringBuilder.AppendFormat("{0} = {1},", value, Convert.ToDecimal(obj).ToString("0.00", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // Other types use invariant-culture formatting, so a double always
                            // prints a dot separator.
                            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} = {1},", value, obj);
                        }
                    }
                    else
                    {
                        // A null value clears the column.
                        stringBuilder.AppendFormat("{0} = null,", value);
                    }
                }
                num++;
            }
            // Drops the trailing comma; when every column is an identity column, the set list
            // stays empty.
            if (stringBuilder.ToString().EndsWith(","))
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Lists every mapped column name in dictionary order, identity columns included, to match
        /// GetValues.
        /// </summary>
        private string GetInsertColumns(Dictionary<string, string> maps)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string value in maps.Values)
            {
                stringBuilder.AppendFormat("{0},", value);
            }
            if (stringBuilder.ToString().EndsWith(","))
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes each value with the same per-type rules as GetUpdateSet, but without column
        /// names; a null becomes the keyword null.
        /// </summary>
        private string GetValues(List<object> values)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (object value in values)
            {
                if (value != null)
                {
                    Type type = value.GetType();
                    if (type == typeof(Guid) || type == typeof(Guid?))
                    {
                        stringBuilder.AppendFormat("'{0}',", value.ToString().ToLower());
                    }
                    else if (type == typeof(string))
                    {
                        stringBuilder.AppendFormat("N'{0}',", value.ToString().Replace("'", "''"));
                    }
                    else if (type == typeof(DateTime) || type == typeof(DateTime?))
                    {
                        stringBuilder.AppendFormat("CONVERT(datetime,'{0}',120),", ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    }
                    else if (type == typeof(bool) || type == typeof(bool?))
                    {
                        stringBuilder.AppendFormat("{0},", ((bool)value) ? 1 : 0);
                    }
                    else if (type == typeof(decimal) || type == typeof(decimal?))
                    {
                        stringBuilder.AppendFormat("{0},", Convert.ToDecimal(value).ToString("0.00", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0},", value);
                    }
                }
                else
                {
                    stringBuilder.Append("null,");
                }
            }
            if (stringBuilder.ToString().EndsWith(","))
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads each key as a public property of T through reflection and collects the values in
        /// key order. If a key has no matching property, GetProperty returns null and the GetValue
        /// call throws.
        /// </summary>
        private List<object> GetValuesList<T>(T objectRelational, Dictionary<string, string> maps) where T : IRelationalObject
        {
            Type typeFromHandle = typeof(T);
            List<object> list = new List<object>();
            foreach (string key in maps.Keys)
            {
                object value = typeFromHandle.GetProperty(key).GetValue(objectRelational);
                list.Add(value);
            }
            return list;
        }
    }
}
