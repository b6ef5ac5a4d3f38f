/*
 * Holds a file's variables and work item template name read from JSON; properties that are null
 * are left out when serializing.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE
{
	[ExcludeFromCodeCoverage]
	public class FileContent
	{

		[JsonProperty(PropertyName = "variables", NullValueHandling = NullValueHandling.Ignore)]
		public Variable[] Variables { get; set; }
		[JsonProperty(PropertyName = "workItemTemplateName", NullValueHandling = NullValueHandling.Ignore)]
		public string workItemTemplateName {get; set; }
	}
}
