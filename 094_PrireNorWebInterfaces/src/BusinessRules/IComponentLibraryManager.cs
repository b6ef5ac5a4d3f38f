using System;
using System.Collections.Generic;
using Prirenor.Metadata.ComponentLibrary;

namespace PrireNor.Web.Interfaces.BusinessRules
{
    /// <summary>
    ///  Base contract for component library managers.
    /// </summary>
    public abstract class IComponentLibraryManager : IDisposable
    {
        /// <summary>
        /// Gets the component libraries.
        /// </summary>
        /// <returns>The list of component libraries</returns>
        public abstract List<ComponentLibrary> getComponentLibraries();

        /// <summary>
        /// To implement void IDisposable.Dispose() in derived classes
        /// </summary>
        public void Dispose()
        {
        }
    }
}
