/*
 * Exports a report by picking its Excel builder from the factory by name and returning the bytes
 * that builder produces from the filter parameter and the credential.
 */
using PrireNor.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ReportToExcelManager : IReportToExcelManager
    {
        private readonly IReportToExcelFactory _factory;

        public ReportToExcelManager(IReportToExcelFactory factory)
        {
            _factory = factory;
        }

        public byte[] GetExcelFile(string reportName, FilterParameter jsonResult, ICredential credential)
        {
            // A new lookup is made on every call, and the filter parameter and credential are
            // passed on unchanged.
            return _factory.GetInstance(reportName).GetFile(jsonResult, credential);
        }
    }
}
