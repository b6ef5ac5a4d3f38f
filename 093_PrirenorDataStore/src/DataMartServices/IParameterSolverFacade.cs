using Prirenor.Injection.Factories;

namespace Prirenor.DataStore.DataMartServices
{
    /// <summary>
    /// Gives the solver of a simulation parameter name.
    /// </summary>
    internal interface IParameterSolverFacade : IFactory<string, IParameterSolver>
    {
    }
}
