/*
 * Cache of CatalogObject entries, found by id or by type, name and nullable parent id, plus named
 * lists kept under a string key.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    /// <summary>
    /// Delegate type for catalog events; ICatalogQLClientServices.PreChangeset is declared with it.
    /// </summary>
    public delegate void CatalogEventHandler(object sender, CatalogEventArgs e);

    public interface ICatalogClientCache
    {
        long Count { get; }
        void Add(CatalogObject obj);
        void AddCatalogList(string cacheName, List<CatalogObject> obj);
        List<CatalogObject> GetCatalogList(string cacheName);
        void Clear();
        bool Exists(Guid objectId);
        bool Exists(Objects type, string name, Guid? parentId);
        CatalogObject Get(Guid objectId);
        CatalogObject Get(Objects type, string name, Guid? parentId);
        void Remove(Guid id);
    }
}
