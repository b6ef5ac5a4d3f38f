/*
 * Deleted tag, described by tag type, tagged object, root object and tag name.
 */
using System;

namespace Prirenor.Catalog.DeletedObjects
{
    public class DeletedTag
    {
        public Guid TagType { get; set; }
        public Guid TaggedObject { get; set; }
        public Guid RootObject { get; set; }
        public string TagName { get; set; }
    }
}
