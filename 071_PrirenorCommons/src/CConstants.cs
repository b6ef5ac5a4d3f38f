namespace Prirenor.Commons
{
    using System;
    using System.Reflection;
    /// <summary>
    /// All Framework constants definitions
    /// </summary>
    internal class CConstants
    {
        /// <summary>
        /// Version of the assembly.
        /// </summary>
        public const string AssemblyVersion = "11.2.6.35";
    }
}
