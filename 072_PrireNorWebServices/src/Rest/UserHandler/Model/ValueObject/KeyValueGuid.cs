using System.Xml.Serialization;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Pairs an identifier held as a string with a display name; with no parameterless constructor,
    /// instances are built only through the two-argument constructor.
    /// </summary>
    public class KeyValueGuid
    {
        #region Fields
        private string _id;
        private string _displayName;
        #endregion
      
        #region Properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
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
        
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValueGuid"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="displayName">The display name.</param>
        public KeyValueGuid(string id, string displayName)
        {
            // Both values are stored as given; null is accepted for either.
            _id = id;
            _displayName = displayName;
        }

        #endregion
    }
}
