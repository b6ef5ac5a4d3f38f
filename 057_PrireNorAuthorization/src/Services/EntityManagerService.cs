using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Cache;
using Prirenor.DataServices;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Entity manager controller.
    /// </summary>
    public class EntityManagerService : IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// Indicates whether the service was disposed
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityManagerService"/> class.
        /// </summary>
        public EntityManagerService()
        {
        }

        /// <summary>
        /// Gets the list of administrable entities
        /// </summary>
        /// <returns>A list of entities administrable for the user</returns>
        public List<Entity> GetAdministrableEntities() {
            // Null from the data layer becomes an empty list, so callers can iterate without a
            // null check. The list is not filtered by user here.
            var allEntities = DataContext.Entities.GetAllAdministrableEntities();

            if (allEntities == null)
            {
                allEntities = new List<Entity>();
            }
            return allEntities;
        }

        /// <summary>
        /// Dispose service
        /// </summary>
        public void Dispose()
        {
            // Nothing is released here; the flag only makes repeated calls no-ops.
            if (!this._disposed)
            {
                this._disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        ~EntityManagerService()
        {
            this.Dispose();
        }
        #endregion IDisposable Members
    }
}
