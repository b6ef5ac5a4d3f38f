/*
 * Describes the read-only metadata an entity exposes to data access and business key code: id,
 * name, table source, entity key source, surrogate key columns and current value, business key
 * metadata and key attributes, external source properties, and type flags. Every member is a
 * getter except UnquoteDBNameOnExternalSource. IEntityDAFacade and IBusinessKeyFacade take it as
 * their entity argument.
 */
using System;
using PrireNor.EntityManager.Entity;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager
{
    using PrireNor.EntityManager.SharedMD;
    using PrireNor.Util;
    using Prirenor.BusinessEntities.Entities;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using PrireNor.Defs;
    using Prirenor.EntityManager.DA;
    using PrireNor.EntityManager.MD;
    using DataQuery;

    internal interface IMetadataEntity
    {
        int Id
        {
            get;
        }

        string Name
        {
            get;
        }

        string Source
        {
            get;
        }

        string EntityKeySource
        {
            get;
        }

        string SurrogateKey
        {
            get;
        }

        string SurrogateGuidKey
        {
            get;
        }

        /// <summary>
        /// Typed object, matching the object surrogate key arguments of IEntityDAFacade.
        /// </summary>
        object SurrogateKeyValue
        {
            get;
        }

        PrireNor.Defs.EntityKeyType SurrogateKeyType
        {
            get;
        }

        BusinessKeyMetadata BusinessKeyMetadata
        {
            get;
        }

        /// <summary>
        /// The key attributes are given twice: as metadata objects here and as column names in
        /// KeyAttributeColumns.
        /// </summary>
        IMetadataAttribute[] KeyAttributesMetadata
        {
            get;
        }

        string[] KeyAttributeColumns
        {
            get;
        }

        Entity.ExternalSourceProperties.IExternalSourceProperties ExternalSourceProperties
        {
            get;
        }

        bool IsVirtual
        {
            get;
        }

        bool Replicated
        {
            get;
        }

        Prirenor.Interfaces.Entities.EntityType Type
        {
            get;
        }

        PrireNor.Defs.EntitySourceType SourceType
        {
            get;
        }

        bool ClosedInstancesTable
        {
            get;
        }

        int Extend
        {
            get;
        }

        /// <summary>
        /// The only method here: it takes an external source name and returns it unquoted.
        /// </summary>
        string UnquoteDBNameOnExternalSource(string externalSource);
    }
}
