/*
 * Factory that maps each ErrorLogType key to the IErrorLogFacade implementation bound to it:
 * OnPremise maps to ErrorLogFacadeOnPremise and Cloud maps to ErrorLogFacadeCloud.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.UtilCommon.Logger.ErrorLogCore;
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Logger.ErrorLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ErrorLogKeyTypeMapping : FactoryBase<ErrorLogType, IErrorLogFacade>, IErrorLogHelperFactory
    {
        public ErrorLogKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The expression body builds a new dictionary on every access. Any ErrorLogType value that
        /// is not listed here has no binding.
        /// </summary>
        protected override Dictionary<ErrorLogType, TypeBinding<IErrorLogFacade>> Types => new Dictionary<ErrorLogType, TypeBinding<IErrorLogFacade>>
        {
            {ErrorLogType.OnPremise, Injection.Factories.Bind.To<ErrorLogFacadeOnPremise>()},
            {ErrorLogType.Cloud, Injection.Factories.Bind.To<ErrorLogFacadeCloud>()}
        };
    }
}
