using System.Resources;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.WFBase
{
    /// <summary>
    /// Facade to access to resource manager from a new environment
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CResourceManagerAccess : IResourceManagerUi
    {
        /// <summary>
        /// Looks for a value by key
        /// </summary>
        /// <param name="key">The requested key</param>
        /// <returns>The requested value</returns>
        public string GetString(string key)
        {
            string value = CResourceManager.RM.GetString(key);

            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            return key;
        }
    }
}
