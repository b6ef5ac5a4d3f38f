/*
 * Checks the home facade's favourites count. The facade is built by name through
 * WebServices.Create over a query facade whose ExecuteQuery records the query class and parameters
 * it receives and returns a two-row table. The count must equal the number of rows returned, and
 * the recorded parameters must filter on the credential's user id and on the Running case state.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.HomeHandler.Facade;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The home page's favourites count: the user's running favourite cases, asked of the query
    /// engine's case query (the class its factory binds to the case query facade).
    /// </summary>
    public class HomeHandlerTests
    {
        [Fact]
        public void The_favourites_count_is_the_users_running_favourite_cases_of_the_case_query()
        {
            // These are captured inside the call so the asserts can check, after the facade
            // returns, which query it asked for.
            EQueryClass? asked = null;
            List<QueryParameter> parameters = null;
            var rows = new DataTable();
            rows.Columns.Add("idCase", typeof(int));
            rows.Rows.Add(1);
            rows.Rows.Add(2);
            // a[0] and a[1] are ExecuteQuery's arguments in order: first the query class, then the
            // definition whose Parameters list is kept.
            var queryFacade = new Fake<IQueryFacade>().On("ExecuteQuery", a =>
            {
                asked = (EQueryClass)a[0];
                parameters = ((QueryDefinition)a[1]).Parameters;
                return new QueryResultsHandler(rows, null, null);
            });
            // get_UserId is the getter of the UserId property, so the credential reports user 7.
            var credential = new Fake<ICredential>().On("get_UserId", a => 7);
            var facade = WebServices.Create<IHomeHandlerFacade>("PrireNor.Web.Services.Rest.HomeHandler.Facade.HomeHandlerFacade", null, queryFacade.Object);

            // Two rows give a count of 2, so the count is taken from the rows returned.
            Assert.Equal(2, facade.FavoritesCount(credential.Object));
            Assert.Equal(EQueryClass.CASES, asked);
            // Only SimpleQueryParam entries are compared, keyed by XPath. Two parameters with the
            // same XPath would make ToDictionary throw.
            var values = parameters.OfType<SimpleQueryParam>().ToDictionary(p => p.XPath, p => p.Value);
            Assert.Equal(7, values["Case_UserFavorites"]);
            Assert.Equal("Running", values["Case_State"]);
        }
    }
}
