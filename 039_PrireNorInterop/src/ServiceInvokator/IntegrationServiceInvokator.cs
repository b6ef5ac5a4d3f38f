/*
 * Calls a web service operation described by a ServiceInvokatorContext and returns its return
 * value and by-ref outputs as a dictionary. Invoke first sets the process-wide HTTP connection
 * limit once. Then, under one static lock, it gets a proxy assembly and its .config file from the
 * global cache, from base64 data in the context, or from the proxy generator, and patches binding
 * sizes and reader quotas in that .config. Still under the lock, it builds a client channel
 * through a ConfigurationChannelFactory and loads parameter values from JSON. The remote call runs
 * outside the lock, and the channel is closed or aborted afterwards. Proxy assemblies, config
 * paths and parsed configurations are cached per URL, and flag files beside the .config decide
 * which caller rewrites it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Xml;
using PrireNor.Cache;
using Prirenor.DA;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Configuration;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Interop.ExceptionManagement;
using Vision.Web;
using Configuration = System.Configuration.Configuration;
using PrireNor.Interop.ServiceInvokator.Security;
using PrireNor.Interop.ServiceInvokator.SoapMessageInspector;
using PrireNor.Interop.Utils;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Registered as a singleton, so one instance serves every caller. The soapMessages field and
    /// the static lock below are therefore shared by all concurrent invocations.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class IntegrationServiceInvokator : IIntegrationServiceInvokator
    {
        /// <summary>
        /// Receives the SOAP messages captured by the endpoint behavior.
        /// AddMessageInspectorBehavior replaces it with a fresh collection each time a channel
        /// factory is built.
        /// </summary>
        private InspectedSOAPMessages soapMessages = new InspectedSOAPMessages();

        /// <summary>
        /// The service invoker handles every web service call
        /// </summary>
        /// <param name="proxyGeneratorFacade"></param>
        /// <param name="loader"></param>
        /// <param name="businessEnvironmentService"></param>
        /// <param name="proxyUtil"></param>
        public IntegrationServiceInvokator(IProxyGeneratorFacade proxyGeneratorFacade, ILoaderService loader, IBusinessEnvironmentService businessEnvironmentService, IProxyUtil proxyUtil)
        {
            // Collaborators are only stored here; nothing is loaded or generated until Invoke
            // runs.
            _proxyGeneratorFacade = proxyGeneratorFacade;
            _loader = loader;
            _businessEnvironmentService = businessEnvironmentService;
            _proxyUtil = proxyUtil;
        }

        /// <summary>
        /// Serializes proxy loading, client channel creation and parameter loading across all
        /// threads. Only the remote call runs outside it.
        /// </summary>
        private static readonly object Load_ProxyAssembly_AndParameters_LOCK = new object();
        /// <summary>
        /// Used only for its side effect of setting ServicePointManager.DefaultConnectionLimit once
        /// per process. Passing true makes the factory run on a single thread even when several
        /// callers reach Value at the same time.
        /// </summary>
        static readonly Lazy<int> HttpConnectionLimit = new Lazy<int>(() =>
        {
            // Reads the asynchronous case generation setting through the legacy service locator,
            // because the factory is static and has no access to injected services.
            var asyncUsed = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.AsyncCaseGeneration, null, false);
            // Only the exact value "2" selects the HttpConnectionLimit setting. Any other value,
            // including null or blank, falls through to the async work item thread count.
            if (!string.IsNullOrWhiteSpace(asyncUsed) && asyncUsed == "2")
            {
                // Load from configuration
                string limit = CSettingsFactory.Settings["HttpConnectionLimit"];
                // An empty or missing setting falls back to 20 connections.
                if (!string.IsNullOrEmpty(limit))
                {
                    // Convert.ToInt32 throws on non-numeric text. A thread-safe Lazy caches that
                    // exception, so every later Value access rethrows it.
                    ServicePointManager.DefaultConnectionLimit = Convert.ToInt32(limit);
                }
                else
                {
                    // default value  
                    ServicePointManager.DefaultConnectionLimit = 20;
                }
            }
            else
            {
                // Sets the connection limit equal to the number of asynchronous work item threads,
                // which is 4 when MaxThreadsForAsynchWorkitems is not configured.
                ServicePointManager.DefaultConnectionLimit = GetConfiguratedNumberOfThreadsForAsyncWI();
            }

            // The result is never read; a constant is returned only because Lazy needs a value.
            return 1;
        }, true);
        #region IServiceInvokator Members

        /// <summary>
        /// Main process method
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public Dictionary<string, object> Invoke(ServiceInvokatorContext context, bool primitiveArraysContainsElementType)
        {
            // The diagnostic event is tagged with the method name and covers proxy loading,
            // channel creation and the remote call. It is disposed when Invoke returns or throws.
            using (DiagnosticEvent e = new ExternalTime("Service")
                .Define(
                    "ServiceMethodName",
                    context.MethodName))
            {
            // Make a lazy call
            var _ = HttpConnectionLimit.Value;

            // Declared outside the lock so that they can be assigned inside it and still be used
            // by the call and cleanup that follow.
            MethodInfo method;
            IClientChannel clientChannel;

            // Lock the execution of the assembly load to avoid conflicts where two threads are trying 
            // to load the same assembly and one fobids the execution
            lock (Load_ProxyAssembly_AndParameters_LOCK)
            {
                // Rewrites every "#text" key in the input JSON as "{Value}" before the loader sees
                // it.
                var json = context.InputParamsJSON.Replace("#text", "{Value}");
                string proxyConfigPath;
                // Must run before LoadClientInstance, which reads the proxy types and uses the
                // config path this returns.
                var proxyAssembly = LoadProxyAssembly(context, out proxyConfigPath);

                // Finds the service method before RequestValues is loaded two steps later. The
                // method lookup therefore sees whatever RequestValues held when the context
                // arrived.
                clientChannel = LoadClientInstance(context, proxyAssembly, out method, proxyConfigPath);
                // When primitive arrays carry element types, the outer JSON wrapper is removed
                // first; see GetChildJson.
                var innerJSON = GetChildJson(json, primitiveArraysContainsElementType);
                // RequestValues becomes the argument array for the call. Reflection writes by-ref
                // results back into this array, and ProcessReturnValues reads them from it.
                context.RequestValues = _loader.LoadParametersValues(method, innerJSON, primitiveArraysContainsElementType);
            }

            // Once the channel exists, the finally block releases it on every path, including a
            // failed call. Closing the channel also aborts its factory through the Closed handler
            // attached in GetClient.
            try
            {
                // Returns the operation's return value, or throws a validation or invocation
                // exception.
                var retVal = InvokeWebService(context, clientChannel, method);
                return ProcessReturnValues(context, retVal, method);
            }
            finally
            {
                // The channel, and with it its factory, is released after each call.
                ServiceInvokator.CloseOrAbort(clientChannel);
            }
        }
        }

        /// <summary>
        /// Strips one level of object wrapping from the JSON by plain text surgery; no JSON parser
        /// is involved.
        /// </summary>
        private string GetChildJson(string json, bool primitiveArraysContainsElementType)
        {
            // Null or empty input becomes an empty JSON object, so the loader always receives
            // something parseable.
            if (string.IsNullOrEmpty(json))
            {
                return "{}";
            }

            // For example, {"root":{"a":1}} loses everything up to and including the first colon,
            // giving {"a":1}}. The last closing brace is then removed, giving {"a":1}.
            if (primitiveArraysContainsElementType)
            {
                StringBuilder inputJson = new StringBuilder(json.ToString());
                // If the text has no colon, IndexOf returns -1 and nothing is removed at the
                // start.
                inputJson.Remove(0, inputJson.ToString().IndexOf(":") + 1);
                inputJson.Remove(inputJson.ToString().LastIndexOf("}"), 1);
                return inputJson.ToString();
            }
            else
            {
                // Without element types, the JSON is passed on unchanged.
                return json;
            }
        }


        #endregion

        #region private methods

        #region #Region Proxy_Creation
        /// <summary>
        /// Loads or generates the proxy assembly.  
        /// </summary>
        /// <param name="context">Service invocation context.</param>
        /// <returns>Returns proxy assembly.</returns>
        private Assembly LoadProxyAssembly(ServiceInvokatorContext context, out string proxyConfigPath)
        {
            // Guarantees the out value is set even on paths that return early through the cache.
            proxyConfigPath = string.Empty;
            string resourceXml = context.ResourceXml;
            Assembly proxyAssembly = null;

            // Both the assembly and its config path are cached under separate regions keyed by the
            // service URL.
            proxyAssembly = (Assembly)CCacheManager.GlobalCache.GetData("INTPROXYAS", context.Url);
            proxyConfigPath = (string)CCacheManager.GlobalCache.GetData("INTPXYCPTH", context.Url);
            // A cached path whose file has been deleted is treated as missing. A
            // ThreadAbortException in SetOtherVariablesToConfig deletes the config, so this check
            // forces regeneration on the next call.
            if (!File.Exists(proxyConfigPath))
                proxyConfigPath = String.Empty;

            // Regenerates when either the assembly or a usable config path is missing, even if the
            // other one was found in the cache.
            if (proxyAssembly == null || String.IsNullOrEmpty(proxyConfigPath))
            {
                // Generated proxy files are placed under the project's temporary folder.
                string pathToGeneratedFiles = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary, context.ProjectName);

                bool proxyGenerated = false;

                // Any exception from the first two strategies is swallowed, so a failure here
                // silently falls through to the credentialed generation below.
                try
                {
                    // A context that carries base64 proxy metadata is served from that data
                    // instead of contacting the service for its description.
                    if (!string.IsNullOrEmpty(context.ProxyAssembly))
                    {
                        proxyAssembly = GetAssemblyFromMetadata(context, pathToGeneratedFiles, out proxyConfigPath);
                    }
                    else if (string.IsNullOrEmpty(context.UserName) && _proxyUtil.GetWebProxy() == null)
                    {
                        // Generate the proxy anonymously
                        proxyAssembly = _proxyGeneratorFacade.GenerateFromGuidAndMethodName(context.Url, context.GuidInterfaceInstance, context.MethodName, null, context.ServerName, context.ProjectName, ref resourceXml, pathToGeneratedFiles, out proxyConfigPath, false, String.Empty);
                        // Only the anonymous branch sets this flag. The credentialed generation
                        // below therefore runs whenever that branch was not taken or threw.
                        proxyGenerated = true;
                    }
                }
                catch
                {
                    // Ignore exception. The web service will handle the request
                }

                // Proxy generation using WindowUsername and WindowPassword. It is needed if impersonation is used.
                if (!proxyGenerated)
                {
                    // Builds credentials from the context's user, password and domain. These may
                    // be null when no user is configured.
                    var credentials = new NetworkCredential(context.UserName, context.Password, context.Domain);
                    
                    // Downloads the service description with those credentials and the configured
                    // web proxy, and generates the assembly and its .config file.
                    proxyAssembly = _proxyGeneratorFacade.GenerateDownloadingResourcesFromGuid(context.Url, context.GuidInterfaceInstance, context.MethodName,
                        credentials, context.ServerName, context.ProjectName, ref resourceXml, pathToGeneratedFiles, out proxyConfigPath, false, "", true, null, null, _proxyUtil.GetWebProxy());
                }

                // Patches binding limits in the .config file before anything reads it, so the
                // channel factory sees the adjusted values.
                SetOtherVariablesToConfig(context, proxyConfigPath);
                // The generator may update resourceXml through ref, and the result is written back
                // to the context for the caller.
                context.ResourceXml = resourceXml;
                                                                               
                // Caches the result per URL, so later calls for the same URL skip generation until
                // the config file disappears.
                CCacheManager.GlobalCache.Add("INTPROXYAS", context.Url, proxyAssembly);
                CCacheManager.GlobalCache.Add("INTPXYCPTH", context.Url, proxyConfigPath);                

            }

            return proxyAssembly;
        }

        /// <summary>
        /// Loads or generates the proxy assembly using metadata service.
        /// The proxies are deleted when the server restarts  
        /// </summary>
        /// <param name="context">Service invocation context.</param>
        /// <param name="pathToGenerateFiles">Folder to load files.</param>
        /// <returns>Assembly downloaded or loaded from work folder.</returns>
        private Assembly GetAssemblyFromMetadata(ServiceInvokatorContext context, string pathToGenerateFiles, out string proxyConfigPath)
        {
            // Both properties must hold valid base64; otherwise Convert.FromBase64String throws.
            // Such an exception is swallowed by the caller, which then falls back to generation.
            byte[] metadataBytes = Convert.FromBase64String(context.ProxyAssembly);
            byte[] configBytes = Convert.FromBase64String(context.ProxyConfig);

            // The folder, the .dll and the .config all share a name derived from the URL, so each
            // service URL maps to one folder.
            string proxyName = GetWSProxiesFolderName(context.Url);
            string proxyPath = Path.Combine(pathToGenerateFiles, proxyName, string.Format("{0}.dll", proxyName));
            proxyConfigPath = Path.Combine(pathToGenerateFiles, proxyName, string.Format("{0}.config", proxyName));

            if (!Directory.Exists(Path.Combine(pathToGenerateFiles, proxyName)))
            {
                Directory.CreateDirectory(Path.Combine(pathToGenerateFiles, proxyName));
            }

            // In a development environment the files are rewritten on every load, so changed
            // metadata takes effect. Elsewhere existing files are kept and reused.
            bool developmentMode = (_businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT);
            if (developmentMode || !File.Exists(proxyPath))
            {
                WriteMetadataFilesToDisk(metadataBytes, proxyPath);
            }

            if (developmentMode || !File.Exists(proxyConfigPath))
            {
                WriteMetadataFilesToDisk(configBytes, proxyConfigPath);
            }

            // Assembly.LoadFrom loads the file from disk. If the write above failed and no older
            // file exists, the exception comes from here.
            return Assembly.LoadFrom(proxyPath);
        }

        /// <summary>
        /// Writes the metadata on files.
        /// </summary>
        /// <param name="binaryData">Data to be writed.</param>
        /// <param name="outputFileName">File name of the binary metadata.</param>
        private void WriteMetadataFilesToDisk(byte[] binaryData, string outputFileName)
        {
            // Write failures are swallowed, so the caller only sees a problem when the file is
            // later loaded or read.
            try
            {
                // FileMode.Create truncates an existing file, so stale content never remains past
                // the new bytes.
                var outputFile = new FileStream(outputFileName, FileMode.Create, FileAccess.Write);
                outputFile.Write(binaryData, 0, binaryData.Length);
                outputFile.Close();
            }
            catch
            {
                // Unused
            }
        }

        /// <summary>
        /// Process custom variable timeOut
        /// </summary>
        /// <param name="context">Service invocation context.</param>
        /// <param name="configPath">Proxy configuration file path.</param>
        private void SetOtherVariablesToConfig(ServiceInvokatorContext context, string configPath)
        {
            // Two flag files beside the .config coordinate concurrent processes.
            // configprocessing.flag means a rewrite is in progress, and config.flag means the
            // rewrite has already been done.
            string proxyProjectFolder = Path.GetDirectoryName(configPath);
            string verificationFile = Path.Combine(proxyProjectFolder, "config.flag");
            string verificationLockFile = Path.Combine(proxyProjectFolder, "configprocessing.flag");
            bool existLockedFile = false;
            var count = 0;
            // Development mode skips both the waiting and the flag files, and rewrites the config
            // on every call.
            bool developmentMode = (_businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT);
            try
            {
                // Polls every 300 ms while another process holds the lock flag.
                while (File.Exists(verificationLockFile) && !developmentMode)
                {
                    existLockedFile = true;
                    Thread.Sleep(300);
                    count++;
                    // The wait limit is the EntitiesAssemblyGenerationTimeOut setting divided by
                    // 0.3 seconds. For example, a setting of 90 gives 300 polls, about 90 seconds.
                    // Without the setting the limit is 600 polls, about 180 seconds.
                    var maxCont = CSettingsFactory.Settings["EntitiesAssemblyGenerationTimeOut"] != null ? Convert.ToInt32(Convert.ToInt32(CSettingsFactory.Settings["EntitiesAssemblyGenerationTimeOut"]) / 0.3) : 600;
                    if (count > maxCont)
                    {
                        // Gives up with an exception when the lock flag outlives the limit.
                        throw new ApplicationException(
                            string.Format(
                                "The file {0} has been locked for more than 3 minutes, something is wrong. Please delete the temporary folder and restart the applicacion",
                                verificationLockFile));
                    }
                }

                // A caller that had to wait does not rewrite the file, because the other holder is
                // assumed to have done it. The rewrite also needs no done flag and an existing
                // config, except in development mode.
                if ((!existLockedFile && !File.Exists(verificationFile) && File.Exists(configPath)) || developmentMode)
                {
                    if (!developmentMode)
                    {
                        // Creates the lock flag and then the done flag before editing. A
                        // concurrent caller either waits on the lock or sees the done flag and
                        // skips.
                        FileStream file = System.IO.File.Create(verificationLockFile);
                        file.WriteByte((byte)1);
                        file.Flush();
                        file.Close();

                        FileStream file2 = File.Create(verificationFile);
                        file2.WriteByte((byte)1);
                        file2.Flush();
                        file2.Close();
                    }

                    // Settings take precedence over the context's values for each limit.
                    var maxBufferSize = CSettingsFactory.Settings["ServiceBindingMaxBufferSize"];
                    var maxBufferPoolSize = CSettingsFactory.Settings["ServiceBindingMaxBufferPoolSize"];
                    var maxReceivedMessageSize =
                        CSettingsFactory.Settings["ServiceBindingMaxReceivedMessageSize"];
                    var maxStringContentLength =
                        CSettingsFactory.Settings["ServiceBindingReaderQuotasMaxStringContentLength"];
                    var maxArrayLength =
                        CSettingsFactory.Settings["ServiceBindingReaderQuotasMaxArrayLength"];
                    var maxBytesPerRead =
                        CSettingsFactory.Settings["ServiceBindingReaderQuotasMaxBytesPerRead"];
                    var maxNameTableCharCount =
                        CSettingsFactory.Settings["ServiceBindingReaderQuotasMaxNameTableCharCount"];

                    // True only when none of the seven settings is configured. Missing attributes
                    // and readerQuotas elements are then created from the context values. If any
                    // setting exists, only attributes already present are changed.
                    bool createParameters = maxBufferSize == null
                                     && maxBufferPoolSize == null
                                     && maxReceivedMessageSize == null
                                     && maxStringContentLength == null
                                     && maxArrayLength == null
                                     && maxBytesPerRead == null
                                     && maxNameTableCharCount == null;

                    // Each limit not set in configuration falls back to the context's value, which
                    // may itself be null or empty and is then skipped.
                    maxBufferSize = maxBufferSize ?? context.MaxBufferSize;
                    maxBufferPoolSize = maxBufferPoolSize ?? context.MaxBufferPoolSize;
                    maxReceivedMessageSize = maxReceivedMessageSize ?? context.MaxReceivedMessageSize;
                    maxStringContentLength = maxStringContentLength ?? context.MaxStringContentLength;
                    maxArrayLength = maxArrayLength ?? context.MaxArrayLength;
                    maxBytesPerRead = maxBytesPerRead ?? context.MaxBytesPerRead;
                    maxNameTableCharCount = maxNameTableCharCount ?? context.MaxNameTableCharCount;

                    var serviceConfig = new XmlDocument();
                    serviceConfig.Load(configPath);
                    // Stays false unless an attribute value actually changes or a new attribute is
                    // added, so an unchanged file is not saved.
                    bool overrideConfigFile = false;

                    SetCustomVariablesToServiceConfig(serviceConfig, maxStringContentLength, maxArrayLength, maxBytesPerRead,
                        maxNameTableCharCount, maxReceivedMessageSize, maxBufferSize, maxBufferPoolSize, createParameters, ref overrideConfigFile);

                    if (overrideConfigFile)
                    {
                        serviceConfig.Save(configPath);
                    }

                    // The lock flag is removed only after a successful save, releasing any waiting
                    // callers. The done flag stays, so later calls skip the rewrite.
                    if (File.Exists(verificationLockFile))
                    {
                        File.Delete(verificationLockFile);
                    }
                }
            }

            catch (ThreadAbortException)
            {
                //To discart service generation exception
                File.Delete(configPath);
            }
        }

        /// <summary>
        /// Walks configuration/system.serviceModel/bindings, then each binding-type element such as
        /// basicHttpBinding or customBinding, then each named binding under it, and applies the
        /// limits that the binding type supports.
        /// </summary>
        private void SetCustomVariablesToServiceConfig(XmlDocument serviceConfig, string maxStringContentLength,
            string maxArrayLength, string maxBytesPerRead, string maxNameTableCharCount,
            string maxReceivedMessageSize, string maxBufferSize, string maxBufferPoolSize,
            bool createParameters, ref bool overrideConfigFile)
        {
            XmlNodeList bindingsItems = serviceConfig.SelectNodes(
                "configuration/system.serviceModel/bindings");

            if (bindingsItems != null && bindingsItems.Count > 0)
            {
                foreach (XmlNode bindingConfigs in bindingsItems)
                {
                    // bindingItem is the binding-type element; its name decides which attributes
                    // are valid for the bindings beneath it.
                    foreach (XmlNode bindingItem in bindingConfigs.ChildNodes)
                    {
                        foreach (XmlNode binding in bindingItem.ChildNodes)
                        {
                            XmlNode bindingNode = binding;
                            if (bindingNode != null)
                            {
                                // A standard binding takes size limits as attributes on itself. A
                                // custom binding takes them on its httpTransport child.
                                // BindingContainsAttribute and CustomBindingContainsAttribute pick
                                // between the two.
                                if (!string.IsNullOrEmpty(maxBufferSize) &&
                                    this.BindingContainsAttribute(bindingNode,
                                        "maxBufferSize"))
                                {
                                    this.ChangeOrCreateConfigAttribute(serviceConfig, bindingNode,
                                        "maxBufferSize", maxBufferSize, createParameters,
                                        ref overrideConfigFile);
                                }
                                else if (!string.IsNullOrEmpty(maxBufferSize) &&
                                         this.CustomBindingContainsAttribute(bindingNode,
                                             "httpTransport", "maxBufferSize"))
                                {
                                    this.ChangeOrCreateConfigAttribute(serviceConfig,
                                        bindingNode.SelectSingleNode("httpTransport"),
                                        "maxBufferSize", maxBufferSize, createParameters,
                                        ref overrideConfigFile);
                                }


                                if (!string.IsNullOrEmpty(maxBufferPoolSize) &&
                                    this.BindingContainsAttribute(bindingNode,
                                        "maxBufferPoolSize"))
                                {
                                    this.ChangeOrCreateConfigAttribute(serviceConfig, bindingNode,
                                        "maxBufferPoolSize", maxBufferPoolSize, createParameters,
                                        ref overrideConfigFile);
                                }
                                else if (!string.IsNullOrEmpty(maxBufferPoolSize) &&
                                         this.CustomBindingContainsAttribute(bindingNode,
                                             "httpTransport", "maxBufferPoolSize"))
                                {
                                    this.ChangeOrCreateConfigAttribute(serviceConfig,
                                        bindingNode.SelectSingleNode("httpTransport"),
                                        "maxBufferPoolSize", maxBufferPoolSize, createParameters,
                                        ref overrideConfigFile);
                                }


                                if (!string.IsNullOrEmpty(maxReceivedMessageSize) &&
                                    this.BindingContainsAttribute(bindingNode,
                                        "maxReceivedMessageSize"))
                                {
                                    this.ChangeOrCreateConfigAttribute(serviceConfig, bindingNode,
                                        "maxReceivedMessageSize", maxReceivedMessageSize,
                                        createParameters,
                                        ref overrideConfigFile);
                                }
                                else if (!string.IsNullOrEmpty(maxReceivedMessageSize) &&
                                         this.CustomBindingContainsAttribute(bindingNode,
                                             "httpTransport", "maxReceivedMessageSize"))
                                {
                                    this.ChangeOrCreateConfigAttribute(serviceConfig,
                                        bindingNode.SelectSingleNode("httpTransport"),
                                        "maxReceivedMessageSize", maxReceivedMessageSize,
                                        createParameters,
                                        ref overrideConfigFile);
                                }


                                // Reader quotas are processed when at least one of the four quota
                                // values is non-empty.
                                if (!string.IsNullOrEmpty(maxStringContentLength) ||
                                    !string.IsNullOrEmpty(maxArrayLength) ||
                                    !string.IsNullOrEmpty(maxBytesPerRead) ||
                                    !string.IsNullOrEmpty(maxNameTableCharCount))
                                {
                                    // Looks for readerQuotas directly under the binding first, as
                                    // on standard bindings, and then under textMessageEncoding, as
                                    // on custom bindings.
                                    XmlNodeList readerQuotasNodes = binding.SelectNodes("readerQuotas");

                                    if (readerQuotasNodes.Count == 0)
                                    {
                                        readerQuotasNodes =
                                            binding.SelectNodes("textMessageEncoding/readerQuotas");
                                    }

                                    // An empty readerQuotas element is only added when no setting
                                    // was configured, and only for basicHttpBinding or
                                    // customBinding sections. The quota values are then set on it
                                    // as new attributes.
                                    if ((readerQuotasNodes.Count == 0) && createParameters &&
                                        bindingItem.Name.Contains("basicHttpBinding"))
                                    {
                                        XmlElement child = serviceConfig.CreateElement("readerQuotas");

                                        binding.AppendChild(child);
                                        readerQuotasNodes = binding.SelectNodes("readerQuotas");
                                    }
                                    else if ((readerQuotasNodes.Count == 0) && createParameters &&
                                             bindingItem.Name.Contains("customBinding"))
                                    {
                                        // For custom bindings the new element goes under
                                        // textMessageEncoding, which this code expects to exist.
                                        XmlNode textMesagedEncoding =
                                            binding.SelectSingleNode("textMessageEncoding");
                                        XmlElement child = serviceConfig.CreateElement("readerQuotas");
                                        textMesagedEncoding.AppendChild(child);

                                        readerQuotasNodes =
                                            binding.SelectNodes("textMessageEncoding/readerQuotas");
                                    }

                                    // Each non-empty quota is written to every readerQuotas
                                    // element found, creating the attribute when createParameters
                                    // allows it.
                                    foreach (XmlNode nodeSettings in readerQuotasNodes)
                                    {
                                        if (!String.IsNullOrEmpty(maxStringContentLength))
                                        {
                                            this.ChangeOrCreateConfigAttribute(serviceConfig,
                                                nodeSettings, "maxStringContentLength",
                                                maxStringContentLength, createParameters,
                                                ref overrideConfigFile);
                                        }
                                        if (!String.IsNullOrEmpty(maxArrayLength))
                                        {
                                            this.ChangeOrCreateConfigAttribute(serviceConfig,
                                                nodeSettings, "maxArrayLength", maxArrayLength,
                                                createParameters,
                                                ref overrideConfigFile);
                                        }
                                        if (!String.IsNullOrEmpty(maxBytesPerRead))
                                        {
                                            this.ChangeOrCreateConfigAttribute(serviceConfig,
                                                nodeSettings, "maxBytesPerRead", maxBytesPerRead,
                                                createParameters,
                                                ref overrideConfigFile);
                                        }
                                        if (!String.IsNullOrEmpty(maxNameTableCharCount))
                                        {
                                            this.ChangeOrCreateConfigAttribute(serviceConfig,
                                                nodeSettings, "maxNameTableCharCount",
                                                maxNameTableCharCount, createParameters,
                                                ref overrideConfigFile);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the parent element name starts with customBinding, the binding
        /// has an httpTransport child, the requested sub-item is httpTransport, and the attribute
        /// is one of the three size limits.
        /// </summary>
        private bool CustomBindingContainsAttribute(XmlNode bindingNode, string subItemName,
            string attribute)
        {
            bool result = false;
            string bindingType = bindingNode.ParentNode != null
                ? bindingNode.ParentNode.Name
                : string.Empty;
            // The attribute names below act only as an allow-list; every case performs the same
            // httpTransport check.
            if (bindingType.StartsWith("customBinding") && attribute != null)
            {
                switch (attribute)
                {
                    case "maxBufferSize":
                        {
                            XmlNodeList nodesList = bindingNode.SelectNodes("httpTransport");
                            if (nodesList != null && nodesList.Count > 0)
                            {
                                result = subItemName.Equals("httpTransport");
                            }
                            break;
                        }
                    case "maxBufferPoolSize":
                        {
                            XmlNodeList nodesList = bindingNode.SelectNodes("httpTransport");
                            if (nodesList != null && nodesList.Count > 0)
                            {
                                result = subItemName.Equals("httpTransport");
                            }
                            break;
                        }
                    case "maxReceivedMessageSize":
                        {
                            XmlNodeList nodesList = bindingNode.SelectNodes("httpTransport");
                            if (nodesList != null && nodesList.Count > 0)
                            {
                                result = subItemName.Equals("httpTransport");
                            }
                            break;
                        }
                }
            }
            return result;
        }

        /// <summary>
        /// Decides from the parent element's name prefix whether a standard binding type accepts
        /// the attribute directly. Any other attribute name returns false.
        /// </summary>
        private bool BindingContainsAttribute(XmlNode bindingNode, string attribute)
        {
            bool result = false;
            string bindingType = bindingNode.ParentNode != null
                ? bindingNode.ParentNode.Name
                : string.Empty;

            if (attribute != null)
            {
                switch (attribute)
                {
                    // Any binding-type name beginning with "net" matches here, as do basicHttp,
                    // webHttpBinding and udp. wsHttpBinding returns false for this attribute.
                    case "maxBufferSize":
                        {
                            //"BasicHttpBinding", "NetTcpBinding", "NetNamedPipeBinding", "WebHttpBinding", "NetHttpBinding", "NetUdpBinding" 
                            result = (bindingType.StartsWith("basicHttp") || bindingType.StartsWith("net") ||
                                    bindingType.StartsWith("webHttpBinding") ||
                                    bindingType.StartsWith("netHttp") ||
                                    bindingType.StartsWith("udp"));
                            break;
                        }
                    // Adds the "ws" prefix, so wsHttpBinding accepts maxBufferPoolSize.
                    // customBinding matches none of the prefixes and is handled by
                    // CustomBindingContainsAttribute.
                    case "maxBufferPoolSize":
                        {
                            //"BasicHttpBinding", "WsHttpBinding", "NetTcpBinding", "NetNamedPipeBinding", 
                            // "WebHttpBinding", "NetMsmqBinding", "NetHttpBinding", "NetUdpBinding"
                            result = (bindingType.StartsWith("basicHttp") ||
                                      bindingType.StartsWith("netMsmqBinding") || bindingType.StartsWith("net") ||
                                      bindingType.StartsWith("webHttpBinding") ||
                                      bindingType.StartsWith("ws") || bindingType.StartsWith("netHttp") ||
                                      bindingType.StartsWith("udp"));
                            break;
                        }
                    // Same prefix set as maxBufferPoolSize. For example, wsHttpBinding returns
                    // true here but false for maxBufferSize.
                    case "maxReceivedMessageSize":
                        {
                            //"BasicHttpBinding", "WsHttpBinding", "NetTcpBinding", "NetNamedPipeBinding", 
                            // "WebHttpBinding", "NetMsmqBinding", "NetHttpBinding", "NetUdpBinding"
                            result = (bindingType.StartsWith("basicHttp") ||
                                      bindingType.StartsWith("netMsmqBinding") || bindingType.StartsWith("net") ||
                                      bindingType.StartsWith("webHttpBinding") ||
                                      bindingType.StartsWith("ws") || bindingType.StartsWith("netHttp") ||
                                      bindingType.StartsWith("udp"));
                            break;
                        }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets overrideConfigFile whenever the document changes, so the caller knows to save it.
        /// </summary>
        private void ChangeOrCreateConfigAttribute(XmlDocument document, XmlNode node, string attributeName,
            String value, bool createParameter, ref bool overrideConfigFile)
        {
            if (node.Attributes != null)
            {
                var existingAttribute = node.Attributes[attributeName];

                // An existing attribute is rewritten only when its text differs, using an ordinal
                // comparison. For example, "65536" against "65536" leaves the flag untouched.
                if (existingAttribute != null)
                {
                    if (!existingAttribute.Value.Equals(value))
                    {
                        existingAttribute.Value = value;
                        overrideConfigFile = true;
                    }
                }
                else
                {
                    // A missing attribute is only added when creation is allowed. Otherwise the
                    // binding keeps its default for that limit.
                    if (createParameter)
                    {
                        XmlAttribute newAttribute = document.CreateAttribute(attributeName);
                        newAttribute.Value = value;
                        node.Attributes.Append(newAttribute);
                        overrideConfigFile = true;
                    }
                }
            }
        }

        #endregion
        #region #Region Client_Channel_Creation

        /// <summary>
        /// Loads the client instance.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="proxyAssembly">The proxy assembly.</param>
        /// <param name="method">The method.</param>
        /// <returns></returns>
        private IClientChannel LoadClientInstance(ServiceInvokatorContext context, Assembly proxyAssembly, out MethodInfo method, string proxyConfigPath)
        {
            // The generated channel type is the first type in the proxy assembly that implements
            // IClientChannel. Its service contract is taken as the first interface it implements
            // from the same namespace.
            var clientChannelType =
                proxyAssembly.GetTypes().First(t => t.GetInterface("IClientChannel") == typeof(IClientChannel));
            var contractType =
                clientChannelType.GetInterfaces().First(i => i.Namespace == clientChannelType.Namespace);

            // Method lookup uses the contract interface, not the channel type, so only service
            // operations are found.
            method = GetServiceMethod(context, contractType, context.MethodName);

            if (method == null)
            {
                // A method name absent from the contract ends the call here, before any channel
                // factory is created.
                throw new MethodNotFoundException(BaseApplicationException.ENumberError.e735,
                    string.Format(CResources.GetResourceString("CWebService_MethodNotFound", "Method {0} not found"),
                        context.MethodName));
            }

            // Builds an expression that calls the generic GetClient closed over IClientChannel
            // with null placeholder arguments. It is passed, with the generated channel type and
            // this instance, to UtilCommons.MakeGenericDelegate, and the returned delegate is
            // invoked with the real context, contract type and config path.
            return UtilCommons.MakeGenericDelegate<GetClientDelegate>(
                Expression.Lambda<Action>(
                    Expression.Call(Expression.Constant(this, typeof(IntegrationServiceInvokator)),
                        typeof(IntegrationServiceInvokator)
                            .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance|BindingFlags.DeclaredOnly)
                            .Single(m => m.Name == "GetClient" && m.IsGenericMethodDefinition && !m.IsStatic && m.GetGenericArguments().Length == 1 && m.GetParameters().Length == 3 && m.ReturnType == m.GetGenericArguments()[0] && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(ServiceInvokatorContext), typeof(Type), typeof(string) }))
                            .MakeGenericMethod(typeof(IClientChannel)),
                        Expression.Constant(null, typeof(ServiceInvokatorContext)),
                        Expression.Constant(null, typeof(Type)),
                        Expression.Constant(null, typeof(string)))),
                new[] { clientChannelType },
                this).Invoke(context, contractType, proxyConfigPath);
        }

        /// <summary>
        /// Resolves the operation by name, and by argument types when argument values are present.
        /// Dots are removed from the name first, so "Get.Data" looks up "GetData".
        /// </summary>
        private MethodInfo GetServiceMethod(ServiceInvokatorContext context, Type contractType, string methodName)
        {
            MethodInfo method = null;
            object[] values = context.RequestValues;

            methodName = methodName.Replace(".", "");
            if (values != null) //method with params
            {
                var types = new Type[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] is String)
                    {
                        var paramType = Convert.ToString(values[i]);
                        // A string value carrying the "--Type-->" marker names a parameter type
                        // instead of holding a value. The nine characters after the start are
                        // skipped, so "--Type-->System.String" yields type System.String and the
                        // argument becomes null.
                        if (paramType.IndexOf("--Type-->") >= 0)
                        {
                            var type = paramType.Substring(9);
                            // Type.GetType returns null for names it cannot resolve, and the typed
                            // lookup below then fails.
                            types[i] = Type.GetType(type);
                            values[i] = null;
                        }
                        else
                        {
                            types[i] = values[i].GetType();
                        }
                    }
                    else
                    {
                        types[i] = values[i].GetType();
                    }
                }

                // Any failure of the typed lookup, such as an unresolved type, is swallowed, and
                // the name-only lookup below is used instead.
                try
                {
                    method = contractType.GetMethod(methodName, types);
                }
                catch
                {
                    //Nothing to do
                }
            }

            // The name-only lookup throws AmbiguousMatchException when the contract has overloads
            // with that name.
            if (method == null)
            {
                //Look for the proper operation
                method = contractType.GetMethod(methodName);
            }

            return method;
        }

        /// <summary>
        /// Creates a configured channel for the contract, with credentials, certificate validation,
        /// message capture and timeout applied. The factory's lifetime is tied to the channel.
        /// </summary>
        private T GetClient<T>(ServiceInvokatorContext context, Type contractType, string proxyConfigPath) where T : IClientChannel
        {
            // First throws if the contract interface has no ServiceContract attribute. The
            // attribute's ConfigurationName is what GetEndpoint matches in the .config.
            var contractAttribute =
                contractType.GetCustomAttributes(typeof(ServiceContractAttribute), false).First() as
                    ServiceContractAttribute;
            // The parsed configuration is cached per URL under its own region, so later calls for
            // that URL reuse it rather than reopening the file.
            var serviceModelSectionGroupConfiguration =
                CCacheManager.GlobalCache.GetData("INTPROXYCF", context.Url) as System.Configuration.Configuration;

            if (serviceModelSectionGroupConfiguration == null)
            {
                // Opens the proxy's .config as a standalone configuration so its
                // system.serviceModel section can be read without touching the application's own
                // config.
                serviceModelSectionGroupConfiguration = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap { ExeConfigFilename = proxyConfigPath },
                    ConfigurationUserLevel.None);
                CCacheManager.GlobalCache.Add("INTPROXYCF", context.Url, serviceModelSectionGroupConfiguration);
            }

            var serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(serviceModelSectionGroupConfiguration);

            // The factory is built from the endpoint name chosen by GetEndpoint. When the
            // endpoint's address was overridden there, the factory uses that address.
            var channelFactory =
                new ConfigurationChannelFactory<T>(GetEndpoint(contractAttribute, serviceModelSectionGroup, context.PortName).Name,
                    serviceModelSectionGroupConfiguration,
                    null);

            SetMessageSecuritySettings(context, channelFactory);

            // Service certificates are validated by chain trust.
            channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;

            // Attaches a behavior that records the SOAP messages exchanged through this factory.
            this.AddMessageInspectorBehavior(channelFactory);

            var client = channelFactory.CreateChannel();
            ICommunicationObject factory = channelFactory;
            // Closing the channel aborts the factory, which is how the finally block in Invoke
            // also releases the factory.
            client.Closed += delegate { factory.Abort(); };
            // TimeOut is read as seconds; for example, 30 gives a 30-second operation timeout.
            client.OperationTimeout = TimeSpan.FromSeconds(context.TimeOut);

            return client;
        }

        private void AddMessageInspectorBehavior<T>(ConfigurationChannelFactory<T> channelFactory)
        {
           // Replaces the shared collection, so it holds messages from the most recently built
           // factory.
           soapMessages = new InspectedSOAPMessages();
           var insectorBehavior = new CapturingEndpointBehavior(this.soapMessages);
           channelFactory.Endpoint.Behaviors.Add(insectorBehavior);
        }

        private void SetMessageSecuritySettings<T>(ServiceInvokatorContext context, ConfigurationChannelFactory<T> channelFactory) where T : IClientChannel
        {
            // The first setting of either type wins. Its user name and password become the
            // factory's user name credentials.
            var messageSecuritySettings = context.MessageSecuritySettings.Find(s => s.Type == "SecureConversationHeaderToken" || s.Type == "BasicHttpAuthentication");

            if (messageSecuritySettings != null)
            {
                if (messageSecuritySettings.Type == "BasicHttpAuthentication")
                {
                    // Only the HTTP Basic setting also switches the binding's transport security;
                    // a secure conversation token leaves the binding as configured.
                    ConfigureHttpBasicAuthentication(context, channelFactory, messageSecuritySettings.UserName);
                }

                channelFactory.Credentials.UserName.UserName = messageSecuritySettings.UserName;
                channelFactory.Credentials.UserName.Password = messageSecuritySettings.Password;
            }
            else
            {
                // Without a matching setting, the context's own user name drives both the binding
                // change and the credentials.
                ConfigureHttpBasicAuthentication(context, channelFactory, context.UserName);

                channelFactory.Credentials.UserName.UserName = context.UserName;
                channelFactory.Credentials.UserName.Password = context.Password;
            }
        }

        private ChannelEndpointElement GetEndpoint(ServiceContractAttribute contractAttribute, ServiceModelSectionGroup serviceModelSectionGroup, string portName)
        {
            // First throws InvalidOperationException when no endpoint matches the contract. That
            // throw happens before the try below, so it is not rewrapped.
            var endpoint =
                serviceModelSectionGroup.Client.Endpoints.OfType<ChannelEndpointElement>().First(
                    e => e.Contract == contractAttribute.ConfigurationName);

            // A port name starting with "http" is used as the endpoint address. Any other port
            // name selects the endpoint with that name.
            if (!String.IsNullOrEmpty(portName))
            {
                try
                {
                    //Address was given
                    if (portName.StartsWith("http"))
                    {
                        endpoint.Address = new Uri(portName);
                    }
                    else
                    {
                        endpoint =
                           serviceModelSectionGroup.Client.Endpoints.OfType<ChannelEndpointElement>().First(
                               e => e.Name == portName);
                    }

                }
                catch
                {
                    // Any failure, such as a malformed address or an unknown endpoint name, is
                    // reported as a missing port.
                    throw new ApplicationException(String.Format("Web Service Port '{0}' not found", portName));
                }
            }

            return endpoint;
        }

        /// <summary>
        /// Adjusts the binding for HTTP Basic authentication and the configured web proxy. The
        /// branch depends on whether the endpoint uses a BasicHttpBinding or a CustomBinding.
        /// </summary>
        private void ConfigureHttpBasicAuthentication<T>(ServiceInvokatorContext context,
            ConfigurationChannelFactory<T> channelFactory, string userName)
        {
            var binding = channelFactory.Endpoint.Binding as BasicHttpBinding;

            if (binding != null)
            {
                // A BasicHttpBinding is only changed when a user name exists and the binding has
                // no security at all. A binding already configured for security keeps its
                // settings, and no web proxy is applied to it here.
                if (!String.IsNullOrEmpty(userName) && binding.Security.Mode == BasicHttpSecurityMode.None &&
                    binding.Security.Transport.ClientCredentialType == HttpClientCredentialType.None)
                {
                    binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;

                    //Set the proxy data only at runtime
                    var proxyData = _proxyUtil.GetWebProxy();

                    // The web proxy is used unless the service host matches an entry in the
                    // proxy's bypass list.
                    if (proxyData != null && proxyData.Address != null && !ContainsByPassAddressList(proxyData.BypassArrayList, context.Url))
                    {
                        binding.ProxyAddress = new Uri(proxyData.Address.ToString());
                        binding.UseDefaultWebProxy = false;
                        binding.BypassProxyOnLocal = false;
                    }
                }
            }
            else
            {
                var customBinding = channelFactory.Endpoint.Binding as CustomBinding;
                if (customBinding != null)
                {
                    var transportBindingElement = customBinding.Elements.Find<HttpTransportBindingElement>();

                    //Correction for IIS KeepAlive behaviour, keepAlive should be false always
                    if (transportBindingElement != null)
                    {
                        // Keep-alive is turned off for every custom binding that has an HTTP
                        // transport, whether or not a user name is given.
                        transportBindingElement.KeepAliveEnabled = false;
                    }

                    var proxyData = _proxyUtil.GetWebProxy();

                    // For custom bindings the web proxy is applied regardless of the user name,
                    // with anonymous proxy authentication as the starting point.
                    if (transportBindingElement != null && proxyData != null && proxyData.Address != null && !ContainsByPassAddressList(proxyData.BypassArrayList, context.Url))
                    {
                        transportBindingElement.UseDefaultWebProxy = false;
                        transportBindingElement.ProxyAddress = new Uri(proxyData.Address.ToString());
                        transportBindingElement.BypassProxyOnLocal = false;
                        transportBindingElement.ProxyAuthenticationScheme = AuthenticationSchemes.Anonymous;
                    }

                    if (!String.IsNullOrEmpty(userName))
                    {
                        if (transportBindingElement != null)
                        {
                            // Basic authentication is set on both target and proxy only when both
                            // are still anonymous. A scheme already chosen in the config is kept.
                            if (transportBindingElement.AuthenticationScheme == AuthenticationSchemes.Anonymous &&
                                transportBindingElement.ProxyAuthenticationScheme == AuthenticationSchemes.Anonymous)
                            {
                                transportBindingElement.AuthenticationScheme = AuthenticationSchemes.Basic;
                                transportBindingElement.ProxyAuthenticationScheme = AuthenticationSchemes.Basic;
                            }
                        }
                        else
                        {
                            // Falls back to the configuration element type when no runtime HTTP
                            // transport element is found.
                            HttpTransportElement alternateTransportBindingElement = customBinding.Elements.Find<HttpTransportElement>();
                            if (alternateTransportBindingElement != null)
                            {
                                alternateTransportBindingElement.AuthenticationScheme = AuthenticationSchemes.Basic;
                                alternateTransportBindingElement.ProxyAuthenticationScheme = AuthenticationSchemes.Basic;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region #Region Service_Invocation

        /// <summary>
        /// Invokes the web service.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="clientChannel">The client channel.</param>
        /// <param name="method">The method.</param>
        /// <returns></returns>
        private object InvokeWebService(ServiceInvokatorContext context, IClientChannel clientChannel, MethodInfo method)
        {
            try
            {
                // The first setting of either type decides how credentials go on the wire. Basic
                // uses an HTTP Authorization header, and PlainHeaderToken uses a SOAP security
                // header.
                var credentials = context.MessageSecuritySettings.Find(s => s.Type == "PlainHeaderToken" || s.Type == "BasicHttpAuthentication");

                // Start and end times are recorded around the call for the interface error logger.
                // The end time is recorded in finally, so failures are timed too.
                InterfaceErrorLogger.SetStartTime(context.Url, method.Name);

                if (credentials != null)
                {
                    // The scope binds OperationContext.Current to this channel, so the header or
                    // property added below applies only to calls made inside it.
                    using (new OperationContextScope(clientChannel))
                    {
                        if (credentials.Type == "BasicHttpAuthentication")
                        {
                            var requestMessage = new HttpRequestMessageProperty();
                            // The header is "Basic " followed by base64 of user:password in ASCII.
                            // For example, user "a" and password "b" give "Basic YTpi".
                            requestMessage.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials.UserName + ":" + credentials.Password));
                            OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = requestMessage;
                        }
                        else
                        {
                            OperationContext.Current.OutgoingMessageHeaders.Add(new SoapSecurityHeader("UsernameToken-49", credentials.UserName, credentials.Password));
                        }

                        // Reflection copies by-ref and out results back into RequestValues, where
                        // ProcessReturnValues reads them.
                        var result = method.Invoke(clientChannel, context.RequestValues);
                        return result;
                    }
                }
                else
                {
                    var result = method.Invoke(clientChannel, context.RequestValues);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // method.Invoke wraps service exceptions in TargetInvocationException, so a
                // timeout is checked on the exception and on its direct inner exception. Both
                // checks use exact type equality, so WebException subclasses are not treated as
                // timeouts.
                if (ex.GetType() == typeof(WebException) && ((WebException)ex).Status == WebExceptionStatus.Timeout ||
                    ex.InnerException != null &&
                    ex.InnerException.GetType() == typeof(WebException) &&
                    ((WebException)ex.InnerException).Status == WebExceptionStatus.Timeout)
                {
                    // Timeouts become a validation exception with a fixed message.
                    throw new CValidationException(BaseApplicationException.ENumberError.e764,
                        CResources.GetResourceString("CWebService_WebServiceInvocationTimedOut", "The operation has timed out"),
                        false);
                }

                // Every other failure is rethrown with the URL, method name and the chained
                // messages, and keeps the original exception as inner.
                throw new WebServiceInvocationException(BaseApplicationException.ENumberError.e764,
                    string.Format(
                        CResources.GetResourceString("CWebService_WebServiceInvocationException",
                            "Error invoking web service: Url: {0}, Method: {1} Error: {2}"),
                        context.Url, method.Name, ExtractInnerExceptionMessages(ex)),
                    ex);
            }
            finally
            {
                InterfaceErrorLogger.SetEndTime(context.ThresholdTime);
            }
        }
        #endregion
        /// <summary>
        /// Concatenates the messages of the whole inner exception chain. For example, an outer "A"
        /// with inner "B" gives "A \r\nB \r\n".
        /// </summary>
        private string ExtractInnerExceptionMessages(Exception ex)
        {
            string errorMessages = string.Empty;
            while (ex != null)
            {
                errorMessages = errorMessages + ex.Message + " \r\n";
                ex = ex.InnerException;
            }
            return errorMessages;
        }

        #region #Region Response_Management
        /// <summary>
        /// Processes the return values, change the WSContext values as by-ref parameters set by the web service 
        /// </summary>
        /// <param name="context">data context.</param>
        /// <param name="retVal">WebService method result.</param>
        /// <param name="method">service method to execute</param>
        /// <returns>Output parameters of the service method.</returns>
        private Dictionary<String, object> ProcessReturnValues(ServiceInvokatorContext context, object retVal, MethodInfo method)
        {
            // After the call, RequestValues holds the by-ref results written back by reflection.
            object[] values = context.RequestValues;
            ParameterInfo[] methodParameters = method.GetParameters();

            var responseParameters = new Dictionary<string, object>();

            // Both branches add the key, so "ReturnValue" is always present, possibly with a null
            // value.
            if (retVal != null || methodParameters.Length != 0)
                responseParameters.Add("ReturnValue", retVal);
            else
                responseParameters.Add("ReturnValue", null);

            if (values != null)
            {
                // Indexes values by parameter position, so RequestValues must line up with the
                // method's parameters.
                for (int i = 0; i < methodParameters.Length; i++)
                {
                    // Only out and by-ref parameters are returned, under their declared names.
                    if (methodParameters[i].IsOut || methodParameters[i].ParameterType.IsByRef)
                    {
                        responseParameters.Add(methodParameters[i].Name, values[i]);
                    }
                }
            }

            // Stored on the context as well as returned, so either can be read by the caller.
            context.ReturnObjects = responseParameters;
            return responseParameters;
        }
        #endregion

        #region "Auxiliary methods"

        /// <summary>
        /// Returns the WS folder name
        /// </summary>
        /// <param name="url">WS location</param>
        /// <returns></returns>
        private string GetWSProxiesFolderName(string url)
        {
            var urlBuilder = new StringBuilder(url);
            // Backslashes are normalized first, so UNC-style or mixed separators are split the
            // same way.
            urlBuilder.Replace(@"\", "/");

            if (urlBuilder.ToString().StartsWith("http://") || urlBuilder.ToString().StartsWith("https://"))
            {
                urlBuilder.Replace("http://", "");
                urlBuilder.Replace("https://", "");
            }

            // Requires a slash after the host; a URL without one makes IndexOf return -1 and
            // Substring throw.
            string urlServer = urlBuilder.ToString().Substring(0, urlBuilder.ToString().IndexOf(@"/"));
            // Takes everything from the last slash onward, including the slash itself, which later
            // becomes an underscore.
            string plusUrlServer = urlBuilder.ToString().Substring(urlBuilder.ToString().LastIndexOf(@"/"),
                urlBuilder.Length - urlBuilder.ToString().LastIndexOf(@"/"));
            urlBuilder = new StringBuilder(urlServer + plusUrlServer);
            // Removes dots and characters not allowed in file names; slashes become underscores.
            urlBuilder.Replace(".", "");
            urlBuilder.Replace("/", "_");
            urlBuilder.Replace(":", "");
            urlBuilder.Replace("*", "");
            urlBuilder.Replace("?", "");
            urlBuilder.Replace(@"""", "");
            urlBuilder.Replace("<", "");
            urlBuilder.Replace(">", "");
            urlBuilder.Replace("|", "");
            urlBuilder.Replace("-", "");
            urlBuilder.Replace("=", "");

            return urlBuilder.ToString();
        }

        /// <summary>
        /// Falls back to 4 when the setting is absent.
        /// </summary>
        private static int GetConfiguratedNumberOfThreadsForAsyncWI()
        {
            return CSettingsFactory.GetValue("MaxThreadsForAsynchWorkitems", 4);
        }

        #endregion

        #region Private

        /// <summary>
        /// Matches bypass entries as plain substrings of the URL host. For example, the entry
        /// "local" matches the host "api.local". The URL must be absolute, or the Uri constructor
        /// throws.
        /// </summary>
        private bool ContainsByPassAddressList(ArrayList byPassArrayList, string contextUrl)
        {
            var uri = new Uri(contextUrl);
            foreach (var item in byPassArrayList)
            {
                if (uri.Host.Contains(item.ToString())) return true;
            }
         return false;
        }

        #endregion

        #region #Regions Private_Members
        /// <summary>
        /// Injected collaborators; this instance never replaces them after construction.
        /// </summary>
        private IProxyGeneratorFacade _proxyGeneratorFacade;
        private ILoaderService _loader;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private IProxyUtil _proxyUtil;

        /// <summary>
        /// Signature of the delegate built in LoadClientInstance to call GetClient for the
        /// generated channel type.
        /// </summary>
        private delegate IClientChannel GetClientDelegate(ServiceInvokatorContext context, Type contractType, string proxyConfigPath);
        #endregion
        #endregion
    }
}
