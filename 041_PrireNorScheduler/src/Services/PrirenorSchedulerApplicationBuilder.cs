/*
 * Gathers the modules of the scheduler application: first those of LorbeRiaApplicationBuilder for
 * the same database configuration, then the scheduler and trace modules, with only one module kept
 * for each concrete type.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection.Applications;
using Prirenor.Injection.Registration;
using Prirenor.Trace;
using PrireNor.Commons.Collections.Comparers;
using PrireNor.Web.Modules;

namespace PrireNor.Scheduler.Services
{
    public class PrirenorSchedulerApplicationBuilder : IApplicationBuilder<PrirenorSchedulerApplication>
    {
        private CConfiguration _databaseConfiguration;

        public PrirenorSchedulerApplicationBuilder(CConfiguration databaseConfiguration)
        {
            _databaseConfiguration = databaseConfiguration;
        }

        public List<IModule> GetApplicationModules()
        {
            var allModules = new List<IModule>();

            var builder = new LorbeRiaApplicationBuilder(_databaseConfiguration);
            allModules.AddRange(builder.GetApplicationModules());

            var modules = new List<IModule>
                                {
                                    new PrirenorSchedulerModule(),
                                    new VisionTraceModule()
                                };
            
            allModules.AddRange(modules);

            var comparer = new ConvertEqualityComparer<IModule, System.Type>(module => module.GetType());
            // Distinct keeps the first module of each concrete type, so when the base builder
            // already supplies one of these two types, its instance wins and the one added here is
            // dropped.
            return allModules.Distinct(comparer).ToList();
        }
    }
}
