namespace Prirenor.UtilCommon.Logger.ErrorLogCore
{
    /// <summary>
    /// Tipo de Error
    /// </summary>
    public enum ErrorLogsType
    {
        /// <summary>
        /// Inserción
        /// </summary>
        Add = 0,
        /// <summary>
        /// Actualización
        /// </summary>
        Update = 1,
        /// <summary>
        /// Borrar
        /// </summary>
        Delete = 2,
        /// <summary>
        /// Login
        /// </summary>
        Login = 3,
    }
}
