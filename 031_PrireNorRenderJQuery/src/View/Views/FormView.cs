/*
 * Renders a form model by storing it on the shared render context and passing that context to the
 * engine that RenderEngineFactory builds for the JQUERY type.
 */
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.View.Views
{
	/// <summary>
	/// Summary description for DetailsView.
	/// </summary>
	internal class FormView: BaseView
	{
		private static RenderTrace _log = new RenderTrace(typeof(FormView));

		public FormView(PrireNorRenderContext context): base(context)
		{

		}

		public override void Render (AbstractModel model) 
		{
			_log.LogParameters("Render");
			
			var context = Context;
			context.Model = model;
			var renderEngine = RenderEngineFactory.GetRenderEngine(RenderEngineType.JQUERY );
			
			renderEngine.Render(context);
		}
	}
}
