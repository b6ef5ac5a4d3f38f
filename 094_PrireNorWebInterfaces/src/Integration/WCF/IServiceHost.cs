/*
 * Declares one parameterless initialisation call, InitServices, that returns nothing.
 */
namespace PrireNor.Web.Interfaces.Integration.WCF
{
    public interface IServiceHost
    {
        void InitServices();
    }
}
