/*
 * Declares read-only metadata for a business key: it enumerates its items, indexes them by
 * position, and exposes column and type arrays.
 */
namespace PrireNor.Defs.EntityManager.BusinessKey {
    using Prirenor.DA.Defs;
    using System.Collections.Generic;
    public interface IBusinessKeyMetadata : IEnumerable<IBusinessKeyMetadataItem> {
        string[] Columns { get; }
        string[] ColumnsToAdd { get; }
        string[] AutoColumns { get; }
        EDataType[] Types { get; }
        int Size { get; }
        string[] LocalColumns { get; }

        IBusinessKeyMetadataItem this[int i] { get; }
    }
}
