/*
 * Base jQuery view wrapper that turns a form control into a JSON object keyed by its control type,
 * holding a "properties" object. GetRenderJquery stores the render context first, because
 * GetControlProperties reads Context for the credential. Subclasses extend both methods. Render
 * serializes the JSON, traces it, and rewrites or strips control characters before writing it to
 * the response.
 */
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using Prirenor.UtilCommon.JSON;
using System.Text.RegularExpressions;
using System.Threading;
using System;
using System.Linq;

namespace PrireNor.Render.JQuery.View.JQuery
{
    public class JqueryControl : ViewControl
    {
        private static RenderTrace _log = new RenderTrace(typeof(JqueryControl));
        /// <summary>
        /// Set on every GetRenderJquery and Render call; the last context used stays on the
        /// instance.
        /// </summary>
        protected RenderContext _context;

        protected RenderContext Context
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
            }
        }

        private string _controlType;
        protected string ControlType
        {
            get
            {
                return _controlType;
            }
            set
            {
                _controlType = value;
            }
        }

        public JqueryControl(BasicControl jsonControl, string controltype) : base(jsonControl)
        {
            _controlType = controltype;
        }

        protected virtual JSONObject GetControlProperties()
        {
            _log.LogParameters("GetControlProperties");

            var properties = new JSONObject();

            // Only RenderControl instances get an id from GuidRender here.
            if (_jsonControl is RenderControl)  properties.put("id", ((RenderControl)_jsonControl).GuidRender);

            CCredential credential = null;

            // Without a model the credential stays null, and FormatUtil is built with null.
            if (Context.Model != null)
            {
                credential = Context.Model.RequestInfo.Credential;
            }

            // Formatting follows the current thread's UI culture, so the same value can render
            // differently on different request threads.
            var formatUtil = new FormatUtil(Thread.CurrentThread.CurrentUICulture, credential);

            if (_jsonControl.Properties != null)
            {
                foreach (var property in _jsonControl.Properties)
                {
                    object jsonValue = null;
                    // Each property value is converted by FormatUtil in the context of the owning
                    // control.
                    jsonValue = formatUtil.GetJSONValue(_jsonControl, property.Value);
                    properties.put(property.Name, jsonValue);
                }
            }

            if (_jsonControl.SearchForms != null && _jsonControl.SearchForms.Count > 0)
            {
                JSONArray searches = new JSONArray();  
                foreach (var searchForm in _jsonControl.SearchForms)
                {
                    JSONObject search = new JSONObject();
                    search.put("id", searchForm.GuidSearchForm);
                    // The default flag is written only when true; a non-default search form has no
                    // "default" key.
                    if (searchForm.DefaultSearchForm)
                    {
                        search.put("default", true);
                    }

                    if (searchForm.Properties != null)
                    {
                        foreach (var property in searchForm.Properties)
                        {
                            object jsonValue = null;
                            // Search form property values are formatted against the owning
                            // control, not against the search form.
                            jsonValue = formatUtil.GetJSONValue(_jsonControl, property.Value);
                            search.put(property.Name, jsonValue);
                        }
                    }

                    searches.put(search);
                }

                properties.put("searchForms", searches);
            }

            return properties;
        }

        public virtual JSONObject GetRenderJquery(RenderContext context)
        {
            _log.LogParameters("GetRenderJquery");
            // Context must be set before GetControlProperties, which reads Context.Model.
            Context = context;
            JSONObject renderOutput = new JSONObject();

            var node = new JSONObject();
            var properties = GetControlProperties();
            node.put("properties", properties);
            // Result shape: {"<controlType>": {"properties": {...}}}, for example {"button":
            // {"properties": {"id": ...}}}.
            renderOutput.put(_controlType, node);

            return renderOutput;
        }

        public override void Render(RenderContext context)
        {
            _log.LogParameters("Render");
            Context = context;
            var renderResult = GetRenderJquery(context).ToString();
            RuntimeStepsTracer.Trace(RenderTracerCategory.JQUERY, renderResult);
            context.WriteResponse(RemoveNewLineCharacter(renderResult));
        }

        /// <summary>
        /// Raw CRLF and LF become the two characters backslash and n, since a .NET replacement
        /// string treats backslash literally, and tabs become four spaces. Any other control
        /// character, such as a lone CR, is then dropped. For example a, CR, LF, b becomes a\nb as
        /// four characters.
        /// </summary>
        private string RemoveNewLineCharacter(string jsonString)
        {
            jsonString = Regex.Replace(jsonString, @"\r\n", @"\n");
            jsonString = Regex.Replace(jsonString, @"\n", @"\n");
            jsonString = Regex.Replace(jsonString, @"\t", @"    ");
            return new string(jsonString.Where(c => !char.IsControl(c)).ToArray());
        }

    }
}
