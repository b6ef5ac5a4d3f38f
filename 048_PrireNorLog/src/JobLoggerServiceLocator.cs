namespace PrireNor.Log
{
    using PrireNor.Log.Loggers.Jobs;
	using Prirenor.Injection.ServiceLocator;
    /// <summary>
    /// Static instance of the JobLogger service
    /// </summary>
    /// <remarks>The service is statically resolved by using the ServiceLocator so
    /// it can be resolved outside the scope of an ASP.NET request (like outside the scope of a job</remarks>
    public  class JobLoggerServiceLocator : GlobalLazyComponentForLegacyCode<JobLogService>
    {
    }
}
