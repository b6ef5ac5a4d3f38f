/*
 * Wraps a reflected test method and reads the arguments of its HealthCheckTestMethod attribute
 * into a case-insensitive string dictionary, loaded on first access. The accessors read Id, Name,
 * Enabled, Architecture, Scope and HiddenForDiscover from that dictionary.
 * IsTestAvailableForCurrentContext combines the architecture and scope to decide whether the test
 * applies to the current application, on cloud or on premises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prirenor.Settings;
using PrireNor.Commons;
using PrireNor.Defs.HealthCheck.Definitions;
using PrireNor.Defs.HealthCheck.Util;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckTestMethodInfo
    {
        Dictionary<string, string> _methodArguments;
        readonly MethodInfo _method;

        public HealthCheckTestMethodInfo ( MethodInfo _methodInfo )
        {
            _method = _methodInfo;
            _methodArguments = null;
        }

        /// <summary>
        /// Loads the arguments on first read. Every accessor goes through here, so none of them
        /// needs a separate load call.
        /// </summary>
        private Dictionary<string, string> internalMethodArguments
        {
            get
            {
                if (_methodArguments == null)
                {
                    LoadMethodArguments();
                }
                return _methodArguments;
            }
        }

        public Dictionary<string, string> MethodArguments
        {
            get
            {
                return internalMethodArguments;
            }
        }

        public MethodInfo Method
        {
            get
            {
                return _method;
            }
        }

        public string Id()
        {
            // Id and Name are present once loaded, because LoadMethodArguments writes them from
            // the constructor arguments.
            return internalMethodArguments["Id"];
        }

        public string Name()
        {
            return internalMethodArguments["Name"];
        }

        public bool IsEnabled()
        {
            // A missing Enabled argument means enabled. A present value goes through
            // Boolean.Parse, which accepts True or False in any case.
            return !internalMethodArguments.ContainsKey("Enabled") || Boolean.Parse(internalMethodArguments["Enabled"]);
        }

        public HealthCheckArchitecture Architecture()
        {
            // Requires the attribute to set Architecture, since the indexer throws for a missing
            // key before ParseEnum is reached.
            return internalMethodArguments["Architecture"].ParseEnum(HealthCheckArchitecture.OnPremises);
        }

        public HealthCheckScope Scope()
        {
            // Likewise requires Scope to be set on the attribute.
            return internalMethodArguments["Scope"].ParseEnum(HealthCheckScope.Engine);
        }

        public bool IsHiddenForDiscover()
        {
            // A missing HiddenForDiscover argument means the test is not hidden.
            return internalMethodArguments.ContainsKey("HiddenForDiscover") && Boolean.Parse(internalMethodArguments["HiddenForDiscover"]);
        }

        public string GetMethodArgument(string key)
        {
            return internalMethodArguments.ContainsKey(key) ? internalMethodArguments[key] : null;
        }

        public bool IsMethodById(string id)
        {
            return IsMethodByArgument("Id", id);
        }

        public bool IsMethodByName(string name)
        {
            return IsMethodByArgument("Name", name);
        }

        public bool IsMethodByArgument(string paramName, string paramValue)
        {
            // Throws when paramName is not among the loaded arguments. Values compare ignoring
            // case, and a null paramValue gives false.
            return internalMethodArguments[paramName].Equals(paramValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool IsTestAvailableForCurrentContext(ePrireNorApplication context, bool isCloud)
        {
            var architecture = Architecture();
            var scope = Scope();

            // For example, Scope Scheduler in the Web context gives false. OnPremisesCloud with
            // EngineScheduler is available in every combination.
            return IsAvailableForArchitecture(architecture, isCloud) && IsAvailableForContext(scope, context);
        }

        private bool IsAvailableForArchitecture(HealthCheckArchitecture architecture, bool isCloud)
        {
            switch (architecture)
            {
                case HealthCheckArchitecture.OnPremises:
                    return !isCloud;
                case HealthCheckArchitecture.Cloud:
                    return isCloud;
                case HealthCheckArchitecture.OnPremisesCloud:
                    return true;
                default:
                    // An architecture value not listed makes the test unavailable.
                    return false;
            }
        }

        private bool IsAvailableForContext(HealthCheckScope scope, ePrireNorApplication context)
        {
            switch (scope)
            {
                case HealthCheckScope.Engine:
                    return context == ePrireNorApplication.Web;
                case HealthCheckScope.Scheduler:
                    return context == ePrireNorApplication.Scheduler;
                case HealthCheckScope.EngineScheduler:
                    return true;
                default:
                    // A scope value not listed makes the test unavailable.
                    return false;
            }
        }

        void LoadMethodArguments()
        {
            _methodArguments = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // Matches the attribute by its simple type name only. A method without such an
            // attribute leaves testAttribute null, and the next line then throws.
            var testAttribute = _method.CustomAttributes.FirstOrDefault(attr => attr.AttributeType.Name == typeof(HealthCheckTestMethod).Name);
            // Each named value is stored as text through string.Format, so a bool becomes True or
            // False and an enum becomes its member name. A null value formats as an empty string.
            testAttribute.NamedArguments.ForEach(delegate (CustomAttributeNamedArgument a) { _methodArguments[a.MemberName] = string.Format("{0}", a.TypedValue.Value) ?? ""; });

            // The first two constructor arguments are taken as the Id and the Name. They are
            // written after the named arguments, so they override any named arguments with those
            // keys.
            var testId = testAttribute.ConstructorArguments[0].Value.ToString();
            var testName = testAttribute.ConstructorArguments[1].Value.ToString();

            _methodArguments["Id"] = testId;
            _methodArguments["Name"] = testName;
        }
    }
}
