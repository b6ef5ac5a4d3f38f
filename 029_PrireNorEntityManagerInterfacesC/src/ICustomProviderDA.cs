/*
 * Sets out the shared lifecycle of a custom source connection: init from string metadata, open and
 * close, transactions, and disposal.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Interfaces.CustomSource
{
    public interface ICustomProviderDA : IDisposable
    {
        void Init(Dictionary<string, string> metadata);
        void OpenConnection();
        void CloseConnection();

        void BeginTransaction();
        void Commit();
        void Rollback();

    }
}
