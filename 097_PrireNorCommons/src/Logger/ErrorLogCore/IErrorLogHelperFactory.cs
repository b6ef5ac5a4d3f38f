using Prirenor.Injection.Factories;

namespace PrireNor.Commons.Logger.ErrorLogCore
{
    /// <summary>
    /// Factory that returns the IErrorLogFacade bound to an error log setup (ErrorLogKeyTypeMapping).
    /// </summary>
    public interface IErrorLogHelperFactory : IFactory<ErrorLogType, IErrorLogFacade>
    {
    }
}
