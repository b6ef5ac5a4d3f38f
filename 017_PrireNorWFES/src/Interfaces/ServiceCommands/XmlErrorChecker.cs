/*
 * Checks an XML response against the current parameter's error handlers. For each handler it reads
 * XmlPathToCheck from the document and compares the value found with the handler's expected value
 * under the Equals or Different operator. It reads ActualParam and ActualXml from the shared
 * model, which the caller must set first. A firing handler either throws ResponseErrorException,
 * whose message is a display value or embeds the escaped response, or passes its transition id to
 * InterfaceUtils.ThrowInterfaceException.
 */
using System;
using System.Text;
using System.Collections;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.EntityManager.Entities;
using System.Xml;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;


namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class XmlErrorChecker : ICommand
    {
        #region Fields

        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        #endregion

        #region Constructor

        public XmlErrorChecker(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        #endregion

        #region Methods

        public void Execute()
        {
            CInterfaceInstanceParam param = _model.ActualParam;
            XmlDocument document = _model.ActualXml;
            if (param.ErrorHandlers != null)
            {
                foreach (CInterfaceParamError errorToCheck in param.ErrorHandlers)
                {
                    // Handlers without a path to check are skipped.
                    if (!UtilServer.IsEmptyDB(errorToCheck.XmlPathToCheck))
                    {
                        //Gets the Error Param
                        StringBuilder builder = new StringBuilder();
                        Hashtable hashAliases = new Hashtable();
                        string sValueXPathError = UtilCommons.GetParamFromXmlWithNameSpaces(document, errorToCheck.XmlPathToCheck, string.Empty, builder, hashAliases);
                        // An empty value skips the handler entirely, so a Different handler never
                        // fires on an empty result.
                        if (sValueXPathError != string.Empty)
                        {
                            switch (errorToCheck.Operator)
                            {
                                // Operators other than Different use the Equals comparison, and
                                // both comparisons are ordinal and case-sensitive.
                                case EInterfaceOperator.Equals:
                                default:
                                    if (sValueXPathError == errorToCheck.ValueToCheck)
                                    {
                                        xmlPathErrorEval(errorToCheck, document, "Equals to", sValueXPathError);
                                    }
                                    break;
                                case EInterfaceOperator.Different:
                                    if (sValueXPathError != errorToCheck.ValueToCheck)
                                    {
                                        xmlPathErrorEval(errorToCheck, document, "Different than", sValueXPathError);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void xmlPathErrorEval(CInterfaceParamError errorToCheck, XmlDocument xmlResponse, string messagePart, string sErrorXPathValue)
        {
            // A transition id of zero forces the throw whatever the configured Action is.
            if (errorToCheck.Action == EInterfaceAction.ThrowEx || errorToCheck.TransitionId == 0)
            {
                string message;
                if (!UtilServer.IsEmptyDB(errorToCheck.XmlPathToDisplay))
                {
                    // XmlPathToDisplay is evaluated against the response, so a path to a message
                    // node yields that node's text.
                    message = UtilCommons.GetParamFromXmlWithNameSpaces(
                        xmlResponse,
                        errorToCheck.XmlPathToDisplay,
                        errorToCheck.XmlPathToDisplay,
                        new StringBuilder(),
                        new Hashtable());
                    // When the display path yields nothing, the path text itself becomes the
                    // message.
                    if (message == string.Empty)
                    {
                        message = errorToCheck.XmlPathToDisplay;
                    }
                }
                else
                {
                    // The fallback message embeds the whole response with angle brackets turned
                    // into entities, so '<Code>9</Code>' appears as '&lt;Code&gt;9&lt;/Code&gt;';
                    // a localized resource may replace the format.
                    message = String.Format(CResources.GetResourceString("CInterfacesManager_ResponseValidationException", "Response has error values: XPath: {0} Error Expected Value: {1} {2} Value Found: {3}\r\nResponse Message: {4}"),
                        errorToCheck.XmlPathToCheck,
                        messagePart,
                        errorToCheck.ValueToCheck,
                        sErrorXPathValue,
                        xmlResponse.OuterXml.Replace("<", "&lt;").Replace(">", "&gt;")
                        );
                }
                throw new ResponseErrorException(BaseApplicationException.ENumberError.XmlResponseContainsError, message);
            }
            _utils.ThrowInterfaceException(errorToCheck.TransitionId, BaseApplicationException.ENumberError.XmlResponseContainsError, null);
        }

        #endregion
    }
}
