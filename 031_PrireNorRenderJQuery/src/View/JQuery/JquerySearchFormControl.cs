/*
 * Renders a search form as a page-style form node. Its properties hold the search form id, its
 * formatted properties and a "columns" array describing each result column. Validations, buttons,
 * transitions and cache data come from JqueryPageControl. Each column requires displayName,
 * dataType and xpath. allowDecimals, numDecimals and showTime are added only when the property
 * exists and has a non-null value.
 */
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using Prirenor.UtilCommon.JSON;
using System.Threading;

namespace PrireNor.Render.JQuery.View.JQuery
{
    internal class JquerySearchFormControl : JqueryPageControl
    {
        private static RenderTrace _log = new RenderTrace(typeof(JqueryPageControl));

        public JquerySearchFormControl(BasicControl jsonControl, string controlType)
            : base(jsonControl, controlType, "form")
        {
        }

        protected override JSONObject GetControlProperties()
        {
            _log.LogParameters("GetControlProperties");
            var properties = new JSONObject();

            var searchForm = (SearchForm)_jsonControl;
            properties.put("id", searchForm.GuidSearchForm);

            CCredential credential = null;

            // Unlike the base, this checks RequestInfo for null before reading the credential.
            if (_context.Model != null && _context.Model.RequestInfo != null)
            {
                credential = _context.Model.RequestInfo.Credential;
            }

            var formatUtil = new FormatUtil(Thread.CurrentThread.CurrentUICulture, credential);

            // searchForm and _jsonControl are the same object, so this null check covers the loop
            // over _jsonControl.Properties.
            if (searchForm.Properties != null)
            {
                foreach (var property in _jsonControl.Properties)
                {
                    object jsonValue = null;
                    jsonValue = formatUtil.GetJSONValue(_jsonControl, property.Value);
                    properties.put(property.Name, jsonValue);
                }
            }

            var columns = new JSONArray();
            // The first three column properties are read without null checks. A result missing one
            // throws, whereas the optional properties below are checked.
            foreach (BasicControl result in searchForm.Results)
            {
                var column = new JSONObject();
                column.put("caption", result.GetControlProperty("displayName").Value.ToString());
                // dataType is sent as an integer through Convert.ToInt32; for example a stored "3"
                // becomes 3.
                column.put("dataType", System.Convert.ToInt32(result.GetControlProperty("dataType").Value));
                column.put("xpath", result.GetControlProperty("xpath").Value.ToString());

                var allowDecimals = result.GetControlProperty("allowDecimals");
                if (allowDecimals != null)
                {
                    var allowDecimalValue = allowDecimals.Value;
                    if (allowDecimalValue != null)
                        column.put("allowDecimals", System.Convert.ToBoolean(allowDecimalValue));
                }

                var numDecimals = result.GetControlProperty("numDecimals");
                if (numDecimals != null)
                {
                    var decimalValue = numDecimals.Value;
                    if (decimalValue != null)
                        column.put("numDecimals", System.Convert.ToInt32(decimalValue));
                }

                var showTime = result.GetControlProperty("showTime");
                if (showTime != null)
                {
                    var showTimeValue = showTime.Value;
                    if (showTimeValue != null)
                        column.put("showTime", System.Convert.ToBoolean(showTimeValue));
                }

                columns.put(column);
            }

            // Replaces nothing from the base: these properties come entirely from this override,
            // so the base's RenderControl id and searchForms list are not produced.
            properties.put("columns", columns);

            _log.LogReturnValue("GetControlProperties", properties);
            return properties;
        }
    }
}
