/*
 * Declares a handler that takes request details and returns request details.
 */
using PrireNor.Render.JQuery.Model.ActionProcessors;
using PrireNor.Render.JQuery.Model.Request;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	public interface IActionHandler
	{
		RequestInfo HandleRequest(RequestInfo requestInfo);
	}
}
