/*
 * Reads a reference guid nested as name, then baref, then ref in process JSON. It returns null
 * when the named object or its baref object is missing.
 */
using Prirenor.Injection.Attributes;
using System;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class ReferenceMapper : IReferenceMapper
    {
        public Nullable<Guid> GetReferenceGuid(IJsonObject jsonObject, string referenceName)
        {
            var guid = jsonObject.GetObjectProperty(referenceName);
            if (guid != null && guid.GetObjectProperty("baref") != null)
            {
                // A missing ref gives null, which makes Guid.Parse throw ArgumentNullException;
                // text that is not a guid makes it throw FormatException.
                return Guid.Parse(guid.GetObjectProperty("baref").GetPropertyValue<string>("ref"));
            }

            return null;
        }
    }
}
