namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using global::Prirenor.Catalog;
    using global::Prirenor.MD.BusinessEntities.Policies;

    /// <summary>
    /// This is an application Metadata Class
    /// </summary>
    public class Application : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class
        /// </summary>
        public Application()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class
        /// </summary>
        /// <param name="id">Metadata application identifier</param>
        /// <param name="name">Metadata application name</param>
        public Application(Guid id, string name)
            : base(id, name)
        {
            // The constructors that take an id create empty Processes, Policies and Vocabularies
            // lists. The parameterless constructor leaves all three null.
            this.Processes = new List<ProcessClass>();
            this.Policies = new List<Policy>();
            this.Vocabularies = new List<Vocabulary>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class
        /// </summary>
        /// <param name="id">Metadata application identifier</param>
        /// <param name="name">Metadata application name</param>
        /// <param name="displayName">Metadata application display name</param>
        public Application(Guid id, string name, string displayName)
            : base(id, name)
        {
            // Besides setting the display name, this repeats the list setup, because it does not
            // chain to the two-argument constructor.
            this.DisplayName = displayName;
            this.Processes = new List<ProcessClass>();
            this.Policies = new List<Policy>();
            this.Vocabularies = new List<Vocabulary>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the application display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the list of processes
        /// </summary>
        public List<ProcessClass> Processes { get; set; }

        /// <summary>
        /// Gets or sets the list of Policies
        /// </summary>
        public List<Policy> Policies { get; set; }

        /// <summary>
        /// Gets or sets the list of Vocabularies
        /// </summary>
        public List<Vocabulary> Vocabularies { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // Applications are reported as Objects.Application. The child lists are plain settable
            // properties and may be replaced or set to null.
            get { return global::Prirenor.Catalog.Objects.Application; }
        }

        #endregion Properties
    }
}
