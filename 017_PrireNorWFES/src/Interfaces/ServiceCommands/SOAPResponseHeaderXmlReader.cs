/*
 * Maps SOAP response headers into the scope. Each output header parameter is paired with the first
 * response header whose last top-level node is named like the parameter's Type. For that pair, the
 * parameter and document are set on the model and XmlResponseProcessor runs. Nothing happens when
 * the invoker returned no headers.
 */
using System;
using System.Linq;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using System.Xml;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class SOAPResponseHeaderXmlReader : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;
        private ICommand _XmlProcessor;

        public SOAPResponseHeaderXmlReader(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
            _XmlProcessor = new XmlResponseProcessor(_model);
        }

        public void Execute()
        {
            object[] responseHeaders = _model.ResponseHeaderValues;
            if (responseHeaders != null && responseHeaders.Length != 0)
            {
                CInterfaceInstanceParam[] outputHeaderParams = _model.InterfaceInstance.getOutputHeader().ToArray();

                foreach (CInterfaceInstanceParam param in outputHeaderParams)
                {
                    _model.ActualParam = param;
                    foreach (object response in responseHeaders)
                    {
                        if (response != null)
                        {
                            XmlDocument xmlDocument = response as XmlDocument;
                            // ActualXml is assigned before the name check, so when nothing
                            // matches, the model still holds the last header examined.
                            _model.ActualXml = xmlDocument;
                            // Example: a parameter of Type 'AuthHeader' matches a header document
                            // whose last top-level node is named 'AuthHeader'; the comparison is
                            // case-sensitive.
                            if (xmlDocument.LastChild.LocalName.Equals(param.Type))
                            {
                                //Just take the first LastChild found
                                _XmlProcessor.Execute();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
