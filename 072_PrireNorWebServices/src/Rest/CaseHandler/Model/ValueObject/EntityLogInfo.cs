namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    /// <summary>
    /// Information that describes all the data associated with a entity log
    /// </summary>
    public class EntityLogInfo
    {
        /// <summary>
        /// Holds the id case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Holds the id entity
        /// </summary>
        private int _idEntity;

        /// <summary>
        /// Holds the entity display name
        /// </summary>
        private string _entityDisplayName;

        /// <summary>
        /// Holds the header
        /// </summary>
        private string _header;

        /// <summary>
        /// Holds if the entity has details
        /// </summary>
        private bool _hasDetails;

        /// <summary>
        /// Gets or sets the entity id.
        /// </summary>
        /// <value>The entity id.</value>
        public int IdEntity
        {
            // Each property below only wraps its backing field.
            get { return this._idEntity; }
            set { this._idEntity = value; }
        }

        /// <summary>
        /// Gets or sets the entity display name.
        /// </summary>
        /// <value>The entity display name.</value>
        public string EntityDisplayName
        {
            get { return this._entityDisplayName; }
            set { this._entityDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get { return this._header; }
            set { this._header = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the entity has details.
        /// </summary>
        /// <value><c>true</c> if [has details]; otherwise, <c>false</c>.</value>
        public bool HasDetails
        {
            // When true, detail rows exist for this entity, which come back as EntityDetailLogInfo
            // items.
            get { return this._hasDetails; }
            set { this._hasDetails = value; }
        }
        /// <summary>
        /// Gets or sets the id case.
        /// </summary>
        /// <value>The id case.</value>
        public int IdCase
        {
            // Declared last here, but its backing field comes first.
            get { return this._idCase; }
            set { this._idCase = value; }
        }
    }
}
