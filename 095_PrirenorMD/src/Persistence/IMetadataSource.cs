/*
 * Declares a metadata source for one Objects type. It can load every object, every id or a single
 * object by id, query by definition name, operator and value, and check whether an object exists
 * by id or by name, with or without a parent.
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

        bool ExistsByName(string name, Guid? parentId);

        void Init();
    }
}
