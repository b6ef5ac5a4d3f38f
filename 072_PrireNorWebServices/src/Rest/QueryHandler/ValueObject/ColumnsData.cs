/*
 * Describes one result column by its internal name, display name and type, all plain strings.
 */
namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    public class ColumnsData
    {
        private string _name;
        /// <summary>
        /// _displayName and _type are public and also back DisplayName and Type, so writing either
        /// the field or the property changes the same value.
        /// </summary>
        public string _displayName;
        public string _type;

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public ColumnsData()
        {

        }

        /// <summary>
        /// Takes name last, after displayName and type, unlike the field order.
        /// </summary>
        public ColumnsData(string displayName, string type, string name)
        {
            DisplayName = displayName;
            Type = type;
            Name = name;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
    }
}
