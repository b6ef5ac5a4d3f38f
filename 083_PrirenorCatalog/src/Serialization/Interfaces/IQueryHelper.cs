using System;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Serialization.Interfaces
{
    /// <summary>
    /// Evaluates a select item's where condition against one catalog object.
    /// </summary>
    public interface IQueryHelper
    {
        /// <summary>
        /// Evals the where.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <param name="item">The item.</param>
        bool EvalWhere(CatalogObject catalogObject, SelectItem item, Guid? parentGuid, IFileRepository repository);
    }
}
