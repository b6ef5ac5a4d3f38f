using System;
using System.Xml;
using System.Web;
using System.IO;
using System.Xml.Xsl;
using System.Text;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Data;

using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.SOA.ExceptionManagement;

using PrireNor.WFES;
using PrireNor.WFES.Interfaces;
using Prirenor.Metadata;

using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Entities;

namespace PrireNor.SOA.EntityManager
{
    /// <summary>
    /// Static entry points that move entities and cases between object form and XML. Documents
    /// built from strings or paths here are parsed with XmlResolver set to null.
    /// </summary>
    public class CEntityXmlHelper
    {
        #region Fields
        private static CCredential _admonCredential = null;
        #endregion

        #region Constructor

        public CEntityXmlHelper()
        {
        }
        #endregion

        #region Properties
        private static CCredential AdmonCredential
        {
            get
            {
                // Loaded on first use and then kept for the process. There is no lock, so threads
                // arriving together may each load it. If the service returns something that is not
                // a CCredential, the as cast leaves null and the next call loads again.
                if (_admonCredential == null)
                {
                    _admonCredential = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Authentication.Service.IAuthenticationService>
                                                                                            .Service.LoadAdmonCredential() as CCredential;
                }
                return _admonCredential;
            }
        }
        #endregion

        #region Static Methods entityToXml

        /// <summary>
        /// Converts a CEntity object to an XML representation 
        /// </summary>
        /// <param name="entity">CEntity to convert</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument entityToXml(CEntity entity)
        {
            return entity.ToXml();
        }

        /// <summary>
        /// Converts a CEntity object to an XML representation taking care if nulls will be included
        /// </summary>
        /// <param name="entity">CEntity to convert</param>
        /// <param name="bIncludeNull">boolean value that indicates if nulls will be included or not</param>
        /// <returns>XmlDocument contaning an xml representation of the cEntity object</returns>
        public static XmlDocument entityToXml(CEntity entity, bool bIncludeNull)
        {
            return entity.ToXml(bIncludeNull);
        }

        /// <summary>
        /// Converts a CEntity Object into a string within its XML representation
        /// </summary>
        /// <param name="entity">CEntity to Convert</param>
        /// <param name="bIncludeNull">Include Nulls or not</param>
        /// <returns>string containfing the CEntity xml representation</returns>
        public static string entityToStringXml(CEntity entity, bool bIncludeNull)
        {
            return entityToXml(entity, bIncludeNull).OuterXml;
        }

        /// <summary>
        /// Converts a CEntity object to an XML representation 
        /// </summary>
        /// <param name="entity">CEntity to convert</param>
        /// <param name="sSchemaPath">xsd file path</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument entityToXml(CEntity entity, string sSchemaPath)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument xsd = CreateXmlDocumentFromPath(sSchemaPath);
            string res = entity.ToXml(null, null, xsd).OuterXml;

            //Evaluates if request comes with "<?xml..." in order to not insert another "<Response>" tag.
            if (res.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>"))
                res = res.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><PrireNorWSResponse><Entities>") +
                    "</Entities></PrireNorWSResponse>";
            else
                res = "<?xml version=\"1.0\" encoding=\"utf-8\"?><PrireNorWSResponse><Entities>" + res + "</Entities></PrireNorWSResponse>";

            // The wrapped string is parsed again, so the result is always a document whose root is
            // PrireNorWSResponse with an Entities child.
            doc.LoadXml(res);

            return doc;
        }

        /// <summary>
        /// Converts a CEntityObject into a string within its XML representation
        /// </summary>
        /// <param name="entity">CEntity to Convert</param>
        /// <param name="sSchemaContent">Xsd schema</param>
        /// <returns>string containfing the CEntity xml representation</returns>
        public static string entityToStringXml(CEntity entity, string sSchemaContent)
        {
            XmlDocument xsd = new XmlDocument();
            xsd.XmlResolver = null;
            xsd.Load(new StringReader(sSchemaContent));
            string res = entity.ToXml(null, null, xsd).OuterXml;

            // Evaluates if request comes with "<?xml..." in order to not insert another "<Response>" tag.
            if (res.IndexOf("<?xml version=\"1.0\" encoding=\"utf-8\"?>") >= 0)
                res = res.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><PrireNorWSResponse><Entities>");
            else
                res = "<PrireNorWSResponse><Entities>" + res;

            string swEntities = "</Entities></PrireNorWSResponse>";
            // The result is returned as a string and never parsed, so well-formedness is not
            // checked here.
            res += swEntities;
            return res;
        }

        /// <summary>
        /// Converts a CEntity object to an XML representation 
        /// </summary>
        /// <param name="baseEnt">Base entity to convert</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument baseEntityToXml(PrireNor.EntityManager.Entities.BaseEntity baseEnt)
        {
            return entityToXml(PrireNor.EntityManager.CEntityManager.GetEntity(baseEnt.getEntityName(), baseEnt.getId()));
        }

        /// <summary>
        /// Converts a CEntityObject into a string within its XML representation
        /// </summary>
        /// <param name="baseEnt">Base entity to Convert</param>
        /// <returns>string containfing the CEntity xml representation</returns>
        public static string baseEntityToStringXml(PrireNor.EntityManager.Entities.BaseEntity baseEnt)
        {
            return baseEntityToXml(baseEnt).OuterXml;
        }

