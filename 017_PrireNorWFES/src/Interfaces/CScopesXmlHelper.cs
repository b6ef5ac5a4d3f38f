/*
 * Maps XML payloads into the entity and scope model, and renders scope data back out as XML. On
 * the way in, fromXmlToEntityWithScopes finds the list of data nodes and hands each one to
 * browseXml. browseXml recurses through the nodes, resolving business keys, key attributes,
 * relations and plain values, and writes them through setXPath, addRelation and removeRelation on
 * a BaseEntity or, when there is none, on the scope. The whole inbound pass can be wrapped in
 * checkPoint, commitData and RollBack. On the way out, toXml drives browseXsd, which walks an XSD
 * element tree, reads scope values by XPath and appends matching elements to a StringBuilder; the
 * result is loaded, traced and optionally passed through XSL. The instance keeps state between
 * calls: the business-key caches and the RemoveRelationWithChildren bookkeeping, of which only
 * factsAlreadyRemove is cleared after each inbound pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Web;
using System.Web.Mail;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Xsl;

using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Persistence;
using PrireNor.WFES.ExceptionManagement;
using PrireNor.PAL.Util;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using System.Threading;
using Prirenor.Interfaces.Entities;
using PrireNor.ContextManager;
using PrireNor.Cache;

using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using System.Linq;
using Prirenor.Injection;
using PrireNor.Defs.Traces;
using PrireNor.WFES.Interfaces.Trace;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.Interop;

namespace PrireNor.WFES.Interfaces
{
	//**************************************************************************
	/// <summary>
	/// This Clase Implements all function need for Xml and Entity Manager
	/// Convert function
	/// </summary>	
	//**************************************************************************
	public class CScopesXmlHelper
	{
		# region Global Attributes

		/// <summary>
		/// Keyed by "entityName_xpath_filter", or "baseScope_xpath_filter" when there is no base
		/// entity, as built in checkforBusinessKeys. The value is the entity that first received
		/// business-key values for that filter, so later nodes with the same filter reuse it
		/// instead of setting the values again. Nothing in this class clears it, so entries live as
		/// long as the helper.
		/// </summary>
		private Dictionary<string, BaseEntity> bizkeysXPathsForBrowseXml = new Dictionary<string, BaseEntity>();

		/// <summary>
		/// For each entity, holds the fact names validateFactsToRemove already removed during the
		/// current inbound pass. The finally block of fromXmlToEntityWithScopes empties it, so
		/// every pass starts fresh.
		/// </summary>
		private Dictionary<BaseEntity, Stack<string>> factsAlreadyRemove = new Dictionary<BaseEntity, Stack<string>>();

		/// <summary>
		/// Names of the nodes that come straight after a childless RemoveRelationWithChildren
		/// marker, collected by getfactMappingWithRWC before browsing starts. validateFactsToRemove
		/// removes only facts whose names appear here.
		/// </summary>
		private List<string> factMappingWithRWC = new List<string>();

		/// <summary>
		/// Fact paths ("xpath.fact" or "entity.fact") that getLIFOChildrensToRemove has already
		/// pushed and descended into. It stops the same path from being queued twice, and it is
		/// never cleared in this class.
		/// </summary>
		private List<string> ThisFactAlreadyRWC = new List<string>();

        /// <summary>
        /// Built once per instance from the cloud and on-premise interface strategy types. Trace
        /// hands it the outbound request XML together with the file name, the extension and the
        /// case number.
        /// </summary>
        private readonly ITraceStrategy<InterfaceTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<InterfaceCloudTraceStrategy, 
                                                                                                                        InterfaceOnPremiseTraceStrategy, 
                                                                                                                        InterfaceTraceProperties>();
		
        /// <summary>
        /// Escaped backslash character
        /// </summary>
		private static readonly string EscapedBackSlash = HttpUtility.UrlEncode("\\\\");

		#endregion

		#region Propieties

		//**************************************************************************
		/// <summary>
		/// Internal var for propierty IgnoreInputXmlAttributes
		/// </summary>
		//**************************************************************************	
		private bool m_bNoXmlKeysAttributes = false;

		/// <summary>
		/// Must ignore all entity attributes given in the Xml?
		/// </summary>
		public bool IgnoreInputXmlAttributes
		{
			// When true, browseXml strips every attribute (not only key and businessKey, but also
			// index and nil) from any node that carries key or businessKey, before that node is
			// processed.
			get{return m_bNoXmlKeysAttributes;}
			set{m_bNoXmlKeysAttributes = value;}
		}
		//** [END] Definition of IgnoreInputXmlAttributes ************************

		//**************************************************************************
		/// <summary>
		/// Internal var for propierty EnforceBusinessKey
		/// </summary>
		//**************************************************************************	
		private int m_bkEnforce= -1;

		/// <summary>
		/// Throws an exception if the Business Key provided isn't found or is found more than once
		/// </summary>
		public int EnforceBusinessKey
		{
			// -1 (the default) defers to the SOABusinessKeyEnforcement setting, which defaults to
			// true. 1 always throws when a businessKey attribute matches zero rows or several. Any
			// other value of 0 or more never throws, and manageKeyOrBusinessKey then returns
			// false.
			get{return m_bkEnforce;}
			set{m_bkEnforce = value;}
		}
		//** [END] Definition of EnforceBusinessKey ************************

		/// <summary>
		/// Trace facade for the interface communication
		/// </summary>
		private IInteropSoapTraceFacade InterfaceTrace
		{
			// Resolved through the service locator on every access; toXml checks its Request trace
			// level before writing the request trace.
			get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IInteropSoapTraceFacade>.Service; }
		}

		/// <summary>
		/// Separator between XPath segments, as in "Order.Lines.qty". Paths are split and joined on
		/// it throughout the class.
		/// </summary>
		public const string XPSEP = ".";

		#endregion




		//**************************************************************************
		/// <summary>
		/// See class description
		/// </summary>
		//**************************************************************************		
		public CScopesXmlHelper ()
		{
			// Internal logro performance con esta lista, me permite no recorrer
			// cada vez el recordset con los datos de las llaves.
			htBizKeys = new Hashtable();
		}
		//***** [END] Methodo: CXmlHelper *****

		//**************************************************************************
		/// <summary>
		/// Process map a XML string into the entity 
		/// </summary>
		/// <param name="Me">ApiWorkItem</param>
		/// <param name="entityInfo">Xml Document to process</param>
		//**************************************************************************
		public void fromXmlToEntityWithScopes (CAPIWorkItem Me,XmlDocument entityInfo)
		{
			// Passes false so that key and businessKey attributes on the nodes are honoured.
			fromXmlToEntityWithScopes(Me, entityInfo, false);
		}
		//*** End of Methodo: fromXmlToEntityWithScopes


		//**************************************************************************
		/// <summary>
		/// Process map a XML string into the entity 
		/// </summary>
		/// <param name="idCase">Id of the case to update</param>
		/// <param name="entityInfo">Xml to process</param>
		/// <param name="bIgnoreKeyOrBizKeyXmlAttribs">If TRUE marks the ENtity to load each value again. If False keeps the entities already loaded</param>
		//**************************************************************************
		public void fromXmlToEntityWithScopes (int idCase, XmlDocument entityInfo, bool bIgnoreKeyOrBizKeyXmlAttribs)
		{
			// Loads the process instance for idCase, takes its API work item, then continues with
			// the work-item overload.
			CAPIWorkItem Me = CProcessManager.getProcessInstance (null, idCase).GetAPIWorkitem();
			fromXmlToEntityWithScopes (Me, entityInfo, bIgnoreKeyOrBizKeyXmlAttribs);
		}
		//*** End of Methodo: fromXmlToEntityWithScopes


		//**************************************************************************
		/// <summary>
		/// Process map a XML string into the entity 
		/// </summary>
		/// <param name="Me">ApiWorkItem</param>
		/// <param name="entityInfo">Xml to process</param>
		/// <param name="bIgnoreKeyOrBizKeyXmlAttribs">If TRUE marks the ENtity to load each value again. If False keeps the entities already loaded</param>
		//**************************************************************************
		public void fromXmlToEntityWithScopes (CAPIWorkItem Me,XmlDocument entityInfo, bool bIgnoreKeyOrBizKeyXmlAttribs)
		{
			// The work item's context XPath is turned into its metadata form before it is resolved
			// against the application entity.
			string sXPath = Me.Context.getXPathContext();
			sXPath = BACEntityManagerUtil.convertXPathToMetadata(sXPath);
			//Remove the last caracter if it is "."
			if(sXPath.Length > 0 && sXPath[sXPath.Length - 1] == '.')
			{
				// For example, "Case.Customer." becomes "Case.Customer" before the entity lookup.
				sXPath = sXPath.Substring(0, sXPath.Length - 1);
			}
			
			// Walks the case's application entity down the context path; an empty path resolves to
			// the application entity itself.
			CEntity appEntity = BACEntityManagerUtil.GetEMEntityXPath(Me.Case.ApplicationEntity, sXPath);
			// An empty context path targets the work item's own Scope, and any other path targets
			// the context itself. sXPath is null, so the callee uses appEntity directly as the
			// root metadata entity.
			fromXmlToEntityWithScopes (null, (sXPath == "")?Me.Scope:(IScopeable)Me.Context, appEntity, entityInfo, bIgnoreKeyOrBizKeyXmlAttribs );

		}
		//*** End of Methodo: fromXmlToEntityWithScopes

		//**************************************************************************
		/// <summary>
		/// Process map a XML string into the entity 
		/// </summary> 
		/// <param name="sXPath">String with the XPath to reach a particular entity on the Xml to Scope</param> 
		/// <param name="scope">Scope where the Xml will be save</param> 
		/// <param name="appEntity">Entity will save the Xml</param> 
		/// <param name="entityInfo">Xml to process</param> 
		/// <param name="bIgnoreKeyOrBizKeyXmlAttribs">If TRUE marks the ENtity to load each value again. If False keeps the entities already loaded</param> 
		//**************************************************************************
		public void fromXmlToEntityWithScopes (string sXPath, IScopeable scope, CEntity appEntity, XmlDocument entityInfo, bool bIgnoreKeyOrBizKeyXmlAttribs)
		{
			// Uses commitScope true, so the mapping is bracketed by checkPoint and commitData and
			// rolled back on failure.
			fromXmlToEntityWithScopes(sXPath, scope, appEntity, entityInfo, bIgnoreKeyOrBizKeyXmlAttribs, true);
		}

		/// <summary>
		/// Process map a XML string into the entity 
		/// </summary> 
		/// <param name="sXPath">String with the XPath to reach a particular entity on the Xml to Scope</param> 
		/// <param name="scope">Scope where the Xml will be save</param> 
		/// <param name="appEntity">Entity will save the Xml</param> 
		/// <param name="entityInfo">Xml to process</param> 
		/// <param name="bIgnoreKeyOrBizKeyXmlAttribs">If TRUE marks the ENtity to load each value again. If False keeps the entities already loaded</param> 
		/// <param name="commitScope">Save the scope (Switch for saving or not)</param> 
		//**************************************************************************
		public void fromXmlToEntityWithScopes (string sXPath, IScopeable scope, CEntity appEntity, XmlDocument entityInfo, bool bIgnoreKeyOrBizKeyXmlAttribs, bool commitScope)
		{
			try
			{
				// Precondition: scope must not be null. The exception is thrown inside the try, so
				// the catch logs it, calls RollBack on the null scope when commitScope is true,
				// and that call throws in turn.
				if (scope == null)
				{
					throw new ApplicationException ("Parameter scope is null");
				}

				string sNodeName = "";
				BaseEntity scopeBaseEnt = null;
				WFES.Util.WFESTracer.getCurrentTracer().Add("CScopesXmlHelper.fromXmlToEntityWithScopes. Scope.checkpoint");
				if (commitScope == true)
				{
					// The checkpoint comes before any write so that RollBack in the catch can undo
					// values already applied by earlier nodes.
					scope.checkPoint();
				}
				
				//***** SOA Logger *****
				CSOALogger logger				= CSOALogger.getSOALogger().ErrorLogger;
				//***** [END] SOA Logger *****

				CEntity rootEntity = null;
				XmlNodeList dataNodeList = null;
				// With no sXPath, appEntity is the root and is required. With an sXPath, the root
				// is found by walking from appEntity along that path in metadata form.
				if(sXPath == null || sXPath.Length <= 0)
				{
					rootEntity = appEntity;
					if(rootEntity == null)
					{
						throw new ApplicationException("appEntity is null and the sXPath is empty.");
					}
				}
				else
				{
					string sEntityXPath = PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(sXPath);
					rootEntity = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMEntityXPath(appEntity, sEntityXPath);
				}

				//** BEGIN - For Reading XML File
				XmlNamespaceManager xmlNamespaceManager=new XmlNamespaceManager(entityInfo.NameTable);
				// The "ns" prefix is bound to the namespace of the document element, so the
				// selects below match elements in that namespace.
				xmlNamespaceManager.AddNamespace("ns", entityInfo.DocumentElement.NamespaceURI);
				// Two inbound layouts are accepted: Entities inside a wrapper root, or Entities as
				// the document root.
				XmlNode entitiesSchema = entityInfo.SelectSingleNode("/ns:PrireNorWSParam/ns:Entities",xmlNamespaceManager);
				if(entitiesSchema == null)
				{
					entitiesSchema = entityInfo.SelectSingleNode("/ns:Entities",xmlNamespaceManager);
				}

				//**************************************************************************
				//*** Get Entities Node
				//**************************************************************************
				if(entitiesSchema == null)
				{
					// With no Entities container, the document node's own children are used: the
					// root element, plus any declaration or comments, which the loop below skips.
					dataNodeList = entityInfo.SelectSingleNode(".").ChildNodes;
				}	

				// A response envelope's Entities container takes priority over the document's
				// children when it is present.
				if (entitiesSchema == null && entityInfo.SelectSingleNode("/ns:PrireNorWSResponse/ns:Entities", xmlNamespaceManager) != null)
				{
					dataNodeList = entityInfo.SelectSingleNode("/ns:PrireNorWSResponse/ns:Entities", xmlNamespaceManager).ChildNodes;
				}

				// Only reached when one of the Entities selects matched.
				if (dataNodeList == null) {
					dataNodeList = entitiesSchema.ChildNodes;
				}

				//En versiones anteriores la primera ocurrencia en el XML debia ser el nombre de la entidad sobre la que se
				//va a actualizar.
				if(dataNodeList != null && dataNodeList.Count > 0 && IsApplicationEntity(rootEntity, dataNodeList[dataNodeList.Count-1].Name))
				{
					dataNodeList=dataNodeList[dataNodeList.Count-1].ChildNodes;
				}
				
				//Get parend node to RemoveRelationWithChildren
				getfactMappingWithRWC(dataNodeList);

				foreach (XmlNode dataNode in dataNodeList) 
				{
					// Declarations and comments at this level carry no data and are skipped.
					if(!(dataNode is XmlDeclaration) && !(dataNode is XmlComment))
					{
						//Before starting each element we should define the rootEntity
						CEntity myRootEntity=rootEntity;
						BaseEntity baseEntityToUse=null;
						sNodeName = dataNode.Name;
						// XPath and UpdateRelation nodes take their target path from the XPath or
						// xpath attribute; GetAttributeValue throws when neither is present.
						if(dataNode.Name.Equals("XPath") || dataNode.Name.Equals("UpdateRelation"))
						{
							sNodeName = GetAttributeValue(dataNode, "XPath", "xpath");
						}
						else if(dataNode.Name.Equals("AddRelation"))
						{
							// scopeBaseEnt is null for the whole method, so the relation is always
							// added on the scope itself. The new entity then becomes the write
							// target for this node's children.
							baseEntityToUse = addRelation(scopeBaseEnt, scope, GetAttributeValue(dataNode, "XPath", "xpath"));

							// File upload records keep the current root metadata; any other new
							// entity switches the metadata root to its own entity definition.
							if(!(baseEntityToUse is FileUploadRecord))
							{
								myRootEntity								= CEntityManager.GetEntity(baseEntityToUse.getEntityName());
							}
							
							// An empty path makes browseXml treat the node's children as members
							// of the new entity.
							sNodeName = String.Empty;
						}
						else if(dataNode.Name.Equals("RemoveRelation"))
						{
							// RemoveRelation removes the target only when its XPath currently
							// resolves to something; continue skips browseXml for that node.
							removeRelation(scopeBaseEnt, scope, GetAttributeValue(dataNode, "XPath", "xpath"));
							sNodeName = GetAttributeValue(dataNode, "XPath", "xpath");
							continue;
						}

						// A node named after a related entity is mapped to the attribute that
						// references it. Example: a node "City" where the root has no City
						// attribute or fact, but attribute idCity has RelatedEntity City, becomes
						// "idCity".
						sNodeName = GetAttributeNameByRelatedEntitiesIfPathDoesNotMatchAnyRelation(sNodeName, myRootEntity);

						//** Action
						//**************************************************************************
						PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("Begin:CScopesXmlHelper.browseXml");
						// baseEntityToUse stays null unless AddRelation ran, so values land on the
						// scope. The last argument is the caller's flag for ignoring key and
						// businessKey attributes.
						browseXml(baseEntityToUse, scope, myRootEntity, dataNode, sNodeName, bIgnoreKeyOrBizKeyXmlAttribs);
						PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("End:CScopesXmlHelper.browseXml");
	
						//***** SOA Logger *****
						if ( logger.getEntMessages.Count > 0 )
						{
							logger.eliminateBranch ( logger.getLastElement() );
						}
						//***** [END] SOA Logger *****
					}
				}

				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("CScopesXmlHelper.fromXmlToEntityWithScopes. Scope.commitData");
				// Commit happens only after every node has been processed; a failure in any node
				// jumps to the catch before the commit.
				if (commitScope == true)
				{
					scope.commitData();
				}
			}
			catch(Exception exc)
			{
				// Records the exception type, message, stack and inner exception in the tracer and
				// flushes it before any rollback.
				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("exception catched on CScopesXMLHelper.fromXmlToEntityWithScopes");
				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("Error Exception Type:"+ exc.GetType().FullName);
				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("Error Message:"+ exc.Message);
				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("Error Stack Trace:"+ exc.StackTrace);
				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().Add("Error Inner Exception:"+ exc.InnerException );
				PrireNor.WFES.Util.WFESTracer.getCurrentTracer().WriteToTrace();

				// Rolls back only when this call took the checkpoint, so a caller that manages the
				// scope itself keeps control.
				if (commitScope == true)
				{
					scope.RollBack();
				}
				// A bare throw keeps the original stack trace for the caller.
				throw;
			}
			finally
			{
				// Runs on success and on failure alike. The RWC name lists and business-key caches
				// are not reset here.
				factsAlreadyRemove.Clear();
			}
		}
		//***** [END] Methodo:  *****

		private static string GetAttributeNameByRelatedEntitiesIfPathDoesNotMatchAnyRelation(string path, CEntity newRootEntity)
		{
			// The mapping is attempted only when the path is neither an attribute nor a fact of
			// the root entity; otherwise the path is returned unchanged.
			if (!newRootEntity.Attributes.ContainsKey(path) && !newRootEntity.Facts.ContainsKey(path))
			{
				foreach (CAttribute att in newRootEntity.Attributes.Values)
				{
					if (att.RelatedEntity != null)
					{
						if (att.RelatedEntity.Name == path)
						{
							path = att.Name;
							// The first attribute whose related entity has that name wins.
							break;
						}
					}
				}
			}
			return path;
		}

		private static bool IsApplicationEntity(CEntity rootEntity, string name)
		{
			// Matches on the entity name. For application-type entities whose Source starts with
			// "PV", it also matches the Source without those two characters; for example, Source
			// "PVOrder" matches the name "Order".
			bool isApplicationEntity = name == rootEntity.Name;

			if (!isApplicationEntity && 
				rootEntity.Type == EntityType.Application && 
				rootEntity.Source.StartsWith("PV") && 
				name == rootEntity.Source.Substring(2))
			{
				return true;
			}

			return isApplicationEntity;
		}

		/// <summary>
		/// Recursive depth-first scan. Only childless RemoveRelationWithChildren elements count,
		/// and for each one the name of its next sibling is recorded once. Example:
		/// &lt;RemoveRelationWithChildren/&gt;&lt;Addresses&gt;...&lt;/Addresses&gt; records
		/// "Addresses".
		/// </summary>
		private void getfactMappingWithRWC(XmlNodeList dataNodeList)
		{
			foreach (XmlNode dataNode in dataNodeList) 
			{
				if(dataNode.HasChildNodes)
				{
					this.getfactMappingWithRWC(dataNode.ChildNodes);
				}
				else if(dataNode.Name.Equals("RemoveRelationWithChildren") && !factMappingWithRWC.Contains(dataNode.NextSibling.Name))
				{
					// Duplicate names are skipped, so the list holds each marked fact once.
					factMappingWithRWC.Add(dataNode.NextSibling.Name);
				}
			}
		}

		//**************************************************************************
		/// <summary>
		/// Convert a Scope to an xml Document
		/// </summary>
		/// <remarks>
		/// See descripcion
		/// </remarks>
		/// <param name="Me">ApiWorkItem</param>
		/// <param name="xsd">Xsd transform</param>
		/// <param name="xsl">Xsl Transfomr</param>
		/// <returns></returns>
		//**************************************************************************
		public object toXml (CAPIWorkItem Me, XmlDocument xsd, XmlDocument xsl)
		{
			// An empty XPath renders the whole context entity.
			return this.toXml (Me, "" , xsd, xsl);
		}
		//***** [END] Methodo: toXml(CAPIWorkItem, XmlDocument, XmlDocument) *****


		//**************************************************************************
		/// <summary>
		/// Convert a Scope to an xml Document
		/// </summary>
		/// <remarks>
		/// See descripcion
		/// </remarks>
		/// <param name="Me">ApiWorkItem</param>
		/// <param name="sXPath">XPath the Scope</param>
		/// <param name="xsd">Xsd Transformation</param>
		/// <param name="xsl">Xsl Transformation</param>
		//**************************************************************************
		public object toXml (CAPIWorkItem Me, string sXPath, XmlDocument xsd, XmlDocument xsl)
		{
			// Resolves the context and the root entity exactly as the inbound work-item overload
			// does, so both directions use the same target.
			string token = Me.Context.getXPathContext();

			token = BACEntityManagerUtil.convertXPathToMetadata(token);

			//Remove the last "."
			if (token.Length>0 && token[token.Length - 1] == '.')
			{
				token = token.Substring(0, token.Length - 1);
			}

			CEntity appEntity = BACEntityManagerUtil.GetEMEntityXPath(Me.Case.ApplicationEntity, token);

			// Outbound calls from a work item always include file contents as base64.
			return toXml(sXPath, (token == "") ? Me.Scope : (IScopeable)Me.Context, appEntity, xsd, xsl, true);
		}
		//***** [END] Methodo: toXml(CAPIWorkItem, string, XmlDocument, XmlDocument) *****


		//**************************************************************************
		/// <summary>
		/// Convert a Scope to an xml Document
		/// </summary>
		/// <remarks>
		/// See descripcion
		/// </remarks>
		/// <param name="sXPath">XPath the Scope</param>
		/// <param name="scope">Scope to browse</param>
		/// <param name="appEntity">CEntity with a root entity</param>
		/// <param name="xsd">Xsd Transformation</param>
		/// <param name="xsl">Xsl Transformation</param>
		//**************************************************************************
		public object toXml (string sXPath, IScopeable scope, CEntity appEntity, XmlDocument xsd, XmlDocument xsl, bool includeFileData)
		{
			// An empty radNumber means the trace file carries no case number.
			return toXml(string.Empty, sXPath, scope, appEntity, xsd, xsl, includeFileData);
		}

		/// <summary>
		/// Convert a Scope to an xml Document
		/// </summary>
		/// <param name="radNumber">Number of the case</param>
		/// <param name="sXPath">XPath the Scope</param>
		/// <param name="scope">Scope to browse</param>
		/// <param name="appEntity">CEntity with a root entity</param>
		/// <param name="xsd">Xsd Transformation</param>
		/// <param name="xsl">Xsl Transformation</param>
		/// <param name="includeFileData">Include the file information</param>
		//**************************************************************************
		public object toXml(string radNumber, string sXPath, IScopeable scope, CEntity appEntity, XmlDocument xsd, XmlDocument xsl, bool includeFileData)
		{
			//variable initialization
			StringBuilder	sXml	= new StringBuilder(); 
			// Output document. browseXsd fills the StringBuilder first, and this document loads
			// the result.
			XmlDocument		entity	= new XmlDocument();
			// Inicializa resolver para que el documento no resuelva dtds
			entity.XmlResolver = null;

			//Tomar del XSD el nombre de la raiz
			XmlNamespaceManager	xsnm	= new XmlNamespaceManager(xsd.NameTable);
			// Binds "xs" to the XML Schema namespace so the schema root can be selected; browseXsd
			// starts its walk from this node.
			xsnm.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
			XmlNode				root	= xsd.SelectSingleNode("/xs:schema", xsnm);

			//*** Get Preserve Whitespace
			bool pWhitespace = CSettingsFactory.GetBoolean("SOAPreserveWhitespace", false);
			// Whitespace handling comes from the SOAPreserveWhitespace setting, which defaults to
			// false, and is applied both to the output and to the stylesheet.
			entity.PreserveWhitespace = pWhitespace;
			if (xsl != null)
				xsl.PreserveWhitespace = pWhitespace;

			//*** Start SYSGEN Browsing
			browseXsd(null, scope, appEntity, root, sXPath, sXml, includeFileData);

			// When the walk wrote nothing, an empty element named after the target entity gives
			// LoadXml a single root. Example: an entity with Source "PVOrder" yields
			// "<Order></Order>"; otherwise the entity name is used.
			if (sXml.ToString().Trim().Length == 0)
			{
				string xpath = sXPath.Length > 0 ? sXPath : appEntity.Name;
				xpath = BACEntityManagerUtil.convertXPathToMetadata(xpath);
				CEntity e = BACEntityManagerUtil.GetEMEntityXPath(appEntity, xpath);
				string node = e.Source.StartsWith("PV") ? e.Source.Substring(2) : e.Name;
				sXml.AppendFormat("<{0}></{0}>", node);
			}

			// The builder must hold exactly one well-formed root element, or LoadXml throws.
			entity.LoadXml(sXml.ToString());

			//******** Trace Interface Request ***********
			if (InterfaceTrace.Request.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
			{
			    InterfaceTrace.Request.TraceInformation("Prirenor SOA request");
                Trace("PrireNorSOARequest", entity.OuterXml, radNumber);
			}
			//******** [END] Trace Interface Request ***********

			if (xsl != null)
			{
				//***** IMPLEMENT CONSOLE INTERFACE IN XSLT *****
				object oXML = UtilCommons.TransformXmlAsObject(entity, xsl, pWhitespace);
				//***** [END] IMPLEMENT CONSOLE INTERFACE IN XSLT *****

				if (oXML is XmlDocument)
				{
					// A transform that yields a document replaces the generated XML.
					entity = (XmlDocument)oXML;
				}
				else
				{
					// Any other transform result is returned as it is, which is why the method's
					// return type is object.
					return oXML;
				}
			}
			return entity;
		}
		//***** [END] Methodo: toXml#(string, ScopeImpl(string, BaseEntity, CEntity, XmlDocument and XmlDocument)) *****

		//**************************************************************************
		/// <summary>
		/// Includes the Entites node into the interface
		/// </summary>
		//**************************************************************************

		private void IncludeEntitiesNode(StringBuilder sXml)
		{
			// Wraps everything already built in an Entities element, inserting the opening tag at
			// position 0.
			sXml.Insert(0,"<Entities>");
			sXml.Append("</Entities>");
		}


		//**************************************************************************
		/// <summary>
		/// Eval value of GetXPath
		/// </summary>
		/// <param name="oColl">Object</param>
		/// <param name="baseEnt">BaseEntity</param>
		/// <param name="scope">Scope</param>
		/// <param name="sXPath">String</param>
		/// <param name="childNode">XmlNode</param>
		//**************************************************************************
		private void evalGetXPathResult(object oColl, BaseEntity baseEnt, IScopeable scope, string sXPath, XmlNode childNode)
		{
			// Handles the three shapes a getXPath result can take; every branch browses childNode
			// with an empty path and with key attributes ignored.
			BaseEntity iterEnt = null;
			//Entity no existing
			if (oColl == null || (oColl is ArrayList && ((ArrayList)oColl).Count == 0) )
			{
				// Nothing matched, so a new related entity is created at sXPath and filled from
				// the node.
				iterEnt	= addRelation(baseEnt, scope, sXPath);
				browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), childNode, "", true);
			}
			//Single Value
			else if (oColl is BaseEntity)
			{
				// A single match is updated in place.
				iterEnt	= (BaseEntity)oColl;
				browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), childNode, "", true);
			}
			//List Value
			else
			{
				// Every entity in a list match receives the same node data.
				ArrayList entityList = (ArrayList)oColl;
				for(int num = 0; num < entityList.Count; num ++)
				{
					iterEnt	= (BaseEntity)entityList[num];
					browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), childNode, "", true);
				}
			}
		}//end evalGetXPathResult


		//**************************************************************************
		/// <summary>
		/// Adds a relation and reqturns the entity based on the Xpath. If the XPath has a businessKey,
		/// it adds items untill find items in the list
		/// </summary>
		/// <param name="XPath"></param>
		/// <param name="scope"></param>
		/// <param name="baseEnt"></param>
		/// <param name="rootEnt"></param>
		/// <returns></returns>
		//**************************************************************************
		private string autoAddRelation(string XPath, IScopeable scope, ref BaseEntity baseEnt, ref CEntity rootEnt)
		{
			// Only paths with "[" after the first character are walked; others come back
			// unchanged. Each time the accumulated path ends in "]", it is looked up: a miss adds
			// a relation and moves into the new entity, and a single hit moves into that entity.
			// Example: "Orders[id=5].Lines[2].qty" moves into the matching Orders item, then into
			// Lines[2], and returns "qty". The return value is the unresolved remainder.
			if (XPath.IndexOf("[") >0)
			{
				StringBuilder sbAux = new StringBuilder();

				//Remove '[' and ']' and split
				IEnumerator enumXpath = BACEntityManagerUtil.convertXPathToMetadata(XPath).Split('.').GetEnumerator();
				string sCurrentXpath = "";

				while (enumXpath.MoveNext())
				{
					// Takes the text up to the first ".". When that cuts inside a predicate, as
					// with "Items[code='a.b']", it is extended to the first "]".
					if (XPath.IndexOf(".") >0)
					{
						//get only the xpath until the first . (after [...])
						sCurrentXpath = XPath.Substring(0, XPath.IndexOf("."));

						//if there is a . before the ] the substring is wrong
						if (sCurrentXpath.IndexOf("[") >0 && sCurrentXpath.IndexOf("]") <0)
						{
							sCurrentXpath = XPath.Substring(0, XPath.IndexOf("]") +1);
						}
					}
					else
					{
						sCurrentXpath = XPath;
					}
					
					//Remove the XPath already added to the sbAux StringBuilder
					XPath = XPath.Remove(0, sCurrentXpath.Length);

					//If the next is the split caracter, then remove it from the XPath
					if (XPath.IndexOf(".") ==0)
						XPath = XPath.Remove(0,1);
					
					// Segments are rejoined with "." until a segment closes a predicate.
					if (sbAux.ToString() == "")
						sbAux.Append(sCurrentXpath);
					else
						sbAux.Append(string.Format("{0}{1}","." , sCurrentXpath));

					//If and xpath ends with "]" then 
					if (sbAux.ToString().LastIndexOf("]") == sbAux.ToString().Length -1)
					{
						// Looked up relative to the entity reached so far, or to the scope while
						// baseEnt is still null.
						object oItem = getXPath(baseEnt, scope, sbAux.ToString());

						if (oItem == null || (oItem is ArrayList && ((ArrayList)oItem).Count == 0))
						{
							// The predicate is dropped before adding, as in "Lines[2]" → "Lines",
							// because addRelation takes a relation path rather than a selector.
							string sXPath = sbAux.ToString().Substring(0,sbAux.ToString().LastIndexOf("["));

							baseEnt = addRelation(baseEnt, scope, sXPath);
							rootEnt = CEntityManager.GetEntity(baseEnt.getEntityName());

							//remove the data to start on the next section of the Xpath
							sbAux.Remove(0,sbAux.Length);
						}
						else if (oItem is BaseEntity)
						{
							// A found entity becomes the base for the rest of the path. A
							// non-empty list leaves the accumulated text in place.
							baseEnt = (BaseEntity)oItem;
							rootEnt = CEntityManager.GetEntity(baseEnt.getEntityName());

							//remove the data to start on the next section of the Xpath
							sbAux.Remove(0,sbAux.Length);
						}
					}
				}
				return sbAux.ToString();
			}
			return XPath;
		}


		/// <summary>
		/// Trace interface communication
		/// </summary>
		/// <param name="sFilePrefix">File Prefix</param>
		/// <param name="sText">Text to dump</param>
		/// <param name="radNumber">Number of the case</param>
        private void Trace(string sFilePrefix, string sText, string radNumber)
        {
            // The request text is traced with the prefix as file name, an xml extension and the
            // case number.
            _traceStrategy.Trace(new InterfaceTraceProperties
                                {
                                    Extension = "xml",
                                    FileName = sFilePrefix,
                                    RadNumber = radNumber
                                },
                                   sText);
		}//**** End of methodo Trace()


		/// <summary>
		/// Turns a dotted value path into a surrogate key, recursing one level up each time.
		/// Example with path "city_name.name" and sValue "Lima": the entity at "city_name" is
		/// queried for name = 'Lima'; exactly one row replaces sValue with that row's key (say 17),
		/// then the recursion on "city_name" stops because that path has no ".". A path without "."
		/// leaves sValue unchanged.
		/// </summary>
		private void getBizKeyValue(ref string sValue, CEntity rootEntity, string path)
		{
			if (path.LastIndexOf(".") > 0)
			{
				// The owning entity is everything before the last "."; the attribute is the full
				// path.
				CEntity entity	= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, path.Substring(0, path.LastIndexOf(".")));
				//Set the Biz key attribute 
				CAttribute attrib	= BACEntityManagerUtil.GetEMAttXPath(rootEntity, path);
				CEntity[] entColl	= null;
				// Text, list and date types are compared as quoted literals, and every other type
				// goes through ToSqlLiteral.
				if (attrib.Type == EDataType.VarChar || attrib.Type == EDataType.MultiLineString || 
					attrib.Type == EDataType.SingleLineString || attrib.Type == EDataType.ClearedSingleLineString ||
					attrib.Type == EDataType.DateTime || attrib.Type == EDataType.Time || 
					attrib.Type == EDataType.PredefinedList || attrib.Type == EDataType.List || 
					attrib.Type == EDataType.MultilineMemo || attrib.Type == EDataType.RichText ||
					attrib.Type == EDataType.SmallDateTime)
				{
					// Date values are first parsed and re-printed with the current culture, so the
					// filter compares against the culture's default date text.
					if (attrib.AttributeType.IsDateTime)
						sValue	= Convert.ToDateTime(sValue).ToString();
					// Single quotes are doubled inside the literal, so O'Brien becomes 'O''Brien'.
					entColl	= entity.GetEntityList("", "", attrib.Name + " = '" + (sValue != null ? sValue.Replace("'", "''") : null) + "'", "");
				}
				else
					entColl	= entity.GetEntityList("", "", attrib.Name + " = " + ToSqlLiteral(sValue), "");
				// Exactly one row must match; zero rows or several rows throw with the entity,
				// attribute and value in the message.
				if (entColl.Length == 1)
				{
					// The row's key becomes the value that is searched at the next level up.
					sValue	= entColl[0].SurrogateKeyValue.ToString();
					getBizKeyValue(ref sValue, rootEntity, path.Substring(0, path.LastIndexOf(".")));
				}
				else
				{
					string sDetails = string.Format("Parameter value is not found or is more than once:Entity={0}, Attrib={1}, Value={2}"
						,entity.Name
						,attrib.Name
						,sValue);
					throw new Exception(CResources.GetResourceString("CScopesXMLHelper_BizParameterNotFound", sDetails));
				}
				entity	= null;
				attrib	= null;
				entColl	= null;
			}
		}//end getBizKeyValue

		/// <summary>
		/// Text that parses as a decimal under the invariant culture (optional sign and decimal
		/// point, no group separators) is emitted trimmed and unquoted: " 12.5 " gives 12.5.
		/// Anything else is quoted with single quotes doubled, and null gives ''.
		/// </summary>
		private static string ToSqlLiteral(string sValue)
		{
			decimal dummy;
			if (sValue != null && decimal.TryParse(sValue.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dummy))
				return sValue.Trim();
			return "'" + (sValue != null ? sValue.Replace("'", "''") : null) + "'";
		}

		private BaseEntity addRelation(BaseEntity baseEnt, IScopeable scope, string sXPath)
		{
			// The FROMBROWSE/BROWSEXML flag sits in the operation cache only while the relation is
			// being added.
			CCacheManager.OperationCache.Add("FROMBROWSE", "BROWSEXML", true);

			BaseEntity child=null;
			// Like setXPath, getXPath and removeRelation below, a non-null baseEnt takes
			// precedence over the scope.
			if(baseEnt!=null)
			{
				child					= (BaseEntity)baseEnt.addRelation(sXPath);
			}
			else
			{
				child					= (BaseEntity)scope.addRelation(sXPath);
			}

			CCacheManager.OperationCache.Remove("FROMBROWSE", "BROWSEXML");

			return child;
		}//end addRelation

		/// <summary>
		/// This overload passes an existing row id, linking that row instead of creating an empty
		/// one.
		/// </summary>
		private BaseEntity addRelation(BaseEntity baseEnt, IScopeable scope, string sXPath,long id)
		{
			CCacheManager.OperationCache.Add("FROMBROWSE", "BROWSEXML", true);

			BaseEntity returnValue=null;
			if(baseEnt!=null)
			{
				returnValue				= (BaseEntity)baseEnt.addRelation(sXPath, id);
			}
			else
			{
				returnValue				= (BaseEntity)scope.addRelation(sXPath,id);
			}

			CCacheManager.OperationCache.Remove("FROMBROWSE", "BROWSEXML");

			return returnValue;
		}//end addRelation

		/// <summary>
		/// Writes to the entity when one is given, otherwise to the scope at the same path.
		/// </summary>
		private void setXPath(BaseEntity baseEnt, IScopeable scope, string sXPath, object oValue)
		{
			if(baseEnt!=null)
			{
				baseEnt.setXPath(sXPath, oValue);
			}
			else
			{
				scope.setXPath(sXPath,oValue);
			}
		}//end setXPath

		/// <summary>
		/// A path that does not currently resolve is ignored, so removing something already absent
		/// has no effect.
		/// </summary>
		private void removeRelation(BaseEntity baseEnt, IScopeable scope, string XPath)
		{
			if(baseEnt!=null)
			{
				if(baseEnt.getXPath(XPath) != null)
					baseEnt.removeRelation(XPath, true);
			}
			else
			{
				if(scope.getXPath(XPath) != null)
					scope.removeRelation(XPath, true);
			}
		}//end removeRelation

		/// <summary>
		/// Returns an entity, a list, a plain value or null, depending on what the path addresses.
		/// </summary>
		private object getXPath(BaseEntity baseEnt, IScopeable scope, string sXPath)
		{
			if(baseEnt!=null)
			{
				return baseEnt.getXPath(sXPath);
			}
			return scope.getXPath(sXPath);
		}//end getXPath

		/// <summary>
		/// Builds a SQL-style filter from the business-key attributes of the entity at sXPath,
		/// reading each key's value from the matching child of bkParentNode, and queries for a
		/// match. A hit returns its surrogate id and, in recursive mode, links it at sXPath. On a
		/// miss, fact-validation mode returns -1; recursive mode on a table entity writes the key
		/// values so a new row is formed; otherwise the SOABusinessKeyEnforcement setting decides
		/// between throwing and returning null. Paths that are facts, and entities without business
		/// keys, return null.
		/// </summary>
		private long? checkforBusinessKeys(BaseEntity baseEnt,
                                                IScopeable scope,
                                                CEntity rootEntity,
                                                XmlNode bkParentNode,
                                                string sXPath,
                                                bool isRecursiveCall,
                                                bool isValidationForBKInFact)
		{
			long? idByBizKeys = null;

			//Remove any index from SX-Path
            if (!IsFact(rootEntity, sXPath, null))
			{
				//define the Biz Keys
				CAttribute[] bkatt			= null;
				string[] BKStrings			= null;

				string sSQLBK				= "";
				// The path is resolved in metadata form, so index predicates do not affect which
				// entity definition is used.
				string sXPathAux			= sXPath;
				sXPathAux					= BACEntityManagerUtil.convertXPathToMetadata(sXPathAux);
				CEntity rootEnti			= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, sXPathAux);
				//Access data
				CAttribute[] bizkeys		= rootEnti.BizKeyAttributes;

				// An entity with no business-key attributes skips everything and returns null.
				if(bizkeys.Length != 0)
				{
					bkatt					= new CAttribute[bizkeys.Length];
					BKStrings				= new string[bizkeys.Length];

					for(int num=0; num < bizkeys.Length; num++)
					{
						CAttribute attribute = bizkeys[num];
						// Need to find the children of the current bizkey attribute 
                        // because it can have relations. 

                        // Example: city_name inside EntityAddress -
                        //      <EntityAddress>
                        //          <city_name.idSubdivision>
                        //              <Complement_SubDivision.2.businessKey>$SubdivisionCo</Complement_SubDivision.2.businessKey>
                        //          </city_name.idSubdivision>
                        //          <city_name.name>$SubdivisionName</city_name.name>
                        //
                        // In this example if we search only by $SubdivisionName, it will return many values
                        // So we need to also pass $SubdivisionCo to try to find the right BizKey.

						XmlNode bkNode = bkParentNode.SelectSingleNode(attribute.Name);

						// A key attribute with no child element of the same name contributes
						// nothing to the filter.
						if(bkNode != null)
						{
							// The reader visits bkNode and then its descendants in document order,
							// adding each element name to sPath so that nested values can be
							// resolved through getBizKeyValue.
							XmlNodeReader xmlKeys   = new XmlNodeReader(bkNode);
							string sValue= "";
							string sPath = "";

							while (xmlKeys.Read())
							{
								// An empty element adds an IS NULL or empty-string condition and
								// ends the reading for this attribute.
								if (xmlKeys.IsEmptyElement)
								{
									HandleEmptyElement(ref sSQLBK, attribute, xmlKeys);
									break;
								}

								if (xmlKeys.NodeType == System.Xml.XmlNodeType.Element)
								{
									// The first element read is bkNode itself, so sPath starts as
									// ".attributeName".
									sPath += "." + xmlKeys.Name;
							
									// Element names are looked up on rootEnti whatever their depth
									// in the node.
									CAttribute itemAttribute = rootEnti.Attributes[xmlKeys.Name];
									if(itemAttribute.RelatedEntity != null)
									{
										// A key attribute that references another entity is
										// resolved from that entity's own business keys found
										// inside bkNode. Null base and scope with isRecursiveCall
										// false make this a pure lookup with no writes.
										long? idByAttributeBizKeys = checkforBusinessKeys(null, null, itemAttribute.RelatedEntity, bkNode, "", false, false);

										// A found id becomes an equality on the column; a miss
										// becomes IS NULL. With enforcement on, the nested call
										// throws first when no related row matches.
										if (idByAttributeBizKeys != null) {
											sSQLBK						+= " AND " + attribute.Source + " = " + idByAttributeBizKeys;
										} else {
											sSQLBK						+= " AND " + attribute.Source + " IS NULL";
										}
                                        
										bkatt[num] = attribute;
										BKStrings[num] = idByAttributeBizKeys.ToString();
										break;
									} 
								}

								// A text value is resolved through getBizKeyValue, which replaces
								// a dotted reference with its row id, and is kept in BKStrings for
								// any later auto-create.
								if(xmlKeys.HasValue)
								{
									sValue								= xmlKeys.Value;
									getBizKeyValue(ref sValue, rootEnti, sPath.Substring(1));

									bkatt[num]							= attribute;
									BKStrings[num]						= sValue;

									// VarChar and DateTime values are always quoted. Example:
									// Source "code" with value A'1 appends " AND code = 'A''1'".
									if (attribute.Type == EDataType.VarChar || attribute.Type == EDataType.DateTime)
									{
										sValue = sValue != null ? sValue.Replace("'", "''") : null;
										sSQLBK						    += " AND " + attribute.Source + " = '" + sValue + "'";
									}
									else
										sSQLBK							+= " AND " + attribute.Source + " = " + ToSqlLiteral(sValue);
								}
							}
						}
					}

					if(sSQLBK.Length > 0)
					{
						// Strips the leading " AND " (five characters): " AND code = 'X' AND year
						// = 7" becomes "code = 'X' AND year = 7".
						sSQLBK				= sSQLBK.Substring(5);
						CEntity[] coll		= rootEnti.GetEntityList("", "", sSQLBK, "", false);

						if(coll.Length != 0)
						{
							// When several rows match, the first one is taken.
							long id			= Convert.ToInt64(coll[0].SurrogateKeyValue);
							idByBizKeys = id;
							// In recursive mode with a path, the found id is written at sXPath,
							// linking the relation to the existing row.
							if(isRecursiveCall && sXPath.Length > 0)
							{
								setXPath(baseEnt, scope, sXPath, id);
							}
						}
						else
						{
						    //Validation for Identification attribute - Facts
							if(isValidationForBKInFact)
							{    
                                // -1 tells browseXml's Single_Single branch that no row exists and
                                // a new related entity must be created.
                                return  idByBizKeys = -1;
							}
                            else if (isRecursiveCall && rootEnti.Type != EntityType.NotTableEntity)
                            {
                                // Auto-create path: each captured key value is converted to its
                                // attribute type and written under sXPath, so the target entity
                                // carries the business key of a row that does not exist yet.
                                for (int bkAttrIndex = 0; bkAttrIndex < bizkeys.Length; bkAttrIndex++)
                                {
                                    if (bkatt[bkAttrIndex] != null)
                                    {
                                        // Converts the captured string to the key attribute's data
                                        // type before it is written.
                                        object oVal = convertToEDataType(bkatt[bkAttrIndex].Type, BKStrings[bkAttrIndex].ToString());
                                        // For example, a BigInt key of "0" converts to int 0 and
                                        // is skipped, while text values are always written.
                                        if ((oVal is int && (int)oVal > 0) || !(oVal is int))// if (oVal and oVal type int), then must be bigger than 0
                                        {
                                            // The key attribute name is appended to sXPath when
                                            // sXPath is not empty, as in "Address.code".
                                            string xPathResult = bkatt[bkAttrIndex].Name;
                                            if (sXPath.Length > 0) xPathResult = sXPath + XPSEP + xPathResult;

                                            // The lookup key combines the base entity name (or
                                            // "baseScope"), the path and the filter, so the same
                                            // business key seen again under the same parent maps
                                            // to the same entry.
                                            string dictionarybizkeysXPathsKey = String.Format("{0}_{1}_{2}",
                                                 (baseEnt != null) ? baseEnt.getEntityName() : "baseScope",
                                                 sXPath,
                                                 sSQLBK);

                                            // First time this key is seen: the value is written
                                            // and the entity at sXPath (or baseEnt when there is
                                            // no path) is remembered.
                                            if (!bizkeysXPathsForBrowseXml.ContainsKey(dictionarybizkeysXPathsKey))
                                            {
                                                setXPath(baseEnt, scope, xPathResult, oVal);

                                                if (sXPath.Length != 0)
                                                {
                                                    BaseEntity bey = getXPath(baseEnt, scope, sXPath) as BaseEntity;
                                                    bizkeysXPathsForBrowseXml.Add(dictionarybizkeysXPathsKey, bey);
                                                }
                                                else
                                                    bizkeysXPathsForBrowseXml.Add(dictionarybizkeysXPathsKey, baseEnt);
                                            }
                                            //Added this for execution of APIs when we have master details (Ex. Patients with documents)
                                            else if (sXPath.Length != 0)
                                            {
                                                // Seen before: sXPath is pointed at the remembered
                                                // entity, so several nodes in one payload with the
                                                // same business key share one new entity.
                                                BaseEntity bey = bizkeysXPathsForBrowseXml[dictionarybizkeysXPathsKey];
                                                setXPath(baseEnt, scope, sXPath, bey);
                                            }
                                        }
                                    }
                                }
                            }
							else
							{
								//**************************************************************************
								/// if the businessKeyEnforcement is off, so the exception doesn't appear 
								//**************************************************************************
								if (CSettingsFactory.GetBoolean("SOABusinessKeyEnforcement", true))
								{
									// The "Check businessKey" hint is added only for
									// NotTableEntity targets.
									string bizKeyCheck = CSettingsFactory.GetBoolean("SOABusinessKeyEnforcement", true) && rootEnti.Type == EntityType.NotTableEntity ? "Check businessKey" : string.Empty;
									string sDetails = string.Format("Parameter value is not found or is more than once:Entity={0}, filter={1} {2}",
										rootEnti.Name,
										sSQLBK,
										bizKeyCheck);

									throw new Exception(sDetails);
								}
								else
								{
									// With enforcement off, a missing row is reported as null, and
									// callers carry on as if no key had been given.
									idByBizKeys = null;
									return idByBizKeys;
								}
							}
						}
					}
				}
			}
			// Null when the path is a fact, the entity has no business keys, or no filter could be
			// built.
			return idByBizKeys;
		}
		//***** [END] Methodo: checkforBusinessKeys *****

		private static string HandleEmptyElement(ref string sBizKey, CAttribute attrib, XmlNodeReader reader)
		{
			// nil is read only from the XML Schema instance namespace, and compared without regard
			// to case.
			if (reader.HasAttributes && string.Equals(reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance"), "true", StringComparison.OrdinalIgnoreCase))
			{
				sBizKey += " AND " + attrib.Name + " IS NULL";
			}
			else if (attrib.Type == EDataType.VarChar || attrib.Type == EDataType.DateTime)
			{
				sBizKey += " AND " + attrib.Name + " = ''";
			}
			else
			{
				sBizKey += " AND " + attrib.Name + " IS NULL";
			}

			return sBizKey;
		}
		//***** [END] Methodo: HandleEmptyElement *****

		private void browseXml(BaseEntity baseEnt, IScopeable scope, CEntity rootEntity, XmlNode node, string sXPath, bool bIgnoreKeyOrBizKeyXmlAttribs)
		{
			// Recursive core of the inbound mapping. A node with element children is treated as an
			// entity or relation and walked child by child; a leaf node is treated as a file, an
			// image or a value. The flag is set when a fact's children turn out to be fields of
			// the related entity; the whole parent node is then processed once, and the child loop
			// stops.
			bool removeRelationWithChildren = false;

			//Remove the keys from the entites if is necessary
			if (m_bNoXmlKeysAttributes && node.Attributes != null)
			{
				// Runs before any other check, so key-based resolution never sees these
				// attributes.
				if (node.Attributes["key"] != null || node.Attributes["businessKey"] != null)
					node.Attributes.RemoveAll();
			}

			//***** SOA Logger *****
			CSOALogger logger				= CSOALogger.getSOALogger();
			CSOALogger loggerE				= logger.ErrorLogger;
			//***** [END] SOA Logger *****

			try
			{
                //*** ENTITY ***
                if (hasChildNodes(node) && !IsFileOrImage(rootEntity, sXPath, scope, baseEnt != null))
				{
					//** Search Business Key in Entities
					//Validates when is a temporal value
					bool isScopeTemporalValue = false;
					// Temporal scope items skip the business-key lookup. CAPIScopeContext scopes
					// are never asked for item definitions.
					if (baseEnt == null && !(scope is CAPIScopeContext)
						&& getItemDefinition(scope, sXPath) != null)
					{
						if(scope.getItemDefinition(sXPath).isTemporalValue())
							isScopeTemporalValue = true;
					}

					if (isScopeTemporalValue == false)
					{
						// The return value is not used here; any effect comes from the setXPath
						// calls inside.
						checkforBusinessKeys(baseEnt, scope, rootEntity, node, sXPath, true, false);
					}
				
					// Explicit key or businessKey attributes are applied after the business-key
					// lookup, so they take precedence.
					if (!bIgnoreKeyOrBizKeyXmlAttribs && node.Attributes != null)
					{
						if (node.Attributes["key"] != null || node.Attributes["businessKey"] != null)
						{
							manageKeyOrBusinessKey(baseEnt, scope, rootEntity, node, sXPath);
						}
					}


					foreach(XmlNode childNode in node.ChildNodes)
					{
						// Works on a deep copy; for facts, the copy may be replaced by the parent
						// node just below.
						XmlNode newNode = childNode.CloneNode(true);
						ScopeItemDefinition itemDef = null;
						
						// Item definitions apply only to paths on the scope itself, not to paths
						// inside an entity.
						if (baseEnt == null && !(scope is CAPIScopeContext) && sXPath!= string.Empty)
						{
							// Se debe validar que no venga de una entidad
							itemDef = (ScopeItemDefinition)getItemDefinition(scope, sXPath);
						}
						
						BaseEntity iterEnt = null;
						
						// Facts are relations to another entity and dispatch on the relation type;
						// every other child is handled as an attribute path further down.
						if(IsFact(rootEntity, sXPath, itemDef))
						{
							//Validate if the node and Fact name are the same
							CFact newFact							= BACEntityManagerUtil.GetEMFactXPath (rootEntity,sXPath);
							//If the node is a member of the related entity, the whole node is processed
							if (newFact.RightEntity.Name != newNode.LocalName || (newFact.RightEntity.Name == newNode.LocalName && !hasChildNodes(newNode)))
							{
								if (newFact.RightEntity.Attributes.ContainsKey(newNode.LocalName) || newFact.RightEntity.Facts.ContainsKey(newNode.LocalName))
								{
									// The parent node is processed once as the related entity, and
									// the flag ends the child loop after this pass.
									newNode								= node;
									removeRelationWithChildren			= true;
								}
							}
							

							switch (newFact.RelationType)
							{
								// One-to-one: a key attribute selects the item by id; for example,
								// key="42" looks up "Address[id=42]".
								case FactRelationType.Single_Single:
									//Validate Key 
									if (newNode.Attributes["key"] != null)
									{
										iterEnt									= (BaseEntity)getXPath(baseEnt, scope, String.Format("{0}[id={1}]", sXPath, Convert.ToInt64(newNode.Attributes["key"].Value)));
										browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", true);
									}
									else if (newNode.Attributes["businessKey"] != null)
									{
										string bzKey						= newNode.Attributes["businessKey"].Value;
										object query						= null;
							
										// A non-empty business key becomes a predicate, as in
										// "Address[code='X']". An empty one uses the plain path,
										// and evalGetXPathResult creates the entity when nothing
										// is found.
										if (bzKey != string.Empty)
										{
											query							= getXPath(baseEnt, scope, String.Format("{0}[{1}]", sXPath, bzKey));
										}
										else
										{
											query							= getXPath(baseEnt, scope, sXPath);
										}
							
										// The result may be null, a single entity or a list, and
										// evalGetXPathResult browses each case.
										evalGetXPathResult(query, baseEnt, scope, sXPath, newNode);
									}
									else
									{
										//Mdp: validamos que no este vacio.
										if(newNode.HasChildNodes)
										{
											//In some case Sending ID save it in next recursive save, then Sub-Entity does not Exist in DB.
											//In this verification we want know if the Child need to be created or validate to Id exist in DB.
											long? newIdByMultiKey;
											// Fact-validation mode returns -1 when no row matches
											// the related entity's business keys, and null when no
											// filter could be built.
											if ((newIdByMultiKey = checkforBusinessKeys(baseEnt, scope, newFact.RightEntity, newNode, "", true, true)) != null)
											{
												//Validate the parent entity with XPath "City.State.Country_list" for example to setting on AddRelation City or State
												//set the Id field that it's necesary to add the new relation
												BaseEntity parentEntity;
												string parentXpath;
												// The parent is the path minus its last segment
												// ("City.State" gives "City"); a single-segment path
												// uses baseEnt, which can be null.
												if (sXPath.IndexOf(".") > 0)
												{
													parentXpath = sXPath.Substring(0, sXPath.LastIndexOf("."));
													parentEntity = getXPath(baseEnt, scope, parentXpath) as BaseEntity;
												}
												else
												{
													parentEntity = baseEnt;
												}

												// Break leaves the switch, skipping the index and
												// REMOVE handling below.
												if(parentEntity == null) 
												{
													// The sub entity could not be calculated and there is nothing to relate
													break;
												} 

                                                // A positive id means the row already exists. It is
                                                // loaded by full type name, its fact Source
                                                // attribute is set to the parent's id (so the link
                                                // is stored on the right-hand entity), and then it
                                                // is filled from the node.
                                                if (newIdByMultiKey > 0)
                                                {
                                                    BaseEntity foundEntity = (BaseEntity)PersistenceManagerFactory.getPersistenceManager(scope).
                                                        find("PrireNor.EntityManager.Entities." + newFact.RightEntity.Name,
                                                             (long)newIdByMultiKey);
                                                    setXPath(foundEntity, scope, newFact.Source, parentEntity.getId());
                                                    browseXml(foundEntity, scope, CEntityManager.GetEntity(foundEntity.getEntityName()), newNode, "", true);
                                                    break;
                                                }

												// A -1 result creates a new related entity and fills
												// it from the node.
												iterEnt							= addRelation(baseEnt, scope, sXPath);
												browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode, "", true);
												break;
											}
										}	
					
										//Process PK

										//Here Xpath is getting the node with the index defined, for Fact one to one this should not apply
										if (newNode.Attributes != null && newNode.Attributes["index"] != null)
										{
											// The index attribute selects a position, as in
											// index="2" giving "Lines[2]".
											int index							= Convert.ToInt32(newNode.Attributes["index"].Value);												
											object query						= getXPath(baseEnt, scope, String.Format("{0}[{1}]", sXPath, index));
											evalGetXPathResult(query, baseEnt, scope, sXPath, newNode);
										}
											//Remove specific value or id 
										else if (newNode.Name.Equals("REMOVE"))
										{
											// If node has child nodes remove them using id or business key
											if(newNode.HasChildNodes)
											{
												// Each child of a REMOVE node removes the related
												// item named by its key or businessKey; children
												// with neither are ignored.
												foreach(XmlNode childRem in newNode.ChildNodes)
												{
													if (childRem.Attributes["key"] != null)
													{															
														removeRelation(baseEnt, scope, String.Format("{0}[id={1}]", sXPath, Convert.ToInt64(childRem.Attributes["key"].Value)));
													}
												
													else if (childRem.Attributes["businessKey"] != null)
													{
														string bzKey					= childRem.Attributes["businessKey"].Value;
														removeRelation(baseEnt, scope, String.Format("{0}[{1}]", sXPath, bzKey));
													}
												}
											}
										}
										//New Fact without Key to one to one
                                        else
                                        {
                                            // Reached with no key, index or REMOVE, including when
                                            // the business-key check returned null; a new related
                                            // entity is always created.
                                            evalGetXPathResult(null, baseEnt, scope, sXPath, newNode);
                                        }
									}
									break;
								// One-to-many with a key: an existing member is reused, otherwise
								// the row with that id is linked into the collection.
								case FactRelationType.Single_Multiple:
									//Validate Key 
									if (newNode.Attributes["key"] != null)
									{
										long id								= Convert.ToInt64(newNode.Attributes["key"].Value);
										object query						= getXPath(baseEnt, scope, String.Format("{0}[id={1}]", sXPath, id));
										
										if( query == null || ( query is ArrayList && ((ArrayList)query).Count==0)  )
										{
											iterEnt							= addRelation (baseEnt, scope, sXPath, id);
										}
										else
										{
											iterEnt							= (BaseEntity)query;
										}

										browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", true);
									}
									else if (newNode.Attributes["businessKey"] != null)
									{
										// The businessKey text is used as a predicate, as in
										// "Lines[code = 'A1']". When it matches nothing in the
										// scope, it is used as a database filter and the first row
										// found is linked.
										string sBizKey						= newNode.Attributes["businessKey"].Value;
										object query						= getXPath(baseEnt, scope, sXPath + "[" + sBizKey + "]");
							
										if( query == null || ( query is ArrayList && ((ArrayList)query).Count==0) )
										{
											string pureXpath				= BACEntityManagerUtil.convertXPathToMetadata (sXPath);
											CEntity rootEntity2				= BACEntityManagerUtil.GetEMEntityXPath (rootEntity, pureXpath);
											CEntity[] entityList			= rootEntity2.GetEntityList("", "", sBizKey, "");

											iterEnt							= addRelation (baseEnt, scope, sXPath, Convert.ToInt64(entityList[0].SurrogateKeyValue));
											browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", true);
										}
										else if (query is BaseEntity)
										{
											iterEnt							= (BaseEntity)query;
											browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", true);
										}
										else
										{
											// A list result applies the same node data to every
											// matching member.
											foreach(object item in (ArrayList)query)
											{
												iterEnt						= (BaseEntity)item;
												browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", true);
											}
										}
									}
									else if ( newNode.Attributes != null && newNode.Attributes["index"] != null )
									{
										//Xpath to verify Facts depends
										int index							= Convert.ToInt32(newNode.Attributes["index"].Value);

										// Finds which one-to-many fact the indexed node belongs to
										// by rebuilding, for each element named after the target
										// entity, the path of its ancestors.
										string xpath						= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
										CEntity myRootEntity				= BACEntityManagerUtil.GetEMEntityXPath(rootEntity,xpath);

										//Set children Name validate and rootnode
										XmlNodeList allChildNodes			= node.OwnerDocument.GetElementsByTagName(myRootEntity.Name);
										
										string XpathToSet					= "";
										CFact oneToManyFact					        = null;

										foreach(XmlNode newChildNode in allChildNodes)
										{
											XpathToSet					= "";
											// Ancestor names are prepended up to the Entities
											// element, skipping names containing "index". Example:
											// Line under Lines under Order under Entities gives
											// "Order.Lines.", which the next step trims to
											// "Order.Lines".
											for(XmlNode nodo=newChildNode;nodo.ParentNode.ParentNode!=null && nodo.ParentNode.Name!="Entities";nodo=nodo.ParentNode)
											{
												if(nodo.ParentNode.Name.IndexOf("index")<0)
												{
													XpathToSet			= nodo.ParentNode.Name	+ "."	+ XpathToSet;
												}
											}
											try
											{
												// Resolution errors for a candidate path are
												// swallowed, so that candidate is simply passed
												// over.
												XpathToSet				= XpathToSet.Remove(XpathToSet.Length-1,1);
												oneToManyFact			= PrireNor.PAL.Util.BACEntityManagerUtil.GetEMFactXPath (rootEntity, XpathToSet);
												//verify fact Type is FactRelationType.OneToMany
												if(XpathToSet != xpath && oneToManyFact != null && oneToManyFact.RelationType != FactRelationType.Single_Multiple)
													break;
											}
											catch{}
										}


										if(oneToManyFact != null)
										{
											//the sXpath if not exist then create
											bool bValidate			= false;
											// Keeps adding relations until getXPath at the
											// requested index returns an entity, so index 3 on a
											// shorter collection grows it until that position
											// exists.
											do
											{
												iterEnt				= (BaseEntity)getXPath(baseEnt, scope, String.Format("{0}[{1}]", XpathToSet, index.ToString()));
												if(iterEnt == null)
												{
													iterEnt			= addRelation(baseEnt, scope, XpathToSet);
												}
												else
												{
													bValidate		= true;
												}
											}
											while(bValidate==false);

											//relación y browse.
											ArrayList arrSet		= new ArrayList((ArrayList)getXPath (baseEnt, scope, sXPath));
											arrSet.Add(iterEnt);
											setXPath(baseEnt,scope,sXPath,arrSet);
											// The false argument means key and businessKey
											// attributes inside the item are honoured.
											browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", false);
										}
									}
									else if (newNode.Name.Equals("REMOVE"))
									{
										// If node has child nodes remove them using id or business key
										if(newNode.HasChildNodes)
										{
											foreach(XmlNode childRem in newNode.ChildNodes)
											{
												if (childRem.Attributes["key"] != null)
												{															
													removeRelation(baseEnt, scope, String.Format("{0}[id={1}]", sXPath, Convert.ToInt64(childRem.Attributes["key"].Value)));
												}
												
												else if (childRem.Attributes["businessKey"] != null)
												{
													string bzKey					= childRem.Attributes["businessKey"].Value;
													removeRelation(baseEnt, scope, String.Format("{0}[{1}]", sXPath, bzKey));
												}
											}
										}
									}
									else
									{
										// With no key, businessKey, index or REMOVE, a new member
										// is always appended, so repeated nodes add repeated
										// members.
										iterEnt = addRelation(baseEnt, scope, sXPath);
										browseXml(iterEnt, scope, CEntityManager.GetEntity(iterEnt.getEntityName()), newNode , "", false);
									}
									break;
							}
							// The parent node was consumed as a whole, so the remaining children
							// must not be processed again.
							if (removeRelationWithChildren)
								break;
						}
						else
						{
							// Non-fact child: builds the child's path, handling the directive
							// element names the same way the top-level loop does. The base entity
							// and root metadata change only for AddRelation.
							string newXpath							= string.Empty;
							BaseEntity children						= baseEnt; 
							CEntity nuRootEntity					= rootEntity;
							
							if (sXPath != string.Empty)
							{
								// Directive paths are made relative to the current path: sXPath
								// "Customer" with <XPath xpath="name"> gives "Customer.name".
								if (newNode.Name.Equals("XPath") || newNode.Name.Equals("UpdateRelation"))
								{
									newXpath						= string.Format("{0}.{1}",sXPath, GetAttributeValue(newNode, "XPath", "xpath"));
								}
								else if (newNode.Name.Equals("AddRelation"))
								{
									// The new related entity becomes the write target for the
									// directive's children, and the path starts over from it.
									children						= addRelation(baseEnt, scope, string.Format("{0}.{1}",sXPath, GetAttributeValue(newNode, "XPath", "xpath")));

									if(!(children is FileUploadRecord))
									{
										nuRootEntity				= CEntityManager.GetEntity(children.getEntityName());
									}
									
									newXpath						= string.Empty;
								}
								else if (newNode.Name.Equals("RemoveRelation")) 
								{
									removeRelation(baseEnt, scope, string.Format("{0}.{1}",sXPath, GetAttributeValue(newNode, "XPath", "xpath")));
									continue;
								}
								else if (newNode.Name.Equals("RemoveRelationWithChildren"))
								{
									// Collects facts bottom-up from the current element and
									// removes those marked after a RemoveRelationWithChildren
									// marker; continue skips browsing the marker itself.
									Dictionary<BaseEntity, Stack<String>> factsToRemove = new Dictionary<BaseEntity, Stack<String>>();
									//Look for LIFO transversal for each child with type OneToOne and remove them
									getLIFOChildrensToRemove(scope, baseEnt, factsToRemove, sXPath);
									validateFactsToRemove(scope, factsToRemove);
									continue;
								}
								else
								{
									// An ordinary child appends its own name: "Customer" and
									// <name> give "Customer.name".
									newXpath						= string.Format("{0}.{1}",sXPath, newNode.Name);
								}
							}
							else
							{
								if (newNode.Name.Equals("XPath") || newNode.Name.Equals("UpdateRelation"))
								{
									// At the top of an entity, the directive's attribute path is
									// used as it is.
									newXpath						= GetAttributeValue(newNode, "XPath", "xpath");
								}
								else if (newNode.Name.Equals("AddRelation"))
								{
									children						= addRelation(baseEnt, scope, GetAttributeValue(newNode, "XPath", "xpath"));

									if(!(children is FileUploadRecord))
									{
										nuRootEntity				= CEntityManager.GetEntity(children.getEntityName());
									}
									
									newXpath						= string.Empty;
								}
								else if (newNode.Name.Equals("RemoveRelation")) 
								{
									removeRelation(baseEnt, scope, GetAttributeValue(newNode, "XPath", "xpath"));
									continue;
								}
								else if (newNode.Name.Equals("RemoveRelationWithChildren"))
								{
									// Same removal as above, starting from the current entity or,
									// without one, from the scope at the empty path.
									Dictionary<BaseEntity, Stack<String>> factsToRemove = new Dictionary<BaseEntity, Stack<String>>();
									//Look for LIFO transversal for each child with type OneToOne and remove them
									getLIFOChildrensToRemove(scope, baseEnt, factsToRemove, sXPath);
									validateFactsToRemove(scope, factsToRemove);
									continue;
								}
								else
								{
									// With no current path, the child's name is the path relative
									// to the current entity.
									newXpath						= newNode.Name;
								}
							}
							// Recursion honours key attributes at every level below the first.
							browseXml(children, scope, nuRootEntity, newNode, newXpath, false);
						}
					}
				}
				else
				{	
					// Leaf file and image nodes are uploaded as records and never read as text
					// values.
					if(IsFile(rootEntity, sXPath, scope, baseEnt != null))
					{
						uploadFile(baseEnt, scope, node,sXPath);
						return;
					}
					else if(IsImage(rootEntity, sXPath, scope, baseEnt != null))
					{
						uploadImage(baseEnt, scope, node, sXPath);
						return;
					}

					// Item definitions let temporal scope values carry their own data type.
					ScopeItemDefinition itemDef = null; 
					if (baseEnt == null && !(scope is CAPIScopeContext)) 
					{ 
						// Se debe validar que no venga de una entidad 
						itemDef = (ScopeItemDefinition)getItemDefinition(scope, sXPath); 
					} 

					// A fact reached as a leaf carries no fields, so nothing is written for it.
					if (!IsFact(rootEntity, sXPath, itemDef )) 
					{ 
						// When manageKeyOrBusinessKey sets an id, the node's text is ignored.
						bool key_or_bkey			= false;
						// Comment nodes are not processed
						if (node.NodeType != XmlNodeType.Comment)
						{
							if (!bIgnoreKeyOrBizKeyXmlAttribs && node.Attributes != null)
							{
								if (node.Attributes["key"] != null || node.Attributes["businessKey"] != null)
								{
									key_or_bkey			= manageKeyOrBusinessKey(baseEnt, scope, rootEntity, node, sXPath);
								}
							}

							// Empty text writes nothing unless the node carries a nil attribute.
							if (!key_or_bkey && node.InnerText != string.Empty)
							{
								//***** SOA Logger *****
								loggerE.setAtribMessages ( node.Name );
								loggerE.setAtribMessages ( node.InnerText );
                                //***** [END] SOA Logger *****

                                object nodeRelatedValue = null;
                                // Inside a file record, the node is either its file name or its
                                // base64 content; either way the value is written directly and the
                                // method returns.
                                if (!(baseEnt is FileUploadRecord))
								{
                                    nodeRelatedValue = getNodeValue(rootEntity, sXPath, node, itemDef);
                                }
								else//File
								{
                                    //sets the file name or the file data
                                    nodeRelatedValue = getFileValue(node, sXPath);
                                    // The written value is either the file name text or the
                                    // decoded, size-checked content.
                                    setXPath(baseEnt, scope, sXPath, nodeRelatedValue);
                                    return;
								}

                                if (nodeRelatedValue != null)
                                {
                                    // A null value, for example from the text "NULL", leaves the
                                    // existing value unchanged.
                                    string filledXPath = BACEntityManagerUtil.convertXPathToMetadata(sXPath);

                                    // Values are written only when the owning entity (the path
                                    // minus its last segment, or the root for a single segment) is
                                    // a table entity; "Customer.name" checks the entity at
                                    // "Customer".
                                    if (BACEntityManagerUtil.GetEMEntityXPath(rootEntity, filledXPath.IndexOf(XPSEP) > 0 ? filledXPath.Substring(0, filledXPath.LastIndexOf(XPSEP)) : string.Empty).Type != EntityType.NotTableEntity)
                                    {
                                        //Assign the value
                                        setXPath(baseEnt, scope, sXPath, nodeRelatedValue);
                                    }
                                }
							}
							else if (node.InnerText.Length == 0 && node.Attributes != null && node.Attributes["nil"] != null)
							{
								// An empty node with a nil attribute clears the value; the
								// attribute is matched by its local name without a namespace
								// check.
								setXPath(baseEnt, scope, sXPath, null);
							}
						}
					} 
				}
			}
			catch (Exception exc)
			{
				// Check if the exception has already the xpath
                if (exc.Message.IndexOf("XPath") < 0)
                {
                    // Only the innermost failure is wrapped. Outer levels see "XPath" in the
                    // message and rethrow, so the reported path is the deepest one.
                    string sError = CResources.GetResourceString("CScopesXmlHelper_browseXmlError", "Error saving data");
                    loggerE.XPath = sXPath;
                    string sMessage = !(exc is Prirenor.DA.Exceptions.ProviderException) ? exc.Message : "";
                    // ProviderException messages are left out of the text and kept only as the
                    // inner exception.
                    throw new BrowseXmlException(PrireNor.Defs.BaseApplicationException.ENumberError.e896, string.Format("{0}: XPath = {1}. {2}", sError, sXPath, sMessage), exc);
				}
                else
                    throw;
			}
		}
		//***** [END] Methodo: browseXml *****

		private void validateFactsToRemove(IScopeable scope, Dictionary<BaseEntity, Stack<String>> factsToRemove)
		{
			// Removes only facts listed in factMappingWithRWC, enumerating each stack in
			// last-pushed-first order. An entity already recorded in factsAlreadyRemove skips
			// names already removed for it, and its record is not extended. An entity seen for the
			// first time is recorded with the names just removed.
			foreach (BaseEntity baseEntity in factsToRemove.Keys)
			{
				bool alreadyContains = false;
				Stack<String> myStack = new Stack<string>();

				foreach (String factName in factsToRemove[baseEntity])
				{
					// Checked per fact, so alreadyContains reflects whether this entity had any
					// earlier removals in this pass.
					if (factsAlreadyRemove.ContainsKey(baseEntity))
					{
						alreadyContains = true;
						if (!factsAlreadyRemove[baseEntity].Contains(factName) && factMappingWithRWC.Contains(factName))
						{
							removeRelation(baseEntity, scope, factName);
							myStack.Push(factName);
						}
					}
					else
					{
						if (factMappingWithRWC.Contains(factName))
						{
							removeRelation(baseEntity, scope, factName);
							myStack.Push(factName);
						}						
					}
				}
				// Only entities not seen before in this pass are recorded.
				if (!alreadyContains)
				{
					factsAlreadyRemove.Add(baseEntity, myStack);
				}
			}

		}

		/// <summary>
		/// Fills lifoFactsToRemove with, for each entity under the target, the names of its
		/// one-to-one relations, recursing into each relation before recording the entity, so
		/// children are entered ahead of their parents. The target is sXPath on baseEnt, baseEnt
		/// itself, or sXPath on the scope.
		/// </summary>
		private void getLIFOChildrensToRemove(IScopeable scope, BaseEntity baseEnt, Dictionary<BaseEntity, Stack<String>> lifoFactsToRemove, string sXPath)
		{
			object baseElement						= null;
			string baseNode							= string.Empty;
			
			// The three cases are: a path under an entity, the entity itself, and a path on the
			// scope.
			if (baseEnt != null && !string.IsNullOrEmpty(sXPath))
			{
				baseElement							= baseEnt.getXPath(sXPath);
			}
			else if (baseEnt != null && string.IsNullOrEmpty(sXPath))
			{
				baseElement							= baseEnt;
			}
			else
			{
				baseElement							= scope.getXPath(sXPath);
			}

			if (baseElement != null)
			{
				// Only this exact list type is walked member by member; other results are handled
				// as a single entity.
				if (baseElement.GetType() == typeof(PrirenorArrayList))
				{
					foreach (BaseEntity newBaseEnt in (baseElement as ArrayList))
					{
						CFactsHashTable facts		= CEntityManager.GetEntity(newBaseEnt.getIdEnt()).Facts;

						if (facts.Count > 0)
						{
							Stack<String> orderedFacts = new Stack<string>();

							foreach (CFact fact in facts.Values)
							{
								//Only apply this to RemoveWithChildren (not to other kind of relations)
								if (fact.RelationType != FactRelationType.Single_Multiple)
								{
									// The composed path is used only in the fallback call below.
									if (string.IsNullOrEmpty(sXPath))
									{	
										baseNode					= string.Format(newBaseEnt.getEntityName() + ".{0}", fact.Name);
									}
									else
									{
										baseNode					= string.Format(sXPath + ".{0}", fact.Name);
									}

									//LIFO stack
									orderedFacts.Push(fact.Name);
									if (newBaseEnt != null)
									{
										// The recursion passes just the fact name, relative to the
										// member.
										getLIFOChildrensToRemove(scope, newBaseEnt, lifoFactsToRemove, fact.Name);
									}
									else
									{
										getLIFOChildrensToRemove(scope, newBaseEnt, lifoFactsToRemove, baseNode);
									}
								}
							}
							// A member already collected keeps its first stack.
							if (!lifoFactsToRemove.ContainsKey(newBaseEnt))
							{
								lifoFactsToRemove.Add(newBaseEnt, orderedFacts);
							}
						}
					}
				}
				else
				{
					// A non-list result is treated as a single entity, and its facts are read from
					// the entity definition.
					baseEnt								= baseElement as BaseEntity;
					CFactsHashTable facts				= CEntityManager.GetEntity(baseEnt.getIdEnt()).Facts;
					
					if (facts.Count > 0)
					{
						Stack<String> orderedFacts		= new Stack<string>();

						foreach (CFact fact in facts.Values)
						{
							//Only apply this to RemoveWithChildren (not to other kind of relations)
							if (fact.RelationType != FactRelationType.Single_Multiple)
							{	
								if (string.IsNullOrEmpty(sXPath))
								{	
									baseNode				= string.Format(baseEnt.getEntityName() + ".{0}", fact.Name);
								}
								else
								{
									baseNode				= string.Format(sXPath + ".{0}", fact.Name);
								}

								//LIFO stack
								if (!ThisFactAlreadyRWC.Contains(baseNode))
								{
									// A path is pushed and descended into at most once per helper
									// instance, through ThisFactAlreadyRWC.
									orderedFacts.Push(fact.Name);
									if (baseEnt != null)
									{
										getLIFOChildrensToRemove(scope, baseEnt, lifoFactsToRemove, fact.Name);
									}
									else
									{
										getLIFOChildrensToRemove(scope, baseEnt, lifoFactsToRemove, baseNode);
									}
									ThisFactAlreadyRWC.Add(baseNode);
								}
							}
						}
						// Entities with no one-to-one relations left to visit are not recorded.
						if (orderedFacts.Count > 0)
						{
							lifoFactsToRemove.Add(baseEnt, orderedFacts);
						}
					}

				}
			}
		}

		/// <summary>
		/// Any exception from the scope counts as "no definition", which callers read as not being
		/// a scope item.
		/// </summary>
		private IScopeItemDefinition getItemDefinition(IScopeable scope, string xpath)
		{
			try
			{
				return scope.getItemDefinition(xpath);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Only element children count, so &lt;name&gt;x&lt;/name&gt; returns false and is handled
		/// as a leaf value, not as an entity.
		/// </summary>
		private bool hasChildNodes(XmlNode node)
		{
			bool hasChildNodes			= false;
			if(node.HasChildNodes)
			{
				foreach(XmlNode childNode in node.ChildNodes)
				{
					if(childNode.NodeType == XmlNodeType.Element)
					{
						hasChildNodes	= true;
						break;
					}
				}
			}
			return hasChildNodes;
		}

#region Variables
		
		/// <summary>
		/// Business-key cache: node name → (filter text → id). rememberBizKey fills it and
		/// memBizKey reads it; it is created in the constructor and never cleared, so hits persist
		/// across calls.
		/// </summary>
		private Hashtable htBizKeys;

		# region Methods

		/// <summary>
		/// Resolves a key or businessKey attribute to an id and writes it at sXPath. It returns
		/// true when an id was set. A key that matches nothing returns false and leaves the value
		/// untouched. A businessKey that matches nothing or several rows either throws or returns
		/// false, as set by EnforceBusinessKey and the setting.
		/// </summary>
		private bool manageKeyOrBusinessKey(BaseEntity baseEnt, IScopeable scope, CEntity rootEntity, XmlNode node, string sXPath)
		{
			//***** SOA Logger *****
			CSOALogger logger						= CSOALogger.getSOALogger();
			logger.ErrorLogger.setAtribMessages(node.Name);
			//***** [END] SOA Logger *****

			//---------- 1 ----------
			#region " Key "
			if(node.Attributes["key"] != null)
			{
				// Example: key="42" queries the entity at sXPath with "<surrogate key> = 42".
				long key							= Convert.ToInt64(node.Attributes["key"].Value);
				CEntity auxEnti						= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, sXPath);

				// The id is written only when exactly one row exists.
				CEntity[] coll						= auxEnti.GetEntityList("", "", auxEnti.SurrogateKey + " = " + key, "");
				//Asigna solo si el resultado devuelve algo
				if (coll.Length == 1)
				{
					setXPath(baseEnt, scope, sXPath, key);
					return true;
				}
				//Si la llave no existe no se asigna 
				return false;
			}
			#endregion

			#region " BusinessKey "
			//---------- 2 ----------
			if (node.Attributes["businessKey"] != null)
			{
				
				// The businessKey attribute holds a filter expression that is applied to the
				// target entity.
				string bizKeyFilter					= node.Attributes["businessKey"].Value;

				//***** CACHE FOR BUSINESS KEYS *****
				if (memBizKey(node.Name, bizKeyFilter))
				{
					// A cache hit skips the query entirely.
					long id							= Convert.ToInt32(((Hashtable)htBizKeys[node.Name])[bizKeyFilter]);
					setXPath(baseEnt, scope, sXPath, id);
					return true;
				}
				//***** [END] CACHE FOR BUSINESS KEYS *****

				//***** SOA Logger *****
				logger.ErrorLogger.setAtribMessages(node.Attributes["businessKey"].Value);
				//***** [END] SOA Logger *****

				CEntity auxEnti				= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, sXPath);
				// Lookups on a NotTableEntity also return disabled instances.
				if(auxEnti.Type == EntityType.NotTableEntity)
				{
					auxEnti.RetrieveDisabledInstances	= true;
				}

				// Example: "idCity.id = 5" becomes "idCity = 5" before it is used as a filter and
				// as the cache key.
				bizKeyFilter					= bizKeyFilter.Replace( ".id", "" );
				CEntity[] coll					= auxEnti.GetEntityList("", "", bizKeyFilter, "");

				// Calculates the real Id
				if (coll.Length == 1)
				{
					// The id of the single match is written and then stored in the cache.
					long id						= Convert.ToInt64(coll[0].SurrogateKeyValue);
					setXPath(baseEnt, scope, sXPath, id);

					//Recordar los resultados
					rememberBizKey(id, node.Name, bizKeyFilter);
					// The cache is filled only after exactly one row matched.
					return true;
				}

				// Check the setting for forcing exceptions when no Biz Key is found
				if (m_bkEnforce > -1)
				{
					// 1 throws; 0 or any other non-negative value returns false without an error.
					if (m_bkEnforce == 1)
					{
						string sDetails		= string.Format("Ent: {0} businessKey: {1}",
							auxEnti.Name, bizKeyFilter);
						throw new ApplicationException(
							"Relation not found or found more than once. Check businessKey. " + sDetails);
					}
				}
				else
				{
					// With EnforceBusinessKey at -1, the setting decides; it defaults to true,
					// which throws.
					if (CSettingsFactory.GetBoolean("SOABusinessKeyEnforcement", true))
					{
						string sDetails		= string.Format("Ent: {0} businessKey: {1}",
						auxEnti.Name, bizKeyFilter);
						throw new ApplicationException(
							"Relation not found or found more than once. Check businessKey. " + sDetails);
					}
				}
			}
			#endregion

			// Reached when there is no key attribute, or when a businessKey went unresolved
			// without an enforced error.
			return false;
		}//*** End of Methodo: manageKeyOrBusinessKey

		//** Methods for Business key CACHE
		private bool memBizKey(string name, string sBizKeyFilter)
		{
			//XPath is not valid nodeName key
			if (name.Equals("XPath"))
			{
				// Nodes named XPath are never read from the cache; for other names, a hit needs
				// both the node name and the exact filter text.
				return false;
			}
			else return (htBizKeys.ContainsKey(name) && htBizKeys[name]!=null && ((Hashtable)htBizKeys[name]).ContainsKey(sBizKeyFilter));
		}//** End of methodo: memBizKey

		private void rememberBizKey(long iRelEntKey, string nodeName, string sBizKey)
		{
			//XPath is not valid nodeName key
			if (nodeName.Equals("XPath"))
			{
				// Results for XPath-named nodes are not cached.
				return;
			}
			else
			{
				//key not exists
				if (!htBizKeys.ContainsKey(nodeName))
				{
					//Add a new hashTable with the Relation Id
					Hashtable htTemp						= new Hashtable();
					// The first filter for a node name creates its inner table; later filters go
					// into the existing one.
					htTemp.Add(sBizKey, iRelEntKey);
					htBizKeys.Add(nodeName, htTemp);
				}
						//Key name exists
				else
				{
					//Add the Id to the Hash
					((Hashtable)htBizKeys[nodeName]).Add(sBizKey, iRelEntKey);
				}
			}
		}//** End of methodo: rememberBizKey

		# endregion

		#endregion

		/// <summary>
		/// Turns the placeholder "(biz-ampersand-encoding)" back into "&amp;":
		/// "A(biz-ampersand-encoding)B" becomes "A&amp;B".
		/// </summary>
		private static string RecoverAmpersand(string casesInfo)
		{
			if (casesInfo.Contains("(biz-ampersand-encoding)"))
				casesInfo = casesInfo.Replace("(biz-ampersand-encoding)", "&");

			return casesInfo;
		}

		//**************************************************************************
		/// <summary>
		/// Convert Node value depending on the entity
		/// </summary>
		/// <param name="rootEntity">CEntity</param>
		/// <param name="sXPath">XPath</param>
		/// <param name="node">XmlNode</param>
		/// <param name="itemDef">Scope item definition</param>
		//**************************************************************************
		private object getNodeValue(CEntity rootEntity, string sXPath, XmlNode node, ScopeItemDefinition itemDef)
		{
			// Works out the target data type and converts the node's text. Dotted paths use
			// attribute metadata, taken from the temporal item's entity for temporal scope values.
			// Single-segment paths use the item definition's type, or the root attribute when
			// there is no definition. The text "NULL", comments, and paths with no usable type
			// give null.
			try
			{
				EDataType			type	= EDataType.None;
				CAttribute			att		= null;
				object				oValue	= null;
				// The placeholder is restored before conversion so that "&" reaches the stored
				// value.
				string sValue				= RecoverAmpersand(node.InnerText);

				//***** SOA Logger *****
				CSOALogger.getSOALogger();
				//***** [END] SOA Logger *****
				
				//*** Temporal entity / Normal Entity ***
				string sEntityXPath			= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
				if(sEntityXPath.IndexOf(XPSEP)>0)
				{
					if (itemDef != null && itemDef.isTemporalValue())
					{
						//** MODIFY NEW XPATH ***
						if(sEntityXPath.IndexOf(XPSEP)>-1)
						{
							// The first segment names the temporal item: "tmp.amount" resolves
							// "amount" on the item definition's entity.
							string newEntityXpath	= sEntityXPath.Substring(sEntityXPath.IndexOf(XPSEP) + 1);
							rootEntity				= CEntityManager.GetEntity(itemDef.getEntityName());
							att						= BACEntityManagerUtil.GetEMAttXPath(rootEntity, newEntityXpath);
						}
						else
						{
							type					= itemDef.getDataType();
						}
					}
					else
					{
						att							= BACEntityManagerUtil.GetEMAttXPath(rootEntity, sEntityXPath);
					}
				}
				else
				{
					if (itemDef != null)
					{
						type						= itemDef.getDataType();
					}
					else
					{
						// A single-segment path without an item definition is an attribute of the
						// root entity.
						att							= BACEntityManagerUtil.GetEMAttXPath(rootEntity, sEntityXPath);
					}
				}
				//** INLINE ATTRIB TYPE/TYPE = "NotInDataDefinition"  
				if (att != null)
				{
					// Attribute metadata, when found, overrides any item-definition type.
					type							= att.Type;
				}
				if ((int)type <= 0)
				{
					if (itemDef != null && itemDef.getItemType() == 1)
					{
						// An untyped item whose item type is 1 is treated as BigInt.
						type = EDataType.BigInt;
					}
				}
				//** END  INLINE ATTRIB TYPE/TYPE = "NotDataDefinition" 
				
				//Assign the Node value
				//***** Manejo de nodos vacios
				if ((int)type > 0 && sValue != "NULL" && node.NodeType != XmlNodeType.Comment)
				{
					// Only a positive type with text other than "NULL" is converted; otherwise
					// null is returned and browseXml writes nothing.
					oValue							= convertToEDataType(type, sValue);	
				}

				//Return the Value
				return oValue;
			}
			catch (Exception)
			{
				throw;
			}
		}//*** End of getNodeValue Methodo ***
#region ConvertToEDataType
		//**************************************************************************
		/// <summary>
		/// Convert to types  depending on the entity
		/// </summary>
		/// <param name="type">Value of the Enum EDataType</param>
		/// <param name="sValue">value in string</param>
		//**************************************************************************
		private object convertToEDataType(EDataType type, string sValue)
		{
			// Empty text gives null for BigInt, DateTime, Money, Numeric, Currency, Decimal and
			// SmallInt; 0 for Float, Int and MasterKey; false for Boolean; and an empty string for
			// other types. Unparsable text throws from the Convert call.
			object oValue					= null;
			switch (type)
			{
				case EDataType.BigInt:
					if (sValue.Length > 0)
					{
						// BigInt text goes through Int32, so values outside the Int32 range throw.
						oValue				= Convert.ToInt32(sValue);
					}
					else
						oValue				= null;
					break;
				case EDataType.DateTime:
					if (sValue.Length > 0)
					{
						// Parsed with the UI culture, so a day-first culture reads the day before
						// the month, and re-emitted as an XML date string with no time-zone
						// conversion.
						oValue				= System.Xml.XmlConvert.ToString(
							Convert.ToDateTime(sValue, 
							Thread.CurrentThread.CurrentUICulture), 
							XmlDateTimeSerializationMode.Unspecified);
					}
					else
						oValue				= null;
					break;
				case EDataType.Money:
					if (sValue.Length > 0)
					{
						// Separators are normalized by InterfaceUtils first, then the text is
						// parsed with the UI culture.
						oValue				= Convert.ToDouble(
							InterfaceUtils.FixDecimalValueBySeparator(sValue),
							Thread.CurrentThread.CurrentUICulture);						
					}
					else
						oValue				= null;
					break;
				case EDataType.Numeric:
					if (sValue.Length > 0)
					{
						oValue				= Convert.ToDouble(
							InterfaceUtils.FixDecimalValueBySeparator(sValue),
							Thread.CurrentThread.CurrentUICulture);
					}
					else
						oValue				= null;
					break;
				case EDataType.Currency:
					if (sValue.Length > 0)
					{
						// Currency uses its own currency culture rather than the UI culture, and
						// text in another format throws instead of being guessed.
						CultureInfo culture                                 = PrireNor.WFES.Util.CCulture.CurrencyCulture;
						string sValue2										= InterfaceUtils.FixCurrencySeparator(sValue, culture);
                        decimal dTestValue;
						// NumberStyles.Currency accepts the culture's symbol, group separators and
						// sign.
						bool isNumber    = decimal.TryParse(sValue2,
                                                            NumberStyles.Currency,
                                                            culture,
                                                            out dTestValue);
						if (isNumber)
							oValue			= Convert.ToDecimal(dTestValue);
						else
							throw new Exception("The currency format does not match the project’s culture.");
					}
					else
						oValue				= null;
					break;
				case EDataType.Decimal:
					if (sValue.Length > 0)
					{
						oValue				= Convert.ToDecimal(
							InterfaceUtils.FixDecimalValueBySeparator(sValue),
							Thread.CurrentThread.CurrentUICulture);
					}
					else
						oValue				= null;
					break;
				case EDataType.Float:
					if (sValue.Length > 0)
					{
						// Float skips separator normalization, and empty text gives 0, not null.
						oValue				= Convert.ToDouble(
												sValue,
												Thread.CurrentThread.CurrentUICulture);
					}
					else
						oValue				= 0;
					break;
				case EDataType.SmallInt:
					if (sValue.Length > 0)
					{
						oValue				= Convert.ToInt16(sValue);
					}
					else
						oValue				= null;
					break;
				case EDataType.Int:
					if (sValue.Length > 0)
					{
						// Int text goes through Int16, so values outside -32768 to 32767 throw.
						oValue				= Convert.ToInt16(sValue);
					}
					else
						oValue				= 0;
					break;
				case EDataType.MasterKey:
					if (sValue.Length > 0)
					{
						// MasterKey is a 64-bit key, and empty text gives 0.
						oValue				= Convert.ToInt64(sValue);
					}
					else
						oValue				= 0;
					break;
				case EDataType.Boolean:
					if (sValue.Length > 0)
					{
						// "0" and "1" map directly; "true" and "false" in any case go through
						// Convert; other text throws.
						if (sValue == "0")
						{
							oValue			= false;
						}
						else if (sValue == "1")
						{
							oValue			= true;
						}
						else
						{
							oValue			= Convert.ToBoolean(sValue);
						}
					}
					else
						oValue				= false;
					break;
				// Other types keep the text as it is.
				default:
					if (sValue.Length > 0)
					{
						oValue							= sValue.ToString();
					}
					else
						oValue							= string.Empty;
					break;
			}
			return oValue;
		}//*** End Of Methodo: convertToEDataType
#endregion
		//**************************************************************************
		/// <summary>
		/// Verify if the Current Object is an File or an Image
		/// </summary>
		/// <param name="rootEntity">CEntity</param>
		/// <param name="sXPath">XPath</param>
		/// <param name="scope">Scope</param>
		//**************************************************************************
		private bool IsFileOrImage(CEntity rootEntity, string sXPath, IScopeable scope, bool isBaseEnt)
		{
			// True when either check matches.
			return IsFile(rootEntity, sXPath, scope, isBaseEnt) || IsImage(rootEntity, sXPath, scope, isBaseEnt);
		}

		//**************************************************************************
		/// <summary>
		/// Verify if the Current Object is an File
		/// </summary>
		/// <param name="rootEntity">CEntity</param>
		/// <param name="sXPath">XPath</param>
		/// <param name="scope">Scope</param>
		//**************************************************************************
		private bool IsFile(CEntity rootEntity, string sXPath, IScopeable scope, bool isBaseEnt)
		{
			// False for an empty path, for temporal scope items, and on any exception; otherwise
			// true when the attribute at the path is a file upload.
			try
			{
				if(sXPath.Length == 0)
					return false;

				if (!isBaseEnt && !(scope is CAPIScopeContext) &&
					scope.getItemDefinition(sXPath) != null)
				{
					if(scope.getItemDefinition(sXPath).isTemporalValue())
						return false;
				}

				//Metadata
				string sXPathMeta						= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
				CAttribute att; 

				// Metadata is fetched again by entity id before the attribute is looked up.
				if(BACEntityManagerUtil.TryGetEMAttXPath(CEntityManager.GetEntity(rootEntity.Id), sXPathMeta, out att) && att != null && att.AttributeType.IsFileUpload)
					return true;
			}
			catch
			{}
			return false;
		}

		//**************************************************************************
		/// <summary>
		/// Verify if the Current Object is an Image
		/// </summary>
		/// <param name="rootEntity">CEntity</param>
		/// <param name="sXPath">XPath</param>
		/// <param name="scope">Scope</param>
		//**************************************************************************
		private bool IsImage(CEntity rootEntity, string sXPath, IScopeable scope, bool isBaseEnt)
		{
			// Same rules as IsFile, but matches attributes displayed as images.
			try
			{
				if(sXPath.Length == 0)
					return false;

				if (!isBaseEnt && !(scope is CAPIScopeContext) && scope.getItemDefinition(sXPath) != null)
				{
					var itemDefinition = scope.getItemDefinition(sXPath);
					if(itemDefinition.isTemporalValue())
						return false;
				}

				//Metadata
				string sXPathMeta						= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
				CAttribute att;

				if(BACEntityManagerUtil.TryGetEMAttXPath(CEntityManager.GetEntity(rootEntity.Id), sXPathMeta, out att) && att != null && att.DisplayType == RenderType.Image)
					return true;
			}
			catch
			{}

			return false;
		}

		//**************************************************************************
		/// <summary>
		/// Verify if the Current Object is an Fact
		/// </summary>
		/// <param name="rootEntity">CEntity</param>
		/// <param name="sXPath">XPath</param>
		//**************************************************************************
		private bool IsFact(CEntity rootEntity, string sXPath, ScopeItemDefinition itemDef)
		{
			// Empty paths and paths ending in "]" are never facts, since an indexed path addresses
			// an item. "Order.Lines" is a fact when Order has the fact Lines, but "Order.Lines[2]"
			// is not.
			if (sXPath == "")
				return false;

			bool foundFact									= false;
			//***** SOA Logger *****
			CSOALogger.getSOALogger();
			//***** [END] SOA Logger *****

			CEntity entityXpath;
			//Metadata
			string sXPathMeta								= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
			// Taken from the raw path, so a closing predicate is still visible after the metadata
			// conversion.
			string lastCaracterXpath						= sXPath.Substring(sXPath.Length - 1,1);
			
			// Dotted paths check the last segment against the facts of the owning entity; single
			// segments check the root's facts.
			string[] nodes									= sXPathMeta.Split('.');
			//Contains some XPath
			if(nodes.Length > 1)
			{
				//Metadata
				string sEntityXPath							= sXPathMeta.Substring(0, sXPathMeta.LastIndexOf("."));
				//Metadata
				string newMember							= nodes[nodes.Length - 1];

				// For temporal items, the owner is resolved from the item definition's entity
				// after dropping the first segment.
				if(itemDef != null)
				{
					if (itemDef.isTemporalValue())
					{						
						string newEntityXpath				= sEntityXPath.Substring(sXPath.IndexOf(XPSEP)+1);
						//New Entiti
						entityXpath							= BACEntityManagerUtil.GetEMEntityXPath(CEntityManager.GetEntity(itemDef.getEntityName()), newEntityXpath);
					}
					else
					{
						//New Entiti
						entityXpath							= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, sEntityXPath);
					}
				}
				else
				{					
					//New Entiti
					entityXpath								= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, sEntityXPath);
				}

				if(entityXpath.Facts.Contains(newMember) && lastCaracterXpath != "]")
				{
					foundFact								= true;
				}
			}
			else if(nodes.Length == 1)
			{
				if(rootEntity.Facts.Contains(nodes[0]) && lastCaracterXpath != "]")
				{
					return true;
				}
			}
			return foundFact;
		}

		/// <summary>
		/// Returns the fact for the last segment, or null; unlike IsFact, it accepts paths that end
		/// in "]".
		/// </summary>
		private CFact getFact(CEntity rootEntity, string sXPath)
		{
			CFact newFact									= null;
			string[] nodes									= sXPath.Split('.');
			//Contains some XPath
			if(nodes.Length > 1)
			{
				string sEntityXPath							= sXPath.Substring(0, sXPath.LastIndexOf("."));
				string newMember							= nodes[nodes.Length - 1];

				//Metadata
				string sXPathMeta							= BACEntityManagerUtil.convertXPathToMetadata(sEntityXPath);

				//New Entiti
				CEntity entityXpath							= BACEntityManagerUtil.GetEMEntityXPath(rootEntity, sXPathMeta);

				if(entityXpath.Facts.Contains(newMember))
				{
					newFact									= entityXpath.Facts[newMember];
				}
			}
			else if(nodes.Length == 1)
			{
				if(rootEntity.Facts.Contains(nodes[0]))
				{
					return rootEntity.Facts[nodes[0]];
				}
			}
			return newFact;
		}

		/// <summary>
		/// Get correct XPath
		/// </summary>
		/// <returns>The real XPATH (if exist)</returns>
		private string GetNewXPath(CEntity rootEntity, string sXPath)
		{
			// Dotted and empty paths are returned unchanged; a single segment goes through the
			// related-entity mapping.
			if (string.IsNullOrEmpty(sXPath) || sXPath.Contains("."))
			{
				return sXPath;	
			}

			// An attribute name is kept, and a fact name falls through unchanged.
			if (rootEntity.Attributes.ContainsKey(sXPath))
				return sXPath;
			else if (!rootEntity.Facts.ContainsKey(sXPath))
			{
				// Example: "City" becomes "idCity" when idCity's related entity is City.
				foreach(CAttribute att in rootEntity.Attributes.Values)
				{
					if(att.RelatedEntity != null)
					{
						if(att.RelatedEntity.Name == sXPath)
							return att.Name;
					}
				}
			}

			return sXPath;		
		}

		//**************************************************************************
		/// <summary>
		/// Convert a XsdDocument to an xml Document
		/// </summary>
		/// <remarks>
		/// Knows pending Problems
		/// 1. Comparation business key value
		/// </remarks>
		/// <param name="scope">Scope to Iterator</param>
		/// <param name="node">XmlNode Current Root</param>
		/// <param name="sXPath">Context in some Case the entity is a member of Scope</param>
		//**************************************************************************
		public bool browseXsd(BaseEntity baseEnt, IScopeable scope, CEntity rootEntity, XmlNode node, string sXPath, StringBuilder sXml, bool includeFileData)
		{
			//Boolean for SysGenerate
			bool			foundXml				= false;
			// Recursive outbound walk; it returns whether this schema node's subtree wrote data, a
			// default or a nil element. An xs:element opening tag is appended before the children
			// are visited and removed again when nothing was found, so empty complex elements
			// vanish from the output.
			bool			foundDataOntheNodeTree	= false;
			BaseEntity		scopeBaseEnt			= baseEnt;
			CEntity			scopeRootEntity			= rootEntity;
			// Maps a related-entity name to its attribute, so schema names can follow entity
			// names.
			string			newXPath				= GetNewXPath(rootEntity, sXPath);
			object			getXPathValue			= null;
			ScopeItemDefinition itemDef				= null;
			// True when the last path segment carries a predicate, as in "Order.Lines[3]".
			bool			isEntityFromFact		= this.isEntityFromFact(newXPath);
			bool			bIsFile					= IsFile(scopeRootEntity, newXPath, scope, scopeBaseEnt != null);
			bool			bIsImage				= IsImage(scopeRootEntity, newXPath, scope, scopeBaseEnt != null);
			bool			bIsFact					= false;

			//Variable that Indicates if we found xml data and if we used space in the stringbuilder
			bool bXmlFound = true;

			// When the path reaches an entity, the walk continues inside it with an empty path.
			if(newXPath.CompareTo(string.Empty) != 0)
			{
				//Determina si el scope es una entidad o temporal, si es una entidad puede determinar el tipo de dato
				if (scopeBaseEnt == null && !(scope is CAPIScopeContext))
				{
					// Se debe validar que no venga de una entidad
					itemDef						= (ScopeItemDefinition)getItemDefinition(scope, newXPath);
				}

				// Checked before SetVariableValues may reset the path to empty.
				bIsFact							= IsFact(scopeRootEntity, newXPath, itemDef);
				// Reads the value at the path; a non-file entity becomes the new base entity and
				// root metadata.
				SetVariableValues(baseEnt, scope, ref scopeBaseEnt, ref scopeRootEntity, ref newXPath, ref getXPathValue);
			}

			try
			{
				// Nodes with children are containers; leaf schema nodes produce values.
				if(node.HasChildNodes)
				{
					// Only element nodes emit tags; schema, complexType and sequence nodes are
					// just passed through.
					if (node.Name=="xs:element")
					{
						// If branch type Fact
						if (bIsFact == true)
						{
							//Remove Relation If the scope is a Collection
							if(node.Attributes != null &&  node.Attributes["reset"] != null)
							{
								// A reset attribute emits a RemoveRelation directive before the
								// collection, so the output, when read back by
								// fromXmlToEntityWithScopes, clears the relation before the items
								// are re-added.
								sXml.AppendFormat("<RemoveRelation xpath = \"{0}\" />",node.Attributes["name"].Value);
							}
							
							sXml.AppendFormat("<{0}>", node.Attributes["name"].Value);
						}
						//NewFact
						else
						{
							// A missing value gives a bare opening tag, which is removed later if
							// no child writes anything.
							if(getXPathValue ==null)
							{
								sXml.AppendFormat("<{0}>", node.Attributes["name"].Value);
							}
								//If a object exists.
							else
							{
								// An existing entity is tagged with its id, as in <Customer
								// entityName="Customer" key="15">; indexed paths and the first tag
								// of the output carry only key.
								if (scopeBaseEnt != null)
								{
									//Get ID value
									long id				= scopeBaseEnt.getId();
									string idValue		= "";
									//Obtiene el id
									idValue				= id.ToString();
									if (sXml.ToString().Length>0)
									{
										if(isEntityFromFact)
										{
											sXml.AppendFormat("<{0} key=\"{1}\">", node.Attributes["name"].Value, idValue);
										}
										else
										{
											sXml.AppendFormat("<{0} entityName=\"{1}\" key=\"{2}\">", node.Attributes["name"].Value, scopeBaseEnt.getEntityName(), idValue);
										}
									}
									else
									{
										sXml.AppendFormat("<{0} key=\"{1}\">", node.Attributes["name"].Value, idValue);
									}
								}
							}
						}
					}
					
					// Children come from the element's xs:complexType/xs:sequence when there is
					// one; otherwise from the node itself.
					XmlNode nodeChild				= node;
					foreach(XmlNode newNode in node.ChildNodes)
					{
						if(newNode.Name == "xs:complexType")
						{
							foreach(XmlNode nodeComplexType in newNode.ChildNodes)
							{
								if(nodeComplexType.Name == "xs:sequence")
								{
									nodeChild		= nodeComplexType;
								}
							}
						}
					}

					// Only element children are walked.
					if(hasChildNodes(nodeChild))
					{	
						//***** SYSGEN_NESTED_XPATH ******
						foreach (XmlNode newNode in nodeChild.ChildNodes)
						{
							// Comments and whitespace in the schema are skipped.
							if(newNode.NodeType != XmlNodeType.Comment && newNode.NodeType != XmlNodeType.Whitespace)
							{
								// Fact collections emit one element per member.
								if(bIsFact)
								{
									if(newXPath == "")
									{
										newXPath			= newNode.Attributes["name"].Value;
									}
									// The value read for a fact is expected to be a list of
									// entities.
									ArrayList nuObject		= (ArrayList)getXPathValue;
									if (nuObject!=null)
									{
										bool varios			= true;
										bool foundBrowse	= false;
										foreach (BaseEntity item in nuObject)
										{
											//Get Entity name
											string mt		= item.getEntityName();
											//Fact
											if(foundXml == true)
											{
												foundDataOntheNodeTree	= true;
											}
											// When a child schema element is named after the
											// member's entity, it is rendered for that member
											// through an [id=n] path.
											if(mt == newNode.Attributes["name"].Value)
											{
												foundXml	= browseXsd(scopeBaseEnt, scope, scopeRootEntity, newNode, 
												string.Format("{0}[id={1}]", sXPath, item.getId()), sXml, includeFileData);
											}
											else
											{
												// Otherwise, the first time only, the opening tag
												// already written is removed, and each member is
												// written under the parent element's name.
												if(varios)
												{
													//Remove last tag
													sXml.Remove(sXml.ToString().LastIndexOf("<"), (sXml.ToString().LastIndexOf(">") - (sXml.ToString().LastIndexOf("<") -1)));
													varios	= false;
												}
												//SET FLAG TO XML
												bXmlFound			= false;
												// Each member is addressed as "path[id=n]", for
												// example "Lines[id=9]".
												newXPath			= string.Format("{0}[id={1}]", sXPath, item.getId());


												//Mdp: obtiene el XPath como tal
												SetVariableValues(baseEnt, scope, ref scopeBaseEnt, ref scopeRootEntity, ref newXPath, ref getXPathValue);

												// Example: members 4 and 9 give <Lines
												// key="4">…</Lines><Lines key="9">…</Lines>.
												sXml.AppendFormat("<{0} key=\"{1}\">", node.Attributes["name"].Value, item.getId());
												
												foreach(XmlNode newNodeChild in nodeChild.ChildNodes)
												{
													browseXsd(scopeBaseEnt, scope, scopeRootEntity, newNodeChild, newNodeChild.Attributes["name"].Value, sXml, includeFileData);
												}
						
												sXml.AppendFormat("</{0}>", node.Attributes["name"].Value);
												// Reset so the next member is judged on its own
												// output.
												foundXml		= false;
												foundBrowse		= true;
											}
										}
										// Once members were written in per-member form, the
										// remaining schema children are skipped, because they were
										// already rendered inside each member.
										if(foundBrowse)
											break;
									}
								}
								else if(newNode.Name != "xs:attribute")
								{
									// The last path segment, compared below with the child
									// element's name.
									string attNameOnEntity			= "";
									if(newXPath.IndexOf(XPSEP) > 0)
									{
										attNameOnEntity				= newXPath.Substring(newXPath.LastIndexOf(XPSEP) + 1);
									}
									else
									{
										attNameOnEntity				= newXPath;
									}
									// Resolves the entity owning the current path, to check
									// whether the child names the root entity.
									string NodeXpathOne				= BACEntityManagerUtil.convertXPathToMetadata(newXPath);
									CEntity rootEntityOne			= BACEntityManagerUtil.GetEMEntityXPath(scopeRootEntity, NodeXpathOne);

									//The node name is appended to the XPath unless it is the root entity or the current attribute
									if ((node.Name != "xs:schema" && newNode.Attributes.Count > 0)
										|| (node.Name == "xs:schema" && !IsApplicationEntity(rootEntityOne, newNode.Attributes["name"].Value) && attNameOnEntity != newNode.Attributes["name"].Value))
									{
										// The child's name is appended to the path, except at
										// schema level when the child is the root entity itself or
										// the current attribute. For example, a top-level
										// <Customer> element for root Customer keeps the empty
										// path, and its child name then becomes "name".
										foundXml					= browseXsd(scopeBaseEnt, scope, scopeRootEntity, newNode, 
																		string.Format("{0}{1}{2}", newXPath, newXPath.Length > 0 ?  XPSEP : "", newNode.Attributes["name"].Value), sXml, includeFileData);
									}
									else
									{
										// Root entity or current attribute: the path is kept
										// unchanged.
										foundXml					= browseXsd(scopeBaseEnt, scope, scopeRootEntity, newNode, newXPath, sXml, includeFileData);
									}
								}
								// Any child that wrote data marks the whole subtree as found.
								if(foundXml)
								{
									foundDataOntheNodeTree		= foundXml;
								}
							}
						}
					}
					
					// Closes or discards the opening tag, depending on what the children wrote.
					if (node.Name == "xs:element")
					{
						// It branch types Fact
						if(foundDataOntheNodeTree)
						{
							// Some child wrote data, so the element is closed normally.
							sXml.AppendFormat("</{0}>", node.Attributes["name"].Value);
						}
						else
						{
							//** SET DEFAULT ATTRIBUTES in the XSD
							if(node.Attributes["default"] != null)
							{	
								// With no data, an XSD default is written as the element's text.
								sXml.AppendFormat("{0}</{1}>", node.Attributes["default"].Value, node.Attributes["name"].Value);
								foundDataOntheNodeTree	= true;
							}
							else if(node.Attributes["nillable"] != null
								&& (node.Attributes["nillable"].Value.ToUpper() == "TRUE" || node.Attributes["nillable"].Value.ToUpper() == "1"))
							{
								// A nillable element ("true" or "1") is closed empty instead of
								// being removed.
								sXml.AppendFormat("</{0}>", node.Attributes["name"].Value);
								foundDataOntheNodeTree	= true;
							}
							else
							{
								// Otherwise everything from the last "<" to the end is removed,
								// dropping the empty opening tag; after per-member output the data
								// is kept.
								if(bXmlFound)
									sXml.Remove(sXml.ToString().LastIndexOf("<"), (sXml.Length - sXml.ToString().LastIndexOf("<")));
								else
									foundDataOntheNodeTree	= true;
							}
							//** END SET DEFAULT ATTRIBUTES in the XSD								
						}
					}
					// Tells the caller whether this subtree produced anything.
					return foundDataOntheNodeTree;
				}//***** SYSGEN_NESTED_XPATH ******
				else
				{
					// File and image leaves are written from their upload records, and always
					// count as found.
					if(bIsFile)
					{
						appendFileInfo(getXPathValue, node, sXml, includeFileData);
						return true;
					}
					if(bIsImage)
					{
						appendImageInfo(getXPathValue as FileUploadRecord, node, sXml, includeFileData);
						return true;
					}

					// Formats the stored value for output; an empty result means no value.
					string sValue					= formatValueToXml(scopeRootEntity, scope, newXPath, getXPathValue, scopeBaseEnt != null);
					if(sValue.Length > 0)
					{
						// A value gives <name>value</name>.
						sXml.AppendFormat("<{0}>{1}</{0}>", node.Attributes["name"].Value, sValue);
						//  The value Id can be string, the count must be made always
						foundXml				= true;
					}
					else
					{
						//** SET DEFAULT ATTRIBUTES in the XSD
						if (node.Attributes != null && node.Attributes["default"] != null)
						{	
							// With no value, an XSD default is written.
							sXml.AppendFormat("<{0}>{1}</{0}>", node.Attributes["name"].Value, node.Attributes["default"].Value);
							foundXml			= true;
						}
						else if(node.Attributes != null && node.Attributes["nillable"] != null)
						{
							if(node.Attributes["nillable"].Value.ToUpper() == "TRUE" || node.Attributes["nillable"].Value.ToUpper() == "1")
							{
								if(sValue.Length > 0)
								{
									sXml.AppendFormat("<{0}>{1}</{0}>", node.Attributes["name"].Value, sValue);
								}
								else
								{
									// A nillable element with no value is written with nil="true";
									// with neither default nor nillable, nothing is written and
									// false is returned.
									sXml.AppendFormat("<{0} nil=\"true\"></{0}>", node.Attributes["name"].Value);
								}
								foundXml			= true;
							}
						}
						//** END SET DEFAULT ATTRIBUTES in the XSD
					}
				}
			}
			catch (Exception exc)
			{
                // Check if the exception has already the xpath
                if (exc.Message.IndexOf("XPath") < 0)
                {
                    // Like browseXml, only the innermost failure gets the XPath and the resource
                    // message added.
                    string sError = CResources.GetResourceString("CScopesXmlHelper_browseXsdError", "Error extracting data from XSD");
                    throw (new Exception(string.Format("{0}: XPath = {1}.{2}", sError, sXPath, exc.Message)));
                }
                else
                    throw;
			}
			// Value of a leaf that wrote nothing.
			return foundXml;
		}

		private void SetVariableValues(BaseEntity baseEnt, IScopeable scope, ref BaseEntity newBaseEnt,
			ref CEntity newRootEntity, ref string newXPath, ref object getXPathValue)
		{
			// Reads through the original base entity or scope, not through the entity reached
			// earlier.
			getXPathValue								= getXPath(baseEnt, scope, newXPath);
			// File records are values, not entities to descend into.
			if (getXPathValue != null && getXPathValue is BaseEntity && !(getXPathValue is FileUploadRecord))
			{
				newBaseEnt								= (BaseEntity)getXPathValue;
				newRootEntity							= CEntityManager.GetEntity(newBaseEnt.getEntityName());
				newXPath								= string.Empty;
			}
		}

		/// <summary>
		/// Writes a collection of file records. Each record becomes &lt;File
		/// fileName="…"&gt;base64&lt;/File&gt;, or a self-closing File element when there is no
		/// content or includeFileData is false. An empty or missing collection gives a self-closing
		/// element.
		/// </summary>
		private void appendFileInfo(object oColl, XmlNode node, StringBuilder sXml, bool includeFileData)
		{
			if (oColl != null && oColl is ArrayList && ((ArrayList)oColl).Count > 0)
			{
				sXml.AppendFormat("<{0}>", node.Attributes["name"].Value);
				foreach (FileUploadRecord file in (ArrayList)oColl)
				{
					// File names are HTML-encoded for use inside the attribute.
					string fileName						= HttpUtility.HtmlEncode(Convert.ToString(file.getXPath("fileName")));
					if(includeFileData)
					{
						object fileData					= file.getXPath("data");
						// Stored content is a signed byte array and is converted to bytes before
						// base64 encoding.
						if (fileData != null && ((sbyte[])fileData).Length > 0)
						{
						    byte[] dataToAppend         = UtilCommons.ArrayConvertToByte((sbyte[])fileData);
							sXml.AppendFormat("<{0} fileName = \"{1}\">{2}</{0}>", "File", fileName, System.Convert.ToBase64String(dataToAppend));
						}
						else
						{
							sXml.AppendFormat("<{0} fileName = \"{1}\" />", "File", fileName);
						}
					}
					else
					{
						sXml.AppendFormat("<{0} fileName = \"{1}\" />", "File", fileName);
					}
				}
				
				sXml.AppendFormat("</{0}>", node.Attributes["name"].Value);
				return;
			}
			// Reached for null, non-list or empty values.
			sXml.AppendFormat("<{0}/>", node.Attributes["name"].Value);
		}

		/// <summary>
		/// Writes a single image record the same way as appendFileInfo. With includeFileData true
		/// but no content, only the wrapper element is written, with no File child.
		/// </summary>
		private void appendImageInfo(FileUploadRecord image, XmlNode node, StringBuilder sXml, bool includeFileData)
		{
			// A missing image gives a self-closing element.
			if (image != null)
			{
				sXml.AppendFormat("<{0}>", node.Attributes["name"].Value);

				string fileName						= HttpUtility.HtmlEncode(Convert.ToString(image.getXPath("fileName")));
				if(includeFileData)
				{
					object fileData					= image.getXPath("data");
					// Content is written only when it holds at least one byte.
					if (fileData!= null && ((sbyte[])fileData).Length > 0)
					{
						byte[] dataToAppend				= UtilCommons.ArrayConvertToByte((sbyte[])fileData);
						sXml.AppendFormat("<{0} fileName = \"{1}\">{2}</{0}>", "File", fileName, System.Convert.ToBase64String(dataToAppend));
					}
				}
				else
				{
					// Without file data, only the name is written.
					sXml.AppendFormat("<{0} fileName = \"{1}\" />", "File", fileName);
				}
					
				sXml.AppendFormat("</{0}>", node.Attributes["name"].Value);
				return;
			}
			sXml.AppendFormat("<{0}/>", node.Attributes["name"].Value);
		}

		/// <summary>
		/// Turns a stored value into element text. An entity gives its id. Other values are
		/// formatted by the attribute's type: booleans as "1"/"0", dates in XML form, numbers with
		/// "." as the decimal mark, strings as they are (localized through the resource catalog for
		/// NotTableEntity roots). The result is then escaped for XML. Null and DBNull give an empty
		/// string.
		/// </summary>
		private string formatValueToXml(CEntity rootEntity, IScopeable scope, string sXPath, object oValue, bool isBaseEnt)
		{
			//*** Caution when we change the process structure
			//Response value
			try
			{
				string sValue					= "";
				EDataType type					= EDataType.None;

				CAttribute att					= null;

				//Define the Type of attribute
				if (oValue is BaseEntity)
				{
					// Related entities are written as their numeric id.
					sValue						= ((BaseEntity)oValue).getId().ToString();
				}
				else
				{
					ScopeItemDefinition itemDef = null;

					// Scope item definitions are used only for scope-level paths.
					if (!isBaseEnt && !(scope is CAPIScopeContext))
					{
						itemDef					= (ScopeItemDefinition)getItemDefinition(scope, sXPath);
					}

					// A dotted path takes its type from attribute metadata, or from the temporal
					// item's entity after the first segment.
					if(sXPath.IndexOf(XPSEP)>0)
					{
						string newEntityXpath	= sXPath.Substring(sXPath.IndexOf(XPSEP) + 1);
						// A temporal path with a further "." resolves the attribute on the item's
						// entity; otherwise the item definition's type is used.
						if (itemDef != null && itemDef.isTemporalValue())
						{
							//** MODIFY NEW XPATH ***
							if(newEntityXpath.IndexOf(".")>-1)
							{
								rootEntity				= CEntityManager.GetEntity(itemDef.getEntityName());
								string sXPathMeta		= BACEntityManagerUtil.convertXPathToMetadata(newEntityXpath);
								att						= BACEntityManagerUtil.GetEMAttXPath(rootEntity, newEntityXpath);
								type					= att.Type;
							}
							else
							{
								type					= itemDef.getDataType();
							}
						}
						else
						{
							//***** MODIFY NEW XPATH
							CEntity miNuevoEntity		= CEntityManager.GetEntity(rootEntity.Name);
							// Metadata is fetched again by entity name before the attribute is
							// resolved.
							string sXPathMeta			= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
							att							= BACEntityManagerUtil.GetEMAttXPath(miNuevoEntity, sXPathMeta);
							type						= att.Type;
						}
					}
					else
					{
						if (itemDef != null)
						{
							type						= itemDef.getDataType();
						}
						else
						{
							// A single-segment path with no item definition is resolved as an
							// attribute of the root entity.
							CEntity miNuevoEntity		= CEntityManager.GetEntity(rootEntity.Name);
							string sXPathMeta			= BACEntityManagerUtil.convertXPathToMetadata(sXPath);
							att							= BACEntityManagerUtil.GetEMAttXPath(miNuevoEntity, sXPathMeta);
							if (att == null)
							{
								// An unknown attribute produces no text, so browseXsd falls back
								// to a default or nil element.
								return string.Empty;
							}
							type						= att.Type;
						}
					}

					// Null and DBNull leave the text empty.
					if(oValue != null && oValue != DBNull.Value)
					{
						if(type == EDataType.None)
						{
							sValue					= oValue.ToString();
						}
						else 
						{
							switch(type)
							{
								// Booleans are written as "1" or "0", matching what
								// convertToEDataType accepts on the way in.
								case EDataType.Boolean:
									sValue			= Convert.ToBoolean(oValue) ? "1" : "0";
									break;
								case EDataType.DateTime:
								case EDataType.SmallDateTime:
									// Dates are written in XML form with no time-zone conversion.
									sValue			= System.Xml.XmlConvert.ToString(
										Convert.ToDateTime(oValue), XmlDateTimeSerializationMode.Unspecified);
									break;
								// string List
								case EDataType.PredefinedList:
								case EDataType.VarChar:
								case EDataType.MultiLineString:
								case EDataType.List:
								case EDataType.SingleLineString:
								case EDataType.ClearedSingleLineString:
									// NotTableEntity strings are replaced by the catalog's text
									// when available; catalog failures keep the raw value.
									sValue          = oValue.ToString();
                                                                          
                                    // Only gets the string entity
									if (rootEntity.Type == EntityType.NotTableEntity)
									{
										try
										{
											// Looked up by attribute id, the entity's surrogate
											// key value and the raw text.
											sValue	= ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.
												GetStringEntity(att.Id,
												rootEntity.SurrogateKeyValue, sValue);
                                                                                    
										}
										catch
										{
											; // Catalogo vacio o error
										}
									}
									break;
								// Currency is written with exactly the number of decimal digits of
								// the currency culture.
								case EDataType.Currency:
									// currency can has ',' or '.'
									string decimalFormat		= new string('0', PrireNor.WFES.Util.CCulture.CurrencyCulture.NumberFormat.CurrencyDecimalDigits);
									// With 2 digits the format is "0.00", so 1234.5 gives
									// "1234.50" (or "1234,50", which the next step turns into
									// "1234.50").
									sValue				= System.Convert.ToDecimal(oValue).ToString("0."+decimalFormat, PrireNor.WFES.Util.CCulture.CurrencyCulture);
									//Remplazar caracter en caso de que la cultura separa los decimales por el simbolo ",".
									sValue				= sValue.Replace(",", ".");
									break;
								case EDataType.Money:
								case EDataType.Numeric:
									// Money and Numeric use the currency culture, and any ","
									// becomes ".".
									sValue			= Convert.ToDouble(oValue).ToString(PrireNor.WFES.Util.CCulture.CurrencyCulture);
									sValue				= sValue.Replace(",", ".");
									break;
								default:
									sValue			= oValue.ToString();
									break;
							}
						}
					}
				}

				//Only  in  Strings
				if (sValue.IndexOf("&") >= 0 || sValue.IndexOf("<") >= 0 || sValue.IndexOf(">") >= 0 || sValue.IndexOf("'") >= 0 || sValue.IndexOf("\\") >= 0 || sValue.IndexOf("\u0001") >= 0 || sValue.IndexOf("\u0002") >= 0)
				{
					// Backslashes are replaced by the URL-encoded form of a double backslash.
					if (sValue.IndexOf("\\") >= 0)
						sValue						= sValue.Replace("\\", CScopesXmlHelper.EscapedBackSlash);
					// Text already wrapped in CDATA is left as it is; otherwise stray CDATA
					// markers are escaped first and the whole text is converted to XML-safe
					// characters.
					if (!sValue.TrimStart(null).StartsWith("<![CDATA") && !sValue.TrimEnd(null).EndsWith("]]>"))
					{
						// Inner CDATA markers are escaped first so they cannot open or close a
						// section once the text is in the output.
						if (sValue.TrimStart(null).Contains("<![CDATA") || sValue.TrimEnd(null).Contains("]]>"))
						{
							sValue					= sValue.Replace("<![CDATA", "&lt;![CDATA");
							sValue					= sValue.Replace("]]>", "]]&gt;");
						}
							// Converts the remaining special characters into their XML-safe forms.
							sValue					= UtilCommons.ToXmlChars(sValue, true);
					}
				}
				//Return value
				return sValue;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// True when the last segment has a predicate: "Order.Lines[3]" and "Lines[id=4]" are true,
		/// "Order.Lines" is false.
		/// </summary>
		private bool isEntityFromFact(string sXPath)
		{
			bool isEntityFromFact			= false;
			string[] palNodes				= sXPath.Split('.');
			// For multi-segment paths, only the last segment is checked.
			if(palNodes.Length >= 2)
			{
				if(palNodes[palNodes.Length - 1].IndexOf("[") >= 0)
				{	
					isEntityFromFact		= true;
				}
			}
			//Base entity
			else if(palNodes.Length == 1)
			{
				if(palNodes[0].IndexOf("[") >= 0)
				{	
					isEntityFromFact		= true;
				}
			}
			return isEntityFromFact;
		}

		/// <summary>
		/// Each child element is one file: its base64 text is decoded (empty text gives zero
		/// bytes), size-checked, and stored as a new upload record with its fileName attribute.
		/// </summary>
		private void uploadFile(BaseEntity baseEnt, IScopeable scope, XmlNode nod, string sXPath)
		{
			if(hasChildNodes(nod))
			{
				foreach(XmlNode childNode in nod.ChildNodes)
				{
					byte[] buff				= new byte[0];
					
					if(childNode.InnerText.ToCharArray().Length > 0)
						buff				= System.Convert.FromBase64CharArray(childNode.InnerText.ToCharArray(),0,childNode.InnerText.Length);
					// The check runs before the relation is added, so an oversized file aborts
					// before a record is created.
					ValidateUploadFileSize(buff);
					// Every child adds a new upload record at sXPath, so several files append
					// several records.
					BaseEntity newUploadedFile		= (BaseEntity)((FileUploadRecord)addRelation(baseEnt, scope, sXPath));
					newUploadedFile.setXPath("fileName", childNode.Attributes["fileName"].Value);
					newUploadedFile.setXPath("data", UtilCommons.ArrayConvertToSByte(buff));
				}
			}
		}

		/// <summary>
		/// Each child writes fileName and data at the same path, so with several children the last
		/// one wins.
		/// </summary>
		private void uploadImage(BaseEntity baseEnt, IScopeable scope, XmlNode nod, string sXPath)
		{
			if(hasChildNodes(nod))
			{
				foreach(XmlNode childNode in nod.ChildNodes)
				{
					// The child's base64 text is decoded into raw bytes.
					byte[] buff				= System.Convert.FromBase64CharArray(childNode.InnerText.ToCharArray(),0,childNode.InnerText.Length);
					ValidateUploadFileSize(buff);
					setXPath(baseEnt, scope, sXPath + ".fileName", childNode.Attributes["fileName"].Value);
					setXPath(baseEnt, scope, sXPath + ".data", UtilCommons.ArrayConvertToSByte(buff));
				}
			}
		}

		/// <summary>
		/// The limit is the UploadMaxFileSize setting, in bytes, or 1048576 bytes when the setting
		/// is absent. Example: a 2,000,000-byte upload with no setting throws.
		/// </summary>
		private void ValidateUploadFileSize(byte[] buff)
		{
			// A configured limit replaces the built-in one entirely.
			if (CSettingsFactory.Settings["UploadMaxFileSize"] != null)
			{
				if (buff.Length > Convert.ToInt32(CSettingsFactory.Settings["UploadMaxFileSize"]))
				{
					string sDetails = string.Format("File size exceeds the limit of {0} bytes", CSettingsFactory.Settings["UploadMaxFileSize"]);
					throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", sDetails));
				}
			}
			else if (buff.Length > 1048576)
			{
				// The message reports the built-in limit.
				string sDetails = string.Format("File size exceeds the limit of {0} bytes", "1048576");
				throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", sDetails));
			}
		}

		/// <summary>
		/// Reads the attribute under either of the two names, as with "XPath" or "xpath". An empty
		/// result counts as missing and throws XmlDataException.
		/// </summary>
		private string GetAttributeValue(XmlNode node, string key, string secondKey)
		{
			// The lookup of the two names is done by UtilCommons; only its result is checked here.
			string result = UtilCommons.GetXmlNodeAttributeValue(node, key, secondKey);
			if (result != string.Empty)
				return result;
			else
			{
				string sValue = string.Format(CResources.GetResourceString("CScopesXmlHelper_XmlAttributeNotFound", "XML Attribute {0} was not found."), key);
				throw new XmlDataException(PrireNor.Defs.BaseApplicationException.ENumberError.e824, sValue);
			}
		}

		//**************************************************************************
		/// <summary>
		/// Convert Node value depending on the entity
		/// </summary>
		/// <param name="node">XmlNode</param>
		/// <param name="sXPath">XPath</param>
		//**************************************************************************
		private object getFileValue(XmlNode node, string sXPath)
		{
			// Inside a file record, "fileName" returns the text as it is; any other path is
			// treated as base64 content.
			if(sXPath.Equals("fileName"))
			{
				return node.InnerText;
			}
			// The decoded content is size-checked and returned as a signed byte array, the form
			// the record stores.
			byte[] buff				= System.Convert.FromBase64CharArray(node.InnerText.ToCharArray(),0,node.InnerText.Length);
			ValidateUploadFileSize(buff);
			return UtilCommons.ArrayConvertToSByte(buff);
		}
	}
}
