/*
 * Declares what a health check module exposes: identity text, a settable Prepared flag,
 * preparation, and parameter registration.
 */
namespace PrireNor.Defs.HealthCheck.Interfaces {
    using Elements;
    using System;

    public interface IHealthCheckBaseModule {
        String Id { get; }
        String Name { get; }
        String Description { get; }
        bool Prepared { get; set; }

        [HealthCheckInitModule]
        void PrepareModule();

        void RegisterParameters(HealthCheckParamsDescriptorCollector paramsDescriptorCollector);
    }
}
