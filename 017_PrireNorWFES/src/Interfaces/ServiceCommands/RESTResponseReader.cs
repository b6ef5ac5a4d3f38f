using System.Collections.Generic;
using System.Collections;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using System.Xml;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    /// <summary>
    /// Loads each REST reply as XML and passes it to the XML processor; replies that fail to parse
    /// are skipped with no error check.
    /// </summary>
    class RESTResponseReader : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;
        private ICommand _xmlProcessor;

        public RESTResponseReader(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
            _xmlProcessor = new XmlResponseProcessor(model);
        }

        public void Execute()
        {
            Hashtable docDictionary = new Hashtable();
            //Gets the cc
            List<CInterfaceInstanceParam> ccToVisit = _model.InterfaceInstance.getOutputParams();
            CInterfaceInstanceParam ccToCheck = null;

            object result = null;
            // ResponseValues may hold fewer entries than there are output parameters (the REST
            // invoker adds only one); parameters without a matching entry are skipped.
            for (int i = 0; i < ccToVisit.Count; i++)
            {
                result = i < _model.ResponseValues.Count ? _model.ResponseValues[i] : null;
                ccToCheck = ccToVisit[i];

                _model.ActualResponseObject = result;
                _model.ActualParam = ccToCheck;

                if (!Prirenor.DA.CDAUtil.IsEmptyDB(result))
                {
                    XmlDocument doc = new XmlDocument();

                    // Clearing the resolver stops external entities and DTDs from being fetched
                    // while the reply is parsed.
                    doc.XmlResolver = null; //XXE addition Prevent <<XML External Entity Injection attack>> (aka XXE ) causing a DTD processing to occur as the XmlDocument was created with an XmlResolver                                 

                    bool bolLoadXmlobj = true;
                    try
                    {
                        if (result is string)
                        {
                            doc.LoadXml(result.ToString());
                        }
                        else
                        {
                            doc.LoadXml(((XmlNode)result).OuterXml);
                        }
                    }
                    catch
                    {
                        bolLoadXmlobj = false;
                    }
                    if (bolLoadXmlobj)
                    {
                        _model.ActualXml = doc;
                        _xmlProcessor.Execute();
                    }
                }
            }
        }
    }
}
