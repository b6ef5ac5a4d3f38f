using Prirenor.Injection.Factories;
using Prirenor.WFES.ProcessEngine.CaseNumber.Configurations;

namespace Prirenor.WFES.ProcessEngine.CaseNumber
{
    /// <summary>
    /// Resolves the ICaseNumberGenerator of a case number type.
    /// </summary>
    public interface ICaseNumberConfigurationFactory : IFactory<CaseNumberType, ICaseNumberGenerator>
    {
    }
}
