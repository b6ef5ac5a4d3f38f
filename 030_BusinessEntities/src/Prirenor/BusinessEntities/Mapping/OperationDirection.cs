namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines operation direction
    /// </summary>
    public enum OperationDirection
    {
        /// <summary>
        /// Input operation direction
        /// </summary>
        Input = 0,

        /// <summary>
        /// Output operation direction
        /// </summary>
        Output = 1,

        /// <summary>
        /// Rest Parameters (Can be used as input/output)
        /// </summary>
        RestParameters = 2
    }
}
