using Prirenor.Injection.Registration;

namespace PrireNor.PALII
{
    public class PALIIServicesModule : IModule
    {
        public void Configure(IBinder binder)
        {
            // Registers default interface implementations from this assembly, limited to the
            // "PrireNor.PAL" prefix.
            binder.RegisterDefaultInterfaceImplementations(typeof(PALIIServicesModule).Assembly,
                "PrireNor.PAL"
            );
        }
    }
}
