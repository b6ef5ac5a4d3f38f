/*
 * Checks the reply in the model's ActualXml against the XSD held in the current parameter's
 * InputSchema. If no schema is configured, it does nothing.
 */
using System.Xml;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
	internal class XmlValidator : ICommand
	{
		private WebServiceDataModel _model;
		private InterfaceUtils _utils;

		public XmlValidator(WebServiceDataModel model)
		{
			_model = model;
            _utils = new InterfaceUtils(model);
		}

		public void Execute()
		{
			CInterfaceInstanceParam param = _model.ActualParam;

			XmlDocument xmlResponse = _model.ActualXml;

            if (!UtilServer.IsEmptyDB(param.InputSchema))
            {
                XmlDocument xmlXSD = new XmlDocument();
                xmlXSD.LoadXml(param.InputSchema);

                // A non-compliant reply raises ResponseValidationException with a resource
                // message, which stops the caller's processing chain.
                if (!UtilCommons.ValidateXmlXsd(xmlResponse, xmlXSD))
                {
                    // Response doesn't comply with the XSD defined.
                    throw new ResponseValidationException(BaseApplicationException.ENumberError.ExeptionInterfaceResponse, CResources.GetResourceString("CInterfacesManager_ResponseValidationException", CResources.GetResourceString("CInterfacesManager_ValidationXSD", "Response is not compliant with expected response schema")));
                }
            }
		}
	}
}
