/*
 * Checks the case handler facade and the plans handler over fake workflow-engine, notification and
 * ownership services. Cases builds the facade, with blank fakes for any push or ownership service
 * a test does not need. Bulk abort and reassignment report per case, keyed by the case's rad
 * number; the task menu derives its three flags from the assignment status the ownership manager
 * returns. New cases, deleted case resources and the plan board's parent-case access check are
 * covered against the recorded calls or SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using PrireNor.Defs;
using PrireNor.Defs.TakeOwnership;
using PrireNor.Defs.WFES;
using PrireNor.Interop.PushNotifications.Contracts;
using PrireNor.Organization;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.Plans;
using PrireNor.WFES.ProcessEngine.Assignations;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Bulk abort and reassignment of cases through the workflow engine, and the plan
    /// board: a plan is shown only to users who may open its parent case.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeCaseTests
    {
        /// <summary>
        /// User id 7 is the only credential member stubbed.
        /// </summary>
        private readonly ICredential _user = new Fake<ICredential>().On("get_UserId", a => 7).Object;

        /// <summary>
        /// Every facade here is built with settings ensured and Unlicensed applied first.
        /// </summary>
        private static ICaseHandlerFacade Cases(IBLWFES engine, IPushNotificationFacade push = null, ITakeOwnershipManager ownership = null)
        {
            WebServices.EnsureSettings();
            FacadeSeams.Unlicensed();
            var users = new Fake<IUserManagerFactory>().On("CreateUserManager", a => new Fake<IUserManager>().Object);
            return FacadeSeams.Create<ICaseHandlerFacade>("PrireNor.Web.Services.Rest.CaseHandler.Facade.CaseHandlerFacade",
                engine, users.Object, push ?? new Fake<IPushNotificationFacade>().Object,
                ownership ?? new Fake<ITakeOwnershipManager>().Object);
        }

        [Fact]
        public void A_bulk_abort_skips_aborted_cases_and_stops_at_the_first_failure()
        {
            var aborted = new List<int>();
            // Case 1 reads as already aborted, aborting case 3 throws "locked", and the other
            // cases abort normally.
            var engine = new Fake<IBLWFES>()
                .On("GetRadNumber", a => "C-" + a[0])
                .On("getProcessInstanceState", a => (int)a[1] == 1 ? EProcessState.Aborted : EProcessState.Running)
                .On("AbortProcessInstance", a =>
                {
                    if ((int)a[1] == 3) throw new InvalidOperationException("locked");
                    aborted.Add((int)a[1]);
                    return null;
                });
            var failed = new List<int>();

            // Cases 1 to 4 are submitted, and the failed list is filled in by the facade.
            var result = Cases(engine.Object).AbortCases(_user, new List<int> { 1, 2, 3, 4 }, "duplicate", failed);

            // Case 1 is reported true without an abort call, case 2 is aborted, and case 3 reports
            // its error text and false. Case 4 never appears because the loop stops at the first
            // failure.
            Assert.Equal(new[] { "C-1|True", "C-2|True", "C-3|locked|False" }, result.Select(r => r.Item1 + "|" + r.Item2));
            Assert.Equal(new[] { 2 }, aborted);
            Assert.Equal(new[] { 3 }, failed);
        }

        [Fact]
        public void A_reassignment_answers_each_case_and_notifies_the_new_user_of_the_ones_done()
        {
            var notified = new List<ETaskType>();
            // Each allocation notice records its task type, so the test can count notifications.
            var notifications = new Fake<INotificationManager>().On("SendTaskAllocation", a => { notified.Add((ETaskType)a[0]); return null; });
            var push = new Fake<IPushNotificationFacade>().On("get_NotificationManager", a => notifications.Object);
            var engine = new Fake<IBLWFES>()
                .On("GetRadNumber", a => "C-" + a[0])
                .On("assignWorkItemById", a =>
                {
                    // Work item 200 is refused; for any other item the new assignee must arrive as
                    // argument 3, which is 9 here.
                    if ((long)a[2] == 200) throw new InvalidOperationException("not allowed");
                    Assert.Equal(9, a[3]);
                    return new CWorkItemVO { TaskVO = new CTaskVO { DisplayName = "Review" } };
                });

            // The dictionary maps work item to case: item 100 belongs to case 1 and item 200 to
            // case 2, and the last argument asks for notifications.
            var result = Cases(engine.Object, push.Object).ReassignCases(_user, new Dictionary<long, int> { { 100, 1 }, { 200, 2 } }, 9, true);

            // A success is keyed with the case id, rad number and task name. The failure is keyed
            // with the work item id and rad number only, and only the success sends a notice.
            Assert.True(result["[Prefix:1]C-1: Review"]);
            Assert.False(result["[Prefix:200]C-2"]);
            Assert.Single(notified);
        }

        /// <summary>
        /// Each row gives the situation, the assignee count, the status flags, and the expected
        /// release, take-ownership and cancel flags. For example, a sole current assignee may
        /// release and cancel, while one of three on an everyone task may only take ownership.
        /// </summary>
        [Theory]
        [InlineData("sole assignee, release on the task", 1, true, false, false, true, false, true, true, false, true)]
        [InlineData("sole assignee, nothing to release", 1, true, false, false, false, false, true, false, false, true)]
        [InlineData("one of several, open to everyone", 3, false, true, true, false, false, true, false, true, false)]
        [InlineData("ad hoc task of a sole assignee", 1, true, false, false, true, true, true, true, false, false)]
        [InlineData("cancel not allowed on the task", 1, true, false, false, true, false, false, true, false, false)]
        public void The_task_menu_offers_release_take_ownership_and_cancel_by_the_assignment(string situation, int assignees,
            bool current, bool everyone, bool canWork, bool releaseFromTask, bool adhoc, bool allowCancel,
            bool release, bool takeOwnership, bool cancel)
        {
            // The same row value sets both "everyone" flags, so they are always true or false
            // together.
            var status = new UnAssignedVO
            {
                TotalAssigneesCount = assignees, IsCurrentUserCurrentAsignee = current, IsAssignationMethodEveryone = everyone,
                IsEnabledReadOnlyForAsigneeToEveryone = everyone, CanWorkOnThisTask = canWork, ReleaseFromTask = releaseFromTask,
                IsAdhocTask = adhoc, AllowCancelCase = allowCancel
            };
            var ownership = new Fake<ITakeOwnershipManager>().On("GetTakeOwnershipByIdCaseAndIdWorkitem", a => status);

            // Task options come back as an object whose allow flags are read by property name.
            object options = Cases(new Fake<IBLWFES>().Object, ownership: ownership.Object).TaskOptions(_user, 5, 50);

            Func<string, object> flag = name => options.GetType().GetProperty(name).GetValue(options);
            Assert.Equal(new object[] { release, takeOwnership, cancel }, new[] { flag("allowRelease"), flag("allowTakeOwnership"), flag("allowCancel") });
        }

        [Fact]
        public void A_new_case_is_created_with_its_first_values_its_entities_context_and_parent()
        {
            WebServices.EnsureSettings();
            FacadeSeams.Unlicensed();
            object[] created = null;
            // The fake captures CreateCase's arguments and then throws, so the test ends right
            // after the call.
            var manager = new Fake<PrireNor.Web.Interfaces.BL.ICaseManager>().On("CreateCase", a =>
            {
                created = a;
                throw new InvalidOperationException("created");
            });
            var credential = new PrireNor.Authentication.CCredential("jane", "1", "DOM");
            var users = new Fake<IUserManagerFactory>().On("CreateUserManager", a => new Fake<IUserManager>().Object);
            var cases = FacadeSeams.Create<ICaseHandlerFacade>("PrireNor.Web.Services.Rest.CaseHandler.Facade.CaseHandlerFacade", manager.Object, users.Object);

            // Values arrive as a JSON list of xpath and value pairs, and one value is URL-encoded.
            Assert.Throws<InvalidOperationException>(() => cases.AddNewCase(credential, 3, 1,
                "[{\"xpath\":\"Request.Amount\",\"value\":\"100\"},{\"xpath\":\"Request.Note\",\"value\":\"a%20b\"}]", 9, "<Entities/>", 41));

            // The first five arguments are 3, the credential, 9, the entities XML and 41; the
            // second argument 1 is not among them.
            Assert.Equal(new object[] { 3, credential, 9, "<Entities/>", 41 }, created.Take(5));
            var values = (System.Collections.Hashtable)created[5];
            Assert.Equal("100", values["Request.Amount"]);
            // The hashtable at position 5 holds each value decoded, so "a%20b" becomes "a b".
            Assert.Equal("a b", values["Request.Note"]);
        }

        [Fact]
        public void A_deleted_case_resource_marks_its_comments_and_its_attachments_deleted()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            var discussion = Guid.NewGuid();
            var attachment = Guid.NewGuid();

            new Prirenor.CaseResources.CaseResourceRepository().Delete(discussion, new List<Guid> { attachment });

            // Exactly two statements run: the resource and its children, matched through idParent,
            // are flagged, and then the attachment is flagged with a bound true.
            Assert.Equal(new[] { "UPDATE BACASERESOURCE SET isDeleted = 1 WHERE idCaseRes = @id OR idParent = @id", "UPDATE BACASEATTACHMENT SET isDeleted = @isDeleted WHERE idCaseAttach = @id" },
                db.Statements.Select(s => s.Sql));
            Assert.Equal(discussion, db.Statements[0].Parameters["@id"]);
            Assert.Equal(new object[] { true, attachment }, new[] { db.Statements[1].Parameters["@isDeleted"], db.Statements[1].Parameters["@id"] });
        }

        /// <summary>
        /// HasAccessToCase is resolved through the fake database's service map, and each case id it
        /// is asked about is recorded.
        /// </summary>
        private static IPlansHandler Plans(ParentCaseInfo parent, bool access, List<int> checkedCases)
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Services[typeof(ICaseHandlerFacade)] = new Fake<ICaseHandlerFacade>()
                .On("HasAccessToCase", a => { checkedCases.Add((int)a[1]); return access; }).Object;
            var planManager = new Fake<IPlanManager>().On("GetFirstParentCaseInfo", a => parent);
            return new PlansHandler(planManager.Object);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_plans_parent_case_is_shown_only_to_a_user_with_access_to_that_case(bool access)
        {
            var checkedCases = new List<int>();
            var parent = new ParentCaseInfo { IdCase = 55, RadNumber = "C-55" };
            var plans = Plans(parent, access, checkedCases);

            if (access)
                Assert.Same(parent, plans.GetFirstParentCaseInfo(Guid.NewGuid(), _user));
            else
                Assert.Equal(HttpStatusCode.Forbidden,
                    Assert.Throws<HttpResponseException>(() => plans.GetFirstParentCaseInfo(Guid.NewGuid(), _user)).Response.StatusCode);
            // Access is checked exactly once, against parent case 55, whether it is granted or
            // refused.
            Assert.Equal(new[] { 55 }, checkedCases);
        }

        [Fact]
        public void A_plan_without_a_parent_case_is_returned_without_an_access_check()
        {
            var checkedCases = new List<int>();

            // With no parent case, null comes back and no access check is made.
            Assert.Null(Plans(null, false, checkedCases).GetFirstParentCaseInfo(Guid.NewGuid(), _user));
            Assert.Empty(checkedCases);
        }
    }
}
