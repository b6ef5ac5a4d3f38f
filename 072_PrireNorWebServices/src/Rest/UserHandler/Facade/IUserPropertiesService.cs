/*
 * Declares a single operation that returns a template as an ExcelStream.
 */
using Prirenor.Web.RestServices.Framework.ValueObjects;

namespace PrireNor.Web.Services.Rest.UserHandler.Facade
{
	public interface IUserPropertiesService
	{
		ExcelStream GetTemplate();
	}
}
