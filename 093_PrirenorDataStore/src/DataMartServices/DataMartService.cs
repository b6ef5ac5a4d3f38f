/*
 * Returns simulation-parameter data as JSON by passing the parameter name, filters and
 * configuration to the injected solver manager and serializing its result.
 */
using Prirenor.Injection.Attributes;
using Prirenor.DataStore.WorkingTimeSchema;
using Newtonsoft.Json;
using Prirenor.DA;

namespace Prirenor.DataStore.DataMartServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class DataMartService : IDataMartService
    {
        private readonly IDataMartSolverManager _dataMartSolverManager;

        public DataMartService(IDataMartSolverManager dataMartSolverManager)
        {
            _dataMartSolverManager = dataMartSolverManager;
        }

        /// <summary>
        /// The manager already returns a string, so JsonConvert writes it out as a quoted, escaped
        /// JSON string literal.
        /// </summary>
        public string GetParametersData(string parameterName, IParameterFilters parameterFilters, CConfiguration configuration)
        {
            return JsonConvert.SerializeObject(_dataMartSolverManager.GetParameterData(parameterName, parameterFilters, configuration));
        }
    }
}
