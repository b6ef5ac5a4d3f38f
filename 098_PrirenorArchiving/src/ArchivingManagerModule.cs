/*
 * Registers with the injection binder every default interface implementation in this assembly
 * whose namespace matches this module's namespace.
 */
using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.Archiving
{
   
    public class ArchivingManagerModule : IModule
	{
		public void Configure(IBinder binder)
		{
			binder.RegisterDefaultInterfaceImplementations(
				Assembly.GetAssembly(typeof(ArchivingManagerModule)),
				typeof(ArchivingManagerModule).Namespace);
		}
	}
}
