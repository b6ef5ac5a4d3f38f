using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Castle.DynamicProxy;
using PrireNor.Defs.BAEnvironment;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Prirenor.Interfaces.MetadataManager;
using Xunit;

// The settings, the data provider factory, the caches and the service locator are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// No database server runs here. The SQL Server provider keeps its own SQL building (quoting,
    /// parameters) and only its executing calls are answered: each statement is recorded with the
    /// parameters bound at that moment, and a query gets the table the test's answer gives for it.
    /// </summary>
    internal sealed class FakeDatabase : IInterceptor
    {
        internal sealed class Statement
        {
            public string Sql;
            public Dictionary<string, object> Parameters;
            public override string ToString() => Sql;
        }

        public static readonly FakeDatabase Instance = Install();

        public readonly List<Statement> Statements = new List<Statement>();
        public Statement Last => Statements[Statements.Count - 1];
        public Func<string, DataTable> Answer = sql => null;
        public Func<string, object> Scalar = sql => null;
        public int Identity = 1;
        public SimpleInjectorImplementation Injector;
        /// <summary>The metadata catalog's objects (found by type and id or catalog name).</summary>
        public readonly List<MetadataObjectAdapter> Catalog = new List<MetadataObjectAdapter>();

        private static FakeDatabase Install()
        {
            var db = new FakeDatabase();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" } });
            var providers = (Dictionary<EProviderType, IDataProvider>)typeof(CDatabaseFactory)
                .GetField("m_htEmptyProviders", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(CDatabaseFactory.getDatabaseFactory());
            providers[EProviderType.SqlServer] = db.Wrap(new CSqlDataProvider(string.Empty));
            CConfiguration.Reset();
            db.Reset();
            return db;
        }

        /// <summary>A fresh service locator, metadata catalog and statement log, and no cached reads.</summary>
        public void Reset()
        {
            Statements.Clear();
            Answer = sql => null;
            Scalar = sql => null;
            Injector = new SimpleInjectorImplementation();
            Injector.RegisterInstance<IBusinessEnvironmentService>(new Environment());
            Catalog.Clear();
            Injector.RegisterInstance<Prirenor.Metadata.Interfaces.IMetadataManager>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<Prirenor.Metadata.Interfaces.IMetadataManager>(new MetadataCatalog(this)));
            // The key table's generator (no implementation of it builds in the tree): the next key is Identity.
            Injector.RegisterInstance<Prirenor.Interfaces.Persistence.IKeyGenerator>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<Prirenor.Interfaces.Persistence.IKeyGenerator>(new Defaults(this)));
            // The entity manager's own default implementations, as the application registers them.
            new EntityManagerServicesModule().Configure(Injector);
            // The Windows event log the entity manager reports integrity errors to.
            Injector.RegisterInstance<PrireNor.Commons.Logger.EventLogCore.IEventLogService>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<PrireNor.Commons.Logger.EventLogCore.IEventLogService>(new Defaults(this)));
            // Display names as defined (no translations).
            Injector.RegisterInstance<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>(new Defaults(this)));
            // Data and process triggers run rules and processes (parts above this one): none here.
            Injector.RegisterInstance<Prirenor.EntityManager.Services.Triggers.ITriggerManager>(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<Prirenor.EntityManager.Services.Triggers.ITriggerManager>(new Defaults(this)));
            ServiceLocatorInstance.Instance.Injector = Injector;
            // Nothing read for another test stays cached (entity metadata, attribute tables, counts).
            PrireNor.Cache.CCacheManager.GlobalCache.FlushLocalCache();
            PrireNor.Cache.CCacheManager.NotRemovableCache.ForceRemove("EAM", "*");
            PrireNor.EntityManager.DA.CEntityDA.ResetConnection();
        }

        private IDataProvider Wrap(IDataProvider target) =>
            (IDataProvider)new ProxyGenerator().CreateInterfaceProxyWithTarget(typeof(IDataProvider), target, this);

        public static DataTable Table(string columns, params object[][] rows)
        {
            var table = new DataTable("T");
            foreach (var column in columns.Split(' '))
            {
                var parts = column.Split(':');
                table.Columns.Add(parts[0], parts.Length == 1 ? typeof(string) : parts[1] == "int" ? typeof(int) : parts[1] == "date" ? typeof(DateTime) : typeof(bool));
            }
            foreach (var row in rows)
                table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// A table with the columns the SELECT list names (the alias or the last name of each item)
        /// and one row per dictionary, each column taking its value by name (DBNull otherwise).
        /// </summary>
        public static DataTable Rows(string sql, params Dictionary<string, object>[] rows)
        {
            var table = new DataTable("T");
            var inner = sql.IndexOf("SELECT * FROM (", StringComparison.OrdinalIgnoreCase);
            if (inner >= 0)
                sql = sql.Substring(inner + "SELECT * FROM (".Length);
            var body = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?(TOP\s+\d+\s+)?(?<list>.*?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups["list"].Value;
            int depth = 0, start = 0;
            var items = new List<string>();
            for (int i = 0; i <= body.Length; i++)
            {
                if (i == body.Length || (body[i] == ',' && depth == 0)) { items.Add(body.Substring(start, i - start)); start = i + 1; }
                else if (body[i] == '(') depth++;
                else if (body[i] == ')') depth--;
            }
            foreach (var item in items)
            {
                var name = Regex.Match(item.Trim(), @"([A-Za-z_][A-Za-z0-9_]*)\W*$").Groups[1].Value;
                if (name.Length > 0 && !table.Columns.Contains(name))
                    table.Columns.Add(name, typeof(object));
            }
            foreach (var values in rows)
            {
                var row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                    row[column] = values.TryGetValue(column.ColumnName, out var v) ? v ?? DBNull.Value : DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        public void Intercept(IInvocation invocation)
        {
            var name = invocation.Method.Name;
            var args = invocation.Arguments;
            var provider = (IDataProvider)invocation.InvocationTarget;
            switch (name)
            {
                case "CreateNewProvider":
                    invocation.ReturnValue = Wrap(new CSqlDataProvider((CConfiguration)args[0]));
                    return;
                case "RunQuery":
                case "RunQueryForUpdate":
                case "ExecuteQuery":
                case "RunQueryScalar":
                case "RunInsertIdentity":
                case "RunProc":
                case "ExecuteScriptText":
                    break;
                case "BeginTransaction":
                case "Commit":
                case "Rollback":
                case "StartReusedConnection":
                case "EndReusedConnection":
                case "ForceCloseConnection":
                case "Dispose":
                    return;
                default:
                    invocation.Proceed();
                    return;
            }

            var sql = args.Length > 0 ? args[0] as string : null;
            Statements.Add(new Statement
            {
                Sql = sql,
                Parameters = provider.Parameters.GroupBy(p => p.ParameterName).ToDictionary(g => g.Key, g => g.Last().Value)
            });
            // As the provider does once a statement has run.
            provider.ClearParameters();
            var type = invocation.Method.ReturnType;
            if (type == typeof(DataSet))
            {
                var ds = args.OfType<DataSet>().FirstOrDefault() ?? new DataSet();
                var table = (Answer(sql) ?? Rows(sql ?? string.Empty)).Copy();
                table.TableName = args.Length > 1 && args[1] is string tableName ? tableName : "Table";
                ds.Tables.Add(table);
                invocation.ReturnValue = ds;
            }
            else if (type == typeof(object))
                invocation.ReturnValue = Scalar(sql);
            else if (type == typeof(int))
                invocation.ReturnValue = name == "RunInsertIdentity" ? Identity : 1;
        }

        /// <summary>The metadata catalog (IMetadataManager) over Catalog; other calls get empty lists or nothing.</summary>
        private sealed class MetadataCatalog : IInterceptor
        {
            private readonly FakeDatabase _db;
            public MetadataCatalog(FakeDatabase db) { _db = db; }

            public void Intercept(IInvocation invocation)
            {
                var type = invocation.Method.ReturnType;
                var of = invocation.Method.IsGenericMethod ? invocation.GenericArguments[0] : typeof(object);
                var found = _db.Catalog.Where(o => of.IsInstanceOfType(o)).ToList();
                switch (invocation.Method.Name)
                {
                    case "GetById":
                        invocation.ReturnValue = found.FirstOrDefault(o => o.Id == (Guid)invocation.Arguments[0]);
                        return;
                    case "GetByName":
                        invocation.ReturnValue = found.FirstOrDefault(o => o.CatalogName == (string)invocation.Arguments[0]);
                        return;
                    case "GetAll":
                        var list = (System.Collections.IList)Activator.CreateInstance(type);
                        found.ForEach(o => list.Add(o));
                        invocation.ReturnValue = list;
                        return;
                }
                invocation.ReturnValue = (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type)
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
            }
        }

        /// <summary>
        /// Services of parts above this one: a key generator's keys are Identity, a text lookup gives
        /// the default text it is passed, anything else does nothing.
        /// </summary>
        private sealed class Defaults : IInterceptor
        {
            private readonly FakeDatabase _db;
            public Defaults(FakeDatabase db) { _db = db; }

            public void Intercept(IInvocation invocation)
            {
                var type = invocation.Method.ReturnType;
                var args = invocation.Arguments;
                invocation.ReturnValue = type == typeof(string) && args.Length > 0 && args[args.Length - 1] is string text ? text
                    : type == typeof(long) ? (object)(long)_db.Identity : type == typeof(int) ? (object)_db.Identity
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        private sealed class Environment : IBusinessEnvironmentService
        {
            public BusinessEnvironment GetEnvironment(int id) => GetCurrentEnvironment();
            public BusinessEnvironment GetCurrentEnvironment() => new BusinessEnvironment(1, "Production", PrireNor.Defs.EnvironmentType.PRODUCTION, true);
            public BusinessEnvironmentDictionary GetAllEnvironments() => throw new NotSupportedException();
            public void CleanCache() { }
        }
    }
}
