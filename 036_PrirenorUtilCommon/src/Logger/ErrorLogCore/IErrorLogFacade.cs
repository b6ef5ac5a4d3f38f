using System;

namespace Prirenor.UtilCommon.Logger.ErrorLogCore
{
    /// <summary>
    /// Facade For managing all error log adds
    /// </summary>
    public interface IErrorLogFacade
    {
        /// <summary>
        /// Añade un mensaje al almacenamiento de errores
        /// </summary>
        /// <param name="message">Texto descriptivo del error</param>
        /// <param name="component">Componente o processo que genera el error</param>
        /// <param name="user">Usuario</param>
        /// <param name="workspaceId">Workspace asociado</param>
        /// <param name="errorType">Tipo de error</param>
        void AddMessageError(string message, string component, string user, Guid workspaceId, ErrorLogsType errorType);
    }
}
