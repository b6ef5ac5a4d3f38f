/*
 * Checks two outputs that outside readers depend on: the JSON documents the SCIM v2 service
 * returns for its configuration and its resource types, and the SQL text that a user group
 * condition turns into. The SCIM service is built from fakes whose only configured answers are the
 * application URL and the app settings. The group query is captured from the fake user group data
 * at the moment the group manager calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PrireNor.Authentication.Service;
using PrireNor.Defs.BL;
using PrireNor.Organization;
using PrireNor.Organization.SCIM;
using PrireNor.Organization.SCIM.Errors;
using PrireNor.Organization.SCIM.QueryFilters;
using PrireNor.Organization.SCIM.Util;
using Prirenor.DependencyInjector;
using Prirenor.Interfaces.Licensing;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using Xunit;

namespace PrireNor.Organization.Tests
{
    /// <summary>
    /// 101's resources as their callers read them: the SCIM v2 documents the service answers
    /// and the SQL a user group's conditions become.
    /// </summary>
    public class OrganizationResourcesTests
    {
        private static SCIMv2Service Scim()
        {
            var authentication = new Fake<IAuthenticationService>().On("GetApplicationUrl", a => "https://bpm.example/app/");
            // Only SCIMFilterMaxReturnedResources is set, to 250; any other setting falls back to
            // the default passed as the second argument.
            var settings = new Fake<IBLApplicationSettings>().On("GetAppSetting", a => (string)a[0] == "SCIMFilterMaxReturnedResources" ? "250" : (string)a[1]);
            return new SCIMv2Service(new Fake<IUserManagerFactory>().Object, new Fake<IMetadataManager>().Object, authentication.Object,
                new Fake<ISCIMErrors>().Object, new Fake<ISCIMUtil>().Object, new Fake<IAttributesRequest>().Object, settings.Object,
                new Fake<IUserPropertyManager>().Object, new Fake<ILicensingRuntime>().Object);
        }

        // An identity provider reads the service provider configuration and the User resource
        // type; both name this application's address and the configured filter limit.
        [Fact]
        public void ScimAnswersItsConfigurationAndTheUserResourceType()
        {
            var scim = Scim();

            var config = JObject.Parse(scim.GetServiceProviderConfig(null));
            var user = JObject.Parse(scim.GetResourceTypesRepresentation("user", null));

            // The configured text 250 reaches the document as a number, and the location is the
            // application URL with scim/v2/ServiceProviderConfig appended.
            Assert.Equal(250, (int)config["filter"]["maxResults"]);
            Assert.Equal("https://bpm.example/app/scim/v2/ServiceProviderConfig", (string)config["meta"]["location"]);
            Assert.Equal("/Users", (string)user["endpoint"]);
            Assert.Equal("urn:ietf:params:scim:schemas:core:2.0:User", (string)user["schema"]);
        }

        // A group's condition (an area and a role) becomes one query over WFUSER joined to each
        // property's tables.
        [Fact]
        public void AGroupConditionBecomesAQueryOverTheUsersProperties()
        {
            Guid group = Guid.NewGuid(), area = Guid.NewGuid(), role = Guid.NewGuid();
            var sentences = new List<string>();
            // The single condition names both an area and a role, so the query must join the
            // tables for both.
            var catalog = new Fake<IMetadataManager>().On("GetById", a => new UserGroup { Conditions = new List<Condition> { new Condition { Area = area, Role = role } } });
            var cache = new Fake<ICacheManager>().On("Get", a => ((Delegate)a[2]).DynamicInvoke()).On("GetData", a => null).On("Add", a => null);
            var data = new Fake<IUserGroupData>()
                .On("GetUserList", a => { sentences.AddRange(((List<Prirenor.Organization.FilterData>)a[0]).Select(f => f.Sentence)); return (bool)a[1] ? new List<int> { 3, 7 } : new List<int>(); })
                .On("GetForcedUserList", a => a[1]);
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterDefaultInterfaceImplementations(typeof(Prirenor.Organization.IUserGroupManager).Assembly, "Prirenor.Organization");
                injector.RegisterInstance<IMetadataManager>(catalog.Object);
                injector.RegisterInstance<ICacheManager>(cache.Object);
                injector.RegisterInstance<IUserGroupData>(data.Object);

                Assert.Equal(new[] { 3, 7 }, injector.Resolve<Prirenor.Organization.IUserGroupManager>().GetUsersIdsByGroupId(group));
            }

            // Runs of whitespace are collapsed to single spaces, so the comparison checks only the
            // tokens and their order, not the layout.
            var sql = System.Text.RegularExpressions.Regex.Replace(sentences[0], @"\s+", " ").Trim();
            // The area and role GUIDs appear inline as quoted literals, not as parameters.
            Assert.Equal($"SELECT u.idUser FROM WFUSER u , AREA ar , USERROLE uro , ROLE rl WHERE ar.idArea = u.idArea AND ar.guidArea = '{area}' AND uro.idUser = u.idUser AND rl.idRole = uro.idRole AND rl.guidRole = '{role}'", sql);
        }
    }
}
