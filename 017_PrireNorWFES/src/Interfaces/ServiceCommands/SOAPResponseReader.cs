/*
 * Reads the SOAP response values in order, one for each output parameter, and routes every
 * non-empty one. When the parameter has an InputXSL and the value loads as XML, the document goes
 * to XmlResponseProcessor; the value loads either directly from a string or after a listed
 * primitive type is serialized to XML. Any other value is traced, checked by NonXmlErrorChecker
 * and written to the scope by NonXmlPersistCommand. Before either route, the parameter and the raw
 * or transformed value are placed on the shared model, which is how those commands receive them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.EntityManager.Entities;
using System.Xml;
using PrireNor.EntityManager;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Interop;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class SOAPResponseReader : ICommand
    {
        private WebServiceDataModel _model;
        private InterfaceUtils _utils;
        private ICommand _errorChecker;
        private ICommand _persistCommand;
        private ICommand _xmlProcessor;

        public SOAPResponseReader(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
            _xmlProcessor = new XmlResponseProcessor(model);
            _errorChecker = new NonXmlErrorChecker(model);
            _persistCommand = new NonXmlPersistCommand(model);
        }

        public void Execute()
        {
            Hashtable docDictionary = new Hashtable();
            //Gets the cc
            List<CInterfaceInstanceParam> ccToVisit = _model.InterfaceInstance.getOutputParams();
            CInterfaceInstanceParam ccToCheck = null;

            object result = null;
            for (int i = 0; i < ccToVisit.Count; i++)
            {
                // ResponseValues is indexed by output-parameter position, so the invoker must
                // return at least as many values as there are output parameters.
                result = _model.ResponseValues[i];
                ccToCheck = ccToVisit[i];

                //Do if there is a result
                if (!Prirenor.DA.CDAUtil.IsEmptyDB(result))
                {
                    XmlDocument doc = new XmlDocument();

                    doc.XmlResolver = null; //XXE addition Prevent <<XML External Entity Injection attack>> (aka XXE ) causing a DTD processing to occur as the XmlDocument was created with an XmlResolver                 
                    bool bolLoadXmlobj = true;
                    try
                    {
                        //The Xml is to be processed first with an Xslt.

                        if (!UtilCommons.IsEmpty(ccToCheck.InputXSL))
                        {
                            if (result is string)
                            {
                                doc.LoadXml(result.ToString());
                            }
                            else
                            {
                                // Non-string values of a listed type are serialized into an
                                // XmlDocument; other objects are cast to XmlNode. result keeps the
                                // transformed document, and a failed cast or parse sends that
                                // value down the non-XML route.
                                result = TransformResponseValue(result);
                                doc.LoadXml(((XmlNode)result).OuterXml);
                            }
                        }
                        else
                        {
                            bolLoadXmlobj = false;
                        }
                    }
                    catch
                    {
                        bolLoadXmlobj = false;
                    }

                    _model.ActualParam = ccToCheck;
                    _model.ActualResponseObject = result;
                    //Verifies if the Xml could be loaded
                    if (bolLoadXmlobj)
                    {                        
                        _model.ActualXml = doc;
                        _xmlProcessor.Execute();
                    }
                    else
                    {
                        TraceResponse();
                        _errorChecker.Execute();
                        _persistCommand.Execute();
                    }

                }
            }
        }

        /// <summary>
        /// Traces the response as text under a name built from the rad number; it runs only on the
        /// non-XML route.
        /// </summary>
        private void TraceResponse()
        {          
            if (InterfaceTraceProvider.Response.IsLevelEnabled(TraceLevel.Info))
            {
                InterfaceTraceProvider.Response.TraceInformation("Prirenor SOA response");
                _utils.Trace(_model.TraceDate, _model.RadNumber + "_PrireNorSOAResponse", _model.ActualResponseObject.ToString());
            }
        }


        #region Isolated Code

        /// <summary>
        /// Verifica si el tipo de dato es un primitivo
        /// </summary>
        private bool isPrimitiveType(Type type)
        {
            // The match is on the exact type, so derived types such as XmlElement do not match the
            // XmlNode entry and pass through TransformResponseValue unchanged.
            if (type == typeof(bool) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(char) ||
                type == typeof(DateTime) || type == typeof(decimal) || type == typeof(double) || type == typeof(Single) ||
                type == typeof(int) ||  type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64) ||  type == typeof(sbyte) ||
                type == typeof(float) || type == typeof(string) || type == typeof(UInt32) || type == typeof(UInt16) ||
                type == typeof(uint) || type == typeof(UInt64) || type == typeof(XmlNode) || type == typeof(byte[]) || 
                type == typeof(SByte[]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Transforma un valor dependiendo del tipo de datos obtenido
        /// </summary>
        private object TransformResponseValue(Object p)
        {
            // Example: a boxed Int32 becomes an XmlDocument loaded from
            // UtilCommons.SerializeToXml's text; a type not in the list is returned unchanged.
            if (isPrimitiveType(p.GetType()))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(UtilCommons.SerializeToXml(p));
                return xDoc;
            }
            else 
                return p;
        }
        #endregion

        #region InterfaceTraceProvider

        private IInteropSoapTraceFacade InterfaceTraceProvider
        {
            get
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IInteropSoapTraceFacade>.Service;
            }
        }

        #endregion

    }    
}