        /// <summary>
        /// Converts a CEntity object to an XML representation 
        /// </summary>
        /// <param name="entity">CEntity to convert</param>
        /// <param name="sSchemaPath">xsd file Path</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static string entityToStringXmlwithPath(CEntity entity, string sSchemaPath)
        {
            XmlDocument doc = new XmlDocument();
            XmlDocument xsd = new XmlDocument();
            xsd.XmlResolver = null;
            xsd.Load(sSchemaPath);
            string entityXml = xsd.OuterXml;
            XmlDocument res = entityToXml(entity, sSchemaPath);
            return res.OuterXml;
        }

        #endregion

        #region Static Methods entityToXmlWithScopes

        /// <summary>
        /// This Method converts a Case to a string within its XML representation taking the xsd content and xsl content
        /// </summary>
        /// <param name="Me">Work item base</param>
        /// <param name="sSchemaContent">content of the xsd document</param>
        /// <param name="sXSLContent">content of the xsl document</param>
        /// <returns>string with the work item xml representation</returns>
        public static string entityToStringXmlWithScopes(CAPIWorkItem Me, string sSchemaContent, string sXSLContent)
        {
            // An empty XPath is passed, which the scope helper receives as no path filter.
            return entityToStringXmlWithScopes(Me, "", sSchemaContent, sXSLContent);
        }

        /// <summary>
        /// This Method converts a Case to a string within its XML representation
        /// </summary>
        /// <param name="Me">Work item base</param>
        /// <param name="xsd">Xsd document to construct the case model</param>
        /// <param name="xsl">Xsl document to tranform the case model</param>
        /// <returns>XmlDocument with the work item xml representation</returns>
        public static XmlDocument entityToXmlWithScopes(CAPIWorkItem Me, XmlDocument xsd, XmlDocument xsl)
        {
            return entityToXmlWithScopes(Me, "", xsd, xsl);
        }

        public static XmlDocument entityToXmlWithScopesByidCase(int idCase, XmlDocument xsd, XmlDocument xsl)
        {
            return entityToXmlWithScopesByidCase(idCase, "", xsd, xsl);
        }

        public static string entityToStringXmlWithScopesByidCase(int idCase, string xsd, string xsl)
        {
            return entityToStringXmlWithScopesByidCase(idCase, "", xsd, xsl);
        }




        /// <summary>
        /// This Method converts a Case to a string within its XML representation
        /// </summary>
        /// <param name="Me">Work item base</param>
        /// <param name="XPath">XPath within the xsd schema</param>
        /// <param name="sSchemaContent">Xsd document to construct the case model</param>
        /// <param name="sXSLContent">Xsl document to tranform the case model</param>
        /// <returns>string with the work item xml representation</returns>
        public static string entityToStringXmlWithScopes(CAPIWorkItem Me, string XPath, string sSchemaContent, string sXSLContent)
        {
            string result = string.Empty;
            XmlDocument xsd = null;
            XmlDocument xsl = null;

            // Null or empty content leaves the document null rather than failing in LoadXml.
            if (sSchemaContent != null && sSchemaContent.Length > 0)
            {
                xsd = new XmlDocument();
                xsd.XmlResolver = null;
                xsd.LoadXml(sSchemaContent);
            }

            if (sXSLContent != null && sXSLContent.Length > 0)
            {
                xsl = new XmlDocument();
                xsl.XmlResolver = null;
                xsl.LoadXml(sXSLContent);
            }

            Object response = new CScopesXmlHelper().toXml(Me, XPath, xsd, xsl);
            // The string overloads accept both shapes: a document is serialized, and anything else
            // is returned through ToString.
            if (response is XmlDocument)
            {
                result = IncludeTags(sXSLContent, response);
            }
            else
            {
                result = response.ToString();
            }

            return result;
        }

        private static string IncludeTags(string sXSLContent, Object response)
        {
            //Modified to include the tag PrireNorResponse as the first tag if PrireNorWSResponse setting is false
            string includeTags = Prirenor.Settings.CSettingsFactory.Settings["IncludeTagsPrireNorWSResponse"];
            XmlDocument resXML = (XmlDocument)response;
            string resultXML = resXML.OuterXml;

            // The wrapper is added only when the setting is present and parses to true, and no XSL
            // was given, so output shaped by a transform is never wrapped. bool.Parse throws
            // FormatException for any value other than true or false, compared without case and
            // ignoring surrounding white space.
            if (!string.IsNullOrEmpty(includeTags) && string.IsNullOrEmpty(sXSLContent) && bool.Parse(includeTags))
            {
                resXML = (XmlDocument)response;
                // Any occurrence of the name, even inside text or an attribute, counts as already
                // wrapped, and the output is then left as it is.
                if (resXML.OuterXml.IndexOf("PrireNorWSResponse") < 0)
                {
                    // DocumentElement.OuterXml drops the XML declaration. The wrapped result
                    // therefore starts straight at PrireNorWSResponse, for example
                    // "<PrireNorWSResponse><Entities><Case/></Entities></PrireNorWSResponse>".
                    resultXML = resXML.DocumentElement.OuterXml;
                    resultXML = resultXML.Insert(0, "<PrireNorWSResponse><Entities>");
                    resultXML = resultXML.Insert(resultXML.Length, "</Entities></PrireNorWSResponse>");
                }
                else
                {
                    resultXML = resXML.OuterXml;
                }
            }
            return resultXML;
        }

