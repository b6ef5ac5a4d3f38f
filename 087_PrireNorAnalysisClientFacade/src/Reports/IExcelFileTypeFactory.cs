using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves the IExcelFileType bound to a key; implemented by ExcelFileTypeFactory (FactoryBase).
    /// </summary>
    internal interface IExcelFileTypeFactory : IFactory<string, IExcelFileType>
    {
    }
}
