using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Web.Services;
using System.Xml.Serialization;

using PrireNor.Defs;
using PrireNor.Defs.WFES;

using Prirenor.Injection;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Organization.DA;
using PrireNor.Cache;
using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.WFES.DA;
using Prirenor.UtilCommon;
using Prirenor.Settings;
using Prirenor.Trace;
using PrireNor.SOA.ExceptionManagement;
using PrireNor.SOA;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.SOA.WorkFlowManager;
using PrireNor.Web.Services.Util;
using PrireNor.SOA.Logger;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Summary description for ITorleLinagerSOAP
    /// </summary>
    public class CWorkflowSOAWrapper : WebService, ISecureWorkflowEngineSOA
    {
        readonly ISOALog _soaLogger;
        public CWorkflowSOAWrapper()
        {
            _soaLogger = new SOALogManager(TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine));
        }

        /// <summary>
        /// Method responsible to create and start cases from a XML.
        /// </summary>
        /// <returns>XML CProcessStateCollection by CProcessState</returns>
        [WebMethod(MessageName = "createCasesAsString")]
        public string createCasesAsString(string casesInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "createCasesAsString", "");
            return SOASecureExecutor.SecureXml_AsString(() => SecureCreateCases(casesInfo));
        }

        /// <summary>
        /// Method that saves and perform an Activity
        /// </summary>
        /// <returns>XML CProcessStateCollection by CProcessState</returns>	
        [WebMethod(MessageName = "performActivityAsString")]
        public string performActivityAsString(string activityInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "performActivityAsString", "");
            return SOASecureExecutor.SecureXml(() => SecurePerformActivivty(activityInfo)).OuterXml;
        }

        /// <summary>
        /// Revokes the case access.
        /// </summary>
        /// <param name="caseAccessXML">The case access XML.</param>
        /// <returns></returns>
        [WebMethod]
        public string revokeCaseAccess(string caseAccessXML)
        {
            _soaLogger.WriteInfo("WorkflowManager", "revokeCaseAccess", "");
            return SOASecureExecutor.SecureXml(() => SecureRevokeCaseAccess(caseAccessXML)).OuterXml;
        }

        /// <summary>
        /// Method that sets a timer event  
        /// </summary>
        /// <returns>XML CProcessStateCollection by CProcessState</returns>	
        [WebMethod(MessageName = "setEventAsString")]
        public string setEventAsString(string eventInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "setEventAsString", "");
            return SOASecureExecutor.SecureXml(() => SecureSetEvent(eventInfo)).OuterXml;
        }

        /// <summary>
        /// Method that obtains a cases collection 
        /// </summary>
        /// <param name="caseFilters">An XML where the filters are indicated.</param>
        /// <returns>An XML a CProcessStateCollection with all the found states.</returns>			
        [WebMethod]
        public string getCasesAsString(string caseFilters)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getCasesAsString", "");
            return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetCases(caseFilters)).OuterXml);
        }

        /// <summary>
        /// Saves the activity as string.
        /// </summary>
        /// <param name="activityInfo">The activity info.</param>
        /// <returns></returns>
        [WebMethod]
        public string saveActivityAsString(string activityInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "saveActivityAsString", "");
            return SOASecureExecutor.SecureXml(() => SecureSaveActivity(activityInfo)).OuterXml;
        }

        /// <summary>
        /// Method that obtains a list of activities.
        /// </summary>
        /// <param name="activityFilters">An XML where the filters are indicated.</param>		
        /// <returns>An XML with the list of activities.</returns>	
        [WebMethod]
        public string getActivitiesAsString(string activityFilters)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getActivitiesAsString", "");
            return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetActivities(activityFilters)).OuterXml);
        }

        /// <summary>
        /// Gets the closed activities as string.
        /// </summary>
        /// <param name="caseInfo">The information.</param>
        /// <returns></returns>
        [WebMethod]
        public string getClosedActivitiesAsString(string caseInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getClosedActivitiesAsString", "");
            return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetClosedActivities(caseInfo)).OuterXml);
        }


        /// <summary>
        /// Method that obtains a events list.
        /// </summary>			
        /// <returns>An XML with the list of events.</returns>	
        [WebMethod]
        public string getEventsAsString(string actFilters)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getEventsAsString", "");
            return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetEvents(actFilters)).OuterXml);
        }

        /// <summary>
        /// Aborts the cases.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns></returns>
        [WebMethod]
        public string abortCasesAsString(string info)
        {
            _soaLogger.WriteInfo("WorkflowManager", "abortCasesAsString", "");
            return SOASecureExecutor.SecureXml(() => SecureAbortCases(info)).OuterXml;
        }


        /// <summary>
        /// Assigns the activity in asString.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns></returns>
        [WebMethod]
        public string assignActivityAsString(string info)
        {
            _soaLogger.WriteInfo("WorkflowManager", "assignActivityAsString", "");
            return SOASecureExecutor.SecureXml(() => SecureAssignActivity(info)).OuterXml;
        }

        /// <summary>
        /// Grants the case access.
        /// </summary>
        /// <param name="caseAccessXML">The case access XML.</param>
        /// <returns></returns>
        [WebMethod]
        public string grantCaseAccess(string caseAccessXML)
        {
            _soaLogger.WriteInfo("WorkflowManager", "grantCaseAccess", "");
            return SOASecureExecutor.SecureXml(() => GrantCaseAccessSecure(caseAccessXML)).OuterXml;
        }


        /// <summary>
        /// Method responsible to create and start cases from a XML.
        /// </summary>
        /// <returns>XML CProcessStateCollection by CProcessState</returns>
        [WebMethod]
        public XmlDocument createCases(XmlDocument casesInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "createCases", "");
            return SOASecureExecutor.SecureXml(() => SecureCreateCases(casesInfo.OuterXml));
        }

        /// <summary>
        /// Method that obtains a list of activities.
        /// </summary>
        /// <param name="activitiesFilters">An XML where the filters are indicated.</param>		
        /// <returns>A CWorkItemCollection with the list of pending activities.</returns>		
        [WebMethod]
        public XmlDocument getActivities(XmlDocument activitiesFilters)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getActivities", "");
            return SOASecureExecutor.SecureXml(() => SecureGetActivities(activitiesFilters.OuterXml));
        }

        /// <summary>
        /// Gets the closed activities.
        /// </summary>
        /// <param name="caseInfo">The case information.</param>
        /// <returns></returns>
        [WebMethod]
        public XmlDocument getClosedActivities(XmlDocument caseInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getClosedActivities", "");
            return SOASecureExecutor.SecureXml(() => SecureGetClosedActivities(caseInfo.OuterXml));
        }

        /// <summary>
        /// Method that saves and perform an Activity
        /// </summary>
        /// <returns>XML CProcessState</returns>	
        [WebMethod]
        public XmlDocument performActivity(XmlDocument activityInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "performActivity", "");
            return SOASecureExecutor.SecureXml(() => SecurePerformActivivty(activityInfo.OuterXml));
        }

        /// <summary>
        /// Method that sets a timer event  
        /// </summary>
        /// <returns>XML CProcessState</returns>	
        [WebMethod]
        public XmlDocument setEvent(XmlDocument eventInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "setEvent", "");
            return SOASecureExecutor.SecureXml(() => SecureSetEvent(eventInfo.OuterXml));
        }

        /// <summary>
        /// Method that abort cases.
        /// </summary>
        /// <param name="casesInfo">An XML where the filters or IDs are indicated.</param>
        /// <returns>XML Cases abort</returns>
        [WebMethod]
        public XmlDocument abortCases(XmlDocument casesInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "abortCases", "");
            return SOASecureExecutor.SecureXml(() => SecureAbortCases(casesInfo.OuterXml));
        }

        /// <summary>
        /// Method that obtains a events list.
        /// </summary>
        /// <param name="activitiesFilters">An XML where the filters are indicated.</param>		
        /// <returns>A CWorkItemCollection with the list of events.</returns>		
        [WebMethod]
        public XmlDocument getEvents(XmlDocument activitiesFilters)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getEvents", "");
            return SOASecureExecutor.SecureXml(() => SecureGetEvents(activitiesFilters.OuterXml));
        }

        /// <summary>
        /// Method that obtains a cases collection 
        /// </summary>
        /// <param name="casesFilters">An XML where the filters are indicated.</param>
        /// <returns>An XML a CProcessStateCollection with all the found states.</returns>			
        [WebMethod]
        public XmlDocument getCases(XmlDocument casesFilters)
        {
            _soaLogger.WriteInfo("WorkflowManager", "getCases", "");
            return SOASecureExecutor.SecureXml(() => SecureGetCases(casesFilters.OuterXml));
        }

        /// <summary>
        /// Saves the activity.
        /// </summary>
        /// <param name="activityInfo">The activity information.</param>
        /// <returns></returns>
        [WebMethod]
        public XmlDocument saveActivity(XmlDocument activityInfo)
        {
            _soaLogger.WriteInfo("WorkflowManager", "saveActivity", "");
            return SOASecureExecutor.SecureXml(() => SecureSaveActivity(activityInfo.OuterXml));
        }

        /// <summary>
        /// Assigns the activity.
        /// </summary>
        /// <param name="xmlDoc">The XML document.</param>
        /// <returns></returns>
        [WebMethod]
        public XmlDocument assignActivity(XmlDocument xmlDoc)
        {
            _soaLogger.WriteInfo("WorkflowManager", "assignActivity", "");
            return SOASecureExecutor.SecureXml(() => SecureAssignActivity(xmlDoc.OuterXml));
        }

        /// <summary>
        /// Building exception XML.
        /// </summary>
        /// <param name="err">The error.</param>
        /// <returns></returns>
        private XmlDocument BuildExceptionXml(Exception err)
        {
            if (err is BaseApplicationException)
            {
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(err, ((BaseApplicationException)err).codError.ToString());
            }
            return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(err, "1");
        }

        /// <summary>
        /// Gets the XML single value.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="xpath">The xpath.</param>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <returns></returns>
        private string GetXmlSingleValue(XmlDocument xmlDocument, string xpath, bool required)
        {
            XmlNode node = null;
            try
            {
                node = xmlDocument.SelectSingleNode(xpath);
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetXmlSingleValue", ex.Message);
                throw new InvalidWebServiceRequest("Invalid xml xpath: " + xpath, ex);
            }
            if (required == true && node == null)
            {
                throw new InvalidWebServiceRequest("Xpath required: " + xpath);
            }
            return node != null ? node.InnerText : "";
        }

        /// <summary>
        /// Loads the user.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        private static CCredential LoadUser(string domain, string user)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(domain, user) as CCredential;
        }

        /// <summary>
        /// Gets the credential of the user who assigns.
        /// </summary>
        /// <param name="xmlDoc">The XML document.</param>
        /// <returns></returns>
        private CCredential GetCredential(XmlDocument xmlDoc)
        {
            CUserManagerDA userManager = new CUserManagerDA();
            CCredential credential = null;
            string value = string.Empty;
            try
            {
                //Validate bu assigned has higher priority than username
                value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/AssignedByIdUser", false);
                if (value.Length > 0)
                {
                    DataTable dtIdUser = userManager.getUser(Convert.ToInt32(value));
                    if (dtIdUser.Rows.Count > 0)
                    {
                        credential = LoadUser(dtIdUser.Rows[0]["DOMAIN"].ToString(), dtIdUser.Rows[0]["USERNAME"].ToString());
                    }
                    else
                    {
                        throw new InvalidWebServiceRequest(string.Format("The user who assigns 'Id: {0}' does not exist", value));
                    }
                }
                else
                {
                    value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/AssignedByUserName", false);
                    if (value.Length > 0)
                    {
                        string[] userDomain = value.Split('\\');
                        if (userDomain.Length > 1)
                        {
                            DataTable dtIdUser = userManager.getUser(userDomain.GetValue(0).ToString(), userDomain.GetValue(1).ToString());
                            if (dtIdUser.Rows.Count > 0)
                            {
                                credential = LoadUser(dtIdUser.Rows[0]["DOMAIN"].ToString(), dtIdUser.Rows[0]["USERNAME"].ToString());
                            }
                            else
                            {
                                throw new InvalidWebServiceRequest(string.Format("The user who assigns 'UserName: {0}' does not exist", value));
                            }
                        }
                        else
                        {
                            throw new InvalidWebServiceRequest(string.Format("Invalid UserName who assigns '{0}', (Format: domain\\UserName)", value));
                        }
                    }
                }
                if (credential == null)
                {
                    credential = LoadUser("domain", "admon");
                }
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetCredential", ex.Message);
                throw;
            }
            return credential;
        }

        /// <summary>
        /// Gets the new idUser.
        /// </summary>
        /// <param name="xmlDoc">The XML document.</param>
        /// <returns></returns>
        private List<int> GetNewIdUser(XmlDocument xmlDoc)
        {
            string value = string.Empty;
            CUserManagerDA userManager = new CUserManagerDA();
            //Default value
            List<int> NewIdUser = new List<int>();
            try
            {
                value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/IdUser", false);
                if (value.Length > 0)
                {
                    string[] sUsers = value.Split(',');
                    for (int i = 0; i < sUsers.Length; i++)
                    {
                        DataTable dtIdUser = userManager.getUser(Convert.ToInt32(sUsers[i].Trim()));
                        if (dtIdUser.Rows.Count > 0)
                        {
                            NewIdUser.Add(Convert.ToInt32(dtIdUser.Rows[0]["IDUSER"]));
                            ValidateIfUserIsEnabled(dtIdUser);
                        }
                        else
                        {
                            throw new InvalidWebServiceRequest(string.Format("Id User '{0}' does not exist", value));
                        }
                    }
                }
                else
                {
                    value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/UserName", true);
                    if (value.Length > 0)
                    {
                        string[] sUsers = value.Split(',');
                        foreach (string sUser in sUsers)
                        {
                            string[] userInfo = sUser.Split('\\');
                            if (userInfo.Length > 1)
                            {
                                DataTable dtIdUser = userManager.getUser(userInfo.GetValue(0).ToString(), userInfo.GetValue(1).ToString());
                                if (dtIdUser.Rows.Count > 0)
                                {
                                    NewIdUser.Add(Convert.ToInt32(dtIdUser.Rows[0]["IDUSER"]));
                                    ValidateIfUserIsEnabled(dtIdUser);
                                }
                                else
                                {
                                    throw new InvalidWebServiceRequest(string.Format("User Name '{0}' does not exist", value));
                                }
                            }
                            else
                            {
                                throw new InvalidWebServiceRequest(string.Format("Invalid UserName '{0}', (Format: domain\\UserName)", value));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetNewIdUser", ex.Message);
                throw;
            }
            return NewIdUser;
        }

        private void ValidateIfUserIsEnabled(DataTable dtIdUser)
        {
            bool enabled = Convert.ToBoolean(dtIdUser.Rows[0]["enabled"]);
            bool enabledForAssignation = Convert.ToBoolean(dtIdUser.Rows[0]["enabledForAssignation"]);
            if (!enabled || !enabledForAssignation)
            {
                string msg = string.Format(CResources.GetResourceString("CWorkflowSOAWrapper_UserNotEnabled", "User is not enabled or not enabled for assignation"));
                throw new SOAException(BaseApplicationException.ENumberError.NO_REASSIGN_DISABLED_USER, msg);
            }
        }


        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <param name="xmlDoc">The XML document.</param>
        /// <returns></returns>
        private List<int> GetArgs(XmlDocument xmlDoc)
        {
            List<int> args = new List<int>();
            CWorkItemManagerDA workItemManager = new CWorkItemManagerDA();
            string value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/IdWorkItem", false);

            //Check if the idWorkItem was recived
            if (value.Length > 0)
            {
                DataTable dtWorkItem = null;
                try
                {
                    dtWorkItem = workItemManager.getWorkItemById(Convert.ToInt64(value));
                }
                catch (Exception ex)
                {
                    _soaLogger.WriteError("WorkflowManager", "GetArgs", ex.Message);
                    throw new InvalidWebServiceRequest("Invalid WorkItem", ex);
                }

                if (dtWorkItem.Rows.Count > 0)
                {
                    args.Add(Convert.ToInt32(dtWorkItem.Rows[0]["IDCASE"]));
                    args.Add(Convert.ToInt32(dtWorkItem.Rows[0]["IDTASK"]));
                }
            }
            else
            {
                int idCase = GetIdCase(xmlDoc);
                int idTask = 0;
                if (idCase > 0)
                {
                    idTask = GetIdTask(xmlDoc, idCase);
                }
                args.Add(idCase);
                args.Add(idTask);
            }

            return args;
        }

        /// <summary>
        /// Gets the id case.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <returns></returns>
        private int GetIdCase(XmlDocument xmlDoc)
        {
            int idCase = 0;
            try
            {
                string value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/IdCase", false);
                if (value.Length == 0)
                {
                    // if IdCase was not send, then CaseNumber is required.
                    value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/CaseNumber", true);
                }
                else
                {
                    return Convert.ToInt32(value);
                }

                if (value.Length > 0)
                {
                    idCase = Convert.ToInt32(new CProcessManagerDA().getProcessId(value));
                }
                if (idCase == 0)
                {
                    throw new InvalidWebServiceRequest("CaseNumber not found");
                }

            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetIdCase", ex.Message);
                throw new InvalidWebServiceRequest("Invalid Case - " + ex.Message);
            }
            return idCase;

        }

        /// <summary>
        /// Gets the id task.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <returns></returns>
        private int GetIdTask(XmlDocument xmlDoc)
        {
            return GetIdTask(xmlDoc, 0);
        }

        /// <summary>
        /// Gets the id task.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="idCase">The id case.</param>
        /// <returns></returns>
        private int GetIdTask(XmlDocument xmlDoc, int idCase)
        {
            int idTask = 0;
            try
            {
                string value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/IdTask", false);
                if (value.Length > 0)
                {
                    return Convert.ToInt32(value);
                }
                value = GetXmlSingleValue(xmlDoc, "PrireNorWSParam/CaseInfo/TaskName", true);
                if (value.Length > 0)
                {
                    idTask = new CProcessDefinitionDA().getTask(idCase, value);
                }
                if (idTask == 0)
                {
                    throw new InvalidWebServiceRequest("Task not found");
                }
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetIdTask", ex.Message);
                throw new InvalidWebServiceRequest("Invalid Task - " + ex.Message);
            }
            return idTask;
        }
        #region ISecureWorkflowEngineSOA Members

        #region Secure API's
        /// <summary>
        /// Method responsible for process secure CleanTestData.
        /// </summary>
        /// <param name="caseInfo">The case information.</param>
        /// <returns></returns>
        private XmlDocument SecureCleanTestData(XmlDocument caseInfo)
        {
            XmlDocument xmlDoc; //Document response
            try
            {
                SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseInfo.OuterXml);

                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                xmlDoc = new XmlDocument();

                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(string.Format("<PrireNorWSResponse>{0}</PrireNorWSResponse>", workflow.cleanTestData(caseInfo) ? "True" : "False"));
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "SecureCleanTestData", ex.Message);
                if (ex is SecureXmlException)
                {
                    throw ex;
                }
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
            return xmlDoc;
        }

        /// <summary>
        /// Method responsible for process secure cases.
        /// </summary>
        /// <param name="casesInfo">The cases information.</param>
        /// <returns></returns>
        private XmlDocument SecureCreateCases(string casesInfo)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            casesInfo = HandleAmpersand(casesInfo);

            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(casesInfo);
            }
            else
            {
                xmlDoc.LoadXml(casesInfo);
            }

            return CreateCasesLogic(xmlDoc);
        }

        #region Handle Ampersand

        /// <summary>
        /// Handles the ampersands.
        /// </summary>
        /// <param name="casesInfo">The service request.</param>
        /// <returns>
        /// The service string with the characters: &lt;, &gt; and &amp;.
        /// </returns>
        private static string HandleAmpersand(string casesInfo)
        {
            if (casesInfo.Contains("&lt;"))
            {
                casesInfo = casesInfo.Replace("&lt;", "[biz-minor]");
            }

            if (casesInfo.Contains("&gt;"))
            {
                casesInfo = casesInfo.Replace("&gt;", "[biz-major]");
            }

            if (casesInfo.Contains("&amp;"))
            {
                casesInfo = casesInfo.Replace("&amp;", "[biz-ampersand]");
            }

            if (casesInfo.Contains("&"))
            {
                casesInfo = casesInfo.Replace("&", "(biz-ampersand-encoding)");
            }

            if (casesInfo.Contains("[biz-minor]"))
            {
                casesInfo = casesInfo.Replace("[biz-minor]", "&lt;");
            }

            if (casesInfo.Contains("[biz-major]"))
            {
                casesInfo = casesInfo.Replace("[biz-major]", "&gt;");
            }

            if (casesInfo.Contains("[biz-ampersand]"))
            {
                casesInfo = casesInfo.Replace("[biz-ampersand]", "&amp;");
            }

            return casesInfo;
        }
        #endregion

        #region APIs Logic

        /// <summary>
        /// Method responsible for process cases.
        /// </summary>
        /// <param name="casesInfo">The cases information.</param>
        /// <returns></returns>
        private XmlDocument CreateCasesLogic(XmlDocument casesInfo)
        {
            XmlDocument xmlDoc; //Document response
            // Trace Request
            if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "createCases", _soaLogger.ConvertXMLToString(casesInfo));
            }

            var casesInfoStr = casesInfo.OuterXml;

            //Execute operation
            using (IWokflowSOA workflow = new WorkflowFacade())
            {
                xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(CXmlAssembler.CProcessStateCollectionToXml(workflow.createCases(casesInfoStr)));

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "createCases", _soaLogger.ConvertXMLToString(xmlDoc));
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// Method responsible for process secure PerformActivivty.
        /// </summary>
        /// <param name="activityInfo">The activity information.</param>
        /// <returns></returns>
        private XmlDocument SecurePerformActivivty(string activityInfo)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument(); //Document response

            xmlDoc.XmlResolver = null;
            activityInfo = HandleAmpersand(activityInfo);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(activityInfo);
            }
            else
            {
                xmlDoc.LoadXml(activityInfo);
            }
            return PerformActivityLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process PerformActivityLogic.
        /// </summary>
        /// <param name="activityInfo">The activity information.</param>
        /// <returns></returns>
        private XmlDocument PerformActivityLogic(XmlDocument activityInfo)
        {
            string activityInfoStr = activityInfo.OuterXml;

            try
            {

                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "performActivity", _soaLogger.ConvertXMLToString(activityInfo));
                }

                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(CXmlAssembler.CProcessStateCollectionToXml(workflow.performActivity(activityInfoStr)));
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "performActivity", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "PerformActivityLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process secure SetEvent.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        /// <returns></returns>
        private XmlDocument SecureSetEvent(string eventInfo)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            eventInfo = HandleAmpersand(eventInfo);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(eventInfo);
            }
            else
            {
                xmlDoc.LoadXml(eventInfo);
            }
            return SetEventLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process SetEventLogic.
        /// </summary>
        /// <param name="eventInfo">The event information.</param>
        /// <returns></returns>
        private XmlDocument SetEventLogic(XmlDocument eventInfo)
        {
            CCacheManager.CheckCacheSynchronization(); //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.

            var eventInfoStr = eventInfo.OuterXml;
            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "setEvent", _soaLogger.ConvertXMLToString(eventInfo));
                }

                //Execute operation
                CProcessStateCollection processState;
                using (IWokflowSOA workflow = new WorkflowFacade())
                    processState = workflow.setEvents(eventInfoStr);

                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(CXmlAssembler.CProcessStateCollectionToXml(processState));

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "pefonmActivity", _soaLogger.ConvertXMLToString(xmlDoc));
                }
                return xmlDoc;

            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "SetEventLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");

            }
        }

        /// <summary>
        /// Method responsible for process secure getCases.
        /// </summary>
        /// <param name="caseFilters">The case filters.</param>
        /// <returns></returns>
        private XmlDocument SecureGetCases(string caseFilters)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            caseFilters = HandleAmpersand(caseFilters);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                string xmlDocOuter = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseFilters).OuterXml;
                xmlDocOuter = SOAOperationUtils.ReplaceEmojisChars(xmlDocOuter);
                xmlDoc.LoadXml(xmlDocOuter);
            }
            else
            {
                xmlDoc.LoadXml(caseFilters);
            }
            return GetCasesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process GetCasesLogic.
        /// </summary>
        /// <param name="casesFilters">The cases filters.</param>
        /// <returns></returns>
        private XmlDocument GetCasesLogic(XmlDocument casesFilters)
        {
            CCacheManager.CheckCacheSynchronization();  //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "getCases", _soaLogger.ConvertXMLToString(casesFilters));
                }

                //Execute operation
                CProcessStateCollection processState;
                using (IWokflowSOA workflow = new WorkflowFacade())
                    processState = workflow.getCases(casesFilters);

                XmlSerializer serializer = new XmlSerializer(typeof(CProcessStateCollection));

                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, processState);

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "getCases", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;

            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetCasesLogic", ex.Message);

                //return the error in an xml
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process secure SaveActivity.
        /// </summary>
        /// <param name="activityInfo">The activity information.</param>
        /// <returns></returns>
        private XmlDocument SecureSaveActivity(string activityInfo)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            activityInfo = HandleAmpersand(activityInfo);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(activityInfo);
            }
            else
            {
                xmlDoc.LoadXml(activityInfo);
            }

            return SaveActivityLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process SaveActivityLogic.
        /// </summary>
        /// <param name="activityInfo">The activity information.</param>
        /// <returns></returns>
        private XmlDocument SaveActivityLogic(XmlDocument activityInfo)
        {

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "saveActivity", _soaLogger.ConvertXMLToString(activityInfo));
                }

                //Execute operation
                CProcessStateVO processState;
                using (IWokflowSOA workflow = new WorkflowFacade())
                    processState = workflow.saveActivity(activityInfo);

                XmlSerializer serializer = new XmlSerializer(typeof(CProcessStateVO));
                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, processState);

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "saveActivity", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "SaveActivityLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");

            }

        }

        /// <summary>
        /// Method responsible for process secure getActivities.
        /// </summary>
        /// <param name="activityFilters">The activity filters.</param>
        /// <returns></returns>
        private XmlDocument SecureGetActivities(string activityFilters)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            activityFilters = HandleAmpersand(activityFilters);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(activityFilters);
            }
            else
            {
                xmlDoc.LoadXml(activityFilters);
            }
            return GetActivitiesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process GetActivitiesLogic.
        /// </summary>
        /// <param name="activitiesFilters">The activities filters.</param>
        /// <returns></returns>
        private XmlDocument GetActivitiesLogic(XmlDocument activitiesFilters)
        {
            CCacheManager.CheckCacheSynchronization();  //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "getActivities", _soaLogger.ConvertXMLToString(activitiesFilters));
                }
                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                XmlSerializer serializer = new XmlSerializer(typeof(CWorkItemCollection));
                XmlDocument xmlDoc;
                xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, workflow.getActivities(activitiesFilters));

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "getActivities", _soaLogger.ConvertXMLToString(xmlDoc));
                }
                return xmlDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetActivitiesLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process secure suspendCases.
        /// </summary>
        /// <param name="cases">The cases information.</param>
        /// <returns></returns>
        private XmlDocument SecureSuspendCases(string cases)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            cases = HandleAmpersand(cases);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(cases);
            }
            else
            {
                xmlDoc.LoadXml(cases);
            }
            return SuspendCasesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process SuspendCasesLogic.
        /// </summary>
        /// <param name="cases">The cases information.</param>
        /// <returns></returns>
        private XmlDocument SuspendCasesLogic(XmlDocument cases)
        {
            // Trace Request
            if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "suspendCases", _soaLogger.ConvertXMLToString(cases));
            }

            //Execute operation
            IWokflowSOA workflow = new WorkflowFacade();
            XmlSerializer serializer = new XmlSerializer(typeof(CProcessCollection));
            XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, workflow.suspendCases(cases));

            // Trace Response
            if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "suspendCases", _soaLogger.ConvertXMLToString(xmlDoc));
            }

            return xmlDoc;

        }

        /// <summary>
        /// Method responsible for process secure resumeCases.
        /// </summary>
        /// <param name="cases">The cases information.</param>
        /// <returns></returns>
        private XmlDocument SecureResumeCases(string cases)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            cases = HandleAmpersand(cases);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(cases);
            }
            else
            {
                xmlDoc.LoadXml(cases);
            }
            return ResumeCasesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process resumeCasesLogic.
        /// </summary>
        /// <param name="cases">The cases information.</param>
        /// <returns></returns>
        private XmlDocument ResumeCasesLogic(XmlDocument cases)
        {
            // Trace Request
            if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "resumeCases", _soaLogger.ConvertXMLToString(cases));
            }

            //Execute operation
            IWokflowSOA workflow = new WorkflowFacade();
            XmlSerializer serializer = new XmlSerializer(typeof(CProcessCollection));
            XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, workflow.resumeCases(cases));
            // Trace Response
            if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "resumeCases", _soaLogger.ConvertXMLToString(xmlDoc));
            }
            return xmlDoc;


        }

        /// <summary>
        /// Method responsible for process secure GetClosedActivities.
        /// </summary>
        /// <param name="caseInfo">The case information.</param>
        /// <returns></returns>
        private XmlDocument SecureGetClosedActivities(string caseInfo)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            caseInfo = HandleAmpersand(caseInfo);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseInfo);
            }
            else
            {
                xmlDoc.LoadXml(caseInfo);
            }
            return GetClosedActivitiesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process GetClosedActivitiesLogic.
        /// </summary>
        /// <param name="caseInfo">The case information.</param>
        /// <returns></returns>
        private XmlDocument GetClosedActivitiesLogic(XmlDocument caseInfo)
        {
            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "gGetClosedActivities", _soaLogger.ConvertXMLToString(caseInfo));
                }
                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                XmlSerializer serializer = new XmlSerializer(typeof(CWorkItemCollection));
                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, workflow.getClosedActivities(caseInfo));
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "gGetClosedActivities", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetClosedActivitiesLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process secure getEvents.
        /// </summary>
        /// <param name="actFilters">The activity filters.</param>
        /// <returns></returns>
        private XmlDocument SecureGetEvents(string actFilters)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            actFilters = HandleAmpersand(actFilters);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(actFilters);
            }
            else
            {
                xmlDoc.LoadXml(actFilters);
            }
            return GetEventsLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process GetEventsLogic.
        /// </summary>
        /// <param name="activitiesFilters">The activities filters.</param>
        /// <returns></returns>
        private XmlDocument GetEventsLogic(XmlDocument activitiesFilters)
        {
            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "getEvents", _soaLogger.ConvertXMLToString(activitiesFilters));
                }

                //Execute operation
                CWorkItemCollection resultEvents;
                using (IWokflowSOA workflow = new WorkflowFacade())
                    resultEvents = workflow.getEvents(activitiesFilters);

                XmlSerializer serializer = new XmlSerializer(typeof(CWorkItemCollection));
                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, resultEvents);

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "getEvents", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetEventsLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");

            }
        }

        /// <summary>
        /// Method responsible for process SecureGetWorkflowClasses.
        /// </summary>
        /// <param name="category">The category information.</param>
        /// <returns></returns>
        private XmlDocument SecureGetWorkflowClasses(string category)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            category = HandleAmpersand(category);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(category);
            }
            else
            {
                xmlDoc.LoadXml(category);
            }
            return GetWorkflowClassesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process GetWorkflowClassesLogic.
        /// </summary>
        /// <param name="category">The category information.</param>
        /// <returns></returns>
        private XmlDocument GetWorkflowClassesLogic(XmlDocument category)
        {

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "getWorkflowCases", _soaLogger.ConvertXMLToString(category));
                }

                SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(category.OuterXml);

                string categoryName = Prirenor.UtilCommon.UtilCommons.GetParamFromXml(category, "/PrireNorWSParam/category");
                XmlDocument xmlRtnValue = getWorkflowClasses2(categoryName);
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "getWorkflowCases", _soaLogger.ConvertXMLToString(xmlRtnValue));
                }

                return xmlRtnValue;
            }
            catch (Exception exception)
            {
                _soaLogger.WriteError("WorkflowManager", "GetWorkflowClassesLogic", exception.Message);

                // This is necessary due to XML Injection
                if (exception is SecureXmlException)
                {
                    throw exception;
                }
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(exception, "1");
            }
        }

        /// <summary>
        /// Method responsible for process SecureGetCategories.
        /// </summary>
        /// <param name="appName">The applicaton Name.</param>
        /// <returns></returns>
        private XmlDocument SecureGetCategories(string appName)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            appName = HandleAmpersand(appName);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(appName);
            }
            else
            {
                xmlDoc.LoadXml(appName);
            }
            return GetCategoriesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process GetCategoriesLogic.
        /// </summary>
        /// <param name="application">The application information.</param>
        /// <returns></returns>
        private XmlDocument GetCategoriesLogic(XmlDocument application)
        {

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "getCategories", _soaLogger.ConvertXMLToString(application));
                }

                string applicationName = Prirenor.UtilCommon.UtilCommons.GetParamFromXml(application, "/PrireNorWSParam/application");
                string cultureName = Prirenor.UtilCommon.UtilCommons.GetParamFromXml(application, "/PrireNorWSParam/language", false, string.Empty, false, "");

                XmlDocument xmlRtnValue = getCategoriesLocalized(applicationName, cultureName);
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "getCategories", _soaLogger.ConvertXMLToString(xmlRtnValue));
                }

                return xmlRtnValue;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetCategoriesLogic", ex.Message);
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process secure abortCases.
        /// </summary>
        /// <param name="info">The XML info.</param>
        /// <returns></returns>
        private XmlDocument SecureAbortCases(string info)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            info = HandleAmpersand(info);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(info);
            }
            else
            {
                xmlDoc.LoadXml(info);
            }
            return AbortCasesLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process AbortCasesLogic.
        /// </summary>
        /// <param name="casesInfo">The cases information.</param>
        /// <returns></returns>
        private XmlDocument AbortCasesLogic(XmlDocument casesInfo)
        {
            CCacheManager.CheckCacheSynchronization();  //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.

            //String with the request
            string casesInfoStr = casesInfo.OuterXml;

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "abortCases", _soaLogger.ConvertXMLToString(casesInfo));
                }
                //Execute operation
                CProcessCollection processCollection;
                using (IWokflowSOA workflow = new WorkflowFacade())
                    processCollection = workflow.abortCases(casesInfoStr);

                XmlSerializer serializer = new XmlSerializer(typeof(CProcessCollection));

                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, processCollection);
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "abortCases", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;

            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "AbortCasesLogic", ex.Message);
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process secure getAssignationLog.
        /// </summary>
        /// <param name="info">The XML info.</param>
        /// <returns></returns>
        private XmlDocument SecureGetAssignationLog(string info)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            info = HandleAmpersand(info);
            // Validates if the xml document has XML injection
            if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
            {
                xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(info);
            }
            else
            {
                xmlDoc.LoadXml(info);
            }
            return GetAssignationLogLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process getAssignationLog.
        /// </summary>
        /// <param name="caseInfo">The cases information.</param>
        /// <returns></returns>
        private XmlDocument GetAssignationLogLogic(XmlDocument caseInfo)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "getAssignation", _soaLogger.ConvertXMLToString(caseInfo));
                }

                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                XmlDocument xmlDoc = workflow.getAssignationLog(caseInfo);

                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "getAssignation", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;

            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetAssignationLogLogic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process assignActivity.
        /// </summary>
        /// <param name="info">The XML info.</param>
        /// <returns></returns>
        private XmlDocument SecureAssignActivity(string info)
        {

            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            info = HandleAmpersand(info);
            try
            {
                // Validates if the xml document has XML injection
                if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
                {
                    xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(info);
                }
                else
                {
                    xmlDoc.LoadXml(info);
                }
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "SecureAssignActivity", ex.Message);

                throw new SecureXmlException(ex.Message);
            }
            return AssignActivityLogic(xmlDoc);
        }

        /// <summary>
        /// Method responsible for process assignActivity.
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <returns></returns>
        private XmlDocument AssignActivityLogic(XmlDocument xmlDoc)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument responseXmlDoc;
            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "assignActivity", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                #region OperationLogic

                //Reassign the work item
                CWorkItem workItem = null;
                int idCase = 0;
                int idTask = 0;

                //Create impersonate user
                CCredential credential = GetCredential(xmlDoc);
                if (credential == null)
                {
                    throw new InvalidWebServiceRequest("The user who assigns does not exist");
                }

                //Check param
                List<int> newIdUsers = GetNewIdUser(xmlDoc);
                for (int i = 0; i < newIdUsers.Count; i++)
                {
                    if (newIdUsers[i] > 0)
                    {
                        List<int> args = new List<int>();
                        args = GetArgs(xmlDoc);
                        if (args.Count > 0)
                        {
                            idCase = args[0];
                            idTask = args[1];
                        }
                        else
                        {
                            throw new InvalidWebServiceRequest("WorkItem does not exist");
                        }

                        //Get process instance
                        workItem = CProcessManager.getProcessInstance(credential, idCase).getWorkItem(idTask);

                        if (workItem == null)
                        {
                            throw new InvalidWebServiceRequest("WorkItem not found");
                        }
                    }
                    else
                    {
                        throw new InvalidWebServiceRequest("User does not exist");
                    }
                    if (((CWorkItemVO)workItem).WorkItemState != EWorkItemState.Readed && ((CWorkItemVO)workItem).WorkItemState != EWorkItemState.READY)
                    {
                        throw new InvalidWebServiceRequest("WorkItem is not active");
                    }

                    // Register cache manualy due to impersonate login
                    CCacheManager.RegisterOperationCache();
                    if (i == 0)
                        CWorkflowManager.WfManager.assignWorkItem(credential, idCase, idTask, newIdUsers[i], true);
                    else
                        CWorkflowManager.WfManager.assignWorkItem(credential, idCase, idTask, newIdUsers[i], false);
                }
                #endregion

                //Execute operation
                responseXmlDoc = new XmlDocument();
                responseXmlDoc.LoadXml(string.Format("<PrireNorWSResponse>{0}</PrireNorWSResponse>", "Reassign sucessfull"));
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "assignActivity", _soaLogger.ConvertXMLToString(responseXmlDoc));
                }


            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "AssignActivityLogic", ex.Message);
                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
            finally
            {
                // Always unregister due to impersonate user
                CCacheManager.UnregisterOperationCache();
            }

            return responseXmlDoc;
        }

        private XmlDocument GrantCaseAccessSecure(string caseAccessXML)
        {
            XmlDocument rspXmlDoc = new XmlDocument();
            rspXmlDoc.XmlResolver = null;

            // Se crea el nodo raíz del XML es deecir PrireNorWSResponse
            XmlElement resultXmlElement = rspXmlDoc.CreateElement("PrireNorWSResponse");
            rspXmlDoc.AppendChild(resultXmlElement);

            try
            {

                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "GrantCaseAccess", caseAccessXML);
                }

                XmlDocument casaAccessXmlDoc = new XmlDocument();
                if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
                {
                    casaAccessXmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseAccessXML);
                }
                else
                {
                    casaAccessXmlDoc.LoadXml(caseAccessXML);
                }
                using (CaseAccessManager caseAccessManager = new CaseAccessManager())
                {
                    foreach (XmlNode caseAccessNode in casaAccessXmlDoc.SelectNodes("/PrireNorWSParam/CaseAccess"))
                    {
                        int idCase = Convert.ToInt32(UtilCommons.GetXmlNodeAttributeValue(caseAccessNode, "idCase", ""));
                        XmlElement caseAccessXmlElement = rspXmlDoc.CreateElement("CaseAccess");
                        caseAccessXmlElement.SetAttribute("idCase", idCase.ToString());
                        resultXmlElement.AppendChild(caseAccessXmlElement);
                        try
                        {
                            int? idCaseAccess = caseAccessManager.GetIdCaseAccess(idCase);

                            if (idCaseAccess != null)
                            {
                                foreach (XmlNode userName in caseAccessNode.SelectNodes("UserName"))
                                {
                                    try
                                    {
                                        caseAccessManager.GrantCaseAccess(idCaseAccess.Value, userName.InnerText);
                                    } // Se captura aquí para que continue el recorrido por los indicadores
                                    catch (Exception ex)
                                    {
                                        _soaLogger.WriteError("WorkflowManager", "GrantCaseAccessSecure", ex.Message);
                                        XmlElement errorMessageXmlElement = rspXmlDoc.CreateElement("ErrorMessage");
                                        errorMessageXmlElement.InnerText = string.Format("Invalid Username or Domain {0}. {1}", userName.InnerText, ex.Message);
                                        caseAccessXmlElement.AppendChild(errorMessageXmlElement);
                                        continue;
                                    }
                                }

                            }
                        } // Se captura aquí para que continue el recorrido por los indicadores
                        catch (Exception ex)
                        {
                            _soaLogger.WriteError("WorkflowManager", "GrantCaseAccessSecure", ex.Message);
                            XmlElement errorMessageXmlElement = rspXmlDoc.CreateElement("ErrorMessage");
                            errorMessageXmlElement.InnerText = string.Format("Error granting access. {0}", ex.Message);
                            caseAccessXmlElement.AppendChild(errorMessageXmlElement);

                        }
                    } // Finaliza el foreach a lo cases
                    if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                    {
                        _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "GrantCaseAccess", _soaLogger.ConvertXMLToString(rspXmlDoc));
                    }

                    return rspXmlDoc;
                } // Finaliza el using Manager

            }
            catch (XmlException xmlEx) // Excepcion de validación del xmlRequest
            {
                _soaLogger.WriteError("WorkflowManager", "GrantCaseAccessSecure", xmlEx.Message);
                throw new CaseAccessException(BaseApplicationException.ENumberError.GENERAL_XML, "Unable to parse XML request. The xml document is empty or invalid.", xmlEx);
            }
            catch (Exception ex) // Excepcion en todo el proceso del ciclo
            {
                _soaLogger.WriteError("WorkflowManager", "GrantCaseAccessSecure", ex.Message);
                XmlElement errorMessageXmlElement = rspXmlDoc.CreateElement("ErrorMessage");
                errorMessageXmlElement.InnerText = string.Format("Error granting access. {0}", ex.Message);
                resultXmlElement.AppendChild(errorMessageXmlElement);
                return rspXmlDoc;
            }
        }
        #endregion

        #region Revoke methods

        /// <summary>
        /// Revoke the case access.
        /// </summary>
        /// <param name="caseAccessXML">The case access XML document.</param>
        /// <returns></returns>
        private XmlDocument SecureRevokeCaseAccess(string caseAccessXML)
        {
            //Determine if need refresh due to another AppDomain has changed and to LogOut when no Arc will be found.
            CCacheManager.CheckCacheSynchronization();

            XmlDocument rspXmlDoc = new XmlDocument();
            rspXmlDoc.XmlResolver = null;

            // Se crea el nodo raíz del XML es deecir PrireNorWSResponse
            XmlElement resultXmlElement = rspXmlDoc.CreateElement("PrireNorWSResponse");
            rspXmlDoc.AppendChild(resultXmlElement);

            try
            {
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "RevokeCaseAccess", caseAccessXML);
                }

                XmlDocument casaAccessXmlDoc = new XmlDocument();
                if (CSettingsFactory.GetBoolean("ValidateXMLInjection", true))
                {
                    casaAccessXmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseAccessXML);
                }
                else
                {
                    casaAccessXmlDoc.LoadXml(caseAccessXML);
                }
                using (CaseAccessManager caseAccessManager = new CaseAccessManager())
                {
                    foreach (XmlNode caseAccessNode in casaAccessXmlDoc.SelectNodes("/PrireNorWSParam/CaseAccess"))
                    {
                        int idCase = Convert.ToInt32(UtilCommons.GetXmlNodeAttributeValue(caseAccessNode, "idCase", ""));
                        XmlElement caseAccessXmlElement = rspXmlDoc.CreateElement("CaseAccess");
                        caseAccessXmlElement.SetAttribute("idCase", idCase.ToString());
                        resultXmlElement.AppendChild(caseAccessXmlElement);
                        try
                        {
                            int? idCaseAccess = caseAccessManager.GetIdCaseAccess(idCase);

                            if (idCaseAccess != null)
                            {
                                foreach (XmlNode userName in caseAccessNode.SelectNodes("UserName"))
                                {
                                    try
                                    {
                                        caseAccessManager.RevokeCaseAccess(idCaseAccess.Value, userName.InnerText);
                                    } // Se captura aquí para que continue el recorrido por los indicadores

                                    catch (Exception ex)
                                    {
                                        _soaLogger.WriteError("WorkflowManager", "SecureRevokeCaseAccess", ex.Message);
                                        XmlElement errorMessageXmlElement = rspXmlDoc.CreateElement("ErrorMessage");
                                        errorMessageXmlElement.InnerText = string.Format("Invalid Username or Domain {0}. {1}", userName.InnerText, ex.Message);
                                        caseAccessXmlElement.AppendChild(errorMessageXmlElement);
                                        continue;
                                    }
                                }
                            }
                        } // Se captura aquí para que continue el recorrido por los indicadores
                        catch (Exception ex)
                        {
                            _soaLogger.WriteError("WorkflowManager", "SecureRevokeCaseAccess", ex.Message);
                            XmlElement errorMessageXmlElement = rspXmlDoc.CreateElement("ErrorMessage");
                            errorMessageXmlElement.InnerText = string.Format("Error revoking access. {0}", ex.Message);
                            caseAccessXmlElement.AppendChild(errorMessageXmlElement);
                        }
                    }

                    // Traceo de la respuesta
                    if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                    {
                        _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "RevokeCaseAccess", _soaLogger.ConvertXMLToString(rspXmlDoc));
                    }
                    return rspXmlDoc;
                }
            }
            catch (XmlException xmlEx) // Excepcion de validación del xmlRequest
            {
                _soaLogger.WriteError("WorkflowManager", "SecureRevokeCaseAccess", xmlEx.Message);
                throw new CaseAccessException(BaseApplicationException.ENumberError.GENERAL_XML, "Unable to parse XML request. The xml document is empty or invalid.", xmlEx);
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "SecureRevokeCaseAccess", ex.Message);
                XmlElement errorMessageXmlElement = rspXmlDoc.CreateElement("ErrorMessage");
                errorMessageXmlElement.InnerText = string.Format("Error revoking access. {0}", ex.Message);
                resultXmlElement.AppendChild(errorMessageXmlElement);
                return rspXmlDoc;
            }
        }
        #endregion

        #region API's Logic

        /// <summary>
        /// Method responsible for process secure evalRuleLogic.
        /// </summary>
        /// <param name="assertionInfo">The assertion information.</param>
        /// <returns></returns>
        private XmlDocument SecureEvalRuleLogic(XmlDocument assertionInfo)
        {
            XmlDocument xmlDoc; //Document response
            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "evalRule", _soaLogger.ConvertXMLToString(assertionInfo));
                }

                //No need to do something only check XML Injection
                SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(assertionInfo.OuterXml);

                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(string.Format("<PrireNorWSResponse>{0}</PrireNorWSResponse>", workflow.evalRule(assertionInfo) ? "True" : "False"));
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "evalRule", _soaLogger.ConvertXMLToString(xmlDoc));
                }

            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "SecureEvalRuleLogic", ex.Message);
                if (ex is SecureXmlException)
                {
                    throw ex;
                }

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
            return xmlDoc;
        }

        /// <summary>
        /// Method responsible for process RollbackCaseLogic.
        /// </summary>
        /// <param name="caseInfo">The case information.</param>
        /// <returns></returns>
        private XmlDocument RollbackCaseLogic(string caseInfo)
        {

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "rollbackCase", caseInfo);
                }

                XmlDocument xmlDoc = SecureXMLUtil.GetXmlDocumentIgnoringTDTAndEntitiesFrom(caseInfo);

                //Execute operation
                IWokflowSOA workflow = new WorkflowFacade();
                XmlDocument resultDoc = new XmlDocument();
                resultDoc.LoadXml(string.Format("<PrireNorWSResponse>{0}</PrireNorWSResponse>", workflow.rollbackCase(xmlDoc).ToString()));
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "rollbackCase", _soaLogger.ConvertXMLToString(resultDoc));
                }

                return resultDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "RollbackCaseLogic", ex.Message);
                if (ex is SecureXmlException)
                {
                    throw ex;
                }

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
        }

        /// <summary>
        /// Method responsible for process GetSecureCategoriesLocalized.
        /// </summary>
        /// <param name="applicationName">The application name.</param>
        /// <param name="cultureName">The culture name.</param>
        /// <returns></returns>
        private XmlDocument GetSecureCategoriesLocalized(String applicationName, String cultureName)
        {
            XmlDocument xmlDoc;
            try
            {
                //Execute operation
                CCategoryCollection arcCol;
                using (IWokflowSOA workflow = new WorkflowFacade())
                {
                    if (!UtilCommons.IsEmpty(cultureName))
                    {
                        // Validate if exist a language with this id
                        CLanguage language = new CLanguageManager().GetLanguage(cultureName.ToUpper());
                        if (language == null || !language.Enabled)
                        {
                            cultureName = string.Empty;
                        }
                    }
                    arcCol = workflow.getCategories(applicationName, cultureName);
                }
                XmlSerializer serializer = new XmlSerializer(typeof(CCategoryCollection));
                xmlDoc = UtilCommons.ToXmlDocument(serializer, arcCol);
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetSecureCategoriesLocalized", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");
            }
            return xmlDoc;
        }

        /// <summary>
        ///  Method responsible for process GetWorkflowClasses2Logic.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <returns></returns>
        private XmlDocument GetWorkflowClasses2Logic(string categoryName)
        {

            try
            {
                // Trace Request
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Request", "GetWorkflowClasses2", categoryName);
                }

                //Execute operation
                CWorkflowClassesCollection resultclass;
                using (IWokflowSOA workflow = new WorkflowFacade())
                    resultclass = workflow.getWorkflowClasses(categoryName);

                XmlSerializer serializer = new XmlSerializer(typeof(CWorkflowClassesCollection));
                XmlDocument xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, resultclass);
                // Trace Response
                if (TraceManager.GetTrace(PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response).IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
                {
                    _soaLogger.WriteSpecificInfo("WorkflowManager", "Response", "GetWorkflowClasses2", _soaLogger.ConvertXMLToString(xmlDoc));
                }

                return xmlDoc;
            }
            catch (Exception ex)
            {
                _soaLogger.WriteError("WorkflowManager", "GetWorkflowClasses2Logic", ex.Message);

                return Prirenor.UtilCommon.UtilCommons.BuildProcessErrorXml(ex, "1");

            }

        }

        #endregion

        #endregion

        #endregion

        #region Obsolete Methods
        /// <summary>
        /// Cleans the test data.
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        [WebMethod]
        public XmlDocument cleanTestData(XmlDocument caseInfo)
        {
            if (SOAOperationUtils.EnabledMethod("cleanTestData"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "cleanTestData", "");
                return SOASecureExecutor.SecureXml(() => SecureCleanTestData(caseInfo));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }
        /// <summary>
        /// Method that evaluate a prirenor Rule.
        /// </summary>
        /// <param name="assertionInfo">An XML that defines the Rule to be evaluate</param>
        /// <returns>An XML indicating True or False.</returns>
        [WebMethod]
        public XmlDocument evalRule(XmlDocument assertionInfo)
        {
            if (SOAOperationUtils.EnabledMethod("evalRule"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "evalRule", "");
                return SOASecureExecutor.SecureXml(() => SecureEvalRuleLogic(assertionInfo));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }

        /// <summary>
        /// Method that obtains the list of work flow applications 
        /// </summary>
        /// <returns>A CApplicationCollection with the list of applications.</returns> 
        [WebMethod]
        public XmlDocument getApplications()
        {
            if (SOAOperationUtils.EnabledMethod("getApplications"))
            {
                XmlDocument xmlDoc;
                try
                {
                    _soaLogger.WriteInfo("WorkflowManager", "getApplications", "");
                    //Execute requested operation
                    CApplicationCollection appCol;
                    using (IWokflowSOA workflow = new WorkflowFacade())
                        appCol = workflow.getApplications();

                    XmlSerializer serializer = new XmlSerializer(typeof(CApplicationCollection));
                    xmlDoc = Prirenor.UtilCommon.UtilCommons.ToXmlDocument(serializer, appCol);
                }
                catch (Exception ex)
                {
                    xmlDoc = BuildExceptionXml(ex);
                }
                return xmlDoc;
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }
        }
        /// <summary>
        /// Brief history of the assignations made for a process.
        /// </summary>
        /// <param name="caseInfo"> 
        /// TAGs that can be send in the XML are:
        ///     - IdCase
        /// </param>
        /// <returns>Assignation changes of a process in the form of an xml.</returns>
        [WebMethod]
        public XmlDocument getAssignationLog(XmlDocument caseInfo)
        {
            if (SOAOperationUtils.EnabledMethod("getAssignationLog"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getAssignationLog", "");
                return SOASecureExecutor.SecureXml(() => SecureGetAssignationLog(caseInfo.OuterXml));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }

        /// <summary>
        /// Brief history of the assignations made for a process.
        /// </summary>
        /// <param name="info">
        /// XML where the IdCase is present with the assignation information.
        /// </param>
        /// <returns>Assignation changes of a process in the form of an XML string.</returns>
        [WebMethod]
        public string getAssignationLogAsString(string info)
        {
            if (SOAOperationUtils.EnabledMethod("getAssignationLogAsString"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getAssignationLogAsString", "");
                return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetAssignationLog(info)).OuterXml);
            }
            else
            {
                return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";
            }

        }

        /// <summary>
        /// Method that obtains the list of work flow applications Also, this method filters Category list 
        /// by Language Code and set description label for them.
        /// </summary>
        /// <returns>A CApplicationCollection with the list of applications.</returns>    
        [WebMethod]
        public XmlDocument getCategories(XmlDocument application)
        {
            if (SOAOperationUtils.EnabledMethod("getCategories"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getCategories", "");
                return SOASecureExecutor.SecureXml(() => SecureGetCategories(application.OuterXml));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }
        }

        /// <summary>
        /// Method that obtains the list of work flow applications Also, this method filters Category list 
        /// by Language Code and set description label for them.
        /// </summary>
        /// <returns>A CApplicationCollection with the list of applications.</returns>		
        [WebMethod]
        public XmlDocument getCategories2(string applicationName)
        {
            if (SOAOperationUtils.EnabledMethod("getCategories2"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getCategories2", "");
                return SOASecureExecutor.SecureXml(() => getCategoriesLocalized(applicationName, string.Empty));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }

        /// <summary>
        /// Method that obtains the list of work flow applications Also, this method filters Category list 
        /// by Language Code and set description label for them.
        /// </summary>
        /// <returns>A CApplicationCollection the list of applications.</returns>
        [WebMethod]
        public string getCategoriesAsString(string appName)
        {
            if (SOAOperationUtils.EnabledMethod("getCategoriesAsString"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getCategoriesAsString", "");
                return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetCategories(appName)).OuterXml);
            }
            else
            {
                return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";
            }

        }

        /// <summary>
        /// Method that obtains the list of work flow applications Also, this method filters the
        /// category list by a given app name.
        /// </summary>
        /// <param name="applicationName">The name of the application</param>
        /// <returns>A CApplicationCollection with the list of applications.</returns>
        [WebMethod]
        public XmlDocument getCategoriesFromApplicationName(string applicationName)
        {
            if (SOAOperationUtils.EnabledMethod("getCategoriesFromApplicationName"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getCategoriesFromApplicationName", "");
                return SOASecureExecutor.SecureXml(() => getCategories2(applicationName));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }


        /// <summary>
        /// This method returns the category of a prirenor application
        /// </summary>
        /// <param name="applicationName">Application name</param>
        /// <param name="cultureName">Language code for category description</param>
        /// <returns> The category for this prirenor application.</returns>
        [WebMethod]
        public XmlDocument getCategoriesLocalized(string applicationName, string cultureName)
        {
            if (SOAOperationUtils.EnabledMethod("getCategoriesLocalized"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getCategoriesLocalized", "");
                return SOASecureExecutor.SecureXml(() => GetSecureCategoriesLocalized(applicationName, cultureName));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }

        /// <summary>
        /// Method that obtains the list of class workflow applications
        /// </summary>
        /// <param name="category">XML input parameter with param "category" to filter</param>
        /// <returns>A CWorkflowClassesCollection the list of the available class workflow</returns>
        [WebMethod]
        public XmlDocument getWorkflowClasses(XmlDocument category)
        {
            if (SOAOperationUtils.EnabledMethod("getWorkflowClasses"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getWorkflowClasses", "");
                return SOASecureExecutor.SecureXml(() => SecureGetWorkflowClasses(category.OuterXml));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }
        /// <summary>
        /// Method that obtains the list of class workflow applications 
        /// </summary>
        /// <param name="categoryName">The category name</param>
        /// <returns>A CApplicationCollection the list of applications.</returns>
        [WebMethod]
        public XmlDocument getWorkflowClasses2(string categoryName)
        {
            if (SOAOperationUtils.EnabledMethod("getWorkflowClasses2"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getWorkflowClasses2", "");
                return SOASecureExecutor.SecureXml(() => GetWorkflowClasses2Logic(categoryName));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }
        /// <summary>
        /// Method that obtains the list of class workflow applications 
        /// </summary>
        /// <param name="category">The category information</param>
        /// <returns>A CApplicationCollection the list of applications.</returns>
        [WebMethod]
        public string getWorkflowClassesAsString(string category)
        {
            if (SOAOperationUtils.EnabledMethod("getWorkflowClassesAsString"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getWorkflowClassesAsString", "");
                return SOAOperationUtils.ReplaceEmojisChars(SOASecureExecutor.SecureXml(() => SecureGetWorkflowClasses(category)).OuterXml);
            }
            else
            {
                return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";
            }

        }
        /// <summary>
        /// Method that obtains the list of class workflow applications of a category
        /// </summary>
        /// <param name="categoryName">The category name</param>
        /// <returns>A CWorkflowClassesCollection with the list of class workflow.</returns>
        [WebMethod]
        public XmlDocument getWorkflowClassesFromCategoryName(string categoryName)
        {
            if (SOAOperationUtils.EnabledMethod("getWorkflowClassesFromCategoryName"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "getWorkflowClassesFromCategoryName", "");
                return getWorkflowClasses2(categoryName);
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }
        }

        /// <summary>
        /// .Net Ping to know if the Web Service is ok
        /// </summary>
        /// <returns>A greeting with the given message.</returns>
        [WebMethod]
        public string ping(string sMessage)
        {
            if (SOAOperationUtils.EnabledMethod("ping"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "ping", "");
                // Instanciate wokflow object
                new WorkflowFacade();
                return "Hello " + sMessage;
            }
            else
            {
                return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";
            }
        }
        /// <summary>
        /// Method that resume suspended cases.
        /// </summary>
        /// <param name="cases">An XML where the filters or IDs are indicated.</param>
        /// <returns>XML with the cases resumed</returns>
        [WebMethod]
        public XmlDocument resumeCases(XmlDocument cases)
        {
            if (SOAOperationUtils.EnabledMethod("resumeCases"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "resumeCases", "");
                return SOASecureExecutor.SecureXml(() => SecureResumeCases(cases.OuterXml));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }

        /// <summary>
        /// Method that resume suspended cases.
        /// </summary>
        /// <param name="cases">An XML where the filters or IDs are indicated.</param>
        /// <returns>XML with the cases resumed</returns>
        [WebMethod]
        public string resumeCasesAsString(string cases)
        {
            if (SOAOperationUtils.EnabledMethod("resumeCasesAsString"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "resumeCasesAsString", "");
                return SOASecureExecutor.SecureXml(() => SecureResumeCases(cases)).OuterXml;
            }
            else
            {
                return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";
            }

        }
        /// <summary>
        /// Method Rollback to the last state of a case.
        /// </summary>
        /// <param name="caseInfo">Case information</param>
        /// <returns>The result of the operation</returns>		
        [WebMethod]
        public XmlDocument rollbackCase(XmlDocument caseInfo)
        {
            if (SOAOperationUtils.EnabledMethod("rollbackCase"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "rollbackCase", "");
                return SOASecureExecutor.SecureXml(() => RollbackCaseLogic(caseInfo.OuterXml));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }
        /// <summary>
        /// Method that suspends cases.
        /// </summary>
        /// <param name="cases">An XML where the filters or IDs are indicated.</param>
        /// <returns>XML with the cases suspended</returns>
        [WebMethod]
        public XmlDocument suspendCases(XmlDocument cases)
        {
            if (SOAOperationUtils.EnabledMethod("suspendCases"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "suspendCases", "");
                return SOASecureExecutor.SecureXml(() => SecureSuspendCases(cases.OuterXml));
            }
            else
            {
                return BuildExceptionXml(new Exception("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED"));
            }

        }

        /// <summary>
        /// Method that suspends cases.
        /// </summary>
        /// <param name="cases">An XML where the filters or IDs are indicated.</param>
        /// <returns>XML with the cases suspended</returns>
        [WebMethod]
        public string suspendCasesAsString(string cases)
        {
            if (SOAOperationUtils.EnabledMethod("suspendCasesAsString"))
            {
                _soaLogger.WriteInfo("WorkflowManager", "suspendCasesAsString", "");
                return SOASecureExecutor.SecureXml(() => SecureSuspendCases(cases)).OuterXml;
            }
            else
            {
                return "THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED";
            }

        }
        #endregion
    }
}
