using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.DataServices
{
    /// <summary>
    /// Data manager of projects
    /// </summary>
    public interface IProjectDataFacade
    {
        /// <summary>
        /// returns the object associated with the key
        /// </summary>
        /// <param name="key">key identifier</param>
        /// <returns>the object associated with the key</returns>
        PrireNorInfo GetPrireNorInfo(PrireNorInfoKey key);
    }
}
