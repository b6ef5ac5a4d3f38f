using System;

namespace Prirenor.Injection.Common
{
    /// <summary>
    /// Class to encapsulate the assisted factory data
    /// </summary>
    public class ConcreteFactoryData : IFactoryInfo
    {
        /// <summary>
        /// Type the factory builds; no other data needed.
        /// </summary>
        public Type ImplementationType { get; set; }
    }
}
