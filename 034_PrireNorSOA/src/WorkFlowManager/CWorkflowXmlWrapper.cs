/*
 * Exposes workflow operations to a web service layer. It takes XML requests whose root is
 * PrireNorWSParam, pulls out parameters with UtilCommons.GetParamFromXml, loads a credential for
 * the named domain and user (or a fixed default account when both are blank), and forwards the
 * work to WfManager or other workflow services. Batch methods walk the child elements of Cases or
 * Events and catch failures per item, turning each one into an error entry through errorManager so
 * one bad item does not stop the rest. errorManager reads messages gathered by the request's
 * CSOALogger, so each method fetches that logger before items run. The constructor sets the
 * thread's UI culture and date patterns, and doWorkItem wraps its work in operation cache
 * registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Prirenor.Injection;

using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.WFES;

using PrireNor.EntityManager;
using PrireNor.Cache;
using PrireNor.SOA.ExceptionManagement;
using Prirenor.Interfaces;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using PrireNor.Defs.WFES;
using PrireNor.WFES.Util;
using static PrireNor.WFES.CWorkflowManager;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.Log;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.SOA.WorkFlowManager
{
    /// <summary>
    /// Class that exposes the workflow manager for the web service
    /// </summary>
    public class CWorkflowXmlWrapper
    {
        #region Constructor

        /// <summary>
        /// Constructor for the workflow manager
        /// </summary>
        public CWorkflowXmlWrapper()
        {
            //Creates sepecific GLOBAL Culture
            string sGlobalCultureSite = CSettingsFactory.Settings["GlobalCulture"];
            // A missing or whitespace-only GlobalCulture setting falls back to en-US, so
            // CreateSpecificCulture always receives a non-empty culture name.
            if (sGlobalCultureSite == null || sGlobalCultureSite.Trim().Length == 0)
            {
                sGlobalCultureSite = "en-US";
            }
            // Only the UI culture of the calling thread is changed. Convert.ToDateTime and
            // Convert.ToInt32 elsewhere in this class parse with the thread's CurrentCulture,
            // which the constructor leaves as it is.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(sGlobalCultureSite);

            // Global culture format pattern
            string dateFormatPattern = ReadAppSettings("GlobalCultureShortDatePattern", "");
            // Each pattern override is applied only when its setting is non-empty, so an absent
            // key keeps the pattern of the culture chosen above. ReadAppSettings is given an empty
            // default, so a missing key ends up here as an empty string.
            if (!string.IsNullOrEmpty(dateFormatPattern))
            {
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern = dateFormatPattern;
            }

            // The same variable is reused for the short time pattern. Each setting is read and
            // applied on its own, so any subset of the three keys may be configured.
            dateFormatPattern = ReadAppSettings("GlobalCultureShortTimePattern", "");
            if (!string.IsNullOrEmpty(dateFormatPattern))
            {
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortTimePattern = dateFormatPattern;
            }

            // The long date pattern follows the same rule. The three overrides only affect
            // formatting that uses the UI culture of this thread.
            dateFormatPattern = ReadAppSettings("GlobalCultureLongDatePattern", "");
            if (!string.IsNullOrEmpty(dateFormatPattern))
            {
                Thread.CurrentThread.CurrentUICulture.DateTimeFormat.LongDatePattern = dateFormatPattern;
            }
        }

        #endregion

        #region Methods

        #region WorkflowManagementMethods

        /// <summary>
        /// Gets the applications list
        /// </summary>
        /// <returns></returns>
        public CApplicationCollection getApplications()
        {
            // Plain pass-through with no credential; every registered application is returned as
            // WfManager builds it.
            return WfManager.getApplications();
        }

        /// <summary>
        /// Returns all applications that contains a process entity
        /// </summary>
        /// <param name="idEnt"></param>
        /// <returns></returns>
        public CApplicationCollection GetApplicationByProcessEntity(int idEnt)
        {
            return WfManager.GetApplicationByProcessEntity(idEnt);
        }

        /// <summary>
        /// Gets the application's categories list
        /// </summary>
        /// <param name="applicationName"></param>
        /// <param name="cultureName"></param>
        /// <returns></returns>
        public CCategoryCollection getCategories(string applicationName, string cultureName)
        {
            return WfManager.getCategories(applicationName, cultureName);
        }

        /// <summary>
        /// Gets the application's workflows list
        /// </summary>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public CWorkflowClassesCollection getWorkflowClasses(string categoryName)
        {
            // The category is passed by name only; there is no application or culture argument,
            // unlike getCategories.
            return WfManager.getWorkflowClasses(categoryName);
        }

        /// <summary>
        /// Check user with password
        /// </summary>
        /// <param name="sDomain">Domain</param>
        /// <param name="sUserName">Username</param>
        /// <param name="sPassword">Password</param>
        /// <returns></returns>
        public bool CheckPassword(string sDomain, string sUserName, string sPassword)
        {
            // The authentication service is resolved from the global service locator on each call
            // rather than kept in a field, so the class holds no state between requests.
            var service = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            return service.PrirenorAuthenticatorCheckerPassword(sDomain, sUserName, sPassword);
        }

        #endregion

        #region Processes Methods
        /// <summary>
        /// Creates a process from an xml data transaction by default is true
        /// </summary>
        /// <param name="scasesInfo"></param>
        /// <returns></returns>
        public CProcessStateCollection createProcesses(string scasesInfo)
        {
            // Delegates with transactions turned on. Callers that need creation without a
            // transaction call the two-argument overload.
            return createProcesses(scasesInfo, true);
        }

        /// <summary>
        /// Creates a process from an xml data
        /// </summary>
        /// <param name="scasesInfo"></param>
        /// <param name="bTrans"></param>
        /// <returns></returns>
        public CProcessStateCollection createProcesses(string scasesInfo, bool bTrans)
        {
            // XmlResolver is null, so DTDs and external entities are not resolved while loading.
            // Namespaces is false on the reader, so prefixed element names load without namespace
            // declarations and the plain-name XPath lookups below still match.
            var xmlDoc = new XmlDocument {XmlResolver = null};
            using (var reader = new XmlTextReader(new StringReader(scasesInfo)))
            {
                reader.Namespaces = false;
                xmlDoc.Load(reader);
            }
            // The SOA logger is fetched once for the whole request. errorManager later reads its
            // collected messages and XPath to build error entries.
            CSOALogger logger = CSOALogger.getSOALogger();

            var domain = UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/userName", false, string.Empty);

            // Only a test value of exactly "1" marks the logger as a tester run; any other value
            // or a missing element leaves the flag untouched.
            if (UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/test", false, string.Empty) == "1")
            {
                logger.TesterFlag = 1;
            }

            // The request falls back to the fixed default account only when both domain and
            // userName are blank. Supplying just one of them still goes to LoadUser and fails
            // there if no such user exists.
            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            // LoadUser throws SOAException when no credential can be loaded, which ends the whole
            // call before any case is created.
            var credential = LoadUser(domain, username);

            // The request credential's organization is remembered here because per-case
            // Organization overrides write into that same credential object.
            var defaultOrganization = credential.idOrganizationForNewCase;
            // The Cases element is required. Each element child is one case to create, and text,
            // comment and whitespace nodes are skipped by the type check below.
            var cases = xmlDoc.SelectSingleNode("/PrireNorWSParam/Cases").ChildNodes;
            var retValue = new CProcessStateCollection();

            // xmlCase is assigned on every path through the try or the catch, so it is always set
            // before it is added to the result.
            CProcessStateVO xmlCase;
            foreach (XmlNode xmlNode in cases)
            {
                if (xmlNode.NodeType != XmlNodeType.Element) continue;
                CCredential custom = null;
                var processName = UtilCommons.GetParamFromXml(xmlNode, "Process", false, string.Empty);
                var domainXml = UtilCommons.GetParamFromXml(xmlNode, "domain", false, string.Empty);
                var userNameXml = UtilCommons.GetParamFromXml(xmlNode, "userName", false, string.Empty);
                var organization = UtilCommons.GetParamFromXml(xmlNode, "Organization", false, string.Empty);

                // A case gets its own credential only when it names both domain and userName. This
                // LoadUser call is outside the try, so an unknown per-case user fails the whole
                // request instead of producing an error entry.
                if (domainXml.Length > 0 && userNameXml.Length > 0)
                {
                    custom = LoadUser(domainXml, userNameXml);
                }
                else
                {
                    // Cases without their own user share the request credential object
                    // (CCredential is a reference type, as the as-cast in LoadUser requires). Its
                    // organization is therefore reset to the remembered default first. Example:
                    // case 1 sets Organization 7 and case 2 gives none; case 2 goes back to the
                    // default instead of inheriting 7.
                    custom = credential;
                    custom.idOrganizationForNewCase = defaultOrganization;
                }

                // Organization is converted with Convert.ToInt32 outside the try, so a non-numeric
                // value fails the whole request rather than just this case.
                if (organization.Length > 0)
                {
                    custom.idOrganizationForNewCase = Convert.ToInt32(organization);
                }

                // Everything from the permission check onward is per case. Any exception becomes
                // an error entry through errorManager, and the loop continues with the next case.
                try
                {
                    // Validate cases creation permission for the user
                    if (!IsCreateCassesPermissionGranted(custom, processName))
                    {
                        // The denial message names the per-case user when one was given, otherwise
                        // the request-level user.
                        string username2 = userNameXml != string.Empty ? userNameXml : username;
                        string errorMessage = string.Format(CResources.GetResourceString("CWorkflowXmlWrapper_CasesPermissionDeny", "User {0} does not have permissions to create cases of the process {1}"), username2, processName);
                        throw new SOAException((BaseApplicationException.ENumberError)1145, errorMessage);
                    }

                    // Only the case's Entities child is passed as the entity data for the new
                    // instance. If that element is missing, SelectSingleNode returns null and null
                    // is passed.
                    xmlCase = createProcessInstance(custom, processName, xmlNode.SelectSingleNode("Entities"), bTrans);
                }
                catch (Exception e)
                {
                    xmlCase = errorManager(e, logger);
                }

                // The result keeps one entry per element case, in input order, with successes and
                // errors mixed.
                retValue.add(xmlCase);
            }

            return retValue;
        }

        /// <summary>
        /// Loads a user credential
        /// </summary>
        /// <param name="sDomain"></param>
        /// <param name="sUserName"></param>
        /// <returns></returns>
        private static CCredential LoadUser(string sDomain, string sUserName)
        {
            // The service returns a general credential type. Anything that is not a CCredential is
            // treated the same as a missing user.
            var service = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            CCredential credential = service.LoadCredential(sDomain, sUserName) as CCredential;
            if (credential == null)
            {
                string message = string.Format(CResources.GetResourceString("CWorkflowXmlWrapper_InvalidUser", "User {0} does not exist"), string.Format("{0}\\{1}", sDomain, sUserName));
                throw new SOAException((BaseApplicationException.ENumberError)121, message);
            }

            return credential;
        }

        /// <summary>
        /// Check if user has permission to create cases on the specified process
        /// </summary>
        /// <param name="credential">Credential asociated to user</param>
        /// <param name="sProcessName">Process's name</param>
        /// <returns>Result assertion</returns>
        private bool IsCreateCassesPermissionGranted(CCredential credential, string sProcessName)
        {
            // The process name is turned into its definition GUID. The check then asks whether the
            // NewCase permission on that workflow class object is granted for this credential.
            Guid processGuid = CProcessDefinitionManager.getProcessDefinitionGuid(sProcessName);
            var authorizationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service;
            var result = authorizationManager.IsPermissionGranted(Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType.WfClass, processGuid, Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType.NewCase, credential);
            // Only an explicit Allow passes; every other status counts as denied.
            return result == Prirenor.MD.BusinessEntities.Security.AuthorizationJsonPermissionStatus.Allow;
        }

        /// <summary>
        /// Creates a new process
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="sProcessName"></param>
        /// <param name="xmlEntities"></param>
        /// <param name="bTran"></param>
        /// <returns></returns>
        public CProcessStateVO createProcessInstance(CCredential credential, string sProcessName, XmlNode xmlEntities, bool bTran)
        {
            // The process name is resolved to a definition id. WfManager then creates the instance
            // with normal priority and severity, zero for the three numeric arguments,
            // ESubProcessType.None and the SOA channel, and only the process state object of the
            // result is returned.
            var processID = CProcessDefinitionManager.getProcessDefinitionId(sProcessName);

            CSOALogger.getSOALogger();
            return WfManager.createProcessInstance(credential, processID, EPriority.Normal, ESeverity.Normal, 0, 0, 0, ESubProcessType.None, bTran, null, null, xmlEntities, EChannel.SOA).ProcessStateVO;
        }

        /// <summary>
        /// Obtains the information about all the processes of the filters
        /// </summary>
        /// <param name="casesFilters"></param>
        /// <returns></returns>
        public CProcessStateCollection getCases(XmlDocument casesFilters)
        {
            // Get filters
            var domain = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/domain", false, string.Empty);
            // Every filter is optional. Text filters default to empty, the dates to
            // DateTime.MinValue and the status to 1.
            var username = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/userName", false, string.Empty);
            var caseRadNumber = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/radNumber", false, string.Empty);
            var caseIdCase = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/idCase", false, string.Empty);
            var appName = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/applicationName", false, string.Empty);
            var categoryName = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/categoryName", false, string.Empty);
            var processName = UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/processName", false, string.Empty);
            // A missing date is replaced by DateTime.MinValue.ToString() and parsed back with
            // Convert.ToDateTime under the same current culture, so absent dates come back as
            // DateTime.MinValue. A supplied date must be in a format that culture accepts, or
            // FormatException reaches the caller.
            var fromCreationDate = Convert.ToDateTime(UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/creationDate/From", false, DateTime.MinValue.ToString()));
            var toCreationDate = Convert.ToDateTime(UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/creationDate/To", false, DateTime.MinValue.ToString()));
            var fromDueDate = Convert.ToDateTime(UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/expirationDate/From", false, DateTime.MinValue.ToString()));
            var toDueDate = Convert.ToDateTime(UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/expirationDate/To", false, DateTime.MinValue.ToString()));
            // processesStatus must be an integer. It is cast directly to EProcessStatus, and a
            // missing value gives status 1.
            var casesStatus = (EProcessStatus)Convert.ToInt32(UtilCommons.GetParamFromXml(casesFilters, "/PrireNorWSParam/processesStatus", false, "1"));

            // The constructor takes idCase before radNumber, the reverse of the order in which
            // they are read above.
            var filters = new CProcessFilters(domain, username, caseIdCase, caseRadNumber, appName, 
                                              categoryName, processName, fromCreationDate, toCreationDate, 
                                              fromDueDate, toDueDate, casesStatus);           

            // An empty result is reported as SOAException 823 rather than as an empty collection.
            // When there are results, the query is run again to produce the returned collection.
            if (WfManager.getProcesses(filters).Items.Length == 0) {
                throw new SOAException((BaseApplicationException.ENumberError)823, CResources.GetResourceString("CWorkflowXmlWrapper_NoRecords", "There are no records"));
            } else {
                return WfManager.getProcesses(filters);   
            }          
        }

        /// <summary>
        /// Aborts a collection of cases
        /// </summary>
        /// <param name="scasesInfo">Xml with the cases to abort</param>
        /// <returns>The list of aborted processes</returns>
        public CProcessCollection abortProcesses(string scasesInfo)
        {
            // Unlike createProcesses, this string is loaded with namespace processing on. The list
            // element may be spelled cases or Cases, and the lowercase form is tried first.
            var xmlCases = new XmlDocument {XmlResolver = null};
            xmlCases.LoadXml(scasesInfo);

            var domain = UtilCommons.GetParamFromXml(xmlCases, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(xmlCases, "/PrireNorWSParam/userName", false, string.Empty);

            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            var credential = LoadUser(domain, username);

            var casesNode = xmlCases.SelectSingleNode("/PrireNorWSParam/cases") ?? xmlCases.SelectSingleNode("/PrireNorWSParam/Cases");
            // If neither element exists, casesNode is null and reading ChildNodes throws, which
            // ends the call before any abort.
            var cases = casesNode.ChildNodes;
            var retValue = new CProcessCollection();

            // process is declared outside the loop, but each iteration reassigns it in the try or
            // the catch before the finally adds it.
            CProcessVO process = null;
            foreach (XmlNode node in cases)
            {
                if (node.NodeType != XmlNodeType.Element) continue;

                string radNumber = UtilCommons.GetParamFromXml(node, "radNumber", false, string.Empty);
                var idCase = UtilCommons.GetParamFromXml(node, "idCase", false, string.Empty);
                var abortReason = UtilCommons.GetParamFromXml(node, "abortReason", false, string.Empty);

                try
                {
                    // radNumber takes precedence. Aborting by number uses the abort-and-rollback
                    // option, while the idCase overload takes only the reason. A node with neither
                    // raises an exception that becomes its error entry.
                    if (radNumber.Length > 0)
                    {
                        process = WfManager.abortProcessInstance(credential, radNumber, EProcessAbortOptions.kAbortAndRollbackProcess, abortReason);
                    }
                    else if (idCase.Length > 0)
                    {
                        process = WfManager.abortProcessInstance(credential, Convert.ToInt32(idCase), abortReason);
                    }
                    else
                    {
                        throw new Exception("Invalid arguments");
                    }
                }
                catch (Exception e)
                {
                    process = new CProcessVO();
                    // Data access failures get a fixed message quoting radNumber. Every other
                    // failure passes its own message through, and both use error code "1".
                    if (e is DataAccessException)
                    {
                        process.Error = new CErrorVO("1", string.Format("Case {0} can not be aborted. Check if case is available to abort.", radNumber));
                    }
                    else
                    {
                        process.Error = new CErrorVO("1", e.Message);
                    }
                }
                finally
                {
                    // Adding in finally gives exactly one entry per element node, whether the
                    // abort succeeded or failed.
                    retValue.add(process);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Resumes a collection of cases
        /// </summary>
        /// <param name="cases">Xml with the cases to resume</param>
        /// <returns>The list of resumed processes</returns>
        public CProcessCollection resumeCases(XmlDocument cases)
        {
            // Resume always runs as the fixed default account, whatever domain or userName the
            // document carries.
            var credential = LoadUser("domain", "admon");
            // The relative path is evaluated from the document node, so it matches idCase elements
            // under the root's Cases element. The node list goes to WfManager unparsed.
            var xmlNodeList = cases.SelectNodes("PrireNorWSParam/Cases/idCase");
            return WfManager.resumeProcesses(credential, xmlNodeList);
        }

        /// <summary>
        /// Rolls back a case
        /// </summary>
        /// <param name="caseInfo">Xml with case info to rollback</param>
        /// <returns>True in case of rollback is successfull, false otherwise</returns>
        public bool rollbackCase(XmlDocument caseInfo)
        {
            var domain = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/userName", false, string.Empty);

            // As in the other entry points, both names must be blank for the default account to be
            // used.
            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            var credential = LoadUser(domain, username);
            // idCase is read with the short GetParamFromXml overload and converted with
            // Convert.ToInt32, so a non-numeric value throws FormatException to the caller.
            var idCase = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase");

            return WfManager.rollbackProcess(credential, Convert.ToInt32(idCase));
        }

        /// <summary>
        /// Suspends a collection of cases
        /// </summary>
        /// <param name="cases">Xml with the cases to suspend</param>
        /// <returns>The list of suspended processes</returns>
        public CProcessCollection suspendCases(XmlDocument cases)
        {
            // Suspend mirrors resumeCases: it uses the fixed default account and passes the raw
            // idCase node list through.
            var credential = LoadUser("domain", "admon");
            var xmlNodeList = cases.SelectNodes("PrireNorWSParam/Cases/idCase");
            return WfManager.suspendProcesses(credential, xmlNodeList);
        }

        #endregion

        #region Activities & Events Methods
        /// <summary>
        /// Executes an activity 
        /// </summary>
        /// <param name="sactivityInfo"> XML of the form:
        /// <PrireNorWSParam>
        ///    <domain>domain</domain>
        ///    <userName>user</userName>
        ///    <ActivityData>
        ///        <radNumber></radNumber>
        ///        <taskId></taskId>
        ///        <idCase></idCase>
        ///        <idWorkItem></idWorkItem>
        ///    </ActivityData>
        ///    <Entities>
        ///    </Entities>
        /// </PrireNorWSParam>
        /// </param>
        /// <returns></returns>
        public CProcessStateCollection doWorkItem(string sactivityInfo)
        {
            // currentProcess is shared by the try and finally blocks below. It is reset to null
            // after each use, so a failed iteration never adds the previous process's result
            // again.
            CProcess currentProcess = null;
            var xmlCases = new CProcessStateCollection();

            try
            {
                // The begin marker is written to the tracer obtained for this request text, before
                // any parsing, so it is recorded even for malformed input.
                WFESTracer.getCurrentTracer(sactivityInfo).Add("Begin:CWorkflowXmlWrapper.doWorkItem");

                // Register current Request cache
                CCacheManager.RegisterOperationCache();
                // The operation cache registered just above is released in the outer finally, even
                // when parsing or validation throws.
                var xmlDoc = new XmlDocument { XmlResolver = null };
                xmlDoc.LoadXml(sactivityInfo);

                var logger = CSOALogger.getSOALogger();

                // Gets credential
                var domain = UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/domain", false, string.Empty);
                var username = UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/userName", false, string.Empty);

                // If is an anonymous instance, assigns a user
                if (domain.Length == 0 && username.Length == 0)
                {
                    domain = "domain";
                    username = "admon";
                }

                var credential = LoadUser(domain, username);

                string radCase = "";
                string idCase = "";
                string taskName = "";
                string taskID = "";
                string workItemid = "";

                // taskName wins over taskId. When taskName is present, taskId is never read, so a
                // request carrying both is executed by name.
                if (UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/taskName", false, string.Empty) != "")
                {
                    taskName = UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/taskName", false, string.Empty);                    
                }                
                else
                {
                    taskID = UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/taskId", false, string.Empty);                    
                }

                // idCase likewise wins over radNumber. Without idCase, radNumber is read with the
                // required flag set, and an empty result throws ApplicationException.
                if (UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/idCase", false, string.Empty) != "")
                {
                    idCase = UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/idCase", false, string.Empty);                    
                }
                else
                {
                    radCase = UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/radNumber", true, null);                 
                    if (string.IsNullOrEmpty(radCase))
                    {
                        throw new ApplicationException("radNumber is missing");
                    }
                }

                // idWorkItem is optional and is read independently of the task and case choices
                // above.
                if (UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/idWorkItem", false, string.Empty) != "")
                {
                    workItemid = UtilCommons.GetParamFromXml(xmlDoc, "PrireNorWSParam/ActivityData/idWorkItem", false, string.Empty);
                }

                // At least one of taskId, taskName or idWorkItem must be present. Otherwise
                // SOAException 847 is thrown, then traced and rethrown by the outer catch.
                if (taskID == string.Empty && taskName == string.Empty && workItemid == string.Empty)
                {
                    //Parameters missing
                    string sMsg = CResources.GetResourceString("CWorkflowXmlWrapper_NoTaskProvided", "taskId or taskName missing");
                    throw new SOAException((BaseApplicationException.ENumberError)847, sMsg);
                }

                // idWorkItem stays 0 when no work item is given. A non-numeric value throws
                // FormatException, which leaves the method through the outer catch.
                long idWorkItem = 0;
                if (workItemid.Length > 0)
                {
                    idWorkItem = Convert.ToInt64(workItemid);
                }

                // Executes event on specific radNumber process
                if (idCase == "")
                {

                    // One radNumber can map to several process ids. Each id is run separately with
                    // its own try, so a failure on one process does not stop the others.
                    ArrayList cases = WfManager.getProcesses(credential, radCase);

                    int idActivity;
                    for (int i = 0; i < cases.Count; i++)
                    {
                        idActivity = Convert.ToInt32(cases[i]);

                        try
                        {
                            // When running by name, task id 0 is passed; when running by id, the
                            // name is null. The Entities element of the whole request goes to
                            // every matched process.
                            if (taskName != "")
                            {
                                currentProcess = WfManager.doWorkItem(
                                    credential, idActivity, 0, taskName, null, null,
                                    xmlDoc.SelectSingleNode("PrireNorWSParam/Entities"), null, idWorkItem);
                            }
                            else
                            {
                                currentProcess = WfManager.doWorkItem(
                                    credential, idActivity, Convert.ToInt32(taskID), null, null, null,
                                    xmlDoc.SelectSingleNode("PrireNorWSParam/Entities"), null, idWorkItem);
                            }
                        }
                        catch (Exception e)
                        {
                            // Calls the generic error manager
                            var xmlE = errorManager(e, logger);
                            // The error entry is tagged with the process id and the radNumber so
                            // the caller can tell which of several matches failed.
                            xmlE.Id = idActivity;
                            xmlE.RadNumber = radCase;

                            //Logs for debug purpose only
                            WFESTracer.getCurrentTracer().Add("Error Exception Type:" + e.GetType().FullName);
                            WFESTracer.getCurrentTracer().Add("Error Message:" + e.Message);
                            WFESTracer.getCurrentTracer().Add("Error Stack Trace:" + e.StackTrace);
                            WFESTracer.getCurrentTracer().Add("Error Inner Exception:" + e.InnerException);
                            WFESTracer.getCurrentTracer().WriteToTrace();

                            //Adds the error node
                            xmlCases.add(xmlE);
                        }
                        finally
                        {
                            // Only a successful call leaves currentProcess set. This adds the
                            // reply for that id and clears the variable before the next iteration.
                            if (currentProcess != null)
                            {
                                //Adds the reply node
                                xmlCases.add(currentProcess.ProcessStateVO);

                                currentProcess = null;
                            }
                        }
                    }
                }
                else
                {
                    // With idCase, the single id is used directly. Unlike the radNumber branch,
                    // the error entry here carries no id or radNumber.
                    try
                    {
                        var idActivity = Convert.ToInt32(idCase);
                        if (taskName != "")
                        {
                            currentProcess = WfManager.doWorkItem(credential, idActivity, 0, taskName, null, null, xmlDoc.SelectSingleNode("PrireNorWSParam/Entities"), null, idWorkItem);
                        }
                        else
                        {
                            currentProcess = WfManager.doWorkItem(credential, idActivity, Convert.ToInt32(taskID), null, null, null, xmlDoc.SelectSingleNode("PrireNorWSParam/Entities"), null, idWorkItem);
                        }
                    }
                    catch (Exception e)
                    {
                        //Calls the generic error manager
                        var xmlE = errorManager(e, logger);

                        //Logs for debug purpose only
                        WFESTracer.getCurrentTracer().Add("Error Exception Type:" + e.GetType().FullName);
                        WFESTracer.getCurrentTracer().Add("Error Message:" + e.Message);
                        WFESTracer.getCurrentTracer().Add("Error Stack Trace:" + e.StackTrace);
                        WFESTracer.getCurrentTracer().Add("Error Inner Exception:" + e.InnerException);
                        WFESTracer.getCurrentTracer().WriteToTrace();

                        //adds the error node
                        xmlCases.add(xmlE);
                    }
                    finally
                    {
                        // The result holds either this process's reply or its error entry, never
                        // both, because currentProcess is set only when doWorkItem returned.
                        if (currentProcess != null)
                        {
                            //adds the reply node
                            xmlCases.add(currentProcess.ProcessStateVO);

                            currentProcess = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //Logs for debug purpose only
                WFESTracer.getCurrentTracer().Add("Error:" + e.Message);
                WFESTracer.getCurrentTracer().Add("Error:" + e.StackTrace);
                WFESTracer.getCurrentTracer().Add("Error:" + e.InnerException);
                WFESTracer.getCurrentTracer().WriteToTrace();

                // throw rethrows the original exception with its stack trace. Parse errors,
                // unknown users and missing parameters therefore reach the caller as exceptions
                // rather than as error entries.
                throw;
            }
            finally
            {
                // Releasing the operation cache here pairs with the registration at the start on
                // every path, including rethrown errors.
                CCacheManager.UnregisterOperationCache();
            }

            // The collection holds one entry per attempted process id, in processing order. It is
            // empty when a radNumber matches no process.
            return xmlCases;
        }

        /// <summary>
        /// Saves an activity workitem
        /// </summary>
        /// <param name="activityInfo"> XML with all the information
        /// <PrireNorWSParam>
        ///    <domain>[dominio]</domain>
        ///    <userName>[usuario]</userName>
        ///    <ActivityData>
        ///        <radNumber>[rad]</radNumber>
        ///        <taskName>[workitem name]</taskName> --OR-- <taskId>[workitem id]</taskId>
        ///        <idWorkItem>[idWorkItem]</idWorkItem>
        ///    </ActivityData>
        ///    <Entities>
        ///        [Entities information]
        ///    </Entities>
        ///</PrireNorWSParam>
        /// </param>
        /// <returns></returns>
        public CProcessStateVO saveActivity(XmlDocument activityInfo)
        {
            // The logger is fetched before anything can fail, so errorManager has the request's
            // collected messages.
            var logger = CSOALogger.getSOALogger();

            // Gets credential
            var domain = UtilCommons.GetParamFromXml(activityInfo, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(activityInfo, "/PrireNorWSParam/userName", false, string.Empty);

            // Anonimous instance
            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            CCredential credential = LoadUser(domain, username);

            // Gets parameters
            var radNumber = UtilCommons.GetParamFromXml(activityInfo, "PrireNorWSParam/ActivityData/radNumber", false, string.Empty);
            var taskName = UtilCommons.GetParamFromXml(activityInfo, "PrireNorWSParam/ActivityData/taskName", false, string.Empty);
            var idCase = UtilCommons.GetParamFromXml(activityInfo, "PrireNorWSParam/ActivityData/idCase", false, string.Empty);
            var idWorkItem = UtilCommons.GetParamFromXml(activityInfo, "PrireNorWSParam/ActivityData/idWorkItem", false, string.Empty);

            CProcessStateVO xmlCase;

            // Executes event on specific radNumber process
            try
            {
                // The id-based save is used only when both idCase and idWorkItem are present.
                // Otherwise the radNumber and taskName form is used, even if one of the ids was
                // supplied.
                if (idCase == "" || idWorkItem == "")
                {
                    xmlCase = WfManager.saveWorkItem(credential, radNumber, taskName, activityInfo.SelectSingleNode("PrireNorWSParam/Entities"));
                }
                else
                {
                    // Conversion failures here are caught below and returned as an error entry
                    // rather than thrown.
                    xmlCase = WfManager.saveWorkItem(credential, Convert.ToInt32(idCase), Convert.ToInt64(idWorkItem), activityInfo.SelectSingleNode("PrireNorWSParam/Entities"));
                }
            }
            catch (Exception e)
            {
                // Calls the generic error manager
                xmlCase = errorManager(e, logger);
            }

            return xmlCase;
        }

        /// <summary>
        /// Gets the activities based on filters
        /// </summary>
        /// <param name="activitiesFilters"></param>
        /// <returns></returns>
        public CWorkItemCollection getActivities(XmlDocument activitiesFilters)
        {
            var domain = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/userName", false, string.Empty);
            var caseRadNumber = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/radNumber", false, string.Empty);
            var appName = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/applicationName", false, string.Empty);
            var categoryName = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/categoryName", false, string.Empty);
            var processName = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/processName", false, string.Empty);
            // The value of the idCase element is passed as the workflowClassName argument of
            // CWorkItemFilters.
            var workflowClassName = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/idCase", false, string.Empty);
            // subprocessDepth is read with the short overload and set as-is on SubprocessLevel
            // after construction.
            var subprocessLevel = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/subprocessDepth");
            // Dates follow the same MinValue round trip as in getCases: absent dates parse back to
            // DateTime.MinValue under the current culture.
            var fromCreationDate = Convert.ToDateTime(
                                    UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/creationDate/From", false,
                                                                DateTime.MinValue.ToString()));
            var toCreationDate = Convert.ToDateTime(
                                    UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/creationDate/To", false,
                                                                DateTime.MinValue.ToString()));
            var fromDueDate = Convert.ToDateTime(
                                    UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/expirationDate/From", false,
                                                                DateTime.MinValue.ToString()));
            var toDueDate = Convert.ToDateTime(
                                    UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/expirationDate/To", false,
                                                                DateTime.MinValue.ToString()));
            // Private work items are always included in activity queries; getEvents passes false
            // instead.
            var showWorkItemPrivate = true;
            var filters = new CWorkItemFilters(domain, username, workflowClassName, caseRadNumber, appName, categoryName, processName, fromCreationDate, toCreationDate, fromDueDate, toDueDate, showWorkItemPrivate);
            filters.SubprocessLevel = subprocessLevel;

            return WfManager.getWorkItems(filters);
        }

        /// <summary>
        /// Gets the events based on filters
        /// </summary>
        /// <param name="activitiesFilters"></param>
        /// <returns></returns>
        public CWorkItemCollection getEvents(XmlDocument activitiesFilters)
        {
            var domain = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/userName", false, string.Empty);
            var caseRadNumber = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/radNumber", false, string.Empty);
            var workflowClassName = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/idCase", false, string.Empty);            
            var processName = UtilCommons.GetParamFromXml(activitiesFilters, "/PrireNorWSParam/processName", false, string.Empty);

            // Events are filtered only by user, the idCase value, radNumber and process name.
            // Application and category are empty, and all four dates are DateTime.MinValue.
            var filters = new CWorkItemFilters(domain, username, workflowClassName, caseRadNumber, "", "", processName, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, false);

            return WfManager.getEvents(filters);
        }


        /// <summary>
        /// Gets closed activities from specific case
        /// </summary>
        /// <param name="caseInfo">Activity filters xml</param>
        /// <returns>Activities xml</returns>
        public CWorkItemCollection getClosedActivities(XmlDocument caseInfo)
        {
            var idCase = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase", false, string.Empty);
            var subprocessDepth = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/subprocessDepth");

            // Closed activities use the parameterless filter with only IdCase and SubprocessLevel
            // set. Neither value is converted, so both go on as the text that was read.
            var filters = new CWorkItemFilters();

            filters.IdCase = idCase;
            filters.SubprocessLevel = subprocessDepth;

            return WfManager.getClosedWorkItems(filters);
        }

        /// <summary>
        /// Executes events on the running processes default true transaction
        /// </summary>
        /// <param name="seventInfo"></param>
        /// <returns></returns>
        public CProcessStateCollection setEvents(string seventInfo)
        {
            // Runs events inside transactions by default.
            return setEvents(seventInfo, true);
        }

        /// <summary>
        /// Executes events on the running processes
        /// </summary>
        /// <param name="seventInfo">
        /// <PrireNorWSParam>
        ///    <domain>[dominio]</domain>
        ///    <userName>[usuario]</userName>
        ///    <Events>
        ///        <Event>
        ///            <EventData>
        ///                <radNumber>[rad]</radNumber>
        ///                <idTask></idTask>
        ///                <eventName>[event name]</eventName>
        ///            </EventData>
        ///            <Entities>
        ///                [entities information]
        ///            </Entities>
        ///        </Event>
        ///    </Events>
        ///</PrireNorWSParam>
        /// </param>
        /// <param name="bTrans">if true transacction mode is activate
        /// if false nothing is transactioned</param>
        /// <returns></returns>
        public CProcessStateCollection setEvents(string seventInfo, bool bTrans)
        {
            // LoadXml is used here, so namespace processing stays on, unlike the reader setup in
            // createProcesses.
            var xmlDoc = new XmlDocument {XmlResolver = null};
            xmlDoc.LoadXml(seventInfo);

            var logger = CSOALogger.getSOALogger();

            // Gets credential
            var domain = UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(xmlDoc, "/PrireNorWSParam/userName", false, string.Empty);

            // Anonimous instance
            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            var credential = LoadUser(domain, username);

            // Events is required. Each element child is one event, handled independently, and
            // non-element nodes are skipped.
            var events = xmlDoc.SelectSingleNode("/PrireNorWSParam/Events").ChildNodes;

            var retValue = new CProcessStateCollection();
            foreach (XmlNode node in events)
            {
                if (node.NodeType != XmlNodeType.Element) continue;

                node.SelectSingleNode("EventData").OuterXml.ToString();
                string radNumber = "";
                string idCase = "";
                string eventName = "";
                string taskId = "";
                // For each event, eventName wins over idTask and idCase wins over radNumber,
                // mirroring the choices in doWorkItem.
                if (UtilCommons.GetParamFromXml(node, "EventData/eventName", false, string.Empty) != "")
                {
                    eventName = UtilCommons.GetParamFromXml(node, "EventData/eventName", false, string.Empty);                    
                }                
                else
                {
                    taskId = UtilCommons.GetParamFromXml(node, "EventData/idTask", false, string.Empty);                    
                }

                if (UtilCommons.GetParamFromXml(node, "EventData/idCase", false, string.Empty) != "")
                {
                    idCase = UtilCommons.GetParamFromXml(node, "EventData/idCase", false, string.Empty);                    
                }
                else
                {
                    radNumber = UtilCommons.GetParamFromXml(node, "EventData/radNumber", false, string.Empty);
                }

                UtilCommons.GetParamFromXml(node, "Process", false, string.Empty);
                CProcess currentProcess = null;
                int idActivity = -1;
                // Executes event on specific radNumber process
                if (idCase == "")
                {
                    // For a radNumber, each matching process id is loaded. Its current work items
                    // are scanned for one whose task name equals eventName or whose task id text
                    // equals taskId, stopping at the first match.
                    var cases = WfManager.getProcesses(credential, radNumber);
                    for (int i = 0; i < cases.Count; i++)
                    {
                        CTask currentTask = null;
                        idActivity = Convert.ToInt32(cases[i]);
                        var processInstance = CProcessManager.getProcessInstance(credential, idActivity);
                        int idTask = -1;
                        foreach (CWorkItem currentItem in processInstance.CurrentWorkItems)
                        {
                            if (currentItem.Task.Name == eventName || currentItem.Task.Id.ToString() == taskId)
                            {
                                idTask = currentItem.Task.Id;
                                break;
                            }
                        }

                        // A process whose task lookup throws, or returns null, is skipped silently
                        // and adds no entry at all to the result.
                        try
                        {
                            if (idTask != 0)
                            {
                                currentTask = processInstance.ProcessDefinition.getTask(idTask);
                            }
                            else
                            {
                                currentTask = processInstance.ProcessDefinition.getTask(eventName);
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        if (currentTask == null)
                        {
                            continue;
                        }
                        try
                        {
                            // Events are raised by name with task id 0, or by id with an empty
                            // name. Each call passes bTrans and this event's own Entities element.
                            if (eventName != "")
                            {
                                currentProcess = WfManager.setEvent(credential, idActivity, 0, eventName, bTrans, false, null, null, node.SelectSingleNode("Entities"), null, false);
                            }
                            else
                            {
                                currentProcess = WfManager.setEvent(credential, idActivity, Convert.ToInt32(taskId), "", bTrans, false, null, null, node.SelectSingleNode("Entities"), null, false);
                            }
                        }
                        catch (Exception e)
                        {
                            //Calls the generic error manager
                            var xmlE = errorManager(e, logger);
                            // As in doWorkItem, the error entry is tagged with the process id and
                            // radNumber.
                            xmlE.Id = idActivity;
                            xmlE.RadNumber = radNumber;
                            retValue.add(xmlE);
                        }
                        finally
                        {
                            // currentProcess is cleared after its reply is added, so the next
                            // process id starts clean.
                            if (currentProcess != null)
                            {
                                //Adds the reply node
                                retValue.add(currentProcess.ProcessStateVO);
                                currentProcess = null;
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        // With idCase, the event goes straight to that process without the work
                        // item scan. A non-numeric idCase or taskId becomes an error entry for
                        // this event.
                        idActivity = Convert.ToInt32(idCase);
                        if (eventName != "")
                        {
                            currentProcess = WfManager.setEvent(credential, idActivity, 0, eventName, bTrans, false, null, null, node.SelectSingleNode("Entities"), null, false);
                        }
                        else
                        {
                            currentProcess = WfManager.setEvent(credential, idActivity, Convert.ToInt32(taskId), "", bTrans, false, null, null, node.SelectSingleNode("Entities"), null, false);
                        }
                    }
                    catch (Exception e)
                    {
                        //Calls the generic error manager
                        var xmlE = errorManager(e, logger);
                        retValue.add(xmlE);
                    }
                    finally
                    {
                        // currentProcess is declared per event node, so no reset is needed here.
                        if (currentProcess != null)
                        {
                            //adds the reply node
                            retValue.add(currentProcess.ProcessStateVO);
                        }
                    }
                }
            }
            // Events that match no task add nothing, so the result can have fewer entries than
            // there are matched processes.
            return retValue;
        }

        /// <summary>
        /// Cleans all the testing processes except the lastest one
        /// </summary>
        /// <param name="caseInfo"></param>
        public bool cleanTestData(XmlDocument caseInfo)
        {
            // Without an idCase, the id passed is 0. What 0 means is decided inside
            // WfManager.cleanTestData.
            int idcase = 0;
            var domain = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/userName", false, string.Empty);

            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            var credential = LoadUser(domain, username);
            var caseId = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase", false, string.Empty);

            if (caseId.Length != 0)
            {
                idcase = Convert.ToInt32(caseId);
            }

            return WfManager.cleanTestData(credential, idcase);
        }

        /// <summary>
        /// Evaluates an assertion in the rule
        /// </summary>
        /// <param name="assertionInfo"></param>
        public bool evalRule(XmlDocument assertionInfo)
        {
            // Each id defaults to 0 when absent and is converted only when present. A non-numeric
            // value throws FormatException to the caller, since these calls have no catch.
            int idcase = 0;
            int idworkitemcase = 0;
            long idworkitem = 0;

            var domain = UtilCommons.GetParamFromXml(assertionInfo, "/PrireNorWSParam/domain", false, string.Empty);
            var username = UtilCommons.GetParamFromXml(assertionInfo, "/PrireNorWSParam/userName", false, string.Empty);

            if (domain.Length == 0 && username.Length == 0)
            {
                domain = "domain";
                username = "admon";
            }

            var credential = LoadUser(domain, username);
            var caseId = UtilCommons.GetParamFromXml(assertionInfo, "/PrireNorWSParam/idCase", false, string.Empty);
            var workitemcase = UtilCommons.GetParamFromXml(assertionInfo, "/PrireNorWSParam/idTask", false, string.Empty);
            var workitem = UtilCommons.GetParamFromXml(assertionInfo, "/PrireNorWSParam/idWorkItem", false, string.Empty);
            var ruleCode = UtilCommons.GetParamFromXml(assertionInfo, "/PrireNorWSParam/ruleCode", false, string.Empty);

            if (caseId.Length != 0)
            {
                idcase = Convert.ToInt32(caseId);
            }

            if (workitemcase.Length != 0)
            {
                idworkitemcase = Convert.ToInt32(workitemcase);
            }

            if (workitem.Length != 0)
            {
                idworkitem = Convert.ToInt64(workitem);
            }


            // Arguments are passed in the order case id, task id, work item id, then the rule code
            // text.
            return WfManager.evalRule(credential, idcase, idworkitemcase, idworkitem, ruleCode);
        }

        #endregion

        #region Reformat Methods
        /// <summary>
        /// Gets assignation rules log
        /// </summary>
        /// <param name="caseInfo">XML with Cases log filters</param>
        /// <returns>XML with assignation rules log information</returns>
        public XmlDocument getAssignationLog(XmlDocument caseInfo)
        {
            // No credential is loaded here; the log is looked up by ids alone.
            var idcase = 0;
            var idworkitemcase = 0;
            long idworkitem = 0;
            var caseId = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idCase", false, string.Empty);
            var workitemcase = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idTask", false, string.Empty);
            var workitem = UtilCommons.GetParamFromXml(caseInfo, "/PrireNorWSParam/idWorkItem", false, string.Empty);

            if (caseId.Length != 0)
                idcase = Convert.ToInt32(caseId);

            if (workitemcase.Length != 0)
                idworkitemcase = Convert.ToInt32(workitemcase);

            if (workitem.Length != 0)
                idworkitem = Convert.ToInt64(workitem);

            // CLogger.getAssignationLog takes the work item id before the task id, the reverse of
            // the order evalRule uses.
            return PrireNor.WFES.CLogger.getAssignationLog(
                    idcase,
                    idworkitem,
                    idworkitemcase);
        }

        /// <summary>
        /// Reads the web.config key settings
        /// </summary>
        /// <param name="sKey"></param>
        /// <param name="sDefaultValue"></param>
        /// <returns></returns>
        public string ReadAppSettings(string sKey, string sDefaultValue)
        {
            // Keys are read from CSettingsFactory.Settings. Whenever UtilCommons.IsNull reports
            // the value, the default is returned instead.
            string sValue = CSettingsFactory.Settings[sKey];

            if (UtilCommons.IsNull(sValue))
            {
                sValue = sDefaultValue;
            }

            return sValue;
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Manages the error to send the XML with prirenor structure
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="logger"></param>
        private CProcessStateVO errorManager(Exception ex, CSOALogger logger)
        {
            // Error code "1" is used for any exception that is not a BaseApplicationException.
            var sCodeError = "1";
            var exc = ex as BaseApplicationException;
            var bIsValidationException = false;
            if (exc != null)
            {
                // Validation exceptions always report code 1130 and always keep their own message.
                // Other application exceptions report their codError.
                if (exc is CValidationException)
                {
                    sCodeError = 1130.ToString();
                    bIsValidationException = true;
                }
                else
                {
                    sCodeError = exc.codError.ToString();
                }
            }

            // The result carries only the Error. Callers that need an id or radNumber set them
            // afterwards.
            CProcessStateVO retValue = new CProcessStateVO();

            // The logger's XML is used only for non-validation errors when the logger holds entity
            // messages or a non-empty XPath. Example: a SOAException with no logged messages and
            // an empty XPath yields its own message; the same exception after messages were logged
            // yields logger.MessageToXml().OuterXml.
            if (!bIsValidationException && !(logger.getEntMessages.Count <= 0 && UtilCommons.IsEmpty(logger.XPath)))
            {
                retValue.Error = new CErrorVO(sCodeError, logger.MessageToXml().OuterXml);
            }
            else
            {
                retValue.Error = new CErrorVO(sCodeError,ex.Message);
            }

            return retValue;
        }
        #endregion

        /// <summary>
        /// Destroys the internal cache for the SOA logger.
        /// </summary>
        internal void destroySOALoggerCache()
        {
            // Remove cache (clear all caches not deleted to reload It)
            CCacheManager.UnregisterOperationCache();

            // Remove SLog cache items
            CCacheManager.OperationCache.Remove("SLOG", "1");
            // Both SLOG entries, keys "1" and "2", are removed from OperationCache after the
            // unregister call above.
            CCacheManager.OperationCache.Remove("SLOG", "2");
        }

    }
}
