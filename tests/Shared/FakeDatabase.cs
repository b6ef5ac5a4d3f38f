/*
 * Stands in for a SQL Server database in tests by wrapping the real SQL Server provider in a
 * Castle proxy, so its parameter handling and SQL building still run and only its executing calls
 * are answered here. Reset puts that wrapped provider into the database factory, and Intercept
 * logs each executed statement in Statements. Each result comes from the Answer, Scalar or
 * fixed-count rules below, and the Table and Rows helpers build result tables. Locate points the
 * service locator at the private Locator, which hands out entries of Services or do-nothing
 * proxies. All of this state is static through Instance, so each test calls Reset to start clean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;

/// <summary>
/// No database server runs here (the way tests/PrireNor.EntityManager.Tests does it): the SQL
/// Server provider keeps its own SQL building and only its executing calls are answered. Each
/// statement is recorded with the parameters bound at that moment; a query gets the table the
/// test's Answer gives for it. Services the engine asks the service locator for are the ones in
/// Services, or else do nothing.
/// </summary>
internal sealed class FakeDatabase : IInterceptor
{
    internal sealed class Statement
    {
        public string Sql;
        public Dictionary<string, object> Parameters;
        public override string ToString() => Sql;
    }

    /// <summary>
    /// Built lazily on first use, so touching Instance both resets the settings and takes over the
    /// service locator.
    /// </summary>
    private static FakeDatabase _instance;
    public static FakeDatabase Instance => _instance ?? (_instance = Install());

    public readonly List<Statement> Statements = new List<Statement>();
    /// <summary>
    /// Gets each logged statement and returns the table for a DataSet-returning call; a null result
    /// becomes an empty table.
    /// </summary>
    public Func<Statement, DataTable> Answer = statement => null;
    /// <summary>
    /// Answers calls whose return type is object, such as a scalar query.
    /// </summary>
    public Func<Statement, object> Scalar = statement => null;
    public readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

    private static FakeDatabase Install()
    {
        var db = new FakeDatabase();
        db.Reset();
        db.Locate();
        return db;
    }

    /// <summary>Makes this the service locator again (building an application puts its container there).</summary>
    public void Locate()
    {
        ServiceLocatorInstance.Instance.Injector = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDependencyInjector>(new Locator(this));
    }

    /// <summary>SQL Server settings, an empty statement log and no registered services.</summary>
    public void Reset()
    {
        CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" } });
        var providers = (Dictionary<EProviderType, IDataProvider>)typeof(CDatabaseFactory)
            .GetField("m_htEmptyProviders", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(CDatabaseFactory.getDatabaseFactory());
        // The empty SQL Server provider held by the factory is replaced with a wrapped one, so
        // providers derived from it through CreateNewProvider are wrapped too.
        providers[EProviderType.SqlServer] = Wrap(new CSqlDataProvider(string.Empty));
        // Drops any cached default configuration so it is rebuilt from the settings just set.
        CConfiguration.Reset();
        Statements.Clear();
        Answer = statement => null;
        Scalar = statement => null;
        Services.Clear();
    }

    private IDataProvider Wrap(IDataProvider target) =>
        (IDataProvider)new ProxyGenerator().CreateInterfaceProxyWithTarget(typeof(IDataProvider), target, this);

    public static DataTable Table(string columns, params object[][] rows)
    {
        var table = new DataTable("T");
        // Column names are split on single spaces and typed object, so Table("Id Name", new
        // object[] { 1, "x" }) gives one row with Id 1 and Name "x".
        foreach (var column in columns.Split(' '))
            table.Columns.Add(column, typeof(object));
        foreach (var row in rows)
            table.Rows.Add(row);
        return table;
    }

    /// <summary>A row as column and value pairs.</summary>
    public static Dictionary<string, object> Row(params object[] pairs)
    {
        var row = new Dictionary<string, object>();
        // Arguments alternate between name and value, so an odd count fails at the last name's
        // missing value.
        for (int i = 0; i < pairs.Length; i += 2)
            row[(string)pairs[i]] = pairs[i + 1];
        return row;
    }

    /// <summary>A table with the columns the statement's SELECT list names (as the engine reads them) and those the rows give.</summary>
    public static DataTable Rows(string sql, params Dictionary<string, object>[] rows)
    {
        var table = new DataTable("T");
        var inner = sql.IndexOf("SELECT * FROM (", StringComparison.OrdinalIgnoreCase);
        // A paging wrapper is stripped so the inner SELECT list is read rather than "*".
        sql = inner < 0 ? sql : sql.Substring(inner + "SELECT * FROM (".Length);
        var list = System.Text.RegularExpressions.Regex.Match(sql, @"SELECT\s+(DISTINCT\s+)?(?<list>.*?)\s+FROM\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).Groups["list"].Value;
        // Each item's last identifier is taken, so "t.idCase AS [CaseId]" gives CaseId and
        // "t.idCase" gives idCase.
        var names = list.Split(',').Select(item => System.Text.RegularExpressions.Regex.Match(item.Trim(), @"([A-Za-z_][A-Za-z0-9_]*)\W*$").Groups[1].Value);
        foreach (var name in names.Concat(rows.SelectMany(r => r.Keys)).Where(n => n.Length > 0).Distinct())
            table.Columns.Add(name, typeof(object));
        foreach (var row in rows)
            table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => row.TryGetValue(c.ColumnName, out var v) ? v ?? DBNull.Value : DBNull.Value).ToArray());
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
                // The new provider is wrapped as well, so statements run through it are still
                // logged.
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
            // Transaction and connection calls return without reaching the real provider, which
            // would otherwise try to open a connection.
            case "BeginTransaction":
            case "Commit":
            case "Rollback":
            case "StartReusedConnection":
            case "EndReusedConnection":
            case "ForceCloseConnection":
            case "Dispose":
                return;
            default:
                // Everything else, such as adding parameters or building SQL, runs on the real
                // provider.
                invocation.Proceed();
                return;
        }

        var sql = args.Length > 0 ? args[0] as string : null;
        var statement = new Statement
        {
            Sql = sql,
            Parameters = provider.Parameters.GroupBy(p => p.ParameterName).ToDictionary(g => g.Key, g => g.Last().Value)
        };
        Statements.Add(statement);
        // Clearing here keeps this statement's parameters out of the next statement's record.
        provider.ClearParameters();
        var type = invocation.Method.ReturnType;
        if (type == typeof(DataSet))
        {
            var ds = args.OfType<DataSet>().FirstOrDefault() ?? new DataSet();
            // The answer is copied because a DataTable can belong to only one DataSet, so the same
            // table can answer several statements.
            var table = (Answer(statement) ?? new DataTable()).Copy();
            // A string second argument names the table, as in RunQuery(sql, "cases").
            table.TableName = args.Length > 1 && args[1] is string tableName ? tableName : "Table";
            ds.Tables.Add(table);
            invocation.ReturnValue = ds;
        }
        else if (type == typeof(object))
            invocation.ReturnValue = Scalar(statement);
        else if (type == typeof(int))
            invocation.ReturnValue = 1;
    }

    /// <summary>The service locator: a registered service, or one that does nothing.</summary>
    private sealed class Locator : IInterceptor
    {
        private readonly FakeDatabase _db;
        public Locator(FakeDatabase db) { _db = db; }

        public void Intercept(IInvocation invocation)
        {
            // Calls that are not Resolve calls get no return value.
            if (!invocation.Method.Name.StartsWith("Resolve"))
                return;
            // Resolve<T>() takes its type from the generic argument, and Resolve(Type) takes it
            // from its first argument.
            var type = invocation.Method.IsGenericMethod ? invocation.GenericArguments[0] : (Type)invocation.Arguments[0];
            invocation.ReturnValue = _db.Services.TryGetValue(type, out var service) ? service
                : type.IsInterface ? new ProxyGenerator().CreateInterfaceProxyWithoutTarget(type, new Nothing()) : null;
        }
    }

    private sealed class Nothing : IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            var type = invocation.Method.ReturnType;
            // Value-type results default to zero or false, and reference results are null.
            invocation.ReturnValue = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
