/*
 * Runs the entity class generator and its metadata reader against a data provider that answers
 * from tables held in memory, so no database server is needed. The static FakeDatabase is
 * installed once for the whole class. It initializes the settings, puts a Castle proxy into the
 * provider factory's SQL Server slot, and registers the environment, metadata and attribute
 * services in the service locator. Each test's constructor rebuilds the tables and evicts the
 * cached entity and fact metadata, so one test's edits never reach another. Dispose deletes the
 * output directory that the generation test writes into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Castle.DynamicProxy;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.EntityManager.ClassGenerator.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Cache.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Settings;
using Xunit;

// The settings, the data provider factory, the global cache and the service locator are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.EntityManager.ClassGenerator.Tests
{
    /// <summary>
    /// The entity class generation as the program runs it: EntityBuilder reads the data model
    /// (ENTITY, ATTRIB, FACT, ENTITYKEY) through EntityDA, writes one source file per entity and the
    /// factory, then compiles them with CodeDom. No database server runs here: the SQL Server
    /// provider is replaced by one that answers the model's queries from tables held in memory.
    /// </summary>
    public class EntityClassGenerationTests : IDisposable
    {
        /// <summary>
        /// A static initializer runs Install exactly once for the class. The settings, the factory
        /// and the locator it touches are static, so every test shares this single instance.
        /// </summary>
        private static readonly FakeDatabase Db = FakeDatabase.Install();
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own output directory
        /// under the temp path.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "entity-classes-" + Guid.NewGuid().ToString("N"));

        public EntityClassGenerationTests()
        {
            // Reset rebuilds every table from scratch. Without it, a test that removes or edits
            // EntityMd rows would change what the later tests load.
            Db.Reset();
            // Removing these global cache entries makes the next load read the freshly reset
            // tables instead of metadata kept from an earlier test.
            CCacheManager.GlobalCache.Remove("EAM", "ENTITY_METADATA");
            CCacheManager.GlobalCache.Remove("EAM", "FACT_METADATA");
        }

        public void Dispose()
        {
            // Only the generation test creates this directory, so the other tests have nothing to
            // delete.
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        [Fact]
        public void RefreshClassesWritesEntitySourcesAndFactoryThenCompilesThem()
        {
            // An assembly is put under the generated-assembly key beforehand. The final assertion
            // can then show that the failed compile removed this stale entry.
            CCacheManager.GlobalCache.Add("EMGEN", "PrireNor.Generated", typeof(object).Assembly);

            Assembly entities = EntityBuilder.refreshClasses(_dir);

            var customer = File.ReadAllText(Path.Combine(_dir, "Customer.cs"));
            Assert.Contains("namespace PrireNor.EntityManager.Entities {", customer);
            Assert.Contains("public class Customer : BaseEntity {", customer);
            // The key name comes from the ENTITY row's entSurrogateKey column.
            Assert.Contains("String surrogateKey = \"idCustomer\";", customer);
            // Members are typed by the attribute's type code, and named in the getter/setter tables.
            Assert.Contains("string m_Name ;", customer);
            // The tables give Name type code "15" and Age type code "2". The generated members are
            // string and int? respectively.
            Assert.Contains("int? m_Age ;", customer);
            Assert.Contains("{ \"Age\", new Func<Customer, object>((Customer be) => be.getAge() )", customer);
            Assert.Contains("be.setAge(Convert.ToInt32(newValue))", customer);
            // The surrogate key is the base class's id, not a member of its own.
            Assert.DoesNotContain("be.getIdCustomer()", customer);
            var factory = File.ReadAllText(Path.Combine(_dir, "BusinessEntitiesFactory.cs"));
            Assert.Contains("case \"Customer\":", factory);
            Assert.Contains("return new Customer();", factory);
            // The entities build on PrireNor.EntityManager (035), which is not beside the tests, so
            // the compiler's errors go to log.txt, no assembly comes back and the stale one is dropped.
            Assert.Null(entities);
            Assert.Contains("PrireNor.EntityManager", File.ReadAllText(Path.Combine(_dir, "log.txt")));
            Assert.Null(CCacheManager.GlobalCache.GetData("EMGEN", "PrireNor.Generated"));
        }

        [Fact]
        public void AttributeWithoutDatabaseColumnStopsTheLoad()
        {
            // Row index 2 is attribute 12, Age. Removing it leaves Age without an ENTITYMD row,
            // which is the IdAttrib the expected message names.
            Db.EntityMd.Rows.RemoveAt(2);

            var e = Assert.Throws<Exception>(() => new EntityDA().getEntitiesDS());

            Assert.Contains("Attribute Customer.Age (IdEnt: 1, IdAttrib: 12) does not have database column", e.Message);
        }

        [Fact]
        public void DefaultValuesLoseParenthesesAndQuotes()
        {
            // Rows 1 and 2 describe attributes 11 (Name) and 12 (Age).
            Db.EntityMd.Rows[1]["COLUMN_HASDEFAULT"] = 1;
            Db.EntityMd.Rows[1]["COLUMN_DEFAULT"] = "(('n\\a'))";
            Db.EntityMd.Rows[2]["COLUMN_HASDEFAULT"] = 1;
            Db.EntityMd.Rows[2]["COLUMN_DEFAULT"] = " NULL ";

            var customer = new EntityDA().getEntitiesDS()[0];

            // Tracing "(('n\a'))": the surrounding parentheses and single quotes are removed, and
            // the backslash comes back doubled as n\\a.
            Assert.Equal("n\\\\a", customer.getAttributesTO()[1].getDefaultValue());
            // " NULL ", with its padding, yields an empty default rather than the word NULL.
            Assert.Equal("", customer.getAttributesTO()[2].getDefaultValue());
        }

        /// <summary>
        /// The last two cases separate two outcomes: code "0" maps to an empty type name, while the
        /// unmapped code "9" gives null.
        /// </summary>
        [Theory]
        [InlineData("6", "decimal?")]
        [InlineData("12", "DateTime?")]
        [InlineData("0", "")]
        [InlineData("9", null)]
        public void TypeCodesMapToCSharpTypes(string code, string expected)
        {
            Assert.Equal(expected, AttributeType.getInstance().getCodeType(code));
        }

        [Fact]
        public void NoGeneratedAssemblyWhileNonGeneratedEntitiesAreInUse()
        {
            Assert.Null(EntityBuilder.GetAssembly());
        }

        /// <summary>
        /// One entity, Customer (id 1), with its surrogate key and two attributes; Name is its
        /// business key.
        /// </summary>
        private sealed class FakeDatabase : IInterceptor
        {
            /// <summary>
            /// These tables are served by table name through Answer. They are private because only
            /// Reset fills them.
            /// </summary>
            private DataTable _entity, _attrib, _fact, _entityKey;
            /// <summary>
            /// EntityMd is public so that tests can edit or remove its rows before the metadata is
            /// loaded.
            /// </summary>
            public DataTable EntityMd;

            public static FakeDatabase Install()
            {
                var db = new FakeDatabase();
                CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
                // The provider type and connection string in these settings steer the data layer
                // to the SQL Server provider, which is replaced a few lines below.
                CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" } });
                // The proxy has no target, so every IDataProvider call ends up in Intercept.
                var provider = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDataProvider>(db);
                // Reflection reaches the factory singleton's private m_htEmptyProviders
                // dictionary. Overwriting its SQL Server entry makes the factory hand out the
                // proxy.
                var providers = (Dictionary<EProviderType, IDataProvider>)typeof(CDatabaseFactory)
                    .GetField("m_htEmptyProviders", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(CDatabaseFactory.getDatabaseFactory());
                providers[EProviderType.SqlServer] = provider;
                CConfiguration.Reset();

                var injector = new SimpleInjectorImplementation();
                injector.RegisterInstance<IBusinessEnvironmentService>(new Environment());
                // This proxy has no interceptor. It is registered only so that resolving
                // IMetadataManager succeeds.
                injector.RegisterInstance<IMetadataManager>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IMetadataManager>());
                // Localizable attributes skip the multilanguage table lookup, whose resources are not in the tree.
                injector.RegisterInstance<IAttributesCache>(new LocalizableAttributes());
                // This replaces the process-wide injector, so it affects every later resolution in
                // the test run.
                ServiceLocatorInstance.Instance.Injector = injector;
                return db;
            }

            public void Reset()
            {
                // Each column spec has the form "name" or "name:int". Customer's data is laid out
                // in the order of these columns.
                _entity = Table("ENTITY", "idEnt:int guidEnt entName entType:int entContentType:int entAdministrable:int entSurrogateKey entDisplayAttrib entSrcType:int entReplicated:int extend:int");
                // This row defines entity 1, Customer, with surrogate key idCustomer and display
                // attribute Name; extend is left null.
                _entity.Rows.Add(1, "4f7c1f0e-46a4-4c57-9a4b-1d2b3c4d5e6f", "Customer", 1, 0, 1, "idCustomer", "Name", 1, 0, DBNull.Value);
                _attrib = Table("ATTRIB", "idAttrib:int idEnt:int idEntRelated:int AttribSrc AttribExtSrc AttribType AttribAttributeType AttribName idContentType guidAttrib");
                // AttribSrc holds the database column and AttribName the member name. For example,
                // custName becomes the Name member of type "15".
                _attrib.Rows.Add(10, 1, DBNull.Value, "idCustomer", DBNull.Value, "2", "2", "idCustomer", DBNull.Value, Guid.NewGuid().ToString());
                _attrib.Rows.Add(11, 1, DBNull.Value, "custName", DBNull.Value, "15", "15", "Name", DBNull.Value, Guid.NewGuid().ToString());
                _attrib.Rows.Add(12, 1, DBNull.Value, "custAge", DBNull.Value, "2", "2", "Age", DBNull.Value, Guid.NewGuid().ToString());
                _fact = Table("FACT", "idFact:int FactName idFactRelationType idRightEntity:int idLeftEntity:int");
                _entityKey = Table("ENTITYKEY", "idEnt:int idAttrib:int");
                // This ENTITYKEY row (entity 1, attribute 11) makes Name the business key.
                _entityKey.Rows.Add(1, 11);
                // Each attribute needs a row here giving its column facts. The missing-column test
                // depends on that rule.
                EntityMd = Table("ENTITYMD", "idAttrib:int CHARACTER_MAXIMUM_LENGTH COLUMN_HASDEFAULT:int COLUMN_DEFAULT idContentType");
                EntityMd.Rows.Add(10, DBNull.Value, 0, DBNull.Value, DBNull.Value);
                EntityMd.Rows.Add(11, "50", 0, DBNull.Value, DBNull.Value);
                EntityMd.Rows.Add(12, DBNull.Value, 0, DBNull.Value, DBNull.Value);
            }

            private static DataTable Table(string name, string columns)
            {
                var table = new DataTable(name);
                foreach (var column in columns.Split(' '))
                {
                    var parts = column.Split(':');
                    // Any text after ':' makes the column an int; only whether a suffix is present
                    // matters.
                    table.Columns.Add(parts[0], parts.Length > 1 ? typeof(int) : typeof(string));
                }
                return table;
            }

            private DataTable Answer(string tableName)
            {
                switch (tableName)
                {
                    // A DataTable can belong to only one DataSet, so each answer is a copy. The
                    // copy also keeps callers from changing the source tables.
                    case "ENTITY": return _entity.Copy();
                    case "ATTRIB": return _attrib.Copy();
                    case "FACT": return _fact.Copy();
                    case "ENTITYKEY": return _entityKey.Copy();
                    case "ENTITYMD": return EntityMd.Copy();
                    // A query for a table not held here fails at once instead of returning an
                    // empty result.
                    default: throw new InvalidOperationException("No table " + tableName);
                }
            }

            public void Intercept(IInvocation invocation)
            {
                var args = invocation.Arguments;
                switch (invocation.Method.Name)
                {
                    // Returning the proxy itself means every provider created from it is the same
                    // fake.
                    case "CreateNewProvider":
                        invocation.ReturnValue = invocation.Proxy;
                        return;
                    case "GetConnectionStringAdapted":
                        // The connection string is passed back unchanged.
                        invocation.ReturnValue = args[0];
                        return;
                    // Only the RunQuery overloads that return a DataSet are answered. args[1] is
                    // read as the table name, and a DataSet passed as the last argument is filled
                    // in place of a new one.
                    case "RunQuery" when args.Length >= 2 && invocation.Method.ReturnType == typeof(DataSet):
                        var ds = args[args.Length - 1] as DataSet ?? new DataSet();
                        ds.Tables.Add(Answer((string)args[1]));
                        invocation.ReturnValue = ds;
                        return;
                }
                var type = invocation.Method.ReturnType;
                // Every other call returns a default: zero or false for value types, and null for
                // reference types and void.
                invocation.ReturnValue = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        private sealed class Environment : IBusinessEnvironmentService
        {
            public BusinessEnvironment GetEnvironment(int id) => GetCurrentEnvironment();
            public BusinessEnvironment GetCurrentEnvironment() => new BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true);
            public BusinessEnvironmentDictionary GetAllEnvironments() => throw new NotSupportedException();
            public void CleanCache() { }
        }

        private sealed class LocalizableAttributes : IAttributesCache
        {
            public bool IsAttribLocalizable(string guidAttrib) => true;
        }
    }
}
