using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;

namespace PrireNor.Render.JQuery.Model.Response.Ajax
{
	/// <summary> 
	/// This class is used to build an ResponseValueInfo with all 
	/// attributes configured for it
	/// </summary>
	internal class AjaxResponseBuilder : AbstractResponseBuilder
	{
		/// <summary> 
		/// Constructor.
		/// </summary>
		/// <param name="requestInfo"></param>
		public AjaxResponseBuilder(RequestInfo requestInfo) : base(requestInfo)
		{
		}

		/// <summary> 
		/// This method build a ResponseInfo
		/// </summary>
		public override void  Build()
		{
			// Order matters: BuildResponseInfo must create ResponseInfo before BuildContext and
			// BuildValue write into it.
			_log.LogParameters("Build");
			this.BuildResponseInfo();
			this.BuildContext();
			this.BuildValue();
		}

		/// <summary> 
		/// This method build the context
		/// </summary>
		protected virtual void BuildContext (){}

		/// <summary> 
		/// Builds the Response Value
		/// </summary>
		protected virtual void BuildValue()
		{
			_log.LogParameters("BuildValue");
			((ResponseValueInfo)this.ResponseInfo).Value = null;
		}

		/// <summary> 
		/// Builds the Response Value
		/// </summary>
		protected virtual void BuildResponseInfo()
		{
			_log.LogParameters("BuildResponseInfo");
			this.ResponseInfo = new ResponseValueInfo();
		}
		private static PrireNor.Render.JQuery.Trace.RenderTrace _log = new PrireNor.Render.JQuery.Trace.RenderTrace(typeof(ResponseBuilderFactory));
	}
}
