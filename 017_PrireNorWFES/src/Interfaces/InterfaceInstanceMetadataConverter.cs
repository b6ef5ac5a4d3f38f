/*
 * Converts a stored interface instance and the settings of one interface environment into the
 * runtime CInterfaceInstance model. ConvertToCInterfaceInstance copies the scalar fields. It hands
 * the endpoint, timeout and credentials to GetInterfaceMetadata and the parameter list to
 * GetInterfaceParams, which builds error handlers through GetInterfaceParamErrors. The injected
 * IUtils is used only in that last step, to turn transition GUIDs into numeric ids. Schema and XSL
 * texts arrive Base64-encoded and are decoded along the way.
 */
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Systems;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.WFES.Interfaces.Model;
using System;
using System.Collections.Generic;
using System.Text;

namespace PrireNor.WFES.Interfaces
{

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class InterfaceInstanceMetadataConverter : IInterfaceInstanceMetadataConverter
    {
        /// <summary>
        /// Resolves the transition GUIDs of parameter error handlers; the container supplies it
        /// through the constructor.
        /// </summary>
        private IUtils _utils;

        public InterfaceInstanceMetadataConverter(IUtils utils)
        {
            _utils = utils;
        }

        public CInterfaceInstance ConvertToCInterfaceInstance(InterfaceInstance interfaceInstance, InternalInterfaceEnviroment interfaceEnvironment)
        {
            CInterfaceInstance interfaceInstanceConvert = new CInterfaceInstance();
            interfaceInstanceConvert.DisplayName = interfaceInstance.Displayname;
            interfaceInstanceConvert.OnErrorAction = interfaceInstance.Action;
            // Without a transition, the converted TransitionId keeps its default value.
            if (interfaceInstance.Transition != null)
            {
                interfaceInstanceConvert.TransitionId = interfaceInstance.Transition.Id;
            }
            interfaceInstanceConvert.EndPointUrl = interfaceInstance.PortEndpoint;
            interfaceInstanceConvert.Interface = GetInterfaceMetadata(interfaceInstance, interfaceEnvironment);
            interfaceInstanceConvert.InterfaceParams = GetInterfaceParams(interfaceInstance.Serviceparams);
            interfaceInstanceConvert.RESTServiceURL = interfaceInstance.Restserviceurl;
            interfaceInstanceConvert.RESTMethod = interfaceInstance.Restmethod;

            return interfaceInstanceConvert;
        }

        private CInterfaceInstanceParam[] GetInterfaceParams(List<InterfaceParam> interfaceParams)
        {
            // A null list yields null rather than an empty array, while an empty list yields an
            // empty array.
            if (interfaceParams == null)
            {
                return null;
            }
            List<CInterfaceInstanceParam> interfaceParamsConvert = new List<CInterfaceInstanceParam>();

            foreach (InterfaceParam interfaceParam in interfaceParams)
            {
                CInterfaceInstanceParam interfaceParamConvert = new CInterfaceInstanceParam();
                interfaceParamConvert.Direction = interfaceParam.Direction;
                interfaceParamConvert.Name = interfaceParam.Name;
                interfaceParamConvert.Type = interfaceParam.Type;

                // Input, Both and InStorage parameters fill the Output members (XPath, schema and
                // XSL). Every other direction fills InputXPath and InputXSL and never gets a
                // schema.
                if (interfaceParam.Direction == EInterfaceParamDirection.Input
                    || interfaceParam.Direction == EInterfaceParamDirection.Both
                    || interfaceParam.Direction == EInterfaceParamDirection.InStorage)
                {
                    // A catalog XPath wins, then the parameter's own XPath if it is non-empty,
                    // otherwise the empty string; the same order is used in the else branch, so
                    // the chosen XPath is never null.
                    interfaceParamConvert.OutputXPath = (interfaceParam.CatalogXPath != null) ? interfaceParam.CatalogXPath.Xpath.BaXpath.Xpath : (!string.IsNullOrEmpty(interfaceParam.XPath)) ? interfaceParam.XPath : string.Empty;
                    interfaceParamConvert.OutputSchema = ConvertFromBase64(interfaceParam.Xsd);
                    interfaceParamConvert.OutputXSL = ConvertFromBase64(interfaceParam.Xsl);
                }
                else
                {
                    interfaceParamConvert.InputXPath = (interfaceParam.CatalogXPath != null) ? interfaceParam.CatalogXPath.Xpath.BaXpath.Xpath : (!string.IsNullOrEmpty(interfaceParam.XPath)) ? interfaceParam.XPath : string.Empty;
                    interfaceParamConvert.InputXSL = ConvertFromBase64(interfaceParam.Xsl);
                }

                // ErrorHandlers stays unset when the error list is null or empty.
                if (interfaceParam.Error != null && interfaceParam.Error.Count > 0)
                {
                    interfaceParamConvert.ErrorHandlers = GetInterfaceParamErrors(interfaceParam.Error);
                }
                interfaceParamsConvert.Add(interfaceParamConvert);
            }

            return interfaceParamsConvert.ToArray();
        }

        private CInterfaceParamError[] GetInterfaceParamErrors(List<InterfaceParamError> interfaceParamErrors)
        {
            List<CInterfaceParamError> interfaceParamErrorList = new List<CInterfaceParamError>();

            foreach (InterfaceParamError interfaceParamError in interfaceParamErrors)
            {
                CInterfaceParamError interfaceParamErrorConvert = new CInterfaceParamError();
                interfaceParamErrorConvert.Action = interfaceParamError.Action;
                interfaceParamErrorConvert.Operator = interfaceParamError.Operator;
                interfaceParamErrorConvert.XmlPathToCheck = interfaceParamError.Xpathtocheck;
                interfaceParamErrorConvert.ValueToCheck = interfaceParamError.Valuetocheck;
                interfaceParamErrorConvert.XmlPathToDisplay = interfaceParamError.Xpathtodisplay;
                if (interfaceParamError.Transition != null)
                {
                    // Error actions refer to transitions by GUID, but the runtime model needs the
                    // numeric id, which is looked up through IUtils.
                    interfaceParamErrorConvert.TransitionId = _utils.GetTransitionIdFromDataContextService(interfaceParamError.Transition.Value);
                }
                interfaceParamErrorList.Add(interfaceParamErrorConvert);
            }

            return interfaceParamErrorList.ToArray();
        }

        private CInterface GetInterfaceMetadata(InterfaceInstance interfaceInstance, InternalInterfaceEnviroment interfaceEnvironment)
        {
            CInterface interfaceConvert = new CInterface();
            interfaceConvert.DisplayName = interfaceInstance.Interface.Displayname;
            interfaceConvert.WSMethod = interfaceInstance.Method;
            interfaceConvert.WSUrl = interfaceEnvironment.Url;
            // Timeout and threshold are carried as strings, formatted by ToString of the
            // environment's values.
            interfaceConvert.Timeout = interfaceEnvironment.Timeout.ToString();
            interfaceConvert.Threshold = interfaceEnvironment.Thresholdtime.ToString();
            interfaceConvert.WebServiceType = GetInterfaceType(interfaceInstance.Interface.Interfacetype);

            // Credentials are copied only when the environment has a security section; otherwise
            // the WS user, password and domain stay unset.
            if (interfaceEnvironment.Security != null)
            {
                interfaceConvert.WSUserName = interfaceEnvironment.Security.Username;
                interfaceConvert.WSPassword = interfaceEnvironment.Security.Password;
                interfaceConvert.WSDomain = interfaceEnvironment.Security.Domain;
            }


            return interfaceConvert;
        }

        private WebServiceType GetInterfaceType(InterfaceType interfaceType)
        {
            // Only Soap maps to SOAP; any other interface type is treated as REST.
            if (interfaceType == InterfaceType.Soap)
            {
                return WebServiceType.SOAP;
            }
            else
            {
                return WebServiceType.REST;
            }
            
        }
        
        private string ConvertFromBase64(string base64)
        {
            // Null or empty input returns null. Otherwise the decoded bytes are read as UTF-16
            // (Encoding.Unicode), so the stored text must have been encoded from UTF-16 bytes.
            // Invalid Base64 throws FormatException.
            if (!string.IsNullOrEmpty(base64))
            {
                var unicodeToAsciiReview = Convert.FromBase64String(base64);
                return System.Text.Encoding.Unicode.GetString(unicodeToAsciiReview);
            }
            return null;
        }
    }
}
