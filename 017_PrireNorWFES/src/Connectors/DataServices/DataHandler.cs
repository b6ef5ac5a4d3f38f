using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;

namespace PrireNor.WFES.Connectors.DataServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DataHandler : IDataHandler
    {
        /// <summary>
        /// UrlEncode of two backslashes gives "%5c%5c"; values holding that text are rewritten
        /// below.
        /// </summary>
        private static readonly string EscapedBackSlash = HttpUtility.UrlEncode(@"\\");

        /// <summary>
        /// Gets the required dictionary to the SAPConnector from an extracted Json.
        /// </summary>
        /// <param name="extractedJsonData">Extracted Json.</param>
        /// <returns>Dictionary to SAPConnectorFacade.</returns>
        public Dictionary<string, object> GetDataForSapFacade(string extractedJsonData)
        {
            // Create the configuration/function dictionary to perform the SAP transaction.
            var dictionaryFunction = JObject.Parse(extractedJsonData);
            var dictionaryParameter = new Dictionary<string, object>();
            var dictionaryFunctionParams = dictionaryFunction.SelectToken("IMPORT")
                .Value<JObject>();
            var dictionaryFunctionParamsKeys = dictionaryFunctionParams.Properties().Select(p => p.Name).ToList();
            foreach (var dictionaryFunctionParamsKey in dictionaryFunctionParamsKeys)
            {
                var paramValue = dictionaryFunctionParams.Property(dictionaryFunctionParamsKey).Value;
                // If the json node is a Jvalue.
                if (paramValue is JValue)
                {
                    // BOO is created like TABLE/ELEMENT/STRUCTURE since we don't know the type, so need to read like other type than DataTable
                    // But if has a "\" need to insert "\\" and convert it to a String type
                    if (paramValue.ToString().Contains(EscapedBackSlash))
                    {
                        // Example: "a%5c%5cb" becomes "a\\b", with two real backslash characters.
                        // The check is case sensitive, so "%5C%5C" is left as it is.
                        dictionaryParameter.Add(dictionaryFunctionParamsKey, (object)paramValue.ToString().Replace(EscapedBackSlash, "\\\\"));
                    }
                    else
                    {
                        dictionaryParameter.Add(dictionaryFunctionParamsKey, (object)paramValue.ToString());
                    }
                }
                // If the json node is a JObject type, so is a DataTable with a single row.
                else if (paramValue is JObject)
                {
                    var newDt = new DataTable();
                    FillDataTable(newDt, paramValue);
                    dictionaryParameter.Add(dictionaryFunctionParamsKey, (object)newDt);
                }
                // If the json node is a JArray, so is a DataTable with multiple rows.
                else if (paramValue is JArray json)
                {
                    var newDt = new DataTable();
                    for (int i = 0; i < json.Count; i++)
                    {
                        var jRow = json[i];
                        // Every item must be an object; any other item fails inside FillDataTable.
                        FillDataTable(newDt, jRow);
                    }

                    dictionaryParameter.Add(dictionaryFunctionParamsKey, (object)newDt);
                }
            }

            return dictionaryParameter;
        }

        /// <summary>
        /// Fill the data table.
        /// </summary>
        /// <param name="dt">The data table.</param>
        /// <param name="value">The JObject to assign to the data table</param>
        private static DataTable FillDataTable(DataTable dt, object value)
        {
            var jObject = value as JObject;
            // Row to be added to the DataTable.
            var dr = dt.NewRow();
            var jObjectKeys = jObject.Properties().Select(s => s.Name).ToList();
            // Assign the json data to the DataTable.
            foreach (var jProperty in jObjectKeys)
            {
                if (jObject[jProperty] is JObject)
                {
                    var childDt = new DataTable();
                    FillDataTable(childDt, jObject[jProperty]);
                    // The column type is fixed by whichever row first uses the name, so the same
                    // name holding a plain value in one row and an object in another can fail on
                    // assignment.
                    if (!dt.Columns.Contains(jProperty))
                    {
                        dt.Columns.Add(jProperty, typeof(DataTable));
                    }

                    dr[jProperty] = childDt;
                }
                else if (jObject[jProperty] is JArray childArray)
                {
                    var childDt = new DataTable();
                    var jArray = jObject[jProperty] as JArray;
                    for (int i = 0; i < jArray.Count; i++)
                    {
                        FillDataTable(childDt, jArray[i]);
                    }

                    if (!dt.Columns.Contains(jProperty))
                    {
                        dt.Columns.Add(jProperty, typeof(DataTable));
                    }

                    dr[jProperty] = childDt;
                }
                else
                {
                    if (!dt.Columns.Contains(jProperty))
                    {
                        // Plain values get a column with the default string type, so numbers and
                        // booleans are stored as text.
                        dt.Columns.Add(jProperty);
                    }

                    dr[jProperty] = jObject.Property(jProperty).Value;
                }
            }

            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// Builds the json for mapping control.
        /// </summary>
        /// <param name="parameterValues">parameterValues SAPParameterValue</param>
        ///<returns>string jsonReturn</returns>
        public string BuildJsonForMappingControl(List<SAPParameterValue> parameterValues)
        {
            // The JSON is built by hand. Values are escaped as JSON strings, so quotes or
            // backslashes inside a value stay part of it.
            var sb = new StringBuilder(@"{ ""ELEMENTS"" :{");

            foreach (var sapParameter in parameterValues)
            {
                InsertSapElementContent(sb, sapParameter.FunctionElement.Name, sapParameter.Value);
            }

            // Each element appends a trailing comma; the last one is dropped here before the
            // closing braces.
            if (sb.ToString().EndsWith(","))
            {
                sb.Remove(sb.Length - 1, 1);
            }

            sb.Append("}}");

            return sb.ToString();
        }

        /// <summary>
        /// Insert the sap element content.
        /// </summary>
        /// <param name="sb"    >The sb string.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldValue">The field value.</param>
        private void InsertSapElementContent(StringBuilder sb, string fieldName, object fieldValue)
        {
            // One row is written as an object and several rows as an array. A table with no rows,
            // or a null plain value, is left out of the output entirely.
            if (fieldValue is DataTable table)
            {
                if (table.Rows.Count > 1)
                {
                    sb.AppendFormat(@"""{0}"": [", fieldName);
                }
                else if (table.Rows.Count == 1)
                {
                    sb.AppendFormat(@"""{0}"": ", fieldName);
                }
                else
                {
                    return;
                }

                foreach (DataRow dataRow in table.Rows)
                {
                    sb.Append("{");
                    foreach (DataColumn dataColumn in table.Columns)
                    {
                        if (dataColumn.DataType == typeof(DataTable))
                        {
                            // A nested table adds its own trailing comma, which the check below
                            // removes when it is the last field.
                            InsertSapElementContent(sb, dataColumn.ColumnName, dataRow[dataColumn]);
                        }
                        else
                        {
                            object formattedFieldValue = FormatValue(dataColumn, dataRow);
                            sb.AppendFormat(@"""{0}"": ""{1}""", dataColumn.ColumnName, HttpUtility.JavaScriptStringEncode(formattedFieldValue.ToString()));
                            sb.Append(",");
                        }
                    }

                    if (sb.ToString().EndsWith(","))
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }

                    sb.Append("},");
                }

                // Drops the comma after the last row.
                if (sb.ToString().EndsWith(","))
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                if (table.Rows.Count > 1)
                {
                    sb.Append("],");
                }
                else if (table.Rows.Count == 1)
                {
                    sb.Append(",");
                }
            }
            else
            {
                if (fieldValue != null)
                {
                    sb.AppendFormat(@"""{0}"": ""{1}"",", fieldName, HttpUtility.JavaScriptStringEncode(fieldValue.ToString()));
                }
            }
        }

        /// <summary>
        /// Converts a value to a string
        /// </summary>
        /// <param name="dc">Source column from which take the type</param>
        /// <param name="dr">Source row with the date value to convert</param>
        /// <returns>Returns the formatted value expected by SAP</returns>
        private object FormatValue(DataColumn dc, DataRow dr)
        {
            object returnValue = dr[dc.ColumnName];
            if (dc.DataType == typeof(byte[]))
            {
                returnValue = System.Convert.ToBase64String((byte[])returnValue);
            }
            else if (dc.DataType == typeof(System.DateTime))
            {
                returnValue = System.Convert.ToString(returnValue, System.Threading.Thread.CurrentThread.CurrentUICulture);
            }
            else
            {
                // A DBNull in an empty field prints as an empty string.
                returnValue = returnValue.ToString();
            }

            return returnValue;
        }
    }
}
