/*
 * Turns a list of ad-hoc data schema properties into one attribute response.
 */
using System.Collections.Generic;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
	public interface ILiveProcessAttributeService
	{
		AttributeResponseVO ProcessAttributes(IList<AdhocDataSchemaProperty> attributes);
	}
}
