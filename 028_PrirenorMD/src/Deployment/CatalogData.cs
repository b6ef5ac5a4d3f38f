/*
 * Holds two lists, object states and object versions, each created empty on first read so the
 * properties never return null. Clear and Dispose only drop the list references, and the next read
 * starts a new empty list. Lists passed to the constructor are kept as given, not copied.
 */
using Prirenor.MD.Catalog;
using System.Collections.Generic;

namespace Prirenor.MD.Deployment
{
    public class CatalogData : System.IDisposable
    {
        List<CatalogState> _states;
        List<CatalogVersion> _versions;

        public CatalogData()
        {

        }
        public CatalogData(List<CatalogState> objectsState, List<CatalogVersion> objectsVersion)
        {
            _states = objectsState;
            _versions = objectsVersion;
        }

        public void Clear()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        ~CatalogData()
        {
            Dispose(false);
        }

        /// <summary>
        /// The disposing flag isn't read; explicit and finalizer paths both just null the fields.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _states = null;
            _versions = null;
        }

        #region Properties

        public List<CatalogState> States
        {
            get
            {
                if (_states == null)
                {
                    _states = new List<CatalogState>();
                }
                return _states;
            }
        }

        public List<CatalogVersion> Versions
        {
            get
            {
                if (_versions == null)
                {
                    _versions = new List<CatalogVersion>();
                }
                return _versions;
            }
        }

        #endregion
    }
}
