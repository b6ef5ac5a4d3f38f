using PrireNor.EntityManager;
using Prirenor.Interfaces.Entities;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.Util.MapInfoService.Model
{
    /// <summary>
    /// Represents an entity in the model
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Returns the entity type
        /// </summary>
        public EntityType Type { get; set; }

        /// <summary>
        /// Returns the entity Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Returns the primary keys of the entity
        /// </summary>
        public List<Attribute> BizKeyAttributes { get; set; }

        /// <summary>
        /// Returns the surrogate key value
        /// </summary>
        public string SurrogateKeyValue { get; set; }

        /// <summary>
        /// Original entity object
        /// </summary>
        public CEntity OriginalEntity { get; set; }

        /// <summary>
        /// Entity name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Starts with an empty business key list; type, key value, original entity and name stay
        /// unset.
        /// </summary>
        public Entity()
        {
            // Lets callers add key attributes without a null check; an entity may end up with no
            // business keys.
            this.BizKeyAttributes = new List<Attribute>();
        }
    }
}
