using System;

namespace Prirenor.Injection.Plugins
{
    /// <summary>
    /// Names the report key a resolver class provides (the key its factory binds it under).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class ProviderAttribute : Attribute
    {
        public ProviderAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
