using System;

namespace Prirenor.Injection.Common
{
    /// <summary>
    /// Class to encapsulate the assisted factory data
    /// </summary>
    public class BaseFactoryData : IFactoryInfo
    {
        /// <summary>
        /// BaseType is the declared contract, ImplementationType the class built for it.
        /// </summary>
        public Type BaseType { get; set; }
        public Type ImplementationType { get; set; }
    }
}
