/*
 * Stores, updates, loads and deletes localizable properties, keyed by object id and optionally a
 * uri. Write operations take an explicit IDataProvider, while loads do not.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Vision.DA;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Interface to support Localization persister
    /// </summary>
    public interface ILocalizationPersister
    {
        void SaveOrUpdate(LocalizableProperty localization, IDataProvider dataProviderAux);
        /// <summary>
        /// List overload that saves or updates several properties with one provider.
        /// </summary>
        void SaveOrUpdate(List<LocalizableProperty> localizations, IDataProvider dataProviderAux);
        void Update(LocalizableProperty localization, IDataProvider dataProviderAux);
        LocalizableProperty Load(Guid idObject, string uri);
        List<LocalizableProperty> Load(Guid idObject);
        void Delete(Guid idObject, string uri, IDataProvider dataProviderAux);
        void Delete(Guid idObject, IDataProvider dataProviderAux);
    }
}
