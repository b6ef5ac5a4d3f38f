/*
 * Provides the data provider and a flag for the analysis database.
 */
using Prirenor.DA;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IConfigurationService
    {
        IDataProvider GetDataProvider();

        bool IsAnalysisDatabase();
    }
}
