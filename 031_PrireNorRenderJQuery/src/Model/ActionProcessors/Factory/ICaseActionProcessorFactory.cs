/*
 * Declares a factory that, given request details, produces the factory for each of three case
 * actions: loading a form, saving, and moving next.
 */
using PrireNor.Render.JQuery.Model.ActionProcessors;
using PrireNor.Render.JQuery.Model.ActionProcessors.Factory;
using PrireNor.Render.JQuery.Model.Request;

namespace PrireNor.Render.JQuery.Model.ActionProcessors.Factory
{
	public interface ICaseActionProcessorFactory
	{
		LoadFormActionProcessorFactory CreateLoadFormActionProcessorFactory(RequestInfo requestInfo);

		SaveActionProcessorFactory CreateSaveActionProcessorFactory(RequestInfo requestInfo);

		NextActionProcessorFactory CreateNextActionProcessorFactory(RequestInfo requestInfo);
	}
}
