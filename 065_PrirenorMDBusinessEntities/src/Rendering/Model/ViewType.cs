namespace Prirenor.MD.BusinessEntities.Rendering.Model
{
    /// <summary>
    /// View type enum
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// The desktop
        /// </summary>
        Desktop = 0,
        /// <summary>
        /// The tablet
        /// </summary>
        Tablet = 1,
        /// <summary>
        /// The smartphone
        /// </summary>
        Smartphone = 2,
        /// <summary>
        /// The offline
        /// </summary>
        Offline = 3,
        /// <summary>
        /// The offline_smartphone
        /// </summary>
        Offline_Smartphone = 4,
        /// <summary>
        /// THe offline_tablet
        /// </summary>
        Offline_Tablet = 5
    }
}
