/*
 * Resolves the "bafilter" section of a JSON definition into stored pointers and back. Serialize
 * replaces each optional context GUID with a new pointer GUID and records a Reference from that
 * pointer to the original target. It then passes the filter text, with a context built from the
 * original GUIDs, to the global xpath parser, which returns more pointers and a rewritten filter.
 * Deserialize looks each pointer up in the object's References and restores its target, then lets
 * the global parser rebuild the filter. Both methods change the passed JToken in place.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using XpathContext = Prirenor.MD.Persistence.XpathContext;
    using XPathContext = Prirenor.MD.Persistence.XPathContext;
    using Prirenor.Catalog;
    using Prirenor.Catalog.Entities;
    using Prirenor.MD.Catalog;
    using Prirenor.MD.Persistence;

    using Newtonsoft.Json.Linq;

    using System;
    using System.Collections.Generic;

    using XPathParser = Prirenor.MD.PersistenceServices.Catalog.Serialization.XPathParser;

    /// <summary>
    /// Filter resolver
    /// </summary>
    internal class FilterResolver : IPointerResolver
    {
        private IGlobalXPathParser _globalXPathParser;

        public FilterResolver(IGlobalXPathParser globalXPathParser)
        {
            this._globalXPathParser = globalXPathParser;
        }

        /// <summary>
        /// Gets the path resolver.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        public string Path
        {
            get
            {
                // NeedResolveToken selects a child by this name, so a node is handled only when it
                // carries a bafilter member.
                return "bafilter";
            }
        }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public List<Reference> Serialize(CatalogObject obj, JToken json)
        {
            // Collects the references made for the context tokens here, followed by the pointers
            // returned by the global parser.
            var resultReferences = new List<Reference>();

            //Gets filter
            JToken tokenFilter = json.SelectToken("filter");
            JToken tokenContextEntity = json.SelectToken("contextentity");
            JToken tokenScopeDefinition = json.SelectToken("scopedefinition");
            JToken tokenGlobalContextEntity = json.SelectToken("globalcontextentity");

            Guid? contextentity = null;
            Guid? scopeentity = null;
            Guid? global = null;

            // Checked before any token is replaced, so a missing filter throws ArgumentException
            // and leaves the JSON unchanged; the three context tokens are all optional.
            if (tokenFilter == null)
            {
                throw new ArgumentException();
            }

            if (tokenContextEntity != null)
            {
                // The token text must be a GUID or the Guid constructor throws FormatException.
                // The original target stays in contextentity for the XpathContext while the JSON
                // gets a new random pointer: target A becomes pointer P, and Reference(P, obj.Id,
                // A) records the link.
                contextentity = new Guid(tokenContextEntity.ToString());
                Guid reference = Guid.NewGuid();
                var es = new Reference(reference, obj.Id, (Guid)contextentity);
                JValue referenceValue = new JValue(reference);
                tokenContextEntity.Replace(referenceValue);
                resultReferences.Add(es);
            }
            
            if (tokenScopeDefinition != null)
            {
                scopeentity = new Guid(tokenScopeDefinition.ToString());
                Guid reference = Guid.NewGuid();
                var es = new Reference(reference, obj.Id, (Guid)scopeentity);
                JValue referenceValue = new JValue(reference);
                tokenScopeDefinition.Replace(referenceValue);
                resultReferences.Add(es);
            }

            if (tokenGlobalContextEntity != null)
            {
                global = new Guid(tokenGlobalContextEntity.ToString());
                Guid reference = Guid.NewGuid();
                var es = new Reference(reference, obj.Id, (Guid)global);
                JValue referenceValue = new JValue(reference);
                tokenGlobalContextEntity.Replace(referenceValue);
                resultReferences.Add(es);
            }

            // Built from the original target GUIDs, not the pointers; an absent context token
            // stays null here.
            var context = new XpathContext(contextentity, scopeentity, global);

            string xpathDirty;
            // The parser hands back the rewritten filter through xpathDirty and lists each pointer
            // it made; the filter token is then replaced by that text.
            List<XPathPointer> pointers = this._globalXPathParser.SerializeFilter(obj.Id, tokenFilter.ToString(), context, out xpathDirty);
            JValue valueXPath = new JValue(xpathDirty);
            tokenFilter.Replace(valueXPath);

            foreach (var pointer in pointers)
            {
                resultReferences.Add(new Reference(pointer.Pointer, obj.Id, pointer.Referenced));
            }

            return resultReferences;
        }

        /// <summary>
        /// Every pointer GUID in the three context tokens needs a matching entry in obj.References,
        /// because the Target of the found reference is read at once.
        /// </summary>
        public void Deserialize(CatalogObject obj, JToken json)
        {
            //Gets filter
            JToken tokenFilter = json.SelectToken("filter");
            JToken tokenContextEntity = json.SelectToken("contextentity");
            JToken tokenScopeDefinition = json.SelectToken("scopedefinition");
            JToken tokenGlobalContextEntity = json.SelectToken("globalcontextentity");

            if (tokenFilter == null)
            {
                throw new ArgumentException();
            }

            if (tokenContextEntity != null)
            {
                var pointerId = new Guid(tokenContextEntity.ToString());
                JValue referenceValue = new JValue(obj.References.Find(p => p.Pointer == pointerId).Target);
                tokenContextEntity.Replace(referenceValue);
            }

            if (tokenScopeDefinition != null)
            {
                var pointerId = new Guid(tokenScopeDefinition.ToString());
                JValue referenceValue2 = new JValue(obj.References.Find(p => p.Pointer == pointerId).Target);
                tokenScopeDefinition.Replace(referenceValue2);
            }

            if (tokenGlobalContextEntity != null)
            {
                var pointerId = new Guid(tokenGlobalContextEntity.ToString());
                JValue referenceValue3 = new JValue(obj.References.Find(p => p.Pointer == pointerId).Target);
                tokenGlobalContextEntity.Replace(referenceValue3);
            }
            // Context tokens are restored first; the filter is then rebuilt from the same
            // References list.
            JValue valueXPath = new JValue(this._globalXPathParser.Deserialize(tokenFilter.ToString(), obj.References));
            tokenFilter.Replace(valueXPath);
        }

        /// <summary>
        /// Needs the value of token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="analizeToken">The token.</param>
        /// <returns>A boolean value</returns>
        public bool NeedResolveToken(JToken token, out JToken analizeToken)
        {
            // SelectToken returns null when the member is missing, which gives false; otherwise
            // the found token is handed back for resolving.
            analizeToken = token.SelectToken(this.Path);
            return (analizeToken != null);
        }
    }
}
