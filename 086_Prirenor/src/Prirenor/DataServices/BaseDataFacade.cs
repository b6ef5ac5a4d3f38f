/*
 * Gives every data facade the shared state and generic lookups it inherits: a persistence manager
 * and the owning CustomDataContext, both stored by the protected constructor. The Guid and Name
 * lookups build a one-parameter filter on that column and return the first row LoadFirst yields.
 * The id lookups go straight to Load. Subclasses read the two protected fields directly to run
 * their own queries.
 */
using System;
using System.Collections.Generic;

using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

namespace Prirenor.DataServices
{
    public class BaseDataFacade
    {
        #region Properties

        protected IPersistenceManager _persistenceManager = null;
        protected CustomDataContext _parentDataContext = null;

        #endregion Properties

        #region Construcor

        /// <summary>
        /// Only derived classes can construct it. CustomDataContext passes its one manager and
        /// itself to each facade.
        /// </summary>
        protected BaseDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
        {
            _persistenceManager = persistenceManager;
            _parentDataContext = parentDataContext;
        }
        #endregion Construcor

        #region Methods

        public virtual T GetObjectByGuid<T>(Guid guid) where T : class
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@Guid", EDataType.Guid, 0, guid));
            return _persistenceManager.LoadFirst<T>(string.Format("Guid = @Guid"), parameters);
        }

        public virtual T GetObjectById<T>(int id) where T : class
        {
            return _persistenceManager.Load<T>(id);
        }

        /// <summary>
        /// Unlike the other lookups, this one is not virtual and puts no class constraint on T.
        /// </summary>
        public T GetPartialObjectById<T>(int id, string properties)
        {
            return _persistenceManager.Load<T>(id, true, properties);
        }

        public virtual T GetObjectById<T>(int id, bool thowException) where T : class
        {
            return _persistenceManager.Load<T>(id, thowException);
        }

        public virtual T GetObjectByName<T>(string name) where T : class
        {
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@Name", EDataType.VarChar, 0, name));
            return _persistenceManager.LoadFirst<T>(string.Format("Name = @Name"), parameters);
        }

        #endregion Methods
    }
}
