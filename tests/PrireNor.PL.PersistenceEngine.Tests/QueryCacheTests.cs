using System;
using System.Reflection;
using PrireNor.PL.PersistenceEngine.Cache;
using PrireNor.PL.PersistenceEngine.Tests.Fixture;
using Xunit;

namespace PrireNor.PL.PersistenceEngine.Tests
{
    /// <summary>
    /// The SQL cached for one type and query kind is never handed out for another.
    /// </summary>
    public class QueryCacheTests
    {
        /// <summary>A type whose hash code is given, to meet another key's hash plus kind.</summary>
        private sealed class TypeWithHash : TypeDelegator
        {
            private readonly int hash;

            public TypeWithHash(Type type, int hash) : base(type)
            {
                this.hash = hash;
            }

            public override int GetHashCode()
            {
                return hash;
            }
        }

        // Type hash plus query kind is 1001 for both keys.
        [Fact]
        public void QueryCache_KeysWithTheSameHashSum_KeepTheirOwnSql()
        {
            var cache = new QueryCache();
            Type customer = new TypeWithHash(typeof(Customer), 1000);
            Type invoice = new TypeWithHash(typeof(InvoiceData), 999);

            cache.Add(EQueryType.Load, customer, "SELECT idCustomer FROM tblCustomer");
            cache.Add(EQueryType.Create, invoice, "INSERT INTO tblInvoice");

            Assert.Equal("SELECT idCustomer FROM tblCustomer", cache.Get(EQueryType.Load, customer));
            Assert.Equal("INSERT INTO tblInvoice", cache.Get(EQueryType.Create, invoice));
        }
    }
}
