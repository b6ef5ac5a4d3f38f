using System;

namespace Prirenor.Injection.Common
{
    /// <summary>
    /// Interface to identify the object who provides a mapped assisted factory object
    /// </summary>
    public interface IFactoryInfo
    {
        /// <summary>
        /// Shared by all four data classes so callers can read the built type without knowing the
        /// variant.
        /// </summary>
        Type ImplementationType { get; set; }
    }
}
