/*
 * Maps each ErrorLogType to the facade class that serves it, so the injection factory base can
 * hand out an IErrorLogFacade for a key; it is registered once as a singleton.
 */
using PrireNor.Commons.Logger.ErrorLogCore;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Commons.Logger.ErrorLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]  
    internal class ErrorLogKeyTypeMapping : FactoryBase<ErrorLogType, IErrorLogFacade>, IErrorLogHelperFactory
    {
        public ErrorLogKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {

        }

        /// <summary>
        /// A new dictionary is built on each read, and a key without an entry here has no binding,
        /// so a new ErrorLogType value needs an entry as well.
        /// </summary>
        protected override Dictionary<ErrorLogType, TypeBinding<IErrorLogFacade>> Types
        {
            get 
            {
                return new Dictionary<ErrorLogType, TypeBinding<IErrorLogFacade>>
                { 
                    {ErrorLogType.OnPremise, Bind.To<ErrorLogFacadeOnPremise>()},
                    {ErrorLogType.Cloud, Bind.To<ErrorLogFacadeCloud>()}
                };
            }
        }
    }
}
