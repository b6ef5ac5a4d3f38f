/*
 * Moves index tag values between a catalog object's Tags and its JSON content. Serialize runs each
 * schema tag's JSONPath over the content and adds an IndexValue tag holding the first match;
 * Deserialize turns named tags back into a name-to-value map on the output value and drops unnamed
 * tags.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Prirenor.Catalog;
    using Prirenor.Catalog.Entities;
    using Prirenor.Catalog.Serialization.Entities;
    using Prirenor.Catalog.Serialization.Interfaces;
    using Prirenor.Catalog.Tags.Entities;

    using JsonPath;

    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Provides the method for transform the values from the json input content
    /// </summary>
    internal class IndexParser : IParser
    {
        #region IParser Members

        /// <summary>
        /// Deserializes the specified content.
        /// </summary>
        /// <param name="content">
        /// The content.
        /// </param>
        public void Deserialize(CatalogObject obj, ref OutputValue content)
        {
            var properties = new Dictionary<string, string>();
            List<IndexValue> tagsToRemove = new System.Collections.Generic.List<IndexValue>();
            // Unnamed tags are only collected here and removed after the loop, since removing from
            // obj.Tags while enumerating it would throw. Two tags with the same IndexName make
            // Dictionary.Add throw ArgumentException.
            foreach (IndexValue indexValue in obj.Tags)
            {
                if (!string.IsNullOrEmpty(indexValue.IndexName))
                {
                    properties.Add(indexValue.IndexName, indexValue.Value);
                }
                else
                {
                    tagsToRemove.Add(indexValue);
                }
            }

            foreach (var item in tagsToRemove)
            {
                obj.Tags.Remove(item);
            }

            content.Properties = properties;
        }

        /// <summary>
        /// Serializes the specified content.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="content">The content.</param>
        public void Serialize(Schema schema, CatalogObject obj, ref OutputValue content)
        {
            // A null output value or null content throws ArgumentNullException before anything is
            // parsed.
            if (content == null || content.Content == null)
            {
                throw new ArgumentNullException("content");
            }
            JToken jObject = JObject.Parse(content.Content);
            var context = new JsonPathContext { ValueSystem = new JsonNetValueSystem() };

            foreach (TagDefinition td in schema.Tags)
            {
                // Every schema tag is queried whatever its Type; only the first match becomes a
                // tag, and no match or a null value adds nothing.
                var nodes = context.SelectNodes(jObject, td.Source);
                var values = nodes.Select(node => node.Value);

                if (values != null && values.Count() > 0)
                {
                    object value = values.First();                

                    if (value != null)
                    {
                        if (typeof(bool) == td.DataType)
                        {
                            // Booleans are written in lower case, e.g. True becomes true; text
                            // Convert.ToBoolean cannot read throws FormatException.
                            obj.Tags.Add(new IndexValue(obj.Id, td.Id, td.Name, Convert.ToBoolean(value.ToString()).ToString().ToLower()));
                        }
                        else
                        {
                            //doubles single quotes and escapes double quotes
                            obj.Tags.Add(new IndexValue(obj.Id, td.Id, td.Name, value.ToString().Replace("'", "''").Replace("\"", "\\\"")));
                        }
                    }
                }
            }

            // Json.NET's default ToString indents the output, so the layout may differ from the
            // input even though the JSON content is unchanged.
            content.Content = jObject.ToString();
        }

        #endregion
    }
}
