using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Prirenor.Catalog;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// Provides a provider support for <see cref="IDataProvider"/>
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
public class DataProviderProvider : IDataProviderProvider
{
        /// <summary>
        /// The provider is held only between SetDataProvider and ClearDataProvider; GetDataProvider
        /// returns null outside that span.
        /// </summary>
        private IDataProvider _dataProvider;
        /// <summary>
        /// Initializes a new instance of the <see cref="DataProviderProvider"/> class.
        /// </summary>
        public DataProviderProvider() { }

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        /// <returns>
        /// The <see cref="IDataProvider"/>.
        /// </returns>
        public IDataProvider GetDataProvider()
        {
            return _dataProvider;
        }

        /// <summary>
        /// Sets the data provider.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        public void SetDataProvider(IDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// Clears the data provider.
        /// </summary>
        public void ClearDataProvider()
        {
            _dataProvider = null;
        }

        /// <summary>
        /// Returns -1 when no data provider is set, so callers can tell that case from a real
        /// timeout.
        /// </summary>
        public int GetCommandTimeOut()
        {
            return _dataProvider != null ? _dataProvider.CommandTimeout : -1;
        }
    }
}
