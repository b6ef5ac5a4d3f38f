using System.Xml;
using Prirenor.UtilCommon;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.Defs;
using PrireNor.WFES.Interfaces.Model;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
	internal class XmlTransformer : ICommand
	{
		private WebServiceDataModel _model;
		private InterfaceUtils _utils;

		public XmlTransformer(WebServiceDataModel model)
		{
			_model = model;
            _utils = new InterfaceUtils(model);
		}

		/// <summary>
		/// Replaces ActualXml with the result of the configured input XSL. With no XSL configured,
		/// ActualXml keeps the untransformed reply.
		/// </summary>
		public void Execute()
		{
			CInterfaceInstanceParam param = _model.ActualParam;

			XmlDocument xmlResponse = _model.ActualXml;

            if (!UtilServer.IsEmptyDB(param.InputXSL))
            {
                XmlDocument xmlInputXSL = new XmlDocument();
                xmlInputXSL.LoadXml(param.InputXSL);
                xmlResponse = UtilCommons.TransformXml(xmlResponse, xmlInputXSL);
            }
			_model.ActualXml = xmlResponse;
		}
	}
}
