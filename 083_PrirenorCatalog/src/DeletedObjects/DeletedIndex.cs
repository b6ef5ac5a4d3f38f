/*
 * Deleted index by name, target and root object; Source is nullable.
 */
using System;

namespace Prirenor.Catalog.DeletedObjects
{
    public class DeletedIndex
    {
        public string Name { get; set; }
        public Guid? Source { get; set; }
        public Guid Target { get; set; }
        public Guid RootObject { get; set; }
    }
}
