/*
 * Chooses a service implementation for a control room. When no version is given, a temporary
 * AaeService_11_3 logs in and asks the server for its version, and that token is handed on. Only
 * "A2019" selects AaeService_a2019; any other value gets AaeService_11_3.
 */
using Prirenor.Commons.Clients.RPA.AAE.Model;
using System.Net;

namespace Prirenor.Commons.Clients.RPA.AAE
{
	public class AutomationFactory
	{
		public static AaeService GetInstance(ControlRoom connection, string version = null, WebProxy webProxy = null)
		{

			var token = "";
			if (version == null)
			{
				var service = new AaeService_11_3(connection.BaseAddress, null, null, webProxy);
				token = service.Authenticate(connection);

				version = service.QueryVersion(token);
			}



			AaeService aaeService;
			if (version == "A2019")
			{
				aaeService = new AaeService_a2019(connection.BaseAddress, version, token, webProxy);
			}
			else
			{
				aaeService = new AaeService_11_3(connection.BaseAddress, version, token, webProxy);

			}

			return aaeService;
		}
	}
}
