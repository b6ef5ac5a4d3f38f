using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prirenor.Metadata.Forms;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.BusinessEntities.Integration;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.EmailIntegration;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Commons.CryptographyServices;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Render;
using PrireNor.Interop.EmailServices;
using PrireNor.Interop.EmailServices.BodyFormaters;
using PrireNor.Web.Interfaces.Integration.Messaging;
using PrireNor.Web.Interfaces.MessageTemplate;
using Xunit;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// The email part of 039: a task notification carries reply buttons (DoNextOnWfCaseFormater
    /// writes each as a mailto link whose body holds the encrypted case data and the button), and
    /// the user's reply is read back by the email integration processor the program registers.
    /// Seams: the password cryptography (a reversible stand-in of the key store), the catalog
    /// (the DoNextOnWfCase message settings) and the resource catalog (no texts: the defaults).
    /// </summary>
    [Collection("Interop")]
    public class EmailIntegrationTests : IDisposable
    {
        private static readonly Guid MessageGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e60");
        private static readonly Guid CaseGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e61");
        private static readonly Guid WorkItemGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e62");
        private static readonly Guid ApproveGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e63");

        private readonly SimpleInjectorImplementation _injector;
        private readonly IPasswordCryptographyService _crypto = new Fake<IPasswordCryptographyService>()
            .On("Encrypt", a => "CRYPT.3.PRIRENOR:" + Convert.ToBase64String(Encoding.UTF8.GetBytes((string)a[0])))
            .On("Decrypt", a => Encoding.UTF8.GetString(Convert.FromBase64String(((string)a[0]).Substring("CRYPT.3.PRIRENOR:".Length)))).Object;
        private readonly IResourceCatalog _resources = new Fake<IResourceCatalog>()
            .On("GetResource", a => a.Length == 3 ? (object)(a[0].ToString() == FormGuid + ":btnApprove" ? "Approve" : "Reject") : null)
            .On("LoadSpecificResources", a => null).Object;

        private static readonly Guid TaskGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e70");
        private static readonly Guid FormGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e71");
        private static readonly Guid TemplateGuid = new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e72");

        /// <summary>The task's form: two "next" buttons and a "save" one (not offered by mail).</summary>
        private static readonly string TaskForm = new JObject
        {
            ["buttons"] = new JArray(
                Button(ApproveGuid, "btnApprove", "next"),
                Button(new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e64"), "btnSave", "save"),
                Button(new Guid("6f3e2a10-0b7c-4c1d-8e2f-1a2b3c4d5e65"), "btnReject", "validate", "next"))
        }.ToString();

        private readonly Fake<IEmailServicesUtil> _util = new Fake<IEmailServicesUtil>();
        private readonly Fake<IMessageTemplateFacade> _templates = new Fake<IMessageTemplateFacade>();
        private Guid _sentTemplate;
        private readonly List<string> _traces = new List<string>();

        public EmailIntegrationTests()
        {
            DocumentComponentsLicensing();
            Env.Settings();
            _injector = Env.Injector();
            _injector.RegisterType(typeof(IEmailIntegrationProcessorFacade), typeof(IEmailServicesUtil).Assembly.GetType("PrireNor.Interop.EmailServices.EmailIntegrationProcessor"));
            _injector.RegisterInstance<IPasswordCryptographyService>(_crypto);
            _injector.RegisterInstance<IResourceCatalog>(_resources);
            _injector.RegisterInstance<IMetadataManager>(new Fake<IMetadataManager>()
                .On("GetById", a => (Guid)a[0] == MessageGuid
                    ? new DoNextOnWfCase { CommentXpath = new XpathReference { Xpath = "Request.Comment" }, SendEmailConfirmation = true, SendEmailOnError = false }
                    : null)
                .On("GetByParentId", a => (Guid)a[0] == TaskGuid
                    ? new List<DoNextOnWfCase> { new DoNextOnWfCase { Id = MessageGuid, Enable = true, IdMessageTemplate = TemplateGuid } }
                    : new List<DoNextOnWfCase>()).Object);
            _injector.RegisterType(typeof(IEmailProtocolFactory), typeof(IEmailServicesUtil).Assembly.GetType("PrireNor.Interop.EmailServices.EmailProtocolFactory"));
            _injector.RegisterInstance<IEmailExecutionActionsFactory>(new Fake<IEmailExecutionActionsFactory>().Object);
            _injector.RegisterInstance<ICacheManager>(new Fake<ICacheManager>().Object);
            _injector.RegisterInstance<IMessageTemplateFacade>(_templates.Object);
            _injector.RegisterInstance<IEmailServicesUtil>(_util.Object);
            _injector.RegisterInstance<IMessagingWfesFacade>(new Fake<IMessagingWfesFacade>().On("GetCaseLink", a => "https://portal.example.com/case/17").Object);
            _injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().Object);
            _injector.RegisterInstance<IFormsMetadataManager>(new Fake<IFormsMetadataManager>().On("GetByParentId", a => (Guid)a[0] == TaskGuid
                ? new List<Form> { new Form { Id = FormGuid, Json = TaskForm } }
                : new List<Form>()).Object);
        }

        public void Dispose() => Env.Release(_injector);

        /// <summary>
        /// The processor's constructor waits on the licensing of the document components. The
        /// licence resource is not in this tree, so the first licensing run in a process fails;
        /// the program never retries it and the components stay unlicensed. That first run is made
        /// here, so that the processor is not the first caller.
        /// </summary>
        private static void DocumentComponentsLicensing()
        {
            try
            {
                Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent();
            }
            catch (AggregateException)
            {
            }

            Assert.False(Prirenor.UtilCommon.Licenses.LicenseManager.Instance.IsLicensed);
        }

        private string Notification(string caseLink, string subject = "Purchase 17")
        {
            var formater = new DoNextOnWfCaseFormater(_crypto, _resources, "es-CO", caseLink)
            {
                PrirenorProcessEmail = "process@example.com",
                UserName = "ana",
                Domain = "ACME",
                CaseGuid = CaseGuid,
                WorkItemGuid = WorkItemGuid,
                MessageGuid = MessageGuid
            };
            formater.ButtonsMetadata.Add(new EmailButtonMetadata { ButtonCaption = "Approve", ButtonGuid = ApproveGuid.ToString() });
            return formater.Format(subject, "<html><body><header>Purchase 17</header><p>Please approve.</p></body></html>");
        }

        private static JObject Button(Guid guid, string captionUri, params string[] actions) => new JObject
        {
            ["guid"] = guid.ToString(),
            ["properties"] = new JObject { ["actions"] = new JArray(actions), ["caption"] = new JObject { ["i18n"] = new JObject { ["uri"] = captionUri } } }
        };

        private List<IBodyFormater> SendTaskNotification(int assignees)
        {
            List<IBodyFormater> sent = null;
            _util.On("LoadDoNextOnWfCaseFromCache", a => null)
                .On("StoreDoNextOnWfCaseToCache", a => null)
                .On("GetSettingsValue", a => (string)a[0] == "EmailIntegrationAccount" ? "process@example.com" : "1")
                .On("GetObjectId", a => (int)a[3] == 17 ? CaseGuid : Guid.Empty)
                .On("RegisterEmailIntegrationTrace", a => { _traces.Add((string)a[1]); return null; });
            _templates.On("ProcessMessage", a => { _sentTemplate = (Guid)a[0]; sent = (List<IBodyFormater>)a[6]; return null; });
            var scope = new Fake<PrireNor.PAL.IScopeable>().On("getBaseEntity", a => new Fake<PrireNor.PAL.IBaseEntity>().On("getIdEnt", b => 10015).Object).Object;

            ServiceLocatorInstance.Instance.GetInstance<IEmailIntegrationProcessorFacade>().TaskEmailExecution(
                TaskGuid, scope, "ana", "ACME", "ana@example.com", 17, WorkItemGuid, new object(), new CultureInfo("es-CO"), assignees, new object(), null);
            return sent;
        }

        // A task's notification is sent with reply buttons: the message template gets a body
        // formatter for the buttons of the task's form that move the case on ("next"), with their
        // captions, addressed to the integration account.
        [Fact]
        public void TaskEmailExecution_SendsTheNotificationWithItsButtons()
        {
            var sent = SendTaskNotification(1);

            Assert.Empty(_traces);
            var formater = Assert.IsType<DoNextOnWfCaseFormater>(Assert.Single(sent));
            Assert.Equal(new[] { "Approve", "Reject" }, formater.ButtonsMetadata.Select(b => b.ButtonCaption));
            Assert.Equal("process@example.com", formater.PrirenorProcessEmail);
            Assert.Equal(CaseGuid, formater.CaseGuid);
            Assert.Equal(MessageGuid, formater.MessageGuid);
            Assert.Contains("subject=[Reject] Purchase 17", formater.Format("Purchase 17", "<html><body></body></html>"));
            Assert.Equal(TemplateGuid, _sentTemplate);
        }

        // Buttons by mail only work for a task with one assignee: with two, nothing is sent and
        // the integration trace says why.
        [Fact]
        public void TaskWithTwoAssignees_IsNotSentByMail()
        {
            Assert.Null(SendTaskNotification(2));

            Assert.Contains("There is more than one user assigned to the task, cannot execute email integration Email Execution", _traces);
            Assert.Empty(_templates.Calls);
        }

        /// <summary>The reply a mail program writes for the button: the user's text above the mailto link's body.</summary>
        private static string Reply(string notification, string caption, string userText)
        {
            var link = Regex.Match(notification, "href='mailto:([^']*)'[^>]*>" + caption + "<").Groups[1].Value.Replace("&amp;", "&");
            var body = Uri.UnescapeDataString(Regex.Match(link, "&body=(.*)$").Groups[1].Value);
            return userText + "\r\n" + body;
        }

        // The user answers a task notification by its "Approve" button; the processor reads
        // the reply: the comment written above the line, the case, work item, user, culture and
        // pressed button from the encrypted block, and the message's settings.
        [Fact]
        public void ReplyToANotificationButton_IsReadBack()
        {
            var notification = Notification("https://portal.example.com/case/17");
            Assert.Contains("mailto:process@example.com?subject=[Approve] Purchase 17", notification);

            var email = new EmailInfo { Data = new EMailIntegrationData { Body = Encoding.UTF8.GetBytes(Reply(notification, "Approve", "Approved, within budget")) } };
            ServiceLocatorInstance.Instance.GetInstance<IEmailIntegrationProcessorFacade>().RetrieveActionMetadata(email);

            Assert.Equal(EmailExecutionActions.DoNextOnWfCase, email.Action);
            Assert.Equal("Approved, within budget", email.ResponseData);
            Assert.Equal(CaseGuid.ToString(), email.CaseGuid);
            Assert.Equal(WorkItemGuid.ToString(), email.WorkItemGuid);
            Assert.Equal(MessageGuid.ToString(), email.MessageGuid);
            Assert.Equal(ApproveGuid.ToString(), email.PressedButtonGuid);
            Assert.Equal("ana", email.UserName);
            Assert.Equal("ACME", email.Domain);
            Assert.Equal("es-CO", email.UserCulture);
            Assert.Equal("Request.Comment", email.ResponseXPath);
            Assert.True(email.SendSuccessMail);
            Assert.False(email.SendFailureMail);
        }

        // An ampersand or hash in the subject is escaped in the button's mailto link, so the
        // link keeps its subject and the body that follows it.
        [Fact]
        public void NotificationButton_EscapesTheSubjectInItsLink()
        {
            var notification = Notification("https://portal.example.com/case/17", "Parts & Labour #3");

            Assert.Contains("subject=[Approve] Parts %26 Labour %233&amp;X-Mailer=EEEE&amp;body=", notification);
        }

        // A mail without the reply block (no line) is not an answer: nothing is read from it.
        [Fact]
        public void MailWithoutTheReplyBlock_IsLeftUnread()
        {
            var email = new EmailInfo { Data = new EMailIntegrationData { Body = Encoding.UTF8.GetBytes("Hello, see you tomorrow") } };

            ServiceLocatorInstance.Instance.GetInstance<IEmailIntegrationProcessorFacade>().RetrieveActionMetadata(email);

            Assert.Null(email.ActionMetadata);
            Assert.Null(email.CaseGuid);
        }

        // The mailbox browser reads the account of the protocol the setting names; POP3 is
        // read through its connector (the settings' host, port and user) and each mail comes back
        // as integration data.
        [Fact]
        public void CheckForNewEmails_ReadsThePop3Mailbox()
        {
            using (var mailbox = new LocalPop3Server("From: ana@example.com\r\nTo: process@example.com\r\nSubject: [Approve] Purchase 17\r\nMessage-ID: <1@example.com>\r\n\r\nApproved\r\n"))
            {
                Env.Settings("EmailIntegrationHost", "127.0.0.1", "EmailIntegrationPort", mailbox.Port.ToString(), "EmailIntegrationEnableSSL", "false", "EmailIntegrationUsername", "process");

                var mail = Assert.Single(ServiceLocatorInstance.Instance.GetInstance<IEmailIntegrationProcessorFacade>().CheckForNewEmails(Prirenor.MD.BusinessLogic.EmailIntegration.EmailProtocol.POP3));

                Assert.Equal("[Approve] Purchase 17", mail.Subject);
                Assert.Equal("ana@example.com", mail.FromAddress);
                Assert.StartsWith("Approved", Encoding.UTF8.GetString(mail.Body));
                Assert.Contains("USER process", mailbox.Commands);
                Assert.Contains("RETR 1", mailbox.Commands);
            }
        }

        // A protocol with no connector in the tree (IMAP) is refused before any mailbox is read.
        [Fact]
        public void CheckForNewEmails_RefusesAProtocolWithoutConnector()
        {
            Assert.Throws<KeyNotFoundException>(() => ServiceLocatorInstance.Instance.GetInstance<IEmailIntegrationProcessorFacade>().CheckForNewEmails(Prirenor.MD.BusinessLogic.EmailIntegration.EmailProtocol.IMAP));
        }
    }
}
