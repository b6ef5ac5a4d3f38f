/*
 * Handles both directions of workflow email integration. TaskEmailExecution sends a task mail
 * whose reply buttons carry an encrypted token naming the case, work item and user.
 * CheckForNewEmails reads incoming mail through a protocol connector. RetrieveActionMetadata takes
 * the reply text, the pressed button and the decrypted token out of a reply body. It then calls
 * FillMetadataValues, which splits the token into EmailInfo fields and adds settings from the
 * stored DoNextOnWfCase metadata. CreateEmailAction returns the action object that executes the
 * reply.
 */
using Prirenor.Cloud.Run.NotificationServices.Client;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using PrireNor.Interop.EmailServices.EmailActions;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.EmailIntegration;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD.BusinessLogic.EmailIntegration;
using Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces;
using Prirenor.MD.Services;
using Prirenor.Trace;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Cache;
using PrireNor.Commons.CryptographyServices;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Render;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.Web.Interfaces.MessageTemplate;
using PrireNor.Web.Interfaces.MessageTemplate.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Web;


namespace PrireNor.Interop.EmailServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EmailIntegrationProcessor : IEmailIntegrationProcessorFacade
    {
        private Tracer Trace
        {
            get { return TraceManager.GetTrace(PrireNorTraces.TRACE_GENERATE_CASE_DOC); }
        }

        private const string TASK_ACTION_LOCALIZABLE_CATEGORY = "prirenorObjects.taskAction";

        private readonly IEmailProtocolFactory _connectorsFactory;
        private readonly IEmailExecutionActionsFactory _emailActionsFactory;
        private readonly IMetadataManager _metadataManager;
        private readonly IMessageTemplateFacade _messageTemplateExecutionFacadel;
        private readonly IPasswordCryptographyService _passwordCryptographyService;
        private readonly IEmailServicesUtil _emailServicesUtil;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IMessagingWfesFacade _messagingWfesFacade;
        private readonly ICacheManager _cache;
        private readonly IEventLogService _eventLogService;
        private readonly IFormsMetadataManager _formsMetadataManager;

        public EmailIntegrationProcessor(IEmailProtocolFactory connectorsFactory,
            IEmailExecutionActionsFactory emailActionsFactory,
            IMetadataManager metadataManager,
            ICacheManager cache,
            IMessageTemplateFacade messageTemplateExecutionFacade,
            IPasswordCryptographyService passwordCryptographyService,
            IEmailServicesUtil emailServicesUtil,
            IResourceCatalog resourceCatalog,
            IMessagingWfesFacade messagingWfesFacade,
            IEventLogService eventLogService,
            IFormsMetadataManager formsMetadataManager)
        {
            _connectorsFactory = connectorsFactory;
            _emailActionsFactory = emailActionsFactory;
            _metadataManager = metadataManager;
            _messageTemplateExecutionFacadel = messageTemplateExecutionFacade;
            _passwordCryptographyService = passwordCryptographyService;
            _emailServicesUtil = emailServicesUtil;
            _resourceCatalog = resourceCatalog;
            _messagingWfesFacade = messagingWfesFacade;
            _cache = cache;
            _eventLogService = eventLogService;
            _formsMetadataManager = formsMetadataManager;
            Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent();

        }

        public List<Prirenor.BusinessEntities.Integration.EMailIntegrationData> CheckForNewEmails(EmailProtocol protocol)
        {
            Trace.TraceInformation("Starting EMailIntegrationProcessor: CheckForNewEmails(" + protocol.ToString() + ")");
            // The connector is resolved per protocol, and BuildParams is called on it before it is
            // asked for mail.
            IEmailProtocolConnector protocolConnector = _connectorsFactory.GetInstance(protocol);
            protocolConnector.BuildParams();
            var lstRes = new List<Prirenor.BusinessEntities.Integration.EMailIntegrationData>();
            // Each returned message becomes an EMailIntegrationData record through GetEmailData.
            foreach (Aspose.Email.MailMessage email in protocolConnector.CheckForNewEmails(true))
            {
                lstRes.Add(GetEmailData(email));
            }
            Trace.TraceInformation("Finished EMailIntegrationProcessor: CheckForNewEmails(" + protocol.ToString() + ")");
            return lstRes;
        }

        public void RetrieveActionMetadata(EmailInfo mailMetaData)
        {
            Trace.TraceInformation("Starting EMailIntegrationProcessor: RetrieveActionMetadata()");
            // The action is always DoNextOnWfCase, even when the body has no separator and nothing
            // else gets filled.
            mailMetaData.Action = EmailExecutionActions.DoNextOnWfCase;

            // Decoded as UTF-8, matching GetEmailData, which stored the body with Encoding.UTF8.
            string body = Encoding.UTF8.GetString(mailMetaData.Data.Body);

            // A body without four underscores is not treated as a reply, and the method returns
            // with only Action set. The button mailto body starts with a line of underscores, so
            // the user's own text sits above it.
            if (body.IndexOf("____") >= 0)
            {
                Trace.TraceInformation("body: " + body);


                // Everything before the first underscore run is the user's reply, joined into one
                // line. Example: "Approved\r\nThanks\r\n____" gives "ApprovedThanks".
                string responseData = body.Substring(0, body.IndexOf("____")).Replace("\r", "").Replace("\n", "");
                Trace.TraceInformation("IndexOf '____': " + body.IndexOf("____"));
                Trace.TraceInformation("responseData: " + responseData);

                // Runs from "buttonGuid:" up to, but not including, the last pipe in the body.
                // Example: "buttonGuid:<guid>|" yields "buttonGuid:<guid>".
                string btGuid = body.Substring(body.IndexOf("buttonGuid:"), body.LastIndexOf("|") - body.IndexOf("buttonGuid"));
                Trace.TraceInformation("LastIndexOf ' | ': " + body.LastIndexOf("|"));

                Trace.TraceInformation("IndexOf 'buttonGuid': " + body.IndexOf("buttonGuid"));
                Trace.TraceInformation("buttonGuid: " + btGuid);

                // Takes the text from the marker up to where the button segment begins, which is
                // the encrypted token placed just before buttonGuid.
                string metadata = body.Substring(body.IndexOf("CRYPT.3.PRIRENOR:"), body.IndexOf(btGuid) - body.IndexOf("CRYPT.3.PRIRENOR:"));
                Trace.TraceInformation("IndexOf 'CRYPT.3.PRIRENOR:': " + body.IndexOf("CRYPT.3.PRIRENOR:"));


                // The token travelled inside a mail body, so control characters, line breaks and
                // spaces are dropped and HTML entities decoded before Decrypt.
                metadata = new string(metadata.Where(c => !char.IsControl(c)).ToArray());

                metadata = metadata.Replace("\r", "").Replace("\n", "");
                metadata = metadata.Replace(" ", "");
                Trace.TraceInformation("metadata: " + metadata);
                metadata = HttpUtility.HtmlDecode(metadata);
                metadata = _passwordCryptographyService.Decrypt(metadata);
                // Keeps only the part from the last "DoNextOnWfCase:" and appends the parsed
                // button GUID in the same key:value form. The result is
                // "DoNextOnWfCase:msgGuid:..|idCase:..|..|caseLink:..|buttonGuid:<guid>", which
                // FillMetadataValues reads.
                metadata = metadata.Substring(metadata.LastIndexOf("DoNextOnWfCase:")) + "buttonGuid:" + ParseButtonGuid(btGuid).ToString();
                Trace.TraceInformation("metadata Decrypt: " + metadata);

                mailMetaData.ActionMetadata = metadata;
                Trace.TraceInformation("mailMetaData.ActionMetadata: " + mailMetaData.ActionMetadata);
                mailMetaData.ResponseData = responseData;

                FillMetadataValues(mailMetaData);
                Trace.TraceInformation("Finished EMailIntegrationProcessor: RetrieveActionMetadata()");
            }
        }

        /// <summary>
        /// Takes the text after the first colon and cuts it at the first pipe, if there is one.
        /// Example: "buttonGuid:abc|x" gives "abc". A value that is not a GUID makes new Guid throw
        /// FormatException.
        /// </summary>
        private static Guid ParseButtonGuid(string buttonData)
        {
            string value = buttonData.Substring(buttonData.IndexOf(":") + 1);
            int end = value.IndexOf('|');
            if (end >= 0)
            {
                value = value.Substring(0, end);
            }
            return new Guid(value.Trim());
        }

        public IEmailExecutionAction CreateEmailAction(EmailInfo emailInfo)
        {
            return _emailActionsFactory.GetInstance(emailInfo.Action);
        }

        /// <summary>
        /// Returns the buttons array of the first form under the task, or null when the task has no
        /// form. A form with null Json raises ArgumentOutOfRangeException. A missing "buttons" key
        /// yields null.
        /// </summary>
        private JArray GetMailButtonsMetadata(Guid idTask)
        {
            var forms = _formsMetadataManager.GetByParentId(idTask, "FCMDPT", LoadType.FullLoad);
            if (forms.Count > 0)
            {
                var formJsonMetadata = forms[0].Json;
                if (formJsonMetadata == null)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Null Json definition for Form under task ${0}", idTask));
                }
                var json = JsonConvert.DeserializeObject(formJsonMetadata);
                var jsonDocument = (JObject)json;
                return (JArray)jsonDocument["buttons"];
            }
            return null;
        }

        /// <summary>
        /// Sends the task mail with reply buttons only when the task's DoNextOnWfCase metadata is
        /// enabled, exactly one user is assigned and at least one button has a next action. A -1
        /// caseId or assignee count counts as missing and throws ArgumentNullException. Errors
        /// inside the try are logged and not rethrown.
        /// </summary>
        public void TaskEmailExecution(
              Guid taskGuid
            , PrireNor.PAL.IScopeable scope
            , string username
            , string domain
            , string emailTo
            , int caseId
            , Guid workItemGuid
            , object workitem
            , CultureInfo userCulture
            , int taskAssigneesCount
            , object process
            , PrireNor.PAL.IXPathable apiWorkitem)
        {
            if (
                  taskGuid.Equals(Guid.Empty)
                || scope == null
                || string.IsNullOrEmpty(username)
                || string.IsNullOrEmpty(domain)
                || caseId == -1
                || workItemGuid == Guid.Empty
                || workitem == null
                || taskAssigneesCount == -1)
            {
                throw new ArgumentNullException();
            }

            // Built outside the try, so a form with null Json or a failing resource lookup reaches
            // the caller instead of being logged.
            var buttonsMetadata = GetMailButtonsMetadata(taskGuid, userCulture);

            try
            {
                // A null return means nothing is cached yet. An empty wrapper is stored when the
                // task has no metadata, so a cached "no metadata" result is told apart from a
                // cache miss.
                NullableWrapper<DoNextOnWfCase> doNextOnWfCaseMetadata = _emailServicesUtil.LoadDoNextOnWfCaseFromCache(taskGuid);
                if (doNextOnWfCaseMetadata == null)
                {
                    var metadataList = _metadataManager.GetByParentId<DoNextOnWfCase>(taskGuid, LoadType.FullLoad);
                    if (metadataList != null && metadataList.Count > 0)
                    {
                        doNextOnWfCaseMetadata = metadataList[0];
                    }
                    else
                    {
                        doNextOnWfCaseMetadata = new NullableWrapper<DoNextOnWfCase>();
                    }
                    _emailServicesUtil.StoreDoNextOnWfCaseToCache(doNextOnWfCaseMetadata, taskGuid);
                }

                // The token carries a single user name and domain, so the mail goes out only for
                // exactly one assignee. More than one assignee is logged below, and zero sends
                // nothing.
                if (doNextOnWfCaseMetadata != null && doNextOnWfCaseMetadata.Value != null && doNextOnWfCaseMetadata.Value.Enable && taskAssigneesCount == 1 && buttonsMetadata.Count > 0)
                {
                    string emailIntegrationEnabled = _emailServicesUtil.GetSettingsValue("EmailIntegrationEnabled");
                    string emailIntegrationAccount = _emailServicesUtil.GetSettingsValue("EmailIntegrationAccount");

                    // Integration counts as disabled only when the setting is exactly "0", and a
                    // missing setting passes. A missing account does not pass, since it becomes
                    // the mailto address of every button.
                    if ((!string.IsNullOrEmpty(emailIntegrationEnabled) && emailIntegrationEnabled.Equals("0")) || string.IsNullOrEmpty(emailIntegrationAccount))
                    {
                        throw new InvalidOperationException("Cannot process email integration, there is no configuration made on environments");
                    }

                    // Turns the integer case id into the case GUID that the token carries.
                    Guid caseGuid = _emailServicesUtil.GetObjectId("WFCASE", "idCase", "CaseGUID", caseId);

                    List<IBodyFormater> formatters = new List<IBodyFormater>();
                    // MessageGuid is the metadata Id, which FillMetadataValues later uses to
                    // reload this same DoNextOnWfCase when the reply arrives.
                    formatters.Add(new BodyFormaters.DoNextOnWfCaseFormater(
                        _passwordCryptographyService,
                        _resourceCatalog,
                        userCulture.Name,
                        _messagingWfesFacade.GetCaseLink(new MessagingBizData { Process = process })
                        )
                    {
                        PrirenorProcessEmail = emailIntegrationAccount,
                        CaseGuid = caseGuid,
                        WorkItemGuid = workItemGuid,
                        UserName = username,
                        Domain = domain,
                        MessageGuid = doNextOnWfCaseMetadata.Value.Id.Value,
                        ButtonsMetadata = buttonsMetadata
                    }
                    );

                    Guid messageTemplateGuid = doNextOnWfCaseMetadata.Value.IdMessageTemplate;


                    // The formatter list goes to template processing, where DoNextOnWfCaseFormater
                    // inserts the button table before </body>.
                    _messageTemplateExecutionFacadel.ProcessMessage(messageTemplateGuid, apiWorkitem, string.Empty, caseId, scope.getBaseEntity(true).getIdEnt(), emailTo, formatters);
                }
                else if (doNextOnWfCaseMetadata != null && doNextOnWfCaseMetadata.Value != null && doNextOnWfCaseMetadata.Value.Enable && buttonsMetadata.Count > 0 && taskAssigneesCount > 1)
                {
                    _emailServicesUtil.RegisterEmailIntegrationTrace(TraceSeverity.Error, "There is more than one user assigned to the task, cannot execute email integration Email Execution");
                }
            }
            catch (Exception ex)
            {
                // Failures go to both the integration trace and the event log, including inner
                // exception details when present.
                _emailServicesUtil.RegisterEmailIntegrationTrace(TraceSeverity.Error, "Error: " + ex.ToString());
                _eventLogService.WriteErrorInEventLog("Exception TaskEmailExecution Details: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace));
            }
        }


        /// <summary>
        /// ReadDate is the local time of reading, and tries and status start at zero.
        /// </summary>
        public Prirenor.BusinessEntities.Integration.EMailIntegrationData GetEmailData(Aspose.Email.MailMessage message)
        {
            return new Prirenor.BusinessEntities.Integration.EMailIntegrationData()
            {
                Body = Encoding.UTF8.GetBytes(message.Body),
                Subject = message.Subject,
                FromAddress = message.From.Address,
                ReadDate = DateTime.Now,
                ProcessingTries = 0,
                Status = 0,
                MailId = message.MessageId,
            };
        }

        public void RegisterEmailIntegrationTrace(TraceSeverity severity, string message)
        {
            _emailServicesUtil.RegisterEmailIntegrationTrace(severity, message);
        }

        /// <summary>
        /// Turns the form's buttons into email buttons. A button is kept only if one of its actions
        /// is "next", and the break adds it at most once. The caption is looked up under
        /// "&lt;formId&gt;:&lt;uri&gt;" in the user's culture. The method returns an empty list,
        /// never null, when there is no form or the form has no Id.
        /// </summary>
        List<EmailButtonMetadata> GetMailButtonsMetadata(Guid taskGuid, CultureInfo userCulture)
        {

            List<EmailButtonMetadata> emailButtonsMetadata = new List<EmailButtonMetadata>();
            var doNextOnWfCaseMetadata = GetMailButtonsMetadata(taskGuid);
            var forms = _formsMetadataManager.GetByParentId(taskGuid, "FCMDPT", LoadType.FullLoad);
            if (doNextOnWfCaseMetadata != null && forms.Count > 0)
            {
                var parentId = forms[0].Id;
                if (parentId.HasValue)
                {
                    // Loads the form's resources so that GetCaptionValue can read them by key.
                    _resourceCatalog.LoadSpecificResources(parentId.Value);
                    foreach (var item in doNextOnWfCaseMetadata)
                    {
                        // Buttons without an actions array are skipped.
                        var file = item["properties"]["actions"] as JArray;
                        if (file != null)
                        {
                            foreach (var workFlowAction in file)
                            {
                                if (workFlowAction.ToString().Equals("next"))
                                {
                                    EmailButtonMetadata emailButtonMetadata = new EmailButtonMetadata();
                                    emailButtonMetadata.ButtonCaption = GetCaptionValue(GetUri(item), userCulture, parentId);
                                    emailButtonMetadata.ButtonGuid = item["guid"].ToString();
                                    emailButtonsMetadata.Add(emailButtonMetadata);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return emailButtonsMetadata;
        }

        private string GetUri(JToken jsonButton)
        {
            return jsonButton["properties"]["caption"]["i18n"]["uri"].ToString();
        }

        private String GetCaptionValue(string uri, CultureInfo userCulture, Guid? parentId)
        {
            if (parentId != null)
            {
                // Example: form Id G and uri "btn.ok" give key "G:btn.ok". An empty string is the
                // fallback when no resource is found.
                return _resourceCatalog.GetResource(string.Format("{0}:{1}", parentId, uri), userCulture, String.Empty);
            }

            return string.Empty;
        }


        /// <summary>
        /// Splits the decrypted token into EmailInfo fields and then loads the reply settings. The
        /// prefix up to the first colon is dropped, the rest is split on pipes, and each segment is
        /// keyed by the text before its colon. Example: "idCase:abc" sets CaseGuid to "abc". The
        /// caseLink segment and the empty segment after the trailing pipe match no key.
        /// </summary>
        public void FillMetadataValues(EmailInfo emailInfo)
        {
            string[] args = emailInfo.ActionMetadata.Substring(emailInfo.ActionMetadata.IndexOf(":") + 1).Split('|');
            foreach (string arg in args)
            {
                // A segment without a colon gives the whole segment as its value, since IndexOf
                // returns -1 and the substring starts at 0.
                string pair = arg.Substring(arg.IndexOf(":") + 1).Replace("\r", "").Replace("\n", "");

                // Keys match by prefix, and none of them begins another key, so the order of the
                // checks does not change the result.
                if (arg.StartsWith("userName"))
                {
                    emailInfo.UserName = pair;
                }
                else if (arg.StartsWith("domain"))
                {
                    emailInfo.Domain = pair;
                }
                else if (arg.StartsWith("idCase"))
                {
                    emailInfo.CaseGuid = pair;
                }
                else if (arg.StartsWith("idWorkItem"))
                {
                    emailInfo.WorkItemGuid = pair;
                }
                else if (arg.StartsWith("buttonGuid"))
                {
                    emailInfo.PressedButtonGuid = pair;
                }
                else if (arg.StartsWith("msgGuid"))
                {
                    emailInfo.MessageGuid = pair;
                }
                else if (arg.StartsWith("userCulture"))
                {
                    emailInfo.UserCulture = pair;
                }
            }

            // MessageGuid must parse as a GUID. The metadata it names supplies the XPath for the
            // reply text and whether to send success or failure mail.
            DoNextOnWfCase doNextOnWfCaseMetadata = _metadataManager.GetById<DoNextOnWfCase>(new Guid(emailInfo.MessageGuid), LoadType.FullLoad);
            emailInfo.ResponseXPath = doNextOnWfCaseMetadata.CommentXpath.Xpath;
            emailInfo.SendSuccessMail = doNextOnWfCaseMetadata.SendEmailConfirmation;
            emailInfo.SendFailureMail = doNextOnWfCaseMetadata.SendEmailOnError;
        }
    }
}
