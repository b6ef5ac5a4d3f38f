/*
 * The concrete model: it sends its request through the facade chosen for its context type and
 * stores the facade's answer as its response.
 */
using System;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model
{
    [Serializable]
	public class GeneralModel : AbstractModel
	{
		private static RenderTrace _log = new RenderTrace(typeof(GeneralModel));
		public GeneralModel(ContextType type, Actions action)
		: base(type, action)
		{
		}

		public override void ProcessRequest()
        {
            _log.LogParameters("ProcessRequest");
            // Copies I18nLocale onto RequestInfo, so RequestInfo must already be set.
            // GetModelFacade then throws for unsupported context types before anything is sent.
            this.PreProcessRequest();
			ProcessRequestFacade facade = this.GetModelFacade();
			this.ResponseInfo = facade.ProcessRequest(this.RequestInfo);
			this.PostProcessRequest();
		}
	}
}
