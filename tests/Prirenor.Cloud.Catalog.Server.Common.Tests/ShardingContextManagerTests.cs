/*
 * Checks where ShardingContextManager.GetShardLetKey finds the key outside an HTTP request: in the
 * thread's named data slot "ShardLetKey". When that slot is empty, it throws. Each case runs on a
 * new thread, so a slot value set in one test never reaches another.
 */
using System;
using System.Threading;
using Prirenor.Cloud.Catalog.Server.Common.Configuration;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Common.Tests
{
    public class ShardingContextManagerTests
    {
        /// <summary>
        /// Runs work on a new thread and waits for it; the result comes back through the closure.
        /// An exception on that thread is not caught here, which is why the second test wraps its
        /// call in Record.Exception inside the thread.
        /// </summary>
        private static T OnNewThread<T>(Func<T> work)
        {
            var result = default(T);
            var thread = new Thread(() => result = work());
            thread.Start();
            thread.Join();
            return result;
        }

        // Outside an HTTP request (background work) the shardlet key comes from the thread slot.
        [Fact]
        public void BackgroundThreadReadsKeyFromThreadSlot()
        {
            var workspace = Guid.NewGuid();
            var read = OnNewThread(() =>
            {
                Thread.SetData(Thread.GetNamedDataSlot("ShardLetKey"), workspace);
                return new ShardingContextManager().GetShardLetKey();
            });
            Assert.Equal(workspace, read);
        }

        [Fact]
        public void NoKeyInRequestOrThreadThrows()
        {
            // The exception is recorded on the worker thread and returned as a value, so it does
            // not escape that thread.
            var error = OnNewThread(() => Record.Exception(() => new ShardingContextManager().GetShardLetKey()));
            Assert.NotNull(error);
            Assert.Contains("No shardlet key found", error.Message);
        }
    }
}
