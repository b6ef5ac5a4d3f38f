using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Rules
{
    /// <summary>
    /// Interface to handle all operations defined for Prirenor rule functions
    /// </summary>
    public interface IFunctionManager
    {
        /// <summary>
        /// Gets the function that matches the guid passed as parameter
        /// </summary>
        /// <param name="guid">The function's guid</param>
        /// <returns>A FunctionManagerVO cached object</returns>
        FunctionManagerVO getFunction(Guid guid);

        /// <summary>
        /// Gets all the cached Prirenor rule functions.
        /// </summary>
        /// <returns>List with all functions available</returns>
        ReadOnlyCollection<FunctionManagerVO> getFunctions();

        /// <summary>
        /// Gets all the cached Prirenor rule functions.
        /// Force clean the cache before return.
        /// </summary>
        /// <returns>List with all functions available</returns>
        ReadOnlyCollection<FunctionManagerVO> GetFunctionsWithoutCache();
    }
}
