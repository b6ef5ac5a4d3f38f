/*
 * Declares a registry of ICatalogStore instances by root. GetInstance looks one up by Guid, while
 * SetInstance receives only the store, so the root is not among its arguments. DisposeInstances
 * takes no arguments and acts on the held instances as a whole.
 */
using System;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common.Persistence;

namespace Prirenor.Cloud.Catalog.Client.Persistence
{
    public interface ICatalogLocalStoreManager
    {
        ICatalogStore GetInstance(Guid root);
        void SetInstance(ICatalogStore store);

        void DisposeInstances();
    }
}
