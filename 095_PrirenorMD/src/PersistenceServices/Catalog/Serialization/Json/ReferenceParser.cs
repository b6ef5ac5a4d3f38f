/*
 * Rewrites identifiers inside a catalog object's JSON content in both directions. For each
 * resolver path key it uses JSONPath with JsonNetValueSystem to select every descendant property
 * of that name, and hands each match to the matching IPointerResolver. Serialize swaps target ids
 * for new pointer ids and collects the resulting References on the object. Deserialize maps
 * pointers back to targets, unless the object is a system object or an already resolved copy can
 * be reused.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Serialization.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.Settings;
using JsonPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    internal class ReferenceParser : Prirenor.Catalog.Serialization.Interfaces.IParser
    {
        /// <summary>
        /// Keyed by each resolver's Path, so resolvers run in sorted key order; two resolvers with
        /// the same Path would make Add throw.
        /// </summary>
        private SortedList<string, IPointerResolver> _referenceResolver;
        private IGlobalXPathParser _xpathParser;

        private SortedList<string, IPointerResolver> ReferenceResolver
        {
            get
            {
                // Built on first access and then reused for the lifetime of this parser.
                if (_referenceResolver == null)
                {
                    _referenceResolver = new SortedList<string, IPointerResolver>();

                    IPointerResolver resolver = new ReferenceResolver();
                    _referenceResolver.Add(resolver.Path, resolver);

                    // Both XPath and filter resolvers share the injected global XPath parser.
                    resolver = new XPathResolver(_xpathParser);
                    _referenceResolver.Add(resolver.Path, resolver);

                    resolver = new FilterResolver(_xpathParser);
                    _referenceResolver.Add(resolver.Path, resolver);
                }

                return _referenceResolver;
            }
        }

        public ReferenceParser(IGlobalXPathParser xpathParser)
        {
            _xpathParser = xpathParser;
        }

        public void Deserialize(CatalogObject obj, ref OutputValue content)
        {
            // A null IsSystem is treated as non-system.
            if (obj.IsSystem.HasValue)
            {
                if (obj.IsSystem.Value == true)
                {
                    return;//no resolve System References
                }
            }

            // Unless the SaveContentResolved setting is exactly "false", a stored resolved copy is
            // used as-is, and no reference lookup happens.
            if (CSettingsFactory.Settings["SaveContentResolved"] != "false" && !string.IsNullOrEmpty(obj.StringContentResolved))
            {
                obj.Content = obj.StringContentResolved;
                content.Content = obj.StringContentResolved;
                return;
            }

            // Resolvers modify tokens in place inside this tree, so serializing the root
            // afterwards captures every replacement.
            var json = JObject.Parse(obj.Content);
            DeserializeJson(obj, json);
            content.Content = json.ToString(Formatting.None);
            obj.Content = content.Content;
        }

        public void Serialize(Schema schema, CatalogObject obj, ref OutputValue content)
        {
            var token = JObject.Parse(obj.Content);
            var pointers = new List<Reference>();
            // Saves the content before pointers are substituted; Deserialize can return this copy
            // without resolving anything.
            obj.StringContentResolved = obj.Content;
            SerializeJson(obj, token, pointers);
            content.Content = token.ToString(Formatting.None);
            obj.Content = content.Content;
            // The new references are appended to any already on the object.
            obj.References.AddRange(pointers);
        }

        private void SerializeJson(CatalogObject obj, JToken token, List<Reference> pointers)
        {
            foreach (var resolver in ReferenceResolver.Keys)
            {

                var jsonPathContext = new JsonPath.JsonPathContext { ValueSystem = new JsonNetValueSystem() };
                // For example, the key "baref" gives "$..baref", which matches a baref property at
                // any depth.
                var nodes = jsonPathContext.SelectNodes(token, string.Format("$..{0}", resolver));
                
                // Each selected node's value is the property's token, which the resolver edits in
                // place.
                foreach (JToken propertyToken in nodes.Select(node => node.Value))
                {
                    var refPointers = ReferenceResolver[resolver].Serialize(obj, propertyToken);
                    if (refPointers != null)
                    {
                        pointers.AddRange(refPointers);
                    }
                }
            }
        }

        private void DeserializeJson(CatalogObject obj, JToken token)
        {
            foreach (var resolver in ReferenceResolver.Keys)
            {
                var jsonPathContext = new JsonPath.JsonPathContext { ValueSystem = new JsonNetValueSystem() };
               
                var nodes = jsonPathContext.SelectNodes(token, string.Format("$..{0}", resolver));
                
                foreach (JToken propertyToken in nodes.Select(node => node.Value))
                {
                    ReferenceResolver[resolver].Deserialize(obj, propertyToken);
                }
            }
        }
    }
}
