/*
 * Reads entity data from a named source and column list, with an optional filter, as a DataSet. It
 * is handed an ICustomProviderDA through Init.
 */
using System;
using System.Data;

namespace PrireNor.EntityManager.Interfaces.CustomSource
{
    public interface ICustomReplicationDA : IDisposable
    {
        void Init(ICustomProviderDA provider);

        DataSet GetEntity(string entitySource, string[] columnList, string optionalSourceFilter);

    }
}
