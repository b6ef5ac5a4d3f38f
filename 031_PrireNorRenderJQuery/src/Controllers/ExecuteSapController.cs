/*
 * Controller the factory builds for EXECUTESAP. All request handling but PostProcessValues comes
 * from Controller; that override traces its inputs and refuses a missing page cache.
 */
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Execute SAP
    /// </summary>
    internal class ExecuteSapController : Controller
    {
        #region For Tracing
        private static RenderTrace log = new RenderTrace(typeof(RefreshControlController));
        #endregion

        #region Constructors

        public ExecuteSapController(CCredential credential)
            : base(credential)
        {
        }

        #endregion

        #region Overide methods

        /// <summary>
        /// No keys are added to contextValues and the data list is not changed; the hook ends once
        /// the check passes.
        /// </summary>
        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, List<IValueTO> data, PageCache pageCache)
        {
            // Traces action, context, values and data, without the page cache.
            log.LogParameters("PostProcessValues", action, renderContext, contextValues, data);
            // Complete Values
            if (pageCache == null)
            {
                // Processing stops here with BaseException when pageCache is null.
                throw new BaseException("Invalid Page Cache");
            }
        }


        #endregion
    }
}
