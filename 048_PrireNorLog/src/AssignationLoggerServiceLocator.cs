namespace PrireNor.Log
{
    using PrireNor.Log.Loggers.Assignation;

	using Prirenor.Injection.ServiceLocator;

	/// <summary>
    /// Static instance of the AssignationLogger service
    /// </summary>
    /// <remarks>The service is statically resolved by using the ServiceLocator so
    /// it can be resolved outside the scope of an ASP.NET request (like outside the scope of a job</remarks>
    public  class AssignationLogServiceLocator : GlobalLazyComponentForLegacyCode<AssignationLogService>
    {
    }

    /// <summary>
    /// Static instance of the ReAssignLogger service
    /// </summary>
    /// <remarks>The service is statically resolved by using the ServiceLocator so
    /// it can be resolved outside the scope of an ASP.NET request (like outside the scope of a job</remarks>
    public  class ReAssignLogServiceLocator : GlobalLazyComponentForLegacyCode<ReAssignLogService>
    {
    }

    /// <summary>
    /// Static instance of the TransitionLogger service
    /// </summary>
    /// <remarks>The service is statically resolved by using the ServiceLocator so
    /// it can be resolved outside the scope of an ASP.NET request (like outside the scope of a job</remarks>
    public  class TransitionLogServiceLocator : GlobalLazyComponentForLegacyCode<TransitionLogService>
    {
    }
}
