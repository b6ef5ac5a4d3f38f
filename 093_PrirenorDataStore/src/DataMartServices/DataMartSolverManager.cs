/*
 * Resolves a parameter solver by name, runs it against the given configuration, and returns the
 * resulting model as compact, unindented JSON text.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
/// <summary>
/// Registered as transient, so each resolution creates a new manager.
/// </summary>
[DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
internal class DataMartSolverManager : IDataMartSolverManager
{
    private readonly IParameterSolverFacade _parameterSolverFacade;

    public DataMartSolverManager(IParameterSolverFacade parameterSolverFacade)
    {
        _parameterSolverFacade = parameterSolverFacade;
    }

    public string GetParameterData(string parameterName, IParameterFilters filters, CConfiguration configuration)
    {
        // Which solver answers depends entirely on how the facade maps parameterName.
        var parameterSolver = _parameterSolverFacade.GetInstance(parameterName);
        var parameter = parameterSolver.GetData(filters, configuration);
        return JsonConvert.SerializeObject(parameter, Formatting.None);
    }
}
}
