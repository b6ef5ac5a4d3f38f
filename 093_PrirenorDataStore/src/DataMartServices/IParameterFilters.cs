/*
 * Filters handed to parameter solvers, exposing the user-distribution parameters.
 */
namespace Prirenor.DataStore.DataMartServices
{
    public interface IParameterFilters
    {
        UserDistributionParameter GetUserDistributionParameters();
    }
}
