using System;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.BusinessEntities.Entities
{
    #region Attribute

    /// <summary>
    /// Atributo: Business entity para el manejo de atributos
    /// </summary>
    public class Attribute : MetadataObject
    {
        public Attribute()
        {
        }

        public Attribute(Guid id, string name)
            : base(id, name)
        {
        }

        public Attribute(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
        }

        /// <summary>
        /// A null idContentType means no content type is associated.
        /// </summary>
        public Attribute(Guid id, string name, string displayName, Guid? idContentType)
            : base(id, name)
        {
            this.DisplayName = displayName;
            this.IdContentType = idContentType;
        }

        #region Properties

        public string DisplayName { get; set; }

        public Guid? IdContentType { get; set; }
        #endregion

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Attribute; }
        }

        public EAttributeType AttributeType { get; set; }

        /// <summary>
        /// Set only for attributes that point to another entity.
        /// </summary>
        public Entity RelatedEntity { get; set; }

        public EDataType DataType { get; set; }

        /// <summary>
        /// Nothing here checks this value against DataType.
        /// </summary>
        public int MaxLength { get; set; }
        public bool IncludedOnReplication { get; set; }
    }
    #endregion

    #region Entity
    /// <summary>
    /// Entity: Entidad en origen (Entity de negocio) que puede estar ligada a
    /// idEntityDef de LNGEntityDefs
    /// </summary>
    public class Entity : MetadataObject
    {
        public Entity()
        {
        }

        public Entity(Guid id, string name)
            : base(id, name)
        {
        }

        public Entity(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
        }

        public Entity(Guid id, string name, string displayName, string description)
            : base(id, name)
        {
            this.DisplayName = displayName;
            this.Description = description;
        }

        public Entity(Guid id, string name, string displayName, EntityType entityType)
            : base(id, name)
        {
            this.DisplayName = displayName;
            this.EntityType = entityType;
        }

        #region Public properties

        public string DisplayName { get; set; }

        public EntityType EntityType { get; set; }

        public string Description { get; set; }

        #endregion

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Entity; }
        }

        /// <summary>
        /// Nullable; null means the entity extends nothing.
        /// </summary>
        public int? Extend { get; set; }
    }
    #endregion

    #region Fact

    /// <summary>
    /// Fact: Contains relationship with another entity
    /// </summary>
    public class Fact : MetadataObject
    {
        #region Constructors

        public Fact()
        {
        }

        public Fact(Guid id, string name)
            : base(id, name)
        {
        }

        public Fact(Guid id, string name, string displayName)
            : base(id, name)
        {
            this.DisplayName = displayName;
        }
        #endregion

        #region Properties

        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the type of the business entity. Examples: Activity, Entity, Attribute, Form, etcetera.
        /// </summary>
        public override Prirenor.Catalog.Objects Type
        {
            get { return Prirenor.Catalog.Objects.Fact; }
        }

        /// <summary>
        /// A fact relates two entities; either side may be null until it is assigned.
        /// </summary>
        public Entity RightEntity { get; set; }

        public Entity LeftEntity { get; set; }
        #endregion
    }
    #endregion
}
