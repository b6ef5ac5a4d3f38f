using PrireNor.BusinessEntities;
using PrireNor.Commons;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using PrireNor.BusinessEntities.Forms;
using PrireNor.BusinessEntities.SmartFolders;
using PrireNor.BusinessEntities.Processes;
using System.Data.SqlClient;
using PrireNor.PL.Entities;

namespace PrireNor.DataServices
{
    /// <summary>
    /// Contract for reading PrireNorInfo values by key.
    /// </summary>
    public interface IProjectDataFacade
    {
        /// <summary>
        /// Returns the PrireNorInfo stored under the given key.
        /// </summary>
        PrireNorInfo GetPrireNorInfo(PrireNorInfoKey key);
    }
}
