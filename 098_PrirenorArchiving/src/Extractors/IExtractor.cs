/*
 * Declares an extractor that pulls one case's data from a data source and a user locator into a
 * JSON builder, and that deletes data for many cases.
 */
using System.Collections.Generic;
using Prirenor.Archiving.Data;
using Prirenor.Archiving.UserDataSource;

namespace Prirenor.Archiving.Extractors
{
    internal interface IExtractor
    {
        /// <summary>
        /// The method returns void, so the builder argument is the only output the signature
        /// offers.
        /// </summary>
        void Extract(
            IArchivingDataSourceFactory source,
            IUserLocator userSource,
            CaseInfo id,
            IJsonBuilder builder);

        void Delete(
            IArchivingDataSourceFactory source,
            IEnumerable<CaseInfo> cases);
    }
}
