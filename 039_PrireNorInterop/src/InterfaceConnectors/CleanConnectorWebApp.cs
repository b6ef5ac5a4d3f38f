/*
 * Clears connector data in the connector web app by sending HTTP DELETE requests. A request is
 * sent either directly, through the Remove overloads, or when a cache refresh event carries a
 * clean key. Each overload builds a query dictionary, and CallDeleteService turns it into a URL,
 * sends the request and maps the JSON reply to a ConnectorResponse. Failures go to the event log
 * and produce null instead of an exception.
 */
using PrireNor.Cache;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Interop.InterfaceConnectors.Model;
using PrireNor.Web.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace PrireNor.Interop.InterfaceConnectors
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CleanConnectorWebApp : ICleanConnectorWebApp
    {
        private readonly IEventLogService _eventLogService;

        public CleanConnectorWebApp(IEventLogService eventLogService)
        {
            _eventLogService = eventLogService;
        }

        /// <summary>
        /// Each call adds another handler to the static cache event, so calling it more than once
        /// runs every clean command that many times.
        /// </summary>
        public void RegisterCleanEvent()
        {
            CRemoteCache.ApplicationRefreshEvent += CallCleanConnectorsService;
        }

        public ConnectorResponse RemoveAll()
        {
            var parameters = new Dictionary<string, string>();
            return CallDeleteService(parameters);
        }

        public ConnectorResponse Remove(string project)
        {
            var parameters = new Dictionary<string, string>() { {"project", project } };
            return CallDeleteService(parameters);
        }

        public ConnectorResponse Remove(string project, string connector)
        {
            var parameters = new Dictionary<string, string>() { { "project", project }, { "connector", connector } };
            return CallDeleteService(parameters);
        }

        public ConnectorResponse Remove(string project, string connector, string version)
        {
            var parameters = new Dictionary<string, string>() { { "project", project }, { "connector", connector }, { "version", version } };
            return CallDeleteService(parameters);
        }

        /// <summary>
        /// With no parameters, the base URL is used unchanged. Otherwise the pairs are joined as
        /// key=value with '&amp;'; for example, project "P" and connector "C" give
        /// "?project=P&amp;connector=C".
        /// </summary>
        public ConnectorResponse CallDeleteService(Dictionary<string, string> parameters)
        {
            var url = ConnectorManagerWebApp.URLWEBAPPCONNECTOR;
            if (parameters.Count > 0)
            {
                url += "?" + string.Join("&", parameters.Select(keyValuePair => keyValuePair.Key + "=" + keyValuePair.Value));
            }

            return CallDeleteService(url);
        }

        /// <summary>
        /// This method is virtual, so a subclass can replace the HTTP call. It returns null both
        /// when the request throws and when the response has no stream.
        /// </summary>
        public virtual ConnectorResponse CallDeleteService(string url)
        {
            try
            {
                var request = WebRequest.Create(url);
                request.Method = "DELETE";
                var stream = request.GetResponse().GetResponseStream();
                if (stream != null)
                {
                    var reader = new StreamReader(stream);
                    var stringResponse = reader.ReadToEnd();
                    return MapConnectorResponse(stringResponse);
                }
            }
            catch (Exception ex)
            {
                // Logs the exception type, message and stack trace; the exception is not rethrown,
                // so callers only see a null result.
                _eventLogService.WriteErrorInEventLog(string.Format("Connector error when calling the clean service. {0}:{1}\n{2}",
                    ex.GetType(), ex.Message, ex.StackTrace));
            }

            return null;
        }

        private static ConnectorResponse MapConnectorResponse(string stringResponse)
        {
            var deserializedResponse = JsonConvert.DeserializeAnonymousType(stringResponse, new
            {
                Response = new JObject(),
                Success = false,
                ConnectorStatusCode = 0,
                ErrorMessage = string.Empty
            });

            // The reply's ConnectorStatusCode member becomes HttpStatusCode; the other members
            // keep their names.
            return new ConnectorResponse
            {
                Response = deserializedResponse.Response,
                Success = deserializedResponse.Success,
                HttpStatusCode = deserializedResponse.ConnectorStatusCode,
                ErrorMessage = deserializedResponse.ErrorMessage
            };
        }

        private void CallCleanConnectorsService(string command, string prefix, string key)
        {
            // Only keys under the CONNECTOR prefix that contain the clean marker are handled, and
            // the command argument is never consulted.
            if (prefix == "CONNECTOR" && key.Contains("CLEAN_WEB_APP_CONNECTOR_DATA"))
            {
                var parameters = key.Split('&');
                // The key is split on '&'. One part removes everything, three parts remove one
                // connector version, and any other count is ignored. For example,
                // "CLEAN_WEB_APP_CONNECTOR_DATA&conn&2" leads to Remove("*", "conn", "2"). The
                // responses are discarded.
                switch (parameters.Length)
                {
                    case 1:
                        RemoveAll();
                        break;
                    case 3:
                        RemoveConnector(parameters);
                        break;
                }
            }
        }

        private void RemoveConnector(string[] parameters)
        {
            // The project is fixed to "*", and parts[0], which holds the marker, is skipped.
            string project = "*";
            string connector = parameters[1];
            string version = parameters[2];

            Remove(project, connector, version);
        }
    }
}
