/*
 * Covers four parts of the work item query: output-only clones of a query parameter, the fallback
 * connection of the ODS configuration cache, the case trail DataTable, and range clauses. Seam
 * uses a RealProxy to answer every call to a type with a value the test gives; it stands in for
 * the service locator's injector and the transition log. RangeClauses is a subclass whose only job
 * is to reach the inherited GetRangeClause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.WFES.Query.DA;
using PrireNor.WFES.Query.DA.Ods;
using Xunit;

namespace PrireNor.WFES.Query.Tests
{
    /// <summary>
    /// The work item query: output clones, the ODS settings cache, the case trail
    /// table and the range filter of the SQL builder.
    /// </summary>
    public class WorkItemQueryTests
    {
        /// <summary>The service locator seam: every Resolve answers the one service the test gives.</summary>
        private sealed class Seam<T> : RealProxy where T : class
        {
            /// <summary>
            /// This function is given each intercepted call message and returns the call's result.
            /// The tests here ignore its arguments.
            /// </summary>
            private readonly Func<IMethodCallMessage, object> _answer;

            /// <summary>
            /// RealProxy can stand in for T only if T is an interface or derives from
            /// MarshalByRefObject.
            /// </summary>
            public Seam(Func<IMethodCallMessage, object> answer) : base(typeof(T))
            {
                _answer = answer;
            }

            public T Object => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The ReturnMessage has no out arguments and no exception, so the proxied call
                // simply returns _answer's value.
                return new ReturnMessage(_answer(call), null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>Reaches the range clause builder the query DA uses for every range filter.</summary>
        private sealed class RangeClauses : CWorkItemQueryDA
        {
            /// <summary>
            /// GetRangeClause adds its parameters to the list it is given. This throwaway list is
            /// dropped, and only the clause text is returned.
            /// </summary>
            internal static string Build(CQueryParam param, string column) => GetRangeClause(new List<SQLQueryParam>(), param, column);
        }

        [Fact]
        public void Output_clone_of_an_unsorted_output_column_keeps_its_header()
        {
            var param = new CQueryParam { OutputOrder = 2, DisplayAttrib = "PV.Amount AS Amount", ColumnHeader = "Amount" };

            var clone = param.CloneAsOutputOnly();

            Assert.Equal("PV.Amount AS Amount", clone.DisplayAttrib);
            Assert.Equal("Amount", clone.ColumnHeader);
        }

        [Fact]
        public void Ods_source_without_connection_string_falls_back_to_the_default_configuration()
        {
            var configuration = new CConfiguration(EProviderType.SqlServer, "Data Source=dbhost;Initial Catalog=BPM");
            var source = new OdsDataProviderDefault(configuration) { ConnectionString = null };
            // The cache is a shared singleton. Resetting it before and after the test stops an
            // entry cached by another test from being returned here.
            OdsConfigurationCache.Instance.Reset();
            try
            {
                var chosen = OdsConfigurationCache.Instance.GetDBConfiguration(EOdsType.ProcessAnalytics, source);

                // The source's null connection string is replaced by the connection string of the
                // default configuration it was built with.
                Assert.Equal(configuration.ConnectionString, chosen.ConnectionString);
            }
            finally
            {
                OdsConfigurationCache.Instance.Reset();
            }
        }

        [Fact]
        public void Case_trail_is_built_with_each_value_in_its_column()
        {
            var entry = new TransitionTrailLogInfo { IdTransitionTr = 9, TrName = "toApprove", IdTaskFrom = 3, IdTaskTo = 4, IdTransitionLog = 5, IdUserTo = 7, TskNameFrom = "Register", IdTaskFromTask = 3, GuidTaskFrom = Guid.NewGuid(), IdTaskToTask = 4, TskNameTo = "Approve" };
            // Every call on this log proxy returns the same one-entry list.
            var log = new Seam<TransitionLogService>(call => new List<TransitionTrailLogInfo> { entry }).Object;
            var locator = ServiceLocatorInstance.Instance;
            var previous = locator.Injector;
            // Every Resolve through the locator now returns the log proxy. The previous injector
            // is put back in finally, because the locator is a process-wide instance.
            locator.Injector = new Seam<IDependencyInjector>(call => log).Object;
            DataTable trail;
            try
            {
                // Case id 42 is never checked, since the proxied log ignores its arguments.
                trail = new CWFEQueryDA().getTrailInfo(42);
            }
            finally
            {
                locator.Injector = previous;
            }

            var row = trail.Rows[0];
            // idTransitionLog is compared as 5L because Assert.Equal compares boxed values, and an
            // int 5 is not equal to a long 5. Some column names differ from the property names:
            // IdTransitionTr fills idTransition, and IdUserTo fills iduser.
            Assert.Equal(new object[] { 9, "toApprove", 3, 4, 5L, 7, "Register", 3, entry.GuidTaskFrom, 4, "Approve" },
                new[] { "idTransition", "trName", "idTaskFrom", "idTaskTo", "idTransitionLog", "iduser", "tskNameFrom", "IdTaskFromTask", "guidTaskFrom", "IdTaskToTask", "tskNameTo" }.Select(c => row[c]));
        }

        [Fact]
        public void Excluding_range_is_written_as_not_between()
        {
            // Include = false makes the range excluding, so it is written as NOT BETWEEN.
            var param = new CQueryParam { Include = false };
            param.Add(new CFilterRange(1, 5));

            var clause = RangeClauses.Build(param, "PV.Amount");

            // Only the start of the clause is checked, so the names of the bound parameters are
            // not fixed by the test.
            Assert.StartsWith("(PV.Amount NOT BETWEEN ", clause);
        }
    }
}
