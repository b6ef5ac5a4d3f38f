/*
 * Checks three things: that ExpressionParser keeps quoted and listed values whole, that
 * BuildSelectSql for the raw type -1 with an id and a name parses as T-SQL, and how
 * LocalizationPersister handles the provider's transactions for a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.DA;
using Prirenor.MD.PersistenceServices.Catalog.Localization;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Util;
using Xunit;

namespace Prirenor.MD.PersistenceServices.Tests
{
    public class SqlConditionAndCommitTests
    {
        /// <summary>
        /// A bracket inside quotes is not counted, outer brackets around the whole clause are
        /// removed, OR inside quotes does not split the clause, and an IN list yields its inner
        /// text without the brackets.
        /// </summary>
        [Theory]
        [InlineData("kind = 'a (b'", ExpressionOperator.Equals, "'a (b'")]
        [InlineData("(kind = 'x OR y')", ExpressionOperator.Equals, "'x OR y'")]
        [InlineData("kind LIKE 'x%'", ExpressionOperator.Like, "'x%'")]
        [InlineData("kind IN ('a','b')", ExpressionOperator.In, "'a','b'")]
        public void AComparisonKeepsItsQuotedValueWhole(string where, ExpressionOperator op, string value)
        {
            var node = new ExpressionParser().ParseExpression(where);

            Assert.Equal(op, node.Operator);
            Assert.Equal("kind", node.LeftNode.Value.Trim());
            Assert.Equal(value, node.RightNode.Value.Trim());
        }

        // A select of any type by id and name gives one valid condition.
        [Fact]
        public void ASelectOfAnyTypeByIdAndNameIsValidSql()
        {
            // Every provider call answers null.
            var provider = Fake<IDataProvider>.Create((name, args) => null, out _);
            // GetDbBuildValue answers 0; no other environment member is set up.
            var environment = new Fake<IEnvironmentServices>().On("GetDbBuildValue", a => 0).Object;
            var select = new Select { Items = new[] { new SelectItem { Type = (Objects)(-1), Where = new Where { Id = new[] { Guid.NewGuid().ToString() }, Name = "Main" } } } };

            // The builder gets a QueryUtil over null, no second dependency, and the fake
            // environment.
            var sql = new QueryBuilder(new QueryUtil(null), null, environment).BuildSelectSql(select, provider, null);

            new TSql160Parser(false).Parse(new StringReader(sql), out IList<ParseError> errors);
            Assert.Empty(errors);
        }

        // The list's provider stays open for every item, each item's own transaction is committed,
        // and the provider is let go once the list is saved.
        [Fact]
        public void EveryLocalizationOfAListIsCommitted()
        {
            // inTransaction follows BeginTransaction and Commit; once Dispose is called every
            // further call throws ObjectDisposedException, so any use after dispose would fail the
            // test.
            bool inTransaction = false, disposed = false;
            var provider = Fake<IDataProvider>.Create((method, args) =>
            {
                if (disposed)
                    throw new ObjectDisposedException("provider");
                switch (method)
                {
                    case "get_InTransaction": return inTransaction;
                    case "BeginTransaction": inTransaction = true; return null;
                    case "Commit": inTransaction = false; return null;
                    case "Dispose": disposed = true; return null;
                    // Every scalar query answers 0.
                    case "RunQueryScalar": return 0;
                    default: return null;
                }
            }, out var fake);

            new LocalizationPersister(null).SaveOrUpdate(new List<LocalizableProperty>
            {
                new LocalizableProperty(Guid.NewGuid(), "form.title", "Hello"),
                new LocalizableProperty(Guid.NewGuid(), "form.item", "Item")
            }, provider);

            // fake.Calls records member names, so counting its Commit entries checks one commit
            // for each of the two items.
            Assert.Equal(2, fake.Calls.Count(c => c == "Commit"));
            Assert.DoesNotContain("Rollback", fake.Calls);
            Assert.True(disposed);
        }
    }
}
