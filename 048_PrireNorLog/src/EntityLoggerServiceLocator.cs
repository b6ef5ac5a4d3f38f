namespace PrireNor.Log
{
    using PrireNor.Log.Loggers;

	using Prirenor.Injection.ServiceLocator;
    
	/// <summary>
    /// Static instance of the EntityLogger service
    /// </summary>
    /// <remarks>The service is statically resolved by using the ServiceLocator so
    /// it can be resolved outside the scope of an ASP.NET request (like outside the scope of a job</remarks>
    public class EntityLoggerServiceLocator : GlobalLazyComponentForLegacyCode<EntityLogService>
    {
    }
}
