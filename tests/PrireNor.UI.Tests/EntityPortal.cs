using System;
using System.Data;
using System.Linq;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager;
using Prirenor.DA.Defs;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The work portal with the entity manager's metadata read from the answered database (FakeDatabase): the users,
    /// WFUSER (id 1, table WFUSER, key idUser, fullName and Country, the user's country), and Country (id 2, table
    /// Country, key idCountry, countryName). Any other query gets the columns it selects and no rows.
    /// </summary>
    public abstract class EntityPortal : Portal
    {
        private protected readonly FakeDatabase Db = FakeDatabase.Instance;

        protected EntityPortal()
        {
            Db.Reset();
            ServiceLocatorInstance.Instance.Injector = Injector;
            new EntityManagerServicesModule().Configure(Injector);
            Injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Production", PrireNor.Defs.EnvironmentType.PRODUCTION, true)).Object);
            PrireNor.Cache.CCacheManager.GlobalCache.FlushLocalCache();
            PrireNor.EntityManager.DA.CEntityDA.ResetConnection();
            var users = new object[] { "idEnt", 1, "entName", "WFUSER", "entDisplayName", "User", "entSrc", "WFUSER", "entEKSrc", "WFUSER", "entSurrogateKey", "idUser", "entDisplayAttrib", "fullName" };
            var countries = new object[] { "idEnt", 2, "entName", "Country", "entDisplayName", "Country", "entSrc", "Country", "entEKSrc", "Country", "entSurrogateKey", "idCountry", "entDisplayAttrib", "countryName" };
            Db.Answer = s =>
                s.Sql.Contains("FROM ENTITY ") ? Selected(s, Entity(s).Concat(new object[] { "entType", 1, "entSrcType", 1, "entReplicated", 0, "guidEnt", Guid.NewGuid(), "entContentType", 0, "entAdministrable", 1, "entLogged", 0, "extend", 0 }).ToArray())
                : s.Sql.Contains("FROM ENTITYBIZKEY") ? Selected(s, new object[] { "idEntityBizKey", 1, "idEnt", Entity(s)[1], "idAttrib", Entity(s) == users ? 10 : 20 })
                : s.Sql.Contains("VWBA_ATTRIB") ? Selected(s, Attribute(-1, 1, "idUser", EAttributeType.Int, 0), Attribute(10, 1, "fullName", EAttributeType.NVarChar, 50),
                    Attribute(11, 1, "Country", EAttributeType.Int, 0, 2), Attribute(-2, 2, "idCountry", EAttributeType.Int, 0), Attribute(20, 2, "countryName", EAttributeType.NVarChar, 50))
                : Selected(s);
            // An entity asked for by name is the users'.
            Db.Scalar = s => s.Sql.Contains("upper(entName)") ? (object)1 : null;

            object[] Entity(FakeDatabase.Statement s) => s.Parameters.TryGetValue("@idEnt", out var id) && Convert.ToInt32(id) == 2 ? countries : users;
        }

        /// <summary>No entity read here stays cached for a later test, nor the settings source the database set.</summary>
        public override void Dispose()
        {
            base.Dispose();
            PrireNor.Cache.CCacheManager.GlobalCache.FlushLocalCache();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        /// <summary>
        /// The columns the query selects and those the pairs give, with a row for each list of column and value
        /// pairs; a column no pair names is null.
        /// </summary>
        private protected static DataTable Selected(FakeDatabase.Statement statement, params object[][] rows) =>
            FakeDatabase.Rows(statement.Sql, rows.Select(FakeDatabase.Row).ToArray());

        /// <summary>An attribute's metadata row, as the entity manager reads it (its name is its column).</summary>
        private static object[] Attribute(int id, int idEnt, string name, EAttributeType type, int length, int idEntRelated = 0) => new object[]
        {
            "idAttrib", id, "attribName", name, "attribDisplayName", name, "attribSrc", name, "idEnt", idEnt, "idEntRelated", idEntRelated > 0 ? (object)idEntRelated : DBNull.Value,
            "attribType", (int)type, "attribAttributeType", (int)type, "CHARACTER_MAXIMUM_LENGTH", length, "attribDisplayOrder", id, "attribExclExtSrc", 0,
            "attribAutoExtSrc", 0, "automapped", false, "dplyAttrib", 1, "guidAttrib", Guid.NewGuid()
        };
    }
}
