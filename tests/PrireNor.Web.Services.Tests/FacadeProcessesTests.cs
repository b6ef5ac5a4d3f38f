/*
 * Tests process start, case assignees and events, and simple smart folders. Processes builds the
 * processes handler facade over Fakes and records every AddNewCase call into _created. The
 * assignees and smart-folder tests use the real CaseStateManager and Processes classes, built by
 * type name, with FakeDatabase supplying the scalar and table answers those classes ask for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.WFES.ProcessEngine;
using PrireNor.WFES.ProcessEngine.Entities;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Starting a process from the portal: refused unless the user may create its cases; a
    /// process with a start form only tells so (the case is made when the form is sent); any
    /// other process gets a new open case at once. The assignees and events of the user's cases,
    /// and the cases of a simple smart folder.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeProcessesTests
    {
        private readonly List<string> _created = new List<string>();

        /// <summary>
        /// Authorization answers allowed for any request, and HasStartForm answers form for every
        /// process.
        /// </summary>
        private IProcessesHandlerFacade Processes(bool allowed, TypeForm form)
        {
            WebServices.EnsureSettings();
            var authentication = new Fake<IAuthenticationService>().On("LoadCredential", a => null);
            var authorization = new Fake<IBLAuthorization>().On("IsCaseCreationAuthorized", a => allowed);
            var engine = new Fake<IProcessEngineManager>().On("HasStartForm", a => form);
            // The first AddNewCase argument is skipped; the rest are joined with commas.
            var cases = new Fake<ICaseHandlerFacade>().On("AddNewCase", a => { _created.Add(string.Join(",", a.Skip(1))); return null; });
            return FacadeSeams.Create<IProcessesHandlerFacade>("PrireNor.Web.Services.Rest.ProcessesHandler.Facade.ProcessesHandlerFacade",
                authentication.Object, authorization.Object, engine.Object, cases.Object);
        }

        /// <summary>
        /// A StartForm process only reports its start form and creates nothing. NoneStartFom and
        /// GlobalForm both create a case carrying process 12, the context xml and 40, along with
        /// the fixed 1, empty and -1 arguments.
        /// </summary>
        [Theory]
        [InlineData(TypeForm.StartForm, true, "")]
        [InlineData(TypeForm.NoneStartFom, false, "12,1,,-1,<ctx/>,40")]
        [InlineData(TypeForm.GlobalForm, false, "12,1,,-1,<ctx/>,40")]
        public void A_started_process_gets_an_open_case_unless_it_has_a_start_form(TypeForm form, bool hasStartForm, string created)
        {
            var started = Processes(true, form).StartProcess(null, 12, "<ctx/>", 40);

            Assert.Equal(12, started.IdProcess);
            Assert.Equal(hasStartForm, started.HasStartForm);
            Assert.Equal(created, string.Join("|", _created));
        }

        [Fact]
        public void A_process_the_user_may_not_start_is_refused_before_any_case_is_made()
        {
            // Refused authorization throws before AddNewCase is ever reached.
            var error = Assert.Throws<ApplicationException>(() => Processes(false, TypeForm.NoneStartFom).StartProcess(null, 12, "<ctx/>", 40, 3));

            Assert.Contains("not allowed to create a new case", error.Message);
            Assert.Empty(_created);
        }

        [Fact]
        public void The_assignees_of_each_case_are_each_user_once_with_their_guid_the_cases_events_and_creator()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            // The guid lookup answers "guid-" plus the bound @idUser; the creator query answers
            // user 2.
            db.Scalar = st => st.Sql.Contains("guidUser") ? "guid-" + st.Parameters["@idUser"] : null;
            db.Answer = st => st.Sql.Contains("idCreatorUser") ? FakeDatabase.Table("idUser fullName userName", new object[] { 2, "Ana Ruiz", "ana" }) : null;
            var credential = new PrireNor.Authentication.CCredential("jane", "1", "DOM");
            // Luis holds two tasks and Eva one. The events handler echoes its second argument as
            // the event's case id.
            var cases = new Fake<ICaseHandlerFacade>()
                .On("GetCaseAssignees", a => new List<Rest.CaseHandler.Model.ValueObject.Assignee>
                {
                    new Rest.CaseHandler.Model.ValueObject.Assignee { IdUser = 5, FullName = "Luis", TaskName = "Review", IdTask = 8 },
                    new Rest.CaseHandler.Model.ValueObject.Assignee { IdUser = 5, FullName = "Luis", TaskName = "Approve", IdTask = 9 },
                    new Rest.CaseHandler.Model.ValueObject.Assignee { IdUser = 6, FullName = "Eva", TaskName = "Review", IdTask = 8 }
                })
                .On("GetCaseEvents", a => new Rest.CaseHandler.Model.ValueObject.CaseEvents { Events = new List<Web.Interfaces.Entities.Model.EventInfo> { new Web.Interfaces.Entities.Model.EventInfo { IdCase = (int)a[1], DisplayName = "Cancel" } } });
            var state = WebServices.Create<Web.Interfaces.BL.ICaseStateManager>("PrireNor.Web.Services.Rest.ProcessesHandler.CaseStateManager", new Fake<WFES.Query.IQueryFacade>().Object, cases.Object);
            var facade = WebServices.Create<IProcessesDataHandlerFacade>("PrireNor.Web.Services.Rest.ProcessesHandler.Facade.ProcessesDataHandlerFacade", state,
                new Fake<IAuthenticationService>().On("LoadCredential", a => credential).Object);

            // The ids arrive as the comma-separated text "31, 32", space included.
            var result = facade.AssigneesAndEvents(null, "31, 32");

            Assert.Equal(new[] { 31, 32 }, result.Select(r => r.IdCase));
            // Luis appears once with his first task, Review, and each user's guid comes from the
            // scalar lookup.
            Assert.Equal(new[] { "5 guid-5 Luis Review", "6 guid-6 Eva Review" }, result[0].Assignees.Select(u => u.IdUser + " " + u.GuidUser + " " + u.FullName + " " + u.TaskDisplayName));
            Assert.Equal(32, result[1].Events.Single().IdCase);
            Assert.Equal("2 guid-2 Ana Ruiz", result[0].CreatedBy.IdUser + " " + result[0].CreatedBy.GuidUser + " " + result[0].CreatedBy.FullName);
            // The creator query binds the case id, 31 for the first case.
            Assert.Equal(31, db.Statements.First(st => st.Sql.Contains("idCreatorUser")).Parameters["@idCase"]);
        }

        [Fact]
        public void A_simple_smart_folders_cases_are_the_users_cases_of_its_process_that_match_its_filters()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            // The folder's process class is 4, and its single filter is Request.Type=Claim.
            db.Scalar = st => st.Sql.Contains("FROM BASIMPLESMARTFOLDER ") ? (object)4 : null;
            db.Answer = st => st.Sql.Contains("BASIMPLESMARTFOLDERFILTERS") ? FakeDatabase.Table("XPATH VALUE", new object[] { "Request.Type", "Claim" }) : null;
            WFES.Query.Facade.QueryDefinition asked = null;
            var queries = new Fake<WFES.Query.IQueryFacade>().On("ExecuteQuery", a =>
            {
                asked = (WFES.Query.Facade.QueryDefinition)a[1];
                // Case 70 appears twice in the query result.
                var table = FakeDatabase.Table("IDCASE", new object[] { 70 }, new object[] { 71 }, new object[] { 70 });
                table.TableName = "CASETABLE";
                var data = new System.Data.DataSet();
                data.Tables.Add(table);
                return new WFES.Query.QueryResultsHandler(data, null, null);
            });
            var credential = new PrireNor.Authentication.CCredential("jane", "1", "DOM") { iUserId = 7 };
            var processes = WebServices.Create<object>("PrireNor.Web.Services.Rest.ProcessesHandler.Processes", queries.Object, new Fake<IBLAuthorization>().Object);

            // GetListCasesByFolder is called by reflection for folder 3 with the state Expired,
            // credential user 7 and null as the first argument.
            var cases = (List<int>)processes.GetType().GetMethod("GetListCasesByFolder").Invoke(processes, new object[] { null, credential, 3, "Expired", 0 });

            // The repeated 70 collapses, and first-seen order is kept.
            Assert.Equal(new[] { 70, 71 }, cases);
            Assert.Equal(3, db.Statements.First(st => st.Sql.Contains("BASIMPLESMARTFOLDERFILTERS")).Parameters["@id"]);
            // The query is built from the class, then each folder filter, then the current user,
            // then the task state.
            Assert.Equal(new[] { "WFClass_Id=4", "Request.Type=Claim", "Case_CurrentUser_Id=7", "Case_CurrentTask_State=Expired" },
                asked.Parameters.Select(p => p.XPath + "=" + ((WFES.Query.Facade.SimpleQueryParam)p).Value));
        }
    }
}
