using System.Collections.Generic;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

namespace Prirenor.DataServices
{
    /// <summary>
    /// This class contains functionality related to processes and the dataset
    /// </summary>
    public sealed class ProjectDataFacade : BaseDataFacade, IProjectDataFacade
    {
        #region Constants

        #endregion Constants

        #region Instance variables

        #endregion Instance variables

        #region Properties

        #endregion Properties

        #region Constructor

        public ProjectDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        public PrireNorInfo GetPrireNorInfo(PrireNorInfoKey key)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            // Parameter length is 20, so the enum name used as the key must fit in 20 characters.
            parameters.Add(new VisionParameter("@key", EDataType.VarChar, 20, key.ToString()));

            return this._persistenceManager.LoadFirst<PrireNorInfo>("Info = @key", parameters);
        }

        /// <summary>
        /// Returns an empty string, not null, when no row has the given key.
        /// </summary>
        public string GetPrireNorInfo(string key)
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@key", EDataType.VarChar, 20, key));

            PrireNorInfo result = this._persistenceManager.LoadFirst<PrireNorInfo>("Info = @key", parameters);
            if (result != null)
            {
                return result.Value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Creates or updates the current Prirenor Project properties into database from PrireNorProject object
        /// </summary>
        /// <param name="prireNorProject"></param>
        /// <returns></returns>
        public int CreateOrUpdatePrireNorProject(PrireNorProject prireNorProject)
        {
            // LoadFirst with an empty filter takes any existing project row; when one exists its
            // Id is reused so the save updates it instead of adding a second row.
            PrireNorProject longId = _persistenceManager.LoadFirst<PrireNorProject>(string.Empty);  
            if (longId != null)
            {
                prireNorProject.Id = longId.Id;
            }
            
            return _persistenceManager.CreateOrUpdate(prireNorProject);
        }

        /// <summary>
        /// Get currente Prirenor Project settings from Project table, "Id" default value is "1"
        /// </summary>
        /// <returns></returns>
        public PrireNorProject GetPrireNorProject()
        {
            // Always loads the row with Id 1, which matches the single-row design of
            // CreateOrUpdatePrireNorProject only if that row got Id 1.
            return _persistenceManager.Load<PrireNorProject>(1);
        }
        #endregion Methods
    }
}
