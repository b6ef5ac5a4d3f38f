/*
 * Deleted reference, identified only by its pointer Guid.
 */
using System;

namespace Prirenor.Catalog.DeletedObjects
{
    public class DeletedReference
    {
        public Guid Pointer { get; set; }
    }
}
