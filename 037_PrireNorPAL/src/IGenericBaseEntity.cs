using System;

namespace PrireNor.PAL
{
    /// <summary>
    /// An entity of an ad hoc (generic) schema: it may hold predefined values, keeps the guid of
    /// its entity definition and carries the schema of its process.
    /// </summary>
    public interface IGenericBaseEntity : IBaseEntity
    {
        bool HasPredefinedValues();

        void SetGuidEnt(Guid entityGuid);

        Prirenor.Metadata.Process.AdHoc.AdhocDataSchema GlobalSchema { get; set; }

        IBaseEntity AddRelationFile(string xpath);
    }
}
