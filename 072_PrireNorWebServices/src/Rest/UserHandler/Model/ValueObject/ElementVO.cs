using System.Xml.Serialization;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Element view object.
    /// </summary>
    public class ElementVO
    {
        /// <summary>
        /// Identifier
        /// </summary>
        private int _Id;

        /// <summary>
        /// Elemet name
        /// </summary>
        private string _Name;

        /// <summary>
        /// Element display name
        /// </summary>
        private string _DisplayName;

        #region Properties

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves Id at 0 and both names null; it lets instances be filled member by member.
        /// </summary>
        public ElementVO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementVO" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        public ElementVO(int id, string name, string displayName)
        {
            // Assigned through the properties; with plain setters this is the same as setting the
            // fields directly.
            Id = id;
            Name = name;
            DisplayName = displayName;
        }

        #endregion
    }
}
