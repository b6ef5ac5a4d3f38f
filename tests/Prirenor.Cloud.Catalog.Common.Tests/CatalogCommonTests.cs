using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.Util;
using ServiceStack.Text;
using Xunit;

namespace Prirenor.Cloud.Catalog.Common.Tests
{
    public class CatalogCommonTests
    {
        private class WindowsLoginConfiguration : CatalogConfiguration
        {
            public WindowsLoginConfiguration() : base("server", "catalog") { }

            public override bool IntegratedSecurity => true;
        }

        // Integrated security needs no DB_UserName or DB_Password in the config.
        [Fact]
        public void IntegratedSecurityBuildsConnectionStringWithoutUserAndPassword()
        {
            var configuration = new WindowsLoginConfiguration();

            Assert.Contains("Integrated Security=True", configuration.GetConnectionString());
            Assert.Contains("Initial Catalog=other", configuration.GetConnectionString("server", "other"));
        }

        // A decimal variable compares as a number, so 12m equals the int 12.
        [Fact]
        public void DecimalVariableComparesAsNumber()
        {
            var parser = new ExpressionParser();
            parser.ParseExpression("amount = count");
            parser.GetVariableLiteral("amount").InternalValue = 12m;
            parser.GetVariableLiteral("count").InternalValue = 12;

            Assert.Equal(true, parser.EvalExpression());
        }

        // Content set after a first read is parsed again.
        [Fact]
        public void ContentAsJsonFollowsNewContent()
        {
            var catalogObject = new CatalogObject { Content = "{\"name\":\"old\"}" };
            catalogObject.GetContentAsJson();

            catalogObject.Content = "{\"name\":\"new\"}";

            Assert.Equal("new", catalogObject.GetContentAsJson().Get<string>("name"));
        }

        // The server changeset id and the split size go out under their own names.
        [Fact]
        public void SynchronizeTreeResponseSendsSplitSizeAndServerChangesetApart()
        {
            var json = new SynchronizeTreeResponse { NumOfChangesetsToSplitSync = 50, CurrentServerChangeSetId = 230 }.SerializeResponse();

            var read = JsonSerializer.DeserializeFromString<JsonObject>(json);
            Assert.Equal(50, read.Get<int>("numOfChangesetsToSplitSync"));
            Assert.Equal(230, read.Get<int>("currentServerChangeSetId"));
        }
    }
}
