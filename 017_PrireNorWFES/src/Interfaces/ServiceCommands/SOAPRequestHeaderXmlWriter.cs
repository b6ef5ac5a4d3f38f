/*
 * Builds one SOAP header value for each input header parameter and stores the array on the model
 * for the SOAP invocation. Parameters with an OutputSchema get XML from InterfaceUtils.GetXML. The
 * rest leave a null slot, so positions still line up with the header parameters.
 */
using System.Linq;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class SOAPRequestHeaderXmlWriter : ICommand
    {
        #region Fields

        private WebServiceDataModel _model;
        private InterfaceUtils _utils;
        #endregion

        #region Constructor

        public SOAPRequestHeaderXmlWriter(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        #endregion

        #region Methods

        public void Execute()
        {
            CInterfaceInstanceParam[] headerParams = _model.InterfaceInstance.getInputHeader().ToArray();
            object[] requestValues = new object[headerParams.Length];
            for (int i = 0; i < requestValues.Length; i++)
            {
                if (!UtilServer.IsEmptyDB(headerParams[i].OutputSchema))
                {
                    requestValues[i] = _utils.GetXML(_model.Scope, _model.ContextEntity, _model.XPathContext, _model.RadNumber, headerParams[i]);
                }
            }
            _model.RequestHeaderValues = requestValues;
        }

        #endregion
    }
}
