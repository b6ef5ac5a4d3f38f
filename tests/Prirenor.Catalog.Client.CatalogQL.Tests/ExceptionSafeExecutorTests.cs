using System;
using Prirenor.Catalog.Exceptions.HttpExceptions;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Xunit;

namespace Prirenor.Catalog.Client.CatalogQL.Tests
{
    /// <summary>
    /// A failed call to the catalog server comes back as the catalog's own HTTP exception, with the
    /// message of 083's Messages resource; a status it does not know passes unchanged.
    /// </summary>
    public class ExceptionSafeExecutorTests
    {
        [Fact]
        public void AKnownStatusBecomesTheCatalogsExceptionWithItsMessage()
        {
            var ex = Assert.Throws<NotFoundException>(() => new ExceptionSafeExecutor().ServerHttpExceptionSafeExecutor(() => throw new CatalogClientHttpException("NotFound")));

            Assert.Equal("The requested catalog object was not found.", ex.Message);
        }

        [Fact]
        public void AnUnknownStatusPassesUnchanged()
        {
            var sent = new CatalogClientHttpException("BadGateway");

            Assert.Same(sent, Assert.Throws<CatalogClientHttpException>(() => new ExceptionSafeExecutor().ServerHttpExceptionSafeExecutor(() => throw sent)));
        }
    }
}
