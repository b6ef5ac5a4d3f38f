/*
 * Exposes the entity manager as ASMX web methods. Each operation comes in an XmlDocument form and
 * a string form that returns OuterXml, and most run their work inside SOASecureExecutor.SecureXml.
 * The usual path is: web method, then a Secure* helper that checks cache synchronization and
 * parses the input with SecureXMLUtil, then a *Logic method that calls a fresh EntityFacade and
 * loads its string result into an XmlDocument. Request and response are logged only when the
 * matching trace level is enabled. Most failures come back as a document from
 * UtilServer.BuildErrorXml rather than as an exception.
 */
using Prirenor.Trace;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Web;
using System.Web.Services;
using System.Xml;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.SOA;
using PrireNor.SOA.EntityManager;
using PrireNor.SOA.Logger;
using PrireNor.Web.Services.Util;

namespace PrireNor.Web.Services {
	/// <summary>
	/// Holds no state besides the logger, so each call builds its own EntityFacade and XmlDocument
	/// instances.
	/// </summary>
	public class CEntitySOAWrapper : WebService, ISecureEntityManagerSOA {
		/// <summary>
		/// Set once in the constructor and shared by every method for info, request/response and
		/// error entries.
		/// </summary>
		private readonly ISOALog _soaLogger;

		/// <summary>
		/// The logger writes to the EntityManager trace; the separate request and response traces
		/// are looked up on each call, not stored here.
		/// </summary>
		public CEntitySOAWrapper() {
			_soaLogger = new SOALogManager(TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager));
		}

		#region StringApi

		[WebMethod]
		public string getEntitiesAsString(string entitiesInfo) {
			_soaLogger.WriteInfo("EntityManager", "getEntitiesAsString", "");
			// Returns OuterXml of whatever SecureXml yields, so an error document built by a
			// *Logic method reaches the caller as its XML text.
			return SOASecureExecutor.SecureXml(() => SecureGetEntities(entitiesInfo)).OuterXml;
		}

