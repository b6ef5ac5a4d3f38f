namespace PrireNor.BusinessEntities.Processes
{
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Defines the <see cref="CurrentAssignee"/> class
    /// </summary>
    [Table(Name = "CURRENTASSIGNEE")]
    public class CurrentAssignee
    {
        #region Private variables

        /// <summary>
        /// Variable for the id work item
        /// </summary>
        private int _idWorkItem;

        /// <summary>
        /// Variable for the id user
        /// </summary>
        private int _idUser;

        /// <summary>
        /// Variable for the deleted
        /// </summary>
        private int? _deleted;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentAssignee"/> class.
        /// </summary>
        public CurrentAssignee()
        {
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the IdWorkItem value.
        /// </summary>
        [Column(Name = "idWorkItem", IsPrimaryKey = true)]
        public int IdWorkItem
        {
            get
            {
                // Part of a composite key with IdUser, so one row exists for each work item and
                // user pair.
                return this._idWorkItem;
            }

            set
            {
                this._idWorkItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the IdUser value.
        /// </summary>
        [Column(Name = "idUser", IsPrimaryKey = true)]
        public int IdUser
        {
            get
            {
                // Second half of the composite key; the same user cannot be listed twice for one
                // work item.
                return this._idUser;
            }

            set
            {
                this._idUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the Deleted value.
        /// </summary>
        [Column(Name = "Deleted")]
        public int? Deleted
        {
            get
            {
                // Nullable integer rather than a flag, so null, zero and other values are all
                // possible and this class gives them no meaning.
                return this._deleted;
            }

            set
            {
                this._deleted = value;
            }
        }

        #endregion
    }
}
