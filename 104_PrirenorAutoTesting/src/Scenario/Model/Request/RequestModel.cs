namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    using System;
    using System.Net;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Represents a request
    /// </summary>
    internal class RequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestModel"/> class.
        /// </summary>
        /// <param name="host">The host</param>
        /// <param name="request">The request</param>
        /// <param name="cookie">The cookie</param>
        public RequestModel(string host, ScenarioSectionModel request, CookieContainer cookie)
            : this(host, request, cookie, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestModel"/> class.
        /// </summary>
        /// <param name="host">The host</param>
        /// <param name="request">The request</param>
        /// <param name="cookie">The cookie</param>
        /// <param name="timeout">The request timeout time</param>
        public RequestModel(string host, ScenarioSectionModel request, CookieContainer cookie, int timeout)
        {
            // Host, request and cookie container are fixed for the life of the model; only Timeout
            // can change afterwards.
            Host = host;
            ScenarioRequest = request;
            // The container is held by reference, so cookies added by one request are visible to
            // every model sharing it.
            Cookie = cookie;
            // The three-argument constructor passes 0 here, so a timeout of 0 marks a request
            // built without one.
            Timeout = timeout;
        }

        /// <summary>
        /// Gets the host
        /// </summary>
        public string Host { get; private set; }

        /// <summary>
        /// Gets the scenario request
        /// </summary>
        public ScenarioSectionModel ScenarioRequest { get; private set; }

        /// <summary>
        /// Gets the cookie
        /// </summary>
        public CookieContainer Cookie { get; private set; }

        /// <summary>
        /// Gets or sets the requests timeout
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns>A string representation of this model</returns>
        public override string ToString()
        {
            // Only the scenario section is serialized; host, cookies and timeout are left out.
            // Enums are written as camel-case text.
            var strReceptionRequest = JsonConvert.SerializeObject(ScenarioRequest, new StringEnumConverter() { CamelCaseText = true });
            return strReceptionRequest;
        }
    }
}
