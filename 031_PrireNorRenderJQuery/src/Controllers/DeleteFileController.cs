/*
 * Controller the factory builds for DELETEUSERIMAGE. It keeps all request handling inherited from
 * Controller, but overrides the PostProcessValues hook with an empty body, so this step adds
 * nothing to the context values or the data list and needs no page cache.
 */
using PrireNor.Authentication;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Delete File
    /// </summary>
    internal class DeleteFileController : Controller
    {
        #region For Tracing

        private static RenderTrace log = new RenderTrace(typeof(DeleteFileController));

        #endregion

        #region Constructors

        public DeleteFileController(CCredential credential) : base(credential)
        {
        }

        #endregion

        #region Overide methods

        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, System.Collections.Generic.Dictionary<string, object> contextValues, System.Collections.Generic.List<IValueTO> data, PageCache pageCache)
        {
        }


        #endregion
    }
}
