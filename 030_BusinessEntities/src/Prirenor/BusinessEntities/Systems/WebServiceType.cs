namespace PrireNor.BusinessEntities.Systems
{
    /// <summary>
    /// Defines the web service types to be used by client applications
    /// </summary>
    public enum WebServiceType
    {
        /// <summary>
        /// SOAP is 0 and is the default of an unset field.
        /// </summary>
        SOAP,
        REST
    }
}
