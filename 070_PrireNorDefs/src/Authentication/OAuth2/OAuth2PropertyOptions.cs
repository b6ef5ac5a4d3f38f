/*
 * Holds one named setting with its data type, required and password-mode flags, and its value as a
 * string.
 */
namespace PrireNor.Defs.Authentication.OAuth2
{
    public class OAuth2PropertyOptions
    {
        
        public string Name { get; set; }

        public string DataType { get; set; }

        public bool Required { get; set; }

        public bool Passwordmode { get; set; }

        public string Value { get; set; }

    }
}
