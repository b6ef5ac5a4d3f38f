using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.Services.Entities;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Forms.QueryForms;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using PrireNor.UI.WFBiz;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// Query forms: a case query form's search as the portal's query-form service (042's UiModule
    /// registration) hands it to the query engine: the parameters the form posts become the engine's
    /// conditions, sorts and output columns, for the user's own cases of the form's entity, on the asked page;
    /// and the query page's deletion of a stored query.
    /// </summary>
    [Collection("ServiceLocator")]
    public class QueryFormTests : Portal
    {
        private static readonly Guid Entity = Guid.NewGuid();

        [Fact]
        public void ACaseSearchSendsTheFormParametersToTheEngineForTheUsersCasesOnTheAskedPage()
        {
            QueryDefinition sent = null;
            new UiModule().Configure(Injector);
            Injector.RegisterInstance<IBLAuthorization>(new Fake<IBLAuthorization>().Object);
            Injector.RegisterInstance<IEntityServices>(new Fake<IEntityServices>().Object);
            Injector.RegisterInstance<IQueryFacade>(new Fake<IQueryFacade>().On("ExecuteQuery", a =>
            {
                Assert.Equal(EQueryClass.CASES, a[0]);
                sent = (QueryDefinition)a[1];
                return null;
            }).Object);
            var user = new Fake<ICredential>().On("get_UserId", a => 7).Object;

            var parameters = new List<ParameterVo>
            {
                // a chosen item arrives as the JSON of the item; its id is searched
                new ParameterVo { Xpath = "Customer", Value = "{\"id\": \"42\", \"name\": \"ACME\"}", SearchType = ComparisonType.Exact },
                // the case state comes as its code and is searched by its name
                new ParameterVo { Xpath = "@Metadata.Cases.CaseState", Value = 2L, SearchType = ComparisonType.Exact },
                new ParameterVo { Xpath = "Customer.Name", Value = "AC%", SearchType = ComparisonType.QueryFormWildcardSearch },
                new ParameterVo { Xpath = "Customer.Code", Value = "X1", SearchType = ComparisonType.QueryFormNotExactSearch },
                // a shown column sorted newest first, with no condition
                new ParameterVo { Xpath = "@Metadata.Cases.CaseCreationDate", Included = true, OrderType = OrderDirection.Desc }
            };

            Injector.Resolve<IQueryFormsManager>().GetQueryResult(25, 2, Entity, EQueryClass.CASES, false, parameters, user);

            var conditions = sent.Parameters.Cast<SimpleQueryParam>().Select(p => p.GetType().Name + " " + p.XPath + "=" + p.Value).ToList();
            Assert.Equal(new[]
            {
                "ExactQueryParam EntityId=" + Entity,
                "ExactQueryParam Case_CurrentUser_Id=7",
                "ExactQueryParam Customer=42",
                "ExactQueryParam Case_State=Running",
                "WildcardQueryParam Customer.Name=AC%",
                "NotExactQueryParam Customer.Code=X1"
            }, conditions);
            var sort = Assert.Single(sent.SortInfo);
            Assert.Equal("Case_CreationDate", sort.Xpath);
            Assert.False(sort.IsSortAscending);
            Assert.Equal(new[] { "Case_CreationDate" }, sent.OutputXPaths);
            Assert.Equal(25, sent.Configuration.PageSize);
            Assert.Equal(2, sent.Configuration.Page);
            Assert.True(sent.Configuration.IsQueryForm);
        }

        /// <summary>
        /// Deleting a stored query by the id of another user's (user 8's) deletes none of its cubes; the user's
        /// own (user 7's) goes with its cubes.
        /// </summary>
        [Theory]
        [InlineData(8, false)]
        [InlineData(7, true)]
        public void AStoredQueryIsDeletedWithItsCubesOnlyByItsOwner(int idOwner, bool deleted)
        {
            Request("App/Query/QueryForm.aspx");
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Answer = s => s.Sql.Contains(" FROM STOREDQUERY ")
                ? FakeDatabase.Table("idStoredQuery sqName sqDescription idUser idQueryForm sqSearchAllUsers sqProcessState", new object[] { 9, "Open claims", "", idOwner, 3, false, 1 })
                : s.Sql.StartsWith("SELECT idCube FROM BAGACube") ? FakeDatabase.Table("idCube", new object[] { 4 }) : null;

            Record.Exception(() => new QueryPage(3, 9).DeleteStoredQuery());

            Assert.Equal(deleted, db.Statements.Any(s => s.Sql.StartsWith("DELETE BAGACUBE")));
        }

        public override void Dispose()
        {
            base.Dispose();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        /// <summary>The query page of user 7 asked to delete a stored query of a query form.</summary>
        private sealed class QueryPage : CQuery
        {
            public QueryPage(int idQueryForm, int idStoredQueryDel)
            {
                m_idQueryForm = idQueryForm;
                m_idStoredQueryDel = idStoredQueryDel;
            }

            public override PrireNor.BL.User.CUser oUser { get; } = new User();
        }

        private sealed class User : PrireNor.BL.User.CUser
        {
            public User()
            {
                Credential = new PrireNor.Authentication.CCredential { iUserId = 7 };
            }
        }
    }
}
