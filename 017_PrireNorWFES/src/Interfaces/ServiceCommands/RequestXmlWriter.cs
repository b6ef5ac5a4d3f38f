/*
 * Builds the request values for the call, one for each input parameter of the interface instance,
 * and stores them on the model for the invocation command. Each value comes from the first source
 * the parameter defines: an XSL transform of the scope through InterfaceUtils.GetXML, a scope
 * path, or a typed default. Failing those, a type placeholder string is used. The SOA logger flag
 * is set before anything else, and each built value is traced when request tracing is enabled.
 * With no input parameters, RequestValues is set to null rather than to an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Interop;

namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class RequestXmlWriter : ICommand
    {
        #region Fields

        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        #endregion

        #region Constructor

        public RequestXmlWriter(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        #endregion

        #region Methods

        public void Execute()
        {
            //If it's SOA call, initialize soa logger cache to reset old values
            InitSOALoggerCache();
            object[] requestValues = null;
            string radNumber = _model.RadNumber;

            PrireNor.PAL.IScopeable scope = _model.Scope;
            string WorkItemId = _model.WorkItemId;

            //Gets the params for the request
            List<CInterfaceInstanceParam> requestParams = _model.InterfaceInstance.getInputParams();
            if (requestParams.Count > 0)
            {
                requestValues = new object[requestParams.Count];
                CInterfaceInstanceParam param = null;
                for (int i = 0; i < requestParams.Count; i++)
                {
                    param = requestParams[i];
                    string tempContext = _model.XPathContext;
                    //if OuputXPath is empty and _context it's not empty should remove last '.' on the context
                    //For examplo context could be Client. instead of Client
                    if (UtilServer.IsEmptyDB(param.OutputXPath) && _model.XPathContext != string.Empty)
                    {
                        tempContext = tempContext.Remove(_model.XPathContext.Length - 1);
                    }

                    // Verify that there is an xslt that contains a template to transform the schema into xml
                    if (!UtilServer.IsEmptyDB(param.OutputXSL))
                    {
                        // The XSL branch wins even when the parameter also has an OutputXPath.
                        requestValues[i] = _utils.GetXML(scope, _model.ContextEntity, _model.XPathContext, radNumber, param);
                    }
                    else if (!UtilServer.IsEmptyDB(param.OutputXPath))
                    {
                        //Obtain the value from the context
                        string outputPath = param.OutputXPath;
                        string fileData = string.Empty;
                        // A .data or .fileName suffix moves into fileData and is removed from
                        // outputPath.
                        _utils.GetXPathFileInfo(ref outputPath, ref fileData);
                        if (fileData != string.Empty) //if it's a file, then get the indexed xpath instead of the type based one
                        {
                            //get a list of all of them
                            object fileXPaths = scope.getXPath(outputPath);
                            // Example: three uploads under 'Client.Docs' with fileData 'data' read
                            // 'Client.Docs[3].data', the last record; a result that is not a list,
                            // or an empty one, leaves the value null for the check below.
                            if (fileXPaths != null && fileXPaths is ArrayList && ((ArrayList)fileXPaths).Count > 0) //if more than 0 are retrieved; get the last one
                            {
                                requestValues[i] = scope.getXPath(string.Format("{0}[{1}].{2}", outputPath, ((ArrayList)fileXPaths).Count, fileData));
                            }
                        }
                        else
                        {
                            requestValues[i] = scope.getXPath(outputPath);
                        }

                        // A path that resolves to nothing is sent as a placeholder instead of
                        // null, for example '--Type-->System.String' for a String parameter.
                        if (requestValues[i] == null)
                        {
                            requestValues[i] = string.Format("--Type-->System.{0}", param.Type);
                        }
                    }
                    else if (!UtilServer.IsEmptyDB(param.DefaultValue)) //Only if there is no way to retrieve the value, then set the defalt value:
                    {
                        try
                        {
                            // Type names are looked up in the System namespace, and an unknown
                            // name falls back to int. Example: Type 'Int32' with default '7' sends
                            // the integer 7, while an unknown type with 'abc' fails conversion and
                            // the raw string is sent.
                            Type paramType = Type.GetType(string.Format("System.{0}", param.Type));
                            if (paramType == null)
                            {
                                paramType = typeof(int);
                            }
                            object defaultObject = Convert.ChangeType(param.DefaultValue, paramType);
                            requestValues[i] = defaultObject;
                        }
                        catch
                        {
                            requestValues[i] = param.DefaultValue;
                        }
                    }
                    else
                    {
                        // With no XSL, no path and no default, only the placeholder string is
                        // sent.
                        requestValues[i] = string.Format("--Type-->System.{0}", param.Type);
                    }

                    // Trace the information
                    if (requestValues[i] != null
                        && InterfaceTraceProvider.RequestTransformed.IsLevelEnabled(TraceLevel.Info))
                    {
                            InterfaceTraceProvider.RequestTransformed.TraceInformation("Prirenor SOA request transformed");
                            if (requestValues[i] is System.Xml.XmlNode)
                            {
                                _utils.Trace(_model.TraceDate, radNumber + "_" + WorkItemId + "_PrireNorSOARequestTransformed", ((System.Xml.XmlNode)requestValues[i]).OuterXml);
                            }
                            else
                            {
                                _utils.Trace(_model.TraceDate, radNumber + "_" + WorkItemId + "_PrireNorSOARequestTransformed", requestValues[i].ToString());
                            }
                    }
                }
            }
            _model.RequestValues = requestValues;
        }

        private void InitSOALoggerCache()
        {
            // Sets FlagSOA to 1 on the logger returned by getSOALogger before any request value is
            // built.
            EntityManager.CSOALogger.getSOALogger().FlagSOA = 1;
        }
        
        #endregion

        #region InterfaceTraceProvider

        /// <summary>
        /// Resolved through the service locator on every access, not kept in a field.
        /// </summary>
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
