namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Key value view object.
    /// </summary>
    public class KeyValueVO
    {
        #region Fields
        private int _id;
        /// <summary>
        /// Nullable, so an instance built with the integer constructor has Guid null, while one
        /// built with the Guid constructor has Id 0.
        /// </summary>
        private System.Nullable<System.Guid> _guid;
        private string _displayName;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        /// <value>The guid.</value>
        public System.Nullable<System.Guid> Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        #endregion

        #region Constructors

        public KeyValueVO()
        {
        }

        public KeyValueVO(int id, string displayName)
        {
            this.Id = id;
            this.DisplayName = displayName;
        }

        /// <summary>
        /// Which of Id or Guid carries meaning depends on the constructor used; readers must know
        /// which one applies.
        /// </summary>
        public KeyValueVO(System.Nullable<System.Guid> guid, string displayName)
        {
            this.DisplayName = displayName;
            this.Guid = guid;
        }

        #endregion
    }   
}
