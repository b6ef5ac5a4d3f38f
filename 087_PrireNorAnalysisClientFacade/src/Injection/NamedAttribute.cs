using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Names the binding a constructor parameter asks for. The injector has one binding per
    /// interface, so the name only documents which one is meant.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class NamedAttribute : Attribute
    {
        public NamedAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
