/*
 * Checks which SQL errors AzureSqlErrorDetectionStrategy treats as transient by running a command
 * under a RetryPolicy that uses the strategy's own retry settings. MakeSqlException builds,
 * through reflection, a SqlException carrying one error with a chosen number. A counting command
 * throws that exception on its first call only, so the final call count shows whether a retry
 * happened. A plain non-SQL exception is checked directly against IsTransient.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using Prirenor.Cloud.Catalog.Server.Common.ErrorDetectionStrategy;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Common.Tests
{
    public class AzureSqlErrorDetectionStrategyTests
    {
        // SqlException has no public constructor: build one with the given error number the way
        // SqlClient does, through its internal factory.
        private static SqlException MakeSqlException(int number)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            // Takes the constructor with the most parameters and fills strings with a message
            // text, value types with their default and everything else with null; it then puts the
            // error number in the first argument, so this relies on the number coming first.
            var errorCtor = typeof(SqlError).GetConstructors(any).OrderByDescending(c => c.GetParameters().Length).First();
            var args = errorCtor.GetParameters().Select(p =>
                p.ParameterType == typeof(string) ? "error " + number :
                p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            args[0] = number;
            var error = (SqlError)errorCtor.Invoke(args);
            var errors = (SqlErrorCollection)typeof(SqlErrorCollection).GetConstructors(any).First(c => c.GetParameters().Length == 0).Invoke(null);
            typeof(SqlErrorCollection).GetMethod("Add", any).Invoke(errors, new object[] { error });
            // Uses the CreateException overload with the fewest parameters; the error collection
            // goes in its first parameter and any string parameter gets a server version text.
            var create = typeof(SqlException).GetMethods(any).Where(m => m.Name == "CreateException")
                .OrderBy(m => m.GetParameters().Length).First();
            var createArgs = create.GetParameters().Select((p, i) => i == 0 ? (object)errors : (p.ParameterType == typeof(string) ? "11.0.0" : null)).ToArray();
            return (SqlException)create.Invoke(null, createArgs);
        }

        // The SQL store runs its commands under RetryPolicy<AzureSqlErrorDetectionStrategy>;
        // a deadlock (1205, in the part's own list) or Azure throttling (40501, the SQL strategy's
        // list) is retried and the command then succeeds; any other SQL error is not retried.
        [Theory]
        [InlineData(1205, 2)]
        [InlineData(40501, 2)]
        [InlineData(208, 1)]
        public void TransientSqlErrorsAreRetriedOthersAreNot(int sqlError, int expectedCalls)
        {
            var policy = new RetryPolicy<AzureSqlErrorDetectionStrategy>(AzureSqlErrorDetectionStrategy.RetryStrategy);
            var calls = 0;
            Func<int> command = () =>
            {
                // Only the first call throws, so a retried command returns 7 on its second call
                // and the count reaches 2.
                if (++calls == 1) throw MakeSqlException(sqlError);
                return 7;
            };

            if (expectedCalls == 1)
                Assert.Equal(sqlError, Assert.Throws<SqlException>(() => policy.ExecuteAction(command)).Number);
            else
                Assert.Equal(7, policy.ExecuteAction(command));
            Assert.Equal(expectedCalls, calls);
        }

        [Fact]
        public void NonSqlExceptionIsNotTransient()
        {
            Assert.False(new AzureSqlErrorDetectionStrategy().IsTransient(new InvalidOperationException()));
        }
    }
}
