using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PrireNor.Commons.Json {
    /// <summary>
    /// Newtonsoft class to serialize an object with camelCase
    /// properties attributes.
    /// </summary>
    public static class NewTonSoftUtil {

        /// <summary>
        /// Method to serialize an object property 
        /// to camelCase with the option to include Formatting.Indented, default option is to not include.
        /// </summary>
        public static string SerializeCamelCaseObject(object obj, Newtonsoft.Json.Formatting formatting = Newtonsoft.Json.Formatting.None)
        {
            DefaultContractResolver contractResolver = new DefaultContractResolver
                        {
                            NamingStrategy = new CamelCaseNamingStrategy()
                        };

            return JsonConvert.SerializeObject(
            obj,
            new JsonSerializerSettings()
            {
                ContractResolver = contractResolver,
                Formatting = formatting
            });
        }
    }
}
