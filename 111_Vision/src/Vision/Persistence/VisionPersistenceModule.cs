using System.Reflection;
using Prirenor.Injection.Registration;

namespace Vision.Persistence
{
	/// <summary>
	/// Module managing injection stuff.
	/// </summary>
	public class VisionPersistenceModule : IModule
	{
		#region Methods
		/// <summary>
		/// <see cref="Prirenor.Injection.Registration.IModule.Configure"/>
		/// </summary>
		public void Configure(IBinder binder)
		{
			// Bind default interface implementations to include this assemblies, 
			// based in its default implementation attributes.
			binder.RegisterDefaultInterfaceImplementations(
				Assembly.GetAssembly(typeof(VisionPersistenceModule)), 
				new string[] { typeof(VisionPersistenceModule).Namespace });
		}
		#endregion
	}
}
