/*
 * Carries the parsed action alongside the request info and HTTP context that the base handler
 * model holds, so later steps can branch on which metadata-file operation was requested.
 */
using System.Web;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Controller;

namespace PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Model
{
	public class MetadataFileHandlerModel : BaseHandlerModel
	{
		private MetadataFileHandlerActions _action;

		public MetadataFileHandlerActions Action
		{
			get { return _action; }
			set { _action = value; }
		}

		public MetadataFileHandlerModel(BaseRequestInfo requestInfo, HttpContext context,
																		  MetadataFileHandlerActions action)
			: base(requestInfo, context)
		{
			_action = action;
		}
	}
}
