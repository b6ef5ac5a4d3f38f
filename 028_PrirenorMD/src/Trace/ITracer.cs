using System.Diagnostics;

namespace Prirenor.MD.Trace
{
    /// <summary>
    /// Interface that defines the implementation for tracing
    /// </summary>
    public interface ITracer
    {
        /// <summary>
        /// Indica si el nivel de trace dado está habilitado para esta sección, este puede ser definido por el archivo de configuración
        /// </summary>
        /// <returns>True si el nivel está habilitado</returns>
        bool IsLevelEnabled(TraceLevel level);

        /// <summary>
        /// Trace un mensaje de nivel informativo
        /// </summary>
        void TraceInformation(string message);

        /// <summary>
        /// Trace un mensaje de nivel warning
        /// </summary>
        void TraceWarning(string message);

        /// <summary>
        /// Trace un mensaje de nivel error
        /// </summary>
        void TraceError(string message);
    }
}
