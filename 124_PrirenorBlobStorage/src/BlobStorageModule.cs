using System.Reflection;
using Prirenor.Injection.Registration;

namespace Prirenor.BlobStorage
{
    /// <summary>
    /// Registers this assembly's default interface implementations under the Prirenor.BlobStorage
    /// namespace: the blob storage service factory (the web application builder adds this module).
    /// </summary>
    public class BlobStorageModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(BlobStorageModule)), typeof(BlobStorageModule).Namespace);
        }
    }
}
