#region Using Directives

using System;

using Prirenor.UtilCommon;

#endregion Using Directives

namespace Prirenor.Interfaces.Persistence
{
    /// <summary>
    /// Key generator interface
    /// </summary>
    public interface IKeyGenerator
    {
        /// <summary>
        /// Gets the host only key.
        /// </summary>
        /// <returns></returns>
        int GetHostOnlyKey();

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <returns></returns>
        Guid GetKey();

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="generatorName">Name of the generator.</param>
        /// <returns></returns>
        long GetKey(string generatorName);

        /// <summary>
        /// Resets the key generators.
        /// </summary>
        void ResetKeyGenerators();

        /// <summary>
        /// Create or updates and returns the current value in table KeyGenerator
        /// </summary>
        /// <param name="generatorName"></param>
        /// <param name="tableName"></param>
        /// <param name="tablePK"></param>
        /// <returns></returns>
        long CreateOrUpdateKeyGenerator(string generatorName, string tableName, string tablePK);
    }
}
