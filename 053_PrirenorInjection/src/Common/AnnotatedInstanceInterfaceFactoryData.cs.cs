/*
 * Holds the base type, implementation type and a concrete annotation attribute instance for one
 * factory entry.
 */
using System;

namespace Prirenor.Injection.Common
{
    public class AnnotatedInstanceInterfaceFactoryData : IFactoryInfo
    {
        public Type BaseType { get; set; }
        public Type ImplementationType { get; set; }
        public Attribute AnnotationInstance { get; set; }
    }
}
