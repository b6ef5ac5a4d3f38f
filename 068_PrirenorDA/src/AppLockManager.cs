using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;

namespace Prirenor.DA
{
    /// <summary>
    /// Hands out the lock manager for a database provider.
    /// </summary>
    public sealed class AppLockManager
    {
        /// <summary>
        /// One shared instance per provider, created once for the type and returned to every
        /// caller.
        /// </summary>
        private static IAppLockManager _sqlLockManager = new SqlLockManager();
        private static IAppLockManager _oracleLockManager = new OracleLockManager();

        /// <summary>
        /// Obtiene una instancia de IAppLockManager que a su vez debe return instancias de AppLockObjects según
        /// el tipo de proveedor de base de datos.
        /// </summary>
        /// <param name="providerType">tipo de proveedor de bases de datos</param>
        /// <returns>Instancia mapeada al tipo de bases de datos requerido. </returns>
        public static IAppLockManager GetAppLockManager(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return _sqlLockManager;

                case EProviderType.Oracle:
                    return _oracleLockManager;
            }

            // Any provider other than SQL Server or Oracle has no lock manager.
            throw new ProviderException("Invalid LockManager");
        }
    }
}
