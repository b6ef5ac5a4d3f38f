/*
 * Rewrites the xpath string inside every baxpath node of a catalog object's JSON content and
 * writes the result back as compact JSON. Each GUID of the object's references found there is
 * replaced with the name the parser resolves for it. The parser may hit the database for GUIDs not
 * found among the supplied catalog objects.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class BaXPathReferenceResolver : IBaXPathReferenceResolver
    {
        private readonly IBaXPathReferenceParser _baXPathReferenceParser;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BaXPathReferenceResolver(IBaXPathReferenceParser baXPathReferenceParser)
        {
            _baXPathReferenceParser = baXPathReferenceParser;
        }

        /// <summary>
        /// Replace "baxpath" references in a Catalog2 object
        /// </summary>
        /// <param name="catalogObject">Object to replace in</param>
        /// <param name="catalogObjects">List of all object in the catalog to search for targets</param>
        public void ResolveReference(CatalogObject catalogObject, List<CatalogObject> catalogObjects)
        {
            JObject contentTree = JObject.Parse(catalogObject.Content);
            var baXPathTokens = contentTree.FindTokens("baxpath");
            foreach (var baxPathJsonToken in baXPathTokens)
            {
                string xPathJsonValue = baxPathJsonToken["xpath"].ToString();
                // References are applied in turn to the same string, so each one sees the text
                // already changed by earlier replacements. Matching uses Guid.ToString(), the
                // lowercase hyphenated form, and Contains is case-sensitive, so only that spelling
                // is found. Replace then swaps every occurrence at once.
                foreach (var reference in catalogObject.References)
                {
                    if (xPathJsonValue.Contains(reference.Target.ToString()))
                    {
                        string replaceValue = _baXPathReferenceParser.Deserialize(reference.Target, catalogObjects);
                        xPathJsonValue = xPathJsonValue.Replace(reference.Target.ToString(), replaceValue);
                    }
                }
                baxPathJsonToken["xpath"] = xPathJsonValue;
            }
            // Formatting.None serializes without indentation, so the original content's whitespace
            // is not kept.
            catalogObject.Content = contentTree.ToString(Formatting.None);
        }
    }
}
