namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Interfaz para objetos que pueden ser validables del lado del cliente,
    /// estos objetos proveen mecanismos para validar su estado y determinar
    /// si el contenido es válido o no
    /// </summary>
    public interface IValidable
    {
        #region Interface methods

        /// <summary>
        /// Valida el contenido actual del objeto y retorna un valor boolean que indica
        /// el resultado invocando mecanismos de la interfaz de usuario
        /// </summary>
        /// <returns>
        /// true - Si el contenido es válido
        /// false - Si el contenido no es válido
        /// </returns>
        bool Validate();

        /// <summary>
        /// Valida si el contenido acual del objeto puede ser descartado sin perturbar al 
        /// usuario con mensajes de diálogo confirmando la acción
        /// </summary>
        bool CanCancel();

        #endregion
    }
}
