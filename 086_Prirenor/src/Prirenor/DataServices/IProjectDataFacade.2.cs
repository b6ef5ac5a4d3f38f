using PrireNor.BusinessEntities;
using PrireNor.Commons;
using PrireNor.BusinessEntities.Dictionary;
using PrireNor.BusinessEntities.Parameterization;
using PrireNor.BusinessEntities.Enums;
using PrireNor.BusinessEntities.UserAndms;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using PrireNor.BusinessEntities.Forms;
using PrireNor.BusinessEntities.SmartFolders;
using PrireNor.BusinessEntities.PrireNorDocuments;
using PrireNor.BusinessEntities.Relations;
using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.ProcessAdministration;
using System.Data.SqlClient;
using Vision.Defs.Generics.BuilderEfects;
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
