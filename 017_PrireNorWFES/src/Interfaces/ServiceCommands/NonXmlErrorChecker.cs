/*
 * Checks a response that did not load as XML against the current parameter's error handlers,
 * comparing its string form with each handler's expected value. It reads ActualParam and
 * ActualResponseObject from the shared model, so the caller must set both first, as
 * SOAPResponseReader does. A handler that fires in ThrowEx mode, or that has no transition, throws
 * ResponseErrorException and ends the loop. Any other firing handler passes its transition id to
 * InterfaceUtils.ThrowInterfaceException.
 */
using System;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.EntityManager.Entities;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class NonXmlErrorChecker : ICommand
    {
        #region Fields

        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        #endregion

        #region Constructor

        public NonXmlErrorChecker(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        #endregion

        #region Methods

        public void Execute()
        {
            CInterfaceInstanceParam param = _model.ActualParam;
            // Convert.ToString turns a null response into an empty string, so a handler that
            // expects an empty string fires on Equals when there is no response.
            string result = Convert.ToString(_model.ActualResponseObject);
            if (param.ErrorHandlers != null)
            {
                foreach (CInterfaceParamError errorToCheck in param.ErrorHandlers)
                {
                    switch (errorToCheck.Operator)
                    {
                        // Any operator other than Different falls through to the Equals comparison
                        // through the shared default label, and both comparisons are ordinal and
                        // case-sensitive.
                        case EInterfaceOperator.Equals:
                        default:
                            if (result == errorToCheck.ValueToCheck)
                            {
                                errorValueEval(errorToCheck, result, "Equals To");
                            }
                            break;
                        case EInterfaceOperator.Different:
                            if (result != errorToCheck.ValueToCheck)
                            {
                                errorValueEval(errorToCheck, result, "Different than");
                            }
                            break;
                    }
                }
            }
        }

        private void errorValueEval(CInterfaceParamError errorToCheck, string sErrorXPathValue, string messagePart)
        {
            // A transition id of zero forces the throw path whatever the configured Action is.
            if (errorToCheck.Action == EInterfaceAction.ThrowEx || errorToCheck.TransitionId == 0)
            {
                string message;
                // There is no document here, so a configured display text is used as the message
                // verbatim.
                if (!UtilServer.IsEmptyDB(errorToCheck.XmlPathToDisplay))
                {
                    message = errorToCheck.XmlPathToDisplay;
                }
                else
                {
                    // Example: Name 'Status', Different, expected 'OK', found 'FAIL' gives
                    // 'Response has error values: Status Error Expected Value: Different than OK
                    // Value Found: FAIL' unless a localized resource overrides the format.
                    message = String.Format(CResources.GetResourceString("CInterfacesManager_ResponseValidationException", "Response has error values: {0} Error Expected Value: {1} {2} Value Found: {3}"),
                        errorToCheck.Name,
                        messagePart,
                        errorToCheck.ValueToCheck,
                        sErrorXPathValue);
                }

                throw new ResponseErrorException(BaseApplicationException.ENumberError.XmlResponseContainsError, message);
            }
            _utils.ThrowInterfaceException(errorToCheck.TransitionId, BaseApplicationException.ENumberError.XmlResponseContainsError, null);
        }
        #endregion
    }
}
