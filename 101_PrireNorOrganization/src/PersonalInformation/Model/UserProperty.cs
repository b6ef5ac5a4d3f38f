/*
 * Pairs a user property column name with its value, both strings set through the constructor.
 */
namespace PrireNor.Organization.PersonalInformation.Model
{
    public class UserProperty
    {
        public UserProperty(string columnName, string value)
        {
            this.columnName = columnName;
            this.value = value;
        }

        public string columnName { get; set; }

        public string value { get; set; }
    }
}
