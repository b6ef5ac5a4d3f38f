/*
 * Exposes static XML-in, XML-out operations over workflow cases and entities: reading case or
 * work-item scope data, evaluating XPaths against a scope, saving entity trees, creating users,
 * reading logs and cleaning test data. Requests arrive as strings or XmlDocuments rooted at
 * PrireNorWSParam. Responses are either wrapped in PrireNorWSResponse or produced by the shared
 * CSOALogger's ToXml. GetScope finds a case or work-item scope from a CaseInfo node. The save path
 * rebuilds a separate request document for each entity before handing it to CScopesXmlHelper.
 * Several lookups use AdmonCredential, which is loaded once and kept in a static field shared by
 * all calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Xml;

using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Cache;
using PrireNor.Log;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using PrireNor.SOA.ExceptionManagement;
using PrireNor.WFES;
using PrireNor.WFES.DA;

using Prirenor.DA.Defs;
using Prirenor.Interfaces.Licensing;
using Prirenor.MD.Services.Organizations;
using Prirenor.UtilCommon;
using Prirenor.Injection;

using PrireNor.Organization;
using PrireNor.EntityManager.Entities;
using PrireNor.Authentication.Service;
using PrireNor.Defs.BL;
using Prirenor.BusinessEntities.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.SOA.EntityManager
{
  public class CEntityXmlWrapper
  {
    /// <summary>
    /// Cached credential; null until AdmonCredential is first read.
    /// </summary>
    private static CCredential _admonCredential;

    private static CCredential AdmonCredential
    {
      get
      {
        // Loads the credential from the authentication service on first access and reuses it
        // afterwards. If the loaded object is not a CCredential, the as-cast yields null and the
        // load is attempted again on the next access.
        return _admonCredential ?? (_admonCredential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadAdmonCredential() as CCredential);
      }
    }

    public CEntityXmlWrapper()
    {
    }

    /// <summary>
    /// Parses both strings into XML, treating an empty schema string as no schema (null), and
    /// returns the entity manager's result document serialized as text.
    /// </summary>
    public static string GetEntities(string sentitiesInfo, string sSchema)
    {
      XmlDocument xmlEntitiesInfo = UtilCommons.ToXmlDocument(sentitiesInfo);
      XmlDocument xmlSchema = UtilCommons.IsEmpty(sSchema) ? null : UtilCommons.ToXmlDocument(sSchema);
      return CEntityManager.GetEntities(xmlEntitiesInfo, xmlSchema).OuterXml;
    }

    /// <summary>
    /// GetScopeEntities: returns an xml document with scope information for the specified case.
    /// </summary>
    /// <param name="idCase">Case identifier</param>    
    /// <param name="xsd">XML Schema object to reference. Only attributes specified on the schema are retrieved.</param>
    /// <returns> 
    /// XmlDocument Result Information
    /// </returns>
    public static XmlDocument GetScopeEntities(int idCase, bool includeFileData, XmlDocument xsd)
    {
      // Loads the process with a null credential, then serializes its case-level scope together
      // with the process's application entity. The xsd limits which attributes appear, and
      // includeFileData is passed straight through.
      CProcess process = CProcessManager.getProcessInstance(null, idCase);

      object response = new WFES.Interfaces.CScopesXmlHelper().toXml("", process.caseScope, process.ApplicationEntity, xsd, null, includeFileData);

      // toXml returns an object. Only an XmlNode result is accepted, and it is then cast to
      // XmlDocument, so it must be a whole document.
      if((response is XmlNode))
      {
        XmlDocument xmlResponse = (XmlDocument)(response);
        // Wraps the existing content in a PrireNorWSResponse root by rewriting InnerXml; for
        // example, content <Case/> becomes <PrireNorWSResponse><Case/></PrireNorWSResponse>.
        xmlResponse.InnerXml = string.Format("<PrireNorWSResponse>{0}</PrireNorWSResponse>", xmlResponse.InnerXml);
        return xmlResponse;
      }
      else
      {
          throw new SOAException(BaseApplicationException.ENumberError.soa_invalid_String_XmlException,
              Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_InvalidXml", "Invalid XML"));
      }
    }

    /// <summary>
    /// Same output shape as GetScopeEntities, but uses the work item's own scope instead of the
    /// case scope. It first reads the work-item row to learn which case and task the work item
    /// belongs to.
    /// </summary>
    public static XmlDocument GetWIScopeEntities(long idWorkitem, bool includeFileData, XmlDocument xsd)
    {
      PrireNor.WFES.Interfaces.CScopesXmlHelper scopeHelpers = new WFES.Interfaces.CScopesXmlHelper();
      IScopeable tmpScope = null;
      CEntity entity = null;

      //We search the workitem in the DB.
      DataTable tmp = new CWorkItemManagerDA().getWorkItemById(idWorkitem);

      // A missing or empty result table and a work item the workflow manager cannot return both
      // end in the same SOAException naming the id.
      if( tmp != null && tmp.Rows.Count > 0)
      {            
          // Load the acorrect case
          CWorkItem wi = CWorkflowManager.WfManager.getWorkItem(AdmonCredential,
              Convert.ToInt32(tmp.Rows[0]["idCase"]), Convert.ToInt32(tmp.Rows[0]["idTask"]));

         if(wi != null)
          {
              // The work item is fetched by the case and task from the first row, using
              // AdmonCredential. Scope is reached through the concrete CAPIWorkItemBase, so
              // APIWorkItem must be of that type.
              tmpScope = ((PrireNor.WFES.CAPIWorkItemBase)wi.APIWorkItem).Scope;
              entity=wi.Process.ApplicationEntity;
          }
          else
          {
              String erromsg = String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_IdWorkItemNotFound", "IdWorkItem {0} was not found on application"), idWorkitem.ToString());
              throw new PrireNor.SOA.ExceptionManagement.SOAException(PrireNor.Defs.BaseApplicationException.ENumberError.soa_couldnt_instantiate_CEntityFactory, erromsg);
          }
      }
      else
      {
          String erromsg = string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_IdWorkItemNotFound", "IdWorkItem {0} was not found on application"), idWorkitem.ToString());
          throw new PrireNor.SOA.ExceptionManagement.SOAException(PrireNor.Defs.BaseApplicationException.ENumberError.soa_couldnt_instantiate_CEntityFactory, erromsg);
      }

      // Only reached with both tmpScope and entity set, since every other branch throws.
      object response = scopeHelpers.toXml("", tmpScope, entity, xsd, null, includeFileData);

      if((response is XmlNode))
      {
        XmlDocument xmlResponse = (XmlDocument)(response);
        xmlResponse.InnerXml = string.Format("<PrireNorWSResponse>{0}</PrireNorWSResponse>", xmlResponse.InnerXml);
        return xmlResponse;
      }
      else
      {
          throw new SOAException(BaseApplicationException.ENumberError.soa_invalid_String_XmlException,
              Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_InvalidXml", "Invalid XML"));
      }
    }

    /// <summary>
    /// Evaluates each XPath listed under PrireNorWSParam/XPaths against the scope resolved from
    /// PrireNorWSParam/CaseInfo. It returns one response child per XPath: an XPath element holding
    /// the value, or an Error element when evaluation failed.
    /// </summary>
    public static XmlDocument GetCaseDataUsingXPath(XmlDocument xml)
    {
      XmlDocument xmlResponse = GetRootNode();
      XmlNode responseNode = xmlResponse.SelectSingleNode("PrireNorWSResponse");

      CEntity internalEntity;
      // internalEntity is the case's application entity and is used below only to find the
      // attribute's data type. When CaseInfo is absent GetScope returns null, so calling getXPath
      // on it throws inside the per-XPath try and each XPath gets an Error entry.
      IScopeable entityOrScope = GetScope(xml, out internalEntity);

      XmlNode requestParamNode = xml.SelectSingleNode("PrireNorWSParam/XPaths");

      if (requestParamNode != null)
      {
        string xpath = "";
        XmlNode responseXPathNode;
        CAttribute attribute=null;
        //foreach entities to be created            
        foreach (XmlNode entityXPathNode in requestParamNode.ChildNodes)
        {
          // Child nodes without an XPath attribute are skipped and produce no response entry. This
          // includes text and comment nodes, whose Attributes is null.
          if (entityXPathNode.Attributes != null && entityXPathNode.Attributes["XPath"] != null)
          {
            responseXPathNode = BuildXPathNode(xmlResponse);
            xpath = entityXPathNode.Attributes["XPath"].Value.ToString();
            try
            {
              //Obtain xpath value
              object oValue = ((IXPathable)entityOrScope).getXPath(xpath);
              // The type lookup is best effort: any failure is swallowed. In that case attribute
              // keeps its value from an earlier XPath in this loop, or null for the first one.
              try
              {

                  string metaDataXPath = "";
                  metaDataXPath = BACEntityManagerUtil.convertXPathToMetadata(xpath);
                  attribute = BACEntityManagerUtil.GetEMAttXPath(internalEntity, metaDataXPath);
              }catch{}
              // Any non-list result, including null, is written as a single value. SetXmlValue
              // writes nothing for null, which leaves an empty XPath element.
              if (!(oValue is ArrayList) || oValue == null)
              {
                // Without a known attribute the value is treated as Object, which falls to the
                // plain ToString branch unless the value is a FileUploadRecord.
                EDataType type = (attribute != null)?attribute.Type:EDataType.Object;

                SetXmlValue(oValue, responseXPathNode, type, xmlResponse);
              }
              else
              {
                // A list result becomes an Items element with one Item child per list element.
                XmlElement element = xmlResponse.CreateElement("Items");

                XmlElement subitem;
                XmlAttribute keyAttr;
                XmlAttribute filenameAttr;
                int cont = 1;
                foreach (object aux in (ArrayList)oValue)
                {
                    subitem = xmlResponse.CreateElement("Item");
                                                       
                  //Test to know if the returned object is an entity
                  if (aux is BaseEntity)
                  {
                          // Entities contribute only their id, as an Id attribute, not their
                          // content.
                          keyAttr = xmlResponse.CreateAttribute("Id");
                          keyAttr.Value = ((BaseEntity)aux).id.ToString();
                          subitem.Attributes.Append(keyAttr);                  
                  }
                  // File records get a FileName attribute and their data as Base64 text. The data
                  // is read through getXPath as sbyte[] and converted to bytes first.
                  if (aux is FileUploadRecord)
                  {
                    filenameAttr = xmlResponse.CreateAttribute("FileName");
                    filenameAttr.Value = Convert.ToString(((BaseEntity)((FileUploadRecord)aux)).getXPath("fileName"));
                              
                    byte[] fileBytes = UtilCommons.ArrayConvertToByte(
                         (sbyte[]) ( ((BaseEntity)((FileUploadRecord)aux)).getXPath("data")));

                    
                    subitem.Attributes.Append(filenameAttr);      

                    subitem.InnerText = Convert.ToBase64String(fileBytes);
                  }
                  else if (!(aux is BaseEntity))
                  {
                    // Other items, such as scalars, are formatted using the attribute type
                    // resolved for the whole XPath.
                    EDataType type = (attribute != null) ? attribute.Type : EDataType.Object;

                    SetXmlValue(aux, subitem, type, xmlResponse);
                  }

                  element.AppendChild(subitem);
                  cont++;
                }

                // An empty list leaves the XPath element with no Items child.
                if (element.HasChildNodes)
                {                  
                  responseXPathNode.AppendChild(element);
                }
              }
            }
            catch (Exception e)
            {
              //If an error happens then the error is returned 
              XmlNode errorNode = BuildErrorNode(xmlResponse);

              // The whole XPath entry is replaced by an Error node with code 1. When an inner
              // exception exists, its message overrides the outer one.
              errorNode.SelectSingleNode("ErrorCode").InnerText = "1";
              errorNode.SelectSingleNode("ErrorMessage").InnerText = e.Message;
                            
              if (e.InnerException != null)
              {
                errorNode.SelectSingleNode("ErrorMessage").InnerText = e.InnerException.Message;
              }

              responseXPathNode = errorNode;
            }
             
            // Both XPath and Error nodes carry an XPath attribute, created empty by their
            // builders, so this lookup always finds it and echoes the requested path.
            responseXPathNode.Attributes["XPath"].Value = xpath;
            responseNode.AppendChild(responseXPathNode);
          }

        }

      }
      else
      {
        // A request with no XPaths node fails as a whole instead of returning per-path errors.
        String erromsg = string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_XPathNotFound", "Path '{0}' node was not found on request XML"), "PrireNorWSParam/XPaths");

        throw new SOAException(BaseApplicationException.ENumberError.soa_invalid_String_XmlException, erromsg);
      }

      return xmlResponse;
    }

    public static string GetEntitySchema(string entityName)
    {
      XmlDocument xml = new XmlDocument();

      try
      {
        // initCache and destroyCache bracket the schema build. The finally ensures destroyCache
        // runs even when GetEntity or GetXmlSchema throws; in that case the exception still
        // propagates.
        CCacheWrapper.initCache();

        xml = CEntityManager.GetEntity(entityName).GetXmlSchema(true, true, null);

      }
      finally
      {
        CCacheWrapper.destroyCache();
      }

      return xml.OuterXml;
    }

    public static XmlDocument SaveEntity(string entityInfo, object oKey)
    {
      XmlDocument xmlEntities = new XmlDocument();
      // Setting XmlResolver to null before LoadXml stops the parser from fetching external DTDs or
      // entities referenced by the input. oKey is forwarded with user and work-item ids of -1.
      xmlEntities.XmlResolver = null;
      xmlEntities.LoadXml(entityInfo);
      return SaveEntitiesFromXmlWithScope(xmlEntities, oKey, -1,-1);
    }

    /// <summary>
    /// Text variant: parses the same way and returns the logger's result document as a string, with
    /// no key.
    /// </summary>
    public static string SaveEntity(string sEntityInfo)
    {
      XmlDocument xmlEntities = new XmlDocument();
      xmlEntities.XmlResolver = null;
      xmlEntities.LoadXml(sEntityInfo);
      return SaveEntitiesFromXmlWithScope(xmlEntities).OuterXml;
    }

    /// <summary>
    /// CreateUser : Create PrireNor User from XML information
    /// </summary>
    /// <param name="sUserInfo">String XML containing users information</param>
    /// <returns>String XML containing result of user creation</returns>
    public static string CreateUser(string sUserInfo)
    {
      // The user payload is parsed with external resolution turned off, then each user under
      // PrireNorWSParam/Entities is processed by CreateUserFromXml.
      XmlDocument xDocUserInfo = new XmlDocument();
      xDocUserInfo.XmlResolver = null;
      xDocUserInfo.LoadXml(sUserInfo);
      return CreateUserFromXml(xDocUserInfo).OuterXml;
    }

    public static XmlDocument cleanTestData(XmlDocument testCaseInfo)
    {
      // idCase stays 0 when /PrireNorWSParam/idTestCase is missing or empty, and 0 is passed on as
      // is. A non-numeric id, or any failure in CleanTestData, is returned as an error document
      // rather than thrown.
      int idCase = 0;
      try
      {
        string id = UtilCommons.GetParamFromXml(testCaseInfo,"/PrireNorWSParam/idTestCase",false,string.Empty);
        if (id.Length != 0)
        {
          idCase = Convert.ToInt32(id);
        }
        return CEntityManager.CleanTestData(idCase);
      }
      catch (Exception e)
      {
        return UtilServer.BuildErrorXml(e);
      }
    }

    public static XmlDocument getCaseLog(XmlDocument caseInfo)
    {
      // Same pattern: a missing idCase becomes 0. Any exception, including one from a non-numeric
      // id, is turned into an error document by UtilServer.BuildErrorXml.
      int idCase = 0;

      try
      {
        string id = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase", false, string.Empty);
        if (id.Length != 0)
        {
          idCase = Convert.ToInt32(id);
        }
        return CLogManager.getExtendedLog(idCase);
      }
      catch (Exception e)
      {
        return UtilServer.BuildErrorXml(e);
      }
    }

    public static XmlDocument getEntityFormLog(XmlDocument caseInfo)
    {
      // idCase, idTask and idWorkItem are each optional and default to 0; idWorkItem is parsed as
      // a 64-bit value. The arguments are passed to GetXPathLog in the order case, work item,
      // task.
      int idCase = 0;
      int idTask = 0;
      long idWorkitem = 0;

      try
      {
        string sIdCase = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase", false, string.Empty);
        string sIdTask = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idTask", false, string.Empty);
        string sIdWorkitem = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idWorkItem", false, string.Empty);
        if (sIdCase.Length != 0)
        {
          idCase = Convert.ToInt32(sIdCase);
        }
        if (sIdTask.Length != 0)
        {
          idTask = Convert.ToInt32(sIdTask);
        }
        if (sIdWorkitem.Length != 0)
        {
          idWorkitem = Convert.ToInt64(sIdWorkitem);
        }
        
        return CEntityManager.GetXPathLog(idCase,idWorkitem, idTask, true);
      }
      catch (Exception e)
      {
          return UtilServer.BuildErrorXml(e);
      }
    }

    /// <summary>
    /// Reads the same three optional ids as getEntityFormLog and makes the identical GetXPathLog
    /// call, with the final argument true.
    /// </summary>
    public static XmlDocument getEntityLog(XmlDocument caseInfo)
    {
      int idCase = 0;
      int idTask = 0;
      long idWorkitem = 0;

      try
      {
        string sIdCase = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase", false, string.Empty);
        string sIdTask = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idTask", false, string.Empty);
        string sIdWorkitem = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idWorkItem", false, string.Empty);
        if (sIdCase.Length != 0)
        {
          idCase = Convert.ToInt32(sIdCase);
        }
        if (sIdTask.Length != 0)
        {
          idTask = Convert.ToInt32(sIdTask);
        }
        if (sIdWorkitem.Length != 0)
        {
          idWorkitem = Convert.ToInt64(sIdWorkitem);
        }


        return CEntityManager.GetXPathLog(idCase, idWorkitem, idTask, true);
      }
      catch (Exception e)
      {
        return UtilServer.BuildErrorXml(e);
      }
    }

    /// <summary>
    /// Pass-through to CEntityManager with no error handling, so exceptions reach the caller.
    /// </summary>
    public static void ReplicateEntity(string entityName)
    {
      CEntityManager.ReplicateEntity(entityName);
    }

    /// <summary>
    /// Pass-through; exceptions propagate to the caller.
    /// </summary>
    public static void ReplicateAll()
    {
      CEntityManager.ReplicateAll();
    }

    #region Private methods

    /// <summary>
    /// Writes a single value into the response node according to the attribute type; a null value
    /// writes nothing.
    /// </summary>
    private static void SetXmlValue(object oValue, XmlNode responseXPathNode, EDataType type, XmlDocument xml)
    {
      if (oValue != null)
      {
        // Image and Text values are written as a CDATA section instead of escaped inner text.
        if ((type == EDataType.Image) || (type == EDataType.Text))
        {
          XmlCDataSection memoCData = xml.CreateCDataSection(Convert.ToString(oValue));
          responseXPathNode.AppendChild(memoCData);
        }
        else if ((type == EDataType.DateTime) || (type == EDataType.DateTimeWithOutTime))
        {
          // Dates are written with XmlConvert in Unspecified mode, which produces ISO 8601 text
          // with no time-zone conversion or offset.
          responseXPathNode.InnerText =
            System.Xml.XmlConvert.ToString(Convert.ToDateTime(oValue), XmlDateTimeSerializationMode.Unspecified);
        }
        else
        {
          // File records under other types are emitted as Base64 of their data bytes, the same
          // encoding used for list items.
          if (oValue is FileUploadRecord)
          {
            byte[] fileBytes = UtilCommons.ArrayConvertToByte(
                 (sbyte[])(((BaseEntity)((FileUploadRecord)oValue)).getXPath("data")));
                                                            
            responseXPathNode.InnerText = Convert.ToBase64String(fileBytes);
          }
          else
          {
            responseXPathNode.InnerText = Convert.ToString(oValue);
          }            
        }
      }
    }

    /// <summary>
    /// Builds the error base node.
    /// </summary>
    /// <param name="xml">The xml.</param>
    private static XmlElement BuildErrorNode(XmlDocument xml)
    {
      // The node is created but not attached. Callers fill ErrorCode and ErrorMessage, set the
      // XPath attribute, and append the node.
      XmlElement errorNode = xml.CreateElement("Error");
      XmlElement nodeCode = xml.CreateElement("ErrorCode");
      XmlElement nodeMsg = xml.CreateElement("ErrorMessage");
      XmlAttribute attribute = xml.CreateAttribute("XPath");

      errorNode.Attributes.Append(attribute);
      errorNode.AppendChild(nodeCode);
      errorNode.AppendChild(nodeMsg);

      return errorNode;
    }

    /// <summary>
    /// Builds the XPath base node.
    /// </summary>
    /// <param name="xml">The xml.</param>
    private static XmlElement BuildXPathNode(XmlDocument xml)
    {
      // Unattached XPath element with an empty XPath attribute, filled in by
      // GetCaseDataUsingXPath.
      XmlElement node = xml.CreateElement("XPath");
      XmlAttribute attribute = xml.CreateAttribute("XPath");

      node.Attributes.Append(attribute);
      return node;
    }

    /// <summary>
    /// Creates the root node for the xml to be returned
    /// </summary>
    private static XmlDocument GetRootNode()
    {
      // A fresh document is created on every call, so responses never share nodes.
      XmlDocument xml = new XmlDocument();
      string rootNode = "<PrireNorWSResponse></PrireNorWSResponse>";
      xml.LoadXml(rootNode);
      return xml;
    }

    /// <summary>
    /// Gets scope or entity from PrireNorWSParam Node
    /// </summary>
    private static IScopeable GetScope(XmlDocument xml, out CEntity contextEntity)
    {
      // Resolution order: IdWorkItem wins; otherwise IdCase, or else CaseNumber converted to a
      // case id; then IdTask, or else TaskName converted to a task id. With a task, the work
      // item's scope is returned; without one, the case scope. When CaseInfo is absent, returns
      // null and leaves contextEntity null.
      String caseNumber;
      String idCase = "";
      String idTask = "";

      contextEntity = null;

      XmlNode caseInformation = xml.SelectSingleNode("PrireNorWSParam/CaseInfo");

      if (caseInformation != null)
      {
        if (caseInformation.SelectSingleNode("IdWorkItem") != null)
        {
          //consultamos el workitem en la base de datos.
          string wiStrId = caseInformation.SelectSingleNode("IdWorkItem").InnerText;
          // A non-numeric IdWorkItem makes Convert.ToInt64 throw a FormatException, which reaches
          // the caller.
          DataTable tmp = new CWorkItemManagerDA().getWorkItemById(Convert.ToInt64(wiStrId));

          if (tmp != null && tmp.Rows.Count > 0)
          {
              // Load the acorrect case
              CWorkItem wi = CWorkflowManager.WfManager.getWorkItem(AdmonCredential,
                  Convert.ToInt32(tmp.Rows[0]["idCase"]), Convert.ToInt32(tmp.Rows[0]["idTask"]));

              // The case and task come from the work-item row, and the work item is then fetched
              // by that pair.
              contextEntity = wi.Process.ApplicationEntity;
            return ((PrireNor.WFES.CAPIWorkItemBase)wi.APIWorkItem).Scope;
          }
          else
          {
            String erromsg = string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_IdWorkItemNotFound", "IdWorkItem {0} was not found on application"), wiStrId.ToString());
            throw new PrireNor.SOA.ExceptionManagement.SOAException(PrireNor.Defs.BaseApplicationException.ENumberError.soa_couldnt_instantiate_CEntityFactory, erromsg);
          }
        }
        else
        {
          if (caseInformation.SelectSingleNode("IdCase") != null)
          {
            idCase = caseInformation.SelectSingleNode("IdCase").InnerText;
          }
          else
          {
            if (caseInformation.SelectSingleNode("CaseNumber") != null)
            {
              caseNumber = caseInformation.SelectSingleNode("CaseNumber").InnerText;
              // CaseNumber is translated to the numeric case id through the workflow manager,
              // using AdmonCredential.
              idCase = CWorkflowManager.WfManager.getProcessId(AdmonCredential, caseNumber).ToString();
            }
          }

          // idCase stays empty when neither IdCase nor CaseNumber is present, which ends in the
          // IdCaseRequired error.
          if (idCase.Length > 0)
          {
              CProcess process = CProcessManager.getProcessInstance(AdmonCredential, Convert.ToInt32(idCase));
              
            if (caseInformation.SelectSingleNode("IdTask") != null)
            {
              idTask = caseInformation.SelectSingleNode("IdTask").InnerText;
            }
            else
            {
              if (caseInformation.SelectSingleNode("TaskName") != null)
              {
                string taskName = caseInformation.SelectSingleNode("TaskName").InnerText;
                // A task name is mapped to its id through the process definition.
                idTask = process.ProcessDefinition.getTaskId(taskName).ToString();
              }
            }

            if (idTask.Length > 0)
            {
              CWorkItem wi = CWorkflowManager.WfManager.getWorkItem(AdmonCredential, Convert.ToInt32(idCase), Convert.ToInt32(idTask));

              if (wi != null)
              {
                  contextEntity = wi.Process.ApplicationEntity;
                return ((PrireNor.WFES.CAPIWorkItemBase)wi.APIWorkItem).Scope;
              }
              else
              {
                  throw new SOAException(BaseApplicationException.ENumberError.soa_couldnt_instantiate_CEntityFactory,
                      Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_NullWorkItem", "WorkItem is null"));
              }
            }
            else
            {
              // No task given: the case-level scope and its application entity are used.
              contextEntity = process.ApplicationEntity;
              return process.caseScope;
            }
          }
          else
          {
              throw new SOAException(BaseApplicationException.ENumberError.soa_couldnt_instantiate_CEntityFactory,
                  Prirenor.UtilCommon.CResources.GetResourceString("CEntityXmlWrapper_IdCaseRequired", "IdCase or CaseNumber is needed to perform the operation"));
          }
        }
      }

      // Reached only when CaseInfo is missing.
      return null;
    }

    private static XmlDocument SaveEntitiesFromXmlWithScope(XmlNode xmlEntities, object oKey, int iUserId, long idWorkitem)
    {
      String sCase = String.Empty;
      String idtask = String.Empty;
      String xpath = String.Empty;

      CProcess process = null;
      CWorkItem wi = null;

      // slog collects the per-entity error messages and produces the result document. logger is
      // its ErrorLogger; it holds the path and attribute messages read when building an error, and
      // it is reset in the finally block.
      CSOALogger slog = CSOALogger.getSOALogger();
      CSOALogger logger = slog.ErrorLogger;
      try
      {
        // The request must contain /PrireNorWSParam/Entities; without it, node is null and the
        // Attributes access throws, after which the finally block still runs.
        XmlNode node = xmlEntities.SelectSingleNode("/PrireNorWSParam/Entities");

        // These are the defaults for every child: case id, source XPath and task id. Each is
        // accepted in either attribute spelling, and the lowercase-first spelling wins when both
        // are present.
        if (node.Attributes != null)
        {
          if (node.Attributes["idCase"] != null)
          {
            sCase = node.Attributes["idCase"].Value;
          }
          else if (node.Attributes["IdCase"] != null)
          {
            sCase = node.Attributes["IdCase"].Value;
          }
          
          if (node.Attributes["xPath"] != null)
          {
            xpath = node.Attributes["xPath"].Value;
          }
          else if (node.Attributes["XPath"] != null)
          {
            xpath = node.Attributes["XPath"].Value;
          }

          if (node.Attributes["idTask"] != null)
          {
            idtask = node.Attributes["idTask"].Value;
          }
          else if (node.Attributes["IdTask"] != null)
          {
            idtask = node.Attributes["IdTask"].Value;
          }

        }

        // Each child entity is saved separately, so a failure on one child is logged and the
        // remaining children continue.
        foreach (XmlNode entity in node.ChildNodes)
        {
          if (!(entity is XmlDeclaration) && !(entity is XmlComment))
          {
            // Per-entity idCase and idTask values override the defaults read from Entities.
            string sCaseAux = sCase;
            string idtaskAux = idtask;

            if (entity.Attributes != null)
            {
              if (entity.Attributes["idCase"] != null)
              {
                sCaseAux = entity.Attributes["idCase"].Value;
              }
              else if (entity.Attributes["IdCase"] != null)
              {
                sCaseAux = entity.Attributes["IdCase"].Value;
              }

              if (entity.Attributes["idTask"] != null)
              {
                idtaskAux = entity.Attributes["idTask"].Value;
              }
              else if (entity.Attributes["IdTask"] != null)
              {
                idtaskAux = entity.Attributes["IdTask"].Value;
              }

            }

            if (sCaseAux != string.Empty)
            {
                try
              {
                CEntity contextEntity = null;
                // Each entity is rebuilt into its own PrireNorWSParam/Entities document for the
                // scope helper.
                XmlDocument xmlWorkEntities = new XmlDocument();

                string xpathSrcAux = xpath;

                XmlElement root = xmlWorkEntities.CreateElement("PrireNorWSParam");
                XmlElement currentNode = xmlWorkEntities.CreateElement("Entities");

                root.AppendChild(currentNode);
                xmlWorkEntities.AppendChild(root);

                // A non-numeric case id throws here and is recorded as an entity error by the
                // catch below.
                int iCase=Convert.ToInt32(sCaseAux);

                // With no task, the case scope is the save target and process is set. With a task,
                // process is cleared so the later branch uses the work item's scope. Both lookups
                // pass a null credential.
                if(idtaskAux == String.Empty)
                {
                    process = CProcessManager.getProcessInstance(null,iCase);
                    contextEntity = process.ApplicationEntity;
                }
                else
                {
                    process = null;
                    wi = CWorkflowManager.WfManager.getWorkItem(null,iCase, Convert.ToInt32(idtaskAux));
                    contextEntity = wi.Process.ApplicationEntity;
                }

 
                //getting XML information
                if (entity.Name != "AddRelation" && entity.Name != "RemoveRelation" && 
                  entity.Name != "UpdateRelation" && entity.Name != "XPath")
                {
                  // For ordinary entity nodes, an XPath attribute on the entity replaces the
                  // default from Entities. Relation operations and XPath nodes always keep the
                  // default.
                  if (entity.Attributes["xPath"] != null)
                  {
                    xpathSrcAux = entity.Attributes["xPath"].Value;
                  }
                  else if (entity.Attributes["XPath"] != null)
                  {
                    xpathSrcAux = entity.Attributes["XPath"].Value;
                  }

                }

                XmlNode nodeAux = currentNode;
                XmlNodeList children = null;

                // A dotted path is turned into nested elements under Entities while walking the
                // entity metadata. The entity's children are then placed at the innermost node.
                if (xpathSrcAux != String.Empty)
                {
                  IEnumerator it = xpathSrcAux.Split('.').GetEnumerator();
                  string xpathValue = "";

                  StringBuilder attribMessage = new StringBuilder();
                  while (it.MoveNext())
                  {
                    // Each segment is recorded in the logger before use, so a failure can report
                    // how far the path got. The attribute list receives the segment followed by an
                    // empty value entry.
                    slog.ErrorLogger.AddEntMessage(it.Current.ToString());
                    slog.ErrorLogger.setAtribMessages((it.Current.ToString()));
                    slog.ErrorLogger.setAtribMessages("");

                    attribMessage.Remove(0, attribMessage.Length);
                    xpathValue = it.Current.ToString();

                    // A bracketed key is split off the segment. For Orders[ORD1], the text after [
                    // is ORD1], its first ] is removed giving attribMessage ORD1, and xpathValue
                    // becomes Orders. A [ at position 0 is not treated as a key.
                    if (xpathValue.IndexOf("[") > 0)
                    {
                      attribMessage.Append(xpathValue.Substring(xpathValue.IndexOf("[") + 1)).Remove(attribMessage.ToString().IndexOf("]"), 1);
                      xpathValue = xpathValue.Substring(0, xpathValue.IndexOf("["));
                    }
                    // The segment element is appended and then entered through FirstChild. This
                    // works because each level is freshly created and holds only that child.
                    XmlNode subNode = xmlWorkEntities.CreateElement(xpathValue);
                    nodeAux.AppendChild(subNode);

                    //next node
                    nodeAux = (XmlElement)nodeAux.FirstChild;

                    // A segment naming an attribute follows its related entity and adds one
                    // element level. Otherwise the segment is looked up as a fact, and an extra
                    // element named after the fact's right entity is added; it carries the key as
                    // a businessKey attribute when one was given.
                    if (contextEntity.Attributes.Contains(xpathValue))
                    {
                      contextEntity = contextEntity.Attributes[xpathValue].RelatedEntity;
                    }
                    else
                    {
                      contextEntity = contextEntity.Facts[xpathValue].RightEntity;

                      XmlAttribute att = null;
                      subNode = xmlWorkEntities.CreateElement(contextEntity.Name);
                      if (attribMessage.ToString() != "")
                      {
                        att = xmlWorkEntities.CreateAttribute("businessKey");
                        att.Value = attribMessage.ToString();
                        subNode.Attributes.Append(att);
                      }

                      nodeAux.AppendChild(subNode);
                      //next node
                      nodeAux = (XmlElement)nodeAux.FirstChild;
                    }
                  }

                  // Only the entity's children are copied. The entity element itself and its
                  // attributes are replaced by the generated path.
                  children = entity.ChildNodes;
                }

                if (children != null)
                {
                  foreach (XmlNode node1 in children)
                  {
                    XmlNode importedNode = xmlWorkEntities.ImportNode(node1, true);
                    nodeAux.AppendChild(importedNode);
                  }
                }
                else
                {
                  // With no XPath, the entity element itself becomes the whole document, replacing
                  // the PrireNorWSParam wrapper built above.
                  xmlWorkEntities.XmlResolver = null;
                  xmlWorkEntities.LoadXml(entity.OuterXml);
                }

                //saving entities
                WFES.Interfaces.CScopesXmlHelper helpHelper1 = new WFES.Interfaces.CScopesXmlHelper();
                // process is non-null only when this entity had no task; otherwise wi, set in this
                // iteration, supplies the scope.
                if(process != null)
                {
                    helpHelper1.fromXmlToEntityWithScopes("", process.caseScope, process.ApplicationEntity, xmlWorkEntities, false);
                }
                else
                {
                    helpHelper1.fromXmlToEntityWithScopes("",((PrireNor.WFES.CAPIWorkItemBase)wi.APIWorkItem).Scope, wi.Process.ApplicationEntity, xmlWorkEntities, false);
                }

                // The history log is serialized after each successful entity save.
                PrireNor.PAL.historylog.HistoryLogManager.serialize();
              }
              catch (Exception ex)
              {
                // The error entry lists the recorded path segments, each followed by / (for
                // example <Path>Customer/Orders/</Path>), then the attribute and value, then the
                // exception message. It is added to slog so it appears in the returned document.
                string error = "<Path>";
                ReadOnlyCollection<string> messages = logger.getEntMessages;

                for (int i = 0; i < logger.getEntMessages.Count; i++)
                {
                  error += (messages[i].ToString()) + "/";
                }
                error += "</Path>";

                if (logger.getAtribMessages.Count > 0)
                {
                  ArrayList messageAct = logger.getAtribMessages;
                  // The last two entries are read as the attribute and its value, matching the
                  // segment-then-empty pairs added while walking the path.
                  error += "<Atrib>" + messageAct[messageAct.Count - 2].ToString() + "</Atrib>";
                  error += "<Value>" + messageAct[messageAct.Count - 1].ToString() + "</Value>";
                }

                error += "<ErrorMessage>" + ex.Message.ToString() + "</ErrorMessage>";
                slog.AddEntMessage(error);
              }
              
            }
            else
            {
              // When this child has no case id, the complete original document, not just this
              // child, goes to CEntityManager.SaveEntitiesFromXml with oKey, the user id and the
              // work-item id. The loop then stops, since the whole document was passed.
              CEntityManager.SaveEntitiesFromXml(xmlEntities, oKey, iUserId, idWorkitem);
              //Stop processing all nodes
              break;
            }

          }
        }

      }
      finally
      {
        // The reset runs even when an exception escapes, so path, attribute and relation messages
        // do not carry over to the next request.
        logger.resetEntValues();
        logger.resetAtribValues();
        logger.resetRelationValues();
      }

      // The result document is built from everything added to slog during this call.
      return slog.ToXml();
    }


    private static XmlDocument CreateUserFromXml(XmlNode xmlEntities)
    {
      // Clears previous entity messages, so the result lists only this request's outcomes: one
      // WFUSER or ErrorMessage entry per user.
      CSOALogger logger = CSOALogger.getSOALogger();
      logger.resetEntValues();

      try
      {
        // A missing Entities node throws and is caught by the outer handler, producing a single
        // ErrorMessage entry.
        foreach (XmlNode user in xmlEntities.SelectSingleNode("/PrireNorWSParam/Entities").ChildNodes)
        {
          // Each user gets a new admin scope on the WFUSER entity, so values set for one user
          // never reach another.
          IScopeManager sm = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;
          CEntity entity = CEntityManager.GetEntity("WFUSER");
          IScopeable scope = sm.createAdminScope(entity.GuidEnt, null);

          int idUser = -1;
          byte[] actualImage=null;

          String userName = UtilCommons.GetParamFromXml(user, "BasicInformation/UserName", false, string.Empty);
          String fullName = UtilCommons.GetParamFromXml(user, "BasicInformation/FullName", false, string.Empty);
          String domain = UtilCommons.GetParamFromXml(user, "BasicInformation/Domain", false, string.Empty);
          String email = UtilCommons.GetParamFromXml(user, "BasicInformation/ContactEmail", false, string.Empty);
          String userImage = UtilCommons.GetParamFromXml(user, "BasicInformation/Picture", false, string.Empty);
          // A user without BasicInformation/Organizations throws here, outside the inner try. The
          // outer catch then ends processing of all remaining users.
          XmlNodeList organizationRelation = user.SelectSingleNode("BasicInformation/Organizations").ChildNodes;

          // If any of the five required values is missing, the user is skipped with a generic
          // message and no key.
          if (userName.Length == 0 || fullName.Length == 0 || domain.Length == 0 || email.Length == 0 ||
            organizationRelation.Count <= 0)
          {
            logger.AddEntMessage("<ErrorMessage>Basic information incomplete. (UserName, FullName, Domain, ContactEmail, Organization)</ErrorMessage>");
            continue;
          }
          else
          {
            try
            {
              if (userName.Length > 0 || domain.Length > 0)
              {
                IUserManager userManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service.CreateUserManager();
                // A domain and user name pair that already exists is reported and the user is
                // skipped before anything is set on the scope.
                CUser validUser = userManager.getUser(domain, userName);

                if (validUser != null)
                {
                  logger.AddEntMessage(string.Format("<ErrorMessage>Username '{0}' already in use</ErrorMessage>", userName));
                  continue;
                }
              }

              scope.setXPath("domain", domain);
              scope.setXPath("userName", userName);
              scope.setXPath("fullName", fullName);
              scope.setXPath("contactEmail", email);

              // When the licensing runtime reports CanAddNewUser as false, the user is still
              // created but with enabled set to 0.
              if(!ServiceLocator.GlobalLazyComponentForLegacyCode<ILicensingRuntime>.Service.CanAddNewUser())
              {
                scope.setXPath("enabled",0);
              }

              // idUser is read from the scope before the first commit. It is needed for the
              // stakeholder link and for the picture file name.
              idUser = Convert.ToInt32(scope.GetPropertyValue("idUser"));

              ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeholderHelper>.Service.LinkUserToStakeholder(idUser);

              // SetImage throws on invalid Base64 or an oversized picture. That lands in the catch
              // below and skips the user before any commit.
              actualImage = SetImage(scope, idUser, userImage, logger);
              // The first commit stores the basic data; organizations are added and committed in a
              // second step.
              scope.commitData();

              foreach (XmlNode orgUser in organizationRelation)
              {
                // The text of each Organizations child must be a numeric organization id.
                scope.addRelation("Organizations", Convert.ToInt32(orgUser.InnerText));
              }

              scope.commitData();
              
              PrireNor.PAL.historylog.HistoryLogManager.serialize();

              if (actualImage != null)
              {
                  // The picture bytes are cached under USERPHOTO, keyed by user id, only after
                  // both commits succeed.
                  PrireNor.Cache.CCacheManager.GlobalCache.Add("USERPHOTO", idUser.ToString(), (Object)actualImage);
              }

            }
            catch (Exception e)
            {
              // Failures here skip password and configuration handling. The entry carries the user
              // id, or -1 if it was never read.
              string errorMessage = string.Format("<ErrorMessage><BasicInformation>UserName: {0}, error: {1}</BasicInformation></ErrorMessage>", userName, e.Message);
              logger.AddEntMessage(string.Format("<WFUSER key='{0}'>{1}</WFUSER>", idUser.ToString(), errorMessage));
              continue;
            }

            // The second phase runs only for a user that was created. Its failures are reported
            // but do not undo the user.
            try
            {
              string password = UtilCommons.GetParamFromXml(user, "BasicInformation/Password", false, string.Empty);
              string expired = UtilCommons.GetParamFromXml(user, "BasicInformation/ExpiredPassword", false, string.Empty);
              string locked = UtilCommons.GetParamFromXml(user, "BasicInformation/LockedAccount", false, string.Empty);

              CAuthenticationInfo authInfo = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadAuthenticationInfo(idUser);

              // ExpiredPassword is applied only together with a new password, while LockedAccount
              // applies on its own. Both flags are integers: 0 gives false and any other number
              // true, for example 1 gives true.
              if (password.Length > 0)
              {
                authInfo.Password = password;

                if (expired.Length > 0)
                {
                  bool isExpired = Convert.ToBoolean(Convert.ToInt32(expired));
                  authInfo.Expired = isExpired;
                }
              }

              if (locked.Length > 0)
              {
                bool isLocked = Convert.ToBoolean(Convert.ToInt32(locked));
                authInfo.Locked = isLocked;
              }

              ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.PersistAuthenticationInfo(authInfo);

              XmlNode configurationNode = user.SelectSingleNode("UserConfiguration");

              // UserConfiguration children are saved as fields of the new WFUSER record. They are
              // wrapped in a PrireNorWSParam/Entities/WFUSER document keyed by the id, for example
              // <WFUSER key='42'>...</WFUSER>.
              if (configurationNode != null && configurationNode.ChildNodes.Count > 0)
              {
                XmlDocument userForm = new XmlDocument();

                string documentFormPart1 = string.Format("<PrireNorWSParam><Entities><WFUSER key='{0}'>", idUser.ToString());
                string documentFormPart2 = "</WFUSER></Entities></PrireNorWSParam>";

                userForm.LoadXml(documentFormPart1 + configurationNode.InnerXml + documentFormPart2);
                CEntityManager.SaveEntitiesFromXml(userForm, null, -1, -1);
              }

              // A success entry holds just the new user id.
              logger.AddEntMessage("<WFUSER>" + idUser.ToString() + "</WFUSER>");

            }
            catch (Exception e)
            {
              string errorMessage = string.Format("<ErrorMessage><UserConfiguration>UserName: {0}, error: {1}</UserConfiguration></ErrorMessage>", userName, e.Message);

              logger.AddEntMessage(string.Format("<WFUSER key='{0}'>{1}</WFUSER>", idUser.ToString(), errorMessage));
            }

          }
        }
      }
      catch (Exception e)
      {
        logger.AddEntMessage("<ErrorMessage>" + e.Message.ToString() + "</ErrorMessage>");
      }

      return logger.ToXml();
    }

    /// <summary>
    /// Decodes the Base64 picture and enforces the ImageUserProfileMaxFileSize limit, which
    /// defaults to 1048576 bytes. It then stores the picture on the scope's userPicture, using the
    /// user id as file name. Returns null when no picture was sent; otherwise returns the decoded
    /// bytes for caching.
    /// </summary>
    private static byte[] SetImage(IScopeable scope, int idUser, string userImage, CSOALogger logger)
    {
      if (string.IsNullOrEmpty(userImage))
        return null;
        
      byte[] image = Convert.FromBase64String(userImage);

      int imageMaxSize = Convert.ToInt32(ReadAppSettings("ImageUserProfileMaxFileSize", "1048576"));

      if(image.Length > imageMaxSize)
        throw new ApplicationException(string.Format("Image size should not exceed {0}. Provided image size is {1}", imageMaxSize, image.Length));

      scope.setXPath("userPicture.FileName",idUser.ToString());
      scope.setXPath("userPicture.data", image);

      return image;
    }

    public static string ReadAppSettings(string key, string defaultValue)
    {
        // Used by SetImage for the picture size limit; defaultValue is handed to the settings
        // service along with the key.
        return ServiceLocator.GlobalLazyComponentForLegacyCode<IBLApplicationSettings>.Service.GetAppSetting(key, defaultValue);
    }

    private static void CommitExternalTransactions()
    {
      CEntityAssemblyManager.CommitExternalTransactions();
    }

    private static void RollbackExternalTransactions()
    {
      // Rolls back the log transaction first, then the external transactions held by
      // CEntityAssemblyManager.
      CLogManager.RollbackLogTransaction();
      CEntityAssemblyManager.RollbackExternalTransactions();
    }


    #endregion

    /// <summary>
    /// Overload used by the string SaveEntity: no key, and -1 for the user and work-item ids, which
    /// are only used when a child has no case id.
    /// </summary>
    private static XmlDocument SaveEntitiesFromXmlWithScope(XmlNode xmlEntities)
    {
      return SaveEntitiesFromXmlWithScope(xmlEntities, null, -1, -1);
    }

  }

}
