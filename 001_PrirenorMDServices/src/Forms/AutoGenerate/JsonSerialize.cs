/*
 * Turns any object into indented JSON text using the invariant culture and leaving out null
 * members. ScapeJson strips escaping so that JSON arrays stored as quoted strings read as raw
 * arrays. The class is registered for injection as a transient, so each resolve gets a new
 * instance.
 */
using System;
using System.Globalization;
using System.IO;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    /// <summary>
    ///     Json serialize class
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class JsonSerialize : IJsonSerialize
    {
        #region IJsonSerialize Members

        public string SerializeAsJson(object obj)
        {
            try
            {
                // The invariant culture keeps number and date text the same on any server locale,
                // and ignoring nulls means unset properties produce no key.
                var serializer = new JsonSerializer
                {
                    Culture = CultureInfo.InvariantCulture,
                    NullValueHandling = NullValueHandling.Ignore,
                    Formatting = Formatting.Indented
                };

                string json;
                using (var sw = new StringWriter())
                using (var writer = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writer, obj);
                    json = sw.ToString();
                    sw.Close();
                }
                return json;
            }
            catch (Exception ex)
            {
                // A serializer failure is rethrown with the runtime type name, keeping the
                // original error as the inner exception.
                throw new Exception("Unable to serialize " + obj.GetType(), ex);
            }
        }

        /// <summary>
        /// remove scape in json.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public string ScapeJson(string json)
        {
            // Example: a field value "[{\"a\":1}]" loses its quotes at both bracket pairs and then
            // every backslash, giving [{"a":1}]; backslashes elsewhere in the text are removed
            // too.
            var jsonBefore = json.Replace("\"[{", "[{").Replace("}]\"", "}]").Replace("\\", "");
            return jsonBefore;
        }

        #endregion
    }
}
