/*
 * Holds the base type, implementation type and annotation attribute type for one annotated factory
 * entry.
 */
using System;

namespace Prirenor.Injection.Common
{
    public class AnnotatedClassInterfaceFactoryData : IFactoryInfo
    {
        public Type BaseType { get; set; }
        public Type ImplementationType { get; set; }
        public Type AnnotationType { get; set; }
    }
}
