using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IExcelFile bound to a key; implemented by ReportToExcelFactory (FactoryBase).
    /// </summary>
    internal interface IReportToExcelFactory : IFactory<string, IExcelFile>
    {
    }
}
