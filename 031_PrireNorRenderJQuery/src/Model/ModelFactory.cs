/*
 * Builds the model for a request. Every context type and action yields a GeneralModel, with the
 * request attached before it is returned, as ProcessRequest needs.
 */
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Trace;
namespace PrireNor.Render.JQuery.Model
{
	public class ModelFactory
	{
		private static RenderTrace _log = new RenderTrace(typeof(ModelFactory));
		public static AbstractModel getModel(ContextType contextType, Actions action, RequestInfo requestInfo)
		{
			_log.LogParameters("getModel", contextType, action, requestInfo);
			AbstractModel model = new GeneralModel(contextType, action);
			model.RequestInfo = requestInfo;
			_log.LogReturnValue("getModel", model);
			return model;
		}
	}
}
