/*
 * Checks only that content parses as a JSON object with Newtonsoft's JObject.Parse. The catalog
 * type is ignored and no schema is applied.
 */
namespace Prirenor.MD.DescriptorServices.Json
{
    using System;
    using Prirenor.Catalog;
    using Prirenor.Catalog.Interfaces.ValidatorServices;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.Catalog.Tags.Entities;
    using Newtonsoft.Json.Linq;
    using CatalogObjects = Prirenor.Catalog.Objects;

    class JsonValidator : IValidator
    {
        public bool IsValid(string content, CatalogObjects type, out string message)
        {
            message = string.Empty;
            try
            {
                if (JObject.Parse(content) == null) {
                    message = "Invalid json";
                    return false;
                }
                return true;
            }
            catch (Exception ex) {
                // Parse errors land here, including text whose root is an array or scalar. The
                // method returns false with the exception text as message.
                message = ex.Message;
                return false;
            }
        }
    }
}
