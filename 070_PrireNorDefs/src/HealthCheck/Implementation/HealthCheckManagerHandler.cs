/*
 * Builds a registry of health-check modules from collectors and runs their tests by reflection.
 * RegisterCollectors must run before any Run or Discover call, because it creates Modules and
 * fills it with each module's methods that carry HealthCheckTestMethod. It also lets every module
 * write parameter descriptors into the shared ParamsDescriptorCollector. RunTest executes only the
 * tests named in a payload, while RunModules, RunHealth and RunAll execute every enabled test of
 * the chosen modules. Each test goes through Invoke, and any exception becomes a result through
 * ExtractException instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PrireNor.Commons.LinQExtensions;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.HealthCheck.Elements;
using PrireNor.Defs.HealthCheck.Interfaces;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Defs.HealthCheck.Implementation
{
    [DefaultInterfaceImplementation(Type = typeof(IHealthCheckManagerHandler), LifetimeScope = LifetimeScopeType.Transient)]
    public class HealthCheckManagerHandler : IHealthCheckManagerHandler
    {
        /// <summary>
        /// Both statics are read once, when the type is first used, so a later change to the
        /// application context or the cloud setting is not seen by this handler.
        /// </summary>
        private static readonly ePrireNorApplication applicationContext = CAppSettings.PrireNorApplicationContext;
        private static readonly bool applicationRunningInCloud = Prirenor.Settings.KeysBranchByAbstraction.BranchByAbstraction.IsCloud();

        public IList<IHealthCheckCollector> Collectors { get; set; }
        /// <summary>
        /// Null until RegisterCollectors runs; keyed by the module Id as text, using ordinal
        /// case-insensitive comparison.
        /// </summary>
        public IDictionary<string, HealthCheckModuleInfo> Modules { get; set; }
        /// <summary>
        /// Shared by all modules through RegisterParameters, then looked up by test id to check
        /// required parameters and to list them in discovery.
        /// </summary>
        public HealthCheckParamsDescriptorCollector ParamsDescriptorCollector { get; set; }

        public HealthCheckManagerHandler()
        {
            Collectors = new List<IHealthCheckCollector>();
            ParamsDescriptorCollector = new HealthCheckParamsDescriptorCollector();
        }

        /// <summary>
        /// Only appends to the list; the collector's modules cannot be run or discovered until
        /// RegisterCollectors is called.
        /// </summary>
        public void AddCollector(IHealthCheckCollector collector)
        {
            Collectors.Add(collector);
        }

        public void AddCollectors(params IHealthCheckCollector[] collectors)
        {
            Collectors.AddRange(collectors);
            // Rebuilds Modules from every collector, including ones added earlier with
            // AddCollector, so each call asks all collectors for their modules again.
            RegisterCollectors();
        }

        /// <summary>
        /// Payload modules with an empty name or no registered match are skipped silently, so the
        /// result can be shorter than payload.Modules; the name lookup ignores case.
        /// </summary>
        public IList<HealthCheckModuleResult> RunTest(HealthCheckTestPayload payload)
        {
            var results = new List<HealthCheckModuleResult>();
            foreach (var modulePayload in payload.Modules)
            {
                if (string.IsNullOrEmpty(modulePayload.Name) || !Modules.ContainsKey(modulePayload.Name))
                {
                    continue;
                }

                var moduleResult = new HealthCheckModuleResult();

                var module = Modules[modulePayload.Name].Module;
                // The module is prepared before its first test runs here, and preparation is
                // skipped once the module reports Prepared.
                if (!module.Prepared)
                {
                    module.PrepareModule();
                }

                moduleResult.ModuleName = modulePayload.Name;
                moduleResult.ModuleResults = RunModule(Modules[modulePayload.Name], modulePayload);

                results.Add(moduleResult);
            }

            return results;
        }

        /// <summary>
        /// Returns an empty list when no module with id Health (in any letter case) is registered.
        /// </summary>
        public IList<HealthCheckModuleResult> RunHealth()
        {
            var names = new List<string>()
            {
                "Health"
            };

            return RunModules(names);
        }

        public IList<HealthCheckModuleResult> RunModules(List<string> names)
        {
            var filteredModules = Modules.Where(i => IsModuleByName(i.Key, names)).ToDictionary(x => x.Key, x => x.Value);

            return RunModules(filteredModules);
        }

        /// <summary>
        /// Each key is looked up again in Modules instead of using the passed value, so every key
        /// of targetModules must be a registered id or the indexer throws KeyNotFoundException.
        /// </summary>
        public IList<HealthCheckModuleResult> RunModules(IDictionary<string, HealthCheckModuleInfo> targetModules)
        {
            var results = new List<HealthCheckModuleResult>();
            foreach (var modulePayload in targetModules)
            {
                var moduleResult = new HealthCheckModuleResult();

                var module = Modules[modulePayload.Key].Module;
                if (!module.Prepared)
                {
                    module.PrepareModule();
                }

                moduleResult.ModuleName = modulePayload.Key;
                moduleResult.ModuleResults = RunCompleteModule(Modules[modulePayload.Key]);
                results.Add(moduleResult);
            }

            return results;
        }

        public IList<HealthCheckModuleResult> RunAll()
        {
            return RunModules(Modules);
        }

        /// <summary>
        /// Replaces Modules with a new dictionary on each call. If two modules give the same Id
        /// text, ignoring case, the later one overwrites the earlier. Attributes are read without
        /// inheritance, so an overriding method must carry HealthCheckTestMethod itself.
        /// </summary>
        public void RegisterCollectors()
        {
            Modules = new Dictionary<string, HealthCheckModuleInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var collector in Collectors)
            {
                foreach (var hcModule in collector.RegisterModules())
                {
                    var id = hcModule.Id.ToString();
                    // All modules write into the same descriptor collector, so descriptors are
                    // later found by test id alone, across modules.
                    hcModule.RegisterParameters(ParamsDescriptorCollector);

                    var methods = hcModule.GetType().GetMethods().Where(m => m.GetCustomAttributes(typeof(HealthCheckTestMethod), false).Length > 0).ToArray();

                    Modules[id] = new HealthCheckModuleInfo
                    {
                        Id = id,
                        Methods = methods.Select(m => new HealthCheckTestMethodInfo(m)).ToList(),
                        Module = hcModule
                    };
                }
            }
        }

        /// <summary>
        /// Yields one anonymous object per registered module, with its Name, Description and the
        /// list of its discoverable tests.
        /// </summary>
        public IList<object> DiscoverTests()
        {
            var discoveredStaticModules = new List<object>();
            foreach (var moduleInfo in Modules)
            {
                discoveredStaticModules.Add(new
                {
                    Name = moduleInfo.Value.Module.Name,
                    Description = moduleInfo.Value.Module.Description,
                    Tests = ExtractHcModuleDescriptor(moduleInfo.Value)
                });
            }

            return discoveredStaticModules;
        }

        /// <summary>
        /// Compares lowercased text, so health matches HEALTH; a null entry in names would throw on
        /// ToLower.
        /// </summary>
        private bool IsModuleByName(string moduleName, List<string> names)
        {
            moduleName = moduleName.ToLower();
            return names.Where(n => n.ToLower() == moduleName).Any();
        }

        /// <summary>
        /// Each requested test yields at most one result. A disabled test yields none, while
        /// missing id and name, an unknown method or any thrown exception yields an error result
        /// from ExtractException.
        /// </summary>
        private List<HealthCheckResult> RunModule(HealthCheckModuleInfo moduleInfo, HealthCheckTestPayloadModule modulePayload)
        {
            var results = new List<HealthCheckResult>();
            foreach (var test in modulePayload.Tests)
            {
                HealthCheckResult result = null;
                HealthCheckTestMethodInfo method = null;

                try
                {
                    var id = test.Id;
                    var name = test.Name;

                    if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(name))
                    {
                        throw new HealthCheckException(HealthCheckExceptionType.InvalidArguments, "Required: 'testId' or 'testName' argument.");
                    }

                    // Id is tried first; the name is used only when the id is empty or matches no
                    // method.
                    method = GetMethod(moduleInfo, id, name);
                    if (method == null)
                    {
                        var details = string.Format("The method {0} was not found", !string.IsNullOrEmpty(name) ? "with name " + name : "with id " + id);
                        throw new HealthCheckException(HealthCheckExceptionType.MethodNotFound, details);
                    }

                    // Don't run only if it's disabled
                    if (!method.IsEnabled())
                    {
                        // The continue still passes through finally, but result is null there, so
                        // nothing is added for a disabled test.
                        continue;
                    }

                    result = Invoke(method.Id(), moduleInfo.Module, method, test.Params);
                }
                catch (Exception e)
                {
                    // Uses the requested name, or else the id, because method may still be null
                    // when the failure happened before lookup.
                    var testName = !string.IsNullOrEmpty(test.Name) ? test.Name : test.Id;
                    result = ExtractException(testName, e);
                }
                finally
                {
                    // Add the test name
                    if (method != null && result != null)
                    {
                        // Once the method has resolved, the registered method name replaces
                        // TestName, so a test requested by id still reports its name; earlier
                        // failures are not renamed here.
                        result.TestName = method.Name();
                    }
                    
                    if (result != null)
                    {
                        results.Add(result);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Runs every enabled test with an empty HealthCheckParams, so a test whose required
        /// parameters an empty set does not satisfy fails in Invoke with InvalidParameters.
        /// </summary>
        private List<HealthCheckResult> RunCompleteModule(HealthCheckModuleInfo moduleInfo)
        {
            var healthCheckResults = new List<HealthCheckResult>();

            foreach (HealthCheckTestMethodInfo testMethod in moduleInfo.Methods)
            {
                if (testMethod.IsEnabled())
                {
                    HealthCheckResult healthCheckResult = null;
                    try
                    {
                        healthCheckResult = Invoke(testMethod.Id(), moduleInfo.Module, testMethod, new HealthCheckParams());
                    }
                    catch (Exception ex)
                    {
                        healthCheckResult = ExtractException(testMethod.Name(), ex);
                    }
                    finally
                    {
                        if (healthCheckResult != null)
                        {
                            healthCheckResult.TestName = testMethod.Name();
                        }
                        // The result is added even when null, which can only happen when the test
                        // method itself returns null, because ExtractException always builds a
                        // result.
                        healthCheckResults.Add(healthCheckResult);
                    }
                }
            }

            return healthCheckResults;
        }

        private HealthCheckTestMethodInfo GetMethod(HealthCheckModuleInfo moduleInfo, string id, string name)
        {
            HealthCheckTestMethodInfo method = null;

            if (!string.IsNullOrEmpty(id))
            {
                method = moduleInfo.GetMethodById(id);
            }

            if (method == null && !string.IsNullOrEmpty(name))
            {
                method = moduleInfo.GetMethodByName(name);
            }

            return method;
        }

        /// <summary>
        /// A test with no registered descriptor passes unchecked. Otherwise each required parameter
        /// that fails ValidateNonNullParam, or every required one when parameters is null, is
        /// collected, so the error names all of them at once, e.g. "Required parameters: a, b".
        /// </summary>
        private bool AreValidRequiredParameters(string testId, HealthCheckParams parameters, out List<string> required)
        {
            required = new List<string>();
            if (!ParamsDescriptorCollector.ExistTestMethod(testId))
            {
                return true;
            }

            var paramsDescriptor = ParamsDescriptorCollector.GetParameters(testId);

            var valid = true;
            foreach (var param in paramsDescriptor.Parameters)
            {
                if (!param.Required)
                {
                    continue;
                }

                if (parameters == null || !parameters.ValidateNonNullParam(param.Name))
                {
                    required.Add(param.Name);
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// A HealthCheckException is used when thrown directly or when wrapped one level deep, as
        /// MethodInfo.Invoke does with TargetInvocationException. Anything else becomes a generic
        /// result and is written to the event log with the test name.
        /// </summary>
        private HealthCheckResult ExtractException(string testName, Exception ex)
        {
            HealthCheckResult exResult;
            if (ex is HealthCheckException)
            {
                exResult = new HealthCheckResult(ex as HealthCheckException);
            }
            else if (ex.InnerException is HealthCheckException)
            {
                exResult = new HealthCheckResult(ex.InnerException as HealthCheckException);
            }
            else
            {
                // Unknown exception
                exResult = new HealthCheckResult(ex);
                var exceptionDetails = UtilServer.ExtractException(ex);
                GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("[HealthCheck]: Fatal Exception executing test: " + testName + " \n Details: " + exceptionDetails);
            }

            return exResult;
        }

        /// <summary>
        /// Context is checked before parameters, so a test not available here reports
        /// InvalidExecutionContext even when parameters are missing. The method is called with
        /// exactly one HealthCheckParams argument and its return is cast to HealthCheckResult, so a
        /// test method with another signature throws.
        /// </summary>
        private HealthCheckResult Invoke(string id, IHealthCheckBaseModule module, HealthCheckTestMethodInfo testMethod, HealthCheckParams hcParams)
        {
            if (!testMethod.IsTestAvailableForCurrentContext(applicationContext, applicationRunningInCloud))
            {
                string error = "This test is not available for current context";
                throw new HealthCheckException(HealthCheckExceptionType.InvalidExecutionContext, error);
            }

            List<string> required;
            if (!AreValidRequiredParameters(id, hcParams, out required))
            {
                string error = "Required parameters: " + string.Join(", ", required);
                throw new HealthCheckException(HealthCheckExceptionType.InvalidParameters, error);
            }

            return (HealthCheckResult) testMethod.Method.Invoke(module, new object[] {hcParams});
        }

        /// <summary>
        /// Skips disabled tests and tests hidden from discovery. Description comes from the
        /// attribute's Description argument. Parameters stays null when no descriptor is
        /// registered, so it is then omitted from JSON.
        /// </summary>
        private List<HealthCheckDiscoveredTest> ExtractHcModuleDescriptor(HealthCheckModuleInfo moduleInfo)
        {
            var methods = moduleInfo.Methods;
            var descriptorResult = new List<HealthCheckDiscoveredTest>();
            foreach (HealthCheckTestMethodInfo info in methods)
            {
                // Don't add if test is disabled or is hidden from discovering
                if (!info.IsEnabled() || info.IsHiddenForDiscover())
                {
                    continue;
                }

                var methodId = info.Id();
                var discoveredTest = new HealthCheckDiscoveredTest
                {
                    Id = methodId,
                    Name = info.Name(),
                    Description = info.GetMethodArgument("Description")
                };

                if (ParamsDescriptorCollector.ExistTestMethod(methodId))
                {
                   discoveredTest.Parameters = ParamsDescriptorCollector.GetParameters(methodId).Parameters;
                }

                descriptorResult.Add(discoveredTest);
            }

            return descriptorResult;
        }
    }
}