        /// <summary>
        /// This Method converts a Case filtered by an XPath expresion to a string within its XML representation
        /// </summary>
        /// <param name="idCase">process identificator</param>
        /// <param name="idTask">task identificator</param>
        /// <param name="xsd">Xsd document to construct the case model</param>
        /// <param name="xsl">Xsl document to tranform the case model</param>
        /// <returns>string with the work item xml representation</returns>
        public static string entityToStringXmlWithScopesByWorkitem(int idCase, int idTask, string xsd, string xsl)
        {
            XmlDocument xsdDoc = null;
            XmlDocument xslDoc = null;
            // Null and empty strings both leave the document null, so the scope helper gets no
            // schema or no stylesheet rather than a parse error.
            if (xsd != null && xsd != string.Empty)
            {
                xsdDoc = new XmlDocument();
                xsdDoc.XmlResolver = null;
                xsdDoc.LoadXml(xsd);
            }

            if (xsl != null && xsl != string.Empty)
            {
                xslDoc = new XmlDocument();
                xslDoc.XmlResolver = null;
                xslDoc.LoadXml(xsl);
            }

            // The work item is fetched with the shared administrator credential, not one belonging
            // to the caller. Access checks come only from that credential.
            CWorkItem workitem = CWorkflowManager.WfManager.getWorkItem(AdmonCredential, idCase, idTask);
            Object response = new CScopesXmlHelper().toXml("", workitem.APIWorkItem.Scope, workitem.Process.ApplicationEntity, xsdDoc, xslDoc, true);

            if (response is XmlDocument)
            {
                return ((XmlDocument)response).OuterXml;
            }
            else
            {
                return response.ToString();
            }
        }


        /// <summary>
        /// This Method converts a Case to a string within its XML representation
        /// </summary>
        /// <param name="Me">Work item base</param>
        /// <param name="xsd">Xsd document to construct the case model</param>
        /// <param name="xsl">Xsl document to tranform the case model</param>
        /// <returns>XmlDocument with the work item xml representation</returns>
        public static XmlDocument entityToXmlWithScopes(CAPIWorkItem Me, string sXPath, XmlDocument xsd, XmlDocument xsl)
        {
            Object response = new CScopesXmlHelper().toXml(Me, sXPath, xsd, xsl);

            // If response is an XmlDocument, return as is. If not, a string, 
            // return InvalidXml exception
            if (response is XmlDocument)
            {
                XmlDocument resultXml = new XmlDocument();
                // The XSL's text content is what IncludeTags checks, not its markup. A stylesheet
                // with no text nodes counts as no XSL there, and the result may be wrapped. The
                // string from IncludeTags is parsed again, so the wrapper must leave well-formed
                // XML.
                resultXml.LoadXml(IncludeTags(xsl != null ? xsl.InnerText : null, response));
                return resultXml;
            }
            else
            {
                // Any non-document response, such as plain text produced by a transform, is turned
                // into an SOAException with this error number instead of being returned as text
                // the way the string overloads do.
                throw new SOAException(BaseApplicationException.ENumberError.cEntityXsdDocumentNull,
                        CResources.GetResourceString("CEntityXmlWrapper_InvalidXml", "Invalid XML"));
            }
        }

        /// <summary>
        /// This Method converts a Case filtered by an XPath expresion to a string within its XML representation
        /// </summary>
        /// <param name="idCase">process identificator</param>
        /// <param name="idTask">task identificator</param>
        /// <param name="xsd">Xsd document to construct the case model</param>
        /// <param name="xsl">Xsl document to tranform the case model</param>
        /// <returns>XmlDocument with the work item xml representation</returns>
        public static XmlDocument entityToXmlWithScopesByWorkitem(int idCase, int idTask, XmlDocument xsd, XmlDocument xsl)
        {
            CWorkItem workitem = CWorkflowManager.WfManager.getWorkItem(AdmonCredential, idCase, idTask);
            Object response = new CScopesXmlHelper().toXml("", workitem.APIWorkItem.Scope, workitem.Process.ApplicationEntity, xsd, xsl, true);

            if (response is XmlDocument)
            {
                return (XmlDocument)response;
            }
            else
            {
                throw new SOAException(BaseApplicationException.ENumberError.cEntityXsdDocumentNull,
                        CResources.GetResourceString("CEntityXmlWrapper_InvalidXml", "Invalid XML"));
            }
        }


        /// <summary>
        /// This Method converts a Case to a string within its XML representation
        /// </summary>
        /// <param name="idCase">process identificator</param>
        /// <param name="xsd">Xsd document to construct the case model</param>
        /// <param name="xsl">Xsl document to tranform the case model</param>
        /// <returns>XmlDocument with the case xml representation</returns>
        public static XmlDocument entityToXmlWithScopesByidCase(int idCase, string XPath, XmlDocument xsd, XmlDocument xsl)
        {
            // Same credential rule as the work item lookups: the case is read under the shared
            // administrator credential.
            CProcess process = CProcessManager.getProcessInstance(AdmonCredential, idCase);
            Object response = new CScopesXmlHelper().toXml(XPath, process.caseScope, process.ApplicationEntity, xsd, xsl, true);

            if (response is XmlDocument)
            {
                return (XmlDocument)response;
            }
            else
            {
                throw new SOAException(BaseApplicationException.ENumberError.cEntityXsdDocumentNull,
                    CResources.GetResourceString("CEntityXmlWrapper_InvalidXml", "Invalid XML"));
            }
        }

