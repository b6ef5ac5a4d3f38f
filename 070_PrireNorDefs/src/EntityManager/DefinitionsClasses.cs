/*
 * Declares read-only metadata contracts for entities and their attributes, plus an entity instance
 * contract. An attribute points back to its containing entity, and through IdRelatedEntity and
 * RelatedEntity to another entity, so the two interfaces refer to each other. An entity reaches
 * its business key through BusinessKeyMetadata and its attributes through a non-generic
 * dictionary.
 */
namespace PrireNor.Defs.EntityManager {
    using Prirenor.DA.Defs;
    using PrireNor.Defs.EntityManager.BusinessKey;
    using PrireNor.Defs.EntityManager.Entity.ExternalSourceProperties;
    using PrireNor.Defs.EntityManager.MD;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public interface IMetadataAttribute {
        string Name { get; }
        EDataType Type { get; }
        IAttributeTypeMD AttributeType { get; }
        int MaxLength { get; }
        bool AutoFillFromExternalSource { get; }
        string Source { get; }
        string ExternalSource { get; }
        /// <summary>
        /// These are two array views of the external source: one holds unquoted column names and
        /// the other holds quoted ones.
        /// </summary>
        string[] ExternalSourceAsUnquotedColumnArray { get; }
        string[] ExternalSourceAsQuotedColumnArray { get; }
        int IdRelatedEntity { get; }
        IMetadataEntity RelatedEntity { get; }
        IMetadataEntity ContainingEntity { get; }
    }

    public interface IMetadataEntity {
        int Id { get; }
        string Name { get; }
        string Source { get; }
        string EntityKeySource { get; }
        string SurrogateKey { get; }
        string SurrogateGuidKey { get; }
        object SurrogateKeyValue { get; }
        EntityKeyType SurrogateKeyType { get; }
        IBusinessKeyMetadata BusinessKeyMetadata { get; }
        IMetadataAttribute[] KeyAttributesMetadata { get; }
        string[] KeyAttributeColumns { get; }
        /// <summary>
        /// This is a non-generic IDictionary, so keys and values come back as object and callers
        /// must cast them.
        /// </summary>
        IDictionary Attributes { get; }
        IExternalSourceProperties ExternalSourceProperties {
            get;
        }

        bool IsVirtual { get; }
        bool Replicated { get; }
        Prirenor.Interfaces.Entities.EntityType Type { get; }
        EntitySourceType SourceType { get; }
        bool ClosedInstancesTable { get; }
        int Extend { get; }

        /// <summary>
        /// The parameter and return types match IExternalSourceProperties.UnquoteDBName: it takes a
        /// string and returns a string.
        /// </summary>
        string UnquoteDBNameOnExternalSource(string externalSource);

        System.Guid GuidEnt {
            get;
        }
    }

    public interface IEntityInstance {
        /// <summary>
        /// Id is the only settable member, so it can be changed after the instance is obtained.
        /// </summary>
        int Id { get; set; }
        string Name { get; }
        string Source { get; }

        /// <summary>
        /// The result is returned as object, so callers must cast it to the expected type.
        /// </summary>
        object Add();
    } 
}
