using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager.DA;
using System.Reflection;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Entity Manager SOA: CEntitySOAWrapper parses the request safely and hands it to the
    /// entity engine (034/035); a request may also come as Base64 text of a GZip file holding the
    /// XML, possibly wrapped in CDATA.
    /// </summary>
    public class SoaEntityTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public SoaEntityTests()
        {
            _db.Reset();
            SoaSettings.ForTheCache();
            _db.Locate();
            // The entity store keeps the environment service it met first (a static): give it this one.
            var environment = new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true)).Object;
            typeof(CEntityDA).GetField("BusinessEnvironmentService", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, environment);
            CEntityDA.ResetConnection();
        }

        public void Dispose() => SoaSettings.ForTheCache();

        private static string GZipBase64(string text)
        {
            var memory = new MemoryStream();
            using (var zip = new GZipStream(memory, CompressionMode.Compress, true))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                zip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(memory.ToArray());
        }

        private const string Request = "<PrireNorWSParam><Entities><Claim><Amount>10</Amount></Claim></Entities></PrireNorWSParam>";

        private string[] EntitiesAskedFor() => _db.Statements.Where(s => s.Sql.Contains("FROM ENTITY WHERE upper(entName)"))
            .Select(s => (string)s.Parameters["@entityName"]).Distinct().ToArray();

        [Fact]
        public void GetEntitiesLooksTheEntityUpByName()
        {
            var request = new XmlDocument();
            request.LoadXml("<PrireNorWSParam><Entities><Claim key=\"1\"/></Entities></PrireNorWSParam>");

            var answer = new CEntitySOAWrapper().getEntities(request);

            Assert.Equal(new[] { "CLAIM" }, EntitiesAskedFor());
            // No entity Claim is stored: the engine's error comes back as the SOA error XML.
            Assert.Equal("PrireNorWSError", answer.DocumentElement.LocalName);
            Assert.Equal("1", answer.DocumentElement["ErrorCode", ""].InnerText);
        }

        // The GZip file may hold the request as it is or wrapped in CDATA; either way it is answered
        // as the same request sent as a string (here: no entity Claim is stored).
        [Theory]
        [InlineData("{0}")]
        [InlineData("  <![CDATA[{0}]]>\n")]
        public void ABase64GZipRequestIsAnsweredLikeTheSameStringRequest(string file)
        {
            var wrapper = new CEntitySOAWrapper();
            var expected = wrapper.saveEntityAsString(Request);
            _db.Statements.Clear();

            var answer = wrapper.saveEntityAsBase64GZip(GZipBase64(string.Format(file, Request)));

            Assert.Equal(expected, answer);
            Assert.StartsWith("<PrireNorWSError", answer);
            Assert.Equal(new[] { "CLAIM" }, EntitiesAskedFor());
            Assert.DoesNotContain(_db.Statements, s => s.Sql.StartsWith("INSERT") || s.Sql.StartsWith("UPDATE"));
        }

        [Fact]
        public void DeprecatedGZipSavesAnswerSoWhenTurnedOff()
        {
            SoaSettings.ForTheCache(new Hashtable { { "enabledWSDeprecatedMethods", "0" } });

            Assert.Equal("THIS METHOD HAS BEEN DEPRECATED AND IS NOT SUPPORTED, PLEASE CONTACT YOUR ADMINISTRATOR",
                new CEntitySOAWrapper().saveEntityAsBase64GZip(GZipBase64(Request)));
            Assert.Empty(_db.Statements);
        }
    }
}
