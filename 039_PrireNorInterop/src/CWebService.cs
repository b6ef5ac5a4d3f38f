using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Services;
using Microsoft.Web.Services2.Security.Tokens;
using System.Xml;
using PrireNor.Interop.ExceptionManagement;
using PrireNor.Commons;
using PrireNor.Cache;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.FileUtil;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Description;
using Prirenor.Diagnostics.Collector;
using System.Web.Services.Protocols;
using System.Text;
using Prirenor.BusinessEntities.Systems;
using Microsoft.Web.Services2;
using PrireNor.Defs;
using Prirenor.Settings;
using Prirenor.Injection;
using System.Net;
using ContentType = Prirenor.BusinessEntities.Systems.ContentType;
using HttpMethod = Prirenor.BusinessEntities.Systems.HttpMethod;
using PrireNor.Interop.Utils;
using Polly;


namespace PrireNor.Interop
{
    /// <summary>
    /// Class that acts as a generic invoker of web services/proxy generator
    /// </summary>
    public class CWebService
    {

        #region Private constants
        private const string BASICHTTPAUHTENTICATION = "basichttpauthentication";
        private const string SECURECONVERSATIONHEADERTOKEN = "secureconversationheadertoken";

        #endregion

        #region Variables globales
        private String sName, sUrl, sProxyPath, sWSDLPath;
        private String sUserName, sPassword, sDomain;
        private Boolean bAutoCredentials;
        private String sAuTaskTimeOut;
        private int iTimeOut = 60000;

        private static readonly Lazy<IWsdlUtil> _wsdlUtil = new Lazy<IWsdlUtil>(() => Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IWsdlUtil>.Service);

        private static readonly Policy LoadingPolicy = Policy.Handle<FileLoadException>().WaitAndRetry(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
        private readonly object _wsProxyLoadingLock = new object();

        #endregion




        #region Constructors
        /// <summary>
        /// Configures class for proxy generation or web services invocation
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sProxyPath">Directory of compiled web services</param>
        /// <param name="sWSDLPath">Directory of WSDL files</param>
        /// <param name="sUserName">UserName</param>
        /// <param name="sPassword">Password</param>
        /// <param name="sDomain">Domain</param>
        private CWebService(String sUrl, String sProxyPath, String sWSDLPath, String sUserName, String sPassword, String sDomain, bool isCustomObject)
        {

            this.sUrl = sUrl;
            this.sProxyPath = sProxyPath;

            sName = sUrl.Replace("http://", "");
            string sClusterID = CSettingsFactory.Settings["SchedulerClusterID"];

            if (!UtilCommons.IsEmpty(sClusterID))
            {
                sName = "SOA_SCH" + sClusterID + "_" + sName;
            }
            else
            {
                sName = "SOA" + sName;
            }

            sName = sName.Replace(".", "");
            sName = sName.Replace("/", "_");
            sName = sName.Replace("\\", "");
            sName = sName.Replace(":", "");
            sName = sName.Replace("*", "");
            sName = sName.Replace("?", "");
            sName = sName.Replace("\"", "");
            sName = sName.Replace("<", "");
            sName = sName.Replace(">", "");
            sName = sName.Replace("|", "");
            sName = sName.Replace("-", "");
            sName = sName.Replace("=", "");
            this.sWSDLPath = sWSDLPath;

            // Credentials come from the web request only when all three arguments are null. If any
            // one is given, the explicit branch is used, even if the user name is null.
            if ((sUserName == null) && (sPassword == null) && (sDomain == null))
            {
                //In case we need credentials that comes from the Web Server
                HttpContext oContext = HttpContext.Current;

                if (oContext != null)
                {
                    String sUserCredentials = oContext.Request.ServerVariables["REMOTE_USER"];

                    if ((sUserCredentials != null) && (sUserCredentials != string.Empty))
                    {
                        //Windows Authentication
                        String[] aCredentials = sUserCredentials.Split('\\');

                        this.sDomain = aCredentials[0];
                        this.sUserName = aCredentials[1];

                        //AuthPassword could be empty if no basic authentication has been set
                        this.sPassword = oContext.Request.ServerVariables["AUTH_PASSWORD"];

                        // With auto credentials, WSAuthentication skips all credential and WSE
                        // setup on the proxy.
                        bAutoCredentials = true;
                    }
                }
            }
            else
            {
                //If they specificate any user as credential.
                this.sUserName = sUserName;
                this.sPassword = sPassword;

                if (sDomain == null)
                {
                    String[] aCredentials = sUserName.Split('\\');

                    if (aCredentials.Length > 1)
                        this.sDomain = aCredentials[0];
                }
                else
                    this.sDomain = sDomain;

                bAutoCredentials = false;
            }

            //If Password is encrypted we decrypt to use it.
            if (!string.IsNullOrEmpty(this.sPassword))
            {
                // The password is decrypted only when it is marked as encrypted. Plain passwords
                // pass through unchanged.
                if (PrireNor.Commons.Encryption.IsEncrypted(this.sPassword))
                    this.sPassword = PrireNor.Commons.Encryption.DecryptString(this.sPassword);
            }

            // Building the proxy happens on every construction, so each invoke pays the cost of
            // this call, whatever ProxyGenerator does internally.
            ProxyGenerator oProxyGenerator = ProxyGenerator.Instance;
            oProxyGenerator.BuildProxy(getLibPath(), sWSDLPath, sProxyPath, sName, sUrl, this.sUserName, this.sPassword, this.sDomain, isCustomObject);
        }
        #endregion



        #region Public methods


        /// <summary>
        /// Invokes a Web service method specifying parameters
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sMethodName">Name of method to invoke</param>
        /// <param name="paramList">Method parameters</param>
        /// <param name="sUserName">UserName</param>
        /// <param name="sPassword">Password</param>
        /// <param name="sDomain">Domain</param>
        /// <returns>List with packet. Has the result of the execution and the optional var parameter if there is one</returns>
        /// <exception cref="MethodNotFoundException" />
        /// <exception cref="WebServiceInvocationException" />
        /// <exception cref="SerializationException" />
        /// <exception cref="SoapClientNotFoundException" />
        public static List<object> invokeWS2(string sUrl, string sMethodName, object[] paramList, string sUserName, string sPassword, string sDomain, object[] inputHeaders, int timeout, int thresholdTime, out object[] outputHeaders)
        {
            return invokeWS2(sUrl, sMethodName, paramList, sUserName, sPassword, sDomain, inputHeaders, timeout, thresholdTime, out outputHeaders, string.Empty);
        }

        /// <summary>
        /// Invokes a Web service method specifying parameters
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sMethodName">Name of method to invoke</param>
        /// <param name="paramList">Method parameters</param>
        /// <param name="sUserName">UserName</param>
        /// <param name="sPassword">Password</param>
        /// <param name="sDomain">Domain</param>
        /// <returns>List with packet. Has the result of the execution and the optional var parameter if there is one</returns>
        /// <exception cref="MethodNotFoundException" />
        /// <exception cref="WebServiceInvocationException" />
        /// <exception cref="SerializationException" />
        /// <exception cref="SoapClientNotFoundException" />
        public static List<object> invokeWS2(string sUrl, string sMethodName, object[] paramList, string sUserName, string sPassword, string sDomain, object[] inputHeaders, int timeout, int thresholdTime, out object[] outputHeaders, string endpointUrl)
        {
            // outputHeaders must be assigned before the try because it is an out parameter. A
            // failure before the call leaves it null.
            CWebService oWs = null;
            DateTime date = DateTime.Now;
            DateTime endDate = DateTime.Now;
            double iBytesRead = 0;
            // ccid is never read in this overload, so the error trace always logs 0 for it.
            int ccid = 0;
            try
            {
                outputHeaders = null;
                //Get the webservice path
                String sPath = ((string)CCacheManager.GlobalCache.GetData("INTPROXYPA", sUrl));
                if (string.IsNullOrEmpty(sPath))
                {
                    sPath = Prirenor.Settings.CPathManager.CombinePath(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.EProjectFolder.Temporary), string.Empty).ValidatePathTraversalAttack();
                    CCacheManager.GlobalCache.Add("INTPROXYPA", sUrl, sPath);
                }

                String sWSDLPath = ((string)CCacheManager.GlobalCache.GetData("INTWSDLPAT", "ALL"));
                if (string.IsNullOrEmpty(sWSDLPath))
                {
                    sWSDLPath = _wsdlUtil.Value.GetOrCreateWsdlExecutablePath();
                }

                //Create an instance of the web service
                //Uses default path

                oWs = new CWebService(sUrl, sPath, sWSDLPath, sUserName, sPassword, sDomain, false);
                // Nothing is written to the trace on success in this overload; only failures are
                // traced, in the catch below.
                return oWs.callMethod(sMethodName, paramList, inputHeaders, thresholdTime, timeout, out outputHeaders, endpointUrl);
                
            }
            catch (Exception handledEx)
            {
                endDate = DateTime.Now;
                // The duration is split into its Minutes, Seconds and Milliseconds components, not
                // totals. A call of 1h 2m 3.5s logs "2;3;500", and the hours are lost.
                WSWriteTrace(string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10}", date.ToString("MM/dd/yyyy HH:mm:ss"), ccid.ToString(), sUrl, sMethodName, (endDate - date).Minutes.ToString(), (endDate - date).Seconds.ToString(), (endDate - date).Milliseconds.ToString(), iBytesRead.ToString(), Thread.CurrentThread.ManagedThreadId, endDate.ToString("MM/dd/yyyy HH:mm:ss"), handledEx.Message));
                throw;
            }
        }

