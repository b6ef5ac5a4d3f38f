/*
 * Holds a user property column's name and its default value as two settable strings, with an empty
 * default constructor.
 */
namespace PrireNor.Web.Services.Rest.UserHandler.Model
{
    public class ColumnUserProperty
    {
        /// <summary>
        /// Column Name
        /// </summary>
        public string columnName { get; set; }

        /// <summary>
        /// Column Default Value
        /// </summary>
        public string columnDefaultValue { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ColumnUserProperty()
        {
        }
    }
}
