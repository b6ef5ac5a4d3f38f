/*
 * Holds two Guids, a pointer and the object it references, both set through the constructor.
 */
using System;

namespace Prirenor.MD.Catalog
{
    public class XPathPointer
    {
        public XPathPointer(Guid pointer, Guid referenced)
        {
            Pointer = pointer;
            Referenced = referenced;
        }
        public Guid Pointer { get; set; }

        public Guid Referenced { get; set; }
    }
}
