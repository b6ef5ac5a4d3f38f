using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using PrireNor.EntityManager.Entities;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// The sort a mapping applies to a list of case entities, by the value at an attribute.
    /// </summary>
    public class FactSortTests
    {
        private sealed class Value : IInterceptor
        {
            private readonly object _value;
            public Value(object value) { _value = value; }
            public void Intercept(IInvocation invocation) => invocation.ReturnValue = invocation.Method.Name == "getXPath" ? _value : null;
        }

        private static BaseEntity Entity(object amount) => (BaseEntity)new ProxyGenerator().CreateClassProxy(typeof(BaseEntity), new Value(amount));

        // An entity with no value at the attribute comes first; the missing value used to throw
        // and abort the whole sort.
        [Fact]
        public void EntitiesWithoutTheValueComeFirst()
        {
            var list = new ArrayList { Entity(30), Entity(null), Entity(10) };
            var compare = (IComparer)Activator.CreateInstance(typeof(CWorkItem).Assembly.GetType("PrireNor.WFES.Util.FactCompare"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "Amount", "Ascending" }, null);

            list.Sort(compare);

            Assert.Equal(new object[] { null, 10, 30 }, list.Cast<BaseEntity>().Select(e => e.getXPath("Amount")));
        }
    }
}
