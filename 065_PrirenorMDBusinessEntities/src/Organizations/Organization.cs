namespace Prirenor.MD.BusinessEntities.Organizations
{
    using System;
    using System.Collections.Generic;
    using Prirenor.Catalog;

    /// <summary>
    /// Organization
    /// </summary>
    public class Organization : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Organization"/> class
        /// </summary>
        public Organization()
        {
            // Organizations are always deployed with their parent, whichever constructor is used.
            DeployOnParent = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Organization"/> class
        /// </summary>
        /// <param name="id">The Organization  identifier.</param>
        /// <param name="name">The Organization name.</param>
        public Organization(Guid id, string name)
            : base(id, name)
        {
            DeployOnParent = true;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            get { return Objects.Organization; }
        }

        /// <summary>
        /// Gets or sets the list of Positions
        /// </summary>
        public List<Position> Positions
        {
            get
            {
                // The list is created on first read, so Positions is not null unless null was
                // assigned and then read before this check runs.
                if (_positions == null)
                    _positions = new List<Position>();
                return _positions;
            }
            set
            {
                // An assigned null is replaced by a new empty list on the next read.
                _positions = value;
            }
        }

        #endregion Properties

        #region Fields

        List<Position> _positions;

        #endregion Fields
    }
}
