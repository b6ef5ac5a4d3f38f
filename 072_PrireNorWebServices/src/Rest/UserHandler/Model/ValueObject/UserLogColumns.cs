using System.Xml.Serialization;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// User log column VO.
    /// </summary>
    public class UserLogColumns
    {
        /// <summary>
        /// Display name
        /// </summary>
        private string displayName;
        
        /// <summary>
        /// Client Property/caption
        /// </summary>
        private string fieldValue;

        /// <summary>
        /// Data type
        /// </summary>
        private string dataType;

        #region Properties
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName
        {
            // All three members are free text with no constructor, so instances are filled member
            // by member and start null.
            get { return displayName; }
            set { displayName = value; }
        }
                
        /// <summary>
        /// Gets or sets the client property/caption
        /// </summary>
        public string FieldValue
        {
            get { return fieldValue; }
            set { fieldValue= value; }
        }

        /// <summary>
        /// Gets or sets the data type
        /// </summary>
        public string DataType
        {
            // DataType is a plain string; nothing here checks it against a known set of type
            // names.
            get { return dataType; }
            set { dataType = value; }
        }

        #endregion
    }
}
