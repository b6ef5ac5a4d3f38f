namespace PrireNor.PM.UI.Routing
{
    /// <summary>
    /// Direcciones de la ruta
    /// </summary>
    public enum ERouteDirection : byte
    {
        /// <summary>arriba</summary>
        Up = 0,
        /// <summary>abajo</summary>
        Down,
        /// <summary>izquierda</summary>
        Left,
        /// <summary>derecha</summary>
        Right,
        /// <summary>cualquiera</summary>
        Any,
    }
}
