/*
 * Builds the scheduler's runtime for tests and records what it does. One shared instance is
 * created on first use. It sets the static settings and wraps the SQL Server data provider inside
 * the database factory in a proxy, so the real provider still builds the SQL and parameters. The
 * provider's executing calls, however, are logged as statements and answered from the Query,
 * Scalar and Affected delegates. Start resets that instance for each test and builds a new
 * SimpleInjector container from the scheduler modules, in which every unregistered interface is a
 * Castle proxy that logs its calls and returns the test's Answers or empty defaults. The service
 * locator and Hangfire's current storage then point at that container and at a new in-memory
 * storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Hangfire;
using Hangfire.InMemory;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Xunit;

// The settings, the data provider factory, Hangfire's storage and the service locator are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// The scheduler service as it starts: 047's and 043's modules in 059's container, the service
    /// locator on it, Hangfire on its in-memory storage. No database server runs here: the SQL Server
    /// provider keeps its own SQL building and its executing calls are recorded and answered (the
    /// repository seam). Services of the parts around the scheduler that nothing registers here (the
    /// metadata catalog, the workflow engine, rules, LDAP, mail, ECM, ...) are recording proxies: a
    /// test gives the answers it needs and reads the calls they got.
    /// </summary>
    internal sealed class Env : IInterceptor, IDisposable
    {
        /// <summary>
        /// One call on a recording proxy: the interface that declares the method, the method name
        /// (a property getter shows as get_Name) and the arguments.
        /// </summary>
        internal sealed class Call
        {
            public Type Service;
            public string Method;
            public object[] Args;
            public override string ToString() => Service.Name + "." + Method;
        }

        /// <summary>
        /// One executing call of the data provider: its SQL, and the parameters set on the provider
        /// when it ran.
        /// </summary>
        internal sealed class Statement
        {
            public string Sql;
            public Dictionary<string, object> Parameters;
            public override string ToString() => Sql;
        }

        /// <summary>
        /// Built once per process, because the provider it wraps stays in a static factory. Each
        /// Start resets and reuses this instance.
        /// </summary>
        private static readonly Env Shared = Install();

        /// <summary>
        /// In the order the provider ran them.
        /// </summary>
        public readonly List<Statement> Statements = new List<Statement>();
        public readonly List<Call> Calls = new List<Call>();
        /// <summary>Answers of the outer services, by "Interface.Method" (or "Method").</summary>
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        /// <summary>
        /// Answers calls that return a DataTable or DataSet; a null answer becomes an empty table.
        /// </summary>
        public Func<string, DataTable> Query = sql => null;
        /// <summary>
        /// Answers calls that return object, such as RunQueryScalar.
        /// </summary>
        public Func<string, object> Scalar = sql => null;
        /// <summary>The rows a statement changed (ExecuteQuery).</summary>
        public Func<string, int> Affected = sql => 1;
        /// <summary>The last identity the repository gave to an inserted row.</summary>
        public int Identity;
        public SimpleInjectorImplementation Injector;
        public InMemoryStorage Storage;

        /// <summary>
        /// One interceptor for all recording proxies, writing into Calls and reading Answers.
        /// </summary>
        private readonly Recorder _recorder;

        private Env() { _recorder = new Recorder(this); }

        /// <summary>
        /// Set up once: the settings select the SQL Server provider, and that provider in the
        /// factory's private table of providers is replaced by a proxy around a real
        /// CSqlDataProvider.
        /// </summary>
        private static Env Install()
        {
            var env = new Env();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" }, { "UPDATE_FORMS_OFFLINE", "1" }, { "EmailIntegrationConnectionType", "IMAP" } });
            var providers = (Dictionary<EProviderType, IDataProvider>)typeof(CDatabaseFactory)
                .GetField("m_htEmptyProviders", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(CDatabaseFactory.getDatabaseFactory());
            providers[EProviderType.SqlServer] = env.Wrap(new CSqlDataProvider(string.Empty));
            CConfiguration.Reset();
            return env;
        }

        /// <summary>A fresh container, statement and call log, Hangfire storage.</summary>
        public static Env Start()
        {
            // Each field goes back to the same value as its initialiser, except Identity, which
            // starts from 100.
            var env = Shared;
            env.Statements.Clear();
            env.Calls.Clear();
            env.Answers.Clear();
            env.Query = sql => null;
            env.Scalar = sql => null;
            env.Identity = 100;
            env.Affected = sql => 1;
            // The generator-table check runs once a day per process; each test starts before it ran.
            typeof(PrirenorSchedulerModule).Assembly.GetType("PrireNor.Scheduler.AsynchExecutionJobs.ReachingKeyLimit")
                .GetField("lastExecution", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, default(DateTime));
            // A new container for each test, so no registration or singleton carries over.
            env.Injector = new SimpleInjectorImplementation();
            // The underlying container is private, so it is read through reflection in order to
            // hook ResolveUnregisteredType.
            var container = (SimpleInjector.Container)typeof(SimpleInjectorImplementation)
                .GetField("_injector", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(env.Injector);
            new PrirenorSchedulerModule().Configure(env.Injector);
            new Prirenor.Scheduler.Framework.SchedulerFrameworkModule().Configure(env.Injector);
            // Services ask the container for CConfiguration, so the default configuration is
            // registered as an instance.
            env.Injector.RegisterInstance(typeof(CConfiguration), CConfiguration.DefaultConfiguration);
            // Whatever else is asked for is a service of another part: a recording proxy.
            container.ResolveUnregisteredType += (s, e) =>
            {
                // Only interfaces that are not open generic definitions get a proxy; classes and
                // open generics are left to the container.
                if (e.UnregisteredServiceType.IsInterface && !e.UnregisteredServiceType.IsGenericTypeDefinition)
                {
                    var proxy = env.Proxy(e.UnregisteredServiceType);
                    // The registration returns the same proxy each time it is called, so calls to
                    // one service land on one proxy.
                    e.Register(() => proxy);
                }
            };
            // Code that resolves through the service locator sees the same container as Get.
            ServiceLocatorInstance.Instance.Injector = env.Injector;
            env.Storage = new InMemoryStorage();
            // Recurring jobs and queued work of one test never reach the next, since each test
            // gets its own storage.
            JobStorage.Current = env.Storage;
            return env;
        }

        /// <summary>
        /// Only the storage is released; the shared instance stays for the next Start.
        /// </summary>
        public void Dispose() => Storage.Dispose();

        public T Get<T>() where T : class => (T)Injector.Resolve(typeof(T));

        /// <summary>
        /// A proxy without a target: every call goes to the recorder and nothing runs behind it.
        /// </summary>
        public object Proxy(Type service) => new ProxyGenerator().CreateInterfaceProxyWithoutTarget(service, _recorder);

        /// <summary>
        /// Matches on the method name alone, whatever the service.
        /// </summary>
        public IEnumerable<Call> CallsTo(string method) => Calls.Where(c => c.Method == method);

        private sealed class Recorder : IInterceptor
        {
            private readonly Env _env;
            public Recorder(Env env) { _env = env; }

            public void Intercept(IInvocation invocation)
            {
                // For a method inherited from another interface this is that base interface, so
                // its name is the one to use in Answers keys.
                var service = invocation.Method.DeclaringType;
                _env.Calls.Add(new Call { Service = service, Method = invocation.Method.Name, Args = invocation.Arguments });
                // An "Interface.Method" answer wins over a bare "Method" one.
                if (_env.Answers.TryGetValue(service.Name + "." + invocation.Method.Name, out var answer)
                    || _env.Answers.TryGetValue(invocation.Method.Name, out answer))
                {
                    var value = answer(invocation.Arguments);
                    var wanted = invocation.Method.ReturnType;
                    // A list answered for a generic read keeps the items of the type asked for.
                    if (value is IEnumerable items && !(value is string) && wanted.IsGenericType && !wanted.IsInstanceOfType(value)
                        && wanted.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var list = (IList)Activator.CreateInstance(wanted);
                        foreach (var item in items)
                            if (wanted.GetGenericArguments()[0].IsInstanceOfType(item)) list.Add(item);
                        value = list;
                    }
                    invocation.ReturnValue = value;
                    return;
                }
                // Without an answer the call gets an empty default: null for string, the zero
                // value for value types (0, false, Guid.Empty), and an empty array for arrays and
                // IEnumerable<T>. List<T> and IList<T> get an empty List<T>, another interface
                // gets a new proxy, and any other type stays null.
                var type = invocation.Method.ReturnType;
                if (type == typeof(void)) return;
                if (type == typeof(string)) invocation.ReturnValue = null;
                else if (type.IsValueType) invocation.ReturnValue = Activator.CreateInstance(type);
                else if (type.IsArray) invocation.ReturnValue = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    invocation.ReturnValue = Array.CreateInstance(type.GetGenericArguments()[0], 0);
                else if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(IList<>)))
                    invocation.ReturnValue = Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()));
                // Another service handed out (a scope, a session, ...): one more recording proxy.
                else if (type.IsInterface && !typeof(IEnumerable).IsAssignableFrom(type))
                    invocation.ReturnValue = _env.Proxy(type);
            }
        }

        /// <summary>
        /// A proxy with a target, so every call that Intercept proceeds with reaches the real
        /// provider.
        /// </summary>
        private IDataProvider Wrap(IDataProvider target) =>
            (IDataProvider)new ProxyGenerator().CreateInterfaceProxyWithTarget(typeof(IDataProvider), target, this);

        /// <summary>
        /// Column names are split on single spaces and every column is typed object. For example,
        /// Table("a b", new object[] { 1, 2 }) gives one row with a = 1 and b = 2. A row with more
        /// values than columns makes Rows.Add throw.
        /// </summary>
        public static DataTable Table(string columns, params object[][] rows)
        {
            var table = new DataTable("T");
            foreach (var column in columns.Split(' '))
                table.Columns.Add(column, typeof(object));
            foreach (var row in rows)
                table.Rows.Add(row);
            return table;
        }

        /// <summary>A row of the columns a "SELECT a, b, ... FROM" statement names, with the given values (DBNull elsewhere).</summary>
        public static DataTable Row(string sql, Dictionary<string, object> values)
        {
            var table = new DataTable("T");
            var list = sql.Substring(sql.IndexOf("SELECT", StringComparison.Ordinal) + 6);
            list = list.Substring(0, list.IndexOf(" FROM ", StringComparison.Ordinal));
            foreach (var column in list.Split(',').Select(c => c.Trim().Split('.').Last()))
                table.Columns.Add(column, typeof(object));
            table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => values.TryGetValue(c.ColumnName, out var v) ? v : DBNull.Value).ToArray());
            return table;
        }

        /// <summary>
        /// Intercepts every data provider call: executing calls are recorded and answered,
        /// connection and transaction calls are dropped, and everything else goes to the real
        /// provider.
        /// </summary>
        public void Intercept(IInvocation invocation)
        {
            var name = invocation.Method.Name;
            var args = invocation.Arguments;
            var provider = (IDataProvider)invocation.InvocationTarget;
            switch (name)
            {
                case "CreateNewProvider":
                    // A provider made from this one is wrapped too, so its statements are recorded
                    // as well.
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
                // These never reach the real provider.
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

            // The SQL is the first argument when that argument is a string; otherwise it is
            // recorded as null.
            var sql = args.Length > 0 ? args[0] as string : null;
            Statements.Add(new Statement
            {
                Sql = sql,
                Parameters = provider.Parameters.GroupBy(p => p.ParameterName).ToDictionary(g => g.Key, g => g.Last().Value)
            });
            // Cleared after recording, so each statement holds only the parameters added since the
            // previous one.
            provider.ClearParameters();
            var type = invocation.Method.ReturnType;
            if (type == typeof(DataSet))
            {
                // A DataSet passed in is filled in place; otherwise a new one is made. The answer
                // is copied because one DataTable cannot belong to two DataSets. The table is
                // named from a string second argument, or "Table".
                var ds = args.OfType<DataSet>().FirstOrDefault() ?? new DataSet();
                var table = (Query(sql) ?? new DataTable()).Copy();
                table.TableName = args.Length > 1 && args[1] is string tableName ? tableName : "Table";
                ds.Tables.Add(table);
                invocation.ReturnValue = ds;
            }
            else if (type == typeof(DataTable))
                invocation.ReturnValue = (Query(sql) ?? new DataTable()).Copy();
            else if (type == typeof(object))
                invocation.ReturnValue = Scalar(sql);
            else if (type == typeof(int))
                invocation.ReturnValue = name == "RunInsertIdentity" ? ++Identity : Affected(sql);
        }
    }
}
