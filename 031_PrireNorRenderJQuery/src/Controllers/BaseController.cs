/*
 * Abstract contract for request handlers: ProcessRequest builds a model from the render context,
 * RenderResult writes that model out, and Context holds an HttpContext assigned from outside.
 */
using System.Web;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Controllers
{
    public abstract class BaseController
    {
        private HttpContext _context;

        public abstract AbstractModel ProcessRequest(PrireNorRenderContext renderContext);

        public abstract void RenderResult(PrireNorRenderContext renderContext, AbstractModel model);

        public HttpContext Context
        {
            get { return _context; }
            set { _context = value; }
        }
    }
}
