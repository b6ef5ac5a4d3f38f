/*
 * Data holder for one entity's metadata: its type, name, ids, attributes, facts and key details.
 * Setters are internal, so only this assembly fills it; NonGeneratedEntitiesClassFactory copies
 * its values from a CEntity.
 */
using PrireNor.EntityManager.SharedMD.converters;
using Prirenor.Interfaces.Entities;
using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Entities
{
    public class EntityMetadataVO
    {
        public Prirenor.Interfaces.Entities.EntityType Type { get; internal set; }

        public string Name { get; internal set; }

        public Guid GuidEnt { get; internal set; }

        public int Id { get; internal set; }

        public CAttributesHashTable Attributes { get; internal set; }

        public CFactsHashTable Facts { get; internal set; }

        public string SurrogateKey { get; internal set; }

        public Dictionary<string, ValueConverter> SystemAttributes { get; internal set; }

        public bool IsVirtual { get; internal set; }

        public bool IsAdministrable { get; internal set; }

        /// <summary>
        /// Filled only for virtual entities; otherwise left null by the factory.
        /// </summary>
        public CAttribute[] BizKeyAttributes { get; internal set; }
    }
}
