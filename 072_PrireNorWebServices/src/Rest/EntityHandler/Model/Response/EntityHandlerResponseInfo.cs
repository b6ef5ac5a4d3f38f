#region Header

// <summary>Entity Handler Response Info Model</summary>

#endregion

#region Using

using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using System.Collections.Generic;
using PrireNor.WFES.Query.Facade;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model.Response
{
    /// <summary>
    /// Response payload of the entity handler, with four parts: entity instances, entity
    /// information, file data and admin entities. Each part starts null, so consumers must handle
    /// whichever parts an action leaves unset.
    /// </summary>
    public class EntityHandlerResponseInfo : IResponseInfo
    {
        #region Properties

        private List<EntityVO> _entityInstances;
        private EntityInformationVO _entityInformation;
        private FileDataVO _fileData;
        private List<EntityAdminVO> _adminEntites;


        public FileDataVO FileData
        {
            get { return _fileData; }
            set { _fileData = value; }
        }


        public EntityInformationVO EntityInformation
        {
            get { return _entityInformation; }
            set { _entityInformation = value; }
        }

        public List<EntityVO> EntityInstances
        {
            get { return _entityInstances; }
            set { _entityInstances = value; }
        }

        public List<EntityAdminVO> AdminEntites
        {
            get { return _adminEntites; }
            set { _adminEntites = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The empty constructor creates no lists, so callers must assign a list before adding
        /// items to it.
        /// </summary>
        public EntityHandlerResponseInfo()
        {
        }

        #endregion
    }
}
