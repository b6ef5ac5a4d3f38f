namespace Prirenor.MD.BusinessEntities.Policies
{
    /// <summary>
    /// Tipo de Condición (Se utilizan?)
    /// </summary>
    public enum EConditionType
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// One parameters
        /// </summary>
        OneParameter = 2
    }
}
