/*
 * The three public entry points differ only in which flags they forward to Generate. Generate
 * derives a folder and file names from the url, then, under one process-wide lock, either reuses
 * the files already compiled or rebuilds them. A rebuild takes the metadata from the held
 * resourceXml through Read, or from the service through Download, hands it back serialized by
 * Write and passes it to Compile, which writes the config file and the assembly. Passing the
 * returned resourceXml back in lets later calls skip the download.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Discovery;
using System.Xml;
using System.Xml.Schema;
using Prirenor.Injection.Attributes;
using WsdlDescription = System.Web.Services.Description.ServiceDescription;

namespace Vision.Web
{
    /// <summary>
    /// Builds the WCF client proxy of a SOAP service (as svcutil does): reads the WSDL and the
    /// schemas it references, generates the contract, channel and client with
    /// ServiceContractGenerator, writes the endpoints and bindings to the proxy's config file and
    /// compiles the code. The files go to pathToGeneratedFiles/&lt;name of the url&gt;/; the
    /// metadata read comes back in resourceXml (a WS-MetadataExchange set), and a resourceXml
    /// already held is used instead of downloading the WSDL again.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ProxyGeneratorFacade : IProxyGeneratorFacade
    {
        /// <summary>
        /// Static, so generation and loading for every url are serialized across all instances, and
        /// two callers never write the same folder at once.
        /// </summary>
        private static readonly object GenerationLock = new object();

        public Assembly GenerateFromGuidAndMethodName(string url, string guidInterfaceInstance, string methodName, NetworkCredential credentials,
            string serverName, string projectName, ref string resourceXml, string pathToGeneratedFiles, out string proxyConfigPath,
            bool forceGeneration, string proxyNamespace)
        {
            // Resources are always resolved on this path, and no web proxy is used.
            return Generate(url, credentials, ref resourceXml, pathToGeneratedFiles, out proxyConfigPath, forceGeneration, proxyNamespace, true, null);
        }

        public Assembly GenerateDownloadingResourcesFromGuid(string url, string guidInterfaceInstance, string methodName, NetworkCredential credentials,
            string serverName, string projectName, ref string resourceXml, string pathToGeneratedFiles, out string proxyConfigPath,
            bool forceGeneration, string proxyNamespace, bool downloadResources, object clientCertificate, object headers, IWebProxy webProxy)
        {
            return Generate(url, credentials, ref resourceXml, pathToGeneratedFiles, out proxyConfigPath, forceGeneration, proxyNamespace, downloadResources, webProxy);
        }

        public Assembly GenerateDownloadingResources(string url, NetworkCredential credentials,
            string serverName, string projectName, ref string resourceXml, string pathToGeneratedFiles, out string proxyConfigPath,
            bool forceGeneration, string proxyNamespace, bool downloadResources, object clientCertificate, object headers, IWebProxy webProxy)
        {
            return Generate(url, credentials, ref resourceXml, pathToGeneratedFiles, out proxyConfigPath, forceGeneration, proxyNamespace, downloadResources, webProxy);
        }

        private static Assembly Generate(string url, NetworkCredential credentials, ref string resourceXml, string pathToGeneratedFiles,
            out string proxyConfigPath, bool forceGeneration, string proxyNamespace, bool downloadResources, IWebProxy webProxy)
        {
            var name = "WCF" + Regex.Replace(url, "[^A-Za-z0-9]", "_");
            var folder = Path.Combine(pathToGeneratedFiles, name);
            var assemblyPath = Path.Combine(folder, name + ".dll");
            proxyConfigPath = Path.Combine(folder, name + ".config");

            lock (GenerationLock)
            {
                // Cached files are reused only when there is no force flag, resourceXml is held,
                // and both the dll and the config exist. A held resourceXml is read even when
                // forcing, so forcing recompiles from the stored metadata and does not fetch it
                // again.
                if (forceGeneration || string.IsNullOrEmpty(resourceXml) || !File.Exists(assemblyPath) || !File.Exists(proxyConfigPath))
                {
                    var metadata = string.IsNullOrEmpty(resourceXml) ? Download(url, credentials, webProxy, downloadResources) : Read(resourceXml);
                    // resourceXml is a ref parameter and is replaced before Compile runs, so the
                    // caller holds the new metadata even if compiling then throws.
                    resourceXml = Write(metadata);
                    Directory.CreateDirectory(folder);
                    Compile(metadata, proxyNamespace, assemblyPath, proxyConfigPath);
                }

                // Loaded from its bytes, so a proxy generated again for the same url is not the
                // assembly loaded before from that path.
                return Assembly.Load(File.ReadAllBytes(assemblyPath));
            }
        }

        private static MetadataSet Download(string url, NetworkCredential credentials, IWebProxy webProxy, bool downloadResources)
        {
            var discovery = new DiscoveryClientProtocol { Credentials = credentials };
            if (webProxy != null)
            {
                discovery.Proxy = webProxy;
            }

            var wsdlUrl = Regex.IsMatch(url, @"(\?wsdl|\.wsdl)$", RegexOptions.IgnoreCase) ? url : url + "?wsdl";
            discovery.DiscoverAny(wsdlUrl);
            if (downloadResources)
            {
                // ResolveAll fetches the documents that the first one references, so their WSDLs
                // and schemas also appear in discovery.Documents; without it, only what
                // DiscoverAny fetched is converted.
                discovery.ResolveAll();
            }

            var metadata = new MetadataSet();
            // The schemas embedded in each WSDL become sections of their own, next to standalone
            // schema documents; documents of any other kind are left out.
            foreach (var document in discovery.Documents.Values)
            {
                var description = document as WsdlDescription;
                if (description != null)
                {
                    metadata.MetadataSections.Add(MetadataSection.CreateFromServiceDescription(description));
                    foreach (XmlSchema schema in description.Types.Schemas)
                    {
                        metadata.MetadataSections.Add(MetadataSection.CreateFromSchema(schema));
                    }
                }
                else if (document is XmlSchema)
                {
                    metadata.MetadataSections.Add(MetadataSection.CreateFromSchema((XmlSchema)document));
                }
            }

            return metadata;
        }

        private static void Compile(MetadataSet metadata, string proxyNamespace, string assemblyPath, string configPath)
        {
            var importer = new WsdlImporter(metadata);
            var contracts = importer.ImportAllContracts();
            var endpoints = importer.ImportAllEndpoints();
            // Importer errors reach the message only when no contract came out; with at least one
            // contract they are not reported.
            if (contracts.Count == 0)
            {
                throw new InvalidOperationException("The service description holds no contract: " + string.Join(" ", importer.Errors.Select(e => e.Message)));
            }

            // A fresh, empty configuration is written every time, so endpoints and bindings from
            // an earlier generation for this url do not remain next to the new ones.
            File.WriteAllText(configPath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration />");
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = configPath }, ConfigurationUserLevel.None);
            var unit = new CodeCompileUnit();
            var generator = new ServiceContractGenerator(unit, configuration)
            {
                Options = ServiceContractGenerationOptions.ClientClass | ServiceContractGenerationOptions.ChannelInterface
            };
            if (!string.IsNullOrEmpty(proxyNamespace))
            {
                // The "*" key maps every target namespace of the metadata to this one CLR
                // namespace.
                generator.NamespaceMappings.Add("*", proxyNamespace);
            }

            foreach (var contract in contracts)
            {
                generator.GenerateServiceContractType(contract);
            }

            foreach (var endpoint in endpoints)
            {
                ChannelEndpointElement element;
                // The returned element is not kept here; the call also records the endpoint and
                // its binding in configuration, and configuration.Save writes them to the file.
                generator.GenerateServiceEndpoint(endpoint, out element);
            }

            configuration.Save();

            // The proxy is compiled against these four framework assemblies only and written
            // straight to assemblyPath.
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Xml.dll", "System.Runtime.Serialization.dll", "System.ServiceModel.dll" }, assemblyPath);
            using (var provider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                var results = provider.CompileAssemblyFromDom(parameters, unit);
                if (results.Errors.HasErrors)
                {
                    // Only errors go into the message; warnings are filtered out.
                    throw new InvalidOperationException("The proxy does not compile: " + string.Join(" ", results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ErrorText)));
                }
            }
        }

        private static MetadataSet Read(string resourceXml)
        {
            using (var reader = XmlReader.Create(new StringReader(resourceXml)))
            {
                // Reverses Write: the WS-MetadataExchange XML is read back into the sections
                // Compile imports.
                return MetadataSet.ReadFrom(reader);
            }
        }

        private static string Write(MetadataSet metadata)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text))
            {
                metadata.WriteTo(writer);
            }

            return text.ToString();
        }
    }
}
