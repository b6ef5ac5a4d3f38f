using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.WFES.Messaging;
using Prirenor.DependencyInjector;
using Prirenor.Settings;
using Xunit;
using static FakeDatabase;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Messaging with the engine's system messages: the texts the engine registers for its alarms and
    /// notifications (case number, process name, due date and case link filled in), mailed
    /// through CMailer to a local SMTP listener. Seam: the resource catalog (the translations).
    /// </summary>
    [Collection("Settings")]
    public class SystemMessagesTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private readonly Fake<IResourceCatalog> _catalog = new Fake<IResourceCatalog>();
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public SystemMessagesTests()
        {
            _db.Reset();
            _db.Answer = s => s.Sql.Contains("FROM WFCLASS, WORKFLOW") || s.Sql.Contains("FROM WFCLASS, VWBA_WORKFLOW") ? Table(
                "idWorkflow guidworkflow idWfClass wfClsName wfClsDisplayName wfClsDescription wfClsHelpText wfClsDisplayOrder wfCreationDate idAllocPrinciple wfVersion wfActive wfEstimatedDuration idwfAccessType display wfExtEstimatedDuration idGlobalForm idSummaryForm formsVersion wfClsUseParentRadNumber wfSupportsScopes wfClsHelpURL wfCaseAccessType guidWFClass deleted",
                new object[] { 7, Guid.NewGuid(), 6, "Claims", "Claims", "", "", 0, new DateTime(2026, 1, 1), DBNull.Value, "1", true, 480, DBNull.Value, true, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, false, "", DBNull.Value, Guid.NewGuid(), false }) : null;
            _catalog.On("GetResource", a => a[2]).On("GetStringMetadata", a => a[3]);
            _injector.RegisterDefaultInterfaceImplementations(typeof(CWorkItem).Assembly, "PrireNor.WFES.Messaging");
            _injector.RegisterInstance<IResourceCatalog>(_catalog.Object);
        }

        public void Dispose()
        {
            _injector.Dispose();
            CSettingsFactory.Clean();
        }

        private static CProcess Case14() => new CProcess(14, new DateTime(2026, 3, 1), new DateTime(2026, 3, 9, 17, 0, 0), (EPriority)2, (ESeverity)2,
            7, 5, 5, EProcessState.Running, 0, 0, 0, "R-14", ESubProcessType.None, null, DateTime.MinValue, false, 0, "2", 0m, true, 1, null, Guid.NewGuid().ToString());

        // A case alarm: the engine's alarm text of case R-14 of the process "Claims", due on
        // 9 March, with the link to the case on the portal (setting PrirenorServerUrl), is mailed.
        [Fact]
        public void TheCaseAlarmTextIsMailed()
        {
            using (var server = new FakeSmtpServer())
            {
                CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
                CSettingsFactory.Initialize(new Hashtable { { "EnableEmail", "true" }, { "SMTPServer", server.Address }, { "PrirenorServerUrl", "https://portal.example/" } });
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");

                string subject, body;
                _injector.Resolve<ISystemMessagesService>().GetProcessAlarmText(Case14(), out subject, out body);
                CMailer.sendEmail("ana@mail.example", subject, body);

                var mail = Assert.Single(server.Messages);
                Assert.Contains("Subject: Alarm on case R-14", mail);
                var html = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(mail.Substring(mail.IndexOf("\n\n") + 2).Replace("\n", string.Empty)));
                Assert.Contains("process Claims is due on 3/9/2026 5:00 PM.<br>", html);
                Assert.Contains("https://portal.example/App/ListaDetalle/Detalle.aspx?idCase=14", html);
                Assert.Contains("<Assignees>", body);
            }
        }

        // A translation in the resource catalog is used in place of the English text, with its
        // tags filled in the same way.
        [Fact]
        public void TheCatalogsTranslationIsUsed()
        {
            _catalog.On("GetResource", a => (string)a[0] == "SystemMessages_ProcessAlarmSubject" ? "Alarma del caso <CaseNumber>" : a[2]);

            string subject, body;
            _injector.Resolve<ISystemMessagesService>().GetProcessAlarmText(Case14(), out subject, out body);

            Assert.Equal("Alarma del caso R-14", subject);
            Assert.StartsWith("The case R-14", body);
        }

        // A case alarm is registered as a scheduled job whose script mails the alarm text:
        // the subject (here a translation with an apostrophe) and the body (with its line
        // breaks) are each one quoted literal of the script.
        [Fact]
        public void TheCaseAlarmJobCarriesItsTextAsQuotedLiterals()
        {
            _catalog.On("GetResource", a => (string)a[0] == "SystemMessages_ProcessAlarmSubject" ? "Alarme de l'affaire <CaseNumber>" : a[2]);
            _db.Locate();
            _db.Services[typeof(ISystemMessagesService)] = _injector.Resolve<ISystemMessagesService>();
            _db.Services[typeof(PrireNor.Organization.UserDelegate.IUserDelegationManager)] = new Fake<PrireNor.Organization.UserDelegate.IUserDelegationManager>()
                .On("GetUsersDelegatedByUser", a => new System.Collections.Generic.List<int>()).Object;
            var definition = _db.Answer;
            _db.Answer = s => s.Sql.Contains("FROM WFCONFIG") ? Table("idWFConfig enableTaskLogging enablePropertyLogging enableAlarms enableNotifications", new object[] { 1, false, false, true, false }) :
                s.Sql.Contains("FROM ALARM WHERE") ? Table("idAlarm idAlarmRecurMode idLapseMode alarmTime recurrTime sendToCurrAssignee idRecurrSchType", new object[] { 8, (int)EAlarmRecurrMode.None, (int)EAlarmLapseMode.OnExpiration, 0, 0, false, DBNull.Value }) :
                s.Sql.Contains("FROM ALARMRECIPIENT") ? Table("idAlarmRecipient idAlarm idRole idSkill idPosition idArea idLocation guidRule include", new object[] { 1, 8, 3, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, true }) :
                s.Sql.Contains("SELECT WFUSER.idUser") ? Table("idUser", new object[] { 5 }) :
                definition(s);

            // The definition and its configuration are read afresh and not left cached for the
            // other tests.
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("PDF", "7");
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("PCN", "7");
            try
            {
                Case14().registerAlarms();
            }
            finally
            {
                PrireNor.Cache.CCacheManager.GlobalCache.Remove("PDF", "7");
                PrireNor.Cache.CCacheManager.GlobalCache.Remove("PCN", "7");
            }

            var code = (string)_db.Statements.Single(s => s.Sql.Contains("INSERT INTO JOBSTEP")).Parameters["@JsCode"];
            Assert.StartsWith("CMailer.sendMessageToDelegates([5], [], null, 'Alarme de l\\'affaire R-14', 'The case R-14 of the process Claims is due on ", code);
            Assert.Contains(".\\nAssigned to: \\nOpen the case: ", code);
            Assert.EndsWith("idCase=14');", code);
            Assert.DoesNotContain("\n", code);
        }
    }
}
