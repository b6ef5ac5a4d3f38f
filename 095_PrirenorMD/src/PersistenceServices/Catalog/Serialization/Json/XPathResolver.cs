/*
 * Resolves the GUIDs and XPath text inside "baxpath" JSON nodes through the injected global XPath
 * parser. Serialize replaces the optional contextentity and scopedefinition GUIDs with new pointer
 * GUIDs, serializes the xpath within that context and scope, and returns one Reference for each
 * substitution plus those reported by the parser. Deserialize reverses the GUID swaps using the
 * object's References and passes the stored xpath and references to the parser to restore the
 * expression.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using XpathContext = Prirenor.MD.Persistence.XpathContext;
    using XPathContext = Prirenor.MD.Persistence.XPathContext;
    internal class XPathResolver : IPointerResolver
    {
        private IGlobalXPathParser _globalXPathParser;

        public XPathResolver(IGlobalXPathParser globalXPathParser)
        {
            _globalXPathParser = globalXPathParser;
        }

        public string Path
        {
            get
            {
                return "baxpath";
            }
        }

        public List<Reference> Serialize(CatalogObject obj, JToken json)
        {
            List<Reference> refereces = new List<Reference>();

            // The xpath member is required, while the context and scope members are optional.
            var xPathToReplace = json.SelectToken("xpath");
            var contextToReplace = json.SelectToken("contextentity");
            var scopedToReplace = json.SelectToken("scopedefinition");
            Guid? context = null;
            Guid? scope = null;

            if (xPathToReplace == null)
            {
                throw new ArgumentException();
            }

            if (contextToReplace != null)
            {
                // The original context GUID is kept in context, which is passed to the XPath
                // parser further down.
                context = new Guid(contextToReplace.ToString());

                Guid referenceID = Guid.NewGuid();

                // Reference arguments follow the same order as in ReferenceResolver: new pointer,
                // owning object id, original target.
                Reference reference = new Reference(referenceID, obj.Id, context.Value);
                JValue value = new JValue(referenceID);

                contextToReplace.Replace(value);
                refereces.Add(reference);
            }

            if (scopedToReplace != null)
            {
                // The same swap is applied to the scope definition, which is handled independently
                // of the context.
                scope = new Guid(scopedToReplace.ToString());

                Guid referenceID = Guid.NewGuid();

                Reference reference = new Reference(referenceID, obj.Id, scope.Value);
                JValue value = new JValue(referenceID);

                scopedToReplace.Replace(value);
                refereces.Add(reference);
            }

            string serializedValue;
            // The parser receives the original, unreplaced context and scope GUIDs, and writes the
            // rewritten xpath text into serializedValue.
            var pointers = this._globalXPathParser.Serialize(obj.Id, xPathToReplace.ToString(), new XpathContext(context, scope), out serializedValue);
            JValue val = new JValue(serializedValue);
            xPathToReplace.Replace(val);

            foreach (var pointerInfo in pointers)
            {

                // Each pointer reported by the parser becomes a reference owned by this object.
                refereces.Add(new Reference(pointerInfo.Pointer, obj.Id, pointerInfo.Referenced));
            }


            return refereces;
        }

        public void Deserialize(CatalogObject obj, JToken json)
        {
            // Serialize and Deserialize read the same three member names.
            var xPathToReplace = json.SelectToken("xpath");
            var contextToReplace = json.SelectToken("contextentity");
            var scopedToReplace = json.SelectToken("scopedefinition");

            if (xPathToReplace == null)
            {
                throw new ArgumentException();
            }

            if (contextToReplace != null)
            {
                Guid pointerId = new Guid(contextToReplace.ToString());
                // If no reference matches this pointer, Find returns null and reading Target
                // throws.
                JValue value = new JValue(obj.References.Find(p => p.Pointer == pointerId).Target);

                contextToReplace.Replace(value);
            }

            if (scopedToReplace != null)
            {
                Guid pointerId = new Guid(scopedToReplace.ToString());
                JValue value = new JValue(obj.References.Find(p => p.Pointer == pointerId).Target);

                scopedToReplace.Replace(value);
            }

            // The global XPath parser restores the expression text from the stored references.
            JValue val = new JValue(this._globalXPathParser.Deserialize(xPathToReplace.ToString(), obj.References));
            xPathToReplace.Replace(val);
        }

        public bool NeedResolveToken(JToken token, out JToken analizeToken)
        {
            // Looks up this resolver's Path as a child of token and reports whether it exists.
            analizeToken = token.SelectToken(this.Path);

            return analizeToken != null;
        }
    }
}
