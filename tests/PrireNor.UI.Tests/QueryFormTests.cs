using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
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
    /// and the query page's stored queries: their deletion, their list and their save form.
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

        /// <summary>
        /// The stored queries of a query form are listed with their name and description as written, the name
        /// also in the confirmation of their deletion; the owner's save form holds them as written.
        /// </summary>
        [Fact]
        public void AStoredQuerysNameAndDescriptionAreShownAsWritten()
        {
            var body = new MemoryStream();
            var context = Request("App/Query/QueryForm.aspx", "idQueryForm=3&idStoredQuery=9", body);
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            db.Services[typeof(IResourceCatalog)] = new Fake<IResourceCatalog>().On("GetResource", a => a[0] + " {0}?").On("GetStringMetadata", a => a[a.Length - 1]).Object;
            db.Answer = s => s.Sql.Contains(" FROM STOREDQUERY ")
                ? FakeDatabase.Table("idStoredQuery sqName sqDescription idUser idQueryForm sqSearchAllUsers sqProcessState", new object[] { 9, "Bob's <b>open</b> claims", "Claims over 5 \"k\" & more", 7, 3, false, 1 })
                : null;
            var form = new CQueryForm(FakeDatabase.Table("idQueryForm guidQueryForm qfName qfDisplayName qfDescription qfHelpText idForm idEnt qfAllAppsSearch qfSearchAllUsers entType",
                new object[] { 3, Guid.NewGuid().ToString(), "Claims", "Claims", "", "", 1, 2, false, false, 1 }).Rows[0], 7);

            new QueryPage(3, 0).StoredQueries(form);
            Record.Exception(() => new QueryPage(3, 0, 9).RenderSaveQuery());
            context.Response.Flush();

            string html = Encoding.UTF8.GetString(body.ToArray());
            Assert.Contains("&idStoredQuery=9\">Bob&#39;s &lt;b&gt;open&lt;/b&gt; claims", html);
            Assert.Contains("<td width=\"65%\">Claims over 5 &quot;k&quot; &amp; more</td>", html);
            Assert.Contains("onclick=\"return confirm('SaveQuery_ConfirmDelete Bob\\u0027s \\u003cb\\u003eopen\\u003c/b\\u003e claims?');\"", html);
            Assert.Contains("name=\"sv_Name\" CLASS=\"mask\" preset=\"texto\" maxlength=\"26\" Size=\"30\" value=\"Bob&#39;s &lt;b&gt;open&lt;/b&gt; claims\">", html);
            Assert.Contains("Size=\"250\">Claims over 5 &quot;k&quot; &amp; more</textarea>", html);
        }

        public override void Dispose()
        {
            base.Dispose();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        /// <summary>The query page of user 7 on a query form, asked to delete or edit a stored query.</summary>
        private sealed class QueryPage : CQuery
        {
            public QueryPage(int idQueryForm, int idStoredQueryDel, int idStoredQuery = 0)
            {
                m_idQueryForm = idQueryForm;
                m_idStoredQueryDel = idStoredQueryDel;
                m_idStoredQuery = idStoredQuery;
            }

            public void StoredQueries(CQueryForm form) => RenderStoredQueries(form);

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
