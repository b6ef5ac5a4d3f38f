/*
 * Registers this assembly's default interface implementations with the binder, passing this
 * module's namespace as the single namespace argument.
 */
using Prirenor.Injection.Registration;

namespace Prirenor.WarmUp 
{
	public class WarmUpModule : IModule
	{
		public void Configure(IBinder binder)
		{
			binder.RegisterDefaultInterfaceImplementations(typeof(WarmUpModule).Assembly, new string[1] {
				typeof(WarmUpModule).Namespace
			});
		}
	}
}
