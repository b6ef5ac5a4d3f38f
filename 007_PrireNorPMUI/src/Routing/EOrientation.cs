namespace PrireNor.PM.UI.Routing
{
    /// <summary>
    /// orientacion de la ruta
    /// </summary>
    public enum EOrientation : int
    {
        /// <summary>horizontal route</summary>
        Horizontal = 0,
        /// <summary>vertical route</summary>
        Vertical,
    }
}
