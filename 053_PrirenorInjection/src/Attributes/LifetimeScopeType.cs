namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// The lifeTimeType options into the object returned by Resolve() need to have.
    /// </summary>
    public enum LifetimeScopeType
    {
        /// <summary>
        /// This key word delivers a new instance to each Singleton.
        /// </summary>
        Default = InstancePerDependency,

        /// <summary>
        /// This key word delivers a new instance to each Singleton.
        /// </summary>
        InstancePerDependency = 1,

        /// <summary>
        /// This key word delivers the same instance regardless of if an instance
        /// has been created earlier equal to the filter (I. E.Type). It doesn't
        /// matter which assembly the filter or instance are pointing to.
        /// </summary>
        SingleInstance,

        /// <summary>
        /// This key word allows the object to be manually controlled by the developer through
        /// the use of a manual provider.
        /// </summary>
        ExternallyControlled,

        /// <summary>
        /// This key word delivers one instance for each lifetime scope.
        /// </summary>
        LifetimeScoped,

        /// <summary>
        /// Same as <see cref="InstancePerDependency"/>.
        /// </summary>
        Transient = InstancePerDependency,

        /// <summary>
        /// Same as <see cref="SingleInstance"/>.
        /// </summary>
        Singleton = SingleInstance
    }
}
