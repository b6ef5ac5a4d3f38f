/*
 * Chooses an extract facade for a given configuration.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public interface IExtractManager
    {
        IExtractFacade GetExtractFacade(CConfiguration configuration);
    }
}
