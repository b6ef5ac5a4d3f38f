/*
 * Carries the parts of an HTTP request: accept and content types, method, URL, body and proxy
 * settings. Headers starts empty and can be filled but not replaced; the two constants are keys
 * for it.
 */
using System.Collections.Generic;

namespace Prirenor.Catalog.Entities
{
	public class RequestParameters
	{
		public const string AuthorizationHeaderItemKey = "Authorization";
		public const string NotificationsHeaderItemKey = "Notify";

		public RequestParameters()
		{
			Headers = new Dictionary<string, string>();
		}

		public string Accept { get; set; }

		public string ContentType { get; set; }

		public RequestMethod RequestMethod { get; set; }

		public string URL { get; set; }

		public Dictionary<string, string> Headers { get; private set; }

		public string RequestData { get; set; }

		public Dictionary<string, string> ProxySettings { get; set; }
	}
}
