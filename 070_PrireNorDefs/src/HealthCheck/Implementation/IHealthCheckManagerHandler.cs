/*
 * Declares a manager that keeps health check modules in a string-keyed dictionary, together with a
 * list of collectors that supply modules. It also holds a shared parameter descriptor collector.
 * Its run methods pick modules by test payload, by name list, by explicit dictionary, or all at
 * once, and each returns a list of module results.
 */
namespace PrireNor.Defs.HealthCheck.Implementation {
    using PrireNor.Defs.HealthCheck.Elements;
    using PrireNor.Defs.HealthCheck.Interfaces;
    using System.Collections.Generic;

    public interface IHealthCheckManagerHandler {
        IDictionary<string, HealthCheckModuleInfo> Modules { get; set; }
        IList<IHealthCheckCollector> Collectors { get; set; }
        void AddCollector(IHealthCheckCollector collector);
        /// <summary>
        /// Because this uses params, callers may pass any number of collectors, including none.
        /// </summary>
        void AddCollectors(params IHealthCheckCollector[] collector);
        void RegisterCollectors();

        IList<HealthCheckModuleResult> RunTest(HealthCheckTestPayload payload);
        IList<HealthCheckModuleResult> RunModules(List<string> names);
        IList<HealthCheckModuleResult> RunModules(IDictionary<string, HealthCheckModuleInfo> targetModules);
        IList<HealthCheckModuleResult> RunAll();
        IList<HealthCheckModuleResult> RunHealth();
        IList<object> DiscoverTests();
        HealthCheckParamsDescriptorCollector ParamsDescriptorCollector { get; set; }
    }
}
