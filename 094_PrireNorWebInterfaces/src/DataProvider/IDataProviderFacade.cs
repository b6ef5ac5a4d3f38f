using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.DA;

namespace PrireNor.Web.Interfaces.DataProvider
{
    /// <summary>
    /// Adds parameters to data providers in a way that depends on the provider type.
    /// </summary>
    public interface IDataProviderFacade
    {
        /// <summary>
        /// Gets the data provider type.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns></returns>
        EProviderType GetDataProviderType(IDataProvider dataProvider);

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="size">The size.</param>
        /// <param name="value">The value.</param>
        void AddParameter(IDataProvider dataProvider, string parameter, EDataType dataType, int size, object value);

        /// <summary>
        /// Adds the parameter list.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="groupSize">Size of the group.</param>
        /// <param name="values">The values.</param>
        List<string> AddParameterList<T>(IDataProvider dataProvider, EDataType dataType, string parameter, int groupSize, List<T> values);
    }
}
