/*
 * Declares a builder, typed by application, that returns the list of IModule instances which
 * configure a binder.
 */
using Prirenor.Injection.Registration;
namespace PrireNor.Commons.DependencyInjection.Applications
{
    using System.Collections.Generic;
    using Modules;

	public interface IApplicationBuilder<TApplication>
		where TApplication : IApplication
	{
        #region Methods

        List<IModule> GetApplicationModules();

        #endregion

    }
}