        /// <summary>
        /// This Method converts a Case to a string within its XML representation
        /// </summary>
        /// <param name="idCase">process identificator</param>
        /// <param name="xsd">Xsd document to construct the case model</param>
        /// <param name="xsl">Xsl document to tranform the case model</param>
        /// <returns>XmlDocument with the case xml representation</returns>
        public static string entityToStringXmlWithScopesByidCase(int idCase, string XPath, string xsd, string xsl)
        {
            XmlDocument xsdDoc = null;
            XmlDocument xslDoc = null;
            if (xsd != null && xsd != string.Empty)
            {
                xsdDoc = new XmlDocument();
                xsdDoc.XmlResolver = null;
                xsdDoc.LoadXml(xsd);
            }

            if (xsl != null && xsl != string.Empty)
            {
                xslDoc = new XmlDocument();
                xslDoc.XmlResolver = null;
                xslDoc.LoadXml(xsl);
            }

            CProcess process = CProcessManager.getProcessInstance(AdmonCredential, idCase);
            Object response = new CScopesXmlHelper().toXml(XPath, process.caseScope, process.ApplicationEntity, xsdDoc, xslDoc, true);

            if (response is XmlDocument)
            {
                return ((XmlDocument)response).OuterXml;
            }
            else
            {
                return response.ToString();
            }
        }

        #endregion

        #region Static methods getEntity


        /// <summary>
        /// Returns an xml rt document containing CEntity objects filtered by the sXPath param
        /// </summary>
        /// <param name="sPathXMLEntities">entity xml containing the entities search criteria </param>
        /// <param name="sPathXMLSchema">path of the xsd document used to retreive the entities as xml</param>
        /// <returns>an xml rt document containing the entities data as xml</returns>
        public static string getEntitiesFromPathAsString(string sPathXMLEntities, string sPathXMLSchema)
        {
            // Both arguments are file paths or URIs, loaded with no resolver. The criteria are not
            // parsed as content.
            XmlDocument xEntitiesInfo = CreateXmlDocumentFromPath(sPathXMLEntities);
            XmlDocument xSchema = CreateXmlDocumentFromPath(sPathXMLSchema);
            return CEntityManager.GetEntities(xEntitiesInfo, xSchema).OuterXml;
        }

        /// <summary>
        /// Returns an xml rt document containing CEntity objects 
        /// </summary>
        /// <param name="sXmlEntitiesInfo">entity xml containing the entities search criteria </param>
        /// <param name="sXmlSchema">xml schema to be used to retreive the entities information</param>
        /// <returns>an xml rt document containing the entities data as xml</returns>
        public static string getEntitiesAsString(string sXmlEntitiesInfo, string sXmlSchema)
        {
            XmlDocument xEntitiesInfo = new XmlDocument();
            XmlDocument xSchema = new XmlDocument();
            xEntitiesInfo.XmlResolver = null;
            xSchema.XmlResolver = null;
            xEntitiesInfo.LoadXml(sXmlEntitiesInfo);
            xSchema.LoadXml(sXmlSchema);
            return CEntityManager.GetEntities(xEntitiesInfo, xSchema).OuterXml;
        }

        /// <summary>
        /// Returns an xml rt document containing CEntity objects filtered by the sXPath param
        /// </summary>
        /// <param name="xEntitiesInfo">entity xml containing the entities search criteria</param>
        /// <returns>an xml rt document containing the entities data as xml</returns>
        public XmlDocument getEntities(XmlDocument xEntitiesInfo)
        {
            // No schema is passed, so CEntityXmlWrapper.GetEntities works from the criteria alone.
            string xRes = CEntityXmlWrapper.GetEntities(xEntitiesInfo.OuterXml, null);
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.XmlResolver = null;
            xmlResponse.LoadXml(xRes);
            return xmlResponse;
        }

        /// <summary>
        /// This method gets entity returns the result as xml
        /// </summary>
        /// <param name="sXml">XmlDocumentString</param>
        /// <returns>string with the entity structure and data as xml</returns>
        public string getEntitiesAsString(string sXml)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(sXml);
            return getEntities(xml).OuterXml;
        }

        /// <summary>
        /// Returns an xml document containing CEntity objects filtered by the sXPath param
        /// </summary>
        /// <param name="xEntitiesInfo">entity xml containing the entities search criteria </param>
        /// <param name="xSchema">schema to be used to retreive entities information</param>
        /// <returns>an xml document containing the entities data as xml</returns>
        public static XmlDocument getEntities(XmlDocument xEntitiesInfo, XmlDocument xSchema)
        {
            string xEnt = "";
            xEnt = xEntitiesInfo.OuterXml;
            string xSch = xSchema.OuterXml;
            string xRes = CEntityXmlWrapper.GetEntities(xEnt, xSch);
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.XmlResolver = null;
            xmlResponse.LoadXml(xRes);
            return xmlResponse;
        }

        #endregion

        #region Save Entity

        /// <summary>
        /// This method saves an entity and returns its data as a string
        /// </summary>
        /// <param name="entityInfo">entity info as string</param>
        public static string saveEntityAsString(string entityInfo)
        {
            // Retrieve the XML from the entity string representation
            XmlDocument xEntityInfo;
            // The save path parses its input through SecureXMLUtil rather than
            // CreateXmlDocumentFromSchema, which the other entry points in this class use.
            xEntityInfo = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(entityInfo);
            XmlDocument xResponse = CEntityManager.SaveEntitiesFromXml(xEntityInfo);
            return xResponse.OuterXml;
        }

