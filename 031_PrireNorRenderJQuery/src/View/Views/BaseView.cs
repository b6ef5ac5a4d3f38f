/*
 * Base class for views. It keeps the render context passed to its constructor and exposes that
 * context's request, response and session, so each subclass only implements Render to write a
 * model to the response.
 */
using System.Web;

namespace PrireNor.Render.JQuery.View.Views
{
	public abstract class BaseView
	{
		#region Properties
		private PrireNorRenderContext _context;

		public  PrireNorRenderContext  Context
		{
			get { return _context; }
		}	

		public HttpRequest Request
		{
			get	{ return _context.Request; }
		}

		public HttpResponse Response
		{
			get	{ return _context.Response; }
		}

		public System.Web.SessionState.HttpSessionState Session
		{
			get	{ return _context.Session; }
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="context"></param>
		public BaseView( PrireNorRenderContext context )
		{
			_context = context;
		}
	    
		public abstract void Render( PrireNor.Render.JQuery.Model.AbstractModel model );
	}
}
