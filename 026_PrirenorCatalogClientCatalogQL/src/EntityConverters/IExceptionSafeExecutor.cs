using System;

namespace Prirenor.Catalog.EntityConverters
{
    /// <summary>
    /// Runs a catalog client call and turns the catalog server's HTTP errors into the catalog's
    /// own exceptions.
    /// </summary>
    public interface IExceptionSafeExecutor
    {
        T ServerHttpExceptionSafeExecutor<T>(Func<T> execution);

        void ServerHttpExceptionSafeExecutor(Action execution);
    }
}
