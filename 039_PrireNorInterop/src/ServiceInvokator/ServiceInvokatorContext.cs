using System.Collections.Generic;
using System.Net;

namespace PrireNor.Interop.ServiceInvokator
{
    public class HttpResult
    {
        public HttpStatusCode HttpStatusCode { get; set; }
        public WebException WebException { get; set; }
    }
    /// <summary>
    /// Holds the inputs for one invocation. RequestValues and ResourceXml are modified in place
    /// during the call, and OutputHeaderValues is filled by the legacy path.
    /// </summary>
    public class ServiceInvokatorContext
    {
        public ServiceInvokatorContext()
        {
            // HttpResult is created here, so it is never null unless a caller replaces it.
            this.HttpResult = new HttpResult();
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }
        /// <summary>
        /// Gets or sets the endpoint URL.
        /// </summary>
        /// <value>The endpoint URL.</value>
        public string EndpointUrl { get; set; }
        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        public string PortName { get; set; }
        /// <summary>
        /// Gets or sets the name of the method.
        /// </summary>
        /// <value>The name of the method.</value>
        public string MethodName { get; set; }
        /// <summary>
        /// Gets or sets the request values.
        /// </summary>
        /// <value>The request values.</value>
        public object[] RequestValues { get; set; }
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password { get; set; }
        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain { get; set; }
        /// <summary>
        /// Gets or sets the request header values.
        /// </summary>
        /// <value>The request header values.</value>
        public object[] RequestHeaderValues { get; set; }
        /// <summary>
        /// Gets or sets the time out.
        /// </summary>
        /// <value>The time out.</value>
        public int TimeOut { get; set; }
        /// <summary>
        /// Gets or sets the threshold time.
        /// </summary>
        /// <value>The threshold time.</value>
        public int ThresholdTime { get; set; }
        /// <summary>
        /// Gets or sets the output header values.
        /// </summary>
        /// <value>The output header values.</value>
        public object[] OutputHeaderValues { get; set; }
        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string ServerName { get; set; }
        /// <summary>
        /// Gets or sets the name of the project.
        /// </summary>
        /// <value>The name of the project.</value>
        public string ProjectName { get; set; }
        /// <summary>
        /// Gets or sets the resource XML.
        /// </summary>
        /// <value>The resource XML.</value>
        public string ResourceXml { get; set; }
        /// <summary>
        /// Gets or sets the input parameters JSON.
        /// </summary>
        /// <value>The input parameters JSON.</value>
        public string InputParamsJSON { get; set; }
        /// <summary>
        /// Gets or sets the name of the rest method.
        /// </summary>
        /// <value>The name of the rest method.</value>
        public string RestMethod { get; set; }
        /// <summary>
        /// Gets or sets the return objects.
        /// </summary>
        /// <value>The return objects.</value>
        public Dictionary<string, object> ReturnObjects { get; set; }
        /// <summary>
        /// Gets or sets the proxy assembly name.
        /// </summary>
        /// <value>The name of the proxy assembly.</value>
        public string ProxyAssembly { get; set; }
        /// <summary>
        /// Gets or sets the Proxy config file.
        /// </summary>
        /// <value>The Proxy config file.</value>
        public string ProxyConfig { get; set; }
        /// <summary>
        /// Gets or sets MaxBufferSize.
        /// </summary>
        /// <value>MaxBufferSize.</value>
        public string MaxBufferSize { get; set; }
        /// <summary>
        /// Gets or sets MaxBufferPoolSize.
        /// </summary>
        /// <value>MaxBufferPoolSize.</value>
        public string MaxBufferPoolSize { get; set; }
        /// <summary>
        /// Gets or sets MaxReceivedMessageSize.
        /// </summary>
        /// <value>MaxReceivedMessageSize.</value>
        public string MaxReceivedMessageSize { get; set; }
        /// <summary>
        /// Gets or sets MaxStringContentLength.
        /// </summary>
        /// <value>MaxStringContentLength.</value>
        public string MaxStringContentLength { get; set; }
        /// <summary>
        /// Gets or sets MaxArrayLength.
        /// </summary>
        /// <value>MaxArrayLength.</value>
        public string MaxArrayLength { get; set; }
        /// <summary>
        /// Gets or sets MaxBytesPerRead.
        /// </summary>
        /// <value>MaxBytesPerRead.</value>
        public string MaxBytesPerRead { get; set; }
        /// <summary>
        /// Gets or sets MaxNameTableCharCount.
        /// </summary>
        /// <value>MaxNameTableCharCount.</value>
        public string MaxNameTableCharCount { get; set; }
        public List<MessageSecuritySettings> MessageSecuritySettings { get; set; }
        public HttpResult HttpResult { get; set; }
        /// <summary>
        /// Gets or sets the full URL.
        /// </summary>
        /// <value>The full URL.</value>
        public string FullUrl { get; set; }
        /// <summary>
        /// Identifier.
        /// </summary>
        public string GuidInterfaceInstance { get; set; }

    }
}
