using PrireNor.Cache;
namespace PrireNor.SOA
{
    /// <summary>
    /// Implementa el patron AdapterWrapper para el manejo de cache
    /// </summary>
    public class CCacheWrapper
    {
        /// <summary>
        /// Método estático que inicializa todos los servicios de caché
        /// </summary>
        public static void initCache()
        {
            CCacheManager.RegisterOperationCache();
        }
        /// <summary>
        /// Método estático que destruye todos los servicios de caché
        /// </summary>
        public static void destroyCache()
        {
            // Clears the task-assignment cache entry before the operation cache is unregistered,
            // since the removal goes through CCacheManager.OperationCache.
            destroyAssignationCache();
            CCacheManager.UnregisterOperationCache();
        }

        /// <summary>
        /// Método estático que destruye la cache de asignación de tareas
        /// </summary>
        internal static void destroyAssignationCache()
        {
            // Removes the "UACH" region entry keyed "ALL"; callers inside the assembly use this to
            // drop the assignment cache without unregistering the whole operation cache.
            CCacheManager.OperationCache.Remove("UACH", "ALL");
        }
    }
}
