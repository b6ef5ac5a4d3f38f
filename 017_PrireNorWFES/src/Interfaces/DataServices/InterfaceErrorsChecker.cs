using PrireNor.Defs;
using System.Xml.XPath;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using Prirenor.Injection;
using System.Xml;
using Prirenor.UtilCommon;
using Prirenor.DataServices;
using System.Text;
using System;
using System.Collections;
using System.Linq;
using Prirenor.MD.BusinessEntities;
using System.Xml.Linq;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Systems.Interfaces;
using Prirenor.DA;
using PrireNor.Defs.Settings;

namespace PrireNor.WFES.Interfaces.DataServices
{
    /// <summary>
    /// Shared as a single instance, yet FindErrorsInXML assigns _utils on every call, so concurrent
    /// checks overwrite each other's field.
    /// </summary>
    [Serializable]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class InterfaceErrorsChecker : IInterfaceErrorsChecker
    {
        #region Fields

        private InterfaceUtils _utils;
        private IJSONConvertService _jsonConvertService;
        #endregion Fields

        #region Constructor

        public InterfaceErrorsChecker(IJSONConvertService jsonConvertService)
        {
            _jsonConvertService = jsonConvertService;
        }

        #endregion Constructor

        #region Interface Implementation

        /// <summary>
        /// Builds an XML view of the reply and checks each configured error value against it. A
        /// non-empty JSON reply (other than "{}") is converted to XML, and jsonForErrors replaces
        /// it when present. Otherwise the raw reply is parsed as XML, and a reply that does not
        /// parse skips checking entirely.
        /// </summary>
        public void CheckForErrors(InterfaceInstance interfaceInstance,string json, string resourceResponseFromService,string jsonForErrors)
        {
            bool validXmlResponseFromService = true;
            XmlDocument xmlResponse = new System.Xml.XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
            // referenced by the reply.
            xmlResponse.XmlResolver = null;

            if ((interfaceInstance.Serviceparams != null) && (!string.IsNullOrEmpty(json) && !json.Equals("{}")))
            {
                var jsonResult = json;
                if (!string.IsNullOrEmpty(jsonForErrors) && !jsonForErrors.Equals("{}"))
                {
                    jsonResult = jsonForErrors;
                }
                xmlResponse = _jsonConvertService.JSONtoXML(jsonResult, string.Empty);
                validXmlResponseFromService = true;
            }
            else
            {
                try
                {
                    xmlResponse.LoadXml(resourceResponseFromService);
                }
                catch
                {
                    validXmlResponseFromService = false;
                }
                //Con el response obtenido de la integración, se buscan los errores definidos sobre él
                if (validXmlResponseFromService)
                {
                    FindErrorsInXML(interfaceInstance, xmlResponse);
                }
            }

            // On the XML path this runs a second time after the check above. Any match throws on
            // the first pass, so the second pass only repeats checks that found nothing.
            if (validXmlResponseFromService)
            {
                FindErrorsInXML(interfaceInstance, xmlResponse);
            }
        }

        #endregion Interface Implementation

        #region Private Methods

        /// <summary>
        /// Only output parameters carry error checks. The first matching error throws, so later
        /// errors on the same or other parameters are not evaluated.
        /// </summary>
        private void FindErrorsInXML(InterfaceInstance interfaceInstance,XmlDocument xmlResponse)
        {
            foreach (InterfaceParam parameter in interfaceInstance.Serviceparams)
            {
                // Validar sólo los output params
                if (parameter.Direction == EInterfaceParamDirection.Output)
                {
                    _utils = new InterfaceUtils();
                    // Validar antes de llamar
                    if (parameter.Error != null)
                    {
                        foreach (var errorToCheck in parameter.Error)
                        {
                            //Se usa el clon para no modificar las variables originales
                            var errorToCheckFromXPath = errorToCheck.Clone();
                            // Checks if the xpath defined as to check value, has the desired value returned from interface call
                            string valueFromXPathToCheck;

                            if (!string.IsNullOrEmpty(errorToCheckFromXPath.Xpathtocheck))
                            {         
                                if (interfaceInstance.OutputMappingVersion >= Web.Interfaces.MappingComponent.Model.MappingVersion.Static)
                                {
                                    //Se completa la ruta del mapping
                                    errorToCheckFromXPath.Xpathtocheck = "/*/" + errorToCheckFromXPath.Xpathtocheck;
                                    if (!UtilServer.IsEmptyDB(errorToCheckFromXPath.Xpathtodisplay))
                                    {
                                        errorToCheckFromXPath.Xpathtodisplay = "/*/" + errorToCheckFromXPath.Xpathtodisplay;
                                    }
                                }

                                StringBuilder errorSaved = new StringBuilder();
                                Hashtable nameSpaceMappingsSaved = new Hashtable();
                                valueFromXPathToCheck = UtilCommons.GetParamFromXmlWithNameSpaces(xmlResponse, errorToCheckFromXPath.Xpathtocheck, string.Empty, errorSaved, nameSpaceMappingsSaved);
                            }
                            else
                            {
                                // With no XPath, the value comes from the first direct child of
                                // the root whose local name matches the parameter name and is not
                                // empty.
                                valueFromXPathToCheck = GetPrimitiveTypeValue(xmlResponse, parameter.Name);
                            }
                            // An empty or missing value never counts as an error, even under
                            // Different.
                            if (valueFromXPathToCheck != string.Empty)
                            {
                                switch (errorToCheckFromXPath.Operator)
                                {
                                    case Defs.EInterfaceOperator.Equals:
                                    // Any operator other than Different falls back to equality.
                                    default:
                                        if (valueFromXPathToCheck == errorToCheckFromXPath.Valuetocheck)
                                        {
                                            xmlPathErrorEval(errorToCheckFromXPath, xmlResponse, "Equals to", valueFromXPathToCheck);
                                        }
                                        break;
                                    case Defs.EInterfaceOperator.Different:
                                        if (valueFromXPathToCheck != errorToCheckFromXPath.Valuetocheck)
                                        {
                                            xmlPathErrorEval(errorToCheckFromXPath, xmlResponse, "Different than", valueFromXPathToCheck);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private string GetPrimitiveTypeValue(XmlDocument xmlResponse, string nodeName)
        {
            using (var nodeReader = new XmlNodeReader(xmlResponse))
            {
                var xdoc = XDocument.Load(nodeReader);
                // The document is serialised and parsed again only to get an XElement root; just
                // its direct children are searched.
                var allElements = XElement.Parse(xdoc.ToString())
                    .Elements()
                    .Select(node => node);
                foreach (var element in allElements)
                {
                    if (element.Name.LocalName == nodeName && !string.IsNullOrEmpty(element.Value))
                    {
                        return element.Value;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks if defined error's xpath has value. If it has and it matches with expected value, it returns 
        /// an exception with the error's message. If not, it returns empty to indicate integration didn't fail.
        /// </summary>
        /// <param name="errorToCheck">Error that holds the path to check, its expected value and its response message.</param>
        /// <param name="messagePart">errorToReturn's XMLPart with messageText in a formatted string.</param>
        private void xmlPathErrorEval(InterfaceParamError errorToCheck, XmlDocument xmlResponse, string messagePart, string sErrorXPathValue)
        {
            string message;

            // Checks if the error action is fail or has no transition associated
            if (errorToCheck.Action == EInterfaceAction.ThrowEx || errorToCheck.Transition == null)
            {
                // Creates the exception message
                if (!UtilServer.IsEmptyDB(errorToCheck.Xpathtodisplay))
                {
                    // Tries to find the xpath from already validated XML response
                    string resolvedErrorFromXMLResponse =
                        errorToCheck.Xpathtodisplay.StartsWith("/*/")
                            ? errorToCheck.Xpathtodisplay.Substring(3)
                            : errorToCheck.Xpathtodisplay;

                    // Gets the desired error value from Response XML
                    String errorSaved = UtilCommons.GetParamFromXmlWithNameSpaces(xmlResponse,
                        errorToCheck.Xpathtodisplay, resolvedErrorFromXMLResponse, new StringBuilder(), new Hashtable());

                    // When the display path yields nothing, the path text itself becomes the
                    // message so the failure is never blank.
                    if (errorSaved == string.Empty)
                    {
                        // If error's XPath is not found in Response XML, uses defined XPath
                        errorSaved = errorToCheck.Xpathtodisplay;
                    }
                    message = errorSaved;
                }
                else
                {
                    // The whole reply is included in the message with angle brackets escaped as
                    // "&lt;" and "&gt;".
                    message = string.Format(CResources.GetResourceString("CInterfacesManager_ResponseValidationException", "Response has error values: XPath: {0} Error Expected Value: {1} {2} Value Found: {3}\r\nResponse Message: {4}"), errorToCheck.Xpathtocheck, messagePart, errorToCheck.Valuetocheck, sErrorXPathValue, xmlResponse.OuterXml.Replace("<", "&lt;").Replace(">", "&gt;"));
                }
                // Throws as exception the error with its value
                throw new ResponseErrorException(BaseApplicationException.ENumberError.ExeptionInterfaceResponseError, message);
            }

            // Checks if error action is suspend process and goes to this transition
            if (errorToCheck.Transition != null && errorToCheck.Transition != Guid.Empty)
            {
                // ThrowInterfaceException is expected to throw, so the return is reached only if
                // it does not.
                var transitionId = DataContext.Processes.GetTransition(errorToCheck.Transition.Value).Id;
                _utils.ThrowInterfaceException(transitionId,
                    BaseApplicationException.ENumberError.ExeptionInterfaceResponseError);
                return;
            }

            // If transition can't be calculated, fails
            message = BuildErrorMessage(errorToCheck, messagePart, sErrorXPathValue);

            throw new ResponseErrorException(BaseApplicationException.ENumberError.ExeptionInterfaceResponseError, message);
        }

        /// <summary>
        /// Builds error message based on error's information.
        /// </summary>
        /// <returns>comprehensive error message</returns>
        private string BuildErrorMessage(InterfaceParamError errorToCheck, string messagePart, string sErrorXPathValue)
        {
            // The value found fills both the "Value Found" and "Response Message" slots; the reply
            // body is not included here.
            return string.Format(CResources.GetResourceString("CInterfacesManager_ResponseValidationException", "Response has error values: XPath: {0} Error Expected Value: {1} {2} Value Found: {3}\r\nResponse Message: {4}"), errorToCheck.Xpathtocheck, messagePart, errorToCheck.Valuetocheck, sErrorXPathValue, sErrorXPathValue);
        }

        #endregion Private Methods
    }
}
