/*
 * Runs the entity manager against the shared FakeDatabase, which has no real server behind it.
 * Each test starts from a reset fake whose Answer routes SQL by its text either to metadata rows
 * for Customer or to the one stored customer row; Scalar answers counts and lookups. The tests
 * then check the recorded statements and the parameters bound to each. Values and Attribute build
 * name-to-value rows, and FakeDatabase.Rows fits them to the columns a query selects. Every test
 * shares the static FakeDatabase.Instance, so the reset in the constructor must come before
 * anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.MD;
using PrireNor.Defs.EntityManager.MD;
using Prirenor.DA.Defs;
using Prirenor.Injection.ServiceLocator;
using Xunit;
using static PrireNor.EntityManager.Tests.FakeDatabase;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// The entity manager on a standard entity, Customer (id 1): key idCustomer drawn from the key
    /// generator, Name (custName, the business key) and Age (custAge). Its metadata is read through
    /// CEntityDA from the answered SQL Server provider.
    /// </summary>
    public class EntityManagerTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public EntityManagerTests()
        {
            // xUnit builds a new instance for each test, so this clears the statement log, the
            // answers, the service locator and the caches before every test; without it, metadata
            // cached by an earlier test would be reused.
            _db.Reset();
            // RunInsertIdentity and the key generator both return Identity, so the Add test
            // expects key 7, which is also the key of the stored row below.
            _db.Identity = 7;
            var entity = Values("idEnt", 1, "entName", "Customer", "entDisplayName", "Customer", "entType", 1, "entSrc", "Customer",
                "entEKSrc", "Customer", "entSrcType", 1, "entReplicated", 0, "entSurrogateKey", "idCustomer", "entDisplayAttrib", "Name",
                "guidEnt", Guid.NewGuid(), "entContentType", 0, "entAdministrable", 1, "entLogged", 0);
            // The key attribute is not built through Attribute: it has id -1 and carries DATA_TYPE
            // and IDENTITY_SEED columns instead of the attribType columns.
            var attributes = new[]
            {
                Values("idAttrib", -1, "attribName", "idCustomer", "attribSrc", "idCustomer", "idEnt", 1, "DATA_TYPE", "int", "IDENTITY_SEED", 1, "guidAttrib", Guid.NewGuid()),
                Attribute(10, 1, "Name", "custName", EAttributeType.NVarChar, 50),
                Attribute(11, 1, "Age", "custAge", EAttributeType.Int, 0),
            };
            // The order of the checks matters: "FROM ENTITY" is also found inside "FROM
            // ENTITYBIZKEY", so the business-key check must come first. A null answer makes the
            // fake return an empty table with the selected columns.
            _db.Answer = sql =>
                sql == "SELECT ATTRIB.idAttrib, ATTRIB.guidAttrib FROM ATTRIB" ? Rows(sql, attributes) :
                sql.Contains("FROM ENTITYBIZKEY") ? Rows(sql, Values("idEntityBizKey", 1, "idEnt", 1, "idAttrib", 10)) :
                sql.Contains("VWBA_ATTRIB") ? Rows(sql, attributes) :
                sql.Contains("FROM ENTITY") ? Rows(sql, entity) :
                sql.Contains("FROM Customer WITH (NOLOCK)") ? Table("idCustomer:int custName custAge:int finalEnt:int", new object[] { 7, "Ann", 33, 1 }) :
                null;
            // COUNT queries answer 0, so the business-key check finds no duplicate. Queries on
            // upper(entName) answer 1, and any other scalar is null.
            _db.Scalar = sql => sql.Contains("upper(entName)") ? 1 : sql.Contains("COUNT(") ? (object)0 : null;
        }

        [Fact]
        public void AddInsertsTheInstanceWithAGeneratedKeyAfterCheckingItsBusinessKey()
        {
            CEntity customer = CEntityManager.GetEntity("Customer");
            customer.Attributes["Name"].Value = "Ann";
            customer.Attributes["Age"].Value = 33;

            // Add returns the generated key as an object, here Identity 7.
            Assert.Equal(7, Convert.ToInt32(customer.Add()));

            // The doubled space after FROM is how the manager builds the statement, so the match
            // has to include it.
            var check = _db.Statements.Single(s => s.Sql.StartsWith("SELECT COUNT(*) FROM  Customer"));
            Assert.Equal("SELECT COUNT(*) FROM  Customer WHERE custName = @paramBk0", check.Sql);
            Assert.Equal("Ann", check.Parameters["@paramBk0"]);
            var insert = _db.Statements.Single(s => s.Sql.StartsWith("INSERT INTO"));
            Assert.Equal("INSERT INTO Customer ( custName,custAge,idCustomer, finalEnt ) VALUES ( @paramI0,@paramI1,@paramKey, @finalEnt ) ", insert.Sql);
            // The key is bound as 7L because the Defaults proxy returns Identity as a long to a
            // long-returning key generator call.
            Assert.Equal(new object[] { "Ann", 33, 7L, 1 }, new[] { "@paramI0", "@paramI1", "@paramKey", "@finalEnt" }.Select(p => insert.Parameters[p]));
        }

        [Fact]
        public void AStoredInstanceIsReadByKeyAndUpdatesOnlyTheChangedColumn()
        {
            // The entity is read by id 1 with key text "7", yet the read binds @idCustomer as int
            // 7.
            CEntity customer = CEntityManager.GetEntity(1, "7");

            Assert.Equal("Ann", customer.Attributes["Name"].Value);
            var read = _db.Statements.Single(s => s.Sql.Contains("FROM Customer WITH (NOLOCK)"));
            Assert.Contains("WHERE Customer.idCustomer= @idCustomer", read.Sql);
            Assert.Equal(7, read.Parameters["@idCustomer"]);

            customer.Attributes["Age"].Value = 34;
            Assert.True(customer.Update());

            var update = _db.Statements.Single(s => s.Sql.Contains("UPDATE Customer"));
            // Only custAge appears in SET, because Age is the only value changed after the read.
            Assert.Equal(" UPDATE Customer SET custAge=@param0 WHERE idCustomer= @KeyColumn ; ", update.Sql);
            Assert.Equal(34, update.Parameters["@param0"]);
            Assert.Equal(7, update.Parameters["@KeyColumn"]);
        }

        [Fact]
        public void AddRejectsADuplicateBusinessKeyBeforeInserting()
        {
            // COUNT now answers 1, so the check sees an existing "Ann" and Add throws before any
            // INSERT is issued.
            _db.Scalar = sql => sql.Contains("upper(entName)") ? 1 : sql.Contains("COUNT(") ? (object)1 : null;
            CEntity customer = CEntityManager.GetEntity(1);
            customer.Attributes["Name"].Value = "Ann";

            var error = Assert.Throws<Prirenor.DA.Exceptions.IntegrityConstraintException>(() => customer.Add());

            Assert.DoesNotContain(_db.Statements, s => s.Sql.StartsWith("INSERT"));
            Assert.Equal("Constraint Name is being violated with value Ann", error.Message);
        }

        [Fact]
        public void AVirtualInstanceUpdateOfTheDisabledFlagAloneMatchesItsKey()
        {
            // There are no attribute changes, only the disabled flag. The statement targets
            // EntityKeySource (Country_EK), and @KeyColumn keeps KeyValue's long type.
            var entity = new PrireNor.EntityManager.DA.VirtualEntityMetadata { EntitySource = "Country", EntityKeySource = "Country_EK", KeyColumn = "idCountry", KeyValue = 5L };
            var disabled = new PrireNor.EntityManager.DA.DisabledColumnInfo { ColumnName = "BADisabled", Value = true, UpdateValue = true };

            Assert.True(PrireNor.EntityManager.DA.VirtualEntityDA.UpdateEntity(entity, new List<CAttribData>(), new List<CAttribData>(), disabled, new PrireNor.EntityManager.DA.InstanceCacheColumnInfo()));

            var update = _db.Statements.Single(s => s.Sql.Contains("UPDATE Country_EK"));
            Assert.Equal(5L, update.Parameters["@KeyColumn"]);
        }

        // Adding or removing a role through the user-role fact drops the cached role list of the
        // user whose roles change (not the acting user's), so the next read has the role or no
        // longer has it.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ChangingAUserRoleDropsTheCachedRoleList(bool add)
        {
            var fact = new CFact(new CFactSharedMD { m_sFactName = "Roles", m_sFactSrc = "USERROLE", m_eRelationType = Prirenor.BusinessEntities.Entities.FactRelationType.Multiple_Multiple });
            fact.InternalLeftEntity = CEntityManager.GetEntity("Customer");
            fact.InternalRightEntity = CEntityManager.GetEntity("Customer");
            fact.IdUser = 5;
            fact.InternalLeftEntitySurrogateKey = 8;
            // The cache key is built from the left surrogate key 8, not from IdUser 5, so an empty
            // result shows that the affected user's entry was dropped.
            PrireNor.Cache.CCacheManager.GlobalCache.Add("WFUSERFACTS_8", "Roles", new System.Collections.ArrayList { "Auditor" });

            if (add)
                fact.AddEntityToTable(3, -1);
            else
                fact.DeleteEntityFromTable(3, -1);

            Assert.Single(_db.Statements, s => s.Sql.StartsWith(add ? "INSERT INTO USERROLE" : "DELETE FROM USERROLE"));
            Assert.Null(PrireNor.Cache.CCacheManager.GlobalCache.GetData("WFUSERFACTS_8", "Roles"));
        }

        /// <summary>
        /// The attribute types CAttribute asks the manager for: the stored data type numbers of
        /// 060's EAttributeType (and +100 for an encrypted attribute).
        /// </summary>
        [Theory]
        [InlineData(EAttributeType.NVarChar, EDataType.NVarChar, false)]
        [InlineData(EAttributeType.Int, EDataType.Int, false)]
        [InlineData(EAttributeType.NVarChar_Encrypted, EDataType.NVarChar, true)]
        public void TheAttributeTypeManagerTypesStoredAttributeTypes(EAttributeType stored, EDataType dataType, bool encrypted)
        {
            // Resolved from the locator that EntityManagerServicesModule filled during Reset.
            IAttributeTypeMD type = GlobalLazyComponentForLegacyCode<IAttributeTypeManager>.Service.GetAttributeType(stored);

            Assert.Equal(dataType, type.DataType);
            Assert.Equal(encrypted, type.IsEncrypted);
        }

        /// <summary>
        /// The arguments alternate name, value. An odd count throws at pairs[i + 1], and a repeated
        /// name keeps its last value, so Values("a", 1, "a", 2) gives a = 2.
        /// </summary>
        internal static Dictionary<string, object> Values(params object[] pairs)
        {
            var values = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
                values[(string)pairs[i]] = pairs[i + 1];
            return values;
        }

        /// <summary>
        /// Both attribType and attribAttributeType get the enum's number, and the id doubles as the
        /// display order. A null externalSource becomes DBNull in Rows.
        /// </summary>
        internal static Dictionary<string, object> Attribute(int id, int idEnt, string name, string source, EAttributeType type, int length, string externalSource = null) =>
            Values("idAttrib", id, "attribName", name, "attribDisplayName", name, "attribSrc", source, "attribExtSrc", externalSource, "idEnt", idEnt,
                "attribType", (int)type, "attribAttributeType", (int)type, "CHARACTER_MAXIMUM_LENGTH", length, "attribDisplayOrder", id,
                "attribExclExtSrc", 0, "attribAutoExtSrc", 0, "automapped", false, "dplyAttrib", 1, "guidAttrib", Guid.NewGuid());
    }
}
