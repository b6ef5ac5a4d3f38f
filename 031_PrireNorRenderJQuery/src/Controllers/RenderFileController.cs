/*
 * Serves file content requests. It reuses ProcessPropertyController's preparation of context
 * values, but checks the p_fileid request parameter first. It renders the model through the
 * file-content view instead of the default view. ProcessData rejects an id that is neither blank,
 * a long nor a GUID, then defers to the base processing.
 */
using System;
using System.Collections.Specialized;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View.Views;

namespace PrireNor.Render.JQuery.Controllers
{
    internal class RenderFileController : ProcessPropertyController
    {
        private static Trace.RenderTrace log = new Trace.RenderTrace(typeof(RenderFileController));

        public RenderFileController(Authentication.CCredential credential)
            : base(credential)
        {
        }

        public override void RenderResult(PrireNorRenderContext renderContext, AbstractModel model)
        {
            log.LogParameters("RenderResult", renderContext, model);

            // ViewFactory picks the file-content view for this context, and that view renders the
            // model.
            ViewFactory.GetRenderFileContentView(renderContext).Render(model);
        }

        protected override AbstractModel ProcessData(PrireNorRenderContext renderContext, Actions action, NameValueCollection requestParams)
        {
            // SECURITY: Validate HTTP Request to avoid malicious entries
            string parameter = requestParams["p_fileid"];

            // The check throws before the base processing runs, so an invalid id never reaches
            // model processing.
            if (!IsParameterValid(parameter))
            {
                throw new ArgumentException("Invalid value for p_fileid parameter: " + parameter);
            }

            return base.ProcessData(renderContext, action, requestParams);
        }

        /// <summary>
        /// Determines whether [is parameter valid] [the specified parameter].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c> if [is parameter valid] [the specified parameter]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsParameterValid(string parameter)
        {
            long validLongParameter;
            Guid validGuidParameter;
            // Blank or missing values pass, as do "42" (a long) and a GUID string; "42.5" and
            // "abc" fail all three tests.
            return string.IsNullOrWhiteSpace(parameter) || long.TryParse(parameter, out validLongParameter) || Guid.TryParse(parameter, out validGuidParameter);
        }
    }
}
