/*
 * Runs a caller's delegate and rethrows catalog client HTTP failures as the catalog's own
 * exception types. Both public methods share one try/catch, because the Action form wraps the
 * action in a function that returns a discarded true and calls the generic form.
 */
using System;
using Prirenor.Catalog.EntityConverters;
using Prirenor.Catalog.Exceptions.HttpExceptions;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Injection.Attributes;

namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// The catalog client reports a failed HTTP call as CatalogClientHttpException with the status
    /// name as code; the known codes become the catalog's HTTP exceptions, everything else passes.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ExceptionSafeExecutor : IExceptionSafeExecutor
    {
        public T ServerHttpExceptionSafeExecutor<T>(Func<T> execution)
        {
            try
            {
                return execution();
            }
            catch (CatalogClientHttpException exception)
            {
                var translated = Translate(exception);
                if (translated == null)
                {
                    // A bare throw rethrows the caught exception with its stack trace intact when
                    // Translate does not know the code.
                    throw;
                }

                // The new exception is built without the caught one as its inner exception, so the
                // client's message and stack are not carried along.
                throw translated;
            }
        }

        public void ServerHttpExceptionSafeExecutor(Action execution)
        {
            ServerHttpExceptionSafeExecutor<bool>(() =>
            {
                execution();
                return true;
            });
        }

        private static Exception Translate(CatalogClientHttpException exception)
        {
            // Code is matched by exact, case-sensitive string comparison, so "NotFound" matches
            // while "404" or "notfound" returns null.
            switch (exception.Code)
            {
                case "NotFound":
                    return new NotFoundException();
                case "423":
                    return new LockedObjectException();
                case "PaymentRequired":
                    return new LicenseExpiredException();
                case "429":
                    return new QuotaExceededException();
                default:
                    return null;
            }
        }
    }
}
