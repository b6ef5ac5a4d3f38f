/*
 * Calls one operation of a SOAP web service through a generated WCF client proxy, using the
 * settings in a ServiceInvokatorContext. Invoke runs fixed steps in order. It loads the proxy
 * assembly and its config path from the global cache, or generates them. It builds a typed channel
 * from the cached client configuration and resolves the operation's MethodInfo. It converts the
 * request values to the operation's parameter types, calls through reflection, and returns the
 * result and any out/ref values as XML nodes or simple values. The per-call state sits in instance
 * fields, so one instance handles one call at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Security;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.Cache;
using PrireNor.Defs;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon;
using Vision.Web;
using PrireNor.Interop.ExceptionManagement;
using PrireNor.Interop.Utils;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Each Invoke overwrites the fields below, and CloseClient clears the channel and factory when
    /// the call ends.
    /// </summary>
    public class ServiceInvokator : IServiceInvokator
    {
        //Services consumed
        private IProxyGeneratorFacade _proxyGeneratorFacade;
        private IProxyUtil _proxyUtil;
        private ServiceInvokatorContext _context;
        /// <summary>
        /// Generated proxy assembly, shared through the global cache per Url, so it is the same
        /// object across calls.
        /// </summary>
        private Assembly _proxyAssembly;
        /// <summary>
        /// Operation on the contract interface; LoadParameters and ProcessReturnValues read its
        /// parameter list, so it must be set before them.
        /// </summary>
        private MethodInfo _method;
        /// <summary>
        /// Typed channel created by GetClient, held as object because its type is known only at run
        /// time.
        /// </summary>
        private object _clientChannel;
        /// <summary>
        /// Factory that created _clientChannel, kept so it can be closed after the channel.
        /// </summary>
        private ICommunicationObject _channelFactory;
        /// <summary>
        /// Path of the config file written with the proxy, read by GetClient when no configuration
        /// is cached for the Url.
        /// </summary>
        private string _proxyConfigPath = string.Empty;

        public ServiceInvokator(IProxyGeneratorFacade proxyGeneratorFacade, IProxyUtil proxyUtil)
        {
            this._proxyGeneratorFacade = proxyGeneratorFacade;
            this._proxyUtil = proxyUtil;
        }

        /// <summary>
        /// Returns a list whose first item is the operation's result and whose following items are
        /// the out/ref parameter values, in parameter order. Exceptions from any step propagate,
        /// but the channel and factory are still closed.
        /// </summary>
        public List<object> Invoke(ServiceInvokatorContext context)
        {
            // Times the whole call under the context's RestMethod name; the timer ends when the
            // using block is left.
            using (((ExternalTime)"Service")["ServiceMethodName", context.RestMethod])
            {
                // The steps read the context through this field instead of taking it as an
                // argument.
                this._context = context;
                try
                {
                    // Order matters: the client step needs the assembly, parameter conversion
                    // needs the resolved method, and result processing needs the updated
                    // RequestValues.
                    LoadProxyAssembly();
                    LoadClientInstance();
                    LoadParameters();
                    object returnValue = InvokeWebService();
                    return ProcessReturnValues(returnValue);
                }
                finally
                {
                    // Runs on success and on failure, so a failed call does not leave an open
                    // channel or factory.
                    CloseClient();
                }
            }
        }

        /// <summary>
        /// Clears the fields before closing, so a close that throws cannot leave stale objects for
        /// the next call. The channel is closed before its factory.
        /// </summary>
        private void CloseClient()
        {
            var channel = this._clientChannel as ICommunicationObject;
            var factory = this._channelFactory;
            this._clientChannel = null;
            this._channelFactory = null;
            CloseOrAbort(channel);
            CloseOrAbort(factory);
        }

        /// <summary>
        /// Closes a channel or channel factory; a faulted one, or one whose close fails, is aborted.
        /// </summary>
        internal static void CloseOrAbort(ICommunicationObject item)
        {
            // Null is accepted because CloseClient may run before any client was created.
            if (item == null)
                return;
            try
            {
                // Close on a faulted object throws, so a faulted object is aborted directly.
                if (item.State == CommunicationState.Faulted)
                    item.Abort();
                else
                    item.Close();
            }
            catch
            {
                // Any exception from Close is swallowed here, and the object is aborted so its
                // resources are still released.
                item.Abort();
            }
        }

        /// <summary>
        /// Loads the proxy assembly from the cache or generates a new one.
        /// </summary>
        private void LoadProxyAssembly()
        {
            // The assembly key carries a "Version01" suffix while the config path key uses the
            // bare Url.
            this._proxyAssembly = (Assembly)CCacheManager.GlobalCache.GetData("INTPROXYAS", _context.Url + "Version01");
            this._proxyConfigPath = (string)CCacheManager.GlobalCache.GetData("INTPXYCPTH", _context.Url);
            // If either cache entry is missing, both are regenerated and rewritten together, so
            // the assembly and its config path stay in step.
            if (this._proxyAssembly == null || string.IsNullOrEmpty(_proxyConfigPath))
            {
                var resourceXml = this._context.ResourceXml;
                var cachePath = Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.EProjectFolder.Temporary, this._context.ProjectName);
                var cred = new NetworkCredential(this._context.UserName, this._context.Password, this._context.Domain);
                // Downloads the service description with the context's credentials through the
                // configured web proxy. It writes the config into the project's temporary folder
                // and returns its path through _proxyConfigPath. It may also change the resource
                // XML, which is copied back to the context.
                this._proxyAssembly = _proxyGeneratorFacade.GenerateDownloadingResources(this._context.Url, cred, this._context.ServerName, this._context.ProjectName, ref resourceXml, cachePath, out _proxyConfigPath, false, "", true, null, null, this._proxyUtil.GetWebProxy());
                CCacheManager.GlobalCache.Add("INTPXYCPTH", _context.Url, this._proxyConfigPath);
                CCacheManager.GlobalCache.Add("INTPROXYAS", _context.Url + "Version01", this._proxyAssembly);
                _context.ResourceXml = resourceXml;
            }
        }

        private void LoadClientInstance()
        {
            // The client type is the first generated type that implements IClientChannel. First
            // throws if the assembly has none.
            var clientChannelType = this._proxyAssembly.GetTypes().First(t => t.GetInterface("IClientChannel") == typeof(IClientChannel));
            // The contract is taken to be the client's first interface that shares its namespace,
            // which excludes the framework interfaces.
            var contractType = clientChannelType.GetInterfaces().First(i => i.Namespace == clientChannelType.Namespace);
            this._method = GetServiceMethod(contractType, this._context.MethodName);
            if (this._method == null)
                throw new MethodNotFoundException(BaseApplicationException.ENumberError.e735, String.Format(CResources.GetResourceString("CWebService_MethodNotFound", "Method {0} not found"), this._context.MethodName));
            // GetClient is generic in the channel type, which is known only at run time, so it is
            // closed over clientChannelType and invoked by reflection.
            this._clientChannel = GetType().GetMethod("GetClient", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(clientChannelType).Invoke(this, new object[] { contractType });
        }

        /// <summary>
        /// Returns the MethodInfo for the specified operation. When overloading is used and
        /// the WebService is generated with Axis (Java) the resolution of what overloaded method to
        /// invoke won't be accurate because Axis generates the wsdl/proxies with the parameter names of the
        /// methods suffixed with the ordinal position of the parameter.  So for example:
        ///
        /// public int Add(int n1, int n2);
        ///
        /// Gets converted to:
        ///
        /// public int Add(int n1_1, int n2_2);
        /// public int Add(string n1_1, string n2_2);
        ///
        /// This results in having the same number of parameters but with different parameters types and names, causing that
        /// GetMethod could not determinate which overloaded method to invoke because just use numbers of parameters.
        ///
        /// This method uses the requestValues array to determine the parameter types and uses a MethodInfo that match their parameters
        /// types
        /// </summary>
        /// <param name="contractType">The service contract type.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns></returns>
        private MethodInfo GetServiceMethod(Type contractType, string methodName)
        {
            // Request values typed with the "--Type-->" marker are replaced by null here.
            // LoadParameters, which runs later, therefore sees null for them.
            MethodInfo methodInfo = null;
            if (this._context.RequestValues != null)
            {
                Type[] methodParams = new Type[this._context.RequestValues.Length];
                for (int i = 0; i < this._context.RequestValues.Length; i++)
                {
                    if (this._context.RequestValues[i] is string)
                    {
                        //Check Special prefix "--Type-->" for Boolean values
                        string strValue = Convert.ToString(this._context.RequestValues[i]);
                        // The type name is everything after the first nine characters, the length
                        // of the marker, so the marker must begin the string. For example,
                        // "--Type-->System.Boolean" gives typeof(bool) and the value becomes null.
                        if (strValue.IndexOf("--Type-->") >= 0)
                        {
                            string strType = strValue.Substring(9);
                            methodParams[i] = Type.GetType(strType);
                            this._context.RequestValues[i] = null;
                        }
                        else
                        {
                            methodParams[i] = this._context.RequestValues[i].GetType();
                        }

                    }
                    else
                    {
                        // A null value leaves a null entry, which makes the typed GetMethod below
                        // throw; the catch then sends the lookup to the name-only fallback.
                        methodParams[i] = this._context.RequestValues[i]?.GetType();
                    }
                }

                try
                {
                    // Matches an overload by the exact run-time types of the values. A value whose
                    // type differs from the declared parameter type, such as a string for an int,
                    // finds no match.
                    methodInfo = contractType.GetMethod(methodName, methodParams);
                }
                catch
                {
                    //Do nothing
                }
            }
            // Falls back to lookup by name alone; if the name is overloaded this throws an
            // ambiguity error, and if it is not found, null reaches the caller.
            if (methodInfo == null)
            {
                methodInfo = contractType.GetMethod(methodName);
            }
            return methodInfo;
        }

        private T GetClient<T>(Type contractType) where T : IClientChannel
        {
            // The contract's ConfigurationName links it to an endpoint in the client section of
            // the proxy config.
            var contractAttribute = contractType.GetCustomAttributes(typeof(ServiceContractAttribute), false).First() as ServiceContractAttribute;
            // The parsed configuration is cached per Url, so the config file is opened only on the
            // first call for that Url.
            System.Configuration.Configuration configuration = (System.Configuration.Configuration)CCacheManager.GlobalCache.GetData("INTPROXYCF", _context.Url);
            if (configuration == null)
            {
                var configMap = new System.Configuration.ExeConfigurationFileMap();
                configMap.ExeConfigFilename = _proxyConfigPath;
                configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(configMap, System.Configuration.ConfigurationUserLevel.None);
                CCacheManager.GlobalCache.Add("INTPROXYCF", _context.Url, configuration);
            }
            // Uses the first client endpoint whose contract name matches; First throws if the
            // config has none.
            ChannelFactory<T> channelFactory = new ConfigurationChannelFactory<T>(ServiceModelSectionGroup.GetSectionGroup(configuration).Client.Endpoints.OfType<ChannelEndpointElement>().First(e => e.Contract == contractAttribute.ConfigurationName).Name, configuration, null);
            channelFactory.Credentials.UserName.UserName = _context.UserName;
            channelFactory.Credentials.UserName.Password = _context.Password;
            // The service certificate must validate through its chain of trust.
            channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;
            // Stored before the channel is created, so CloseClient can release the factory even if
            // CreateChannel throws.
            this._channelFactory = channelFactory;
            return channelFactory.CreateChannel();
        }

        /// <summary>
        /// Converts each request value in place to the type of the matching parameter of _method.
        /// RequestValues must not hold more entries than the method has parameters, or the indexing
        /// below throws.
        /// </summary>
        private void LoadParameters()
        {
            if (_context.RequestValues != null)
            {
                Type[] methodParams = new Type[_context.RequestValues.Length];
                for (int i = 0; i < _context.RequestValues.Length; i++)
                {
                    if (_context.RequestValues[i] is string)
                    {
                        //Check Special prefix "--Type-->" for Boolean values
                        string strValue = Convert.ToString(_context.RequestValues[i]);
                        if (strValue.IndexOf("--Type-->") >= 0)
                        {
                            string strType = strValue.Substring(9);
                            methodParams[i] = Type.GetType(strType);
                            _context.RequestValues[i] = null;
                        }
                        else
                        {
                            methodParams[i] = _context.RequestValues[i].GetType();
                        }

                    }
                    else
                    {
                        methodParams[i] = _context.RequestValues[i]?.GetType();
                    }


                }
                for (int i = 0; i < _context.RequestValues.Length; i++)
                {
                    // Out/ref parameters report a ByRef type, which is unwrapped so the
                    // conversions target the element type.
                    Type paramType = _method.GetParameters()[i].ParameterType;

                    if (paramType.IsByRef)
                    {
                        paramType = paramType.GetElementType();
                    }

                    // An XmlNode passed for a parameter that is not declared as XmlNode is turned
                    // into an object by XmlSerializer.
                    if (_context.RequestValues[i] != null && _context.RequestValues[i] is XmlNode && _method.GetParameters()[i].ParameterType != typeof(XmlNode)) // Deserialize
                    {
                        this._context.RequestValues[i] = Deserialize(_context.RequestValues[i], paramType);
                    }
                    else if (_context.RequestValues[i] != null && paramType != null && paramType != typeof(XmlNode))
                    {
                        // Arrays are excluded because Convert.ChangeType cannot convert them. For
                        // example, "42" for an int parameter becomes 42.
                        if (IsPrimitiveType(paramType) && !(_context.RequestValues[i] is System.Array)) // Cast to type
                        {
                            _context.RequestValues[i] = Convert.ChangeType(_context.RequestValues[i], paramType);
                        }
                        else if (paramType.BaseType == typeof(System.Enum))
                        {
                            // Only strings are parsed, and case is ignored, so "red" for an enum
                            // with a Red member becomes that member. An enum value of any other
                            // type is left as it is.
                            if (_context.RequestValues[i].GetType() == typeof(string))
                            {
                                _context.RequestValues[i] = Enum.Parse(paramType, _context.RequestValues[i].ToString(), true);
                            }
                        }
                        else //Check for nullable types
                        {
                            // Nullable parameters are converted to their underlying type; for
                            // example, "5" for int? becomes the int 5.
                            var undelyingType = Nullable.GetUnderlyingType(paramType);
                            if (undelyingType != null)
                            {
                                _context.RequestValues[i] = Convert.ChangeType(_context.RequestValues[i], undelyingType);
                            }
                        }

                    }
                    else if (_context.RequestValues[i] == null)
                    {
                        // On Null value on string parameter could be a strong issue. 
                        // That it is added with default value as string Empty
                        if (paramType != null && paramType == typeof(string))
                        {
                                // Null for a string parameter is sent as an empty string; for any
                                // other type it stays null.
                                _context.RequestValues[i] = string.Empty;
                        }
                        else
                        {
                            _context.RequestValues[i] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records start and end times for the interface error log around the call; the end time is
        /// logged against the context's ThresholdTime.
        /// </summary>
        private object InvokeWebService()
        {
            try
            {
                InterfaceErrorLogger.SetStartTime(_context.Url, _method.Name);
                // Invoke writes values produced by out/ref parameters back into RequestValues,
                // which ProcessReturnValues then reads.
                object returnValue = _method.Invoke(_clientChannel, _context.RequestValues);
                return returnValue;
            }
            catch (Exception ex)
            {
                // Reflection wraps the service's exception, so a timeout is detected on the
                // exception itself or on its first inner exception only.
                if ((ex.GetType() == typeof(WebException) && ((WebException)ex).Status == WebExceptionStatus.Timeout)
                    || (ex.InnerException != null && ex.InnerException.GetType() == typeof(WebException) && ((WebException)ex.InnerException).Status == WebExceptionStatus.Timeout))
                {
                    throw new CValidationException(BaseApplicationException.ENumberError.e764, CResources.GetResourceString("CWebService_WebServiceInvocationTimedOut", "The operation has timed out"), false);
                }
                throw new WebServiceInvocationException(BaseApplicationException.ENumberError.e764, String.Format(CResources.GetResourceString("CWebService_WebServiceInvocationException", "Error invoking web service: Url: {0}, Method: {1} Error: {2}"), this._context.Url, this._method.Name, ExtractInnerExceptionMessages(ex)), ex);
            }
            finally
            {
                InterfaceErrorLogger.SetEndTime(_context.ThresholdTime);
            }
        }

        /// <summary>
        /// Rebuilds an object of the requested type from the node's outer XML; any failure becomes
        /// a SerializationException that names the type.
        /// </summary>
        private object Deserialize(object p, Type objRequestType)
        {
            try
            {
                TextReader reader = new StringReader(((XmlNode)p).OuterXml);
                var serializer = new XmlSerializer(objRequestType);
                return serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                throw new SerializationException(BaseApplicationException.ENumberError.e923, String.Format(CResources.GetResourceString("CWebService_ErrorSerializing", "Could not serialize/deserialize type {0} on Web Service invocation."), objRequestType) + " " + ExtractInnerExceptionMessages(ex), ex);
            }
        }

        /// <summary>
        /// Enums become their name, types treated as primitive pass through unchanged, and every
        /// other object becomes an XmlDocument holding its XmlSerializer output.
        /// </summary>
        private object Serialize(object p)
        {
            try
            {
                if (p != null)
                {
                    if (p.GetType().BaseType == typeof(System.Enum))
                    {
                        p = p.ToString();
                    }
                    else if (!IsPrimitiveType(p.GetType()))
                    {
                        var x = new XmlSerializer(p.GetType());

                        var sb = new System.Text.StringBuilder();
                        var sw = new System.IO.StringWriter(sb);
                        x.Serialize(sw, p);
                        // StringWriter declares utf-16, so "utf-16" is replaced with "utf-8" in
                        // the text before it is loaded as a document.
                        sb.Replace("utf-16", "utf-8");
                        var result = new XmlDocument();

                        result.LoadXml(sb.ToString());
                        p = result;
                    }
                }

                return p;
            }
            catch (Exception ex)
            {
                throw new SerializationException(BaseApplicationException.ENumberError.e923, String.Format(CResources.GetResourceString("CWebService_ErrorSerializing", "Could not serialize/deserialize type {0}"), p.GetType()) + " " + ExtractInnerExceptionMessages(ex), ex);
            }
        }

        /// <summary>
        /// Decides which values get scalar conversion in LoadParameters and which results are kept
        /// as they are by Serialize. Besides numeric types, the list counts string, DateTime,
        /// XmlNode and byte arrays as primitive.
        /// </summary>
        private bool IsPrimitiveType(Type type)
        {
            if (type == typeof(bool) ||
                type == typeof(byte) ||
                type == typeof(sbyte) ||
                type == typeof(char) ||
                type == typeof(DateTime) ||
                type == typeof(decimal) ||
                type == typeof(double) ||
                type == typeof(float) ||
                type == typeof(int) ||
                type == typeof(short) ||
                type == typeof(Int32) ||
                type == typeof(long) ||
                type == typeof(sbyte) ||
                type == typeof(float) ||
                type == typeof(string) ||
                type == typeof(uint) ||
                type == typeof(UInt16) ||
                type == typeof(UInt32) ||
                type == typeof(UInt64) ||
                type == typeof(XmlNode) ||
                type == typeof(byte[]) ||
                type == typeof(sbyte[]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extracts the inner exception messages.
        /// </summary>
        /// <param name="ex">The inicial ex.</param>
        /// <returns></returns>
        private string ExtractInnerExceptionMessages(Exception ex)
        {
            // With no inner exception only the top message is used; otherwise each message from
            // outer to inner is added, each followed by " \r\n".
            string msg = string.Empty;
            if (ex.InnerException == null)
            {
                msg = ex.Message + " \r\n";
            }
            else
            {
                while (ex != null)
                {
                    msg += ex.Message + " \r\n";
                    ex = ex.InnerException;
                }
            }
            // Angle brackets are escaped, so an outer "A" with an inner "B<x>" gives "A
            // \r\nB&lt;x&gt; \r\n".
            msg = msg.Replace("<", "&lt;");
            msg = msg.Replace(">", "&gt;");

            return msg;
        }

        /// <summary>
        /// Processes the return values.
        /// </summary>
        /// <param name="retVal">The ret val.</param>
        /// <returns></returns>
        private List<object> ProcessReturnValues(object retVal)
        {
            object[] reqParams = this._context.RequestValues;
            ParameterInfo[] paramInfo = _method.GetParameters();

            List<object> returnArray = new List<object>();

            //Serialize one
            if (retVal != null || paramInfo.Length != 0)
            {
                // The first item is always the result. A null result is added as null, whichever
                // branch is taken, because Serialize returns null unchanged.
                returnArray.Add(Serialize(retVal));
            }
            else //Serialize null
            {
                returnArray.Add(null);
            }

            //Iterate byref params
            if (reqParams != null)
            {
                // Walks the method's parameters, not the values, and appends one item for each out
                // or ref parameter; for int Foo(ref Bar b, int x) the list is [result, b].
                for (int i = 0; i < paramInfo.Length; i++)
                {
                    if (paramInfo[i].IsOut || paramInfo[i].ParameterType.IsByRef)
                    {
                        try
                        {
                            // If serialization fails, the error is ignored and the value is added
                            // as it is.
                            reqParams[i] = Serialize(reqParams[i]);
                        }
                        catch
                        {
                            // Nothing
                        }
                        returnArray.Add(reqParams[i]);
                    }
                }
            }
            return returnArray;
        }
    }
}
