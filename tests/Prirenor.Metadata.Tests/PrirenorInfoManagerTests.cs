/*
 * Runs the start-up database build check against FakeDatabase, using the info manager registered
 * by the metadata module. Database resets the shared fake and CDatabaseVersions, then answers
 * scalar queries by their @key parameter. DBBuild gets the given build, ServicePack gets "0", any
 * other keyed query gets null, and unkeyed queries get 0.
 */
using System.Linq;
using Prirenor.DependencyInjector;
using Prirenor.Metadata;
using Prirenor.Metadata.Configuration;
using PrireNor.Defs;
using PrireNor.Defs.Validations.Integrity;
using Xunit;

namespace Prirenor.Metadata.Tests
{
    /// <summary>
    /// The portal's start checks the database build (CGlobalAsax -> IIntegrityServiceValidator),
    /// which reads DBBuild and ServicePack through the info manager the metadata module registers.
    /// </summary>
    public class PrirenorInfoManagerTests
    {
        private static FakeDatabase Database(string build)
        {
            // Instance is shared by all tests, so Reset and CDatabaseVersions.Reset clear whatever
            // an earlier test left.
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            var injector = new SimpleInjectorImplementation();
            new PrirenorMetadataModule().Configure(injector);
            // The validator finds the info manager through the fake's service map, so the
            // registered implementation is the one exercised.
            db.Services[typeof(IPrirenorInfoManager)] = injector.Resolve<IPrirenorInfoManager>();
            db.Scalar = statement => statement.Parameters.TryGetValue("@key", out var key)
                ? (key.Equals("DBBuild") ? build : key.Equals("ServicePack") ? "0" : null)
                : (object)0;
            CDatabaseVersions.Reset();
            return db;
        }

        [Fact]
        public void Start_check_accepts_the_supported_build_read_from_the_info_table()
        {
            var db = Database(((int)EPrireNorDBBuild.R9_1).ToString());

            new CIntegrityServiceValidator().ValidateDBBuildVersion();

            var keys = db.Statements.Where(s => s.Parameters.ContainsKey("@key")).Select(s => s.Parameters["@key"]).ToList();
            // The check reads DBBuild first and ServicePack second, each with the same
            // parameterized statement.
            Assert.Equal(new object[] { "DBBuild", "ServicePack" }, keys);
            Assert.All(db.Statements.Take(2), s => Assert.Equal("SELECT BaValue FROM PrirenorInfo WHERE BaInfo = @key", s.Sql));
        }

        [Fact]
        public void Start_check_refuses_a_build_this_version_does_not_support()
        {
            Database(((int)EPrireNorDBBuild.R9_0).ToString());

            var error = Assert.Throws<CDatabaseVersionException>(() => new CIntegrityServiceValidator().ValidateDBBuildVersion());

            Assert.Contains("DbBuild " + (int)EPrireNorDBBuild.R9_0 + " is not supported", error.Message);
            // CDatabaseVersions is reset again after the refused build so later tests start clean.
            CDatabaseVersions.Reset();
        }
    }
}
