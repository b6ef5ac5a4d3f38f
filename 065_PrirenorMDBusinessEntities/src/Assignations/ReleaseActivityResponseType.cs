namespace Prirenor.MD.BusinessEntities.Assignations
{
    /// <summary>
    /// The release activity response type class
    /// </summary>
    public enum ReleaseActivityResponseType
    {
        /// <summary>
        /// The success option
        /// </summary>
        Success = 0,    
        
        /// <summary>
        /// The error. Server error
        /// </summary>
        Error = 1,      
        
        /// <summary>
        /// The configuration error. User shouldn't retry to perform the action
        /// </summary>
        ConfigurationError = 2,
    }
}
