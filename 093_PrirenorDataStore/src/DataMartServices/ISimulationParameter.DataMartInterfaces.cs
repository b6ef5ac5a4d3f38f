/*
 * The public service and the solver manager both turn a parameter name, filters and configuration
 * into a string, while each internal parameter solver returns a parameter model instead.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.DataMartServices
{
    public interface IDataMartService
    {
        string GetParametersData(string parameterName, IParameterFilters parameterFilters, CConfiguration configuration);
    }
    public interface IDataMartSolverManager
    {
        string GetParameterData(string parameterName, IParameterFilters filters, CConfiguration configuration);
    }
    internal interface IParameterSolver
    {
        ISimulationParameterModel GetData(IParameterFilters filters, CConfiguration configuration);
    }
}
