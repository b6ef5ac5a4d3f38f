/*
 * Helper routines for the data analyzer: a null test that delegates to CSite, and a parser that
 * splits a cache-key query string into a NameValueCollection. It also has lookups between column
 * names and the header text stored in column extended properties, and a character stripper for
 * strings bound for XML. GetSelectedId and GetColumnDisplayName work in opposite directions over
 * the same QueryConsts.ColumnHeaderProperty value.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using PrireNor.WFES.Query;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
    public class DataAnalyzerUtil
    {
        public bool IsNull(Object oValue)
        {
            return CSite.IsNull(oValue);
        }

        /// <summary>
        /// Returns null, not an empty collection, when the key is empty or is only "?". A null key
        /// throws at the first StartsWith.
        /// </summary>
        public NameValueCollection GetNameValueCollectionFromKey(string sCacheKey)
        {
            string queryString = sCacheKey;
            if (queryString.StartsWith("?"))
            {
                queryString = queryString.Remove(0, 1);
            }
            NameValueCollection keyValuesList = null;
            if (queryString != null && queryString.Length > 0)
            {
                keyValuesList = new NameValueCollection();
                ArrayList pairs = null;
                // A query definition holds '&' and '=' inside braces, so everything up to the last
                // '}' is kept whole and only the rest is split. For example,
                // "h_queryDefinition={a&b}&x=1" gives the pair "x=1" followed by the whole
                // definition.
                if (queryString.StartsWith("h_queryDefinition"))
                {
                    int closingBracketPos = queryString.LastIndexOf("}");
                    String queryDefinition = queryString.Substring(0, closingBracketPos + 1);
                    // This assumes one separator character follows the '}'; a key ending at the
                    // '}' has no further pairs.
                    pairs = new ArrayList(closingBracketPos + 2 <= queryString.Length ? queryString.Substring(closingBracketPos + 2).Split('&') : new string[0]);
                    pairs.Add(queryDefinition);
                }
                else
                {
                    pairs = new ArrayList(queryString.Split('&'));
                }

                foreach (string pair in pairs)
                {

                    if (pair.StartsWith("h_queryDefinition"))
                    {
                        // Only the first '=' separates the name, so the definition value keeps any
                        // later '=' characters.
                        int pos = pair.IndexOf("=");
                        string str = pair.Substring(pos + 1);
                        keyValuesList.Add("h_queryDefinition", str);
                    }
                    else
                    {
                        // A pair with more than one '=' splits into three or more parts and is
                        // dropped silently. A bare key gets an empty value, and repeated keys
                        // accumulate as multiple values under one name.
                        string[] key_value = pair.Split('=');
                        if (key_value.Length == 2)
                        {
                            string sKey = key_value[0];
                            string sValue = key_value[1];
                            keyValuesList.Add(sKey, sValue);
                        }
                        else if (key_value.Length == 1)
                        {
                            string sKey = key_value[0];
                            string sValue = "";
                            keyValuesList.Add(sKey, sValue);
                        }

                    }
                }
            }
            return keyValuesList;
        }

        /// <summary>
        /// Returns the name of the first column whose header property equals value. When none
        /// matches, the value itself comes back, so a caller can pass either a header or a column
        /// name.
        /// </summary>
        public string GetSelectedId(DataTable table, string value)
        {
            foreach (DataColumn col in table.Columns)
            {
                if (col.ExtendedProperties[QueryConsts.ColumnHeaderProperty] != null && col.ExtendedProperties[QueryConsts.ColumnHeaderProperty].Equals(value))
                {
                    return col.ToString();
                }
            }
            return value;
        }

        public string GetColumnDisplayName(DataTable table, string columnName)
        {
            // Unknown column names come back unchanged instead of throwing.
            if (!table.Columns.Contains(columnName)) return columnName;
            DataColumn dCol = table.Columns[columnName];
            return GetColumnDisplayName(dCol);
        }

        public string GetColumnDisplayName(DataColumn dCol)
        {
            string retVal = dCol.ColumnName;
            // Columns whose type name starts with "Int" or equals Decimal, Money or Double always
            // show their column name. Other columns show the header property only when it is
            // present and non-empty.
            if (!dCol.DataType.Name.StartsWith("Int") && !dCol.DataType.Name.Equals("Decimal") && !dCol.DataType.Name.Equals("Money") && !dCol.DataType.Name.Equals("Double") && dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty] != null && dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString().Length > 0)
            {
                retVal = dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
            }
            return retVal;
       }

        public static string EscapeXmlChars(string value)
        {
            // Removes, rather than escapes, ampersands, double quotes, apostrophes and angle
            // brackets. Null or empty input gives an empty string, and "a<b & 'c'" becomes "ab
            // c".
            if (string.IsNullOrEmpty(value))
                return "";
            value = value.Replace("&", "").Replace("\"", "").Replace("\'", "").Replace("<", "").Replace(">", "");
            return value;
        }

        /// <summary>
        /// Transform the send dimension in valid name dimension
        /// </summary>
        /// <param name="sDimension"> name dimension</param>
        /// <param name="table">Columnas dentro del cubo</param>
        private String VerifyDimensionName(String sDimension, DataTable table)
        {
            String sRealDimension = String.Empty;
            // A column matches either by its whole name, ignoring case, or, when its name contains
            // '_', by the part after the first '_'. For example, "D_Region" matches "region". The
            // first match wins, and an empty string is returned when nothing matches.
            foreach (DataColumn dc in table.Columns)
            {
                //Compare if the dimension is equals with a column
                if (sDimension.ToUpper() == dc.ColumnName.ToUpper())
                {
                    sRealDimension = dc.ColumnName; break;
                }
                else
                {
                    if (dc.ColumnName.Contains("_") && String.Compare(dc.ColumnName.Substring(dc.ColumnName.IndexOf("_") + 1), sDimension, true, CultureInfo.InvariantCulture) == 0)
                    {
                        sRealDimension = dc.ColumnName; break;
                    }
                }
            }
            return sRealDimension;

        }
    }
}
