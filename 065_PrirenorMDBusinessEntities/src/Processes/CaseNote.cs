namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;

    /// <summary>
    /// Case Note category
    /// </summary>
    public class CaseNote : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseNote"/> class
        /// </summary>
        public CaseNote()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseNote"/> class
        /// </summary>
        /// <param name="id">The CaseNote identifier</param>
        /// <param name="name">The CaseNote name</param>
        public CaseNote(Guid id, string name)
         : base(id, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseNote"/> class
        /// </summary>
        /// <param name="id">The CaseNote identifier</param>
        /// <param name="name">The CaseNote name</param>
        /// <param name="displayName">The CaseNote name</param>
        public CaseNote(Guid id, string name, string displayName)
         : base(id, name)
        {
            // The display name is the only value set beyond the base id and name.
            this.DisplayName = displayName;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the process display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // Case notes are reported as Objects.CaseNote.
            get { return global::Prirenor.Catalog.Objects.CaseNote; }
        }

        #endregion Properties
    }
}
