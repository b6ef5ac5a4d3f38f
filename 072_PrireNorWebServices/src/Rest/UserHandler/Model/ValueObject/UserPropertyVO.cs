using System.Xml.Serialization;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// User property VO.
    /// </summary>
    public class UserPropertyVO
    {
        /// <summary>
        /// Key
        /// </summary>
        private string _Key;
        
        /// <summary>
        /// Value
        /// </summary>
        private string _Value;

        #region Properties

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves Key and Value null.
        /// </summary>
        public UserPropertyVO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPropertyVO" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public UserPropertyVO(string key, string value)
        {
            // Neither argument is checked. The UserVO constructors pass an empty string in place
            // of a null value, but a null key is stored as given.
            Key = key;
            Value = value;
        }

        #endregion
    }
}
