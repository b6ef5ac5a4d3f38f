/*
 * Produces an Oracle PL/SQL block that upserts one relational object. The column mapping for T
 * comes from the injected factory, and property values are read by reflection in mapping order.
 * GetSelect and GetUpdateSet then turn them into the one-row source and the UPDATE, INSERT and
 * VALUES lists of a MERGE keyed on the guid column. Every value is written into the script text as
 * a literal.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries.MergeOracle
{    
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class GenericOracleMerge : IGenericOracleMerge
    {
        private readonly ITableColumnsMappingFactory _tableColumnsMappingFactory;

        public GenericOracleMerge(ITableColumnsMappingFactory tableColumnsMappingFactory)
        {
            _tableColumnsMappingFactory = tableColumnsMappingFactory;
        }

        public string GetMergeScript<T>(T objectRelational, Guid objectGuid, string tableName, string guidName) where T: IRelationalObject
        {            
            string update = string.Empty;
            string insert = string.Empty;
            string values = string.Empty;
            // The mapping's keys are property names of T and its values are column names. The same
            // dictionary feeds every list below, and GetSelect pairs values with columns by
            // position, relying on Keys and Values enumerating in the same order.
            var columnsMappings = GetColumns(typeof(T));

            var valuesList = GetValuesList(objectRelational, columnsMappings);
            
            GetUpdateSet(columnsMappings, guidName, out update, out insert, out values);

            StringBuilder builder = new StringBuilder();
            builder.Append("BEGIN ");

                // The whole MERGE is a quoted literal passed to EXECUTE IMMEDIATE, so every quote
                // inside it is written doubled. The result has the shape BEGIN EXECUTE IMMEDIATE
                // '...'; END;.
                builder.Append("EXECUTE IMMEDIATE ' ");

                    builder.AppendFormat("merge into {0} a ", tableName);
                    builder.Append("using (");
                        builder.AppendFormat("select {0} ", GetSelect(columnsMappings, valuesList));
                        builder.Append("from dual ");
                    // The source is a one-row select from dual whose aliases equal the target
                    // column names, so t.guidName matches the row to update. tableName and
                    // guidName are inserted as given.
                    builder.AppendFormat(") t ON (t.{0} = a.{0}) ", guidName);
                    builder.Append("WHEN MATCHED THEN ");
                        builder.AppendFormat("UPDATE SET {0} ", update);
                    builder.Append("WHEN NOT MATCHED THEN ");
                        builder.AppendFormat("INSERT ({0}) ", insert);
                        builder.AppendFormat("VALUES ({0}) ", values);
                    builder.Append("'; ");
                
            builder.Append("END;");

            return builder.ToString();
        }

        private Dictionary<string, string> GetColumns(Type relationalObjectType)
        {
            var mapping = _tableColumnsMappingFactory.GetInstance(relationalObjectType);
            var columnMapping = mapping.GetMapping();

            return columnMapping;
        }

        private string GetSelect(Dictionary<string, string> maps, List<object> values)
        {
            StringBuilder sb = new StringBuilder();
            var i = 0;

            foreach (string mapValue in maps.Values)
            {
                if (values[i] != null)
                {
                    var valuesType = values[i].GetType();
                    if (valuesType == typeof(Guid) || valuesType == typeof(Guid?))
                    {
                        sb.AppendFormat("''{0}'' as {1},", ((Guid)values[i]).ToString().ToLower(), mapValue);
                    }
                    else if (valuesType == typeof(string))
                    {
                        string resultString = (string)values[i];
                        // Quotes are doubled twice. O'Neil becomes O''''Neil here, O''Neil inside
                        // the executed statement, and O'Neil as the stored value. An empty string
                        // is written as one space, because Oracle reads an empty literal as null.
                        resultString = resultString.Replace("'","''''");
                        sb.AppendFormat("''{0}'' as {1},", string.IsNullOrEmpty(resultString) ? " " : resultString, mapValue);
                    }
                    else if (valuesType == typeof(DateTime) || valuesType == typeof(DateTime?))
                    {
                        // The .NET pattern and the TO_DATE mask describe the same layout. The
                        // invariant format info keeps the text independent of the thread culture.
                        sb.AppendFormat("TO_DATE(''{0}'',''YYYYMMDD HH24:MI:SS'') as {1},", ((DateTime)values[i]).ToString("yyyyMMdd HH:mm:ss", DateTimeFormatInfo.InvariantInfo), mapValue);
                    }
                    else if (valuesType == typeof(bool) || valuesType == typeof(bool?))
                    {
                        sb.AppendFormat("{0} as {1},", (bool)values[i]? 1 : 0, mapValue);
                    }
                    else
                    {
                        // Other values, such as numbers, go in unquoted under the invariant
                        // culture, so 1.5 is written with a dot whatever the current culture.
                        sb.AppendFormat(CultureInfo.InvariantCulture, "{0} as {1},", values[i], mapValue);
                    }                    
                }
                else
                {
                    sb.AppendFormat("null as {0},", mapValue);
                }

                i++;
            }

            // Every column adds a trailing comma, and the last one is dropped. An empty mapping
            // gives an empty select list.
            if (sb.ToString().EndsWith(",")) sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        private void GetUpdateSet(Dictionary<string, string> maps, string guidColumn, out string update, out string insert, out string insertValueColumns)
        {
            StringBuilder updateBuilder = new StringBuilder();
            StringBuilder insertBuilder = new StringBuilder();
            StringBuilder insertValueColumnsBuilder = new StringBuilder();

            foreach (string mapValue in maps.Values)
            {
                insertBuilder.AppendFormat("{0},", mapValue);
                insertValueColumnsBuilder.AppendFormat("t.{0},", mapValue);
                // The guid column is left out of UPDATE SET, compared case-insensitively, because
                // Oracle rejects updating a column referenced in the ON clause. For columns NAME
                // and GUIDX with guidName guidx, update is a.NAME = t.NAME, insert is NAME,GUIDX
                // and values is t.NAME,t.GUIDX.
                if (string.Compare(mapValue, guidColumn, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    updateBuilder.AppendFormat("a.{0} = t.{0},", mapValue);
                }
            }

            if (updateBuilder.ToString().EndsWith(",")) updateBuilder.Remove(updateBuilder.Length - 1, 1);
            if (insertBuilder.ToString().EndsWith(",")) insertBuilder.Remove(insertBuilder.Length - 1, 1);
            if (insertValueColumnsBuilder.ToString().EndsWith(",")) insertValueColumnsBuilder.Remove(insertValueColumnsBuilder.Length - 1, 1);

            update = updateBuilder.ToString();
            insert = insertBuilder.ToString();
            insertValueColumns = insertValueColumnsBuilder.ToString();
        }

        private List<object> GetValuesList<T>(T objectRelational, Dictionary<string, string> maps)
        {
            Type t = typeof(T);
            var valuesList = new List<object>();

            foreach (string prop in maps.Keys)
            {
                // Reads properties through the static type T, so every key must name a public
                // property of T. Null property values stay null for GetSelect to write as null.
                object value = t.GetProperty(prop).GetValue(objectRelational);
                valuesList.Add(value);
            }

            return valuesList;
        }
    }
}
