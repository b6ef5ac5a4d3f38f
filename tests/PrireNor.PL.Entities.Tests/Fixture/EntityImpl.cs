// Test fixture: the implementation class the entity generator would emit for 002's abstract
// Entity (ctor taking the persistence manager, every mapped member overridden).
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Environments;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Replication;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Systems;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.PersistenceEngine;
using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;

namespace PrireNor.PL.Entities.Implementations
{
    /// <summary>
    /// Each override is a plain auto-property that keeps whatever is assigned, so an instance
    /// carries values only as far as the caller or the persistence manager sets them; no member
    /// here reads or writes storage.
    /// </summary>
    public class EntityImpl : Entity
    {
        /// <summary>
        /// The body sets nothing, so every property starts at its type's default: 0 for the int
        /// members, false for the flags, Guid.Empty for the Guid members and null for strings,
        /// references and lists.
        /// </summary>
        public EntityImpl(IPersistenceManager manager) { }

        public override int Id { get; set; }
        public override string Name { get; set; }
        public override string DisplayName { get; set; }
        public override int Type { get; set; }
        public override string Source { get; set; }
        public override int SourceType { get; set; }
        public override string SurrogateKey { get; set; }
        /// <summary>
        /// DisplayAttribute has only a getter and always returns null, so anything reading it from
        /// this class must cope with null.
        /// </summary>
        public override EntityAttributeVoWrapper DisplayAttribute { get { return null; } }
        public override Guid Guid { get; set; }
        public override Entity ParentEntity { get; set; }
        public override Guid IdDisplayForm { get; set; }
        public override Guid IdEditForm { get; set; }
        public override Guid IdAddForm { get; set; }
        public override bool AllowDelete { get; set; }
        /// <summary>
        /// Being int?, the timeout starts as null rather than 0, so an unset timeout can be told
        /// apart from a zero one; SourceGlobalTimeOut behaves the same way.
        /// </summary>
        public override int? SourceCacheTimeOut { get; set; }
        public override AssemblyClass SourceClass { get; set; }
        public override Assembly SourceAssembly { get; set; }
        public override string Description { get; set; }
        public override bool IsAdministrable { get; set; }
        public override string SourceSystemName { get; set; }
        public override int ContentType { get; set; }
        public override string ExtendedSource { get; set; }
        public override int? SourceGlobalTimeOut { get; set; }
        public override int Logged { get; set; }
        public override PrireNorSystem SourceSystem { get; set; }
        public override bool IsReplicated { get; set; }
        public override ReplicationConfiguration SourceReplication { get; set; }
        public override int DeploymentState { get; set; }
        public override Provider SourceProvider { get; set; }
        public override int FormsVersion { get; set; }
        /// <summary>
        /// No list is created here, so each List property is null until one is assigned, and adding
        /// to it before that throws NullReferenceException.
        /// </summary>
        public override List<Attribute> AttributeList { get; set; }
        public override List<EntityExtendedEnvParameterFlag> EntityExtendedEnvParameterFlagList { get; set; }
        public override List<EntityExtendedEnvParameterValue> EntityExtendedEnvParameterValueList { get; set; }
        public override List<EntityBusinessKey> EntityBusinessKeyList { get; set; }
        public override List<EntityExtended> EntityExtendedList { get; set; }
        public override List<EntityKey> EntityKeyList { get; set; }
        public override List<EntityRelationDiagram> EntityRelationDiagramList { get; set; }
    }
}
