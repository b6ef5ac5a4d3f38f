/*
 * Replaces the GUID in the "ref" member of each "baref" JSON node. On Serialize it swaps that GUID
 * for a new pointer GUID and returns a Reference from the pointer to the original target. On
 * Deserialize it looks up the pointer in the object's References and writes the target back.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog;
using Newtonsoft.Json.Linq;

namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    internal class ReferenceResolver : IPointerResolver
    {
        public string Path
        {
            get
            {
                // ReferenceParser uses this as both its lookup key and the property name it
                // searches for.
                return "baref";
            }
        }

        public List<Reference> Serialize(CatalogObject obj, JToken json)
        {
            List<Reference> refereces = new List<Reference>();

            var referenceValue = json.SelectToken("ref");
            if (referenceValue == null)
            {
                // Every baref node must contain a ref member.
                throw new ArgumentException();
            }

            // A ref value that is not a valid GUID makes the Guid constructor throw.
            Guid pointerId = new Guid(referenceValue.ToString());
            // A fresh pointer id is generated on each serialization, so serializing the same
            // content twice produces different pointer ids.
            Guid referenceID = Guid.NewGuid();

            Reference reference = new Reference(referenceID, obj.Id, pointerId);
            refereces.Add(reference);

            JValue value = new JValue(referenceID);
            // The original target id now exists only in the returned Reference.
            referenceValue.Replace(value);

            return refereces;
        }

        public void Deserialize(CatalogObject obj, JToken json)
        {
            if (obj.References.Count == 0)
            {
                // Without references nothing can be mapped back, so the pointer ids stay in place.
                return;
            }
            var referenceValue = json.SelectToken("ref");
            if (referenceValue == null)
            {
                throw new ArgumentException();
            }

            Guid pointerId = new Guid(referenceValue.ToString());

            // If no reference has this pointer, Find returns null and reading Target throws.
            JValue value = new JValue(obj.References.Find(p => p.Pointer == pointerId).Target);
            referenceValue.Replace(value);
        }

        public bool NeedResolveToken(JToken token, out JToken analizeToken)
        {
            // Looks up this resolver's Path as a child of token and reports whether it exists.
            analizeToken = token.SelectToken(this.Path);

            return analizeToken != null;
        }
    }
}
