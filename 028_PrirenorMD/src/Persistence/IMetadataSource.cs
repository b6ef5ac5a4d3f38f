/*
 * Source of metadata objects of a single Objects type, given by Type. It can load all objects, all
 * ids, or one by id, query by definition name and Operator, and check existence by id or by name,
 * optionally within a parent.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Persistence
{
    public interface IMetadataSource
    {
        Objects Type { get; }
        List<IMetadataObject> Load();
        List<Guid> LoadAllIds();
        IMetadataObject Load(Guid id);
        List<IMetadataObject> Query(string defName, Operator oper, object value);
        bool ExistsById(Guid id);
        bool ExistsByName(string name);

        /// <summary>
        /// Exists the by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parentId">The parent identifier.</param>
        bool ExistsByName(string name, Guid? parentId);
        void Init();
    }
}
