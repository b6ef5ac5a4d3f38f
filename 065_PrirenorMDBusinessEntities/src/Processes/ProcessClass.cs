namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using global::Prirenor.Catalog;

    /// <summary>
    /// Process Class
    /// </summary>   
    public class ProcessClass : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessClass"/> class
        /// </summary>
        public ProcessClass()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessClass"/> class
        /// </summary>
        /// <param name="id">The process identifier</param>
        /// <param name="name">The process name</param>
        public ProcessClass(Guid id, string name)
            : base(id, name)
        {
            // The constructors that take an id start Versions as an empty list. The parameterless
            // constructor leaves it null.
            this.Versions = new List<Process>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessClass"/> class
        /// </summary>
        /// <param name="id">The process identifier</param>
        /// <param name="name">The process name</param>
        /// <param name="displayName">The process display name</param>
        public ProcessClass(Guid id, string name, string displayName)
            : base(id, name)
        {
            // This sets the display name and also creates the Versions list, because it does not
            // chain to the two-argument constructor.
            this.DisplayName = displayName;
            this.Versions = new List<Process>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the process display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the versions
        /// </summary>
        public List<Process> Versions { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // ProcessClass is reported as Objects.ProcessClass, while each of its versions is a
            // Process.
            get { return global::Prirenor.Catalog.Objects.ProcessClass; }
        }

        /// <summary>
        /// IdProcess is an int and is separate from the Guid id of the base class.
        /// </summary>
        public int IdProcess { get; set; }

        #endregion Properties
    }
}
