using System;
using System.Collections.Generic;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;
using System.Xml;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces
{
    /// <summary>
    /// Final class tha represents a entity schema
    /// </summary>
    [Table("EntitySchema", TableContentType.Data)]
    public abstract class EntitySchema
    {
        /// <summary>
        /// EntitySchema id
        /// </summary>
        [Column("idEntitySchema", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Entity schema ent
        /// </summary>
        [Column("idEnt", CanBeNull = false)]
        [ReferenceRelationUsed(true)]
        public abstract Entity Ent { get; set; }

        /// <summary>
        /// EntitySchema Name
        /// </summary>
        [Column("entSchName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// EntitySchema description
        /// </summary>
        [Column("entSchDescription")]
        public abstract string Description { get; set; }

        /// <summary>
        /// EntitySchemaXml
        /// </summary>
        [Column("entSchXml", CanBeNull = false)]
        public abstract EntitySchemaVoWrapper Xml { get; }

        /// <summary>
        /// EntitySchema default
        /// </summary>
        [Column("entSchDefault")]
        public abstract Nullable<bool> Default { get; set; }

        /// <summary>
        /// EntitySchema guid
        /// </summary>
        [Column("guidEntitySchema", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Entity schema deployment state
        /// </summary>
        [Column("dplyEntitySchema", CanBeNull = false)]
        public abstract int dplyEntitySchema { get; set; }

        /// <summary>
        /// Gets or sets the Interface Parameter Owner (One Entity Schema has only One Interface Parameter)
        /// </summary>
        [CompositionSingleRelationOwner(true, "idEntitySchema")]
        public abstract InterfaceParameter InterfaceParameterOwner { get; set; }

        /// <summary>
        /// Gets or sets the entitySchemaXSLList (One Entity Schema has zero or many XSLs)
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEntitySchema")]
        public abstract List<EntitySchemaXSL> EntitySchemaXSLList { get; set; }
    }
}
