using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Prirenor.AutoTesting.Scenario
{
    internal static class AutoTestingExtensions
    {
        /// <summary>
        /// This method obtain the invariant culture string representation of a JToken
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static string ToInvariantString(this JToken token)
        {
            if (token == null)
            {
                return string.Empty;
            }

            if (token is JValue)
            {
                return (token as JValue).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return token.ToString(); ;
            }            
        }
    }
}
