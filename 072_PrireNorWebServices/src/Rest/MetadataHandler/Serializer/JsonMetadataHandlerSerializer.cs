/*
 * Turns values into JSON text for the metadata REST handlers through three overloads. Any object
 * goes through Newtonsoft.Json with invariant culture, omitted nulls and indented output. A list
 * of ECM metadata values is built by hand into a "metadata" array of JSONObject entries, and a
 * JSON string is parsed into a JSONObject and written back out. C# overload resolution picks the
 * string or list overload for arguments of those static types, so only other values reach the
 * Newtonsoft path. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Serializer
{
    /// <summary>
    /// JsonMetadataHandlerSerializer.
    /// Implements the <see cref="PrireNor.Web.Services.Rest.MetadataHandler.Serializer.IJsonMetadataHandlerSerializer" />.
    /// </summary>
    /// <seealso cref="PrireNor.Web.Services.Rest.MetadataHandler.Serializer.IJsonMetadataHandlerSerializer" />  
    [DefaultInterfaceImplementation]
    internal class JsonMetadataHandlerSerializer : IJsonMetadataHandlerSerializer
    {
        /// <summary>
        /// Serializes the object.
        /// </summary>
        /// <param name="objectToSerialize">The object to serialize.</param>
        /// <exception cref="System.Exception"></exception>
        public string SerializeObject(object objectToSerialize)
        {
            // Any failure while serializing is rethrown as a plain Exception that names the
            // runtime type of the input, with the original kept as the inner exception.
            try
            {
                string jsonResult = null;

                // Example: an object with Name "a" and a null Code yields {"Name": "a"} over
                // indented lines, with the null member left out; culture-sensitive formatting uses
                // the invariant culture, so the output does not depend on the server locale.
                var jsonSerializer = new JsonSerializer
                {
                    Culture = CultureInfo.InvariantCulture, NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.Indented
                };

                using (StringWriter sw = new StringWriter())
                {
                    using (JsonWriter writer = new JsonTextWriter(sw))
                    {
                        jsonSerializer.Serialize(writer, objectToSerialize);
                        jsonResult = sw.ToString();
                        sw.Close();
                    }
                }

                return jsonResult;
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to serialize " + objectToSerialize.GetType(), ex);
            }
        }

        /// <summary>
        /// Serializes the ECM metadata.
        /// </summary>
        /// <param name="ecmMetadata">The ECM metadata values to serialize.</param>
        public string SerializeObject(List<CECMMetadataValue> ecmMetadata)
        {
            var response = new JSONObject();
            var metadataJSON = new JSONArray();
            foreach (var metadataValue in ecmMetadata)
            {
                var value = metadataValue.getValue();
                var metadataDefinition = metadataValue.getDefinition();
                var metadataId = metadataDefinition.getMetadataId();
                var description = metadataDefinition.getMetadataDescription();
                var required = description.isRequired();

                var descriptionValue = description.getDescription();
                var metadataType = description.getMetadataType();
                var readOnly = description.isReadonly();
                var metadataObject = new JSONObject();
                // Each entry carries six properties. A null value is sent as an empty string, and
                // the two flags are strings, not JSON booleans: required true becomes "true"
                // through ToString().ToLower().
                metadataObject.put("value", value == null ? "" : value);
                metadataObject.put("metadataId", metadataId);
                metadataObject.put("required", required.ToString().ToLower());
                metadataObject.put("description", descriptionValue);
                metadataObject.put("metadataType", metadataType.ToString());
                metadataObject.put("readOnly", readOnly.ToString().ToLower());
                metadataJSON.put(metadataObject);
            }

            response.put("metadata", metadataJSON);
            return response.ToString();
        }

        /// <summary>
        /// Serializes the action response.
        /// </summary>
        /// <param name="actionResponse">The JSON text of the action response.</param>
        public string SerializeObject(string actionResponse)
        {
            return new JSONObject(actionResponse).ToString();
        }
    }
}
