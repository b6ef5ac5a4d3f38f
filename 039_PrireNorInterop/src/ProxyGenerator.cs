/*
 * Generates a SOAP client assembly for a web service from its WSDL and compiles it to disk when no
 * assembly exists yet. BuildProxy checks a cache entry and the output DLL. Under a lock it then
 * fetches the WSDL, retrying with a "?wsdl" suffix, resolves imported documents and schemas into
 * the shared static ServiceDescriptionImporter, and writes the generated C# to sourceName.cs. That
 * file is then compiled into sourceName.dll after its base class and "System…" string members are
 * rewritten. The importer is static and replaced on each generation, so generations depend on the
 * gateway lock not to overlap. A separate method, generateProxySourceCode, produces source by
 * running an external WSDL tool with a parameter file.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Xml;
using System.Xml.Schema;
using PrireNor.Cache;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Defs;
using PrireNor.Interop.ExceptionManagement;
using PrireNor.Interop.Utils;
using Microsoft.CSharp;
using Polly;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop
{
    /// <summary>
    /// Singleton accessed through Instance, although all generation state lives in static fields.
    /// </summary>
    public sealed class ProxyGenerator
    {
        /// <summary>
        /// Guards only the creation of the singleton.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Serializes proxy generation, which also protects the shared static importer.
        /// </summary>
        private static object gateway = new Object();

        /// <summary>
        /// volatile so that the unlocked null check in Instance sees a fully constructed object.
        /// </summary>
        private static volatile ProxyGenerator instance;
        /// <summary>
        /// Replaced with a new importer in each generateSourceCodeProxy call and filled by
        /// CheckForImports, so the two methods share it during one generation.
        /// </summary>
        private static ServiceDescriptionImporter sdi = null;

        private ProxyGenerator()
        {
        }

        public static ProxyGenerator Instance
        {
            get
            {
                // Double-checked: the lock is taken only while no instance exists, and the check
                // is repeated inside it.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ProxyGenerator();
                    }
                }
                return instance;
            }
        }

        public void BuildProxy(string libPath, string wsdlPath, string proxyPath, string sourceName,
            string url, string userName, string password, string domain, bool isCustomObject)
        {
            //Key has been created in Cache to avoid the generation of the proxies even if they already exist. The objects
            //which should use this optimization will have to handle independently reflection and if it's necessary invoke proxy generation.
            object oValue = CCacheManager.GlobalCache.GetData("INTPROXYAS", url + "Version01");

            // Skips all work when the cache holds an entry for url + "Version01", when
            // sourceName.dll already exists in proxyPath, or for custom objects. This method never
            // writes that cache entry itself.
            if (oValue == null && !File.Exists(Path.Combine(proxyPath, sourceName + ".dll")) && !isCustomObject)
            {
                lock (gateway)
                {
                    // Checked again after taking the lock, so a thread that waited while another
                    // thread built the same DLL does not build it twice.
                    if (!File.Exists(Path.Combine(proxyPath, sourceName + ".dll")) && !isCustomObject)
                    {
                        // The source must be on disk before compiling, because
                        // generateProxyAssembly reads it back from proxyPath.
                        generateSourceCodeProxy(wsdlPath, proxyPath, sourceName, url, userName, password, domain);

                        generateProxyAssembly(libPath, proxyPath, sourceName);
                    }
                }
            }
        }

        private void generateSourceCodeProxy(string wsdlPath, string proxyPath, string sourceName, string sUrl,
            string sUserName, string sPassword, string sDomain)
        {
            string sWsdlSource = string.Empty;
            NetworkCredential credentials = CWebService.GetCredentials(sUserName, sPassword, sDomain);

            // sUrl can come back with "?wsdl" appended, and the adjusted URL is the one passed to
            // CheckForImports.
            sWsdlSource = GetWsdlFromUri(ref sUrl, credentials);

            // Read into a new service description.
            // Use XmlTextReader here simply because its base URI property is settable,
            // which is required for later relative URI resolution. (part of work-around)
            XmlTextReader serviceDescriptionReader = new XmlTextReader(new StringReader(sWsdlSource));
            // With no resolver, DTDs and external entities are not fetched while parsing.
            serviceDescriptionReader.XmlResolver = null;
            // Parses the text as a service description so that XML that is not WSDL throws before
            // any import work. The parsed object is not kept, because CheckForImports loads the
            // documents itself.
            ServiceDescription.Read(serviceDescriptionReader);
            serviceDescriptionReader.Close();
            var codeNamespace1 = new CodeNamespace("PrireNorStudio.BusinessRulesPlugIn.WebServices.DynamicProxy");
            // A fresh importer for each generation, so descriptions and schemas from an earlier
            // service are not carried over.
            sdi = new ServiceDescriptionImporter();

            // Documentation notes indicate that regular WSDL might be ServiceDescription or XmlSchema,
            // while a DISCO file could add any number of other document types -
            // so then checking transfer form is necessary.
            // Should work even if translation not required.
            CheckForImports(sUrl, sWsdlSource, credentials);

            // The Soap protocol must be chosen before Import generates the client types.
            sdi.ProtocolName = "Soap";

            // Import fills codeNamespace1 with generated types, and its returned warnings are not
            // checked.
            sdi.Import(codeNamespace1, null);


            if (codeNamespace1.Types.Count == 0)
            {
                // No generated type means nothing could be imported; the exception's message is
                // empty.
                throw new ApplicationException(String.Empty);
            }
            // Only the first generated type is altered. It is removed and added again, which moves
            // it to the end of the namespace, and its first base type is replaced by
            // SoapHttpClientProtocol.
            CodeTypeDeclaration codeTypeDeclaration = codeNamespace1.Types[0];
            codeNamespace1.Types.Remove(codeTypeDeclaration);

            codeTypeDeclaration.BaseTypes[0] = new CodeTypeReference(
                "System.Web.Services.Protocols.SoapHttpClientProtocol");
            codeNamespace1.Types.Add(codeTypeDeclaration);

            ICodeGenerator generator = new CSharpCodeProvider().CreateGenerator();
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                generator.GenerateCodeFromNamespace(codeNamespace1, sw, null);
                // Collapses every "[][]" to "[]", so "string[][] Items" becomes "string[] Items".
                sb.Replace("[][]", "[]");
                string claseProxy = sb.ToString();

                //Rename Proxy members with "System" like name to; Sys_ba..
                claseProxy = RenameSystemProps(claseProxy);

                // Overwrites any existing sourceName.cs. The text written is the StringWriter's
                // content, meaning the builder after the "[][]" replacement; generateProxyAssembly
                // applies RenameSystemProps after reading the file back.
                using (StreamWriter streamWriter = new StreamWriter(Path.Combine(proxyPath, sourceName + ".cs")))
                {
                    streamWriter.Write(sw);
                }
            }
        }

        private string GetWsdlFromUri(ref string uri, NetworkCredential credentials)
        {
            string wsdlResult = string.Empty;

            //try to .svc or .asmx to WSDL
            if (uri.ToLower().TrimEnd().EndsWith(".svc") || uri.ToLower().TrimEnd().EndsWith(".asmx"))
            {
                // Trailing whitespace is dropped, so "Orders.asmx " becomes "Orders.asmx?wsdl".
                uri = uri.TrimEnd() + "?wsdl";
            }

            //to avoid /?wsdl
            try
            {
                // The first attempt uses the URL as given, or with the suffix added above.
                TryGetWSDL(uri, credentials, out wsdlResult);
            }
            catch (XmlException xmlEx)
            {
                // Reached when the reply was not XML, for example an HTML page. It retries once
                // with "?wsdl" unless the URL already ends in "wsdl", and a second failure
                // propagates.
                if (!uri.ToLower().TrimEnd().EndsWith("?wsdl") && !uri.ToLower().TrimEnd().EndsWith("wsdl"))
                {
                    uri = uri.TrimEnd() + "?wsdl";
                }

                TryGetWSDL(uri, credentials, out wsdlResult);
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                // Only a 404 gets the same single retry; any other web error goes to the caller.
                if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                {
                    if (!uri.ToLower().TrimEnd().EndsWith("?wsdl") && !uri.ToLower().TrimEnd().EndsWith("wsdl"))
                    {
                        uri = uri.TrimEnd() + "?wsdl";
                    }

                    TryGetWSDL(uri, credentials, out wsdlResult);
                }
                else
                {
                    throw ex;
                }
            }

            return wsdlResult;
        }

        /// <summary>
        /// Calls the Uri and then checks the result for valid WSDL.
        /// Returns out params with the successfully processed Uri and result WSDL.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="credentials"></param>
        /// <param name="sWsdlSource"></param>
        private static void TryGetWSDL(string uri, NetworkCredential credentials, out string sWsdlSource)
        {
            // Sends the request with the supplied credentials, which may be null.
            WebRequest webRequest = WebRequest.Create(uri);
            webRequest.Credentials = credentials;

            Stream streamSrc = webRequest.GetResponse().GetResponseStream();
            // The reply is decoded as UTF-8 whatever charset the server declares.
            Encoding encoding = Encoding.GetEncoding("utf-8");
            using (StreamReader sr = new StreamReader(streamSrc, encoding))
            {
                sWsdlSource = sr.ReadToEnd();
            }

            //test if any exceptions encountered
            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException for a reply that is not XML, and GetWsdlFromUri relies
            // on that to decide whether to retry. The loaded document is discarded.
            doc.LoadXml(sWsdlSource);
        }

        private void CheckForImports(string baseWSDLUrl, string sWsdlSource, NetworkCredential credentials)
        {
            // A value starting with "<" is treated as raw WSDL markup, not as a URL, and goes
            // straight to the parse branch.
            if (!baseWSDLUrl.StartsWith("<"))
            {
                try
                {
                    DiscoveryClientProtocol discoveryClientProtocol = new DiscoveryClientProtocol();
                    discoveryClientProtocol.Credentials = credentials;

                    // DiscoverAny fetches the document at the URL, and ResolveAll fetches every
                    // document it references, so imported schemas and descriptions are available
                    // below.
                    discoveryClientProtocol.DiscoverAny(baseWSDLUrl);
                    discoveryClientProtocol.ResolveAll();

                    ServiceDescription disco = null;
                    //get various transfer values from disco / WSDL file
                    foreach (object oValues in discoveryClientProtocol.Documents.Values)
                    {
                        // Each document is tested for both kinds. A ServiceDescription is added to
                        // the importer in the same iteration in which it is found.
                        if (oValues is ServiceDescription)
                            disco = oValues as ServiceDescription;
                        if (oValues is XmlSchema)
                        {
                            XmlSchema sch = (XmlSchema)oValues;
                            // Schemas accumulate in the importer across the loop.
                            sdi.Schemas.Add(sch);
                        }

                        ServiceDescription sd;
                        if (disco != null)
                        {
                            sd = disco;
                            sdi.AddServiceDescription(disco, null, null);

                            // When schemas exist, the description's own schema list is emptied and
                            // refilled with every schema collected so far, so each appears once.
                            // Which schemas are present depends on the order of the discovered
                            // documents.
                            if (sdi.Schemas.Count > 0)
                            {
                                sd.Types.Schemas.Clear();
                                Import imp = new Import();

                                // Add all imports back in from scratch.
                                // Have to do this, because otherwise the underlying
                                // serializer will crash on schema files that are imported more than once.
                                foreach (XmlSchema schema in sdi.Schemas)
                                {
                                    sd.Types.Schemas.Add(schema);
                                }

                                // Write transfer back to source.
                                StringBuilder sb = new StringBuilder();
                                TextWriter tw = new StringWriter(sb);
                                sd.Write(tw);
                                // Only the local sWsdlSource changes. It is the text the fallback
                                // below parses if a later step throws.
                                sWsdlSource = sb.ToString();
                            }
                            // Cleared so that the same description is not added again on later
                            // iterations for documents that are not descriptions.
                            disco = null;
                        }
                    }
                }
                catch
                {
                    // Any discovery failure, such as an endpoint that discovery cannot read, falls
                    // back to parsing the already fetched text as a single description.
                    ServiceDescription sd = ServiceDescription.Read(new StringReader(sWsdlSource));
                    sdi.AddServiceDescription(sd, null, null);
                }
            }
            else
            {
                // Use retrieved raw string, and turn it into a SD and schemas.
                ServiceDescription sd = ServiceDescription.Read(new StringReader(sWsdlSource));
                sdi.AddServiceDescription(sd, null, null);
            }
        }

        private void generateProxyAssembly(string libPath, string proxyPath, string sourceName)
        {
            try
            {
                string claseProxy = "";
                using (
                    StreamReader oStreamReader =
                        (new StreamReader(
                            File.Open(CPathManager.CombinePath(proxyPath, sourceName + ".cs"), FileMode.Open,
                                FileAccess.Read, FileShare.Read))))
                {
                    // The source read here is rewritten in memory, and the file on disk is left
                    // unchanged.
                    claseProxy = oStreamReader.ReadToEnd();

                    //Allow asmx servers to manage HTTP Keep-Alive
                    claseProxy = ModifyBaseClassAndHandleKeepAlive(claseProxy);
                }

                ////Rename Proxy members with "System" like name to; Sys_ba..
                claseProxy = RenameSystemProps(claseProxy);

                //Compile To Assembly
                string sThirdPartyLibs = libPath;
                string[] aDocs = new string[1] { claseProxy };
                string[] aFiles = new string[1] { sourceName + ".cs" };
                // Microsoft.Web.Services2.dll is loaded from libPath because the rewritten base
                // class comes from it.
                string[] aReferencedAssemblies = new string[] {"System.dll","System.Data.dll","System.Xml.dll","System.Web.dll",
				"System.Web.Services.dll", sThirdPartyLibs + Path.DirectorySeparatorChar + "Microsoft.Web.Services2.dll"};
                ListDictionary rColOptions = new ListDictionary();
                rColOptions.Add("target", "library");
                CSharpCodeProvider cs = new CSharpCodeProvider();

                CompilerParameters cp = new CompilerParameters();
                // The assembly is written to proxyPath as sourceName.dll, the file BuildProxy
                // checks to skip regeneration.
                cp.OutputAssembly = Path.Combine(proxyPath, sourceName + ".dll"); ;
                cp.GenerateInMemory = false;
                cp.TreatWarningsAsErrors = false;

                //System Providers.
                foreach (string sAssembly in aReferencedAssemblies)
                {
                    cp.ReferencedAssemblies.Add(sAssembly);
                }

                CompilerResults cr = cs.CompileAssemblyFromSource(cp, aDocs);
                // Compile errors are written only to the event log, one per line after a header
                // naming sourceName; no exception reaches the caller.
                if (cr.Errors.HasErrors)
                {
                    StringBuilder compilingErrorReport = new StringBuilder().AppendLine("Error generating proxy for: " + sourceName);

                    foreach (CompilerError errorInfo in cr.Errors)
                    {
                        compilingErrorReport.AppendLine(errorInfo.ErrorText);
                    }
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(compilingErrorReport.ToString());
                }
            }
            catch (FileNotFoundException e)
            {
                // A missing file, such as the .cs source, gets its own message. Every other
                // failure is wrapped in a general message, and both keep the original as the inner
                // exception.
                throw new ApplicationException(
                    string.Format(
                        CResources.GetResourceString("CWebService_ErrorGenerateProxy",
                            "Could not connect to Web Service. Could not generate proxy assembly: {0}"), e.Message), e);
            }
            catch (Exception e)
            {
                throw new ApplicationException(
                    string.Format(
                        CResources.GetResourceString("CWebService_ErrorGenerateProxyOther",
                            "Could not connect to Web Service: {0}"), e.Message), e);
            }
        }

        //Metodo que genera clases de proxy a partir de un WSDL, dada una URL.
        private void generateProxySourceCode(string wsdlPath, string proxyPath, string sourceName, string url,
            string userName, string password, string domain)
        {
            try
            {
                //Create FileWsdlParameter.xml in proxyPath
                var xmFilelParameter = ServiceLocator.GlobalLazyComponentForLegacyCode<IFileWsdlParameter>.Service.GetFileWsdlParameters(proxyPath, url, sourceName, userName, password, domain);
                // The parameter file is written to proxyPath and named on the tool's command line
                // as /par:"path". It is deleted once the tool has finished.
                string xmFilelParameterPath = Path.Combine(proxyPath, "FileWsdlParameter.xml");
                xmFilelParameter.Save(xmFilelParameterPath);

                ProcessStartInfo prStInfo = new ProcessStartInfo();
                prStInfo.FileName = wsdlPath;
                prStInfo.Arguments = @"/par:""" + xmFilelParameterPath + @"""";
                prStInfo.CreateNoWindow = true;
                prStInfo.UseShellExecute = false;
                prStInfo.RedirectStandardError = true;

                Process prProcess = new Process();
                prProcess.StartInfo = prStInfo;
                prProcess.Start();
                // Blocks until the tool exits; standard error is read only afterwards.
                prProcess.WaitForExit();

                //Delete xmFilelParameter File
                File.Delete(xmFilelParameterPath);

                //Catch the error
                string sErrorGenerateProxy = prProcess.StandardError.ReadToEnd();
                // Any text on standard error counts as failure. The general catch below also
                // receives this exception and rethrows it as INTEROP_WSDL_WSNOTWORKING.
                if (sErrorGenerateProxy != String.Empty) throw new Exception(sErrorGenerateProxy);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // Win32Exception arises when the executable at wsdlPath cannot be started.
                throw new MethodNotFoundException(BaseApplicationException.ENumberError.INTEROP_WSDL_NOTFOUND,
                    CResources.GetResourceString("CWebService_ErrorWSDL",
                        "Could not connect to Web Service, WSDL Utility not found. Please check config file"), e);
            }
            catch (Exception e)
            {
                throw new MethodNotFoundException(BaseApplicationException.ENumberError.INTEROP_WSDL_WSNOTWORKING,
                    string.Format(
                        CResources.GetResourceString("CWebService_ErrorGenerateSourceCode",
                            "Could not connect to Web Service. Please check that it is working: {0}"), e.Message), e);
            }
        }

        /// <summary>
        /// Renames every "public string System..." member to "Sys_ba..." and adds its original name
        /// as ElementName to the member's own XmlElementAttribute (AttributeName to its
        /// XmlAttributeAttribute; a new XmlElementAttribute for a field or property without
        /// either) so serialization still uses the original name.
        /// </summary>
        private string RenameSystemProps(string claseProxy)
        {
            // Each pass handles the last remaining occurrence, so the loop ends once every such
            // member has been renamed.
            while (claseProxy.IndexOf(@"public string System") > 0)
            {
                int iProxyIndex = claseProxy.LastIndexOf(@"public string System");
                string sLeft = claseProxy.Substring(0, iProxyIndex);
                string sRight = claseProxy.Substring(iProxyIndex, claseProxy.Length - iProxyIndex);
                int iNameEnd = @"public string ".Length;
                // The member name is the run of letters, digits and underscores after "public
                // string ".
                while (iNameEnd < sRight.Length && (char.IsLetterOrDigit(sRight[iNameEnd]) || sRight[iNameEnd] == '_'))
                    iNameEnd++;
                string sMemberName = sRight.Substring(@"public string ".Length, iNameEnd - @"public string ".Length);
                // A "(" after the name, with spaces skipped, marks a method.
                bool bIsMethod = sRight.Substring(iNameEnd).TrimStart().StartsWith("(");
                // The member's own attributes are the text after the previous declaration's ';',
                // '{' or '}'; its XmlElementAttribute, else its XmlAttributeAttribute, gets the name.
                int iOwn = sLeft.LastIndexOfAny(new char[] { ';', '{', '}' }) + 1;
                // The attribute search starts at iOwn, so an attribute that belongs to an earlier
                // member is not modified.
                string sAttr = sLeft.IndexOf(@"[System.Xml.Serialization.XmlElementAttribute(", iOwn) >= 0
                    ? @"[System.Xml.Serialization.XmlElementAttribute(" : @"[System.Xml.Serialization.XmlAttributeAttribute(";
                int iAttr = sLeft.IndexOf(sAttr, iOwn);
                string sName = (iAttr >= 0 && sAttr.Contains("XmlAttribute") ? "AttributeName" : "ElementName") + @"=""" + sMemberName + @"""";

                int iLow = iAttr + sAttr.Length;

                // A method, or an attribute that already names the node, keeps its attributes.
                string sLeftModify;
                // Example: XmlElementAttribute(IsNullable=true) before SystemId becomes
                // XmlElementAttribute(ElementName="SystemId", IsNullable=true), and
                // XmlElementAttribute() becomes XmlElementAttribute(ElementName="SystemId").
                // XmlElementAttribute("SystemId") is left as it is, and a member with neither
                // attribute gets a new XmlElementAttribute(ElementName="SystemId").
                if (bIsMethod || (iAttr >= 0 && sLeft[iLow] == '"'))
                    sLeftModify = sLeft;
                else if (iAttr >= 0)
                    sLeftModify = sLeft.Insert(iLow, sLeft[iLow] == ')' ? sName : sName + ", ");
                else
                    sLeftModify = sLeft + @"[System.Xml.Serialization.XmlElementAttribute(" + sName + @")] ";
                // The member becomes Sys_baId, while the inserted name keeps serialization using
                // "SystemId".
                sRight = sRight.Replace("public string System", "public string Sys_ba");
                claseProxy = sLeftModify + sRight;
            }
            return claseProxy;
        }

        private static string ModifyBaseClassAndHandleKeepAlive(string sSource)
        {
            // A missing setting counts as "1"; an empty string does not.
            string sKeepAlive = CSettingsFactory.Settings["WSKeepAlive"] != null ? CSettingsFactory.Settings["WSKeepAlive"] : "1";

            // Adds the using directives that the injected override below needs.
            sSource = sSource.Replace("using System;", "using System; \n\t using System.Net; \n\t using System.Reflection;");

            if (sKeepAlive.Equals("1"))
            {
                // Only the base class name changes, and keep-alive stays at the protocol's
                // default.
                sSource = sSource.Replace("System.Web.Services.Protocols.SoapHttpClientProtocol", "Microsoft.Web.Services2.WebServicesClientProtocol");
            }
            else
            {
                // Otherwise the class gets a GetWebRequest override. It reads the underlying
                // HttpWebRequest through a "Request" property by reflection and turns keep-alive
                // off. This replacement matches only where the base class name is directly
                // followed by " {".
                sSource = sSource.Replace("System.Web.Services.Protocols.SoapHttpClientProtocol {",
                    "Microsoft.Web.Services2.WebServicesClientProtocol { protected override WebRequest GetWebRequest(Uri uri) { " +
                    " WebRequest request = base.GetWebRequest(uri); " +
                    " PropertyInfo requestPropertyInfo = request.GetType().GetProperty(\"Request\"); " +
                    " HttpWebRequest webRequest = (HttpWebRequest)requestPropertyInfo.GetValue(request, null); " +
                    " webRequest.KeepAlive = false;  return webRequest; }");
            }

            return sSource;
        }
    }
}