        /// <summary>
        /// Invokes a Web service method specifying parameters
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sMethodName">Name of method to invoke</param>
        /// <param name="paramList">Method parameters</param>
        /// <param name="sUserName">UserName</param>
        /// <param name="sPassword">Password</param>
        /// <param name="sDomain">Domain</param>
        /// <returns>Return value of web method</returns>
        /// <exception cref="MethodNotFoundException" />
        /// <exception cref="WebServiceInvocationException" />
        /// <exception cref="SerializationException" />
        /// <exception cref="SoapClientNotFoundException" />
        public static Object invokeWS(string sUrl, string sMethodName, object[] paramList, string sUserName, string sPassword, string sDomain, bool isCustomObject, bool retryProxy = true)
        {
            // ExternalTime wraps the whole call, including proxy construction and the one-time
            // "?WSDL" retry, so its timing covers both attempts.
            using (new ExternalTime("Service").Define("Method", sMethodName))
            {
                DateTime date = System.DateTime.Now;
                DateTime endDate = System.DateTime.Now;
                double iBytesRead = 0;
                int ccid = 0;

                try
                {
                    // Unlike invokeWS2, this path is neither cached nor checked for traversal.
                    string sPath = CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary), string.Empty);

                    String sWSDLPath = ((String)CCacheManager.GlobalCache.GetData("INTWSDLPAT", "ALL"));
                    if (string.IsNullOrEmpty(sWSDLPath))
                    {
                        sWSDLPath = _wsdlUtil.Value.GetOrCreateWsdlExecutablePath();
                    }

                    CWebService ws = new CWebService(sUrl, sPath, sWSDLPath, sUserName, sPassword, sDomain, isCustomObject);
                    // CCID is read from the per-operation cache only for the trace lines. It
                    // defaults to 0.
                    ccid = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0);
                    // date is reset here so the logged duration leaves out proxy construction.
                    date = System.DateTime.Now;
                    WSWriteCallTrace(string.Format("{0};{1};{2};{3};{4}", date.ToString("MM/dd/yyyy HH:mm:ss"), ccid.ToString(), sUrl, sMethodName, Thread.CurrentThread.ManagedThreadId));
                    Object result = ws.callMethod(sMethodName, paramList, isCustomObject);
                    endDate = System.DateTime.Now;
                    //Can be null if result form the method is null.
                    iBytesRead = 0;
                    // The result size is measured only when tracing is on, because XmlSerializer
                    // adds cost. A logged size of -1 means the type could not be serialized, and 0
                    // means a null result or tracing off.
                    if (result != null)
                    {
                        if (CSettingsFactory.Settings["WSTraceEnabled"] != null && CSettingsFactory.Settings["WSTraceEnabled"].ToString() == "1")
                        {
                            try
                            {
                                #region serialize result object and store size variable
                                // Push the data from the stream to the memory array.
                                using (MemoryStream memoryStreamResult = new MemoryStream())
                                {
                                    XmlSerializer resultSerializer = new XmlSerializer(result.GetType());
                                    resultSerializer.Serialize(memoryStreamResult, result);
                                    //Get the size of the object
                                    iBytesRead = Convert.ToDouble(memoryStreamResult.Length);
                                }
                                #endregion
                            }
                            catch (Exception)
                            {
                                iBytesRead = -1;
                            }
                        }
                    }
                    WSWriteTrace(string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}", date.ToString("MM/dd/yyyy HH:mm:ss"), ccid.ToString(), sUrl, sMethodName, (endDate - date).Minutes.ToString(), (endDate - date).Seconds.ToString(), (endDate - date).Milliseconds.ToString(), iBytesRead.ToString(), Thread.CurrentThread.ManagedThreadId, endDate.ToString("MM/dd/yyyy HH:mm:ss")));
                    return result;
                }
                catch (Exception handledEx)
                {
                    // A missing method is retried once against "<url>?WSDL", which produces a
                    // different proxy name and cache key. retryProxy=false stops further
                    // recursion, and the Contains test is case-sensitive.
                    if (handledEx is MethodNotFoundException && retryProxy && !sUrl.Contains("?WSDL"))
                    {
                        // The recursive call runs its own finally, so EndTrace runs twice for the
                        // retried call.
                        return invokeWS(sUrl + "?WSDL", sMethodName, paramList, sUserName, sPassword, sDomain, isCustomObject, false);
                    }

                    endDate = System.DateTime.Now;
                    WSWriteTrace(string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10}", date.ToString("MM/dd/yyyy HH:mm:ss"), ccid.ToString(), sUrl, sMethodName, (endDate - date).Minutes.ToString(), (endDate - date).Seconds.ToString(), (endDate - date).Milliseconds.ToString(), iBytesRead.ToString(), Thread.CurrentThread.ManagedThreadId, endDate.ToString("MM/dd/yyyy HH:mm:ss"), handledEx.Message));
                    // The error logger is started only on failure, right before TraceError.
                    // EndTrace in finally then runs on success as well.
                    InterfaceErrorLogger.InitTrace(ccid, string.Empty, sUrl, sMethodName);
                    InterfaceErrorLogger.TraceError(handledEx);
                    throw;
                }
                finally
                {
                    InterfaceErrorLogger.EndTrace();
                }
            }
        }

        /// <summary>
        /// Invokes a Web service method specifying parameters
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sMethodName">Name of method to invoke</param>
        /// <param name="paramList">Method parameters</param>
        /// <param name="sUserName">UserName</param>
        /// <param name="sPassword">Password</param>
        /// <param name="sDomain">Domain</param>
        /// <returns>Return value of web method</returns>
        /// <exception cref="MethodNotFoundException" />
        /// <exception cref="WebServiceInvocationException" />
        /// <exception cref="SerializationException" />
        /// <exception cref="SoapClientNotFoundException" />
        public static Object invokeWS(string sUrl, string sMethodName, object[] paramList, string sUserName, string sPassword, string sDomain)
        {
            return invokeWS(sUrl, sMethodName, paramList, sUserName, sPassword, sDomain, false);
        }

        /// <summary>
        /// Invokes a Web service method specifying parameters
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sMethodName">Name of method to invoke</param>
        /// <param name="paramList">Method parameters</param>
        /// <param name="sUserName">UserName</param>
        /// <param name="sPassword">Password</param>
        /// <returns>Return value of web method</returns>
        /// <exception cref="MethodNotFoundException" />
        /// <exception cref="WebServiceInvocationException" />
        /// <exception cref="SerializationException" />
        /// <exception cref="SoapClientNotFoundException" />
        public static Object invokeWS(string sUrl, string sMethodName, object[] paramList, string sUserName, string sPassword)
        {
            return invokeWS(sUrl, sMethodName, paramList, sUserName, sPassword, null);
        }

        /// <summary>
        /// Invokes a Web service method specifying no credentials
        /// </summary>
        /// <param name="sUrl">Web service URL</param>
        /// <param name="sMethodName">Name of method to invoke</param>
        /// <returns>Return value of web method</returns>
        /// <exception cref="MethodNotFoundException" />
        /// <exception cref="WebServiceInvocationException" />
        /// <exception cref="SerializationException" />
        /// <exception cref="SoapClientNotFoundException" />
        public static Object invokeWS(string sUrl, string sMethodName, object[] paramList)
        {
            return invokeWS(sUrl, sMethodName, paramList, null, null, null);
        }


        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        public static string RestGET(string url)
        {
            // Null credentials make GetCredentials return null, so the request is sent without
            // credentials.
            return RestGET(url, null, null, null);
        }


        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        public static string RestGET(string url, string userName, string password, string domain)
        {

            //Get the security credentials

            NetworkCredential oCredentials = GetCredentials(userName, password, domain);

            //Invoke the web service
            string sRestResult = InvokeRest(url, null, ContentType.JSON, oCredentials, HttpMethod.GET, 7000, 7000);
            return sRestResult;
        }


        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        public static string RestDELETE(string url)
        {
            return RestDELETE(url, null, null, null);
        }


        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        public static string RestDELETE(string url, string userName, string password, string domain)
        {

            //Get the security credentials
            NetworkCredential oCredentials = GetCredentials(userName, password, domain);

            //Invoke the web service
            string sRestResult = InvokeRest(url, null, ContentType.JSON, oCredentials, HttpMethod.DELETE, 7000, 7000);
            return sRestResult;
        }


        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        /// <param name="content">Content to send to the Rest Web Service</param>
        public static string RestPost(string url, string content)
        {
            // The POST and PUT overloads without a user name pass null credentials directly.
            return InvokeRest(url, content, ContentType.JSON, null, HttpMethod.POST, 7000, 7000);
        }

        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        /// <param name="content">Content to send to the Rest Web Service</param>
        public static string RestPost(string url, string content, string contentType)
        {
            ContentType enmContentType = CRestService.GetContentType(contentType);
            return InvokeRest(url, content, enmContentType, null, HttpMethod.POST, 7000, 7000);
        }

        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        /// <param name="content">Content to send to the Rest Web Service</param>
        public static string RestPost(string url, string content, string userName, string password, string domain)
        {

            //Get the security credentials
            NetworkCredential oCredentials = GetCredentials(userName, password, domain);

            //Invoke the web service
            return InvokeRest(url, content, ContentType.JSON, oCredentials, HttpMethod.POST, 7000, 7000);
        }



        /// <summary>
        /// Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url">Rest Web service URL</param>
        /// <param name="content">Content to send to the Rest Web Service</param>
        public static string RestPost(string url, string content, string contentType, string userName, string password, string domain)
        {

            //Get the security credentials
            NetworkCredential oCredentials = GetCredentials(userName, password, domain);
            ContentType enmContentType = CRestService.GetContentType(contentType);

            //Invoke the web service
            return InvokeRest(url, content, enmContentType, oCredentials, HttpMethod.POST, 7000, 7000);
        }



        /// <summary>
        ///  Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string RestPut(string url, string content)
        {
            return InvokeRest(url, content, ContentType.JSON, null, HttpMethod.PUT, 7000, 7000);
        }

        /// <summary>
        ///  Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string RestPut(string url, string content, string contentType)
        {
            ContentType enmContentType = CRestService.GetContentType(contentType);
            return InvokeRest(url, content, enmContentType, null, HttpMethod.PUT, 7000, 7000);
        }


        /// <summary>
        ///  Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string RestPut(string url, string content, string userName, string password, string domain)
        {

            //Get the security credentials
            NetworkCredential oCredentials = GetCredentials(userName, password, domain);

            //Invoke the web service
            return InvokeRest(url, content, ContentType.JSON, oCredentials, HttpMethod.PUT, 7000, 7000);
        }


        /// <summary>
        ///  Invokes a Rest Web service without params
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string RestPut(string url, string content, string contentType, string userName, string password, string domain)
        {

            //Get the security credentials
            NetworkCredential oCredentials = GetCredentials(userName, password, domain);
            ContentType enmContentType = CRestService.GetContentType(contentType);

            //Invoke the web service
            return InvokeRest(url, content, enmContentType, oCredentials, HttpMethod.PUT, 7000, 7000);
        }


        public static NetworkCredential GetCredentials(string userName, string password, string domain)
        {
            NetworkCredential oCredentials = null;
            // An empty or null user name gives null, so no credentials are sent. A password or
            // domain given without a user name is ignored.
            if (!string.IsNullOrEmpty(userName))
            {
                oCredentials = new NetworkCredential(userName, password, domain);
            }

            return oCredentials;
        }

        private static string InvokeRest(string url, string content, ContentType contentType, NetworkCredential credentials, HttpMethod httpMethod, int timeout, int threshold)
        {
            ServiceInvokator.HttpResult oHttpResult = new ServiceInvokator.HttpResult();

            // The HttpResult passed in is created and then discarded; callers get only the body
            // string.
            CRestService oService = new CRestService(url, contentType, string.Empty, credentials, null);
            string sResult = oService.InvokeWS(httpMethod, content, timeout, threshold, oHttpResult);

            return sResult;
        }

        #endregion


        #region trace
        private static void WSWriteCallTrace(string sEntry)
        {
            // Tracing is on only when the setting is exactly "1". Failures while writing are
            // swallowed so that tracing can never break a call.
            if (CSettingsFactory.Settings["WSTraceEnabled"] != null && CSettingsFactory.Settings["WSTraceEnabled"].ToString() == "1")
            {
                try
                {
                    string sPath = Path.GetTempPath() + "WSCallTrace.log";
                    if (CSettingsFactory.Settings["WSCallTracePath"] != null)
                        sPath = CSettingsFactory.Settings["WSCallTracePath"].ToString();

                    // FileShare.ReadWrite with Append lets concurrent threads and processes write
                    // to the same log. Lines can interleave, but the open does not fail for
                    // sharing.
                    using (var fs = new FileStream(sPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(sEntry.ToString() + "\r\n");
                        }
                    }
                }
                catch { }
            }
        }

        private static void WSWriteTrace(string sEntry)
        {
            if (CSettingsFactory.Settings["WSTraceEnabled"] != null && CSettingsFactory.Settings["WSTraceEnabled"].ToString() == "1")
            {
                try
                {
                    string sPath = Path.GetTempPath() + "WSTrace.log";
                    if (CSettingsFactory.Settings["WSTracePath"] != null)
                        sPath = CSettingsFactory.Settings["WSTracePath"].ToString();

                    using (var fs = new FileStream(sPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(sEntry.ToString() + "\r\n");
                        }
                    }
                }
                catch { }
            }
        }

        #endregion


        #region Private methods


        /// <summary>
        /// Discovers the documents of the web service and writes them to the proxy directory
        /// </summary>
        private void discovery()
        {
            try
            {
                System.Web.Services.Discovery.DiscoveryClientProtocol dc = new System.Web.Services.Discovery.DiscoveryClientProtocol();
                dc.Credentials = System.Net.CredentialCache.DefaultCredentials;
                dc.DiscoverAny(sUrl);
                dc.ResolveAll();
                if (dc.Documents.Count > 0)
                    dc.WriteAll(sProxyPath, "results.discomap");
            }
            catch (Exception)
            {
                throw;
            }
        }


        private void wseSecurity(Type webClass, Object obj, String sUserName, String sPassword)
        {
            try
            {
                // With basic HTTP authentication selected for this thread, no WS-Security token is
                // added.
                if (!hasBasicAuthentication())
                {
                    // The token sends the password in plain text. MustUnderstand=false lets
                    // services that do not handle the security header still accept the message.
                    UsernameToken tk = new UsernameToken(sUserName, sPassword, PasswordOption.SendPlainText);
                    // This assumes the proxy derives from WSE's WebServicesClientProtocol. Any
                    // failure, such as a missing property, is swallowed by the empty catch, and
                    // the call goes ahead without a token.
                    PropertyInfo pi = webClass.GetProperty("RequestSoapContext");

                    ((SoapContext)pi.GetValue(obj, null)).Security.Tokens.Add(tk);
                    ((System.Web.Services.Protocols.SoapHeader)((SoapContext)pi.GetValue(obj, null)).Security).MustUnderstand = false;
                    ((SoapContext)pi.GetValue(obj, null)).Security.Timestamp.TtlInSeconds = 60000;
                }
            }
            catch { }
        }

        private bool hasBasicAuthentication()
        {
            bool hasBasicAuthentication = false;
            // The security type is held in the per-operation cache and keyed by managed thread id.
            // It is visible only to code on the same thread that stored it.
            string hasBasicAuthenticationSecureWsType = (string)CCacheManager.OperationCache.GetData("APPLICDATA", "WSSecurityType" + Thread.CurrentThread.ManagedThreadId);
            if ((hasBasicAuthenticationSecureWsType != null) && (hasBasicAuthenticationSecureWsType.ToLower().Equals(BASICHTTPAUHTENTICATION)))
            {
                hasBasicAuthentication = true;
            }
            return hasBasicAuthentication;

        }

        private String getLibPath()
        {
            String libPath = string.Empty;

            #region Web Environment
            // Without a private bin path, the base directory is used with any trailing backslash
            // removed.
            if ((AppDomain.CurrentDomain.RelativeSearchPath == null) || (AppDomain.CurrentDomain.RelativeSearchPath == string.Empty))
            {
                if (AppDomain.CurrentDomain.BaseDirectory.EndsWith(@"\"))
                {
                    libPath = AppDomain.CurrentDomain.BaseDirectory.Remove(AppDomain.CurrentDomain.BaseDirectory.Length - 1, 1);
                }
                else
                {
                    libPath = AppDomain.CurrentDomain.BaseDirectory;
                }
            }
            else
            {
                String sBaseDirectory = string.Empty;
                // RelativeSearchPath may already be absolute and contain the base directory. In
                // that case it is used alone, so the base is not doubled.
                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                {
                    sBaseDirectory = string.Empty;
                }
                else
                {
                    sBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }

                if (AppDomain.CurrentDomain.BaseDirectory.EndsWith(@"\"))
                {
                    if (AppDomain.CurrentDomain.RelativeSearchPath.EndsWith(@"\"))
                    {
                        libPath = sBaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath.Remove(AppDomain.CurrentDomain.RelativeSearchPath.Length - 1, 1);
                    }
                    else
                    {
                        libPath = sBaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
                    }
                }
                else
                {
                    if (AppDomain.CurrentDomain.RelativeSearchPath.EndsWith(@"\"))
                    {
                        // A separator is added only when the base lacks a trailing backslash. A
                        // trailing backslash on the search path is always trimmed, so the result
                        // has none.
                        libPath = sBaseDirectory + Path.DirectorySeparatorChar + AppDomain.CurrentDomain.RelativeSearchPath.Remove(AppDomain.CurrentDomain.RelativeSearchPath.Length - 1, 1);
                    }
                    else
                    {
                        libPath = sBaseDirectory + Path.DirectorySeparatorChar + AppDomain.CurrentDomain.RelativeSearchPath;
                    }
                }
            }

            #endregion

            return libPath;
        }

        private String removeSubstring(String initString, String finalString, String sCode)
        {
            String sNewCode = "";

            // This removes every span from initString up to and including the next finalString.
            // Substring(0, idx - 1) also drops the character just before initString, typically the
            // space before "xmlns=". Example: "<a xmlns=\"u\"><b/></a>" with "u\"" gives
            // "<a><b/></a>".
            while (sCode.IndexOf(initString) >= 0)
            {
                sNewCode += sCode.Substring(0, sCode.IndexOf(initString) - 1);
                sCode = sCode.Substring(sCode.IndexOf(initString));

                // If finalString is missing after a match, IndexOf gives -1. The position then
                // becomes finalString.Length - 1 and the loop can cut text wrongly.
                int iFinalPosition = sCode.IndexOf(finalString) + finalString.Length;
                sCode = sCode.Substring(iFinalPosition);
            }
            sNewCode += sCode;

            return sNewCode;
        }

        /// <summary>
        /// Aggregates the [PrireNor.Interop.SoapTrace.TraceExtensionAttribute( "C:/MyReq.xml","C:/MyRes.xml")]
        ///    after all declarations of [System.Web.Services.Protocols.SoapDocumentMethodAttribute ..
        /// </summary>
        /// <param name="sSource"></param>
        /// <returns></returns>
        private String AddTraceAttributes(String sSource)
        {
            if (sSource.Length > 0)
            {
                // Now add the trace attributes before any declared 
                //   [System.Web.Services.Protocols.SoapDocumentMethodAttribute 
                //  This assumes that the user is functioning via SoapHttpClient and not SoapRpcClient with the 
                //   SoapRpcMethodAttribute
                Stack<int> posArray = new Stack<int>();
                // Positions are pushed onto a stack so that insertions run from the last one to
                // the first. Inserting at a later offset does not move the earlier offsets still
                // to be handled.
                foreach (int i in IndexOfAll(sSource, "[System.Web.Services.Protocols.SoapDocumentMethodAttribute"))
                {
                    posArray.Push(i);
                }
                while (posArray.Count > 0)
                {
                    int pos = posArray.Pop();
                    sSource = sSource.Insert(pos,
                        "[PrireNor.Interop.SoapTrace.TraceExtensionAttribute(\"C:/MyReq.xml\", \"C:/MyRes.xml\")]\n");
                }
                // The using directive is put in front so the generated source still compiles with
                // the added attribute.
                sSource = "using PrireNor.Interop; " + sSource;
            }
            return sSource;
        }

        private IEnumerable IndexOfAll(String haystack, String needle)
        {
            int currentOffset = 0;
            int needleLength = needle.Length;

            while (true)
            {
                int index = haystack.IndexOf(needle, currentOffset);
                if (index == -1)
                    yield break;
                yield return index;
                // The search resumes past the whole match, so overlapping matches are not
                // reported.
                currentOffset = index + needleLength;
            }
        }


        /// <summary>
        /// Calls a web service method using the proxy instantiated
        /// </summary>
        /// <param name="sMethodName">Name of method to be invoke</param>
        /// <param name="paramList">Any parameter the method could need or be optional</param>
        /// <returns></returns>
        /// <exception cref="ApplicationException" />
        /// <exception cref="MethodNotFoundException" />
        private object callMethod(string sMethodName, object[] paramList, bool isCustomObject)
        {
            try
            {
                // For custom objects the proxy is loaded from the application's bin path instead
                // of the generated-proxy folder.
                if (isCustomObject)
                    sProxyPath = this.getLibPath();
                //Getting all type of classes in the assembly
                Type[] webClasses = LoadWSProxyAssembly().GetTypes();
                Type webClass = null;
                MethodInfo webMethod = null;
                System.Xml.XmlNode noderesult = null;

                //Finding the correct class and method
                for (int iWebClassIndex = 0; iWebClassIndex < webClasses.Length && webMethod == null; iWebClassIndex++)
                {
                    webMethod = webClasses[iWebClassIndex].GetMethod(sMethodName);

                    if (webMethod != null)
                    {
                        webClass = webClasses[iWebClassIndex];
                    }
                }

                if (webMethod == null)
                {
                    throw new MethodNotFoundException(
                        BaseApplicationException.ENumberError.MethodNotFound,
                        string.Format(CResources.GetResourceString("CWebService_MethodNotFound", "Method {0} not found"), sMethodName));
                }


                // find the type we need for parameter......
                if (isCustomObject)
                {
                    // Only the first parameter is converted from XML. An empty non-null paramList
                    // throws IndexOutOfRangeException here.
                    if (paramList != null && paramList[0] is XmlNode)
                    {
                        noderesult = (XmlNode)paramList[0];

                        Type MyWebOutputType = webMethod.GetParameters()[0].ParameterType;

                        string msg = noderesult.OuterXml;

                        //remove the first original xmlns in the root element and others in the children nodes
                        msg = removeSubstring("xmlns=", noderesult.LastChild.NamespaceURI.ToString() + "\"", msg);

                        System.IO.TextReader tr = new System.IO.StringReader(msg);
                        System.Xml.Serialization.XmlSerializer mySer = new
                            XmlSerializer(MyWebOutputType);

                        object oMyData = mySer.Deserialize(tr);
                        paramList[0] = oMyData;
                    }
                }

                //Creating an instance of the class
                Object obj = Activator.CreateInstance(webClass, false);

                //Setting up the proxy
                try
                {
                    ((SoapHttpClientProtocol)obj).Proxy = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IProxyUtil>.Service.GetWebProxy();
                    ((SoapHttpClientProtocol)obj).Timeout = this.iTimeOut;
                }
                catch { }

                //Casting parameters this are needed, because the dynamic cast sonmetimes fails specifying different type
                if (paramList != null)
                    paramList = castParamListObjects(webMethod, paramList);

                //Authentication
                WSAuthentication(webClass, obj);

                //Invoke method
                Object invokeResult = invokeMethod(webMethod, obj, paramList, 60);

                //This is for custom object
                if (isCustomObject)
                {
                    // A custom-object call must return a non-null result. A null invokeResult
                    // throws NullReferenceException here, and that is wrapped as
                    // ApplicationException.
                    XmlSerializer xsResponseSerializer = new XmlSerializer(invokeResult.GetType());
                    var swResponse = new StringBuilder();

                    using (var writer = new StringWriter(swResponse))
                    {
                        xsResponseSerializer.Serialize(writer, invokeResult);
                    }

                    // The XML declaration from a StringWriter says utf-16, and the text is
                    // relabelled utf-8. A "utf-16" string inside the data is replaced too.
                    swResponse.Replace("utf-16", "utf-8");
                    // Setting XmlResolver to null stops external entity resolution when the
                    // response is loaded.
                    XmlDocument returnedSwResponse = new XmlDocument() { XmlResolver = null };
                    returnedSwResponse.LoadXml(swResponse.ToString());

                    invokeResult = returnedSwResponse;
                }

                return invokeResult;
            }
            catch (CValidationException handledEx)
            {
                // Timeouts arrive as CValidationException. Rethrowing with "throw handledEx"
                // resets the stack trace.
                throw handledEx;
            }
            catch (MethodNotFoundException)
            {
                // MethodNotFoundException is passed through unwrapped so that invokeWS can detect
                // it and retry with "?WSDL".
                throw;
            }
            catch (Exception handledEx)
            {
                string sMsg = string.Empty;

                // Every message in the inner-exception chain is joined into the
                // ApplicationException text, one per line.
                if (handledEx.InnerException != null)
                {
                    var ex = handledEx;
                    while (ex != null)
                    {
                        sMsg = sMsg + ex.Message + " \r\n";
                        ex = ex.InnerException;
                    }
                }
                else
                {
                    sMsg = handledEx.Message + " \r\n";
                }

                //There is something wrong, it was not possible to connect to the service / WS
                throw new ApplicationException(
                    string.Format(CResources.GetResourceString("CWebService_ErrorConnecting", "Error invoking method {0}.Could not connect to Web Service: {1}"),
                        sMethodName, sMsg), handledEx);
            }
        }

        private Assembly LoadWSProxyAssembly()
        {
            // The assembly is cached per URL. The "Version01" suffix is part of the key, and
            // changing it makes every proxy reload.
            var proxyAssembly = (Assembly)CCacheManager.GlobalCache.GetData("INTPROXYAS", sUrl + "Version01");
            if (proxyAssembly != null)
            {
                return proxyAssembly;
            }


            // The lock is per instance, and each invoke creates a new instance, so it does not
            // stop two calls from loading at once. The cache is not checked again inside the lock.
            lock (_wsProxyLoadingLock)
            {
                // FileLoadException is retried 3 times with waits of 2 s, 4 s and 8 s, so up to 14
                // s in all. Any other exception fails at once.
                proxyAssembly = LoadingPolicy.Execute(() => Assembly.LoadFrom(Path.Combine(sProxyPath, sName + ".dll")));
                CCacheManager.GlobalCache.Add("INTPROXYAS", sUrl + "Version01", proxyAssembly);

            }

            return proxyAssembly;
        }

        /// <summary>
        /// Calls a web service method using the proxy instantiated
        /// </summary>
        /// <param name="sMethodName">Name of method to be invoke</param>
        /// <param name="paramList">Any parameter the method could need or be optional</param>
        /// <returns></returns>
        /// <exception cref="ApplicationException" />
        /// <exception cref="MethodNotFoundException" />
        private List<object> callMethod(
            string sMethodName,
            object[] paramList,
            object[] inputHeaders,
            int thresholdTime,
            int timeout,
            out object[] outputHeaders,
            string endpointUrl)
        {
            //Getting all type of classes in the assembly
            Assembly proxyAssembly = ((Assembly)CCacheManager.GlobalCache.GetData("INTPROXYAS", sUrl + "Version01"));

            // This path has no lock and no retry policy, unlike LoadWSProxyAssembly.
            if (proxyAssembly == null)
            {
                proxyAssembly = Assembly.LoadFrom(Path.Combine(sProxyPath, sName + ".dll"));
                CCacheManager.GlobalCache.Add("INTPROXYAS", sUrl + "Version01", proxyAssembly);
            }

            Type[] webClasses = proxyAssembly.GetTypes();
            Type webClass = null;
            MethodInfo webMethod = null;
            outputHeaders = null;
            // Only types that derive directly from WebServicesClientProtocol or
            // SoapHttpClientProtocol count. Deeper inheritance is not matched.
            webClass = GetWSClass(webClasses, webClass, sMethodName);

            if (webClass == null)
            {
                throw new SoapClientNotFoundException(
                    BaseApplicationException.ENumberError.SoapClientNotFound,
                    string.Format(CResources.GetResourceString("CWebService_SoapClientClassNotFound", "No class was found containing the operation '{0}'"), sMethodName));
            }

            Type MyWebOutputType = null;

            //Casting parameters
            if (paramList != null)
            {
                // First- find the Exact MethodName
                Type[] ParamTypes = new Type[paramList.Length];

                for (int i = 0; i < paramList.Length; i++)
                {
                    if (paramList[i] is string)
                    {
                        string myparmType = Convert.ToString(paramList[i]);
                        // A string that contains "--Type-->" means a null argument of the named
                        // type. The type name starts at character 9, so the marker must open the
                        // string. An unresolvable name leaves a null entry in ParamTypes.
                        if (myparmType.IndexOf("--Type-->") >= 0)
                        {
                            string parmType = myparmType.Substring(9);
                            ParamTypes[i] = Type.GetType(parmType);
                            paramList[i] = null;
                        }
                        else
                        {
                            ParamTypes[i] = paramList[i].GetType();
                        }
                    }
                    else
                    {
                        // A null non-string argument throws NullReferenceException here. Nulls
                        // must use the type marker.
                        ParamTypes[i] = paramList[i].GetType();
                    }
                }
                try
                {
                    // GetMethod throws when ParamTypes holds a null, and that is caught by falling
                    // back to a lookup by name only.
                    webMethod = webClass.GetMethod(sMethodName, ParamTypes);
                }
                catch
                {
                    webMethod = webClass.GetMethod(sMethodName);
                }

                if (webMethod == null)
                {
                    //if webMethod==null then the config file have a wrong namespace
                    //by default webClass.GetMethod(sMethodName,ParamTypes) search for the methods defined in the namespace of the
                    //web service but not in the namespace of the soapHeader. So, if method is null, search without Param types.

                    webMethod = webClass.GetMethod(sMethodName);
                }

                if (webMethod == null)
                {
                    throw new MethodNotFoundException(
                        BaseApplicationException.ENumberError.MethodNotFound,
                        string.Format(CResources.GetResourceString("CWebService_MethodNotFound", "Method {0} not found"), sMethodName));
                }


                // This assumes the method has at least as many parameters as were passed. Extra
                // arguments throw IndexOutOfRangeException.
                for (int i = 0; i < paramList.Length; i++)
                {
                    // find the type we need for parameter......
                    MyWebOutputType = webMethod.GetParameters()[i].ParameterType;

                    // ref and out parameters are reported as T&, so the element type is used for
                    // conversion.
                    if (MyWebOutputType.IsByRef)
                    {
                        MyWebOutputType = MyWebOutputType.GetElementType();
                    }

                    if (paramList[i] != null && paramList[i] is XmlNode && webMethod.GetParameters()[i].ParameterType != typeof(XmlNode))
                    {
                        if (isPrimitiveType(MyWebOutputType))
                        {
                            String sValue = ((XmlNode)paramList[i]).InnerText;
                            // XML passed for a primitive parameter takes its InnerText and
                            // converts it using the current culture.
                            paramList[i] = Convert.ChangeType(sValue, MyWebOutputType);
                        }
                        else
                        {
                            paramList[i] = deserialize(paramList[i], MyWebOutputType);
                        }
                    }
                    else if (paramList[i] != null && MyWebOutputType != null && MyWebOutputType != typeof(XmlNode))
                    {
                        if (isPrimitiveType(MyWebOutputType) && !(paramList[i] is Array))
                        {
                            paramList[i] = Convert.ChangeType(paramList[i], MyWebOutputType);
                        }
                        else if (MyWebOutputType.BaseType == typeof(Enum))
                        {
                            if (paramList[i].GetType() == typeof(string))
                            {
                                // Enum names are matched without regard to case. Non-string values
                                // are left for castParamListObjects.
                                paramList[i] = Enum.Parse(MyWebOutputType, paramList[i].ToString(), true);
                            }
                        }
                        else
                        {
                            Type nullable = Nullable.GetUnderlyingType(MyWebOutputType);
                            if (nullable != null)
                            {
                                paramList[i] = Convert.ChangeType(paramList[i], nullable);
                            }
                        }
                    }
                    else if (paramList[i] == null)
                    {
                        if (MyWebOutputType != null && MyWebOutputType == typeof(string))
                        {
                            // A null string argument becomes string.Empty, so the service gets an
                            // empty element rather than a missing one.
                            paramList[i] = string.Empty;
                        }
                        else
                        {
                            paramList[i] = null;
                        }
                    }
                }

                // castParamListObjects throws MethodNotFoundException when the argument count
                // differs from the method's parameter count.
                paramList = castParamListObjects(webMethod, paramList);
            }
            else
            {
                webMethod = webClass.GetMethod(sMethodName);

                if (webMethod == null)
                {
                    throw new MethodNotFoundException(
                        BaseApplicationException.ENumberError.MethodNotFound,
                        string.Format(CResources.GetResourceString("CWebService_MethodNotFound", "Method {0} not found"), sMethodName));
                }
            }

            //Creating an instance of the class
            Object obj = Activator.CreateInstance(webClass, false);

            //Setting up the proxy
            try
            {
                ((SoapHttpClientProtocol)obj).Proxy = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IProxyUtil>.Service.GetWebProxy();
                ((SoapHttpClientProtocol)obj).Timeout = timeout;
            }
            catch { }

            //Authentication
            WSAuthentication(webClass, obj);

            var listOfHeaderAttributes = webMethod.GetCustomAttributes(typeof(SoapHeaderAttribute), false);

            #region Before Request - Aggregate headers

            // Headers must be set on the proxy before the invoke, and output headers are read from
            // it after.
            ProcessRequestHeaders(webMethod, obj, inputHeaders, listOfHeaderAttributes);

            //Invoke method
            object invokeResult = invokeMethod(webMethod, obj, paramList, thresholdTime);
            ParameterInfo[] myOutputClassinfo = webMethod.GetParameters();
            List<object> ret2 = new List<object>();

            #endregion

            #region After Response- Serialize Boddy And Headers

            outputHeaders = ProcessResponseHeaders(outputHeaders, webClass, obj, listOfHeaderAttributes);

            //If Retval is null, then Don't serialize. Otherwise hersialize
            if (invokeResult != null || myOutputClassinfo.Length > 0)
            {
                ret2.Add(serialize(invokeResult));
            }
            else
            {
                ret2.Add(null);
            }

            if (paramList != null)
            {
                for (int i = 0; i < myOutputClassinfo.Length; i++)
                {
                    // ret2 holds the return value first and then every out or ref parameter, in
                    // declaration order. Serialization failures are swallowed, and the raw value
                    // is added instead.
                    if (myOutputClassinfo[i].IsOut || myOutputClassinfo[i].ParameterType.IsByRef)
                    {

                        try
                        {
                            paramList[i] = serialize(paramList[i]);
                        }
                        catch { }

                        ret2.Add(paramList[i]);
                    }
                }
            }

            return ret2;

            #endregion
        }

        private object[] ProcessResponseHeaders(object[] outputHeaders, Type webClass, object obj, object[] headerAttributes)
        {
            // With no header attributes, the incoming value is returned unchanged. Callers pass
            // null, so that is what they get back.
            if(headerAttributes.Length > 0)
            {
                outputHeaders = GetResponseHeaderValues(webClass, obj, headerAttributes);
                for (int i = 0; i < outputHeaders.Length; i++)
                {
                    if (outputHeaders[i] != null)
                    {
                        //Adding header serializing the object.
                        outputHeaders[i] = (serialize(outputHeaders[i]));
                    }
                }
            }

            return outputHeaders;
        }


        /// <summary>
        /// Gets the values of any output header that the Web service method returns.
        /// </summary>
        /// <param name="webClass">The class that encapsulates the Web service.</param>
        /// <param name="obj">An instance of the class that encapsulates the Web service.</param>
        /// <param name="headerAttributes">The header attributes of the method.</param>
        private object[] GetResponseHeaderValues(Type webClass, object obj, object[] headerAttributes)
        {
            List<object> headerValues = new List<object>();
            // In the case of soapheaders we aggregates all the custom headers in a data structure

            if (headerAttributes.Length > 0)
            {
                foreach (SoapHeaderAttribute attr in headerAttributes)
                {
                    if (attr.Direction == SoapHeaderDirection.Out || attr.Direction == SoapHeaderDirection.InOut)
                    {
                        // Only properties are read here, while request headers may also use
                        // fields. Out headers held in fields are skipped.
                        PropertyInfo prop = webClass.GetProperty(attr.MemberName);

                        if (prop != null)
                        {
                            object headerObject = prop.GetValue(obj, null);
                            headerValues.Add(headerObject);
                        }
                    }
                }
            }

            return headerValues.ToArray();
        }

        /// <summary>
        /// Sets the values of any input header that the Web service method requires.
        /// </summary>
        /// <param name="method">The method of the Web service.</param>
        /// <param name="obj">An instance of the class that encapsulates the Web service.</param>
        /// <param name="headerValues">The array of header values.</param>
        private void ProcessRequestHeaders(MethodInfo method, object obj, object[] headerValues, object[] headerAttributes)
        {
            if (headerAttributes.Length > 0 && headerValues != null)
            {
                foreach (object inHeader in headerValues)
                {
                    var requestHeader = inHeader as XmlDocument;
                    if (requestHeader != null)
                    {
                        // Each XmlDocument header is matched to a header member by its first
                        // child's local name. A leading XML declaration or comment would be
                        // FirstChild and then match nothing.
                        string rootHeaderName = requestHeader.FirstChild.LocalName;

                        foreach (SoapHeaderAttribute attr in headerAttributes)
                        {
                            if (attr.Direction == SoapHeaderDirection.In ||
                                attr.Direction == SoapHeaderDirection.InOut)
                            {
                                Type headerType = null;
                                FieldInfo field = null;
                                PropertyInfo prop = method.DeclaringType.GetProperty(attr.MemberName);

                                //Gets the corresponding object that represents the SoapHeader in the proxy.
                                if (prop != null)
                                {
                                    headerType = prop.PropertyType;
                                }
                                else
                                {
                                    field = method.DeclaringType.GetField(attr.MemberName);

                                    if (field != null)
                                    {
                                        headerType = field.FieldType;
                                    }
                                }

                                //Sets the header value using reflection.s
                                if (headerType != null && GetTypeName(headerType).Equals(rootHeaderName))
                                {
                                    object headerObject = deserialize(requestHeader, headerType);

                                    if (prop != null)
                                    {
                                        prop.SetValue(obj, headerObject, null);
                                        // The first matching header member takes the document.
                                        // Entries in headerValues that are not XmlDocument are
                                        // ignored.
                                        break;
                                    }
                                    else if (field != null)
                                    {
                                        field.SetValue(obj, headerObject);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the type name as specified in the XmlTypeAttribute
        /// or the element name assigned by XmlRootAttribute.
        /// </summary>
        /// <param name="type">The object type.</param>
        /// <returns>The name for the object type.</returns>
        public String GetTypeName(Type type)
        {
            object[] attributes = type.GetCustomAttributes(typeof(XmlTypeAttribute), false);

            // The name is resolved in this order: XmlType name, then XmlRoot element name, then
            // the CLR name with a trailing "&" from a by-ref type removed.
            if (attributes.Length > 0 && ((XmlTypeAttribute)attributes[0]).TypeName != String.Empty)
            {
                return ((XmlTypeAttribute)attributes[0]).TypeName;
            }

            attributes = type.GetCustomAttributes(typeof(XmlRootAttribute), false);

            if (attributes.Length > 0 && ((XmlRootAttribute)attributes[0]).ElementName != String.Empty)
            {
                return ((XmlRootAttribute)attributes[0]).ElementName;
            }

            //Delete "&" if it exist
            String sName = type.Name;
            if (sName.Length > 0)
            {
                if (sName.Substring(sName.Length - 1, 1) == "&")
                    sName = sName.Remove(sName.Length - 1);

                return sName.Substring(sName.LastIndexOf('.') + 1);
            }
            return String.Empty;
        }




        private Type GetWSClass(Type[] webClasses, Type webClass, string methodName)
        {
            return webClasses.FirstOrDefault(c =>
                (c.BaseType == typeof(WebServicesClientProtocol) || c.BaseType == typeof(SoapHttpClientProtocol)) &&
                c.GetMethod(methodName) != null);
        }

        /// <summary>
        /// Performs web service authentication by checking if a custom user/password/domain was passed or by
        /// simply using the credential cache object
        /// </summary>
        /// <param name="webClass">Type of class it is used for determining if its a SoapDocument service for instatiating SecurityHeaders</param>
        /// <param name="obj">instance of the web service class</param>
        private void WSAuthentication(Type webClass, Object obj)
        {
            try
            {
                // Explicit credentials and WS-Security are applied only when the credentials did
                // not come from the web request.
                if (!bAutoCredentials)
                {
                    ICredentials myCredential = null;

                    string sWSSecurityType = (string)CCacheManager.OperationCache.GetData("APPLICDATA", "WSSecurityType" + Thread.CurrentThread.ManagedThreadId);
                    if ((sWSSecurityType != null) && (sWSSecurityType.ToLower().Equals(SECURECONVERSATIONHEADERTOKEN)))
                    {
                        string username = (string)CCacheManager.OperationCache.GetData("APPLICDATA", "WSSecurityType" + Thread.CurrentThread.ManagedThreadId + "_Username");
                        // The secure-conversation password is always decrypted, unlike the
                        // constructor, which first checks IsEncrypted.
                        string password = PrireNor.Commons.Encryption.DecryptString((string)CCacheManager.OperationCache.GetData("APPLICDATA", "WSSecurityType" + Thread.CurrentThread.ManagedThreadId + "_Password"));
                        wseSecurity(webClass, obj, username, password);
                    }

                    // A user name without a password falls back to the process's default
                    // credentials.
                    if (sUserName != null && sUserName.Length > 0 && sPassword != null && sPassword.Length > 0 && sDomain != null && sDomain.Length > 0)
                        myCredential = new NetworkCredential(sUserName, sPassword, sDomain);
                    else if (sUserName != null && sUserName.Length > 0 && sPassword != null && sPassword.Length > 0)
                        myCredential = new NetworkCredential(sUserName, sPassword);
                    else
                        myCredential = CredentialCache.DefaultCredentials;

                    SoapHttpClientProtocol myWebService = (SoapHttpClientProtocol)obj;
                    myWebService.Credentials = myCredential;
                    myWebService.Proxy = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IProxyUtil>.Service.GetWebProxy();
                }
            }
            catch { }
        }

        /// <summary>
        /// Invokes web service method and does some validation/sanity checking.
        /// </summary>
        /// <param name="webMethod">MethodInfo web service method instance (method to be called)</param>
        /// <param name="obj">instance of the web service class</param>
        /// <param name="paramList">Method parameters</param>
        /// <returns>produces the return value of the web method</returns>
        private object invokeMethod(MethodInfo webMethod, object obj, object[] paramList, int thresholdtime)
        {

            try
            {
                // SetStartTime and SetEndTime in finally bracket only the remote call. The
                // threshold is checked even when the call fails.
                InterfaceErrorLogger.SetStartTime(sUrl, webMethod.Name);
                return webMethod.Invoke(obj, paramList);
            }
            catch (System.Exception e)
            {
                // A timeout shows up directly or wrapped once, as TargetInvocationException from
                // MethodInfo.Invoke. Only one level is checked.
                if ((e.GetType() == typeof(System.Net.WebException) && ((System.Net.WebException)(e)).Status == System.Net.WebExceptionStatus.Timeout) ||
                    (e.InnerException != null &&
                    e.InnerException.GetType() == typeof(System.Net.WebException) &&
                    ((System.Net.WebException)(e.InnerException)).Status == System.Net.WebExceptionStatus.Timeout)
                   )
                {

                    throw new CValidationException(BaseApplicationException.ENumberError.TooManyFunctionCalls,
                                                   CResources.GetResourceString("CWebService_WebServiceInvocationTimedOut", "The operation has timed out"),
                                                   false);
                }
                else
                {
                    throw new WebServiceInvocationException(
                    BaseApplicationException.ENumberError.TooManyFunctionCalls,
                    string.Format(CResources.GetResourceString("CWebService_WebServiceInvocationException", "Error invoking web service: Url: {0}, Method: {1} Error: {2}"),
                                  ((SoapHttpClientProtocol)obj).Url,
                                  webMethod.Name,
                                  ExtractInnerExceptionMessages(e)), e);

                }
            }
            finally
            {
                InterfaceErrorLogger.SetEndTime(thresholdtime);
            }


        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="p">XmlNode containing serialized object</param>
        /// <param name="objRequestType">Type of object be serialized</param>
        /// <returns>Deserialized object of given type</returns>
        /// <exception cref="SerializationException" />
        private object deserialize(object p, Type objRequestType)
        {
            try
            {
                // The argument must be an XmlNode; any other type gives an InvalidCastException
                // that is wrapped as SerializationException.
                System.IO.TextReader tr = new System.IO.StringReader(((XmlNode)p).OuterXml);
                System.Xml.Serialization.XmlSerializer mySer = new System.Xml.Serialization.XmlSerializer(objRequestType);
                Object oMyData = mySer.Deserialize(tr);

                return oMyData;
            }
            catch (Exception x)
            {
                throw new SerializationException(BaseApplicationException.ENumberError.CouldNotSerializeObject,
                                                 string.Format(CResources.GetResourceString("CWebService_ErrorSerializing", "Could not serialize/deserialize type {0} on Web Service invocation."),
                                                               objRequestType) + " " + ExtractInnerExceptionMessages(x), x);
            }
        }

        /// <summary>
        /// Serializes an Object
        /// </summary>
        /// <param name="p">Object to be serialized</param>
        /// <returns>XmlNode with serialization</returns>
        /// <exception cref="SerializationException" />
        private object serialize(object p)
        {
            try
            {
                if (p != null)
                {
                    // Enums are returned as their name and primitives as they are. Everything else
                    // becomes an XmlDocument.
                    if (p.GetType().BaseType == typeof(Enum))
                    {
                        p = p.ToString();
                    }
                    else if (!isPrimitiveType(p.GetType()))
                    {
                        XmlSerializer xsRequestSerializer = new XmlSerializer(p.GetType());
                        StringBuilder swRequest = new StringBuilder();
                        using (StringWriter writer = new StringWriter(swRequest))
                        {
                            xsRequestSerializer.Serialize(writer, p);
                        }

                        swRequest.Replace("utf-16", "utf-8");
                        XmlDocument returnedSwRequest = new XmlDocument();
                        returnedSwRequest.LoadXml(swRequest.ToString());

                        p = returnedSwRequest;
                    }
                }

                return p;
            }
            catch (Exception x)
            {
                throw new SerializationException(BaseApplicationException.ENumberError.CouldNotSerializeObject,
                                                 string.Format(CResources.GetResourceString("CWebService_ErrorSerializing", "Could not serialize/deserialize type {0}"),
                                                               p.GetType()) + " " + ExtractInnerExceptionMessages(x), x);
            }
        }

        /// <summary>
        /// Extracts the messages of the exception and all its inner exceptions.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private String ExtractInnerExceptionMessages(Exception ex)
        {
            string sMessageAggregated = string.Empty;
            while (ex != null)
            {
                sMessageAggregated = sMessageAggregated + ex.Message + " \r\n";
                ex = ex.InnerException;
            }

            return sMessageAggregated;
        }

        /// <summary>
        /// Checks if a specified type is a primitive type (int, string, bool, char etc - native)
        /// </summary>
        /// <param name="type">System.Type to be checked</param>
        /// <returns>true if type is native, falsde otherwise</returns>
        private bool isPrimitiveType(Type type)
        {
            // Despite the name, the list also counts String, DateTime, Decimal, XmlNode and byte
            // arrays as primitive, so they are never XML-serialized or deserialized. Int32,
            // Single, Byte and SByte are each listed twice. Enums and nullables are not included.
            if (
                (type == typeof(System.Boolean)) ||
                (type == typeof(Byte)) ||
                (type == typeof(SByte)) ||
                (type == typeof(Char)) ||
                (type == typeof(System.DateTime)) ||
                (type == typeof(Decimal)) ||
                (type == typeof(Double)) ||
                (type == typeof(Single)) ||
                (type == typeof(Int32)) ||
                (type == typeof(Int16)) ||
                (type == typeof(Byte)) ||
                (type == typeof(Int64)) ||
                (type == typeof(SByte)) ||
                (type == typeof(Single)) ||
                (type == typeof(String)) ||
                (type == typeof(UInt32)) ||
                (type == typeof(UInt16)) ||
                (type == typeof(UInt32)) ||
                (type == typeof(UInt64)) ||
                (type == typeof(XmlNode)) ||
                (type == typeof(byte[])) ||
                (type == typeof(SByte[]))
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Casts parameter list objects with the parameters input types in the specified method
        /// </summary>
        /// <param name="webMethod">Web service method</param>
        /// <param name="paramList">Parameter list to be casted</param>
        /// <returns>Changed paramList array</returns>
        private object[] castParamListObjects(MethodInfo webMethod, object[] paramList)
        {
            //New object array
            object[] objects = new object[paramList.Length];

            //Getting parameter definition
            ParameterInfo[] paramListOfMethod = webMethod.GetParameters();

            //No parameter length
            if (paramListOfMethod.Length != paramList.Length)
            {
                throw new MethodNotFoundException(BaseApplicationException.ENumberError.MethodNotFound,
                    string.Format(CResources.GetResourceString("CWebService_ErrorParameters", "Method {0} not found"), webMethod.Name));
            }

            int i = 0;

            //Try to cast objects
            try
            {
                foreach (Object param in paramList)
                {
                    // The switch keys on FullName. "System.Double?" and "System.XmlDocument" are
                    // never produced as FullName values, so those types fall to the default case
                    // and pass unchanged. Convert.ToInt32 and the other converters turn null into
                    // a default value, and ToString turns null into an empty string.
                    switch (paramListOfMethod[i].ParameterType.FullName)
                    {
                        case "System.Int32": objects[i] = Convert.ToInt32(param); break;
                        case "System.Double?": objects[i] = Convert.ToDouble(param); break;
                        case "System.Decimal": objects[i] = Convert.ToDecimal(param); break;
                        case "System.DateTime": objects[i] = Convert.ToDateTime(param); break;
                        case "System.Boolean": objects[i] = Convert.ToBoolean(param); break;
                        case "System.Byte": objects[i] = Convert.ToByte(param); break;
                        case "System.Single": objects[i] = Convert.ToSingle(param); break;
                        case "System.Char": objects[i] = Convert.ToChar(param); break;
                        case "System.String": objects[i] = Convert.ToString(param); break;
                        case "System.XmlDocument": objects[i] = (XmlNode)param; break;
                        default: objects[i] = param; break;
                    }
                    i++;
                }
            }
            catch (Exception x)
            {
                throw new ApplicationException(CResources.GetResourceString("CWebService_ErrorParametersCast", "Could not cast object in parameters list to the expected type in the web method in the web service."), x);
            }

            return objects;
        }
        #endregion
    }
}