        /// <summary>
        /// This method saves a case based on an xml
        /// </summary>
        /// <param name="idCase">process identificator</param>
        /// <param name="entityInfo">entity info as string</param>
        /// <param name="businessKey">ignore key or business key attributes</param>
        public static void saveCaseAsString(int idCase, string entityInfo, bool businessKey)
        {
            // Retrieve the XML from the entity string representation
            XmlDocument xmlEntityInfo = CreateXmlDocumentFromSchema(entityInfo);

            CScopesXmlHelper xmlScope = new CScopesXmlHelper();
            // The property and the argument are set from the same flag. Changing only one would
            // let the two disagree inside CScopesXmlHelper.
            xmlScope.IgnoreInputXmlAttributes = businessKey;
            xmlScope.fromXmlToEntityWithScopes(idCase, xmlEntityInfo, businessKey);
        }

        /// <summary>
        /// Gets a Case and returns it as a string
        /// </summary>
        /// <param name="idCase">process identificator</param>
        /// <param name="entityInfo">entity info as string</param>
        /// <returns>entity info as string</returns>
        public static string getCaseAsString(int idCase, string xsd, string xsl, string xpathContext)
        {
            // The argument order differs from the callee: xpathContext goes second and xsd and xsl
            // follow, so it must not be reordered to match this signature.
            return entityToStringXmlWithScopesByidCase(idCase, xpathContext, xsd, xsl);
        }

        #endregion

        #region getSchemas

        /// <summary>
        /// Returns the schema of the entity in an entity XML
        /// </summary>
        /// <param name="entity">CEntity to convert</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument getEntitySchemaAsEntity(CEntity entity)
        {
            return entity.GetXmlSchema();
        }

        /// <summary>
        /// Returns the string that represents the schema of an entity with the specified name
        /// </summary>
        /// <param name="sEntityName">Entity name</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument getEntitySchema(string sEntityName)
        {
            return PrireNor.EntityManager.CEntityManager.GetEntity(sEntityName).GetXmlSchema();
        }

        /// <summary>
        /// Returns the schema of the entity with the specified name in an entity XML
        /// </summary>
        /// <param name="ent">Entity name</param>
        /// <param name="sSchemaName">Schema name</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument getEntitySchemaAsEntity(CEntity entity, string sSchemaName)
        {
            return entity.GetXmlSchema(sSchemaName);
        }

        /// <summary>
        /// Returns the schema of the entity with the specified name
        /// </summary>
        /// <param name="sEntityName">Entity name</param>
        /// <param name="sSchemaName">Schema name</param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument getEntitySchema(string sEntityName, string sSchemaName)
        {
            return getEntitySchemaAsEntity(PrireNor.EntityManager.CEntityManager.GetEntity(sEntityName), sSchemaName);
        }

        /// <summary>
        /// Returns the schema of the entity in an entity XML
        /// </summary>
        /// <param name="entity">CEntity to convert</param>
        /// <param name="bIncludeRelatedEntities">Flag contaning the value of if related entities will be included or not </param>
        /// <param name="bIncludeFacts">Flag contaning the value of if the facts will be included or not </param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument getEntitySchemaAsEntity(CEntity entity, bool bIncludeRelatedEntities, bool bIncludeFacts)
        {
            return entity.GetXmlSchema(bIncludeRelatedEntities, bIncludeFacts, null);
        }

        /// <summary>
        /// Returns the schema of the entity with the specified name
        /// </summary>
        /// <param name="sEntityName"></param>
        /// <param name="bIncludeRelatedEntities"></param>
        /// <param name="bIncludeFacts"></param>
        /// <returns>XmlDocument contaning an xml representation of the CEntity object</returns>
        public static XmlDocument getEntitySchema(string sEntityName, bool bIncludeRelatedEntities, bool bIncludeFacts)
        {
            return getEntitySchemaAsEntity(PrireNor.EntityManager.CEntityManager.GetEntity(sEntityName), bIncludeRelatedEntities, bIncludeFacts);
        }

        #endregion

        #region fromXmlToEntity

        /// <summary>
        /// Converts a XML representation into a CEntity Object
        /// </summary>
        /// <param name="xEntityInfo">Entity's XML representation</param>
        /// <returns>CEntity</returns>
        public static CEntity fromXmlToEntityAsXml(XmlDocument xEntityInfo)
        {
            return CEntityManager.fromXmlToEntity(xEntityInfo);
        }

        /// <summary>
        /// Converts a XML representation into a CEntity Object
        /// </summary>
        /// <param name="sEntityInfo">Entity's XML representation in a string format</param>
        /// <returns>CEntity</returns>
        public static CEntity fromXmlToEntity(string sEntityInfo)
        {
            XmlDocument xEntityInfo;

            // A string that names an existing file is loaded from disk. Anything else is parsed as
            // XML text, so XML content that happens to equal an existing path is read as a path.
            if (File.Exists(sEntityInfo))
            {
                xEntityInfo = CreateXmlDocumentFromPath(sEntityInfo);
            }
            else
            {
                xEntityInfo = CreateXmlDocumentFromSchema(sEntityInfo);
            }

            return CEntityManager.fromXmlToEntity(xEntityInfo);
        }

        #endregion

