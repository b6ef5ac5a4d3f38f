/*
 * Configures the binder by passing it this module's own assembly and an array holding only this
 * module's namespace.
 */
namespace PrireNor.Interop
{
	using Prirenor.Injection.Registration;

	public class InteropModule : IModule
	{
		public void Configure(IBinder binder)
		{
			var moduleType = typeof(InteropModule);
			binder.RegisterDefaultInterfaceImplementations(moduleType.Assembly, new string[] { moduleType.Namespace });
		}
	}
}
