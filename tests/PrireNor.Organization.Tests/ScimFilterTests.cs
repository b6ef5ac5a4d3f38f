/*
 * Runs SCIM filters through GetUsers and checks the parameterised WHERE clause passed to the user
 * manager, which a fake captures and answers with no users. Values go into numbered parameters in
 * filter order, and the clause starts with a condition on contactMessenger ahead of the filter's
 * own SQL.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using Prirenor.Util.Rest.QueryFilter;
using PrireNor.Defs.BL;
using PrireNor.Defs.Organization;
using PrireNor.Organization.SCIM;
using PrireNor.Organization.SCIM.Errors;
using PrireNor.Organization.SCIM.QueryFilters;
using PrireNor.Organization.SCIM.Util;
using Xunit;

namespace PrireNor.Organization.Tests
{
    /// <summary>
    /// SCIM user list with a filter: SCIMv2Service.GetUsers maps the SCIM names, parses the
    /// filter with 054's $filter grammar, turns it into parameterised SQL (070's
    /// FilterTransformerToSQL) and hands it to the user manager, faked here in place of the store.
    /// </summary>
    public class ScimFilterTests
    {
        [Theory]
        [InlineData("emails eq \"jd@corp.example\" and enabled eq true", "contactEmail = @parameter1 and  enabled = @parameter2")]
        [InlineData("(emails eq \"jd@corp.example\") or (enabled eq true)", " (contactEmail = @parameter1)  or  ( enabled = @parameter2) ")]
        public void GetUsers_ParsesTheFilterIntoParameterisedSql(string filter, string sql)
        {
            ParametrizedSQL where = null;
            // The fake keeps the ParametrizedSQL handed to GetUsersForScim so it can be inspected
            // after the call.
            var manager = new Fake<IUserManager>().On("GetUsersForScim", args =>
            {
                where = (ParametrizedSQL)args[0];
                args[5] = 0;
                return new List<CUser>();
            });
            var factory = new Fake<IUserManagerFactory>().On("CreateUserManager", args => manager.Object);
            var catalog = new Fake<IMetadataManager>().On("GetAll", args => new List<UserProperty>());
            // Every setting returns its default, the second argument.
            var settings = new Fake<IBLApplicationSettings>().On("GetAppSetting", args => args[1]);
            var service = new SCIMv2Service(factory.Object, catalog.Object, null, new SCIMErrors(), new SCIMUtil(catalog.Object),
                new AttributesRequest(), settings.Object, null, null);

            var response = service.GetUsers(filter, null, 1, null, "userName", "ascending", null);

            Assert.Null(response.Error);
            // Spacing, including the doubled spaces and the spaces around parentheses, is compared
            // exactly, so any change in how the generator spaces its output fails this assertion.
            Assert.Equal(" WHERE (contactMessenger <> 'true' OR contactMessenger is NULL) AND " + sql + " ", where.Query.ToString());
            // The boolean literal true is passed as the text "True".
            Assert.Equal(new object[] { "jd@corp.example", "True" }, where.NamesAndParameters.Select(p => p.Item2));
        }
    }
}
