using System.Net;
using System.Reflection;

namespace Vision.Web
{
    /// <summary>
    /// Generates and compiles the client proxy of a SOAP web service from its WSDL (the web
    /// application provides the implementation). The generated files go to the given folder and
    /// the path of the generated client configuration comes back through proxyConfigPath.
    /// </summary>
    public interface IProxyGeneratorFacade
    {
        Assembly GenerateFromGuidAndMethodName(string url, string guidInterfaceInstance, string methodName, NetworkCredential credentials,
            string serverName, string projectName, ref string resourceXml, string pathToGeneratedFiles, out string proxyConfigPath,
            bool forceGeneration, string proxyNamespace);

        Assembly GenerateDownloadingResourcesFromGuid(string url, string guidInterfaceInstance, string methodName, NetworkCredential credentials,
            string serverName, string projectName, ref string resourceXml, string pathToGeneratedFiles, out string proxyConfigPath,
            bool forceGeneration, string proxyNamespace, bool downloadResources, object clientCertificate, object headers, IWebProxy webProxy);

        Assembly GenerateDownloadingResources(string url, NetworkCredential credentials,
            string serverName, string projectName, ref string resourceXml, string pathToGeneratedFiles, out string proxyConfigPath,
            bool forceGeneration, string proxyNamespace, bool downloadResources, object clientCertificate, object headers, IWebProxy webProxy);
    }
}
