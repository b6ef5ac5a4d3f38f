/*
 * Defines a disposable provider with begin, commit and rollback calls and a settable InTransaction
 * flag. The generic form also exposes the wrapped provider as a covariant, class-constrained T.
 */
using System;

namespace PrireNor.EntityManager
{
    internal interface ITransactionalProvider : IDisposable
    {
        void BeginTransaction();
        void Commit();
        void Rollback();

        bool InTransaction
        {
            get;
            set;
        }
    }

    internal interface ITransactionalProvider<out T> : ITransactionalProvider where T : class
    {
        T Provider
        {
            get;
        }
    }
}
