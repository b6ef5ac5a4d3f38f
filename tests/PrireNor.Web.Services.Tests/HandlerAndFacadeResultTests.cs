/*
 * Holds two test classes in the shared ServiceLocator collection. HandlerAnswerTests uses
 * HandlerSite's Register, Stand, Serve and Send to put a request through a controller or the
 * router, then reads the answer body. FacadeResultTests builds facades by type name over Fakes and
 * checks their results. They check that cancelling cases stops, that the query serializer keeps
 * columns in place around a null cell, and that a permission transfer is limited to processes both
 * users share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Organization;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.CaseSecurity.Facade;
using PrireNor.Web.Services.Rest.CaseSecurity.Model;
using PrireNor.Web.Services.Rest.QueryHandler.Serializer;
using PrireNor.Web.Services.Rest.UserHandler.Controller;
using PrireNor.Web.Services.Rest.UserHandler.Facade;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The answers of the handler pages and form handlers.
    /// </summary>
    [Collection("ServiceLocator")]
    public class HandlerAnswerTests : HandlerSite
    {
        [Fact]
        public void All_groups_are_answered_with_their_id_and_name()
        {
            var id = Guid.NewGuid();
            // GetAll answers exactly one group, so the answer must list only that one.
            Register<IMetadataManager>(new Fake<IMetadataManager>().On("GetAll", a => new List<UserGroup> { new UserGroup { Id = id, DisplayName = "Sales" } }).Object);
            Stand(typeof(UserHandlerFacade), typeof(IOrganizationManager));

            var body = Serve(new UserHandlerController(), "/App/Handlers/UserHandler.ashx", "action=GetAllGroups");

            // The expected text is compared in full; the id appears in Guid's default hyphenated
            // form.
            Assert.Equal("{\"groups\":[{\"id\":\"" + id + "\",\"displayName\":\"Sales\"}]}", body);
        }

        [Fact]
        public void A_quick_action_whose_render_fails_does_not_run_its_batch()
        {
            // getletter has no controller, so the render fails before the multiaction batch with
            // its empty list.
            Send("/Handlers/QuickAction", null, "h_action=getletter&h_secondaction=multiaction&h_secondactions=[]", true, out string body);

            Assert.Contains("\"message\":\"Invalid controller actionGETLETTER\"", body);
            // The body ends with the error object, with no batch result after it.
            Assert.EndsWith("}", body);
        }
    }

    /// <summary>
    /// The results of facades and utilities.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeResultTests
    {
        [Fact]
        public void Cancelling_a_process_ends_when_no_authorized_case_is_left()
        {
            WebServices.EnsureSettings();
            FacadeSeams.Unlicensed();
            // Counts GetTotalCases calls. The first call returns case 1 and every later call an
            // empty table, which is where cancelling should stop.
            int batches = 0;
            var engine = new Fake<IBLWFES>()
                .On("GetTotalCasesCount", a => 3)
                .On("GetTotalCases", a => batches++ == 0 ? FakeDatabase.Table("IDCASE", new object[] { 1 }) : FakeDatabase.Table("IDCASE"))
                .On("GetRadNumber", a => "C-" + a[0])
                .On("getProcessInstanceState", a => EProcessState.Running)
                .On("AbortProcessInstance", a => null);
            var facade = FacadeSeams.Create<ICaseHandlerFacade>("PrireNor.Web.Services.Rest.CaseHandler.Facade.CaseHandlerFacade",
                engine.Object,
                new Fake<IBLAuthorization>().On("GetWfClassAuthorizedItems", a => new ArrayList()).Object,
                new Fake<IOperationFacade>().On("StartOperationStatus", a => null).On("UpdateOperationStatus", a => 1).Object,
                new Fake<IUserManagerFactory>().On("CreateUserManager", a => new Fake<IUserManager>().Object).Object);

            // Runs on a worker task with a ten-second limit, so a loop that never ends fails the
            // test rather than hanging the run.
            Assert.True(Task.Run(() => facade.CancelCasesByBlocks(new Fake<ICredential>().Object, "5", "")).Wait(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void A_null_cell_keeps_the_later_cells_under_their_columns()
        {
            var serializer = WebServices.Create<IJsonQueryHandlerSerializer>("PrireNor.Web.Services.Rest.QueryHandler.Serializer.JsonQueryHandlerSerializer");
            // A 1 by 3 row whose middle cell is null.
            var rows = new CellVo[1, 3] { { new CellVo { CustomValue = "a" }, null, new CellVo { CustomValue = "c" } } };

            var json = serializer.Serialize(new QueryFormResponse { Rows = rows }).ToString();

            // The null is written in place, so "c" stays in the third column.
            Assert.Contains("\"rows\":[[\"a\",null,\"c\"]]", json);
        }

        [Fact]
        public void Permissions_move_only_on_the_processes_both_users_have()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            var admin = new Fake<ICredential>().On("get_UserId", a => 1).Object;
            var source = new Fake<ICredential>().On("get_UserId", a => 7).Object;
            // The admin (UserId 1) has categories 3 and 4, and any other user, here 7, has 4 and
            // 5.
            var authorization = new Fake<IBLAuthorization>()
                .On("GetUserAuthorizedApplications", a => new List<CApplicationVO> { new CApplicationVO { Id = 1 } })
                .On("GetUserCategoriesWithCaseSecurity", a => (((ICredential)a[0]).UserId == 1 ? new[] { 3, 4 } : new[] { 4, 5 })
                    .Select(id => new CCategoryVO { Id = id, IsWFClass = true }).ToList());
            var operations = new Fake<IOperationFacade>().On("StartOperationStatus", a => null).On("UpdateOperationStatus", a => 1);
            var facade = FacadeSeams.Create<ICaseSecurityHandlerFacade>("PrireNor.Web.Services.Rest.ApplicationHandler.Facade.CaseSecurityHandlerFacade",
                authorization.Object, operations.Object);

            var response = facade.TransferPermissionsAllProcesses(admin, source, new TransferRequest { IdUserSource = 7, IdUserTarget = 8 });

            Assert.True(response.Status, response.Message);
            // Only the intersection of {3, 4} and {4, 5}, which is {4}, reaches the last SQL
            // statement.
            Assert.Contains("w.idWfClass IN (4)", db.Statements.Last().Sql);
        }
    }
}
