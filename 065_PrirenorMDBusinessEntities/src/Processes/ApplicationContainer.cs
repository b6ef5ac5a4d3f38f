namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;

    /// <summary>
    /// This is an Application Container Metadata Class
    /// </summary>
    public class ApplicationContainer : MetadataObject
    {
        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // ApplicationContainer is reported as Objects.ApplicationContainer. Its parameterless
            // constructor uses Guid.Empty and an empty name rather than a new Guid.
            get { return global::Prirenor.Catalog.Objects.ApplicationContainer; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationContainer"/> class
        /// </summary>
        public ApplicationContainer() : base(System.Guid.Empty, string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationContainer"/> class
        /// </summary>
        /// <param name="guid">Metadata application identifier</param>
        /// <param name="name">Metadata application name</param>
        public ApplicationContainer(Guid guid, string name) : base(guid, name) { }
    }
}
