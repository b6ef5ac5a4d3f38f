/*
 * Links a pointer Guid to a referrer and a target, with an optional root and a deleted flag. The
 * three-argument constructor leaves Root null and Deleted false.
 */
using System;

namespace Prirenor.Catalog.Entities
{
    public class Reference
    {
        public Guid Pointer { get; set; }
        public Guid Referrer { get; set; }
        public Guid Target { get; set; }
        public Guid? Root { get; set; }
        public bool Deleted { get; set; }

        public Reference()
        {
        }

        public Reference(Guid pointer, Guid referer, Guid target)
        {
            Pointer = pointer;
            Referrer = referer;
            Target = target;
        }
    }
}
