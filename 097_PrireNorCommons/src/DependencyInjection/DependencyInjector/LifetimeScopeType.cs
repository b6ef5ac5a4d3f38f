namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    /// <summary>
    /// Default is an alias, not a separate mode: it has the same value 1 as InstancePerDependency.
    /// </summary>
    public enum LifetimeScopeType
    {
        /// <summary>
        /// A new instance is created each time it's requested
        /// </summary>
        Default = InstancePerDependency,

        /// <summary>
        /// Starts at 1, so a zero value of this enum matches no named member.
        /// </summary>
        InstancePerDependency = 1,

        /// <summary>
        /// The same instance is retrieved each time
        /// </summary>
        SingleInstance = 2,

        /// <summary>
        /// The instance is controlled outside of the dependency injection container
        /// </summary>
        ExternallyControlled = 3
    }
}