        #region fromXmlToEntityWithScopes

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem. 
        /// </summary>
        /// <param name="Me">API Work Item Base</param>
        /// <param name="sEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopesAsXml(CAPIWorkItem Me, XmlDocument xml)
        {
            fromXmlToEntityWithScopesAsXml(Me, xml, false);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem. 
        /// </summary>
        /// <param name="Me">API Work Item Base</param>
        /// <param name="sEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopes(CAPIWorkItem Me, string sEntityInfo)
        {
            fromXmlToEntityWithScopes(Me, sEntityInfo, false);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem.
        /// </summary>
        /// <param name="sEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopesByidCase(int idCase, string sEntityInfo)
        {
            fromXmlToEntityWithScopesByidCase(idCase, sEntityInfo, false);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem.
        /// </summary>
        /// <param name="xEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopesAsXmlByidCase(int idCase, XmlDocument xEntityInfo)
        {
            fromXmlToEntityWithScopesAsXmlByidCase(idCase, xEntityInfo, false);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem.
        /// </summary>
        /// <param name="sEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopesByidCase(int idCase, string sEntityInfo, bool bIgnoreKeyorBusinessKey)
        {
            XmlDocument xEntityInfo = new XmlDocument();
            xEntityInfo.XmlResolver = null;
            xEntityInfo.LoadXml(sEntityInfo);
            fromXmlToEntityWithScopesAsXmlByidCase(idCase, xEntityInfo, bIgnoreKeyorBusinessKey);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem. 
        /// </summary>
        /// <param name="xEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopesAsXmlByidCase(int idCase, XmlDocument xEntityInfo, Boolean bIgnoreKeyorBusinessKey)
        {
            // Case data is written under the shared administrator credential. The key flag is
            // passed both as a property and as an argument, so both see the same value.
            CProcess process = CProcessManager.getProcessInstance(AdmonCredential, idCase);
            CScopesXmlHelper cp = new CScopesXmlHelper();
            cp.IgnoreInputXmlAttributes = bIgnoreKeyorBusinessKey;
            cp.fromXmlToEntityWithScopes("", process.caseScope, process.ApplicationEntity, xEntityInfo, bIgnoreKeyorBusinessKey);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem. 
        /// </summary>
        /// <param name="Me">API Work Item Base</param>
        /// <param name="xEntityInfo">Entity's XML representation </param>
        public static void fromXmlToEntityWithScopesAsXml(CAPIWorkItem Me, XmlDocument xml, bool bIgnoreKeyOrBizKeyXmlAttribs)
        {
            CScopesXmlHelper cp = new CScopesXmlHelper();
            cp.IgnoreInputXmlAttributes = bIgnoreKeyOrBizKeyXmlAttribs;
            cp.fromXmlToEntityWithScopes(Me, xml, bIgnoreKeyOrBizKeyXmlAttribs);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem.
        /// </summary>
        /// <param name="Me">API Work Item Base</param>
        /// <param name="sEntityInfo">Entity's XML representation in a string format </param>
        public static void fromXmlToEntityWithScopes(CAPIWorkItem Me, string sEntityInfo, bool bIgnoreKeyOrBizKeyXmlAttribs)
        {
            XmlDocument xEntityInfo = CreateXmlDocumentFromSchema(sEntityInfo);
            fromXmlToEntityWithScopesAsXml(Me, xEntityInfo, bIgnoreKeyOrBizKeyXmlAttribs);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem. 
        /// </summary>
        /// <param name="Me">API Work Item Base</param>
        /// <param name="xml">Entity's XML representation </param>
        /// <param name="bkEnforce">Force a new instance or not</param>
        public static void fromXmlToEntityWithScopesAsXml(CAPIWorkItem Me, XmlDocument xml, bool bIgnoreKeyOrBizKeyXmlAttribs, bool bkEnforce)
        {
            CScopesXmlHelper cp = new CScopesXmlHelper();
            cp.IgnoreInputXmlAttributes = bIgnoreKeyOrBizKeyXmlAttribs;

            // EnforceBusinessKey takes an integer, so the flag is turned into 1 or 0 here.
            cp.EnforceBusinessKey = (bkEnforce) ? 1 : 0;
            cp.fromXmlToEntityWithScopes(Me, xml, bIgnoreKeyOrBizKeyXmlAttribs);
        }

        /// <summary>
        /// This Method converts an string of xml to a CWorkitem. It is a mejoramiento of fromXmlToEntityWithScopes(Me, sEntityInfo),
        /// </summary>
        /// <param name="Me">API Work Item Base</param>
        /// <param name="sEntityInfo">Entity's XML representation in a string format </param>
        /// <param name="bkEnforce">Force a new instance or not</param>
        public static void fromXmlToEntityWithScopes(CAPIWorkItem Me, string sEntityInfo, bool bIgnoreKeyOrBizKeyXmlAttribs, bool bkEnforce)
        {
            XmlDocument xEntityInfo = CreateXmlDocumentFromSchema(sEntityInfo);
            CScopesXmlHelper cp = new CScopesXmlHelper();
            // Same settings as the XmlDocument overload. Only the parsing of sEntityInfo comes
            // first.
            cp.EnforceBusinessKey = (bkEnforce) ? 1 : 0;
            cp.IgnoreInputXmlAttributes = bIgnoreKeyOrBizKeyXmlAttribs;
            cp.fromXmlToEntityWithScopes(Me, xEntityInfo, bIgnoreKeyOrBizKeyXmlAttribs);
        }

        #endregion

        #region tranformXml

        /// <summary>
        /// Use the xsl stored in the storage as document to tranform an xml (this xml is loaded from a given path)
        /// </summary>
        /// <param name="sPathXml">Xml path to be appied the tranformation</param>
        /// <param name="sPathXsl">Xsl path to be used as internal document to tranform</param>
        /// <returns>The result of the transformation as string</returns>
        public static string tranformXmlusingPath(string sPathXml, string sPathXsl)
        {
            XmlDocument xml = CreateXmlDocumentFromPath(sPathXml);
            XmlDocument xsl = CreateXmlDocumentFromPath(sPathXsl);
            return transformXmlAsString(xml.OuterXml, xsl.OuterXml);
        }

        /// <summary>
        /// Use the xsl stored in the storage as document to tranform an xml (this xml is loaded as content)
        /// </summary>
        /// <param name="sXmlContent">Xml content to be appied the tranformation</param>
        /// <param name="sPathXsl">Xsl path to be used as internal document to tranform</param>
        /// <returns>The result of the transformation as string</returns>
        public static string transformXmlusingContent(string sXmlContent, string sPathXsl)
        {
            XmlDocument xsl = CreateXmlDocumentFromPath(sPathXsl);
            return transformXmlAsString(sXmlContent, xsl.OuterXml);
        }

        /// <summary>
        /// Perform the transformation of xml using XSLT toward another document
        /// </summary>
        /// <param name="xml">XML document to join the transforamtion</param>
        /// <param name="xsl">XSLT to be used with the transformation</param>
        /// <returns>XmlDocument with the rest of API Wrapper</returns>
        public static XmlDocument transformXml(XmlDocument xml, XmlDocument xsl)
        {
            string versionXML = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
            string xmlTransformed = transformXmlAsString(xml.OuterXml, xsl.OuterXml);

            // The check is an exact text match on this declaration, including the space before
            // "?>". Output that starts with any other form of declaration gets a second one in
            // front.
            if (!xmlTransformed.StartsWith(versionXML))
            {
                xmlTransformed = versionXML + xmlTransformed;
            }
            // The result is parsed again with no resolver. A transform whose output is not
            // well-formed XML, such as text or HTML output, throws here.
            return CreateXmlDocumentFromSchema(xmlTransformed);
        }

        /// <summary>
        /// Perform the transformation of xml using XSLT toward another document
        /// </summary>
        /// <param name="sXml">XML stream to join the transforamtion</param>
        /// <param name="sXsl">XSLT stream to be used with the transformation</param>
        /// <returns>XmlDocument with the rest of API Wrapper as string</returns>
        public static string transformXmlAsString(string sXml, string sXsl)
        {
            // Dispose this resources explicitly
            // to avoid dynamic assembly leaks.
            MemoryStream xslStream = null;
            MemoryStream xmlStream = null;
            Stream xresultStream = null;
            StreamReader reader = null;

            try
            {
                // Both inputs are encoded to UTF-8 bytes before parsing. An XML declaration inside
                // sXml or sXsl that names another encoding is then read against UTF-8 bytes.
                byte[] buffer = Encoding.UTF8.GetBytes(sXml);

                xslStream = new MemoryStream(Encoding.UTF8.GetBytes(sXsl));
                xmlStream = new MemoryStream(buffer);

                // Same resolver rule as the cached overload: the stylesheet is read without
                // fetching external documents. This overload compiles on every call and keeps
                // nothing, so repeated use of one stylesheet pays the full compile each time.
                XmlTextReader reader1 = new XmlTextReader(xslStream);
                reader1.XmlResolver = null;
                XPathDocument doc = new XPathDocument(xmlStream);

                XslCompiledTransform xsltransform = new XslCompiledTransform();

                xsltransform.Load(reader1);

                xresultStream = new MemoryStream();
                XmlWriter writer = new XmlTextWriter(xresultStream, Encoding.UTF8);

                xsltransform.Transform(doc, writer);
                writer.Flush();
                xresultStream.Position = 0;

                reader = new StreamReader(xresultStream);

                return reader.ReadToEnd();
            }

            finally
            {
                // Release runs in reverse order of creation, and each release is guarded by a null
                // check. A failure partway through the try, such as a compile error in the
                // stylesheet, still releases only the streams that were actually created.
                if (reader != null)
                {
                    reader.Dispose();
                }

                if (xresultStream != null)
                {
                    xresultStream.Dispose();
                }

                if (xmlStream != null)
                {
                    xmlStream.Dispose();
                }

                if (xslStream != null)
                {
                    xslStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Perform the transformation of xml using a precompiled XSLT toward another document
        /// </summary>
        /// <param name="sXml">XML stream to join the transforamtion</param>
        /// <param name="sXsl">XSLT stream to be used with the transformation to get the XlsTransform from a cache</param>
        /// <param name="cacheKey">Key to generate a compiledTransform. This key is unique by definition type</param>
        /// <returns>XmlDocument with the rest of API Wrapper as string</returns>
        public static string transformXmlAsString(string sXml, string sXsl, string cacheKey)
        {
            // Dispose this resources explicitly
            // to avoid dynamic assembly leaks.
            MemoryStream xslStream = null;
            MemoryStream xmlStream = null;
            Stream xresultStream = null;
            StreamReader reader = null;

            try
            {
                // create the XmlDocument from the input Xml
                xmlStream = new MemoryStream(Encoding.UTF8.GetBytes(sXml));
                XPathDocument xpathDoc = new XPathDocument(xmlStream);

                // lock and check if an existing transform already exists in the cache
                XslCompiledTransform xsltransform;
                // Only the first request for a key pays for the stylesheet compile. Lookup and
                // compile share one lock, so two threads that miss together compile once and
                // Dictionary.Add never sees the same key twice.
                lock (compiledTransforms)
                {
                    compiledTransforms.TryGetValue(cacheKey, out xsltransform);
                    if (xsltransform == null)
                    {
                        xslStream = new MemoryStream(Encoding.UTF8.GetBytes(sXsl));

                        // Create the compiled transform
                        XmlTextReader reader1 = new XmlTextReader(xslStream);
                        reader1.XmlResolver = null;

                        xsltransform = new XslCompiledTransform();

                        xsltransform.Load(reader1);
                        // The entry stays for the life of the process and is found by cacheKey
                        // alone. A later call with the same key reuses this transform and
                        // ignores its own sXsl, so a key must always stand for one stylesheet
                        // text.
                        compiledTransforms.Add(cacheKey, xsltransform);
                    }
                }

                // The result goes to memory as UTF-8. The returned string therefore carries
                // whatever declaration XmlTextWriter writes for the transform output.
                xresultStream = new MemoryStream();
                XmlWriter writer = new XmlTextWriter(xresultStream, Encoding.UTF8);

                // Perform the transform
                xsltransform.Transform(xpathDoc, writer);

                // XmlTextWriter buffers its output. Without Flush the stream may hold only part of
                // the result when it is read back.
                writer.Flush();
                // The write leaves the stream at its end. Rewinding lets ReadToEnd return the
                // whole result instead of an empty string.
                xresultStream.Position = 0;

                reader = new StreamReader(xresultStream);

                return reader.ReadToEnd();
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }

                if (xresultStream != null)
                {
                    xresultStream.Dispose();
                }

                if (xmlStream != null)
                {
                    xmlStream.Dispose();
                }

                if (xslStream != null)
                {
                    xslStream.Dispose();
                }
            }
        }
        #endregion

        #region internal methods
        private static string getRealXsdElementName(string sName)
        {
            StringBuilder tname = new StringBuilder(sName);
            // Only names with "__" after the first character are stripped. A name that starts with
            // "__" is returned unchanged.
            if (tname.ToString().IndexOf("__") > 0)
            {
                //only when is over xsd xs:element name

                //strip xsd xs:element name to its
                //original space, special charaters,~-_ name.
                //special cases:
                //entity with including an ~
                //entity with including an -
                //entity with including an __1
                //entity with including an __2
                for (int i = 1; i < 50; i++)
                {
                    StringBuilder tappend = new StringBuilder("__" + i);
                    if (tname.ToString().EndsWith(tappend.ToString()))
                    {
                        // The suffix and one more character before it are removed. For "Cust_x__1"
                        // (9 characters) this removes 4 characters from index 5, leaving "Cust_".
                        tname.Remove((tname.Length - tappend.Length) - 1, tappend.Length + 1);
                    }
                }
            }
            return tname.ToString();
        }

        /// <summary>
        /// Create an XmlDocument from a string containing the document info
        /// </summary>
        /// <param name="sPathXml">String Containing the document info</param>
        /// <returns>XmlDocument containing the source string</returns>
        private static XmlDocument CreateXmlDocumentFromSchema(string sPathXml)
        {
            XmlDocument xTemp = new XmlDocument();
            xTemp.XmlResolver = null;
            // Despite the name, the argument is XML text. An empty string or null makes LoadXml
            // throw.
            xTemp.LoadXml(sPathXml);
            return xTemp;
        }

        /// <summary>
        /// Create an XmlDocument from a string containing the document info
        /// </summary>
        /// <param name="sPathXml">String Containing the document info</param>
        /// <returns>XmlDocument containing the source string</returns>
        private static XmlDocument CreateXmlDocumentFromPath(string sPathXml)
        {
            XmlDocument xTemp = new XmlDocument();
            xTemp.XmlResolver = null;
            // XmlDocument.Load treats the string as a path or URI, not as XML content. Missing
            // files throw from here.
            xTemp.Load(sPathXml);
            return xTemp;
        }

        /// <summary>
        /// Returns XSD type equivalent to prirenor type
        /// </summary>               
        private static string getXsdType(CAttribute attrib)
        {
            string type;
            // Every integer type of 32 bits or less maps to xs:integer. BigInt is grouped with the
            // decimal types. Any type not listed, besides NVarChar, falls to xs:string.
            switch (attrib.Type)
            {
                case Prirenor.DA.Defs.EDataType.Boolean:
                    type = "xs:boolean";
                    break;
                case Prirenor.DA.Defs.EDataType.TinyInt:
                case Prirenor.DA.Defs.EDataType.SmallInt:
                case Prirenor.DA.Defs.EDataType.Int:
                    type = "xs:integer";
                    break;
                case Prirenor.DA.Defs.EDataType.Numeric:
                case Prirenor.DA.Defs.EDataType.Float:
                case Prirenor.DA.Defs.EDataType.Decimal:
                case Prirenor.DA.Defs.EDataType.BigInt:
                case Prirenor.DA.Defs.EDataType.Money:
                    type = "xs:decimal";
                    break;
                case Prirenor.DA.Defs.EDataType.DateTime:
                case Prirenor.DA.Defs.EDataType.DateTimeWithOutTime:
                    // DATE maps to xs:dateTime, not xs:date, so date-only values are typed as
                    // date-times in the schema.
                    type = "xs:dateTime";
                    break;
                case Prirenor.DA.Defs.EDataType.NVarChar:
                default:
                    type = "xs:string";
                    break;
            }
            return type;
        }
        #endregion

        #region Data Members

        // This dictionary stores the compiled transforms which are used in the transformXmlAsString method.
        // This will be used to act as cache for the compiled transform
        // ReSharper disable once InconsistentNaming
        private static Dictionary <string, XslCompiledTransform> compiledTransforms = new Dictionary<string, XslCompiledTransform>();

        #endregion
    }
}
