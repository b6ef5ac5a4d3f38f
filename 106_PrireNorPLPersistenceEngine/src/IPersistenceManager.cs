using System;
using System.Collections.Generic;
using System.Globalization;
using Vision.DA;
using PrireNor.PL.PersistenceEngine.Parameter;

namespace PrireNor.PL.PersistenceEngine
{
    /// <summary>
    /// Defines the operations to query and load well-known objects from a storage mechanism
    /// </summary>
    public interface IPersistenceManager
    {
        /// <summary>
        /// Gets or sets a value indicating if the entity cache is used.
        /// </summary>
        bool CacheEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the culture used to convert data from the storage mechanism.
        /// </summary>
        CultureInfo Culture
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the data base configuration.
        /// </summary>
        CConfiguration DatabaseConfiguration
        {
            get;
        }

        /// <summary>
        /// Every Load overload with a key throws when no record is found, unless a throwException
        /// argument of false is passed, in which case it returns the default value.
        /// </summary>
        T Load<T>(int id);

        T Load<T>(int id, bool throwException);

        /// <summary>
        /// A null key returns the default value without a lookup.
        /// </summary>
        T Load<T>(int? id);

        T Load<T>(int? id, bool throwException);

        T Load<T>(string id);

        T Load<T>(string id, bool throwException);

        T Load<T>(DateTime id);

        T Load<T>(DateTime id, bool throwException);

        /// <summary>
        /// The filter is parsed against the entity type. Its literals are read in the manager's
        /// Culture on the database path.
        /// </summary>
        List<T> Query<T>(string filter);

        List<T> Query<T>(string filter, List<VisionParameter> parameters);

        /// <summary>
        /// Requires DataObjectAttribute on T and throws if the record is missing; the entity cache
        /// is never used.
        /// </summary>
        T LoadDataObject<T>(int id);

        T LoadDataObject<T>(string id);

        T LoadDataObject<T>(DateTime id);
    }
}
