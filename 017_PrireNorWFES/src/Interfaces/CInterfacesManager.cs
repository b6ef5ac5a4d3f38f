/*
 * Loads interface instance definitions from the database into CInterfaceInstance objects, caches
 * them, and runs them as web-service calls. The getInterfaceInstanceData overloads first check the
 * global cache region "ITI" when isWeb is true. On a miss, or when isWeb is false, they read a
 * DataSet and pass it to getInterfaceInstance, which builds the instance, attaches its parent
 * CInterface through getInterface (cached under "ITC"), builds parameters with their error
 * handlers, and caches the result. executeInterface2 opens an error-logger trace, wraps the scope
 * for a context XPath, and runs the factory-built web service, always closing the trace
 * afterwards.
 */
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.DA;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using System;
using System.Collections;
using System.Data;
using System.Net;
using System.Text;
using System.Xml;
using PrireNor.PAL;
using PrireNor.Cache;
using System.IO;
using PrireNor.Defs.Traces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using Prirenor.BusinessEntities.Systems;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Interfaces
{
    public class CInterfacesManager
    {
        /// <summary>
        /// Property for the trace provider, uses the injection containter
        /// </summary>
        private PrireNor.Web.Interfaces.Interop.IInteropSoapTraceFacade InterfaceTraceProvider
        {
            get
            {
                return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Interop.IInteropSoapTraceFacade>.Service;
            }
        }

        /// <summary>
        /// Property for the error logger, uses the injection containter
        /// </summary>
        private PrireNor.Web.Interfaces.Interop.Interfaces.IInterfaceErrorLogger InterfaceErrorLogger
        {
            get
            {
                // The service is looked up again on every access, so InitTrace, TraceError and
                // EndTrace in executeInterface2 each resolve it separately.
                return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Interop.Interfaces.IInterfaceErrorLogger>.Service;
            }
        }

        #region TRACE PROPERTIES

        /// <summary>
        /// Built once per manager from the cloud and on-premise trace strategy types; the private
        /// Trace method writes through it with an "xml" extension and a caller-supplied name
        /// prefix.
        /// </summary>
        private readonly ITraceStrategy<PrireNor.WFES.Interfaces.Trace.InterfaceTraceProperties> _traceStrategy =
                TraceStrategyBuilder.GetStrategy<PrireNor.WFES.Interfaces.Trace.InterfaceCloudTraceStrategy, PrireNor.WFES.Interfaces.Trace.InterfaceOnPremiseTraceStrategy, PrireNor.WFES.Interfaces.Trace.InterfaceTraceProperties>();

        #endregion

        /// <summary>
        ///     Constructor
        /// </summary>
        public CInterfacesManager()
        {
        }

        /// <summary>
        /// Obtiene la informacion de la interfaz por su id
        /// </summary>
        /// <param name="iInterfaceInstanceId">Identificador de la interfaz</param>
        public CInterfaceInstance getInterfaceInstanceData(int iInterfaceInstanceId)
        {
            // Passing true makes the lookup try the global cache before the database.
            return this.getInterfaceInstanceData(iInterfaceInstanceId, true);
        }

        /// <summary>
        /// Obtiene la informacion de la interfaz por su guid
        /// </summary>
        /// <param name="InterfaceInstanceGuid">guid de la interfaz</param>
        public CInterfaceInstance getInterfaceInstanceData(string InterfaceInstanceGuid)
        {
            // Passing true makes the lookup try the global cache before the database.
            return this.getInterfaceInstanceData(InterfaceInstanceGuid, true);
        }

        /// <summary>
        /// Construye el objeto interfaz instancia dada la extracción del BD que posee la informacion de la interfaz 
        /// instancia almacenada en los Dataset del BD
        /// </summary>
        private CInterfaceInstance getInterfaceInstance(DataSet dsInterface, bool isWeb)
        {
            CInterfaceInstance interfaceInstance = null; // Interface Instancia 

            // This empty object is filled by createInterfaceInstanceInstance; if
            // BAINTERFACEINSTANCE has no rows it comes back unfilled and is still cached.
            interfaceInstance = new CInterfaceInstance();
            CInterfacesManagerDA data = new CInterfacesManagerDA();
            // The DataSet is expected to hold the tables BAINTERFACEINSTANCE, BAINTERFACEPARAMS
            // and BAINTERFACEERROR; a missing table makes the indexer return null and the code
            // below throws.
            DataTable dtIntData = dsInterface.Tables["BAINTERFACEINSTANCE"];

            interfaceInstance = this.createInterfaceInstanceInstance(interfaceInstance, dtIntData, isWeb);

            //First sets Simple params
            if (dsInterface.Tables["BAINTERFACEPARAMS"].Rows.Count > 0)
            {
                // The array has one slot per parameter row, so rows whose idInterfaceParams is
                // null leave null slots rather than being skipped.
                CInterfaceInstanceParam[] interfaceInstanceParams = new CInterfaceInstanceParam[dsInterface.Tables["BAINTERFACEPARAMS"].Rows.Count];

                for (int k = 0; k < interfaceInstanceParams.Length; k++)
                {
                    interfaceInstanceParams[k] = this.createInterfaceParam(dsInterface.Tables["BAINTERFACEPARAMS"].Rows[k]);
                    if (interfaceInstanceParams[k] != null)
                    {
                        // The error table's shared DefaultView is refiltered for each parameter,
                        // so the view only holds the current parameter's error rows; e.g.
                        // parameter Id 7 gives the filter "idInterfaceParams = 7". The filter is
                        // left set after the loop ends.
                        dsInterface.Tables["BAINTERFACEERROR"].DefaultView.RowFilter = string.Format(
                            "idInterfaceParams = {0}",
                            interfaceInstanceParams[k].Id);

                        if (dsInterface.Tables["BAINTERFACEERROR"].DefaultView.Count > 0)
                        {
                            // Error rows with a null idInterfaceError turn into null entries in
                            // this array, because createInterfaceParamErrors returns null for
                            // them.
                            CInterfaceParamError[] interfaceErrorParams = new CInterfaceParamError[dsInterface.Tables["BAINTERFACEERROR"].DefaultView.Count];
                            for (int j = 0; j < interfaceErrorParams.Length; j++)
                            {
                                interfaceErrorParams[j] = this.createInterfaceParamErrors(
                                    dsInterface.Tables["BAINTERFACEERROR"].DefaultView[j]);
                            }

                            // Parameters with no matching error rows keep whatever ErrorHandlers
                            // value the constructor gave them.
                            interfaceInstanceParams[k].ErrorHandlers = interfaceErrorParams;
                        }
                    }
                }


                // A single parameter row with a null id yields a one-element array holding null;
                // that case is turned into no parameters at all. With two or more rows, null slots
                // stay in the array.
                if (interfaceInstanceParams.Length == 1 && interfaceInstanceParams[0] == null)
                {
                    interfaceInstanceParams = null;
                }

                // When BAINTERFACEPARAMS has no rows, this assignment is skipped and
                // InterfaceParams keeps its constructor value.
                interfaceInstance.InterfaceParams = interfaceInstanceParams;
            }

            // add interface into global cache by id
            CCacheManager.GlobalCache.Add("ITI", interfaceInstance.Id.ToString(), interfaceInstance);
            // add interfaces into global dictionary cache
            CCacheManager.GlobalCache.Add("ITI", interfaceInstance.InterfaceGuid.ToString(), interfaceInstance);

            //Return the new interface instance filled
            return interfaceInstance;
        }

        /// <summary>
        /// Obtiene la informacion de la interfaz por su guid
        /// </summary>
        /// <param name="isWeb">es una invocación del portal o del rendering?</param>
        public CInterfaceInstance getInterfaceInstanceData(string InterfaceInstanceGuid, bool isWeb)
        {
            try
            {
                CInterfaceInstance interfaceInstance = null;

                //First try to get the definition from the cache
                if (isWeb)
                {
                    // Parsing and re-formatting the guid normalises the caller's text to the same
                    // string form used as the cache key in getInterfaceInstance; an unparsable
                    // guid throws and is wrapped below.
                    interfaceInstance = (CInterfaceInstance)CCacheManager.GlobalCache.GetData("ITI",  Guid.Parse(InterfaceInstanceGuid).ToString());
                }

                //If is not set on Cache, then get from database
                if (interfaceInstance == null)
                {

                    // Interface Instancia 
                    interfaceInstance = new CInterfaceInstance();
                    CInterfacesManagerDA data = new CInterfacesManagerDA();
                    // The raw guid text is passed to the data layer unchanged; only the cache key
                    // is normalised.
                    DataSet dsInterface = data.getInterfaceInstanceDataSet(InterfaceInstanceGuid);

                    interfaceInstance = getInterfaceInstance(dsInterface, isWeb);
                }

                return interfaceInstance;
            }
            catch (Exception ex)
            {
                // Any failure from the cache, the database or object building is rewrapped in an
                // ApplicationException whose message is the resource text (default "Could not get
                // interface info: {0}") filled with the inner message; the original exception is
                // kept as InnerException.
                throw new ApplicationException(string.Format(CResources.GetResourceString("CInterfacesManager_ErrorGetInterfaceInfo", "Could not get interface info: {0}"), ex.Message), ex);
            }
        }

        /// <summary>
        /// Obtiene la informacion de la interfaz por su id
        /// </summary>
        /// <param name="isWeb">es una invocación del portal o del rendering?</param>
        public CInterfaceInstance getInterfaceInstanceData(int iInterfaceInstanceId, bool isWeb)
        {
            try
            {
                CInterfaceInstance interfaceInstance = null;

                //First try to get the definition from the cache
                if (isWeb)
                {
                    // The cache key is the id's decimal text, matching the first key written in
                    // getInterfaceInstance.
                    interfaceInstance = (CInterfaceInstance)CCacheManager.GlobalCache.GetData("ITI", iInterfaceInstanceId.ToString());
                }

                //If is not set on Cache, then get from database
                if (interfaceInstance == null)
                {
                    // Interface Instancia 
                    interfaceInstance = new CInterfaceInstance();
                    CInterfacesManagerDA data = new CInterfacesManagerDA();
                    DataSet dsInterface = data.getInterfaceInstanceDataSet(iInterfaceInstanceId);

                    interfaceInstance = this.getInterfaceInstance(dsInterface, isWeb);
                }

                //Get and return the new interface instance filled
                return interfaceInstance;
            }
            catch (Exception ex)
            {
                // Same wrapping as the guid overload: the inner exception is kept and its message
                // is inserted into the resource text.
                throw new ApplicationException(string.Format(CResources.GetResourceString("CInterfacesManager_ErrorGetInterfaceInfo", "Could not get interface info: {0}"), ex.Message), ex);
            }
        }




        #region Private Methods
        /// <summary>
        /// Construye el Objeto CInterfaceParamError [Parámetros de la Interfaz] a través del contenido de una fila 
        /// del Dataset de parámetros de de la Interfaz
        /// </summary>
        private CInterfaceParamError createInterfaceParamErrors(DataRowView drView)
        {
            // A null idInterfaceError marks a row with no error handler, and the method returns
            // null for it.
            if (!UtilCommons.IsNull(drView["idInterfaceError"]))
            {
                CInterfaceParamError interfaceParamError = new CInterfaceParamError();
                interfaceParamError.Id = Convert.ToInt32(drView["idInterfaceError"]);
                interfaceParamError.Name = Convert.ToString(drView["errorName"]);

                if (!UtilCommons.IsNull(drView["xmlXPathToCheck"]))
                {
                    // Backslashes and dots in the stored path both become slashes; e.g.
                    // "Response.Status\Code" becomes "Response/Status/Code". A null path gives an
                    // empty string instead.
                    StringBuilder strXPathToCheckTarget = new StringBuilder(drView["xmlXPathToCheck"].ToString());
                    strXPathToCheckTarget = strXPathToCheckTarget.Replace("\\", "/");
                    strXPathToCheckTarget = strXPathToCheckTarget.Replace(".", "/");
                    interfaceParamError.XmlPathToCheck = strXPathToCheckTarget.ToString();
                }
                else
                    interfaceParamError.XmlPathToCheck = string.Empty;
                interfaceParamError.XmlPathToDisplay = Convert.ToString(drView["xmlXPathToDisplay"]);
                if (!UtilCommons.IsNull(drView["BAOperator"]))
                {
                    // With a null BAOperator, Operator keeps its constructor value.
                    interfaceParamError.Operator = (PrireNor.Defs.EInterfaceOperator)Convert.ToInt32(drView["BAOperator"]);
                }
                interfaceParamError.ValueToCheck = Convert.ToString(drView["ValueToCheck"]);
                // A null, zero or negative BAAction falls back to ThrowEx; e.g. a stored 0 gives
                // ThrowEx, while a stored 2 is cast straight to the enum without a range check.
                if (!UtilCommons.IsNull(drView["BAAction"]) && Convert.ToInt32(drView["BAAction"]) > 0)
                {
                    interfaceParamError.Action = (PrireNor.Defs.EInterfaceAction)Convert.ToInt32(drView["BAAction"]);
                }
                else
                    interfaceParamError.Action = EInterfaceAction.ThrowEx;

                // A transition id of 0 stands for no transition.
                if (!UtilCommons.IsNull(drView["idTransition"]))
                {
                    interfaceParamError.TransitionId = Convert.ToInt32(drView["idTransition"]);
                }
                else
                    interfaceParamError.TransitionId = 0;

                return interfaceParamError;
            }
            else
                return null;
        }

        /// <summary>
        /// Crea una instancia del objeto CInterfaceInstanceParam, este objeto representa un parámetro definido para una 
        /// interfaz instancia.
        /// </summary>
        private CInterfaceInstanceParam createInterfaceParam(DataRow drParam)
        {
            // A null idInterfaceParams makes the method return null.
            if (!UtilCommons.IsNull(drParam["idInterfaceParams"]))
            {
                CInterfaceInstanceParam interfaceInstParam = new CInterfaceInstanceParam();
                interfaceInstParam.Id = Convert.ToInt32(drParam["idInterfaceParams"]);
                interfaceInstParam.Name = Convert.ToString(drParam["paramName"]);
                interfaceInstParam.Type = Convert.ToString(drParam["ParamType"]);
                // Both XPaths are trimmed, so stray spaces stored around a path are dropped;
                // Convert.ToString turns a DBNull into an empty string before the trim.
                interfaceInstParam.OutputXPath = Convert.ToString(drParam["entityOutputXPath"]).Trim();
                interfaceInstParam.InputXPath = Convert.ToString(drParam["entityInputXPath"]).Trim();
                if (!UtilCommons.IsNull(drParam["BAParamDirection"]))
                {
                    interfaceInstParam.Direction = (PrireNor.Defs.EInterfaceParamDirection)Convert.ToInt32(drParam["BAParamDirection"]);
                }
                else
                {
                    // Parameters without a stored direction are treated as output parameters.
                    interfaceInstParam.Direction = EInterfaceParamDirection.Output;
                }
                if (!UtilCommons.IsNull(drParam["defaultValue"]))
                {
                    interfaceInstParam.DefaultValue = Convert.ToString(drParam["defaultValue"]);
                }

                // The schema and XSL columns hold UTF-8 bytes; extractXML turns a null column into
                // an empty string, so these properties are never null.
                interfaceInstParam.OutputSchema = this.extractXML(drParam["outputSchema"]);
                interfaceInstParam.OutputXSL = this.extractXML(drParam["outputXsl"]);
                interfaceInstParam.InputXSL = this.extractXML(drParam["inputXsl"]);

                interfaceInstParam.InputSchema = this.extractXML(drParam["inputSchema"]);

                return interfaceInstParam;
            }
            else
                return null;
        }

        /// <summary>
        /// A non-null value must be a byte array, or the cast throws; the bytes are decoded as
        /// UTF-8 with no XML parsing or validation.
        /// </summary>
        private string extractXML(object p)
        {
            if (!UtilCommons.IsNull(p))
            {
                byte[] bXML = (byte[])p;
                return Encoding.UTF8.GetString(bXML);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Obtiene una interfaz por su ID.  Trabaja con los datos de la tabla BAINTERFACE y solo con la data básica de la
        /// base de datos
        /// 
        /// </summary>
        /// <param name="iInterfaceId">Id de la interfaz</param>
        /// <param name="isWeb">Indica si ejecuta todo el flujo en web</param>
        private CInterface getInterface(int iInterfaceId, bool isWeb)
        {
            CInterface itf = null;
            DataTable dtIntData;

            //First try to get the definition from the cache
            if (isWeb)
            {
                // The cache is only read for web calls; non-web calls always query the database
                // but still refresh the cache on success.
                itf = (CInterface)CCacheManager.GlobalCache.GetData("ITC",  iInterfaceId.ToString());
            }
            //If is not set on Cache, then get from database
            if (itf == null)
            {
                // When the interface row is missing, an empty CInterface is returned and nothing
                // is cached, so later calls query the database again.
                itf = new CInterface();
                CInterfacesManagerDA data = new CInterfacesManagerDA();
                dtIntData = data.getInterface(iInterfaceId);
                if (dtIntData.Rows.Count > 0)
                {
                    // Only the first row of the table is used, and the caller checks that one
                    // exists.
                    itf = this.createInterfaceInstance(itf, dtIntData);
                    // add interface into global cache
                    CCacheManager.GlobalCache.Add("ITC", iInterfaceId.ToString(), itf);
                }
            }

            return itf;
        }

        #endregion

        #region Execute Interfaces
        public string executeInterface(string workItemId, bool supportScopes, IScopeable scope, CEntity applicationEntity, CInterfaceInstance interfaceInstance)
        {
            // An instance without parameters makes the same service call, with no task name,
            // radication number or context path.
            this.executeInterface2(workItemId, null, null, interfaceInstance, scope, applicationEntity, string.Empty);
            // The call's side effects are the result; the return value is always an empty string.
            return string.Empty;
        }

        public void executeInterface2(
            PrireNor.PAL.IScopeable scope,
            CEntity contextEntity,
            string xpathContext,
            string taskName,
            string radNumber,
            string workItemId,
            CInterfaceInstance interfaceInstance)
        {
            // Reorders the arguments for the overload that does the work; the behaviour is the
            // same.
            executeInterface2(
                workItemId,
                taskName,
                radNumber,
                interfaceInstance,
                scope,
                contextEntity,
                xpathContext);
        }
        
        public void executeInterface2(
            string workItemId,
            string taskName,
            string radNumber,
            CInterfaceInstance interfaceInstance,
            PrireNor.PAL.IScopeable scope,
            PrireNor.EntityManager.CEntity contextEntity,
            string sXPathContext)
        {
            try
            {
                // The trace is opened before anything else so that the finally block's EndTrace
                // always has a matching InitTrace. EndTrace still runs if InitTrace itself throws.
                this.InitTrace(interfaceInstance, taskName);
                
                // Set the scope based on the context
                scope = this.SetScopeByContext(scope, sXPathContext);
                // The credentials come from the parent interface's WSUserName, WSPassword and
                // WSDomain. interfaceInstance.Interface must be set, otherwise a
                // NullReferenceException is logged and rethrown.
                NetworkCredential credentials = new NetworkCredential(interfaceInstance.Interface.WSUserName, interfaceInstance.Interface.WSPassword, interfaceInstance.Interface.WSDomain);
                var webServiceData = new PrireNor.WFES.Interfaces.Model.WebServiceDataModel(workItemId, radNumber, interfaceInstance, scope, contextEntity, sXPathContext);

                // The factory picks the web-service implementation from WebServiceType and gives
                // it the URL, method and credentials. Process runs synchronously, so any failure
                // reaches the catch below.
                WebServiceFactory.GetWebServiceFactory()
                    .GetWebServiceInstance(webServiceData, interfaceInstance.Interface.WebServiceType, interfaceInstance.Interface.WSUrl,
                    interfaceInstance.Interface.WSMethod, credentials).Process();            
            }
            catch (Exception ex)
            {
                // The error is recorded in the open trace before the exception goes on to the
                // caller.
                this.InterfaceErrorLogger.TraceError(ex);

                throw ex;
            }
            finally
            {
                // EndTrace runs on success and on failure, closing the trace opened by InitTrace.
                this.InterfaceErrorLogger.EndTrace();
            }
        }

        private void InitTrace(CInterfaceInstance interfaceInstance, string taskName)
        {
            // The request id is read from the per-operation cache, region "CCID", key "0", and
            // converted to an int with NullToInt.
            var requestID = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"));
            // When called from executeInterface, taskName is null.
            var name = taskName;
            this.InterfaceErrorLogger.InitTrace(requestID, name, interfaceInstance.Interface.WSUrl, interfaceInstance.Interface.WSMethod);
        }


        /// <summary>
        /// The scope is wrapped only when the context XPath is longer than one character; e.g. ""
        /// or "/" leave the scope unchanged, while "/Case/Client" wraps it in a CAPIScopeContext. A
        /// null sXPathContext throws here.
        /// </summary>
        private IScopeable SetScopeByContext(IScopeable scope, string sXPathContext)
        {
            if (sXPathContext.Length > 1)
            {
                scope = new PrireNor.WFES.CAPIScopeContext(scope, sXPathContext);
            }

            return scope;
        }

        #endregion

        public string getXSD(string entityName, string xsdName)
        {
            // Returns the schema's text, or an empty string if it cannot be found.
            return GetFromCatalog<EntitySchema>(entityName, xsdName);
        }

        public XmlDocument getXSDasXmlDoc(string entityName, string xsdName)
        {
            // If no row or no XML bytes are found, the document is returned with no content rather
            // than null. Malformed bytes make LoadXml throw.
            XmlDocument retXml = new XmlDocument();
            CInterfacesManagerDA commData = new CInterfacesManagerDA();
            DataTable dtXSD = commData.getXSD(entityName, xsdName);
            if (dtXSD.Rows.Count > 0)
            {
                // Only the first matching row's entSchXml column is read, decoded as UTF-8 and
                // parsed.
                if (dtXSD.Rows[0]["entSchXml"] != null && dtXSD.Rows[0]["entSchXml"] != System.DBNull.Value)
                {
                    byte[] bEntityXsd = (byte[])dtXSD.Rows[0]["entSchXml"];
                    retXml.LoadXml(System.Text.Encoding.UTF8.GetString(bEntityXsd));
                }
            }

            return retXml;
        }

        public string getXSL(string entityName, string xslName)
        {
            // Returns the XSL's text, or an empty string if it cannot be found.
            return GetFromCatalog<EntitySchemaXsl>(entityName, xslName);
        }

        public XmlDocument getXSLasXmlDoc(string entityName, string xslName)
        {
            // Same pattern as getXSDasXmlDoc, reading the xslFile column; callers get a document
            // with no content when nothing is stored.
            XmlDocument retXml = new XmlDocument();
            CInterfacesManagerDA commData = new CInterfacesManagerDA();
            DataTable dtXSL = commData.getXSL(entityName, xslName);
            if (dtXSL.Rows.Count > 0)
            {
                if (dtXSL.Rows[0]["xslFile"] != null && dtXSL.Rows[0]["xslFile"] != System.DBNull.Value)
                {
                    byte[] bEntityXsl = (byte[])dtXSL.Rows[0]["xslFile"];
                    retXml.LoadXml(System.Text.Encoding.UTF8.GetString(bEntityXsl));
                }
            }

            return retXml;
        }

        /// <summary>
        /// T selects where to look in the metadata catalog. EntitySchema searches schemas directly
        /// under the entity; any other type searches the entity's schemas for a child XSL with that
        /// name. Every exception, including a missing entity or schema, is absorbed and yields an
        /// empty string.
        /// </summary>
        private string GetFromCatalog<T>(string entityName, string structureName)
        {
            try
            {
                var entity = CEntityManager.GetEntity(entityName);
                // Compares the exact type, so only EntitySchema takes the schema branch; getXSL's
                // EntitySchemaXsl falls through to the child search.
                if (typeof(T) == typeof(Prirenor.Metadata.Entities.EntitySchema))
                {
                    //esta en la raiz
                    var xsdFather = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<EntitySchema>(structureName, entity.GuidEnt); ;
                    // If no schema has that name, a null xsdFather makes this line throw, and the
                    // catch turns that into an empty string.
                    return GetStructure(xsdFather.Xml);
                }

                //esta en las hijas
                var xsdChildren = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByParentId<EntitySchema>(entity.GuidEnt);
                // Schemas are tried in the order the metadata manager returns them, and the first
                // one that has an XSL with the requested name wins.
                foreach (var schema in xsdChildren)
                {
                    var childXslt = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByName<EntitySchemaXsl>(structureName, schema.Id);
                    if (childXslt != null)
                    {
                        return GetStructure(childXslt.File);
                    }
                }

                // No child schema had an XSL with that name.
                return string.Empty;
            }
            catch { }

            return string.Empty;
        }

        private static string GetStructure(byte[] xmlBytes)
        {
            // StreamReader decodes as UTF-8 unless a byte-order mark says otherwise, so a BOM at
            // the start is used and not copied into the text. A null byte array throws here.
            var xmlStream = new MemoryStream(xmlBytes);
            var reader = new StreamReader(xmlStream);
            return reader.ReadToEnd();
        }

        private void Trace(DateTime dtNow, string sFilePrefix, string sText)
        {
            // The dtNow argument is not passed to the strategy; only the prefix and text reach it.
            _traceStrategy.Trace(new PrireNor.WFES.Interfaces.Trace.InterfaceTraceProperties { Extension = "xml", NamePrefix = sFilePrefix }, sText);
        }
        
        /// <summary>
        /// Crea una intancia de Interfaz, esta intancia se define localmente para la aplicacion
        /// </summary>
        /// <param name="oInterface">Objeto Interface inicializado</param>
        /// <param name="dtIntData">tabla con data de la interfaz</param>
        private CInterface createInterfaceInstance(CInterface oInterface, DataTable dtIntData)
        {
            var data = new CInterfacesManagerDA();
            // Only the first row is read; the caller must make sure the table is not empty.
            DataRow interfaceRow = dtIntData.Rows[0];
            oInterface.Id = Convert.ToInt32(interfaceRow["idInterface"]);
            oInterface.Name = interfaceRow["intName"].ToString();
            oInterface.DisplayName = interfaceRow["intDisplayName"].ToString();
            oInterface.Description = interfaceRow["intDescription"].ToString();
            oInterface.InterfaceType = (PrireNor.Defs.EInterfaceType)Convert.ToInt32(interfaceRow["idInterfaceType"]);
            // These Convert calls throw on DBNull, so intXMLAsString, intPropperObjs,
            // idInterfaceType, dplyBAInterface and WSType must be filled in the row.
            oInterface.ManageXmlAsString = Convert.ToBoolean(interfaceRow["intXMLAsString"]);
            oInterface.PropperObject = Convert.ToInt32(interfaceRow["intPropperObjs"]);
            // guidSystem must hold valid Guid text, or Guid.Parse throws.
            oInterface.GuidSystem = Guid.Parse(interfaceRow["guidSystem"].ToString());
            oInterface.DplyInterface = Convert.ToInt32(interfaceRow["dplyBAInterface"]);
            oInterface.WebServiceType = (WebServiceType)Convert.ToInt32(interfaceRow["WSType"]);
            oInterface.ContentType = interfaceRow["ContentType"].ToString();

            return oInterface;
        }

        /// <summary>
        /// Crea una instancia de Interfaz Instancia, esta instancia se define localmente para la aplicacion
        /// </summary>
        private CInterfaceInstance createInterfaceInstanceInstance(CInterfaceInstance intInstance, DataTable dtIntData, bool isWeb)
        {
            // With no rows the instance is returned unfilled, and Interface is not loaded.
            if (dtIntData.Rows.Count > 0)
            {
                intInstance.Id = Convert.ToInt32(dtIntData.Rows[0]["idInterfaceInstance"]);
                intInstance.Name = Convert.ToString(dtIntData.Rows[0]["intInstName"]);
                // guidBAInterfaceInstance must be a valid Guid; this value later becomes the
                // second cache key in getInterfaceInstance.
                intInstance.InterfaceGuid = Guid.Parse(Convert.ToString(dtIntData.Rows[0]["guidBAInterfaceInstance"]));
                intInstance.DisplayName = Convert.ToString(dtIntData.Rows[0]["intInstDisplayName"]);

                intInstance.RESTServiceURL = dtIntData.Rows[0]["RESTServiceURL"].ToString();
                intInstance.RESTMethod = dtIntData.Rows[0]["RESTMethod"].ToString();

                intInstance.OutputXsdName = dtIntData.Rows[0]["outputXsdName"].ToString();
                // Each optional XML column (outputXsd, outputXsl, inputXsl, error and response
                // schemas) is parsed only when present. A missing column leaves the property null,
                // and malformed XML makes LoadXml throw.
                if (dtIntData.Rows[0]["outputXsd"] != null && dtIntData.Rows[0]["outputXsd"] != System.DBNull.Value)
                {
                    byte[] bOutputXsd = (byte[])dtIntData.Rows[0]["outputXsd"];
                    string OutputXsd = Encoding.UTF8.GetString(bOutputXsd);
                    intInstance.OutputXsd = new XmlDocument();
                    intInstance.OutputXsd.LoadXml(OutputXsd);
                }

                intInstance.OutputXslName = dtIntData.Rows[0]["outputXslName"].ToString();
                if (dtIntData.Rows[0]["outputXsl"] != null && dtIntData.Rows[0]["outputXsl"] != System.DBNull.Value)
                {
                    byte[] bOutputXsl = (byte[])dtIntData.Rows[0]["outputXsl"];
                    string OutputXsl = Encoding.UTF8.GetString(bOutputXsl);
                    intInstance.OutputXsl = new XmlDocument();
                    intInstance.OutputXsl.LoadXml(OutputXsl);
                }

                intInstance.InputXslName = dtIntData.Rows[0]["inputXslName"].ToString();
                if (dtIntData.Rows[0]["inputXsl"] != null && dtIntData.Rows[0]["inputXsl"] != System.DBNull.Value)
                {
                    byte[] bInputXsl = (byte[])dtIntData.Rows[0]["inputXsl"];
                    string InputXsl = Encoding.UTF8.GetString(bInputXsl);
                    intInstance.InputXsl = new XmlDocument();
                    intInstance.InputXsl.LoadXml(InputXsl);
                }

                intInstance.OutputXPath = dtIntData.Rows[0]["intInstOutputXPath"].ToString();
                intInstance.InputXPath = dtIntData.Rows[0]["intInstInputXPath"].ToString();

                // intInstSaveResponse must not be DBNull, since Convert.ToBoolean throws on it.
                intInstance.SaveResponse = Convert.ToBoolean(dtIntData.Rows[0]["intInstSaveResponse"]);

                if (dtIntData.Rows[0]["intInstErrorSchema"] != null && dtIntData.Rows[0]["intInstErrorSchema"] != System.DBNull.Value)
                {
                    byte[] bErrorSchema = (byte[])dtIntData.Rows[0]["intInstErrorSchema"];
                    string ErrorSchema = Encoding.UTF8.GetString(bErrorSchema);
                    intInstance.ErrorSchema = new XmlDocument();
                    intInstance.ErrorSchema.LoadXml(ErrorSchema);
                }
                intInstance.ErrorName = dtIntData.Rows[0]["intInstErrorName"].ToString();
                intInstance.ErrorXPath = dtIntData.Rows[0]["intInstErrorXPath"].ToString();

                //Rule to manage error
                if (dtIntData.Rows[0]["guidRuleToManageError"] == null || dtIntData.Rows[0]["guidRuleToManageError"] == System.DBNull.Value)
                {
                    intInstance.RuleToManageErrorGuid = null;
                }
                else
                {
                    intInstance.RuleToManageErrorGuid = Guid.Parse(dtIntData.Rows[0]["guidRuleToManageError"].ToString());
                }

                if (dtIntData.Rows[0]["intInstResponseSchema"] != null && dtIntData.Rows[0]["intInstResponseSchema"] != System.DBNull.Value)
                {
                    byte[] bResponseSchema = (byte[])dtIntData.Rows[0]["intInstResponseSchema"];
                    string ResponseSchema = Encoding.UTF8.GetString(bResponseSchema);
                    intInstance.ResponseSchema = new XmlDocument();
                    intInstance.ResponseSchema.LoadXml(ResponseSchema);
                }

                // Unlike the parameter error path, there is no null check here: DBNull.ToString()
                // gives an empty string, so a missing value becomes "". Otherwise backslashes and
                // dots become slashes, e.g. "Result.Code" becomes "Result/Code".
                StringBuilder strXPathToCheckTarget = new StringBuilder(dtIntData.Rows[0]["intInstErrorXPathToCheck"].ToString());
                strXPathToCheckTarget = strXPathToCheckTarget.Replace("\\", "/");
                strXPathToCheckTarget = strXPathToCheckTarget.Replace(".", "/");

                intInstance.ErrorXPathToCheck = strXPathToCheckTarget.ToString();
                // The column name is read exactly as the data layer returns it.
                intInstance.ErrorValueToCheck = dtIntData.Rows[0]["intInstErroValueToCheck"].ToString();
                if (dtIntData.Rows[0]["intInstErrorXPathOp"] != null && dtIntData.Rows[0]["intInstErrorXPathOp"] != System.DBNull.Value)
                {
                    intInstance.ErrorXPathOperator = (PrireNor.WFES.Interfaces.EErrorXPathOperator)Convert.ToInt32(dtIntData.Rows[0]["intInstErrorXPathOp"]);
                }
                else
                {
                    // Without a stored operator, the error check defaults to equality.
                    intInstance.ErrorXPathOperator = EErrorXPathOperator.Equals;
                }

                if (!UtilCommons.IsNull(dtIntData.Rows[0]["BAAction"]))
                {
                    // Unlike parameter error handlers, a stored zero or negative action is cast as
                    // is here; only a null falls back to ThrowEx.
                    intInstance.OnErrorAction = (PrireNor.Defs.EInterfaceAction)Convert.ToInt32(dtIntData.Rows[0]["BAAction"]);
                }
                else
                    intInstance.OnErrorAction = EInterfaceAction.ThrowEx;

                if (!UtilCommons.IsNull(dtIntData.Rows[0]["idTransition"]))
                {
                    intInstance.TransitionId = Convert.ToInt32(dtIntData.Rows[0]["idTransition"]);
                }
                else
                    intInstance.TransitionId = 0;

                // A null idInterface leaves InterfaceId 0, and getInterface(0) then returns an
                // empty CInterface unless a row with id 0 exists.
                if (!UtilCommons.IsNull(dtIntData.Rows[0]["idInterface"]))
                {
                    intInstance.InterfaceId = Convert.ToInt32(dtIntData.Rows[0]["idInterface"]);
                }
                else
                    intInstance.InterfaceId = 0;

                // The parent interface is loaded last, using the same isWeb flag, so it is read
                // from the "ITC" cache under the same rule as the instance.
                intInstance.Interface = this.getInterface(intInstance.InterfaceId, isWeb);
            }
            return intInstance;
        }

        /// <summary>
        /// Obtiene la lista de todas las interfaces asociadas al sistema indicado
        /// </summary>
        /// <param name="guidSystem">
        /// Identificador del sistema 
        /// </param>
        /// <returns>Lista de interfaces</returns>
        public ArrayList getInterfacesMD(Guid guidSystem)
        {
            // Each row becomes one CInterface in row order; with no rows an empty list is
            // returned.
            CInterfacesManagerDA query = new CInterfacesManagerDA();
            DataTable dt = query.getInterfacesMD(guidSystem);
            ArrayList retorno = new ArrayList();
            CInterface itf;
            foreach (DataRow row in dt.Rows)
            {
                // The system guid comes from the argument, not the row. The ninth argument is
                // always false, and WSType is read as a 16-bit value before being cast to
                // WebServiceType.
                itf = new CInterface(Convert.ToInt32(row["idInterface"]),
                    row["intName"].ToString(),
                    row["intDisplayName"].ToString(),
                    row["intDescription"].ToString(),
                    guidSystem,
                    Convert.ToBoolean(row["intXMLAsString"]),
                    Convert.ToInt32(row["intPropperObjs"]),
                    (PrireNor.Defs.EInterfaceType)Convert.ToInt32(row["idInterfaceType"]),
                    false,
                    Convert.ToInt32(row["dplyBAInterface"]),
                    (WebServiceType)(Int16)Convert.ToInt16(row["WSType"]), row["ContentType"].ToString());
                retorno.Add(itf);
            }
            return retorno;
        }
    }
}
