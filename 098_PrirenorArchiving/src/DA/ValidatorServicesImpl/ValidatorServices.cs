/*
 * Checks whether a string parses as a JSON object using Json.NET. The class is registered as a
 * singleton default implementation.
 */
using System;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;

namespace Prirenor.Archiving.DA.ValidatorServicesImpl
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ValidatorServices : IValidatorServices
    {
        public bool Validate(string json)
        {
            try
            {
                // Any exception, such as one for a top-level array, makes the method return false.
                JObject.Parse(json);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
