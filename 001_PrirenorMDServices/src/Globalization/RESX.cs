using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.MD.Services.Globalization
{
    /// <summary>
    /// Class represents a resx file from db 
    /// the idea is to store the resource values from the
    /// lgresource and the lgresoucedata tables
    /// </summary>
    internal class RESX
    {
        /// <summary>
        /// Maps each key string to its integer. It is static, so every user in the process shares
        /// one dictionary.
        /// </summary>
        internal static Dictionary<String, Int32> gc;
    }
}
