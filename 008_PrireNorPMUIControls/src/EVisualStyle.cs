namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Estilos visuales definidos.
    /// </summary>
    public enum EVisualStyle
    {
        /// <summary>
        /// Explicit values keep the stored numbers stable if members are reordered.
        /// </summary>
        Blue = 0,
        Dark = 1,
        Silver = 2,
        VistaGlass = 3,
        Custom = 4
    }
}