		[WebMethod]
		public string getEntitiesUsingSchemaAsString(string entitiesInfo, string schema) {
			_soaLogger.WriteInfo("EntityManager", "getEntitiesUsingSchemaAsString", "");

			// ReplaceEmojisChars runs here on the final string, after GetEntitiesUsingSchemaLogic
			// has already applied it to the facade output.
			return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor
				.SecureXml(() => SecureGetEntitiesUsingSchema(entitiesInfo, schema)).OuterXml);
		}

		[WebMethod]
		public string saveEntityAsString(string entityInfo) {
			_soaLogger.WriteInfo("EntityManager", "saveEntityAsString", "");
			return SOASecureExecutor.SecureXml(() => SecureSaveEntity(entityInfo)).OuterXml;
		}

		[WebMethod]
		public string getEntitySchemaStr(string entityName) {
			_soaLogger.WriteInfo("EntityManager", "getEntitySchemaStr", "");
			// Calls getEntitySchema directly, so this path goes through no SecureXml wrapper;
			// errors still come back as error XML text.
			return getEntitySchema(entityName).OuterXml;
		}

		[WebMethod]
		public string CreateUserAsString(string userInfo) {
			_soaLogger.WriteInfo("EntityManager", "CreateUserAsString", "");
			return SOASecureExecutor.SecureXml(() => SecureCreateUser(userInfo)).OuterXml;
		}

		#endregion

		#region XmlApi

		[WebMethod]
		public XmlDocument getEntities(XmlDocument entitiesInfo) {
			_soaLogger.WriteInfo("EntityManager", "getEntities", "");
			// Serializes the incoming document to a string so it takes the same parse-and-check
			// path as getEntitiesAsString.
			return SOASecureExecutor.SecureXml(() => SecureGetEntities(entitiesInfo.OuterXml));
		}

		[WebMethod]
		public XmlDocument getCaseDataUsingSchemaLite(int idCase, XmlDocument xsd) {
			_soaLogger.WriteInfo("EntityManager", "getCaseDataUsingSchemaLite", "");
			// Unlike the string variant, the result here is returned without emoji replacement.
			return SOASecureExecutor.SecureXml(() => GetCaseDataUsingSchemaLiteLogic(idCase, xsd.OuterXml));
		}

		[WebMethod]
		public string getCaseDataUsingSchemaLiteAsString(int idCase, string sxsd) {
			_soaLogger.WriteInfo("EntityManager", "getCaseDataUsingSchemaLiteAsString", "");

			return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor
				.SecureXml(() => GetCaseDataUsingSchemaLiteLogic(idCase, sxsd)).OuterXml);
		}

		[WebMethod]
		public XmlDocument getCaseDataUsingSchema(string idCase, string idWorkItem, XmlDocument xsd) {
			_soaLogger.WriteInfo("EntityManager", "getCaseDataUsingSchema", "");

			return SOASecureExecutor.SecureXml(() => GetCaseDataUsingSchemaLogic(idCase, idWorkItem, xsd.OuterXml));
		}

		[WebMethod]
		public string getCaseDataUsingSchemaAsString(string idCase, string idWorkItem, string sxsd) {
			_soaLogger.WriteInfo("EntityManager", "getCaseDataUsingSchemaAsString", "");

			return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor
				.SecureXml(() => GetCaseDataUsingSchemaLogic(idCase, idWorkItem, sxsd)).OuterXml);
		}

		[WebMethod]
		public XmlDocument getCaseDataUsingXPaths(XmlDocument xml) {
			_soaLogger.WriteInfo("EntityManager", "getCaseDataUsingSchemaAsString", "");
			// Calls the private string overload; overload resolution picks it because the argument
			// is a string, not an XmlDocument.
			return SOASecureExecutor.SecureXml(() => getCaseDataUsingXPaths(xml.OuterXml));
		}

		[WebMethod]
		public string getCaseDataUsingXPathsAsString(string sXml) {
			_soaLogger.WriteInfo("EntityManager", "getCaseDataUsingSchemaAsString", "");

			return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => getCaseDataUsingXPaths(sXml))
				.OuterXml);
		}

		[WebMethod]
		public XmlDocument getEntitiesUsingSchema(XmlDocument entitiesInfo, XmlDocument schema) {
			_soaLogger.WriteInfo("EntityManager", "getEntitiesUsingSchema", "");
			return SOASecureExecutor.SecureXml(() => SecureGetEntitiesUsingSchema(entitiesInfo.OuterXml, schema.OuterXml));
		}

		[WebMethod]
		public XmlDocument getEntitySchema(string entityName) {
			_soaLogger.WriteInfo("EntityManager", "getEntitySchema", "");
			// Synchronization is checked before the try block, so an exception here escapes this
			// method instead of becoming error XML.
			CCacheManager.CheckCacheSynchronization();

			try {
				// The request and response traces are checked separately, so one direction can be
				// logged without the other, and the serialization cost is paid only when its level
				// is on.
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"getEntitySchema",
						entityName);

				IEntitySOA entity = new EntityFacade();
				XmlDocument docEntities = new XmlDocument();
				// A null resolver stops LoadXml from fetching external DTDs or entities named in
				// the schema text returned by the facade.
				docEntities.XmlResolver = null;
				docEntities.LoadXml(entity.GetEntitySchema(entityName));

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"getEntitySchema",
						_soaLogger.ConvertXMLToString(docEntities));

				return docEntities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "getEntitySchema", ex.Message);
				// Any failure, including malformed schema XML from the facade, is turned into an
				// error document instead of being thrown to the SOAP layer.
				return UtilServer.BuildErrorXml(ex);
			}
		}

		[WebMethod]
		public XmlDocument saveEntity(XmlDocument entityInfo) {
			_soaLogger.WriteInfo("EntityManager", "saveEntity", "");
			return SOASecureExecutor.SecureXml(() => SecureSaveEntity(entityInfo.OuterXml));
		}

		[WebMethod]
		public XmlDocument CreateUser(XmlDocument userInfo) {
			_soaLogger.WriteInfo("EntityManager", "CreateUser", "");
			return SOASecureExecutor.SecureXml(() => SecureCreateUser(userInfo.OuterXml));
		}

		#endregion

		#region Secure Logic

		private XmlDocument SecureGetEntities(string entitiesInfo) {
			// Synchronization and parsing both sit outside any try, so their exceptions go to
			// SecureXml rather than to GetEntitiesLogic's error handling.
			CCacheManager.CheckCacheSynchronization();
			XmlDocument oEntitiesXML = new XmlDocument();

			oEntitiesXML = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(entitiesInfo);

			return GetEntitiesLogic(oEntitiesXML);
		}
		/// <summary>
		/// Re-serializes the parsed document and hands that string to the facade; the facade's
		/// string reply is cleaned of emoji characters before LoadXml, so those characters never
		/// reach the parser.
		/// </summary>
		private XmlDocument GetEntitiesLogic(XmlDocument entitiesInfo) {
			// Captured before the try, so a failure here is not turned into error XML by this
			// method.
			var cache = entitiesInfo.OuterXml;
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"GetEntities",
						_soaLogger.ConvertXMLToString(entitiesInfo));

				IEntitySOA entity = new EntityFacade();
				string sEntities = entity.GetEntities(cache);
				// Must come before LoadXml below; the response log then shows the cleaned text,
				// not the raw facade output.
				sEntities = SOAOperationUtils.ReplaceEmojisChars(sEntities);

				var entities = new XmlDocument();
				entities.LoadXml(sEntities);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager", "Response", "GetEntities", sEntities);

				return entities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "GetEntities", ex.Message);
				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Both the entities request and the schema are parsed the same way before either reaches
		/// the facade; a parse failure in either one propagates out of this method.
		/// </summary>
		private XmlDocument SecureGetEntitiesUsingSchema(string entitiesInfo, string schema) {
			CCacheManager.CheckCacheSynchronization();
			var oEntitiesXML = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(entitiesInfo);
			var xsd = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(schema);
			return GetEntitiesUsingSchemaLogic(oEntitiesXML, xsd);
		}
		/// <summary>
		/// Passes both documents to the two-argument GetEntities as strings; an error from the
		/// facade or from loading its reply becomes an error document.
		/// </summary>
		private XmlDocument GetEntitiesUsingSchemaLogic(XmlDocument entitiesInfo, XmlDocument schema) {
			var cacheEntityInfo = entitiesInfo.OuterXml;
			var cacheSchema = schema.OuterXml;
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"GetEntitiesUsingSchemaLogic",
						"Entities Info: \n" + _soaLogger.ConvertXMLToString(entitiesInfo) + "\n Schema: \n" + schema);

				IEntitySOA entity = new EntityFacade();
				var docEntities = new XmlDocument();
				string sEntities = entity.GetEntities(cacheEntityInfo, cacheSchema);
				sEntities = SOAOperationUtils.ReplaceEmojisChars(sEntities);
				docEntities.LoadXml(sEntities);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"GetEntitiesUsingSchemaLogic",
						sEntities);

				return docEntities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "GetEntitiesUsingSchemaLogic", ex.Message);
				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Parsing happens outside SaveEntityLogic's try, so invalid input surfaces through
		/// SecureXml instead of as error XML.
		/// </summary>
		private XmlDocument SecureSaveEntity(string entityInfo) {
			CCacheManager.CheckCacheSynchronization();

			var entityToSecure = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(entityInfo);

			return SaveEntityLogic(entityToSecure);
		}
		private XmlDocument SaveEntityLogic(XmlDocument entityInfo) {
			// Synchronization is checked a second time here, after SecureSaveEntity has already
			// checked it.
			CCacheManager.CheckCacheSynchronization();
			var cacheEntityInfo = entityInfo.OuterXml;

			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"SaveEntityLogic",
						_soaLogger.ConvertXMLToString(entityInfo));

				IEntitySOA entity = new EntityFacade();
				var docEntities = new XmlDocument();
				var sEntities = entity.SaveEntity(cacheEntityInfo);
				sEntities = SOAOperationUtils.ReplaceEmojisChars(sEntities);
				docEntities.LoadXml(sEntities);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager", "Response", "SaveEntityLogic", sEntities);

				return docEntities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "SaveEntityLogic", ex.Message);
				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Parsing sits inside the try. A SecureXmlException is rethrown to the caller, while any
		/// other failure is logged and returned as error XML.
		/// </summary>
		private XmlDocument CleanTestDataLogic(string stestCaseInfo) {
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"CleanTestDataLogic",
						stestCaseInfo);

				XmlDocument oTestCaseInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(stestCaseInfo);

				IEntitySOA entity = new EntityFacade();
				XmlDocument entities = entity.cleanTestData(oTestCaseInfo);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"CleanTestDataLogic",
						_soaLogger.ConvertXMLToString(entities));

				return entities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "CleanTestDataLogic", ex.Message);

				// Rethrowing lets the SecureXml wrapper see rejected input instead of receiving an
				// ordinary error document.
				if (ex is SecureXmlException)
					throw ex;

				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Has no try/catch, so every exception from parsing or from the facade propagates to
		/// SecureXml; the same holds for the two log helpers below.
		/// </summary>
		private XmlDocument GetCaseLogLogic(string caseInfo) {
			XmlDocument oCaseInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseInfo);

			IEntitySOA entity = new EntityFacade();

			return entity.getCaseLog(oCaseInfo);
		}

		private XmlDocument GetEntityFormLogLogic(string caseInfo) {
			XmlDocument oCaseInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseInfo);

			IEntitySOA entity = new EntityFacade();

			return entity.getEntityFormLog(oCaseInfo);
		}

		private XmlDocument GetEntityLogLogic(string caseInfo) {
			XmlDocument oCaseInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseInfo);

			IEntitySOA entity = new EntityFacade();

			return entity.getEntityLog(oCaseInfo);
		}

		/// <summary>
		/// The case id arrives already typed as int, so only the schema text is parsed. Errors
		/// follow the same split as CleanTestDataLogic: SecureXmlException is rethrown, others
		/// become error XML.
		/// </summary>
		private XmlDocument GetCaseDataUsingSchemaLiteLogic(int idCase, string xsd) {
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"GetCaseDataUsingSchemaLiteLogic",
						"idCase: " + idCase + "\n xsd:" + xsd);

				XmlDocument oxsd = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(xsd);

				IEntitySOA entity = new EntityFacade();
				// Passes false as the second argument, where GetCaseDataUsingSchemaLogic passes
				// true to the same facade call.
				XmlDocument oOutput = entity.GetScopeEntities(idCase, false, oxsd);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"GetCaseDataUsingSchemaLiteLogic",
						_soaLogger.ConvertXMLToString(oOutput));

				return oOutput;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "GetCaseDataUsingSchemaLiteLogic", ex.Message);

				if (ex is SecureXmlException)
					throw ex;

				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Both ids arrive as strings and are converted inside the try, so a non-numeric id becomes
		/// a FormatException returned as error XML.
		/// </summary>
		private XmlDocument GetCaseDataUsingSchemaLogic(string idCase, string idWorkItem, string xsd) {
			try {
				XmlDocument oOutput = new XmlDocument();

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"GetCaseDataUsingSchemaLogic",
						"idCase: " + idCase + "\n idWorkItem:" + idWorkItem + "\n xsd:" + xsd);

				XmlDocument oxsd = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(xsd);

				// A non-empty work item id takes precedence over the case id. For example,
				// idWorkItem "17" calls GetWIScopeEntities(17, true, ...). idWorkItem "" with
				// idCase "42" calls GetScopeEntities(42, true, ...). A null idWorkItem throws here
				// and is reported as error XML.
				if (idWorkItem.ToString().Length > 0) {
					long longWorkItem = Convert.ToInt64(idWorkItem);
					oOutput = new EntityFacade().GetWIScopeEntities(longWorkItem, true, oxsd);
				}
				else
					oOutput = new EntityFacade().GetScopeEntities(Convert.ToInt32(idCase), true, oxsd);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"GetCaseDataUsingSchemaLogic",
						_soaLogger.ConvertXMLToString(oOutput));

				return oOutput;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "GetCaseDataUsingSchemaLogic", ex.Message);

				if (ex is SecureXmlException)
					throw ex;

				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Private string overload that the two public getCaseDataUsingXPaths methods route through
		/// SecureXml. It parses the XPath request and returns the facade's document unchanged.
		/// </summary>
		private XmlDocument getCaseDataUsingXPaths(string xml) {
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"getCaseDataUsingXPaths",
						xml);

				XmlDocument xdocumentData = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(xml);

				IEntitySOA entity = new EntityFacade();
				XmlDocument xoutput = entity.getCaseDataUsingXPaths(xdocumentData);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"getCaseDataUsingXPaths",
						_soaLogger.ConvertXMLToString(xoutput));

				return xoutput;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "getCaseDataUsingXPaths", ex.Message);

				if (ex is SecureXmlException)
					throw ex;

				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// The key is an untyped object passed straight to the two-argument SaveEntity. It is
		/// serialized to JSON only for the request log and only when that trace level is on.
		/// </summary>
		private XmlDocument SaveEntityWithKeyLogic(object oEntityKey, string entityInfo) {
			CCacheManager.CheckCacheSynchronization();
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info)) {
					string oEntityKeySerializado = JsonConvert.SerializeObject(oEntityKey);
					_soaLogger.WriteSpecificInfo("EntityManager",
					"Request",
					"SaveEntityWithKeyLogic",
					"oEntity: \n" + oEntityKeySerializado + "\n entityInfo: \n" + entityInfo);
				}

				XmlDocument oEntityInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(entityInfo);

				IEntitySOA entity = new EntityFacade();

				var docEntities = new XmlDocument();
				var sEntities = entity.SaveEntity(oEntityInfo.OuterXml, oEntityKey);

				// The response is logged before LoadXml, so a reply that fails to parse is still
				// recorded before the error document is built.
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager", "Response", "SaveEntityWithKeyLogic", sEntities);

				// Unlike SaveEntityLogic, no emoji replacement is applied before loading here.
				docEntities.LoadXml(sEntities);

				return docEntities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "SaveEntityWithKeyLogic", ex.Message);

				if (ex is SecureXmlException)
					throw ex;

				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// Parses the user document without the cache synchronization check that the other Secure*
		/// helpers perform.
		/// </summary>
		private XmlDocument SecureCreateUser(string userInfo) {
			XmlDocument oUserInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(userInfo);
			return CreateUserLogic(oUserInfo);
		}
		/// <summary>
		/// Every exception, including one from a reply that is not well-formed XML, becomes an
		/// error document; nothing is rethrown.
		/// </summary>
		private XmlDocument CreateUserLogic(XmlDocument userInfo) {
			var cacheOUserInfo = userInfo.OuterXml;
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Request",
						"CreateUserLogic",
						_soaLogger.ConvertXMLToString(userInfo));

				IEntitySOA entity = new EntityFacade();

				var docEntities = new XmlDocument();

				// The facade receives the serialized form of the parsed document, not the caller's
				// original string.
				var sEntities = entity.CreateUser(cacheOUserInfo);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager", "Response", "CreateUserLogic", sEntities);

				docEntities.LoadXml(sEntities);

				return docEntities;
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "CreateUserLogic", ex.Message);

				return UtilServer.BuildErrorXml(ex);
			}
		}

		#endregion

		#region Methods for deprecation v11.2

		/// <summary>
		/// Each method in this region runs only when SOAOperationUtils.EnabledMethod returns true
		/// for its own name; otherwise it returns a fixed deprecation error.
		/// </summary>
		[WebMethod]
		public XmlDocument cleanTestData(XmlDocument testCaseInfo) {

			// The name passed to EnabledMethod must match the key it is looked up by, so renaming
			// the web method does not change this gate.
			if (SOAOperationUtils.EnabledMethod("cleanTestData")) {
				_soaLogger.WriteInfo("EntityManager", "cleanTestData", "");
				return SOASecureExecutor.SecureXml(() => CleanTestDataLogic(testCaseInfo.OuterXml));
			}

			// Returned as an ordinary error document rather than thrown, so SOAP clients get the
			// same shape as any other failure.
			return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
		}

		[WebMethod]
		public XmlDocument getCaseLog(XmlDocument caseInfo) {

			if (SOAOperationUtils.EnabledMethod("getCaseLog")) {
				_soaLogger.WriteInfo("EntityManager", "getCaseLog", "");
				return SOASecureExecutor.SecureXml(() => GetCaseLogLogic(caseInfo.OuterXml));
			}

			return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
		}

		[WebMethod]
		public XmlDocument getEntityFormLog(XmlDocument caseInfo) {

			if (SOAOperationUtils.EnabledMethod("getEntityFormLog"))
			{
				_soaLogger.WriteInfo("EntityManager", "getEntityFormLog", "");
				return SOASecureExecutor.SecureXml(() => GetEntityFormLogLogic(caseInfo.OuterXml));
			}

			return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));			
		}

		[WebMethod]
		public XmlDocument getEntityLog(XmlDocument caseInfo) {

			if (SOAOperationUtils.EnabledMethod("getEntityLog"))
			{
				_soaLogger.WriteInfo("EntityManager", "getEntityLog", "");
				return SOASecureExecutor.SecureXml(() => GetEntityLogLogic(caseInfo.OuterXml));
			}

			return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
		}

		[WebMethod]
		public XmlDocument replicateEntity(string entityName)
		{
			// The gate runs before logging, so disabled calls leave no info entry.
			if (!SOAOperationUtils.EnabledMethod("replicateEntity"))
				return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));

			_soaLogger.WriteInfo("EntityManager", "replicateEntity", "");
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager", "Request", "replicateEntity", entityName);

				// Synchronization runs inside the try here, so a failure becomes error XML, unlike
				// in the Secure* helpers.
				CCacheManager.CheckCacheSynchronization();

				IEntitySOA entity = new EntityFacade();
				entity.ReplicateEntity(entityName);

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"replicateEntity",
						_soaLogger.ConvertXMLToString(new XmlDocument()));

				// Success is signalled by an empty document; the facade call returns nothing to
				// pass back.
				return new XmlDocument();
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "replicateEntity", ex.Message);
				return UtilServer.BuildErrorXml(ex);
			}
		}

		[WebMethod]
		public XmlDocument replicateAll()
		{
			// Same gate and empty-document result as replicateEntity, with no input to validate.
			if (!SOAOperationUtils.EnabledMethod("replicateAll"))
				return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));

			_soaLogger.WriteInfo("EntityManager", "replicateAll", "");
			try {
				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Request).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager", "Request", "replicateAll", "no body required");

				CCacheManager.CheckCacheSynchronization();

				IEntitySOA entity = new EntityFacade();
				entity.ReplicateAll();

				if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_EntityManager_Response).IsLevelEnabled(TraceLevel.Info))
					_soaLogger.WriteSpecificInfo("EntityManager",
						"Response",
						"replicateAll",
						_soaLogger.ConvertXMLToString(new XmlDocument()));

				// The response log above records the serialized form of a separate empty document,
				// which matches what is returned here.
				return new XmlDocument();
			}
			catch (Exception ex) {
				_soaLogger.WriteError("EntityManager", "replicateAll", ex.Message);
				return UtilServer.BuildErrorXml(ex);
			}
		}

		/// <summary>
		/// The key object is passed through as deserialized by the SOAP layer, and the entity
		/// document is turned into its OuterXml string first.
		/// </summary>
		[WebMethod]
		public XmlDocument saveEntityWithKey(object oEntityKey, XmlDocument entityInfo)
		{
			if (SOAOperationUtils.EnabledMethod("saveEntityWithKey")) {
				_soaLogger.WriteInfo("EntityManager", "saveEntityWithKey", "");
				return SOASecureExecutor.SecureXml(() => SaveEntityWithKeyLogic(oEntityKey, entityInfo.OuterXml));
			}

			return UtilServer.BuildErrorXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
		}

		/// <summary>
		/// SaveEntityWithKeyLogic parses the raw string itself, so this path and the XmlDocument
		/// path share one validation step.
		/// </summary>
		[WebMethod]
		public string saveEntityWithKeyAsString(object oEntityKey, string entityInfo)
		{
			if (SOAOperationUtils.EnabledMethod("saveEntityWithKeyAsString")) {
				_soaLogger.WriteInfo("EntityManager", "saveEntityWithKeyAsString", "");
				return SOASecureExecutor.SecureXml(() => SaveEntityWithKeyLogic(oEntityKey, entityInfo)).OuterXml;
			}

			// When disabled, this returns a plain message string, not XML, so callers cannot parse
			// it as an error document.
			return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";

		}

		/// <summary>
		/// Accepts the entity XML as base64 text of a gzip stream, decodes and decompresses it,
		/// strips a CDATA wrapper, and then saves it like saveEntityAsString.
		/// </summary>
		[WebMethod]
		public string saveEntityAsBase64GZip(string base64GzippedFile)
		{
			if (SOAOperationUtils.EnabledMethod("saveEntityAsBase64GZip")) {
				_soaLogger.WriteInfo("EntityManager", "saveEntityAsString", "");
				// The conversion runs before and outside SecureXml, so an invalid base64 or gzip
				// payload throws out of the web method instead of becoming error XML.
				var resultString = CompressUtils.BytesToStringConverted(CompressUtils.Decompress(CompressUtils.ConvertBase64StringBytes(base64GzippedFile)));
				var entityInfo = XMLBase64Utils.RemoveCDATATag(resultString);
				// From here the decoded text takes the same path as saveEntityAsString, including
				// the parse inside SecureSaveEntity.
				return SOASecureExecutor.SecureXml(() => SecureSaveEntity(entityInfo)).OuterXml;
			}

			return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED, PLEASE CONTACT YOUR ADMINISTRATOR";
		}

		#endregion
	}
}
