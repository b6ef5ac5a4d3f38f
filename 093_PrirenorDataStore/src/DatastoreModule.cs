using Prirenor.Injection.Registration;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.DataStore
{
	[ExcludeFromCodeCoverage]
	public class DatastoreModule : IModule
	{
		/// <summary>
		/// Registers default implementations only from this assembly and only within the
		/// Prirenor.DataStore namespace.
		/// </summary>
		public void Configure(IBinder binder)
		{
			// Explicit call to default implementations
			binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(DatastoreModule)), new string[] { typeof(DatastoreModule).Namespace });
		}
	}
}
