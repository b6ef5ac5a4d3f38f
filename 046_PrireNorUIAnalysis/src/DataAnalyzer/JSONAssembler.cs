/*
 * Builds JSON for the data analyzer client: either the whole query DataSet, or the sorted distinct
 * values of one dimension taken from the CASETABLE table. Both paths fetch data through
 * DataAnalyzerInformationManager. For the dimension path, case path and case state ids are turned
 * into display names through DataProcessor before values are collected.
 */
using System;
using System.Collections;
using System.Data;
using Prirenor.UtilCommon.JSON;
using PrireNor.WFES.Query;
using PrireNor.UI.WFBase;
using PrireNor.UI.Util;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
    public class JSONAssembler
    {
        DataAnalyzerUtil _helper;
        public JSONAssembler(DataAnalyzerUtil helper)
        {
            _helper = helper;
        }

        public static JSONObject GetDataSetAsJSON(string sFullKey, PrireNor.UI.WFBase.CSite context)
        {
            DataAnalyzerInformationManager informationManager;

            informationManager = new DataAnalyzerInformationManager();
            return CUtil.DataSetToJSONObject(informationManager.GetDataSet(sFullKey, context));
        }

        public JSONObject GetDataDimensionAsJSON(string sDimension, string sFullKey, PrireNor.UI.WFBase.CSite context)
        {
            DataAnalyzerInformationManager informationManager;

            informationManager = new DataAnalyzerInformationManager();
            DataTable table = informationManager.GetDataSet(sFullKey, context).Tables["CASETABLE"];
            DataProcessor processor = new DataProcessor(new DataAnalyzerUtil());
            // The dimension name is compared with CASEPATH and IDCASESTATE ignoring case, so
            // "casepath" also triggers the replacement.
            if (String.Compare(sDimension, "CASEPATH", true) == 0)
                table = processor.ReplaceCasePathColumn(table);
            if (String.Compare(sDimension, "IDCASESTATE", true) == 0)
                table = processor.ReplaceCaseStateColumn(table);

            JSONObject responseValue = new JSONObject();
            JSONArray dimensionsValues = new JSONArray();
            string colName = sDimension;
            // When no column carries the given name, header properties are searched so a caller
            // can pass a display header. If neither matches, the response has no dimensionValues
            // key.
            if (!table.Columns.Contains(sDimension))
            {
                foreach (DataColumn dc in table.Columns)
                {
                    if (dc.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty) && dc.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString() == sDimension)
                    {
                        colName = dc.ColumnName;
                        break;
                    }
                }
            }
            if (table.Columns.Contains(colName))
            {
                ArrayList distinctValues = new ArrayList();
                foreach (DataRow dr in table.Rows)
                {
                    // Values are compared as strings, and all null cells collapse into one
                    // empty-string entry. Sort uses the default string comparison, so "10" sorts
                    // before "9" and the empty entry comes first.
                    if (!_helper.IsNull(dr[colName]) && !distinctValues.Contains(dr[colName].ToString()))
                    {
                        distinctValues.Add(dr[colName].ToString());
                    }
                    else if (_helper.IsNull(dr[colName]) && !distinctValues.Contains(string.Empty))
                    {
                        distinctValues.Add(string.Empty);
                    }
                }
                distinctValues.Sort();
                foreach (string value in distinctValues)
                {
                    dimensionsValues.put(value);
                }
                responseValue.put("dimensionValues", dimensionsValues);
            }

            return responseValue;
        }
    }
}
