/*
 * Runs the business-logic classes under the REST facades against FakeDatabase, which records every
 * SQL statement with its parameters. FakeDatabase answers queries through the Answer and Scalar
 * delegates and resolves services from its Services map. Each test resets and locates the shared
 * database first, stubs only the queries or services its path touches, calls a facade or business
 * class, and then asserts on three things. These are the result, the statements that ran with
 * their parameters, and the arguments handed to the faked services. The class shares the
 * "ServiceLocator" collection, so these tests do not run in parallel with others that swap the
 * same locator.
 */
using System;
using System.Collections;
using System.Linq;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Interfaces.Jobs;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies;
using PrireNor.Authentication;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using PrireNor.Organization;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Web.Services.Rest.AlarmHandler.Facade;
using PrireNor.Web.Services.Rest.AlarmHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.BusinessPolicyHandler.Facade;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// 122's business-logic facades under the REST facades that call them, over
    /// 068's SQL Server provider: the statements they run, the engine parts they hand on to, and what
    /// comes back to the facade.
    /// </summary>
    [Collection("ServiceLocator")]
    public class BusinessLogicTests
    {
        /// <summary>
        /// FakeDatabase is a single shared instance, so Reset clears the previous test's
        /// statements, answers and services, and Locate installs it for the code under test to
        /// find.
        /// </summary>
        private static FakeDatabase Database()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            return db;
        }

        [Fact]
        public void An_alarm_is_stored_for_its_task_and_switching_alarms_on_starts_the_alarm_jobs()
        {
            var db = Database();
            var jobs = new Fake<IJobManagerFacade>().On("EnableJobType", a => null);
            var factory = new Fake<IJobManagerFacadeFactory>().On("GetJobManagerFacade", a => jobs.Object);
            var facade = FacadeSeams.Create<IAlarmHandlerFacade>("PrireNor.Web.Services.Rest.AlarmHandler.Facade.AlarmHandlerFacade", new CBLAlarm(factory.Object));
            // Only the "SELECT sendAlarms" query answers true and every other scalar gets null, so
            // enabling alarms on task 4 sees alarms switched on.
            db.Scalar = s => s.Sql.StartsWith("SELECT sendAlarms") ? (object)true : null;
            var alarm = new Alarm
            {
                IdTask = 4, RecurrMode = new KeyValueVO(2, "daily"), LapseMode = new KeyValueVO(3, "after"),
                ScheduleType = new KeyValueVO(5, "minutes"), AlarmTime = 8, AlarmRecurrTime = 24, SendAlarms = true
            };

            Assert.True(facade.AddAlarm(alarm));
            Assert.True(facade.EnableDiableAlarms(4));

            var insert = db.Statements.Single(s => s.Sql.StartsWith("INSERT INTO ALARM"));
            Assert.Contains("FROM TASK WHERE idTask = @idTask", insert.Sql);
            // The insert takes its parameters from the alarm in this order: task 4, recurrence key
            // 2, lapse key 3, alarm time 8, recurrence time 24, the send flag, and schedule key 5
            // last.
            Assert.Equal(new object[] { 4, 2, 3, 8, 24, true, 5 }, new[] { "@idTask", "@idAlarmRecurMode", "@idLapseMode", "@alarmTime", "@recurrTime", "@sendToCurrAssignee", "@idRecurrSchType" }.Select(p => insert.Parameters[p]));
            // The id the insert yields is written back onto the alarm object, here 1.
            Assert.Equal(1, alarm.IdAlarm);
            Assert.Equal(4, db.Statements.Single(s => s.Sql.StartsWith("UPDATE TASK SET sendAlarms")).Parameters["@idTask"]);
            // With sendAlarms read as true, exactly one job-manager call is expected, and it is
            // EnableJobType.
            Assert.Equal(new[] { "EnableJobType" }, jobs.Calls);
        }

        [Fact]
        public void The_policy_tree_lists_only_the_policies_the_user_may_view()
        {
            var db = Database();
            Guid shown = Guid.NewGuid(), hidden = Guid.NewGuid();
            // This fake answers every method with an empty list, and the same version manager is
            // shared by both policies.
            var versions = Fake<IPolicyManager>.Create((method, args) => new ArrayList(), out _);
            var policies = new Fake<IWebAppPolicyManager>().On("GetPolicies", a => new ArrayList
            {
                new CPolicy(new PolicyVO(1, "Discounts", "Discounts", "", 2, 3, 0, 0) { Guid = hidden }, versions, true),
                new CPolicy(new PolicyVO(2, "Taxes", "Taxes", "", 2, 3, 0, 0) { Guid = shown }, versions, true)
            });
            // Permission is granted only for the "shown" guid (argument 1) together with Manage
            // (argument 2), so the "Discounts" policy with the hidden guid is denied.
            var permissions = new Fake<IWebAppAuthorizationManager>().On("IsPermissionGranted", a =>
                (Guid)a[1] == shown && (AuthorizationPermissionType)a[2] == AuthorizationPermissionType.Manage ? AuthorizationJsonPermissionStatus.Allow : AuthorizationJsonPermissionStatus.Deny);
            db.Services[typeof(IWebAppPolicyManager)] = policies.Object;
            db.Services[typeof(IWebAppAuthorizationManager)] = permissions.Object;
            var facade = FacadeSeams.Create<IBusinessPolicyHandlerFacade>("PrireNor.Web.Services.Rest.BusinessPolicyHandler.Facade.BusinessPolicyHandlerFacade");

            var listed = facade.GetPolicies(new CCredential("ann", "1"), 2, 3, 0);

            Assert.Equal(new[] { "Taxes" }, listed.Cast<PolicyVO>().Select(p => p.Name));
            // The facade was called with 2, 3, 0, but the policy manager receives 3, 2, 0 and a
            // trailing true, in a single call.
            Assert.Equal(new object[] { 3, 2, 0, true }, policies.Arguments.Single());
        }

        [Fact]
        public void A_task_counts_its_own_current_assignees_and_a_case_its_open_and_closed_sub_processes()
        {
            WebServices.EnsureSettings();
            FacadeSeams.Unlicensed();
            var db = Database();
            // Three assignee rows: work items 1 and 3 sit on task 8 (users 5 and 7) and work item
            // 2 on task 9, so task 8 counts 2.
            db.Answer = s => s.Sql.Contains("VWBA_WFE_CURRENTASSIGNEE") && s.Sql.Contains("workitem.idCase = @idCase")
                ? FakeDatabase.Table("idWorkItem idTask idUser", new object[] { 1L, 8, 5 }, new object[] { 2L, 9, 6 }, new object[] { 3L, 8, 7 })
                : null;
            // The SUM query over sub-processes answers 3, which the case sub-process count returns
            // as is.
            db.Scalar = s => s.Sql.Contains("SUM(SubProcCount)") ? (object)3 : null;
            var users = new Fake<IUserManagerFactory>().On("CreateUserManager", a => new Fake<IUserManager>().Object);
            var facade = FacadeSeams.Create<ICaseHandlerFacade>("PrireNor.Web.Services.Rest.CaseHandler.Facade.CaseHandlerFacade", users.Object);
            // The two count methods are invoked by name through reflection on the facade's runtime
            // type.
            Func<string, object[], object> call = (name, args) => facade.GetType().GetMethod(name).Invoke(facade, args);

            Assert.Equal(2, call("GetTaskAssigneesCount", new object[] { 42, 8 }));
            Assert.Equal(3, call("GetCaseSubprocessesCount", new object[] { 42 }));

            // Both queries are bound to case 42, the assignee query through @idCase and the
            // sub-process sum through @idParentCase.
            Assert.Equal(42, db.Statements.First(s => s.Sql.Contains("VWBA_WFE_CURRENTASSIGNEE")).Parameters["@idCase"]);
            var count = db.Statements.Single(s => s.Sql.Contains("SUM(SubProcCount)"));
            Assert.Contains("VWBA_WFE_WFCASECL", count.Sql);
            Assert.Equal(42, count.Parameters["@idParentCase"]);
        }

        [Theory]
        [InlineData(AuthorizationJsonPermissionStatus.Allow, true)]
        [InlineData(AuthorizationJsonPermissionStatus.NoDefined, false)]
        public void An_object_is_open_to_the_user_only_when_the_authorization_manager_allows_it(AuthorizationJsonPermissionStatus status, bool granted)
        {
            var db = Database();
            var asked = Guid.NewGuid();
            // Every object other than the asked one is allowed, so only the status given by the
            // row decides the outcome: Allow grants access and NoDefined refuses it.
            var permissions = new Fake<IWebAppAuthorizationManager>().On("IsPermissionGranted", a => (Guid)a[1] == asked ? status : AuthorizationJsonPermissionStatus.Allow);
            db.Services[typeof(IWebAppAuthorizationManager)] = permissions.Object;

            Assert.Equal(granted, new CBLAuthorization().HasAccessToObject(asked, new CCredential("ann", "1"), AuthorizationObjectType.QueryForms, AuthorizationPermissionType.ViewData));
            // Only the first three arguments are checked, and they must be the object type, the
            // object guid and the permission, in that order.
            Assert.Equal(new object[] { AuthorizationObjectType.QueryForms, asked, AuthorizationPermissionType.ViewData }, permissions.Arguments.Single().Take(3));
        }

        [Fact]
        public void The_inbox_counts_the_users_open_work_items_by_due_date()
        {
            var db = Database();
            // The credential carries user id 7 and domain "corp"; LoadCredential returns it only
            // for that domain and user name pair.
            var ann = new CCredential(7, Guid.NewGuid(), "ann", "Ann", 0, "", "", new ArrayList(), new ArrayList(), 0, "", 0, 0, "", true) { Domain = "corp" };
            db.Services[typeof(PrireNor.Authentication.Service.IAuthenticationService)] = new Fake<PrireNor.Authentication.Service.IAuthenticationService>()
                .On("LoadCredential", a => a.Length == 2 && (string)a[0] == "corp" && (string)a[1] == "ann" ? ann : null).Object;
            // Three open work items: one due a day ago, one in three days, and one two days ago,
            // which gives two expired and one due later.
            db.Answer = s => s.Sql.Contains("VWBA_WFE_CURRENTASSIGNEE") ? FakeDatabase.Table("idWorkItem idCase wiEstimatedSolutionDate wiExtEstimatedSolutionDate idWfClass",
                new object[] { 1L, 10, DateTime.Now.AddDays(-1), DBNull.Value, 3 },
                new object[] { 2L, 11, DateTime.Now.AddDays(3), DBNull.Value, 3 },
                new object[] { 3L, 12, DateTime.Now.AddDays(-2), DBNull.Value, 4 }) : null;
            var inbox = FacadeSeams.Create<PrireNor.Web.Services.Rest.InboxHandler.Facade.IInboxHandlerFacade>("PrireNor.Web.Services.Rest.InboxHandler.Facade.InboxHandlerFacade");

            var summary = inbox.GetInboxSummary(ann);

            Assert.Equal(2, summary["Expired"]);
            Assert.Equal(1, summary["ExpiresInTheFuture"]);
            // No item is due today, so that bucket is left out of the summary rather than set to
            // 0.
            Assert.False(summary.ContainsKey("ExpiresToday"));
            // Exactly one statement runs, and it is bound to the loaded credential's user id 7.
            Assert.Equal(7, db.Statements.Single().Parameters["@idUser"]);
        }

        [Fact]
        public void A_legacy_form_reads_its_renders_and_their_rules_by_the_form_id()
        {
            var db = Database();
            // The FORM query returns form 7 and the RENDER query one render named "Amount"; every
            // other query gets null.
            db.Answer = s => s.Sql.Contains("FROM FORM") ? FakeDatabase.Table("idForm idEnt frmDisplayName", new object[] { 7, 30, "Request" })
                : s.Sql.Contains("RENDER.*") ? FakeDatabase.Table("idRender attribName", new object[] { 70, "Amount" }) : null;

            var form = new PrireNor.BL.Item.CItemWFBiz().GetFormInfo(7, null);

            // The six tables come back in this order, and the renders land in "PD".
            Assert.Equal(new[] { "FORM", "PD", "PDURVA", "PDURBV", "PDURAC", "PDURAT" }, form.Tables.Cast<System.Data.DataTable>().Select(t => t.TableName));
            Assert.Equal("Amount", form.Tables["PD"].Rows[0]["attribName"]);
            // Every statement is filtered by form 7, and the last one reads the render action
            // targets.
            Assert.All(db.Statements, s => Assert.Equal(7, s.Parameters["@idForm"]));
            Assert.Contains("RENDERACTIONTARGET", db.Statements.Last().Sql);
        }

        [Fact]
        public void The_trail_of_a_case_comes_from_the_transition_log_with_the_columns_of_its_sql()
        {
            var db = Database();
            // One trail entry is stubbed, so the resulting table should hold exactly one row.
            var log = new Fake<PrireNor.Log.Loggers.Assignation.TransitionLogService>().On("GetTrailInfo", a => new System.Collections.Generic.List<Prirenor.Interfaces.AssignationLog.TransitionTrailLogInfo>
            {
                new Prirenor.Interfaces.AssignationLog.TransitionTrailLogInfo { IdTransitionLog = 5, IdTransitionTr = 9, IdUserTo = 7, PosDisplayName = "Clerk", TskNameTo = "Approve" }
            });
            db.Services[typeof(PrireNor.Log.Loggers.Assignation.TransitionLogService)] = log.Object;

            var trail = ((PrireNor.BL.Archiving.ITrailInfoFacade)new PrireNor.BL.Archiving.DataLogFacade()).GetTrailInfo(42);

            var row = trail.Rows.Cast<System.Data.DataRow>().Single();
            // Each property maps to a column of the table: IdTransitionLog becomes a long in
            // idTransitionLog, IdTransitionTr goes to idTransition, and IdUserTo goes to iduser.
            Assert.Equal(new object[] { 5L, 9, 7, "Clerk", "Approve" }, new[] { "idTransitionLog", "idTransition", "iduser", "posDisplayName", "tskNameTo" }.Select(c => row[c]));
            // The case id 42 reaches the transition log as its first argument.
            Assert.Equal(42, log.Arguments.Single()[0]);
        }
    }
}
