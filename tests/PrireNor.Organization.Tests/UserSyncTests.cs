using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using PrireNor.Organization.SCIM.Util;
using PrireNor.Organization.UserSync;
using Xunit;

namespace PrireNor.Organization.Tests
{
    /// <summary>
    /// User bulk synchronisation, as the user-sync endpoint drives it (072's
    /// UserHandlerFacade.UserSynchronizationAsync): the posted batch is read into
    /// UserSynchronization, each record is checked against the required definitions and gets its
    /// user-property table, and the valid records go to IUserManager.CreateOrUpdateUserSyncMassivelyAsync.
    /// There CUserManager calls CUserManagerDA (new'd in its constructor, SQL Server) first thing,
    /// so the test stops before the store. The catalog (IMetadataManager) is faked.
    /// </summary>
    public class UserSyncTests
    {
        private const string Batch = @"{
          ""definition"": [
            { ""sAttr"": ""mail"", ""tAttr"": ""contactEmail"", ""type"": ""string"", ""required"": true },
            { ""sAttr"": ""login"", ""tAttr"": ""userName"", ""type"": ""string"", ""required"": true },
            { ""sAttr"": ""dom"", ""tAttr"": ""domain"", ""type"": ""string"", ""required"": true },
            { ""sAttr"": ""active"", ""tAttr"": ""enabled"", ""type"": ""boolean"" }
          ],
          ""data"": [
            { ""hashPkey"": ""corp\\jdoe"", ""hashJson"": ""{\""domain\"":\""corp\"",\""userName\"":\""jdoe\"",\""contactEmail\"":\""jd@corp.example\"",\""enabled\"":\""1\"",\""idDelegateUser\"":\""12\"",\""roles\"":[3,4]}"" },
            { ""hashPkey"": ""corp\\amy"", ""hashJson"": ""{\""domain\"":\""corp\"",\""userName\"":\""amy\"",\""contactEmail\"":\""\""}"" },
            { ""hashPkey"": ""corp\\bob"", ""hashJson"": ""{\""domain\"":\""corp\"",\""contactEmail\"":\""bob@corp.example\"",\""enabled\"":\""false\""}"" }
          ],
          ""dataCount"": 3
        }";

        // A posted batch becomes user records; a record lacking a required attribute (absent
        // or empty) is refused and named; valid records get the property table the DA writes.
        [Fact]
        public void PostedBatch_IsValidatedAndReadIntoUserRecords()
        {
            var users = JsonConvert.DeserializeObject<UserSynchronization>(Batch);
            var catalog = new Fake<IMetadataManager>().On("GetAll", args => new List<UserProperty>());
            var util = new SCIMUtil(catalog.Object);
            var required = users.GetRequeridedAttributesDefinitions();

            var results = users.Data.Select(d => d.ValidateRequiredAttributes(required)).ToList();

            Assert.Equal(new[] { "contactEmail", "domain", "userName" }, required.Select(d => d.TargetAttribute).OrderBy(n => n));
            Assert.Equal(new[] { true, false, false }, results.Select(r => r.IsValid));
            Assert.Equal(new[] { null, "contactEmail", "userName" }, results.Select(r => r.MissingAttribute));

            var record = users.Data[0];
            record.CalculateUserProperties(util.GetSimpleUserPropertiesFromCatalog(), util, new Fake<IUserPropertyManager>().Object);
            Assert.Equal("corp", record.User.Domain);
            Assert.Equal("jdoe", record.User.UserName);
            Assert.True(record.User.Enabled);
            Assert.Equal(12, record.User.IdDelegateUser);
            Assert.Equal(new[] { 3, 4 }, record.User.Roles);
            Assert.Equal(new[] { "domain", "userName", "propertyName", "value", "dataType" }, record.User.UserProperties.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.False(users.Data[2].User.Enabled);
        }
    }
}
