namespace Prirenor.MD.BusinessEntities.Entities
{
    using Prirenor.Catalog;
    using System;

    /// <summary>
    /// Metadata entity container
    /// </summary>
    public class EntityContainer : MetadataObject
    {
        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // An EntityContainer is identified to the catalog as Objects.EntityContainer. The
            // parameterless constructor uses Guid.Empty and an empty name, so an id must be
            // supplied before the object can be told apart.
            get { return Objects.EntityContainer; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityContainer"/> class.
        /// </summary>
        public EntityContainer()
            : base(System.Guid.Empty, "") { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityContainer"/> class.
        /// </summary>
        /// <param name="guid">The container identifier.</param>
        /// <param name="name">The container name.</param>
        public EntityContainer(Guid guid, string name)
            : base(guid, name) { }
    }
}
